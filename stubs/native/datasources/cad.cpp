// Stands in for the DataSources library's AutoCAD workspaces: the factory opens a drawing of a
// folder; a DXF drawing's entities (points, block references, lines, polylines, circles and arcs) are
// read into CAD objects, grouped in datasets by layer, which the workspace lists; a DWG drawing
// cannot be read here and is refused with E_FAIL.
#include "datasources.h"
#include "bag.h"
#include <cmath>
#include <cstdlib>
#include <fstream>

extern "C" HRESULT IGeometry_Project(void* ip, void* sr, void* trf);

class CadWorkspace;

class CadObjectClass : public Object
{
public:
	OBJECT_CLASS("CadObjectClass", "IObjectClass ICadObjectClass")
};

class CadObject : public Row
{
public:
	OBJECT_CLASS("CadObject", "IRow IObject ICadObject")
	Ref<CadObjectClass> objectClass;
	std::string layer;
	int shapeType = geomUnknown;
	Ref<Object> symbol;
};

class CadWorkspace;

class CadDataset : public Dataset
{
public:
	OBJECT_CLASS("CadDataset", "IDataset IGeoDataset ICadDataset")
	Ref<CadWorkspace> ws;
	std::string layer;
	int shapeType = geomUnknown;
	Ref<Object> symbol;
	ustring Name() const override { return FromUtf8(layer); }
	Object* Workspace() const override;
	Box Extent() override;
	HRESULT Project(Object* to, Object* toTrf) override { return E_NOTIMPL; }
};

class CadWorkspace : public Dataset
{
public:
	OBJECT_CLASS("CadWorkspace", "IWorkspace ICadWorkspace IAutoCADWorkspace IDataset IGeoDataset IGeoDatasetEdit" PERSIST_IFACES)
	ustring folder, file;
	std::vector<Ref<CadObject>> objects;
	std::map<std::string, Ref<CadDataset>> datasets;
	Ref<CadObjectClass> objectClass = Ref<CadObjectClass>::Adopt(new CadObjectClass());

	ustring Name() const override { return file; }
	Object* Workspace() const override
	{
		const_cast<CadWorkspace*>(this)->AddRef();
		return const_cast<CadWorkspace*>(this);
	}
	Box Extent() override
	{
		Box b;
		for (auto& o : objects)
			if (Geometry* g = As<Geometry>(o->shape.get()))
				b.Add(g->Bounds());
		return b;
	}
	HRESULT SetSpatialReference(Object* to) override
	{
		sr = Ref<Object>(to);
		for (auto& o : objects)
			if (Geometry* g = As<Geometry>(o->shape.get()))
			{
				g->sr = sr;
				for (Curve* c : PartsOf(g))
					c->sr = sr;
				g->ForEachPoint([&](Point& p) { p.sr = sr; });
			}
		return S_OK;
	}
	HRESULT Project(Object* to, Object* toTrf) override
	{
		for (auto& o : objects)
			if (o->shape)
			{
				HRESULT hr = IGeometry_Project(o->shape.get(), to, toTrf);
				if (hr != S_OK)
					return hr;
			}
		sr = Ref<Object>(to), trf = Ref<Object>(toTrf);
		return S_OK;
	}
	HRESULT Read(const std::string& path);
	std::string Path() const
	{
		std::string f = ToUtf8(folder), n = ToUtf8(file);
		return n.empty() ? f : (f.empty() || f.back() == '/' ? f : f + "/") + n;
	}
	// A layer's drawing persists as its file and spatial reference, and is read again on loading.
	HRESULT Save(Stream& s) const override
	{
		s.PutString(folder), s.PutString(file);
		PutObjectSafe(s, sr.get());
		PutObjectSafe(s, trf.get());
		return S_OK;
	}
	HRESULT Load(Stream& s) override
	{
		if (!s.GetString(folder) || !s.GetString(file))
			return E_FAIL;
		Ref<Object> r, t;
		GetObjectSafe(s, r);
		GetObjectSafe(s, t);
		objects.clear(), datasets.clear();
		Read(Path());
		trf = t;
		return SetSpatialReference(r.get());
	}
};
REGISTER_CLASS(CadWorkspace, CadWorkspace)

Object* CadDataset::Workspace() const
{
	return ws->Workspace();
}

Box CadDataset::Extent()
{
	Box b;
	for (auto& o : ws->objects)
		if (o->layer == layer)
			if (Geometry* g = As<Geometry>(o->shape.get()))
				b.Add(g->Bounds());
	return b;
}

class AutoCADWorkspaceFactory : public Object
{
public:
	OBJECT_CLASS("AutoCADWorkspaceFactoryClass", "IWorkspaceFactory IAutoCADWorkspaceFactory")
};
COCLASS(AutoCADWorkspaceFactoryClass, AutoCADWorkspaceFactory)

// ---- the DXF reader: group code / value pairs, the ENTITIES section

namespace
{
struct Entity
{
	std::string type, layer;
	std::vector<std::pair<int, std::string>> codes;
	double Num(int code, double def = 0) const
	{
		for (auto& c : codes)
			if (c.first == code)
				return atof(c.second.c_str());
		return def;
	}
	std::vector<double> All(int code) const
	{
		std::vector<double> r;
		for (auto& c : codes)
			if (c.first == code)
				r.push_back(atof(c.second.c_str()));
		return r;
	}
};

Ref<Point> P(double x, double y, double z)
{
	return Ref<Point>::Adopt(NewPoint(x, y, z, 0, Ref<Object>()));
}

Geometry* Line(const std::vector<Ref<Point>>& pts, bool closed)
{
	Poly* g = closed ? (Poly*)new Polygon() : (Poly*)new Polyline();
	Ref<Curve> part = Ref<Curve>::Adopt(g->NewPart());
	part->pts = pts;
	g->parts.push_back(part);
	return g;
}

std::vector<Ref<Point>> Arc(double cx, double cy, double cz, double r, double a0, double a1)
{
	std::vector<Ref<Point>> pts;
	while (a1 <= a0)
		a1 += 360;
	int n = std::max(2, (int)ceil((a1 - a0) / 5));
	for (int i = 0; i <= n; i++)
	{
		double a = (a0 + (a1 - a0) * i / n) * M_PI / 180;
		pts.push_back(P(cx + r * cos(a), cy + r * sin(a), cz));
	}
	return pts;
}
}

HRESULT CadWorkspace::Read(const std::string& path)
{
	std::ifstream in(path);
	if (!in)
		return E_FAIL;
	std::vector<Entity> entities;
	std::string codeLine, value;
	bool inEntities = false, sawSection = false;
	Entity* cur = nullptr;
	while (std::getline(in, codeLine) && std::getline(in, value))
	{
		auto trim = [](std::string& s) {
			while (!s.empty() && (s.back() == '\r' || s.back() == ' ' || s.back() == '\t'))
				s.pop_back();
			size_t b = s.find_first_not_of(" \t");
			s = b == std::string::npos ? "" : s.substr(b);
		};
		trim(codeLine), trim(value);
		char* end = nullptr;
		long code = strtol(codeLine.c_str(), &end, 10);
		if (!end || *end)
			return E_FAIL; // not a text DXF
		if (code == 0)
		{
			if (value == "SECTION")
				sawSection = true;
			if (value == "ENDSEC" || value == "EOF")
			{
				inEntities = false;
				cur = nullptr;
				continue;
			}
			if (inEntities)
			{
				entities.push_back(Entity());
				cur = &entities.back();
				cur->type = value;
			}
			continue;
		}
		if (code == 2 && !inEntities && !cur && value == "ENTITIES")
		{
			inEntities = true;
			continue;
		}
		if (cur)
		{
			if (code == 8)
				cur->layer = value;
			cur->codes.emplace_back((int)code, value);
		}
	}
	if (!sawSection)
		return E_FAIL;

	auto add = [&](const Entity& e, Geometry* g, int type) {
		Ref<CadObject> o = Ref<CadObject>::Adopt(new CadObject());
		o->objectClass = objectClass;
		o->layer = e.layer;
		o->shape = Ref<Object>::Adopt(g);
		o->shapeType = type;
		o->id = (int64_t)objects.size() + 1;
		objects.push_back(o);
	};
	for (size_t i = 0; i < entities.size(); i++)
	{
		const Entity& e = entities[i];
		if (e.type == "POINT" || e.type == "INSERT")
			add(e, NewPoint(e.Num(10), e.Num(20), e.Num(30), 0, Ref<Object>()), geomPoint);
		else if (e.type == "LINE")
			add(e, Line({P(e.Num(10), e.Num(20), e.Num(30)), P(e.Num(11), e.Num(21), e.Num(31))}, false), geomPolyline);
		else if (e.type == "LWPOLYLINE")
		{
			std::vector<double> xs = e.All(10), ys = e.All(20);
			std::vector<Ref<Point>> pts;
			for (size_t k = 0; k < xs.size() && k < ys.size(); k++)
				pts.push_back(P(xs[k], ys[k], e.Num(38)));
			bool closed = ((int)e.Num(70) & 1) && pts.size() > 2;
			if (!pts.empty())
				add(e, Line(pts, closed), closed ? geomPolygon : geomPolyline);
		}
		else if (e.type == "POLYLINE")
		{
			std::vector<Ref<Point>> pts;
			size_t k = i + 1;
			for (; k < entities.size() && entities[k].type == "VERTEX"; k++)
				pts.push_back(P(entities[k].Num(10), entities[k].Num(20), entities[k].Num(30)));
			bool closed = ((int)e.Num(70) & 1) && pts.size() > 2;
			if (!pts.empty())
				add(e, Line(pts, closed), closed ? geomPolygon : geomPolyline);
			i = k < entities.size() && entities[k].type == "SEQEND" ? k : k - 1;
		}
		else if (e.type == "CIRCLE")
		{
			auto pts = Arc(e.Num(10), e.Num(20), e.Num(30), e.Num(40), 0, 360);
			pts.pop_back();
			add(e, Line(pts, true), geomPolygon);
		}
		else if (e.type == "ARC")
			add(e, Line(Arc(e.Num(10), e.Num(20), e.Num(30), e.Num(40), e.Num(50), e.Num(51)), false), geomPolyline);
	}
	for (auto& o : objects)
	{
		Ref<CadDataset>& d = datasets[o->layer];
		if (!d)
		{
			d = Ref<CadDataset>::Adopt(new CadDataset());
			d->layer = o->layer;
			d->shapeType = o->shapeType;
		}
		else if (d->shapeType != o->shapeType)
			d->shapeType = geomUnknown;
	}
	return S_OK;
}

HRESULT OpenCadWorkspace(const ustring& folder, const ustring& file, void** pp)
{
	CadWorkspace* w = new CadWorkspace();
	Ref<CadWorkspace> keep = Ref<CadWorkspace>::Adopt(w);
	w->folder = folder, w->file = file;
	std::string path = w->Path(), lower = path;
	for (auto& c : lower)
		c = (char)tolower(c);
	if (lower.size() < 4 || lower.compare(lower.size() - 4, 4, ".dxf") != 0)
		return E_FAIL; // DWG and anything else: not readable here
	HRESULT hr = w->Read(path);
	if (hr != S_OK)
		return hr;
	return OutObject(pp, w);
}

bool CadWorkspaceName(void* ip, ustring& name)
{
	CadWorkspace* w = As<CadWorkspace>(ip);
	if (!w)
		return false;
	name = w->folder;
	return true;
}

// A drawing's datasets: one per drawing layer.
bool CadDatasets(void* ip, void** pp, HRESULT& hr)
{
	CadWorkspace* w = As<CadWorkspace>(ip);
	if (!w)
		return false;
	Cursor* c = new Cursor("IEnumDataset");
	for (auto& d : w->datasets)
	{
		d.second->ws = Ref<CadWorkspace>(w);
		d.second->sr = w->sr, d.second->trf = w->trf;
		c->items.push_back(Ref<Object>(d.second.get()));
	}
	hr = OutNew(pp, c);
	return true;
}

HRESULT CadShapeType(void* ip, int32_t* v)
{
	if (As<CadObjectClass>(ip))
		return OutValue(v, (int32_t)geomUnknown);
	return E_INVALIDARG;
}

EXPORT HRESULT IObject_get_ObjectClass(void* ip, void** pp)
{
	if (CadObject* o = As<CadObject>(ip))
		return OutObject(pp, o->objectClass);
	Row* r = As<Row>(ip);
	return r ? OutObject(pp, r->cls) : E_INVALIDARG;
}

// Objects whose extent meets the filter's geometry (all without one).
static void Collect(CadWorkspace* w, const std::string* layer, void* filter, Cursor* out)
{
	QueryFilter* f = As<QueryFilter>(filter);
	Geometry* q = f ? As<Geometry>(f->geometry.get()) : nullptr;
	Ref<Geometry> query;
	if (q)
	{
		query = Ref<Geometry>::Adopt(q->Copy());
		if (q->sr && w->sr && !q->sr->IsEqual(*w->sr) && IGeometry_Project(query.get(), w->sr.get(), w->trf.get()) != S_OK)
			query = Ref<Geometry>(q);
	}
	for (auto& o : w->objects)
	{
		if (layer && o->layer != *layer)
			continue;
		Geometry* g = As<Geometry>(o->shape.get());
		if (query)
		{
			if (!g)
				continue;
			Box a = g->Bounds(), b = query->Bounds();
			if (a.x1 < b.x0 || b.x1 < a.x0 || a.y1 < b.y0 || b.y1 < a.y0)
				continue;
		}
		out->items.push_back(Ref<Object>(o.get()));
	}
}

#define CWS(w) \
	CadWorkspace* w = As<CadWorkspace>(ip); \
	if (!w) \
		return E_INVALIDARG;

EXPORT HRESULT ICadWorkspace_GetObject(void* ip, int64_t id, void** pp)
{
	CWS(w);
	if (id < 1 || (size_t)id > w->objects.size())
		return E_INVALIDARG;
	return OutObject(pp, w->objects[id - 1]);
}

EXPORT HRESULT ICadWorkspace_GetDataset(void* ip, const char16_t* name, void** pp)
{
	CWS(w);
	auto it = w->datasets.find(ToUtf8(FromBstr(name)));
	if (it == w->datasets.end())
		return OutObject(pp, nullptr);
	it->second->ws = Ref<CadWorkspace>(w);
	it->second->sr = w->sr, it->second->trf = w->trf;
	return OutObject(pp, it->second);
}

EXPORT HRESULT ICadWorkspace_GetObjectClass(void* ip, void* symbol, void** pp)
{
	CWS(w);
	return OutObject(pp, w->objectClass);
}

EXPORT HRESULT ICadWorkspace_GetSupportedSymbols(void* ip, int32_t shapeType, void** pp)
{
	CWS(w);
	Cursor* c = new Cursor("IEnumSymbol");
	Ref<Cursor> keep = Ref<Cursor>::Adopt(c);
	// the point symbols AutoCAD draws (PDMODE: a figure, plus 32 a circle, 64 a square) with an image
	for (int figure = 0; shapeType == geomPoint && g_pointSymbolFile && figure <= 4; figure++)
		for (int frame : {0, 32, 64, 96})
		{
			char* file = g_pointSymbolFile(figure + frame, 0xFF000000);
			std::string path = file ? file : "";
			free(file);
			Bag* symbol = As<Bag>(CreateObject("ImagePointSymbolClass"));
			if (path.empty() || !symbol)
			{
				if (symbol)
					symbol->Release();
				continue;
			}
			symbol->strs["Image"] = FromUtf8(path);
			c->items.push_back(Ref<Object>::Adopt(symbol));
		}
	return OutObject(pp, c);
}

EXPORT HRESULT ICadWorkspace_Search(void* ip, void* filter, BOOL recycling, void** pp)
{
	CWS(w);
	Cursor* c = new Cursor("ICadObjectCursor IObjectCursor");
	Collect(w, nullptr, filter, c);
	return OutNew(pp, c);
}

EXPORT HRESULT ICadObjectCursor_NextObject(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT ICadObjectCursor_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

#define CDS(d) \
	CadDataset* d = As<CadDataset>(ip); \
	if (!d) \
		return E_INVALIDARG;

EXPORT HRESULT ICadDataset_get_ShapeType(void* ip, int32_t* v) { CDS(d); return OutValue(v, (int32_t)d->shapeType); }
EXPORT HRESULT ICadDataset_put_ShapeType(void* ip, int32_t v) { CDS(d); d->shapeType = v; return S_OK; }
EXPORT HRESULT ICadDataset_get_Symbol(void* ip, void** pp) { CDS(d); return OutObject(pp, d->symbol); }
EXPORT HRESULT ICadDataset_putref_Symbol(void* ip, void* s) { CDS(d); d->symbol = Ref<Object>(As<Object>(s)); return S_OK; }

EXPORT HRESULT ICadDataset_get_ObjectClass(void* ip, void** pp)
{
	CDS(d);
	return OutObject(pp, d->ws ? d->ws->objectClass.get() : nullptr);
}

EXPORT HRESULT ICadDataset_Search(void* ip, void* filter, BOOL recycling, void** pp)
{
	CDS(d);
	if (!d->ws)
		return E_FAIL;
	Cursor* c = new Cursor("ICadObjectCursor IObjectCursor");
	Collect(d->ws.get(), &d->layer, filter, c);
	return OutNew(pp, c);
}

#define CO(o) \
	CadObject* o = As<CadObject>(ip); \
	if (!o) \
		return E_INVALIDARG;

EXPORT HRESULT ICadObject_get_Shape(void* ip, void** pp) { CO(o); return OutObject(pp, o->shape); }
EXPORT HRESULT ICadObject_putref_Shape(void* ip, void* s) { CO(o); o->shape = Ref<Object>(As<Object>(s)); return S_OK; }
EXPORT HRESULT ICadObject_get_Symbol(void* ip, void** pp) { CO(o); return OutObject(pp, o->symbol); }
EXPORT HRESULT ICadObject_putref_Symbol(void* ip, void* s) { CO(o); o->symbol = Ref<Object>(As<Object>(s)); return S_OK; }
