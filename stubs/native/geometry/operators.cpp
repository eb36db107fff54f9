// Stands in for the Geometry library's relational and topological operators (IRelationalOperator,
// ITopologicalOperator), computed with GEOS.
#include "geometry.h"
#include <geos_c.h>

namespace
{
// One GEOS context for the length of a call.
struct Geos
{
	GEOSContextHandle_t h = GEOS_init_r();
	~Geos() { GEOS_finish_r(h); }
};

GEOSCoordSequence* Sequence(GEOSContextHandle_t h, const std::vector<Ref<Point>>& pts, bool close)
{
	size_t n = pts.size() + (close && !pts.empty() ? 1 : 0);
	GEOSCoordSequence* seq = GEOSCoordSeq_create_r(h, (unsigned)n, 3);
	for (size_t i = 0; i < n; i++)
	{
		const Point* p = pts[i % pts.size()].get();
		GEOSCoordSeq_setXYZ_r(h, seq, (unsigned)i, p->x, p->y, p->z);
	}
	return seq;
}

GEOSGeometry* RingPolygon(GEOSContextHandle_t h, Curve* shell, const std::vector<Curve*>& holes)
{
	if (shell->pts.size() < 3)
		return nullptr;
	std::vector<GEOSGeometry*> inner;
	for (Curve* c : holes)
	{
		if (c->pts.size() >= 3)
			inner.push_back(GEOSGeom_createLinearRing_r(h, Sequence(h, c->pts, true)));
	}
	return GEOSGeom_createPolygon_r(h, GEOSGeom_createLinearRing_r(h, Sequence(h, shell->pts, true)), inner.data(), (unsigned)inner.size());
}

GEOSGeometry* ToGeos(GEOSContextHandle_t h, Geometry* g)
{
	switch (g->GeometryType())
	{
	case geomPoint:
	{
		Point* p = static_cast<Point*>(g);
		GEOSCoordSequence* seq = GEOSCoordSeq_create_r(h, 1, 3);
		GEOSCoordSeq_setXYZ_r(h, seq, 0, p->x, p->y, p->z);
		return GEOSGeom_createPoint_r(h, seq);
	}
	case geomEnvelope:
	{
		Box b = g->Bounds();
		return b.Empty() ? GEOSGeom_createEmptyPolygon_r(h) : GEOSGeom_createRectangle_r(h, b.x0, b.y0, b.x1, b.y1);
	}
	case geomRing:
	{
		GEOSGeometry* r = RingPolygon(h, static_cast<Curve*>(g), {});
		return r ? r : GEOSGeom_createEmptyPolygon_r(h);
	}
	case geomPath:
	case geomStraightLine:
	{
		Curve* c = static_cast<Curve*>(g);
		return c->pts.size() < 2 ? GEOSGeom_createEmptyLineString_r(h) : GEOSGeom_createLineString_r(h, Sequence(h, c->pts, false));
	}
	case geomPolyline:
	{
		std::vector<GEOSGeometry*> lines;
		for (Curve* c : PartsOf(g))
		{
			if (c->pts.size() >= 2)
				lines.push_back(GEOSGeom_createLineString_r(h, Sequence(h, c->pts, false)));
		}
		return GEOSGeom_createCollection_r(h, GEOS_MULTILINESTRING, lines.data(), (unsigned)lines.size());
	}
	case geomPolygon:
	{
		// Each outside ring starts a polygon; the inside rings after it are its holes.
		std::vector<GEOSGeometry*> polys;
		Curve* shell = nullptr;
		std::vector<Curve*> holes;
		auto flush = [&]() {
			if (shell)
			{
				if (GEOSGeometry* p = RingPolygon(h, shell, holes))
					polys.push_back(p);
			}
			shell = nullptr;
			holes.clear();
		};
		for (Curve* c : PartsOf(g))
		{
			Ring* r = dynamic_cast<Ring*>(c);
			if (!r || r->outside || !shell)
			{
				flush();
				shell = c;
			}
			else
				holes.push_back(c);
		}
		flush();
		return GEOSGeom_createCollection_r(h, GEOS_MULTIPOLYGON, polys.data(), (unsigned)polys.size());
	}
	}
	return nullptr;
}

void ReadPoints(GEOSContextHandle_t h, const GEOSGeometry* line, Curve* c, const Ref<Object>& sr, bool dropClosing)
{
	const GEOSCoordSequence* seq = GEOSGeom_getCoordSeq_r(h, line);
	unsigned n = 0;
	GEOSCoordSeq_getSize_r(h, seq, &n);
	if (dropClosing && n > 0)
		n--;
	for (unsigned i = 0; i < n; i++)
	{
		double x, y, z;
		GEOSCoordSeq_getXYZ_r(h, seq, i, &x, &y, &z);
		c->pts.push_back(Ref<Point>::Adopt(NewPoint(x, y, z != z ? 0 : z, 0, sr)));
	}
}

// The parts of a GEOS result, of one dimension, added to a polygon or polyline.
void ReadInto(GEOSContextHandle_t h, const GEOSGeometry* g, Geometry* out, const Ref<Object>& sr)
{
	int type = GEOSGeomTypeId_r(h, g);
	if (type == GEOS_MULTIPOLYGON || type == GEOS_MULTILINESTRING || type == GEOS_GEOMETRYCOLLECTION || type == GEOS_MULTIPOINT)
	{
		for (int i = 0, n = GEOSGetNumGeometries_r(h, g); i < n; i++)
			ReadInto(h, GEOSGetGeometryN_r(h, g, i), out, sr);
		return;
	}
	if (type == GEOS_POLYGON && out->GeometryType() == geomPolygon && !GEOSisEmpty_r(h, g))
	{
		Polygon* poly = static_cast<Polygon*>(out);
		for (int i = -1, n = GEOSGetNumInteriorRings_r(h, g); i < n; i++)
		{
			Ref<Ring> r = Ref<Ring>::Adopt(new Ring());
			r->sr = sr;
			r->outside = i < 0;
			ReadPoints(h, i < 0 ? GEOSGetExteriorRing_r(h, g) : GEOSGetInteriorRingN_r(h, g, i), r.get(), sr, true);
			poly->parts.push_back(Ref<Curve>(r.get()));
		}
	}
	else if (type == GEOS_LINESTRING && out->GeometryType() == geomPolyline && !GEOSisEmpty_r(h, g))
	{
		Ref<Path> p = Ref<Path>::Adopt(new Path());
		p->sr = sr;
		ReadPoints(h, g, p.get(), sr, false);
		static_cast<Polyline*>(out)->parts.push_back(Ref<Curve>(p.get()));
	}
	else if (type == GEOS_POINT && out->GeometryType() == geomPoint && !GEOSisEmpty_r(h, g))
	{
		Point* p = static_cast<Point*>(out);
		GEOSGeomGetX_r(h, g, &p->x);
		GEOSGeomGetY_r(h, g, &p->y);
	}
}

// An empty result keeps the kind of the first operand.
Geometry* FromGeos(GEOSContextHandle_t h, const GEOSGeometry* g, Geometry* like)
{
	const Ref<Object>& sr = like->sr;
	int t = like->GeometryType();
	int dim = GEOSisEmpty_r(h, g) ? (t == geomPoint ? 0 : t == geomPolyline || t == geomPath || t == geomStraightLine ? 1 : 2) : GEOSGeom_getDimensions_r(h, g);
	Geometry* out = dim == 2 ? (Geometry*)new Polygon() : dim == 1 ? (Geometry*)new Polyline() : (Geometry*)new Point();
	out->sr = sr;
	ReadInto(h, g, out, sr);
	return out;
}

typedef char (*Predicate)(GEOSContextHandle_t, const GEOSGeometry*, const GEOSGeometry*);

HRESULT Relate(void* ip, void* other, BOOL* result, Predicate test)
{
	Geometry* a = As<Geometry>(ip);
	Geometry* b = As<Geometry>(other);
	if (!a || !b || !result)
		return E_INVALIDARG;
	Geos g;
	GEOSGeometry* ga = ToGeos(g.h, a);
	GEOSGeometry* gb = ToGeos(g.h, b);
	char r = (ga && gb) ? test(g.h, ga, gb) : 2;
	GEOSGeom_destroy_r(g.h, ga);
	GEOSGeom_destroy_r(g.h, gb);
	if (r == 2)
		return E_FAIL;
	*result = r != 0;
	return S_OK;
}

typedef GEOSGeometry* (*Operation)(GEOSContextHandle_t, const GEOSGeometry*, const GEOSGeometry*);

HRESULT Combine(void* ip, void* other, void** pp, Operation op)
{
	Geometry* a = As<Geometry>(ip);
	Geometry* b = As<Geometry>(other);
	if (!a || !b || !pp)
		return E_INVALIDARG;
	Geos g;
	GEOSGeometry* ga = ToGeos(g.h, a);
	GEOSGeometry* gb = ToGeos(g.h, b);
	GEOSGeometry* r = (ga && gb) ? op(g.h, ga, gb) : nullptr;
	GEOSGeom_destroy_r(g.h, ga);
	GEOSGeom_destroy_r(g.h, gb);
	if (!r)
		return E_FAIL;
	Geometry* out = FromGeos(g.h, r, a);
	GEOSGeom_destroy_r(g.h, r);
	return OutNew(pp, out);
}
}

EXPORT HRESULT IRelationalOperator_Contains(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSContains_r); }
EXPORT HRESULT IRelationalOperator_Crosses(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSCrosses_r); }
EXPORT HRESULT IRelationalOperator_Disjoint(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSDisjoint_r); }
EXPORT HRESULT IRelationalOperator_Equals(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSEquals_r); }
EXPORT HRESULT IRelationalOperator_Overlaps(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSOverlaps_r); }
EXPORT HRESULT IRelationalOperator_Touches(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSTouches_r); }
EXPORT HRESULT IRelationalOperator_Within(void* ip, void* o, BOOL* r) { return Relate(ip, o, r, GEOSWithin_r); }

EXPORT HRESULT ITopologicalOperator_Difference(void* ip, void* o, void** pp) { return Combine(ip, o, pp, GEOSDifference_r); }
EXPORT HRESULT ITopologicalOperator_Intersect(void* ip, void* o, void** pp) { return Combine(ip, o, pp, GEOSIntersection_r); }
EXPORT HRESULT ITopologicalOperator_Union(void* ip, void* o, void** pp) { return Combine(ip, o, pp, GEOSUnion_r); }

EXPORT HRESULT ITopologicalOperator_CreateConvexHull(void* ip, void** pp)
{
	Geometry* a = As<Geometry>(ip);
	if (!a || !pp)
		return E_INVALIDARG;
	Geos g;
	GEOSGeometry* ga = ToGeos(g.h, a);
	GEOSGeometry* r = ga ? GEOSConvexHull_r(g.h, ga) : nullptr;
	GEOSGeom_destroy_r(g.h, ga);
	if (!r)
		return E_FAIL;
	Geometry* out = FromGeos(g.h, r, a);
	GEOSGeom_destroy_r(g.h, r);
	return OutNew(pp, out);
}

// Cutting by a line: nothing on the app's paths cuts this way (the cut tool uses Difference).
EXPORT HRESULT ITopologicalOperator_Cut(void* ip, void* cutter, void** a, void** b) { return E_NOTIMPL; }
