// Stands in for the MapGraphics library: colours (ARGB), point/line/fill/image/text symbols and
// graphic objects as property bags, the composite graphic object and the graphic-object container
// exports shared with the map engine, symbol enumerations and graphic-object cursors.
#include "mapgraphics.h"
#include <atomic>

COCLASS(RgbColorClass, RgbColor)
COCLASS(SimplePointSymbolClass, SimplePointSymbol)
COCLASS(SimpleLineSymbolClass, SimpleLineSymbol)
COCLASS(SimpleFillSymbolClass, SimpleFillSymbol)
COCLASS(ImagePointSymbolClass, ImagePointSymbol)
COCLASS(MonochromeImageSymbolClass, MonochromeImageSymbol)
COCLASS(SimpleGraphicObjectClass, SimpleGraphicObject)
REGISTER_CLASS(TextSymbolClass, TextSymbol)
REGISTER_CLASS(GraphicSymbolClass, GraphicSymbol)
REGISTER_CLASS(SimpleTextObjectClass, SimpleTextObject)
REGISTER_CLASS(CompositeGraphicObjectClass, CompositeGraphicObject)

// ---- colours

static HRESULT ColorByte(void* ip, uint8_t* v, int shift)
{
	RgbColor* c = As<RgbColor>(ip);
	return c ? OutValue(v, (uint8_t)(c->Argb() >> shift)) : E_INVALIDARG;
}

static HRESULT PutColorByte(void* ip, uint8_t v, int shift)
{
	RgbColor* c = As<RgbColor>(ip);
	if (!c)
		return E_INVALIDARG;
	c->SetArgb((c->Argb() & ~(0xFFu << shift)) | ((uint32_t)v << shift));
	return S_OK;
}

EXPORT HRESULT IColor_get_Alpha(void* ip, uint8_t* v) { return ColorByte(ip, v, 24); }
EXPORT HRESULT IColor_get_Red(void* ip, uint8_t* v) { return ColorByte(ip, v, 16); }
EXPORT HRESULT IColor_get_Green(void* ip, uint8_t* v) { return ColorByte(ip, v, 8); }
EXPORT HRESULT IColor_get_Blue(void* ip, uint8_t* v) { return ColorByte(ip, v, 0); }
EXPORT HRESULT IColor_put_Alpha(void* ip, uint8_t v) { return PutColorByte(ip, v, 24); }
EXPORT HRESULT IRgbColor_put_Red(void* ip, uint8_t v) { return PutColorByte(ip, v, 16); }
EXPORT HRESULT IRgbColor_put_Green(void* ip, uint8_t v) { return PutColorByte(ip, v, 8); }
EXPORT HRESULT IRgbColor_put_Blue(void* ip, uint8_t v) { return PutColorByte(ip, v, 0); }

EXPORT HRESULT IColor_get_ARGB(void* ip, int32_t* v)
{
	RgbColor* c = As<RgbColor>(ip);
	return c ? OutValue(v, (int32_t)c->Argb()) : E_INVALIDARG;
}

EXPORT HRESULT IRgbColor_put_ARGB(void* ip, int32_t v)
{
	RgbColor* c = As<RgbColor>(ip);
	if (!c)
		return E_INVALIDARG;
	c->SetArgb((uint32_t)v);
	return S_OK;
}

EXPORT HRESULT IColor_GetARGB(void* ip, uint8_t* a, uint8_t* r, uint8_t* g, uint8_t* b)
{
	RgbColor* c = As<RgbColor>(ip);
	if (!c || !a || !r || !g || !b)
		return E_INVALIDARG;
	uint32_t v = c->Argb();
	*a = v >> 24, *r = v >> 16, *g = v >> 8, *b = v;
	return S_OK;
}

EXPORT HRESULT IRgbColor_SetARGB(void* ip, uint8_t a, uint8_t r, uint8_t g, uint8_t b)
{
	RgbColor* c = As<RgbColor>(ip);
	if (!c)
		return E_INVALIDARG;
	c->SetArgb((uint32_t)a << 24 | (uint32_t)r << 16 | (uint32_t)g << 8 | b);
	return S_OK;
}

// ---- symbols

BAG_REF(SimplePointSymbol, ISimplePointSymbol_get_Color, ISimplePointSymbol_putref_Color, "Color")
BAG_REF(SimplePointSymbol, ISimplePointSymbol_get_OutlineColor, ISimplePointSymbol_putref_OutlineColor, "OutlineColor")
BAG_NUM(SimplePointSymbol, ISimplePointSymbol_get_OutlineSize, ISimplePointSymbol_put_OutlineSize, double, "OutlineSize", 0)
BAG_NUM(SimplePointSymbol, ISimplePointSymbol_get_Size, ISimplePointSymbol_put_Size, double, "Size", 8)
BAG_NUM(SimplePointSymbol, ISimplePointSymbol_get_Style, ISimplePointSymbol_put_Style, int32_t, "Style", 0)

BAG_REF(SimpleLineSymbol, ISimpleLineSymbol_get_Color, ISimpleLineSymbol_putref_Color, "Color")
BAG_REF(SimpleLineSymbol, ISimpleLineSymbol_get_OutlineColor, ISimpleLineSymbol_putref_OutlineColor, "OutlineColor")
BAG_NUM(SimpleLineSymbol, ISimpleLineSymbol_get_OutlineWidth, ISimpleLineSymbol_put_OutlineWidth, double, "OutlineWidth", 0)
BAG_NUM(SimpleLineSymbol, ISimpleLineSymbol_get_Pattern, ISimpleLineSymbol_put_Pattern, int32_t, "Pattern", 0)
BAG_NUM(SimpleLineSymbol, ISimpleLineSymbol_get_Size, ISimpleLineSymbol_put_Size, double, "Size", 0)
BAG_NUM(SimpleLineSymbol, ISimpleLineSymbol_get_Style, ISimpleLineSymbol_put_Style, int32_t, "Style", 0)
BAG_NUM(SimpleLineSymbol, ISimpleLineSymbol_get_Width, ISimpleLineSymbol_put_Width, double, "Width", 1)

BAG_REF(SimpleFillSymbol, ISimpleFillSymbol_get_Color, ISimpleFillSymbol_putref_Color, "Color")
BAG_REF(SimpleFillSymbol, ISimpleFillSymbol_get_OutlineColor, ISimpleFillSymbol_putref_OutlineColor, "OutlineColor")
BAG_NUM(SimpleFillSymbol, ISimpleFillSymbol_get_OutlineWidth, ISimpleFillSymbol_put_OutlineWidth, double, "OutlineWidth", 1)
BAG_NUM(SimpleFillSymbol, ISimpleFillSymbol_get_Size, ISimpleFillSymbol_put_Size, double, "Size", 0)
BAG_NUM(SimpleFillSymbol, ISimpleFillSymbol_get_Style, ISimpleFillSymbol_put_Style, int32_t, "Style", 0)

// Image symbols: ImagePointSymbol and MonochromeImageSymbol share the IImageSymbol accessors.
BAG_STR(Symbol, IImageSymbol_get_Image, IImageSymbol_put_Image, "Image")
BAG_NUM(Symbol, IImageSymbol_get_Scale, IImageSymbol_put_Scale, double, "Scale", 1)
BAG_NUM(Symbol, IImageSymbol_get_XOffset, IImageSymbol_put_XOffset, double, "XOffset", 0)
BAG_NUM(Symbol, IImageSymbol_get_YOffset, IImageSymbol_put_YOffset, double, "YOffset", 0)
BAG_REF(MonochromeImageSymbol, IMonochromeImageSymbol_get_Color, IMonochromeImageSymbol_putref_Color, "Color")

// The extent needs the image's pixel size, read by nothing on the app's paths.
EXPORT HRESULT IImageSymbol_QueryExtent(void* ip, double* x, double* y) { return E_NOTIMPL; }

BAG_REF(TextSymbol, ITextSymbol_get_BackgroundColor, ITextSymbol_putref_BackgroundColor, "BackgroundColor")
BAG_REF(TextSymbol, ITextSymbol_get_TextColor, ITextSymbol_putref_TextColor, "TextColor")
BAG_STR(TextSymbol, ITextSymbol_get_Font, ITextSymbol_put_Font, "Font")
BAG_NUM(TextSymbol, ITextSymbol_get_Size, ITextSymbol_put_Size, int32_t, "Size", 10)
BAG_NUM(TextSymbol, ITextSymbol_get_Style, ITextSymbol_put_Style, int32_t, "Style", 0)

BAG_STR(GraphicSymbol, IGraphicSymbol_get_Name, IGraphicSymbol_put_Name, "Name")
BAG_REF(GraphicSymbol, IGraphicSymbol_get_Object, IGraphicSymbol_putref_Object, "Object")
BAG_NUM(GraphicSymbol, IGraphicSymbol_get_Rotation, IGraphicSymbol_put_Rotation, double, "Rotation", 0)
BAG_NUM(GraphicSymbol, IGraphicSymbol_get_XScale, IGraphicSymbol_put_XScale, double, "XScale", 1)
BAG_NUM(GraphicSymbol, IGraphicSymbol_get_YScale, IGraphicSymbol_put_YScale, double, "YScale", 1)

EXPORT HRESULT IGraphicSymbol_SetScale(void* ip, double x, double y)
{
	GraphicSymbol* s = As<GraphicSymbol>(ip);
	if (!s)
		return E_INVALIDARG;
	s->nums["XScale"] = x, s->nums["YScale"] = y;
	return S_OK;
}

EXPORT HRESULT IEnumSymbol_Next(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT IEnumSymbol_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

// ---- graphic objects

BAG_NUM(GraphicObject, IGraphicObject_get_ObjId, IGraphicObject_put_ObjId, int32_t, "ObjId", 0)
BAG_REF(GraphicObject, ISimpleGraphicObject_get_Shape, ISimpleGraphicObject_putref_Shape, "Shape")
BAG_REF(GraphicObject, ISimpleGraphicObject_get_Symbol, ISimpleGraphicObject_putref_Symbol, "Symbol")
BAG_NUM(GraphicObject, ISimpleGraphicObject_get_ZIndex, ISimpleGraphicObject_put_ZIndex, int32_t, "ZIndex", 0)
BAG_STR(SimpleTextObject, ISimpleTextObject_get_Text, ISimpleTextObject_put_Text, "Text")

EXPORT HRESULT IGraphicObjectCursor_NextObject(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT IGraphicObjectCursor_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

// ---- the container

int GraphicContainer::IndexOf(const Object* o) const
{
	for (size_t i = 0; i < objects.size(); i++)
	{
		if (objects[i].get() == o)
			return (int)i;
	}
	return -1;
}

int GraphicContainer::IndexOfId(int id) const
{
	for (size_t i = 0; i < objects.size(); i++)
	{
		if (objects[i]->ObjId() == id)
			return (int)i;
	}
	return -1;
}

HRESULT GraphicContainer::Insert(int index, Object* o)
{
	static std::atomic<int> s_lastId(0);
	GraphicObject* g = dynamic_cast<GraphicObject*>(o);
	if (!g || index < 0 || index > (int)objects.size())
		return E_INVALIDARG;
	if (g->ObjId() == 0)
		g->SetObjId(++s_lastId);
	objects.insert(objects.begin() + index, Ref<GraphicObject>(g));
	return S_OK;
}

HRESULT GraphicContainer::SaveObjects(Stream& s) const
{
	s.Put((uint32_t)objects.size());
	for (auto& o : objects)
	{
		HRESULT hr = s.PutObject(o.get());
		if (hr != S_OK)
			return hr;
	}
	return S_OK;
}

HRESULT GraphicContainer::LoadObjects(Stream& s)
{
	uint32_t n;
	if (!s.Get(n))
		return E_FAIL;
	objects.clear();
	for (uint32_t i = 0; i < n; i++)
	{
		Ref<GraphicObject> o;
		HRESULT hr = s.GetObjectAs(o);
		if (hr != S_OK)
			return hr;
		if (o)
			objects.push_back(o);
	}
	return S_OK;
}

HRESULT CompositeGraphicObject::Save(Stream& s) const
{
	HRESULT hr = GraphicObject::Save(s);
	return hr == S_OK ? SaveObjects(s) : hr;
}

HRESULT CompositeGraphicObject::Load(Stream& s)
{
	HRESULT hr = GraphicObject::Load(s);
	return hr == S_OK ? LoadObjects(s) : hr;
}

Object* CompositeGraphicObject::Clone() const
{
	CompositeGraphicObject* c = new CompositeGraphicObject();
	c->Assign(*this);
	for (auto& o : objects)
	{
		Object* k = o->Clone();
		c->objects.push_back(k ? Ref<GraphicObject>::Adopt(static_cast<GraphicObject*>(k)) : o);
	}
	return c;
}

#define CONTAINER(v) \
	GraphicContainer* v = As<GraphicContainer>(ip); \
	if (!v) \
		return E_INVALIDARG;

EXPORT HRESULT IGraphicObjectContainer_get_NumObjects(void* ip, int32_t* n)
{
	CONTAINER(c);
	return OutValue(n, (int32_t)c->objects.size());
}

EXPORT HRESULT IGraphicObjectContainer_GetObject(void* ip, int32_t index, void** pp)
{
	CONTAINER(c);
	if (index < 0 || index >= (int)c->objects.size())
		return E_INVALIDARG;
	return OutObject(pp, (Object*)c->objects[index].get());
}

EXPORT HRESULT IGraphicObjectContainer_GetObjectById(void* ip, int32_t id, void** pp)
{
	CONTAINER(c);
	int i = c->IndexOfId(id);
	return OutObject(pp, i < 0 ? nullptr : (Object*)c->objects[i].get());
}

EXPORT HRESULT IGraphicObjectContainer_AddObject(void* ip, void* o)
{
	CONTAINER(c);
	return c->Insert((int)c->objects.size(), As<Object>(o));
}

EXPORT HRESULT IGraphicObjectContainer_InsertObject(void* ip, int32_t index, void* o)
{
	CONTAINER(c);
	return c->Insert(index, As<Object>(o));
}

EXPORT HRESULT IGraphicObjectContainer_MoveObject(void* ip, void* o, int32_t target)
{
	CONTAINER(c);
	int i = c->IndexOf(As<Object>(o));
	if (i < 0 || target < 0 || target >= (int)c->objects.size())
		return E_INVALIDARG;
	Ref<GraphicObject> g = c->objects[i];
	c->objects.erase(c->objects.begin() + i);
	c->objects.insert(c->objects.begin() + target, g);
	return S_OK;
}

EXPORT HRESULT IGraphicObjectContainer_RemoveAllObjects(void* ip)
{
	CONTAINER(c);
	c->objects.clear();
	return S_OK;
}

EXPORT HRESULT IGraphicObjectContainer_RemoveObject(void* ip, void* o)
{
	CONTAINER(c);
	int i = c->IndexOf(As<Object>(o));
	if (i < 0)
		return E_INVALIDARG;
	c->objects.erase(c->objects.begin() + i);
	return S_OK;
}

EXPORT HRESULT IGraphicObjectContainer_RemoveObjectAtIndex(void* ip, int32_t index)
{
	CONTAINER(c);
	if (index < 0 || index >= (int)c->objects.size())
		return E_INVALIDARG;
	c->objects.erase(c->objects.begin() + index);
	return S_OK;
}

EXPORT HRESULT IGraphicObjectContainer_RemoveObjectById(void* ip, int32_t id)
{
	CONTAINER(c);
	int i = c->IndexOfId(id);
	if (i < 0)
		return E_INVALIDARG;
	c->objects.erase(c->objects.begin() + i);
	return S_OK;
}
