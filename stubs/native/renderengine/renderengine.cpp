// Stands in for the RenderEngine library, the map renderer: a plain engine that keeps the layers, the
// display state (centre, scale, rotation, device frame, with exact map/device conversion, pan, zoom
// and rotate) and the graphics it is given, hit-tests features and graphics near a tap, persists its
// layers, calls the render-request callbacks on changes, and draws nothing.
#include "bag.h"
#include "cursor.h"
#include "geometry/geometry.h"
#include "mapgraphics/mapgraphics.h"
#include <cmath>
#include <mutex>

// DataSources exports the layers reach (linked in when the DataSources stand-in is built in).
extern "C" {
HRESULT IFeatureClass_Search(void*, void*, BOOL, void**) __attribute__((weak));
HRESULT IFeatureCursor_NextFeature(void*, void**) __attribute__((weak));
HRESULT IFeatureObject_get_Shape(void*, void**) __attribute__((weak));
HRESULT SpatialQueryFilterClass_CreateInstance(void**) __attribute__((weak));
HRESULT ISpatialQueryFilter_putref_Geometry(void*, void*) __attribute__((weak));
HRESULT ISpatialQueryFilter_get_Geometry(void*, void**) __attribute__((weak));
HRESULT IDataset_get_Name(void*, BSTR*) __attribute__((weak));
HRESULT IDataset_get_Workspace(void*, void**) __attribute__((weak));
HRESULT IWorkspace_get_Name(void*, BSTR*) __attribute__((weak));
HRESULT ShapefileWorkspaceFactoryClass_CreateInstance(void**) __attribute__((weak));
HRESULT IWorkspaceFactory_OpenWorkspace(void*, const char16_t*, const char16_t*, void**) __attribute__((weak));
HRESULT IFeatureWorkspace_OpenFeatureClass(void*, const char16_t*, void**) __attribute__((weak));
HRESULT IFeatureClass_get_ShapeType(void*, int32_t*) __attribute__((weak));
HRESULT IWorkspace_get_Datasets(void*, void**) __attribute__((weak));
HRESULT IEnumDataset_Next(void*, void**) __attribute__((weak));
HRESULT ICadDataset_get_ShapeType(void*, int32_t*) __attribute__((weak));
HRESULT ICadWorkspace_GetObjectClass(void*, void*, void**) __attribute__((weak));
}

namespace
{
// An object handed out by another library's export (+1), held here.
Ref<Object> Take(void* p)
{
	return Ref<Object>::Adopt(static_cast<Object*>(p));
}

ustring TakeBstr(BSTR b)
{
	ustring s = FromBstr(b);
	FreeBstr(b);
	return s;
}

typedef void (*RenderRequest)();
std::mutex s_callbackLock;
std::vector<RenderRequest> s_callbacks;

void RequestRendering()
{
	std::vector<RenderRequest> calls;
	{
		std::lock_guard<std::mutex> lock(s_callbackLock);
		calls = s_callbacks;
	}
	for (RenderRequest f : calls)
		f();
}
}

// ---- layers

class Layer : public Bag
{
public:
	std::vector<Ref<Object>> sublayers;
	Layer()
	{
		static std::atomic<int> s_lastId(0);
		nums["Id"] = ++s_lastId;
		nums["Visible"] = 1;
	}
	HRESULT Save(Stream& s) const override
	{
		HRESULT hr = Bag::Save(s);
		if (hr != S_OK)
			return hr;
		s.Put((uint32_t)sublayers.size());
		for (auto& l : sublayers)
		{
			if ((hr = s.PutObject(l.get())) != S_OK)
				return hr;
		}
		return S_OK;
	}
	HRESULT Load(Stream& s) override
	{
		HRESULT hr = Bag::Load(s);
		uint32_t n;
		if (hr != S_OK || !s.Get(n))
			return hr != S_OK ? hr : E_FAIL;
		sublayers.clear();
		for (uint32_t i = 0; i < n; i++)
		{
			Ref<Object> l;
			if ((hr = s.GetObject(l)) != S_OK)
				return hr;
			sublayers.push_back(l);
		}
		return S_OK;
	}
};

// A layer of a DataSources feature class: it persists the folder (DataSource) and the class name,
// and reopens the class from them.
class FeatureLayer : public Layer
{
public:
	Ref<Object> featureClass;
	ustring className;

	ustring DataSource() const
	{
		ustring path = Str("DataSource");
		BSTR b = nullptr;
		void* ws = nullptr;
		if (path.empty() && featureClass && IDataset_get_Workspace && IWorkspace_get_Name &&
			IDataset_get_Workspace(featureClass.get(), &ws) == S_OK && ws)
		{
			if (IWorkspace_get_Name(ws, &b) == S_OK)
				path = TakeBstr(b);
			Take(ws);
		}
		return path;
	}
	void SetFeatureClass(Object* fc)
	{
		featureClass = Ref<Object>(fc);
		BSTR b = nullptr;
		if (fc && IDataset_get_Name && IDataset_get_Name(fc, &b) == S_OK)
			className = TakeBstr(b);
		// an unnamed layer takes the name of its class
		if (Str("Name").empty())
			strs["Name"] = className;
	}
	HRESULT Reopen(const ustring& folder)
	{
		if (!ShapefileWorkspaceFactoryClass_CreateInstance || className.empty())
			return E_NOTIMPL;
		void* p = nullptr;
		if (ShapefileWorkspaceFactoryClass_CreateInstance(&p) != S_OK)
			return E_FAIL;
		Ref<Object> factory = Take(p);
		BSTR path = AllocBstr(folder), name = AllocBstr(className);
		void* ws = nullptr;
		void* fc = nullptr;
		HRESULT hr = IWorkspaceFactory_OpenWorkspace(factory.get(), path, nullptr, &ws);
		Ref<Object> workspace = Take(ws);
		if (hr == S_OK && ws)
			hr = IFeatureWorkspace_OpenFeatureClass(ws, name, &fc);
		FreeBstr(path);
		FreeBstr(name);
		if (hr != S_OK || !fc)
			return hr != S_OK ? hr : E_FAIL;
		featureClass = Take(fc);
		strs["DataSource"] = folder;
		return S_OK;
	}
	HRESULT Save(Stream& s) const override
	{
		FeatureLayer* self = const_cast<FeatureLayer*>(this);
		ustring keep = Str("DataSource");
		self->strs["DataSource"] = DataSource();
		HRESULT hr = Layer::Save(s);
		self->strs["DataSource"] = keep;
		if (hr == S_OK)
			s.PutString(className);
		return hr;
	}
	HRESULT Load(Stream& s) override
	{
		HRESULT hr = Layer::Load(s);
		if (hr != S_OK)
			return hr;
		if (!s.GetString(className))
			return E_FAIL;
		featureClass = Ref<Object>();
		Reopen(Str("DataSource"));
		return S_OK;
	}
	Object* Clone() const override
	{
		FeatureLayer* c = static_cast<FeatureLayer*>(Bag::Clone());
		if (c)
			c->featureClass = featureClass, c->className = className;
		return c;
	}
};

class ShapefileLayer : public FeatureLayer
{
public:
	OBJECT_CLASS("ShapefileLayerClass", "ILayer IDataLayer IFeatureLayer IShapefileLayer" PERSIST_IFACES)
};

class PointVerificationLayer : public FeatureLayer
{
public:
	OBJECT_CLASS("PointVerificationLayerClass", "ILayer IDataLayer IFeatureLayer IPointVerificationLayer" PERSIST_IFACES)
};

class CadDrawingLayer : public Layer
{
public:
	OBJECT_CLASS("CadDrawingLayerClass", "ILayer IDataLayer ICompositeLayer ICadDrawingLayer" PERSIST_IFACES)
};

class CadLayer : public Layer
{
public:
	OBJECT_CLASS("CadLayerClass", "ILayer ICadLayer" PERSIST_IFACES)
};

class VirtualCadLayer : public Layer
{
public:
	OBJECT_CLASS("VirtualCadLayerClass", "ILayer IVirtualCadLayer" PERSIST_IFACES)
};

class WebMapServiceLayerDescription : public Bag
{
public:
	OBJECT_CLASS("WebMapServiceLayerDescriptionClass", "IWebMapServiceLayerDescription" PERSIST_IFACES)
};

class WebLayer : public Layer
{
public:
	WebLayer(bool described)
	{
		if (described)
			refs["LayerDescription"] = Ref<Object>::Adopt(new WebMapServiceLayerDescription());
	}
};

class WebMapLayer : public WebLayer
{
public:
	OBJECT_CLASS("WebMapLayerClass", "ILayer IWebMapLayer IWebMapLayerConnection" PERSIST_IFACES)
	WebMapLayer() : WebLayer(true) {}
};

class WebMapServiceLayer : public WebLayer
{
public:
	OBJECT_CLASS("WebMapServiceLayerClass", "ILayer IWebMapServiceLayer IWebMapLayerConnection ICompositeLayer" PERSIST_IFACES)
	WebMapServiceLayer() : WebLayer(true) {}
};

class OpenStreetMapLayer : public WebLayer
{
public:
	OBJECT_CLASS("OpenStreetMapLayerClass", "ILayer IOpenStreetMapLayer IWebMapLayerConnection" PERSIST_IFACES)
	OpenStreetMapLayer() : WebLayer(false) {}
};

COCLASS(ShapefileLayerClass, ShapefileLayer)
COCLASS(PointVerificationLayerClass, PointVerificationLayer)
COCLASS(CadDrawingLayerClass, CadDrawingLayer)
COCLASS(WebMapLayerClass, WebMapLayer)
COCLASS(WebMapServiceLayerClass, WebMapServiceLayer)
COCLASS(OpenStreetMapLayerClass, OpenStreetMapLayer)
REGISTER_CLASS(CadLayerClass, CadLayer)
REGISTER_CLASS(VirtualCadLayerClass, VirtualCadLayer)
REGISTER_CLASS(WebMapServiceLayerDescriptionClass, WebMapServiceLayerDescription)

EXPORT HRESULT ILayer_get_Id(void* ip, int32_t* v)
{
	Layer* l = As<Layer>(ip);
	return l ? OutValue(v, (int32_t)l->Num("Id")) : E_INVALIDARG;
}

BAG_STR(Layer, ILayer_get_Name, ILayer_put_Name, "Name")
BAG_NUM(Layer, ILayer_get_MinScale, ILayer_put_MinScale, double, "MinScale", 0)
BAG_NUM(Layer, ILayer_get_MaxScale, ILayer_put_MaxScale, double, "MaxScale", 0)
BAG_NUM(Layer, ILayer_get_Visible, ILayer_put_Visible, BOOL, "Visible", 1)
BAG_REF(Layer, IFeatureLayer_get_Symbol, IFeatureLayer_putref_Symbol, "Symbol")
BAG_REF(Layer, ICadLayer_get_Symbol, ICadLayer_putref_Symbol, "Symbol")
BAG_REF(Layer, IVirtualCadLayer_get_Symbol, IVirtualCadLayer_putref_Symbol, "Symbol")
BAG_NUM(Layer, ICadLayer_get_ShapeType, ICadLayer_put_ShapeType, int32_t, "ShapeType", 0)
BAG_REF(Layer, ICadLayer_get_ObjectFilter, ICadLayer_putref_ObjectFilter, "ObjectFilter")
EXPORT HRESULT ICadDrawingLayer_get_Workspace(void* ip, void** v)
{
	Layer* l = As<CadDrawingLayer>(ip);
	return l ? OutObject(v, l->Obj("Workspace")) : E_INVALIDARG;
}

// A drawing given its workspace holds one CAD layer per drawing layer, named after it, of its shape type.
EXPORT HRESULT ICadDrawingLayer_putref_Workspace(void* ip, void* ws)
{
	Layer* l = As<CadDrawingLayer>(ip);
	if (!l)
		return E_INVALIDARG;
	l->SetObj("Workspace", As<Object>(ws));
	l->sublayers.clear();
	void* e = nullptr;
	if (!ws || !IWorkspace_get_Datasets || IWorkspace_get_Datasets(ws, &e) != S_OK || !e)
		return S_OK;
	Ref<Object> datasets = Take(e);
	void* d = nullptr;
	while (IEnumDataset_Next(e, &d) == S_OK && d)
	{
		Ref<Object> dataset = Take(d);
		Ref<Layer> layer = Ref<Layer>::Adopt(new CadLayer());
		BSTR name = nullptr;
		if (IDataset_get_Name(d, &name) == S_OK)
			layer->strs["Name"] = TakeBstr(name);
		int32_t type = 0;
		if (ICadDataset_get_ShapeType(d, &type) == S_OK)
			layer->nums["ShapeType"] = type;
		layer->SetObj("Workspace", As<Object>(ws));
		l->sublayers.push_back(Ref<Object>(layer.get()));
	}
	return S_OK;
}
BAG_REF(Layer, IVirtualCadLayer_get_Layer, IVirtualCadLayer_putref_Layer, "Layer")
BAG_STR(Layer, IWebMapLayerConnection_get_Url, IWebMapLayerConnection_put_Url, "Url")
BAG_STR(Layer, IWebMapLayerConnection_get_User, IWebMapLayerConnection_put_User, "User")
BAG_STR(Layer, IWebMapLayerConnection_get_Password, IWebMapLayerConnection_put_Password, "Password")
BAG_STR(WebMapServiceLayerDescription, IWebMapServiceLayerDescription_get_Name, IWebMapServiceLayerDescription_put_Name, "Name")
BAG_STR(WebMapServiceLayerDescription, IWebMapServiceLayerDescription_get_Title, IWebMapServiceLayerDescription_put_Title, "Title")
BAG_STR(WebMapServiceLayerDescription, IWebMapServiceLayerDescription_get_Abstract, IWebMapServiceLayerDescription_put_Abstract, "Abstract")
BAG_STR(WebMapServiceLayerDescription, IWebMapServiceLayerDescription_get_SupportedCoordinateSystems, IWebMapServiceLayerDescription_put_SupportedCoordinateSystems, "SupportedCoordinateSystems")

EXPORT HRESULT IWebMapLayer_get_LayerDescription(void* ip, void** pp)
{
	Layer* l = As<Layer>(ip);
	return l ? OutObject(pp, l->Obj("LayerDescription")) : E_INVALIDARG;
}

EXPORT HRESULT IWebMapServiceLayer_get_LayerDescription(void* ip, void** pp)
{
	return IWebMapLayer_get_LayerDescription(ip, pp);
}

EXPORT HRESULT IWebMapLayerConnection_GetCredentials(void* ip, BSTR* user, BSTR* password)
{
	Layer* l = As<Layer>(ip);
	if (!l || !user || !password)
		return E_INVALIDARG;
	*user = AllocBstr(l->Str("User"));
	*password = AllocBstr(l->Str("Password"));
	return S_OK;
}

EXPORT HRESULT IWebMapLayerConnection_SetCredentials(void* ip, const char16_t* user, const char16_t* password)
{
	Layer* l = As<Layer>(ip);
	if (!l)
		return E_INVALIDARG;
	l->strs["User"] = FromBstr(user);
	l->strs["Password"] = FromBstr(password);
	return S_OK;
}

// The folder of the layer's data; setting it reopens a feature class from the new folder.
EXPORT HRESULT IDataLayer_get_DataSource(void* ip, BSTR* v)
{
	Layer* l = As<Layer>(ip);
	if (!l)
		return E_INVALIDARG;
	FeatureLayer* f = dynamic_cast<FeatureLayer*>(l);
	return OutBstr(v, f ? f->DataSource() : l->Str("DataSource"));
}

EXPORT HRESULT IDataLayer_SetDataSource(void* ip, const char16_t* v)
{
	Layer* l = As<Layer>(ip);
	if (!l)
		return E_INVALIDARG;
	ustring folder = FromBstr(v);
	if (FeatureLayer* f = dynamic_cast<FeatureLayer*>(l))
		return f->Reopen(folder);
	l->strs["DataSource"] = folder;
	return S_OK;
}

EXPORT HRESULT IFeatureLayer_get_FeatureClass(void* ip, void** pp)
{
	FeatureLayer* l = As<FeatureLayer>(ip);
	return l ? OutObject(pp, l->featureClass) : E_INVALIDARG;
}

EXPORT HRESULT IFeatureLayer_putref_FeatureClass(void* ip, void* fc)
{
	FeatureLayer* l = As<FeatureLayer>(ip);
	if (!l)
		return E_INVALIDARG;
	l->SetFeatureClass(As<Object>(fc));
	// a layer without a symbol draws with a plain one of its class's geometry type (point, line, area)
	int32_t type = 0;
	if (!l->Obj("Symbol") && fc && IFeatureClass_get_ShapeType && IFeatureClass_get_ShapeType(fc, &type) == S_OK && type >= 1 && type <= 4)
		l->refs["Symbol"] = Ref<Object>::Adopt(type <= 2 ? (Object*)new SimplePointSymbol() : type == 3 ? (Object*)new SimpleLineSymbol() : new SimpleFillSymbol());
	return S_OK;
}

EXPORT HRESULT IFeatureLayer_Search(void* ip, void* filter, BOOL recycling, void** pp)
{
	FeatureLayer* l = As<FeatureLayer>(ip);
	if (!l || !pp)
		return E_INVALIDARG;
	if (!l->featureClass)
		return OutObject(pp, nullptr);
	return IFeatureClass_Search ? IFeatureClass_Search(l->featureClass.get(), filter, recycling, pp) : E_NOTIMPL;
}

// CAD layers: the workspace their drawing gave them, and its object class.
EXPORT HRESULT ICadLayer_get_ObjectClass(void* ip, void** pp)
{
	Layer* l = As<Layer>(ip);
	if (l && !l->Obj("ObjectClass") && l->Obj("Workspace") && ICadWorkspace_GetObjectClass)
		return ICadWorkspace_GetObjectClass(l->Obj("Workspace"), nullptr, pp);
	return l ? OutObject(pp, l->Obj("ObjectClass")) : E_INVALIDARG;
}

EXPORT HRESULT IVirtualCadLayer_get_ObjectClass(void* ip, void** pp) { return ICadLayer_get_ObjectClass(ip, pp); }

EXPORT HRESULT ICadLayer_get_Workspace(void* ip, void** pp)
{
	Layer* l = As<Layer>(ip);
	return l ? OutObject(pp, l->Obj("Workspace")) : E_INVALIDARG;
}

EXPORT HRESULT IVirtualCadLayer_get_Workspace(void* ip, void** pp) { return ICadLayer_get_Workspace(ip, pp); }

EXPORT HRESULT IVirtualCadLayer_get_ShapeType(void* ip, int32_t* v)
{
	Layer* l = As<Layer>(ip);
	return l ? OutValue(v, (int32_t)l->Num("ShapeType")) : E_INVALIDARG;
}

EXPORT HRESULT ICadLayer_Search(void* ip, void* filter, BOOL recycling, void** pp) { return E_NOTIMPL; }
EXPORT HRESULT IVirtualCadLayer_Search(void* ip, void* filter, BOOL recycling, void** pp) { return E_NOTIMPL; }
EXPORT HRESULT ICadDrawingLayer_Search(void* ip, void* filter, BOOL recycling, void** pp) { return E_NOTIMPL; }

static Cursor* LayerEnum(const std::vector<Ref<Object>>& layers)
{
	Cursor* c = new Cursor("IEnumLayer");
	c->items = layers;
	return c;
}

// Virtual layers: a drawing here makes none.
EXPORT HRESULT ICadDrawingLayer_get_VirtualLayers(void* ip, void** pp)
{
	Layer* l = As<Layer>(ip);
	return l ? OutNew(pp, LayerEnum({})) : E_INVALIDARG;
}

EXPORT HRESULT IEnumLayer_Next(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT IEnumLayer_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

// ---- layer lists (composite layers and the engine)

static HRESULT InsertLayer(std::vector<Ref<Object>>& list, int index, void* layer)
{
	Layer* l = As<Layer>(layer);
	if (!l || index < 0 || index > (int)list.size())
		return E_INVALIDARG;
	list.insert(list.begin() + index, Ref<Object>(l));
	return S_OK;
}

static int IndexOfLayer(const std::vector<Ref<Object>>& list, void* layer)
{
	for (size_t i = 0; i < list.size(); i++)
	{
		if (list[i].get() == layer)
			return (int)i;
	}
	return -1;
}

static HRESULT MoveLayer(std::vector<Ref<Object>>& list, void* layer, int target)
{
	int i = IndexOfLayer(list, layer);
	if (i < 0 || target < 0 || target >= (int)list.size())
		return E_INVALIDARG;
	Ref<Object> l = list[i];
	list.erase(list.begin() + i);
	list.insert(list.begin() + target, l);
	return S_OK;
}

static HRESULT RemoveLayer(std::vector<Ref<Object>>& list, void* layer)
{
	int i = IndexOfLayer(list, layer);
	if (i < 0)
		return E_INVALIDARG;
	list.erase(list.begin() + i);
	return S_OK;
}

#define COMPOSITE(v) \
	Layer* v = As<Layer>(ip); \
	if (!v) \
		return E_INVALIDARG;

EXPORT HRESULT ICompositeLayer_AddLayer(void* ip, void* l) { COMPOSITE(c); return InsertLayer(c->sublayers, (int)c->sublayers.size(), l); }
EXPORT HRESULT ICompositeLayer_InsertLayer(void* ip, int32_t i, void* l) { COMPOSITE(c); return InsertLayer(c->sublayers, i, l); }
EXPORT HRESULT ICompositeLayer_MoveLayer(void* ip, void* l, int32_t i) { COMPOSITE(c); return MoveLayer(c->sublayers, l, i); }
EXPORT HRESULT ICompositeLayer_RemoveLayer(void* ip, void* l) { COMPOSITE(c); return RemoveLayer(c->sublayers, l); }
EXPORT HRESULT ICompositeLayer_RemoveAllLayers(void* ip) { COMPOSITE(c); c->sublayers.clear(); return S_OK; }
EXPORT HRESULT ICompositeLayer_get_NumLayers(void* ip, int32_t* n) { COMPOSITE(c); return OutValue(n, (int32_t)c->sublayers.size()); }

EXPORT HRESULT ICompositeLayer_GetLayer(void* ip, int32_t i, void** pp)
{
	COMPOSITE(c);
	if (i < 0 || i >= (int)c->sublayers.size())
		return E_INVALIDARG;
	return OutObject(pp, c->sublayers[i]);
}

// ---- the engine

struct RECT
{
	int32_t left, top, right, bottom;
};

class MapEngine : public Object, public GraphicContainer
{
public:
	OBJECT_CLASS("MapRenderEngineClass", "IMapRenderEngine IMapDisplay ISnappingEnvironment IMapGraphics IGraphicObjectContainer IRenderRequestEvents")
	std::vector<Ref<Object>> layers;
	Ref<Object> sr, trf, floatingSymbol, snappedSymbol;
	double cx = 0, cy = 0, scale = 1e6, rotation = 0, dpi = 160;
	RECT frame = {0, 0, 0, 0};
	int suspended = 0;

	void Changed()
	{
		if (suspended == 0)
			RequestRendering();
	}
	// Map units per device pixel along x and y at the centre.
	void UnitsPerPixel(double& ux, double& uy) const
	{
		double metres = scale * 0.0254 / dpi;
		LocalFrame f(sr.get(), cx, cy);
		ux = metres / f.kx, uy = metres / f.ky;
	}
	void FrameCentre(double& fx, double& fy) const
	{
		fx = (frame.left + frame.right) / 2.0, fy = (frame.top + frame.bottom) / 2.0;
	}
	// Device point -> map point; the device's up direction points to the azimuth `rotation`.
	void ToMap(double x, double y, double& mx, double& my) const
	{
		double fx, fy, ux, uy;
		FrameCentre(fx, fy);
		UnitsPerPixel(ux, uy);
		double u = x - fx, v = fy - y, c = cos(rotation), s = sin(rotation);
		mx = cx + (u * c + v * s) * ux;
		my = cy + (-u * s + v * c) * uy;
	}
	void FromMap(double mx, double my, double& x, double& y) const
	{
		double fx, fy, ux, uy;
		FrameCentre(fx, fy);
		UnitsPerPixel(ux, uy);
		double e = (mx - cx) / ux, n = (my - cy) / uy, c = cos(rotation), s = sin(rotation);
		x = fx + (e * c - n * s);
		y = fy - (e * s + n * c);
	}
	// Keeps the map point under device point (x, y) there after a change of scale or rotation.
	void KeepUnder(double x, double y, double mx, double my)
	{
		double nx, ny;
		ToMap(x, y, nx, ny);
		cx += mx - nx, cy += my - ny;
	}
};

COCLASS(MapRenderEngineClass, MapEngine)

#define ENGINE(v) \
	MapEngine* v = As<MapEngine>(ip); \
	if (!v) \
		return E_INVALIDARG;

EXPORT void Register_IRenderRequestEvents_OnRequestRendering(RenderRequest f)
{
	std::lock_guard<std::mutex> lock(s_callbackLock);
	if (f)
		s_callbacks.push_back(f);
}

EXPORT void Unregister_IRenderRequestEvents_OnRequestRendering(RenderRequest f)
{
	std::lock_guard<std::mutex> lock(s_callbackLock);
	for (auto it = s_callbacks.begin(); it != s_callbacks.end(); ++it)
	{
		if (*it == f)
		{
			s_callbacks.erase(it);
			break;
		}
	}
}

// The configuration is JSON; only its "dpi" matters to a renderer that draws nothing.
EXPORT HRESULT IMapRenderEngine_Initialize(void* ip, const char16_t* cfg)
{
	ENGINE(e);
	std::string json = ToUtf8(FromBstr(cfg));
	size_t at = json.find("\"dpi\"");
	if (at != std::string::npos && (at = json.find(':', at)) != std::string::npos)
	{
		double dpi = atof(json.c_str() + at + 1);
		if (dpi > 0)
			e->dpi = dpi;
	}
	return S_OK;
}

EXPORT HRESULT IMapRenderEngine_Render(void* ip) { ENGINE(e); return S_OK; }
EXPORT HRESULT IMapRenderEngine_Destroy(void* ip) { ENGINE(e); return S_OK; }

EXPORT HRESULT IMapRenderEngine_IsSpatialReferenceSupported(void* ip, const char16_t* crs, BOOL* b)
{
	ENGINE(e);
	return OutValue<BOOL>(b, true);
}

EXPORT HRESULT IMapRenderEngine_get_SpatialReference(void* ip, void** pp) { ENGINE(e); return OutObject(pp, e->sr); }
EXPORT HRESULT IMapRenderEngine_get_DatumTransformation(void* ip, void** pp) { ENGINE(e); return OutObject(pp, e->trf); }

EXPORT HRESULT IMapRenderEngine_putref_SpatialReference(void* ip, void* sr)
{
	ENGINE(e);
	e->sr = Ref<Object>(As<Object>(sr));
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapRenderEngine_putref_DatumTransformation(void* ip, void* trf)
{
	ENGINE(e);
	e->trf = Ref<Object>(As<Object>(trf));
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapRenderEngine_get_NumLayers(void* ip, int32_t* n) { ENGINE(e); return OutValue(n, (int32_t)e->layers.size()); }

EXPORT HRESULT IMapRenderEngine_get_Layer(void* ip, int32_t i, void** pp)
{
	ENGINE(e);
	if (i < 0 || i >= (int)e->layers.size())
		return E_INVALIDARG;
	return OutObject(pp, e->layers[i]);
}

static HRESULT Changed(MapEngine* e, HRESULT hr)
{
	if (hr == S_OK)
		e->Changed();
	return hr;
}

EXPORT HRESULT IMapRenderEngine_AddLayer(void* ip, void* l) { ENGINE(e); return Changed(e, InsertLayer(e->layers, (int)e->layers.size(), l)); }
EXPORT HRESULT IMapRenderEngine_InsertLayer(void* ip, int32_t i, void* l) { ENGINE(e); return Changed(e, InsertLayer(e->layers, i, l)); }
EXPORT HRESULT IMapRenderEngine_MoveLayer(void* ip, void* l, int32_t i) { ENGINE(e); return Changed(e, MoveLayer(e->layers, l, i)); }
EXPORT HRESULT IMapRenderEngine_RemoveLayer(void* ip, void* l) { ENGINE(e); return Changed(e, RemoveLayer(e->layers, l)); }
EXPORT HRESULT IMapRenderEngine_RemoveAllLayers(void* ip) { ENGINE(e); e->layers.clear(); return Changed(e, S_OK); }

// The features of the visible feature layers (in drawing order, top first) hit near a map point.
static HRESULT HitFeatures(MapEngine* e, Point* pt, double radiusPixels, int hitType, void** pp)
{
	if (!pt || !pp)
		return E_INVALIDARG;
	double ux, uy;
	e->UnitsPerPixel(ux, uy);
	double metres = radiusPixels * e->scale * 0.0254 / e->dpi;
	Cursor* found = new Cursor("IObjectCursor IFeatureCursor");
	Ref<Cursor> keep = Ref<Cursor>::Adopt(found);
	bool canSearch = IFeatureClass_Search && IFeatureCursor_NextFeature && IFeatureObject_get_Shape &&
		SpatialQueryFilterClass_CreateInstance && ISpatialQueryFilter_putref_Geometry;
	for (auto it = e->layers.rbegin(); canSearch && it != e->layers.rend(); ++it)
	{
		FeatureLayer* l = dynamic_cast<FeatureLayer*>(it->get());
		if (!l || !l->featureClass || l->Num("Visible", 1) == 0)
			continue;
		Ref<Envelope> env = Ref<Envelope>::Adopt(new Envelope());
		env->sr = pt->sr;
		env->box.Add(pt->x - radiusPixels * ux, pt->y - radiusPixels * uy);
		env->box.Add(pt->x + radiusPixels * ux, pt->y + radiusPixels * uy);
		void* p = nullptr;
		if (SpatialQueryFilterClass_CreateInstance(&p) != S_OK)
			continue;
		Ref<Object> filter = Take(p);
		ISpatialQueryFilter_putref_Geometry(filter.get(), env.get());
		void* c = nullptr;
		if (IFeatureClass_Search(l->featureClass.get(), filter.get(), false, &c) != S_OK || !c)
			continue;
		Ref<Object> cursor = Take(c);
		void* f = nullptr;
		while (IFeatureCursor_NextFeature(cursor.get(), &f) >= 0 && f)
		{
			Ref<Object> feature = Take(f);
			void* s = nullptr;
			Ref<Object> shape = IFeatureObject_get_Shape(f, &s) == S_OK ? Take(s) : Ref<Object>();
			Geometry* g = As<Geometry>(shape.get());
			if (g && HitTest(g, pt->x, pt->y, metres, hitType))
				found->items.push_back(feature);
			f = nullptr;
		}
	}
	return OutObject(pp, found);
}

EXPORT HRESULT IMapRenderEngine_SearchObjects(void* ip, void* pt, double radiusPixels, int32_t hitType, void** pp)
{
	ENGINE(e);
	return HitFeatures(e, As<Point>(pt), radiusPixels, hitType, pp);
}

EXPORT HRESULT ISnappingEnvironment_SnapObjects(void* ip, void* pt, double radiusPixels, int32_t hitType, void** pp)
{
	ENGINE(e);
	return HitFeatures(e, As<Point>(pt), radiusPixels, hitType, pp);
}

EXPORT HRESULT ISnappingEnvironment_Clear(void* ip) { ENGINE(e); return S_OK; }

EXPORT HRESULT ISnappingEnvironment_SetSymbols(void* ip, void* floating, void* snapped)
{
	ENGINE(e);
	e->floatingSymbol = Ref<Object>(As<Object>(floating));
	e->snappedSymbol = Ref<Object>(As<Object>(snapped));
	return S_OK;
}

EXPORT HRESULT ISnappingEnvironment_GetSymbols(void* ip, void** floating, void** snapped)
{
	ENGINE(e);
	HRESULT hr = OutObject(floating, e->floatingSymbol);
	return hr == S_OK ? OutObject(snapped, e->snappedSymbol) : hr;
}

// Graphics whose shape meets the filter's geometry (all of them without one), top first.
EXPORT HRESULT IMapGraphics_Search(void* ip, void* filter, BOOL recycling, void** pp)
{
	ENGINE(e);
	Ref<Object> area;
	void* g = nullptr;
	if (filter && ISpatialQueryFilter_get_Geometry && ISpatialQueryFilter_get_Geometry(filter, &g) == S_OK)
		area = Take(g);
	Box box = As<Geometry>(area.get()) ? As<Geometry>(area.get())->Bounds() : Box();
	Cursor* c = new Cursor("IGraphicObjectCursor");
	for (auto it = e->objects.rbegin(); it != e->objects.rend(); ++it)
	{
		Geometry* shape = As<Geometry>((*it)->Obj("Shape"));
		Box b = shape ? shape->Bounds() : Box();
		if (!area || (!b.Empty() && !box.Empty() && b.x0 <= box.x1 && box.x0 <= b.x1 && b.y0 <= box.y1 && box.y0 <= b.y1))
			c->items.push_back(Ref<Object>(it->get()));
	}
	return OutNew(pp, c);
}

EXPORT HRESULT IMapGraphics_SuspendUpdates(void* ip) { ENGINE(e); e->suspended++; return S_OK; }

EXPORT HRESULT IMapGraphics_ResumeUpdates(void* ip)
{
	ENGINE(e);
	if (e->suspended > 0)
		e->suspended--;
	e->Changed();
	return S_OK;
}

// ---- IMapDisplay

EXPORT HRESULT IMapDisplay_SetDeviceFrame(void* ip, const RECT* rc)
{
	ENGINE(e);
	if (!rc)
		return E_INVALIDARG;
	e->frame = *rc;
	e->Changed();
	return S_OK;
}

// A pointer to the engine's own rectangle, alive as long as the engine.
EXPORT HRESULT IMapDisplay_get_DeviceFrame(void* ip, const RECT** pp)
{
	ENGINE(e);
	return OutValue(pp, (const RECT*)&e->frame);
}

EXPORT HRESULT IMapDisplay_get_Scale(void* ip, double* v) { ENGINE(e); return OutValue(v, e->scale); }
EXPORT HRESULT IMapDisplay_get_Rotation(void* ip, double* v) { ENGINE(e); return OutValue(v, e->rotation); }

EXPORT HRESULT IMapDisplay_SetScale(void* ip, double scale, int32_t ms)
{
	ENGINE(e);
	if (!(scale > 0))
		return E_INVALIDARG;
	e->scale = scale;
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_SetRotation(void* ip, double rotation, int32_t ms)
{
	ENGINE(e);
	e->rotation = rotation;
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_get_Position(void* ip, void** pp)
{
	ENGINE(e);
	return OutNew(pp, NewPoint(e->cx, e->cy, 0, 0, e->sr));
}

EXPORT HRESULT IMapDisplay_SetPosition(void* ip, void* pos, int32_t ms)
{
	ENGINE(e);
	Point* p = As<Point>(pos);
	if (!p)
		return E_INVALIDARG;
	e->cx = p->x, e->cy = p->y;
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_SetPositionEx(void* ip, void* pos, double scale, int32_t ms)
{
	ENGINE(e);
	Point* p = As<Point>(pos);
	if (!p || !(scale > 0))
		return E_INVALIDARG;
	e->cx = p->x, e->cy = p->y, e->scale = scale;
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_get_Extent(void* ip, void** pp)
{
	ENGINE(e);
	Envelope* env = new Envelope();
	env->sr = e->sr;
	const RECT& f = e->frame;
	for (double x : {(double)f.left, (double)f.right})
	{
		for (double y : {(double)f.top, (double)f.bottom})
		{
			double mx, my;
			e->ToMap(x, y, mx, my);
			env->box.Add(mx, my);
		}
	}
	return OutNew(pp, env);
}

// The extent's centre, at the scale that fits it into the device frame.
EXPORT HRESULT IMapDisplay_SetExtent(void* ip, void* extent, int32_t ms)
{
	ENGINE(e);
	Geometry* g = As<Geometry>(extent);
	if (!g)
		return E_INVALIDARG;
	Box b = g->Bounds();
	if (b.Empty())
		return S_OK;
	e->cx = (b.x0 + b.x1) / 2, e->cy = (b.y0 + b.y1) / 2;
	double w = e->frame.right - e->frame.left, h = e->frame.bottom - e->frame.top;
	LocalFrame lf(e->sr.get(), e->cx, e->cy);
	double mw = (b.x1 - b.x0) * lf.kx, mh = (b.y1 - b.y0) * lf.ky;
	if (w > 0 && h > 0 && (mw > 0 || mh > 0))
		e->scale = std::max(mw / w, mh / h) * e->dpi / 0.0254;
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_ToMapPoint(void* ip, int32_t x, int32_t y, void** pp)
{
	ENGINE(e);
	double mx, my;
	e->ToMap(x, y, mx, my);
	return OutNew(pp, NewPoint(mx, my, 0, 0, e->sr));
}

EXPORT HRESULT IMapDisplay_FromMapPoint(void* ip, void* pos, int32_t* x, int32_t* y)
{
	ENGINE(e);
	Point* p = As<Point>(pos);
	if (!p || !x || !y)
		return E_INVALIDARG;
	double dx, dy;
	e->FromMap(p->x, p->y, dx, dy);
	*x = (int32_t)lround(dx), *y = (int32_t)lround(dy);
	return S_OK;
}

// Distances along the map's y axis (metres on a projected map, degrees of latitude on a geographic one).
EXPORT HRESULT IMapDisplay_ToMapDistance(void* ip, double d, double* v)
{
	ENGINE(e);
	double ux, uy;
	e->UnitsPerPixel(ux, uy);
	return OutValue(v, d * uy);
}

EXPORT HRESULT IMapDisplay_FromMapDistance(void* ip, double d, double* v)
{
	ENGINE(e);
	double ux, uy;
	e->UnitsPerPixel(ux, uy);
	return OutValue(v, d / uy);
}

// delta is the previous finger position minus the current one (GestureDetector's scroll
// distance): the frame moves by it, so the map follows the finger.
EXPORT HRESULT IMapDisplay_Pan(void* ip, const double* delta)
{
	ENGINE(e);
	if (!delta)
		return E_INVALIDARG;
	double fx, fy, mx, my;
	e->FrameCentre(fx, fy);
	e->ToMap(fx + delta[0], fy + delta[1], mx, my);
	e->cx = mx, e->cy = my;
	e->Changed();
	return S_OK;
}

// factor > 1 zooms in around the device point.
EXPORT HRESULT IMapDisplay_Zoom(void* ip, const double* pt, double factor)
{
	ENGINE(e);
	if (!pt || !(factor > 0))
		return E_INVALIDARG;
	double mx, my;
	e->ToMap(pt[0], pt[1], mx, my);
	e->scale /= factor;
	e->KeepUnder(pt[0], pt[1], mx, my);
	e->Changed();
	return S_OK;
}

EXPORT HRESULT IMapDisplay_Rotate(void* ip, const double* pt, double rotation)
{
	ENGINE(e);
	if (!pt)
		return E_INVALIDARG;
	double mx, my;
	e->ToMap(pt[0], pt[1], mx, my);
	e->rotation += rotation;
	e->KeepUnder(pt[0], pt[1], mx, my);
	e->Changed();
	return S_OK;
}
