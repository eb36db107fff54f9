// Stands in for the Geometry library: points, envelopes, paths, rings, straight lines, polylines and
// polygons with their coordinates, persistence, lengths, areas, directions, distances, offsets,
// perpendiculars, vertex editing, transforms and projection (through the SpatialReferences maths).
#include "geometry.h"
#include "spatial.h"
#include <cmath>

namespace
{
typedef LocalFrame Frame;

double NormAngle(double a)
{
	a = fmod(a, 2 * M_PI);
	return a < 0 ? a + 2 * M_PI : a;
}

struct Seg
{
	Point* a;
	Point* b;
};

std::vector<Seg> Segments(Geometry* g)
{
	std::vector<Seg> r;
	for (Curve* c : PartsOf(g))
	{
		size_t n = c->pts.size();
		for (size_t i = 0; i + 1 < n; i++)
			r.push_back({c->pts[i].get(), c->pts[i + 1].get()});
		if (c->Closed() && n > 2)
			r.push_back({c->pts[n - 1].get(), c->pts[0].get()});
	}
	return r;
}

HRESULT SetPoint(void* ip, double x, double y, double z, int type, const Ref<Object>& sr)
{
	if (!ip)
		return S_OK;
	Point* p = As<Point>(ip);
	if (!p)
		return E_INVALIDARG;
	p->x = x, p->y = y, p->z = z, p->type = type;
	p->sr = sr;
	return S_OK;
}

Ref<Point> CopyOf(const Point* p)
{
	return Ref<Point>::Adopt(static_cast<Point*>(p->Copy()));
}

// The global vertex index of a point collection: its part and the index in it.
bool Locate(Geometry* g, int index, Curve*& part, int& at, bool forInsert)
{
	std::vector<Curve*> parts = PartsOf(g);
	for (size_t k = 0; k < parts.size(); k++)
	{
		int n = (int)parts[k]->pts.size();
		if (index < n || (forInsert && index == n && k + 1 == parts.size()))
		{
			part = parts[k], at = index;
			return index >= 0;
		}
		index -= n;
	}
	return false;
}

// The part a point is added to: the last part of a polyline/polygon (one is made when there is none).
Curve* LastPart(Geometry* g)
{
	if (Poly* p = dynamic_cast<Poly*>(g))
	{
		if (p->parts.empty())
		{
			p->parts.push_back(Ref<Curve>::Adopt(p->NewPart()));
			p->parts.back()->sr = p->sr;
		}
		return p->parts.back().get();
	}
	return dynamic_cast<Curve*>(g);
}

bool ExtendsAtStart(int ext) { return ext == 2 || ext == 3 || ext == 5 || ext == 6; }
bool ExtendsAtEnd(int ext) { return ext == 1 || ext == 3 || ext == 4 || ext == 6; }
}

LocalFrame::LocalFrame(const Object* sr, double ox, double oy) : x0(ox), y0(oy)
{
	double a, f, r;
	if (Spatial().geographic(sr, &a, &f, &r))
	{
		double e2 = f * (2 - f), phi = oy * r, s = sin(phi), w = 1 - e2 * s * s;
		kx = a / sqrt(w) * cos(phi) * r;
		ky = a * (1 - e2) / (w * sqrt(w)) * r;
	}
}

Point* NewPoint(double x, double y, double z, int type, const Ref<Object>& sr)
{
	Point* p = new Point();
	p->x = x, p->y = y, p->z = z, p->type = type;
	p->sr = sr;
	return p;
}

std::vector<Curve*> PartsOf(Geometry* g)
{
	std::vector<Curve*> r;
	if (Poly* p = dynamic_cast<Poly*>(g))
	{
		for (auto& c : p->parts)
			r.push_back(c.get());
	}
	else if (Curve* c = dynamic_cast<Curve*>(g))
		r.push_back(c);
	return r;
}

double Distance2D(const Object* sr, double x0, double y0, double x1, double y1)
{
	Frame f(sr, (x0 + x1) / 2, (y0 + y1) / 2);
	double u0, v0, u1, v1;
	f.ToLocal(x0, y0, u0, v0);
	f.ToLocal(x1, y1, u1, v1);
	return hypot(u1 - u0, v1 - v0);
}

double Azimuth(const Object* sr, double x0, double y0, double x1, double y1)
{
	Frame f(sr, (x0 + x1) / 2, (y0 + y1) / 2);
	double u0, v0, u1, v1;
	f.ToLocal(x0, y0, u0, v0);
	f.ToLocal(x1, y1, u1, v1);
	return NormAngle(atan2(u1 - u0, v1 - v0));
}

double CurveLength(Geometry* g)
{
	double len = 0;
	for (Seg s : Segments(g))
		len += Distance2D(g->sr.get(), s.a->x, s.a->y, s.b->x, s.b->y);
	return len;
}

double Area(Geometry* g)
{
	if (Envelope* e = dynamic_cast<Envelope*>(g))
		return e->box.Empty() ? 0 : (e->box.x1 - e->box.x0) * (e->box.y1 - e->box.y0);
	double total = 0;
	for (Curve* c : PartsOf(g))
	{
		if (!c->Closed() || c->pts.size() < 3)
			continue;
		Frame f(g->sr.get(), c->pts[0]->x, c->pts[0]->y);
		double a = 0;
		for (size_t i = 0, n = c->pts.size(); i < n; i++)
		{
			double u0, v0, u1, v1;
			f.ToLocal(c->pts[i]->x, c->pts[i]->y, u0, v0);
			f.ToLocal(c->pts[(i + 1) % n]->x, c->pts[(i + 1) % n]->y, u1, v1);
			a += u0 * v1 - u1 * v0;
		}
		a = fabs(a) / 2;
		Ring* r = dynamic_cast<Ring*>(c);
		total += (r && !r->outside) ? -a : a;
	}
	return total;
}

bool HitTest(Geometry* g, double x, double y, double radius, int hitType)
{
	Frame f(g->sr.get(), x, y);
	bool hit = false;
	if (hitType & 1)
	{
		g->ForEachPoint([&](Point& p) {
			double u, v;
			f.ToLocal(p.x, p.y, u, v);
			hit = hit || hypot(u, v) <= radius;
		});
	}
	if (Envelope* e = dynamic_cast<Envelope*>(g))
		return hit || (!e->box.Empty() && (hitType & 6) && x >= e->box.x0 && x <= e->box.x1 && y >= e->box.y0 && y <= e->box.y1);
	if (Point* p = dynamic_cast<Point*>(g))
	{
		double u, v;
		f.ToLocal(p->x, p->y, u, v);
		return hit || ((hitType & 6) && hypot(u, v) <= radius);
	}
	bool inside = false;
	for (Seg s : Segments(g))
	{
		double au, av, bu, bv;
		f.ToLocal(s.a->x, s.a->y, au, av);
		f.ToLocal(s.b->x, s.b->y, bu, bv);
		double du = bu - au, dv = bv - av, len2 = du * du + dv * dv;
		double t = len2 > 0 ? std::max(0.0, std::min(1.0, -(au * du + av * dv) / len2)) : 0;
		if ((hitType & 2) && hypot(au + t * du, av + t * dv) <= radius)
			hit = true;
		if ((av > 0) != (bv > 0) && 0 < au + (0 - av) * du / dv)
			inside = !inside;
	}
	return hit || ((hitType & 4) && g->GeometryType() == geomPolygon && inside);
}

// ---- objects

HRESULT Geometry::Assign(const Object& other)
{
	const Geometry* g = dynamic_cast<const Geometry*>(&other);
	if (!g || strcmp(g->ClassName(), ClassName()) != 0)
		return E_INVALIDARG;
	Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
	g->SaveBody(*s);
	s->pos = 0;
	if (!LoadBody(*s))
		return E_FAIL;
	sr = g->sr, trf = g->trf;
	for (Curve* c : PartsOf(this))
		c->sr = sr, c->trf = trf;
	return S_OK;
}

bool Geometry::IsEqual(const Object& other) const
{
	const Geometry* g = dynamic_cast<const Geometry*>(&other);
	if (g == this)
		return true;
	if (!g || strcmp(g->ClassName(), ClassName()) != 0)
		return false;
	if (sr.get() != g->sr.get() && !(sr && g->sr && sr->IsEqual(*g->sr)))
		return false;
	Ref<Stream> a = Ref<Stream>::Adopt(new Stream()), b = Ref<Stream>::Adopt(new Stream());
	SaveBody(*a);
	g->SaveBody(*b);
	return a->data == b->data;
}

HRESULT Geometry::Save(Stream& s) const
{
	HRESULT hr = s.PutObject(sr.get());
	if (hr == S_OK)
		hr = s.PutObject(trf.get());
	if (hr == S_OK)
		SaveBody(s);
	return hr;
}

HRESULT Geometry::Load(Stream& s)
{
	HRESULT hr = s.GetObject(sr);
	if (hr == S_OK)
		hr = s.GetObject(trf);
	if (hr == S_OK && !LoadBody(s))
		hr = E_FAIL;
	ForEachPoint([&](Point& p) { p.sr = sr; });
	for (Curve* c : PartsOf(this))
		c->sr = sr, c->trf = trf;
	return hr;
}

Box Point::Bounds() const
{
	Box b;
	b.Add(x, y);
	return b;
}

void Point::CopyFrom(const Point& p)
{
	x = p.x, y = p.y, z = p.z, type = p.type, id = p.id;
	memcpy(sd, p.sd, sizeof sd);
}

Geometry* Point::Copy() const
{
	Point* p = new Point();
	p->CopyFrom(*this);
	p->sr = sr, p->trf = trf;
	return p;
}

void Point::SaveBody(Stream& s) const
{
	s.Put(x), s.Put(y), s.Put(z), s.Put(type), s.Put(id), s.Put(sd);
}

bool Point::LoadBody(Stream& s)
{
	return s.Get(x) && s.Get(y) && s.Get(z) && s.Get(type) && s.Get(id) && s.Get(sd);
}

void Envelope::ForEachPoint(const std::function<void(Point&)>& f)
{
	if (box.Empty())
		return;
	Point lo, hi;
	lo.x = box.x0, lo.y = box.y0, hi.x = box.x1, hi.y = box.y1;
	f(lo);
	f(hi);
	box = Box();
	box.Add(lo.x, lo.y);
	box.Add(hi.x, hi.y);
}

Geometry* Envelope::Copy() const
{
	Envelope* e = new Envelope();
	e->box = box;
	e->sr = sr, e->trf = trf;
	return e;
}

void Envelope::SaveBody(Stream& s) const
{
	s.Put(box);
}

bool Envelope::LoadBody(Stream& s)
{
	return s.Get(box);
}

void Curve::ForEachPoint(const std::function<void(Point&)>& f)
{
	for (auto& p : pts)
		f(*p);
}

Box Curve::Bounds() const
{
	Box b;
	for (auto& p : pts)
		b.Add(p->x, p->y);
	return b;
}

void Curve::SaveBody(Stream& s) const
{
	s.Put((uint32_t)pts.size());
	for (auto& p : pts)
		p->SaveBody(s);
}

bool Curve::LoadBody(Stream& s)
{
	uint32_t n;
	if (!s.Get(n))
		return false;
	pts.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<Point> p = Ref<Point>::Adopt(new Point());
		if (!p->LoadBody(s))
			return false;
		p->sr = sr;
		pts.push_back(p);
	}
	return true;
}

void Curve::CopyPoints(const Curve& from)
{
	sr = from.sr, trf = from.trf;
	pts.clear();
	for (auto& p : from.pts)
		pts.push_back(CopyOf(p.get()));
}

Geometry* Path::Copy() const
{
	Path* c = new Path();
	c->CopyPoints(*this);
	return c;
}

Geometry* Ring::Copy() const
{
	Ring* c = new Ring();
	c->CopyPoints(*this);
	c->outside = outside;
	return c;
}

void Ring::SaveBody(Stream& s) const
{
	Curve::SaveBody(s);
	s.Put(outside);
}

bool Ring::LoadBody(Stream& s)
{
	return Curve::LoadBody(s) && s.Get(outside);
}

StraightLine::StraightLine()
{
	pts.push_back(Ref<Point>::Adopt(new Point()));
	pts.push_back(Ref<Point>::Adopt(new Point()));
}

Geometry* StraightLine::Copy() const
{
	StraightLine* c = new StraightLine();
	c->CopyPoints(*this);
	return c;
}

void Poly::ForEachPoint(const std::function<void(Point&)>& f)
{
	for (auto& c : parts)
		c->ForEachPoint(f);
}

Box Poly::Bounds() const
{
	Box b;
	for (auto& c : parts)
		b.Add(c->Bounds());
	return b;
}

bool Poly::IsEmpty() const
{
	for (auto& c : parts)
	{
		if (!c->pts.empty())
			return false;
	}
	return true;
}

void Poly::SaveBody(Stream& s) const
{
	s.Put((uint32_t)parts.size());
	for (auto& c : parts)
		c->SaveBody(s);
}

bool Poly::LoadBody(Stream& s)
{
	uint32_t n;
	if (!s.Get(n))
		return false;
	parts.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<Curve> c = Ref<Curve>::Adopt(NewPart());
		if (!c->LoadBody(s))
			return false;
		parts.push_back(c);
	}
	return true;
}

Ref<Curve> Poly::AsPart(Geometry* g) const
{
	Ref<Curve> part = Ref<Curve>::Adopt(NewPart());
	if (strcmp(g->ClassName(), part->ClassName()) == 0)
		return Ref<Curve>(static_cast<Curve*>(g));
	if (Curve* c = dynamic_cast<Curve*>(g))
	{
		part->CopyPoints(*c);
		// A closed path becomes a ring without its repeated vertex.
		size_t n = part->pts.size();
		if (part->Closed() && n > 1 && part->pts[0]->x == part->pts[n - 1]->x && part->pts[0]->y == part->pts[n - 1]->y)
			part->pts.pop_back();
		else if (!part->Closed() && c->Closed() && n > 0)
			part->pts.push_back(CopyOf(part->pts[0].get()));
		return part;
	}
	return Ref<Curve>();
}

void Poly::CopyParts(const Poly& from)
{
	sr = from.sr, trf = from.trf;
	for (auto& c : from.parts)
		parts.push_back(Ref<Curve>::Adopt(static_cast<Curve*>(c->Copy())));
}

Geometry* Polyline::Copy() const
{
	Polyline* p = new Polyline();
	p->CopyParts(*this);
	return p;
}

Geometry* Polygon::Copy() const
{
	Polygon* p = new Polygon();
	p->CopyParts(*this);
	return p;
}

COCLASS(PointClass, Point)
COCLASS(EnvelopeClass, Envelope)
COCLASS(PathClass, Path)
COCLASS(RingClass, Ring)
COCLASS(StraightLineClass, StraightLine)
COCLASS(PolylineClass, Polyline)
COCLASS(PolygonClass, Polygon)

// Circular arcs and 2D Helmert transformations: nothing on the app's paths creates them.
EXPORT HRESULT CircularArcClass_CreateInstance(void** pp) { return E_NOTIMPL; }
EXPORT HRESULT HelmertTransformation2DClass_CreateInstance(void** pp) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_Complement(void* ip) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_IsClockwise(void* ip, BOOL* b) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_get_CenterAngle(void* ip, double* d) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_get_CenterPoint(void* ip, void** pp) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_get_ChordHeight(void* ip, double* d) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_get_Radius(void* ip, double* d) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_put_CenterAngle(void* ip, double d) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_put_Radius(void* ip, double d) { return E_NOTIMPL; }
EXPORT HRESULT ICircularArc_putref_CenterPoint(void* ip, void* pt) { return E_NOTIMPL; }

#define GEOM(T, v) \
	T* v = As<T>(ip); \
	if (!v) \
		return E_INVALIDARG;

// ---- IGeometry, IGeometry2

EXPORT HRESULT IGeometry_get_GeometryType(void* ip, int* t)
{
	GEOM(Geometry, g);
	return OutValue(t, g->GeometryType());
}

EXPORT HRESULT IGeometry_IsEmpty(void* ip, BOOL* b)
{
	GEOM(Geometry, g);
	return OutValue<BOOL>(b, g->IsEmpty());
}

EXPORT HRESULT IGeometry_get_SpatialReference(void* ip, void** pp)
{
	GEOM(Geometry, g);
	return OutObject(pp, g->sr);
}

EXPORT HRESULT IGeometry_putref_SpatialReference(void* ip, void* sr)
{
	GEOM(Geometry, g);
	g->sr = Ref<Object>(As<Object>(sr));
	for (Curve* c : PartsOf(g))
	{
		c->sr = g->sr;
		for (auto& p : c->pts)
			p->sr = g->sr;
	}
	return S_OK;
}

EXPORT HRESULT IGeometry2_get_DatumTransformation(void* ip, void** pp)
{
	GEOM(Geometry, g);
	return OutObject(pp, g->trf);
}

EXPORT HRESULT IGeometry2_putref_DatumTransformation(void* ip, void* trf)
{
	GEOM(Geometry, g);
	g->trf = Ref<Object>(As<Object>(trf));
	return S_OK;
}

EXPORT HRESULT IGeometry_GetEnvelope(void* ip, void* env)
{
	GEOM(Geometry, g);
	Envelope* e = As<Envelope>(env);
	if (!e)
		return E_INVALIDARG;
	e->box = g->Bounds();
	e->sr = g->sr, e->trf = g->trf;
	return S_OK;
}

static HRESULT ProjectGeometry(Geometry* g, Object* to, Object* toTrf, int toType)
{
	std::vector<Point*> ps;
	g->ForEachPoint([&](Point& p) { ps.push_back(&p); });
	std::vector<double> xyz;
	std::vector<int> types;
	for (Point* p : ps)
		xyz.insert(xyz.end(), {p->x, p->y, p->z}), types.push_back(p->type);
	Ref<Object> target(to ? to : g->sr.get()), targetTrf(toTrf);
	HRESULT hr = Spatial().project(g->sr.get(), g->trf.get(), target.get(), targetTrf.get(), toType, xyz.data(), types.data(), ps.size());
	if (hr != S_OK)
		return hr;
	std::vector<double> nx, ny;
	size_t i = 0;
	g->ForEachPoint([&](Point& p) {
		p.x = xyz[3 * i], p.y = xyz[3 * i + 1], p.z = xyz[3 * i + 2], p.type = types[i];
		p.sr = target;
		i++;
	});
	g->sr = target, g->trf = targetTrf;
	for (Curve* c : PartsOf(g))
		c->sr = target, c->trf = targetTrf;
	return S_OK;
}

EXPORT HRESULT IGeometry_Project(void* ip, void* sr, void* trf)
{
	GEOM(Geometry, g);
	return ProjectGeometry(g, As<Object>(sr), As<Object>(trf), 0);
}

// ---- IPoint

EXPORT HRESULT IPoint_get_X(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->x); }
EXPORT HRESULT IPoint_get_Y(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->y); }
EXPORT HRESULT IPoint_get_Z(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->z); }
EXPORT HRESULT IPoint_get_Type(void* ip, int* v) { GEOM(Point, p); return OutValue(v, p->type); }
EXPORT HRESULT IPoint_get_Id(void* ip, int* v) { GEOM(Point, p); return OutValue(v, p->id); }
EXPORT HRESULT IPoint_put_X(void* ip, double v) { GEOM(Point, p); p->x = v; return S_OK; }
EXPORT HRESULT IPoint_put_Y(void* ip, double v) { GEOM(Point, p); p->y = v; return S_OK; }
EXPORT HRESULT IPoint_put_Z(void* ip, double v) { GEOM(Point, p); p->z = v; return S_OK; }
EXPORT HRESULT IPoint_put_Type(void* ip, int v) { GEOM(Point, p); p->type = v; return S_OK; }
EXPORT HRESULT IPoint_put_Id(void* ip, int v) { GEOM(Point, p); p->id = v; return S_OK; }

EXPORT HRESULT IPoint_SetCoordinates(void* ip, int type, double x, double y, double z)
{
	GEOM(Point, p);
	p->type = type, p->x = x, p->y = y, p->z = z;
	return S_OK;
}

EXPORT HRESULT IPoint_GetCoordinates(void* ip, double* x, double* y, double* z, int* type)
{
	GEOM(Point, p);
	if (!x || !y || !z || !type)
		return E_POINTER;
	*x = p->x, *y = p->y, *z = p->z, *type = p->type;
	return S_OK;
}

EXPORT HRESULT IPoint_ComputeOffsets(void* ip, void* tgt, double* dx, double* dy, double* dz)
{
	GEOM(Point, p);
	Point* t = As<Point>(tgt);
	if (!t || !dx || !dy || !dz)
		return E_INVALIDARG;
	*dx = t->x - p->x, *dy = t->y - p->y, *dz = t->z - p->z;
	return S_OK;
}

EXPORT HRESULT IPoint_ComputePointAtOffset(void* ip, double dx, double dy, double dz, void* tgt)
{
	GEOM(Point, p);
	if (!As<Point>(tgt))
		return E_INVALIDARG;
	return SetPoint(tgt, p->x + dx, p->y + dy, p->z + dz, p->type, p->sr);
}

EXPORT HRESULT IPoint_ComputeDirectionAndDistance(void* ip, void* tgt, double* dir, double* dist)
{
	GEOM(Point, p);
	Point* t = As<Point>(tgt);
	if (!t || !dir || !dist)
		return E_INVALIDARG;
	*dir = Azimuth(p->sr.get(), p->x, p->y, t->x, t->y);
	*dist = Distance2D(p->sr.get(), p->x, p->y, t->x, t->y);
	return S_OK;
}

EXPORT HRESULT IPoint_ComputePointAtDistance(void* ip, double dir, double dist, void* tgt)
{
	GEOM(Point, p);
	if (!As<Point>(tgt))
		return E_INVALIDARG;
	Frame f(p->sr.get(), p->x, p->y);
	double x, y;
	f.FromLocal(dist * sin(dir), dist * cos(dir), x, y);
	// Once more with the frame at the middle, as Distance2D measures.
	Frame m(p->sr.get(), (p->x + x) / 2, (p->y + y) / 2);
	double u0, v0;
	m.ToLocal(p->x, p->y, u0, v0);
	m.FromLocal(u0 + dist * sin(dir), v0 + dist * cos(dir), x, y);
	return SetPoint(tgt, x, y, p->z, p->type, p->sr);
}

// The line through this point in the given direction: along and across distances (across positive to
// the right) of ipPt, and the foot of the perpendicular.
EXPORT HRESULT IPoint_ComputePointPerpendicular(void* ip, void* ipPt, double dir, double* along, double* from, void* onLine)
{
	GEOM(Point, p);
	Point* q = As<Point>(ipPt);
	if (!q || !along || !from)
		return E_INVALIDARG;
	Frame f(p->sr.get(), p->x, p->y);
	double u, v;
	f.ToLocal(q->x, q->y, u, v);
	double ex = sin(dir), ey = cos(dir);
	*along = u * ex + v * ey;
	*from = u * ey - v * ex;
	double x, y;
	f.FromLocal(*along * ex, *along * ey, x, y);
	return SetPoint(onLine, x, y, p->z, p->type, p->sr);
}

EXPORT HRESULT IPoint_Project(void* ip, int type, void* sr, void* trf, void* ipOut)
{
	GEOM(Point, p);
	Point* target = p;
	if (ipOut)
	{
		if (!(target = As<Point>(ipOut)))
			return E_INVALIDARG;
		if (target != p)
		{
			// the output point takes the result only when the projection succeeds
			Ref<Point> projected = CopyOf(p);
			HRESULT hr = ProjectGeometry(projected.get(), As<Object>(sr), As<Object>(trf), type);
			if (hr == S_OK)
			{
				target->CopyFrom(*projected);
				target->sr = projected->sr, target->trf = projected->trf;
			}
			return hr;
		}
	}
	return ProjectGeometry(target, As<Object>(sr), As<Object>(trf), type);
}

// ---- IPositionQuality

static void Deviations2D3D(Point* p)
{
	p->sd[3] = hypot(p->sd[0], p->sd[1]);
	p->sd[4] = sqrt(p->sd[0] * p->sd[0] + p->sd[1] * p->sd[1] + p->sd[2] * p->sd[2]);
}

EXPORT HRESULT IPositionQuality_GetStandardDeviations(void* ip, double* x, double* y, double* z)
{
	GEOM(Point, p);
	if (!x || !y || !z)
		return E_POINTER;
	*x = p->sd[0], *y = p->sd[1], *z = p->sd[2];
	return S_OK;
}

EXPORT HRESULT IPositionQuality_SetStandardDeviations(void* ip, double x, double y, double z)
{
	GEOM(Point, p);
	p->sd[0] = x, p->sd[1] = y, p->sd[2] = z;
	Deviations2D3D(p);
	return S_OK;
}

EXPORT HRESULT IPositionQuality_get_StdDevX(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->sd[0]); }
EXPORT HRESULT IPositionQuality_get_StdDevY(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->sd[1]); }
EXPORT HRESULT IPositionQuality_get_StdDevZ(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->sd[2]); }
EXPORT HRESULT IPositionQuality_get_StdDev2D(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->sd[3]); }
EXPORT HRESULT IPositionQuality_get_StdDev3D(void* ip, double* v) { GEOM(Point, p); return OutValue(v, p->sd[4]); }
EXPORT HRESULT IPositionQuality_put_StdDevX(void* ip, double v) { GEOM(Point, p); p->sd[0] = v; Deviations2D3D(p); return S_OK; }
EXPORT HRESULT IPositionQuality_put_StdDevY(void* ip, double v) { GEOM(Point, p); p->sd[1] = v; Deviations2D3D(p); return S_OK; }
EXPORT HRESULT IPositionQuality_put_StdDevZ(void* ip, double v) { GEOM(Point, p); p->sd[2] = v; Deviations2D3D(p); return S_OK; }
EXPORT HRESULT IPositionQuality_put_StdDev2D(void* ip, double v) { GEOM(Point, p); p->sd[3] = v; return S_OK; }
EXPORT HRESULT IPositionQuality_put_StdDev3D(void* ip, double v) { GEOM(Point, p); p->sd[4] = v; return S_OK; }

// ---- IEnvelope

EXPORT HRESULT IEnvelope_SetCoordinates(void* ip, double x0, double y0, double x1, double y1)
{
	GEOM(Envelope, e);
	e->box = Box();
	e->box.Add(x0, y0);
	e->box.Add(x1, y1);
	return S_OK;
}

EXPORT HRESULT IEnvelope_GetCoordinates(void* ip, double* x0, double* y0, double* x1, double* y1)
{
	GEOM(Envelope, e);
	if (!x0 || !y0 || !x1 || !y1)
		return E_POINTER;
	if (e->box.Empty())
		*x0 = *y0 = *x1 = *y1 = 0;
	else
		*x0 = e->box.x0, *y0 = e->box.y0, *x1 = e->box.x1, *y1 = e->box.y1;
	return S_OK;
}

EXPORT HRESULT IEnvelope_SetCorners(void* ip, void* lowerLeft, void* upperRight)
{
	GEOM(Envelope, e);
	Point* a = As<Point>(lowerLeft);
	Point* b = As<Point>(upperRight);
	if (!a || !b)
		return E_INVALIDARG;
	e->box = Box();
	e->box.Add(a->x, a->y);
	e->box.Add(b->x, b->y);
	if (!e->sr)
		e->sr = a->sr;
	return S_OK;
}

EXPORT HRESULT IEnvelope_Union(void* ip, void* other)
{
	GEOM(Envelope, e);
	Geometry* g = As<Geometry>(other);
	if (!g)
		return E_INVALIDARG;
	e->box.Add(g->Bounds());
	if (!e->sr)
		e->sr = g->sr;
	return S_OK;
}

EXPORT HRESULT IEnvelope_Intersect(void* ip, void* other)
{
	GEOM(Envelope, e);
	Geometry* g = As<Geometry>(other);
	if (!g)
		return E_INVALIDARG;
	Box b = g->Bounds(), r;
	if (!e->box.Empty() && !b.Empty())
	{
		r.x0 = std::max(e->box.x0, b.x0), r.y0 = std::max(e->box.y0, b.y0);
		r.x1 = std::min(e->box.x1, b.x1), r.y1 = std::min(e->box.y1, b.y1);
		if (r.x0 > r.x1 || r.y0 > r.y1)
			r = Box();
	}
	e->box = r;
	return S_OK;
}

EXPORT HRESULT IEnvelope_Expand(void* ip, double dx, double dy, BOOL asRatio)
{
	GEOM(Envelope, e);
	if (e->box.Empty())
		return S_OK;
	if (asRatio)
	{
		dx = (e->box.x1 - e->box.x0) * (dx - 1) / 2;
		dy = (e->box.y1 - e->box.y0) * (dy - 1) / 2;
	}
	e->box.x0 -= dx, e->box.x1 += dx, e->box.y0 -= dy, e->box.y1 += dy;
	return S_OK;
}

EXPORT HRESULT IEnvelope_CenterAt(void* ip, void* pt)
{
	GEOM(Envelope, e);
	Point* p = As<Point>(pt);
	if (!p || e->box.Empty())
		return p ? S_OK : E_INVALIDARG;
	double hw = (e->box.x1 - e->box.x0) / 2, hh = (e->box.y1 - e->box.y0) / 2;
	e->box.x0 = p->x - hw, e->box.x1 = p->x + hw, e->box.y0 = p->y - hh, e->box.y1 = p->y + hh;
	return S_OK;
}

static HRESULT Corner(void* ip, void** pp, int cx, int cy)
{
	GEOM(Envelope, e);
	const Box& b = e->box;
	double x = cx == 0 ? b.x0 : cx == 2 ? b.x1 : (b.x0 + b.x1) / 2;
	double y = cy == 0 ? b.y0 : cy == 2 ? b.y1 : (b.y0 + b.y1) / 2;
	if (b.Empty())
		x = y = 0;
	return OutNew(pp, NewPoint(x, y, 0, 0, e->sr));
}

EXPORT HRESULT IEnvelope_get_CenterPoint(void* ip, void** pp) { return Corner(ip, pp, 1, 1); }
EXPORT HRESULT IEnvelope_get_LowerLeft(void* ip, void** pp) { return Corner(ip, pp, 0, 0); }
EXPORT HRESULT IEnvelope_get_LowerRight(void* ip, void** pp) { return Corner(ip, pp, 2, 0); }
EXPORT HRESULT IEnvelope_get_UpperLeft(void* ip, void** pp) { return Corner(ip, pp, 0, 2); }
EXPORT HRESULT IEnvelope_get_UpperRight(void* ip, void** pp) { return Corner(ip, pp, 2, 2); }

EXPORT HRESULT IEnvelope_get_Width(void* ip, double* v)
{
	GEOM(Envelope, e);
	return OutValue(v, e->box.Empty() ? 0 : e->box.x1 - e->box.x0);
}

EXPORT HRESULT IEnvelope_get_Height(void* ip, double* v)
{
	GEOM(Envelope, e);
	return OutValue(v, e->box.Empty() ? 0 : e->box.y1 - e->box.y0);
}

// ---- ICurve, ISegment, IPath, IPolyline, IRing, IArea

static Point* FirstPoint(Geometry* g)
{
	for (Curve* c : PartsOf(g))
	{
		if (!c->pts.empty())
			return c->pts.front().get();
	}
	return nullptr;
}

static Point* LastPoint(Geometry* g)
{
	std::vector<Curve*> parts = PartsOf(g);
	for (auto it = parts.rbegin(); it != parts.rend(); ++it)
	{
		if (!(*it)->pts.empty())
			return (*it)->Closed() ? (*it)->pts.front().get() : (*it)->pts.back().get();
	}
	return nullptr;
}

EXPORT HRESULT ICurve_get_Length(void* ip, double* v)
{
	GEOM(Geometry, g);
	return OutValue(v, CurveLength(g));
}

EXPORT HRESULT ICurve_get_StartPoint(void* ip, void** pp)
{
	GEOM(Geometry, g);
	Point* p = FirstPoint(g);
	return OutNew(pp, p ? p->Copy() : nullptr);
}

EXPORT HRESULT ICurve_get_EndPoint(void* ip, void** pp)
{
	GEOM(Geometry, g);
	Point* p = LastPoint(g);
	return OutNew(pp, p ? p->Copy() : nullptr);
}

static HRESULT PutEnd(void* ip, void* pt, bool start)
{
	GEOM(Geometry, g);
	Point* p = As<Point>(pt);
	if (!p)
		return E_INVALIDARG;
	std::vector<Curve*> parts = PartsOf(g);
	if (parts.empty())
	{
		LastPart(g);
		parts = PartsOf(g);
	}
	if (parts.empty())
		return E_INVALIDARG;
	Curve* c = start ? parts.front() : parts.back();
	if (c->pts.empty())
		c->pts.push_back(Ref<Point>(p));
	else if (start)
		c->pts.front() = Ref<Point>(p);
	else if (c->Closed())
		c->pts.push_back(Ref<Point>(p));
	else
		c->pts.back() = Ref<Point>(p);
	return S_OK;
}

EXPORT HRESULT ICurve_putref_StartPoint(void* ip, void* pt) { return PutEnd(ip, pt, true); }
EXPORT HRESULT ICurve_putref_EndPoint(void* ip, void* pt) { return PutEnd(ip, pt, false); }

EXPORT HRESULT ICurve_GetPoints(void* ip, void** start, void** end)
{
	HRESULT hr = ICurve_get_StartPoint(ip, start);
	return hr == S_OK ? ICurve_get_EndPoint(ip, end) : hr;
}

EXPORT HRESULT ICurve_SetPoints(void* ip, void* start, void* end)
{
	HRESULT hr = PutEnd(ip, start, true);
	return hr == S_OK ? PutEnd(ip, end, false) : hr;
}

EXPORT HRESULT ICurve_ReverseOrientation(void* ip)
{
	GEOM(Geometry, g);
	std::vector<Curve*> parts = PartsOf(g);
	for (Curve* c : parts)
		std::reverse(c->pts.begin(), c->pts.end());
	if (Poly* p = dynamic_cast<Poly*>(g))
		std::reverse(p->parts.begin(), p->parts.end());
	return S_OK;
}

EXPORT HRESULT ICurve_ComputePointAtDistance(void* ip, double along, double from, int ext, void* ipPt, void* ipOnCurve)
{
	GEOM(Geometry, g);
	std::vector<Seg> segs = Segments(g);
	if (segs.empty())
		return E_FAIL;
	const Object* sr = g->sr.get();
	double cum = 0;
	size_t k = 0;
	double t = 0, len = 0;
	for (k = 0; k < segs.size(); k++)
	{
		len = Distance2D(sr, segs[k].a->x, segs[k].a->y, segs[k].b->x, segs[k].b->y);
		if (along <= cum + len || k + 1 == segs.size())
			break;
		cum += len;
	}
	t = len > 0 ? (along - cum) / len : 0;
	if (t < 0 && !(k == 0 && ExtendsAtStart(ext)))
		t = 0;
	if (t > 1 && !(k + 1 == segs.size() && ExtendsAtEnd(ext)))
		t = 1;
	Seg s = segs[k];
	Frame f(sr, s.a->x, s.a->y);
	double bu, bv;
	f.ToLocal(s.b->x, s.b->y, bu, bv);
	double n = hypot(bu, bv), u = t * bu, v = t * bv;
	double z = s.a->z + t * (s.b->z - s.a->z);
	double x, y;
	f.FromLocal(u, v, x, y);
	HRESULT hr = SetPoint(ipOnCurve, x, y, z, s.a->type, g->sr);
	if (hr != S_OK)
		return hr;
	if (n > 0)
		u += from * bv / n, v -= from * bu / n;
	f.FromLocal(u, v, x, y);
	return SetPoint(ipPt, x, y, z, s.a->type, g->sr);
}

EXPORT HRESULT ICurve_ComputePointPerpendicular(void* ip, void* ipPt, int ext, double* along, double* from, void* ipOnCurve)
{
	GEOM(Geometry, g);
	Point* q = As<Point>(ipPt);
	if (!q || !along || !from)
		return E_INVALIDARG;
	std::vector<Seg> segs = Segments(g);
	if (segs.empty())
		return E_FAIL;
	const Object* sr = g->sr.get();
	double best = 1e300, cum = 0, bx = 0, by = 0, bz = 0;
	int btype = 0;
	for (size_t k = 0; k < segs.size(); k++)
	{
		Seg s = segs[k];
		Frame f(sr, s.a->x, s.a->y);
		double bu, bv, pu, pv;
		f.ToLocal(s.b->x, s.b->y, bu, bv);
		f.ToLocal(q->x, q->y, pu, pv);
		double len2 = bu * bu + bv * bv, len = sqrt(len2);
		double t = len2 > 0 ? (pu * bu + pv * bv) / len2 : 0;
		if (t < 0 && !(k == 0 && ExtendsAtStart(ext)))
			t = 0;
		if (t > 1 && !(k + 1 == segs.size() && ExtendsAtEnd(ext)))
			t = 1;
		double fu = t * bu, fv = t * bv, d = hypot(pu - fu, pv - fv);
		if (d < best)
		{
			best = d;
			*along = cum + t * len;
			double cross = bu * (pv - fv) - bv * (pu - fu); // > 0: left of the direction
			*from = cross > 0 ? -d : d;
			f.FromLocal(fu, fv, bx, by);
			bz = s.a->z + t * (s.b->z - s.a->z);
			btype = s.a->type;
		}
		cum += len;
	}
	return SetPoint(ipOnCurve, bx, by, bz, btype, g->sr);
}

EXPORT HRESULT ISegment_get_DirectionAtStartPoint(void* ip, double* v)
{
	GEOM(Geometry, g);
	std::vector<Seg> segs = Segments(g);
	if (segs.empty())
		return E_FAIL;
	return OutValue(v, Azimuth(g->sr.get(), segs.front().a->x, segs.front().a->y, segs.front().b->x, segs.front().b->y));
}

EXPORT HRESULT ISegment_get_DirectionAtEndPoint(void* ip, double* v)
{
	GEOM(Geometry, g);
	std::vector<Seg> segs = Segments(g);
	if (segs.empty())
		return E_FAIL;
	return OutValue(v, Azimuth(g->sr.get(), segs.back().a->x, segs.back().a->y, segs.back().b->x, segs.back().b->y));
}

static bool IsClosed(Curve* c)
{
	size_t n = c->pts.size();
	return c->Closed() || (n > 2 && c->pts[0]->x == c->pts[n - 1]->x && c->pts[0]->y == c->pts[n - 1]->y);
}

static HRESULT CloseParts(void* ip)
{
	GEOM(Geometry, g);
	for (Curve* c : PartsOf(g))
	{
		if (!IsClosed(c) && c->pts.size() > 1)
			c->pts.push_back(CopyOf(c->pts[0].get()));
	}
	return S_OK;
}

static HRESULT PartsClosed(void* ip, BOOL* b)
{
	GEOM(Geometry, g);
	bool closed = true;
	std::vector<Curve*> parts = PartsOf(g);
	for (Curve* c : parts)
		closed = closed && IsClosed(c);
	return OutValue<BOOL>(b, closed && !parts.empty());
}

EXPORT HRESULT IPath_Close(void* ip) { return CloseParts(ip); }
EXPORT HRESULT IPath_IsClosed(void* ip, BOOL* b) { return PartsClosed(ip, b); }
EXPORT HRESULT IPolyline_Close(void* ip) { return CloseParts(ip); }
EXPORT HRESULT IPolyline_IsClosed(void* ip, BOOL* b) { return PartsClosed(ip, b); }

EXPORT HRESULT IRing_IsOutside(void* ip, BOOL* b)
{
	GEOM(Ring, r);
	return OutValue<BOOL>(b, r->outside);
}

EXPORT HRESULT IRing_put_Outside(void* ip, BOOL b)
{
	GEOM(Ring, r);
	r->outside = b != 0;
	return S_OK;
}

EXPORT HRESULT IRing_IsClockwise(void* ip, BOOL* b)
{
	GEOM(Ring, r);
	double a = 0;
	for (size_t i = 0, n = r->pts.size(); i < n; i++)
		a += r->pts[i]->x * r->pts[(i + 1) % n]->y - r->pts[(i + 1) % n]->x * r->pts[i]->y;
	return OutValue<BOOL>(b, a < 0);
}

// The ring as an open path that repeats its first vertex at the end.
EXPORT HRESULT IRing_get_Boundary(void* ip, void** pp)
{
	GEOM(Ring, r);
	Path* p = new Path();
	p->CopyPoints(*r);
	if (!p->pts.empty())
		p->pts.push_back(CopyOf(p->pts[0].get()));
	return OutNew(pp, p);
}

EXPORT HRESULT IArea_get_Area(void* ip, double* v)
{
	GEOM(Geometry, g);
	return OutValue(v, Area(g));
}

// ---- IPointCollection (one vertex index across the parts)

// a shape's vertex: a point without a height (Z not a number) is a 2-D vertex, held with Z 0
static Ref<Point> Vertex(Point* p, Geometry* owner)
{
	Ref<Point> v = CopyOf(p);
	v->sr = owner->sr;
	if (std::isnan(v->z))
		v->z = 0;
	return v;
}

EXPORT HRESULT IPointCollection_get_NumPoints(void* ip, int* n)
{
	GEOM(Geometry, g);
	int count = 0;
	for (Curve* c : PartsOf(g))
		count += (int)c->pts.size();
	return OutValue(n, count);
}

EXPORT HRESULT IPointCollection_get_Point(void* ip, int index, void** pp)
{
	GEOM(Geometry, g);
	Curve* c;
	int at;
	if (!Locate(g, index, c, at, false))
		return E_INVALIDARG;
	return OutNew(pp, c->pts[at]->Copy());
}

EXPORT HRESULT IPointCollection_AddPoint(void* ip, void* pt)
{
	GEOM(Geometry, g);
	Point* p = As<Point>(pt);
	Curve* c = LastPart(g);
	if (!p || !c)
		return E_INVALIDARG;
	c->pts.push_back(Vertex(p, g));
	return S_OK;
}

EXPORT HRESULT IPointCollection_InsertPoint(void* ip, int index, void* pt)
{
	GEOM(Geometry, g);
	Point* p = As<Point>(pt);
	if (!p)
		return E_INVALIDARG;
	Curve* c;
	int at;
	if (!Locate(g, index, c, at, true))
	{
		int n;
		IPointCollection_get_NumPoints(ip, &n);
		if (index != n || !(c = LastPart(g)))
			return E_INVALIDARG;
		at = (int)c->pts.size();
	}
	c->pts.insert(c->pts.begin() + at, Vertex(p, g));
	return S_OK;
}

EXPORT HRESULT IPointCollection_UpdatePoint(void* ip, int index, void* pt)
{
	GEOM(Geometry, g);
	Point* p = As<Point>(pt);
	Curve* c;
	int at;
	if (!p || !Locate(g, index, c, at, false))
		return E_INVALIDARG;
	c->pts[at] = Vertex(p, g);
	return S_OK;
}

EXPORT HRESULT IPointCollection_RemovePoint(void* ip, int index, void** pp)
{
	GEOM(Geometry, g);
	Curve* c;
	int at;
	if (!Locate(g, index, c, at, false))
		return E_INVALIDARG;
	Ref<Point> p = c->pts[at];
	c->pts.erase(c->pts.begin() + at);
	if (pp)
		return OutObject(pp, p);
	return S_OK;
}

EXPORT HRESULT IPointCollection_RemovePoints(void* ip, int index, int count)
{
	for (int i = 0; i < count; i++)
	{
		HRESULT hr = IPointCollection_RemovePoint(ip, index, nullptr);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

static std::vector<Point*> PointsOf(void* ipPts)
{
	std::vector<Point*> r;
	if (Geometry* g = As<Geometry>(ipPts))
	{
		for (Curve* c : PartsOf(g))
		{
			for (auto& p : c->pts)
				r.push_back(p.get());
		}
	}
	return r;
}

EXPORT HRESULT IPointCollection_AddPoints(void* ip, void* pts)
{
	for (Point* p : PointsOf(pts))
	{
		HRESULT hr = IPointCollection_AddPoint(ip, p);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

EXPORT HRESULT IPointCollection_InsertPoints(void* ip, int index, void* pts)
{
	for (Point* p : PointsOf(pts))
	{
		HRESULT hr = IPointCollection_InsertPoint(ip, index++, p);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

EXPORT HRESULT IPointCollection_UpdatePoints(void* ip, int index, void* pts)
{
	for (Point* p : PointsOf(pts))
	{
		HRESULT hr = IPointCollection_UpdatePoint(ip, index++, p);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

// ---- ISegmentCollection (reading; editing through segments is not on any path)

EXPORT HRESULT ISegmentCollection_get_NumSegments(void* ip, int* n)
{
	GEOM(Geometry, g);
	return OutValue(n, (int)Segments(g).size());
}

EXPORT HRESULT ISegmentCollection_get_Segment(void* ip, int index, void** pp)
{
	GEOM(Geometry, g);
	std::vector<Seg> segs = Segments(g);
	if (index < 0 || index >= (int)segs.size())
		return E_INVALIDARG;
	StraightLine* s = new StraightLine();
	s->sr = g->sr, s->trf = g->trf;
	s->pts[0] = CopyOf(segs[index].a);
	s->pts[1] = CopyOf(segs[index].b);
	return OutNew(pp, s);
}

EXPORT HRESULT ISegmentCollection_AddSegment(void* ip, void* s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_AddSegments(void* ip, void* s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_InsertSegment(void* ip, int i, void* s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_InsertSegments(void* ip, int i, void* s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_RemoveSegment(void* ip, int i, void** s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_RemoveSegments(void* ip, int i, int n) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_UpdateSegment(void* ip, int i, void* s) { return E_NOTIMPL; }
EXPORT HRESULT ISegmentCollection_UpdateSegments(void* ip, int i, void* s) { return E_NOTIMPL; }

// ---- IGeometryCollection (the parts are the live paths or rings)

EXPORT HRESULT IGeometryCollection_get_NumGeometries(void* ip, int* n)
{
	GEOM(Poly, p);
	return OutValue(n, (int)p->parts.size());
}

EXPORT HRESULT IGeometryCollection_get_Geometry(void* ip, int index, void** pp)
{
	GEOM(Poly, p);
	if (index < 0 || index >= (int)p->parts.size())
		return E_INVALIDARG;
	return OutObject(pp, p->parts[index]);
}

EXPORT HRESULT IGeometryCollection_InsertGeometry(void* ip, int index, void* geom)
{
	GEOM(Poly, p);
	Geometry* g = As<Geometry>(geom);
	Ref<Curve> part = g ? p->AsPart(g) : Ref<Curve>();
	if (!part || index < 0 || index > (int)p->parts.size())
		return E_INVALIDARG;
	if (!part->sr)
		part->sr = p->sr;
	p->parts.insert(p->parts.begin() + index, part);
	return S_OK;
}

EXPORT HRESULT IGeometryCollection_AddGeometry(void* ip, void* geom)
{
	GEOM(Poly, p);
	return IGeometryCollection_InsertGeometry(ip, (int)p->parts.size(), geom);
}

EXPORT HRESULT IGeometryCollection_UpdateGeometry(void* ip, int index, void* geom)
{
	GEOM(Poly, p);
	Geometry* g = As<Geometry>(geom);
	Ref<Curve> part = g ? p->AsPart(g) : Ref<Curve>();
	if (!part || index < 0 || index >= (int)p->parts.size())
		return E_INVALIDARG;
	p->parts[index] = part;
	return S_OK;
}

EXPORT HRESULT IGeometryCollection_RemoveGeometry(void* ip, int index, void** pp)
{
	GEOM(Poly, p);
	if (index < 0 || index >= (int)p->parts.size())
		return E_INVALIDARG;
	Ref<Curve> part = p->parts[index];
	p->parts.erase(p->parts.begin() + index);
	return pp ? OutObject(pp, part) : S_OK;
}

EXPORT HRESULT IGeometryCollection_RemoveGeometries(void* ip, int index, int count)
{
	GEOM(Poly, p);
	if (index < 0 || count < 0 || index + count > (int)p->parts.size())
		return E_INVALIDARG;
	p->parts.erase(p->parts.begin() + index, p->parts.begin() + index + count);
	return S_OK;
}

static std::vector<Geometry*> PartsFrom(void* geoms)
{
	std::vector<Geometry*> r;
	Geometry* g = As<Geometry>(geoms);
	if (Poly* p = dynamic_cast<Poly*>(g))
	{
		for (auto& c : p->parts)
			r.push_back(c.get());
	}
	else if (g)
		r.push_back(g);
	return r;
}

EXPORT HRESULT IGeometryCollection_AddGeometries(void* ip, void* geoms)
{
	for (Geometry* g : PartsFrom(geoms))
	{
		HRESULT hr = IGeometryCollection_AddGeometry(ip, g);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

EXPORT HRESULT IGeometryCollection_InsertGeometries(void* ip, int index, void* geoms)
{
	for (Geometry* g : PartsFrom(geoms))
	{
		HRESULT hr = IGeometryCollection_InsertGeometry(ip, index++, g);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

EXPORT HRESULT IGeometryCollection_UpdateGeometries(void* ip, int index, void* geoms)
{
	for (Geometry* g : PartsFrom(geoms))
	{
		HRESULT hr = IGeometryCollection_UpdateGeometry(ip, index++, g);
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

// ---- ITransform

EXPORT HRESULT ITransform_Move(void* ip, double dx, double dy)
{
	GEOM(Geometry, g);
	g->ForEachPoint([&](Point& p) { p.x += dx, p.y += dy; });
	return S_OK;
}

EXPORT HRESULT ITransform_Rotate(void* ip, void* pt, double angle)
{
	GEOM(Geometry, g);
	Point* o = As<Point>(pt);
	if (!o)
		return E_INVALIDARG;
	double c = cos(angle), s = sin(angle), ox = o->x, oy = o->y;
	g->ForEachPoint([&](Point& p) {
		double x = p.x - ox, y = p.y - oy;
		p.x = ox + x * c - y * s, p.y = oy + x * s + y * c;
	});
	return S_OK;
}

EXPORT HRESULT ITransform_Scale(void* ip, void* pt, double sx, double sy)
{
	GEOM(Geometry, g);
	Point* o = As<Point>(pt);
	if (!o)
		return E_INVALIDARG;
	double ox = o->x, oy = o->y;
	g->ForEachPoint([&](Point& p) { p.x = ox + (p.x - ox) * sx, p.y = oy + (p.y - oy) * sy; });
	return S_OK;
}

// Through a SpatialReferences transformation: nothing on the app's paths transforms this way.
EXPORT HRESULT ITransform_Transform(void* ip, int direction, void* transformation) { return E_NOTIMPL; }
