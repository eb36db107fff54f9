// Stands in for the MapGraphics library's objects: colours, symbols and graphic objects as property
// bags, the graphic-object container (shared with the map engine), symbol enumerations and cursors.
#pragma once
#include "bag.h"
#include "cursor.h"

class RgbColor : public Bag
{
public:
	OBJECT_CLASS("RgbColorClass", "IColor IRgbColor" PERSIST_IFACES)
	RgbColor(uint32_t argb = 0xFF000000u) { nums["ARGB"] = argb; }
	uint32_t Argb() const { return (uint32_t)Num("ARGB"); }
	void SetArgb(uint32_t v) { nums["ARGB"] = v; }
};

// Symbols hold their colours as RgbColor objects.
class Symbol : public Bag
{
protected:
	void Colors(std::initializer_list<const char*> keys)
	{
		for (const char* k : keys)
			refs[k] = Ref<Object>::Adopt(new RgbColor());
	}
};

class SimplePointSymbol : public Symbol
{
public:
	OBJECT_CLASS("SimplePointSymbolClass", "ISymbol IPointSymbol ISimplePointSymbol" PERSIST_IFACES)
	SimplePointSymbol() { Colors({"Color", "OutlineColor"}); }
};

class SimpleLineSymbol : public Symbol
{
public:
	OBJECT_CLASS("SimpleLineSymbolClass", "ISymbol ILineSymbol ISimpleLineSymbol" PERSIST_IFACES)
	SimpleLineSymbol() { Colors({"Color", "OutlineColor"}); }
};

class SimpleFillSymbol : public Symbol
{
public:
	OBJECT_CLASS("SimpleFillSymbolClass", "ISymbol IFillSymbol ISimpleFillSymbol" PERSIST_IFACES)
	SimpleFillSymbol() { Colors({"Color", "OutlineColor"}); }
};

class ImagePointSymbol : public Symbol
{
public:
	OBJECT_CLASS("ImagePointSymbolClass", "ISymbol IPointSymbol IImageSymbol" PERSIST_IFACES)
};

class MonochromeImageSymbol : public Symbol
{
public:
	OBJECT_CLASS("MonochromeImageSymbolClass", "ISymbol IPointSymbol IImageSymbol IMonochromeImageSymbol" PERSIST_IFACES)
	MonochromeImageSymbol() { Colors({"Color"}); }
};

class TextSymbol : public Symbol
{
public:
	OBJECT_CLASS("TextSymbolClass", "ISymbol ITextSymbol" PERSIST_IFACES)
	TextSymbol() { Colors({"TextColor", "BackgroundColor"}); }
};

// A named symbol made of a graphic object (e.g. a block of a CAD drawing).
class GraphicSymbol : public Symbol
{
public:
	OBJECT_CLASS("GraphicSymbolClass", "ISymbol IGraphicSymbol" PERSIST_IFACES)
};

class GraphicObject : public Bag
{
public:
	int ObjId() const { return (int)Num("ObjId"); }
	void SetObjId(int id) { nums["ObjId"] = id; }
};

class SimpleGraphicObject : public GraphicObject
{
public:
	OBJECT_CLASS("SimpleGraphicObjectClass", "IGraphicObject ISimpleGraphicObject" PERSIST_IFACES)
};

class SimpleTextObject : public GraphicObject
{
public:
	OBJECT_CLASS("SimpleTextObjectClass", "IGraphicObject ISimpleGraphicObject ISimpleTextObject" PERSIST_IFACES)
};

// The graphic-object container of composite objects and of the map engine. Objects added with no
// ObjId get a new positive one.
class GraphicContainer
{
public:
	virtual ~GraphicContainer() {}
	std::vector<Ref<GraphicObject>> objects;
	int IndexOf(const Object* o) const;
	int IndexOfId(int id) const;
	HRESULT Insert(int index, Object* o);
	HRESULT SaveObjects(Stream& s) const;
	HRESULT LoadObjects(Stream& s);
};

class CompositeGraphicObject : public GraphicObject, public GraphicContainer
{
public:
	OBJECT_CLASS("CompositeGraphicObjectClass", "IGraphicObject ICompositeGraphicObject IGraphicObjectContainer" PERSIST_IFACES)
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
	Object* Clone() const override;
};

