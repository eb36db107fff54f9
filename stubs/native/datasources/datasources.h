// Stands in for the DataSources library's object model: fields (plain and auto-value), field sets,
// domains, the geometry definition, query filters, and the datasets of the shapefile and CAD
// workspaces with their rows.
#pragma once
#include "core.h"
#include "cursor.h"
#include "geometry/geometry.h"
#include <map>
#include <mutex>

enum FieldType
{
	ftShort, ftInteger, ftLong, ftFloat, ftDouble, ftString, ftDate, ftBlob, ftObject, ftHyperLink = 10, ftMedia = 12, ftUnknown = 99
};
enum AutoFieldType
{
	autoNone = -1, autoAccuracy = 0, autoShapeLength, autoShapeArea, autoDate, autoNumber, autoOffset
};
enum ModificationEvent
{
	onCreated, onChanged, onGeometryChanged, onAttributesChanged
};
enum DomainType
{
	domList, domNumeric, domDateTime, domContent, domSymbol
};

// A nested object written so that one of a class nobody can load (or save) reads back as null.
void PutObjectSafe(Stream& s, const Object* o);
void GetObjectSafe(Stream& s, Ref<Object>& o);

// A value converted to what a field of the type holds (false: it cannot be).
bool Coerce(const Value& in, int fieldType, Value& out);

class Domain : public Object
{
public:
	int id = 0, type = domList, dataType = ftString;
	ustring name, description;
	// list
	int listType = 0;
	std::vector<std::pair<Value, ustring>> items;
	// numeric and date-time
	Value minValue, maxValue;
	int digits = 0, decimals = 0, dateType = 0;
	double minDate = 0, maxDate = 0;
	// content
	int contentType = 0;
	// symbol
	std::vector<Ref<Object>> symbols;

	bool Validate(const Value& v) const;
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
};

class Field : public Object
{
public:
	ustring name, alias;
	int type = ftString, length = 0;
	bool required = false, editable = true, nullable = true, heritable = false;
	Value defaultValue;
	Ref<Object> unit, domain, color, symbol;
	int autoType = autoNone, eventType = onCreated, startValue = 1, offsetType = 0, accuracyType = 0;

	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
};

class Fields : public Object
{
public:
	OBJECT_CLASS("FieldsClass", "IFields" PERSIST_IFACES)
	std::vector<Ref<Field>> list;
	int Find(const ustring& name, bool alias) const;
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
};

class GeometryDefinition : public Object
{
public:
	OBJECT_CLASS("GeometryDefinitionClass", "IGeometryDefinition" PERSIST_IFACES)
	int geometryType = geomUnknown;
	bool hasZ = false;
	Ref<Object> sr;
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
};

class QueryFilter : public Object
{
public:
	OBJECT_CLASS("SpatialQueryFilterClass", "IQueryFilter ISpatialQueryFilter" PERSIST_IFACES)
	ustring where;
	Ref<Object> geometry;
	int searchOrder = 0, relation = 0;
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
};

// What IDataset/IGeoDataset/IGeoDatasetEdit reach: feature classes, CAD workspaces and CAD datasets.
class Dataset : public Object
{
public:
	Ref<Object> sr, trf;
	ustring alias;
	virtual ustring Name() const = 0;
	virtual Object* Workspace() const = 0;
	virtual Box Extent() = 0;
	virtual HRESULT Project(Object* to, Object* toTrf) = 0;
	virtual HRESULT SetSpatialReference(Object* to) { sr = Ref<Object>(to); return S_OK; }
	virtual HRESULT SetDatumTransformation(Object* to) { trf = Ref<Object>(to); return S_OK; }
	virtual HRESULT Delete() { return E_NOTIMPL; }
};

// Shapes and attribute values as stored.
struct Record
{
	Ref<Geometry> shape;
	std::vector<Value> values;
	bool deleted = false;
};

class FeatureClass;

class Row : public Object
{
public:
	OBJECT_CLASS("Feature", "IRow IObject IFeatureObject")
	Ref<FeatureClass> cls;
	int64_t id = -1; // -1 until saved
	Ref<Object> shape;
	std::vector<Value> values;
	bool deleted = false;
};

class ShapefileWorkspace;

class FeatureClass : public Dataset
{
public:
	OBJECT_CLASS("ShapefileClass", "IObjectClass IFeatureClass ITable IDataset IGeoDataset IGeoDatasetEdit ITransaction IShapefileClass")
	ustring folder, name; // the files are folder/name.shp ...
	Ref<Fields> fields;
	int geometryType = geomPoint;
	bool hasZ = false;
	int codePage = 65001;
	std::vector<Record> records;
	bool inTransaction = false, removed = false;
	std::mutex lock;

	ustring Name() const override { return name; }
	Object* Workspace() const override;
	Box Extent() override;
	HRESULT Project(Object* to, Object* toTrf) override;
	HRESULT SetSpatialReference(Object* to) override;
	HRESULT SetDatumTransformation(Object* to) override;
	HRESULT Delete() override;

	// Files
	std::string Path(const char* ext) const;
	HRESULT Create(Fields* f, GeometryDefinition* def);
	HRESULT Read();
	HRESULT WriteAll();
	HRESULT WriteRecord(size_t index); // one record in place (outside transactions)
	HRESULT WriteSchema();
	void SyncValues(); // values to the number of fields
	// Rows
	HRESULT SaveRow(Row* r);
	HRESULT DeleteRow(Row* r);
	Row* NewRow(size_t index);
	bool Matches(size_t index, QueryFilter* f, Geometry* query);
	Ref<Geometry> QueryGeometry(QueryFilter* f);
	// Transactions
	std::vector<Record> snapshot;
	Ref<Fields> snapshotFields;
	Ref<Object> snapshotSr, snapshotTrf;

	struct Signature
	{
		int64_t shp = -1, dbf = -1;
		bool operator==(const Signature& o) const { return shp == o.shp && dbf == o.dbf; }
	} written;
	Signature OnDisk() const;
};

class ShapefileWorkspace : public Object
{
public:
	OBJECT_CLASS("ShapefileWorkspace", "IWorkspace IFeatureWorkspace IWorkspaceValidator IShapefileWorkspace")
	ustring folder;
};

// Geodesic measures on an ellipsoid (a in metres, f flattening, angles in radians).
double GeodesicDistance(double a, double f, double lon1, double lat1, double lon2, double lat2);
double GeodesicArea(double a, double f, const std::vector<std::pair<double, double>>& lonlat);

// Writes the definitions of the classes holding a field or domain that changed in place.
HRESULT SchemaEdited(const Object* o);

// The .prj callbacks into C#.
typedef int (*SrToPrj)(void* sr, const char* file);
typedef int (*PrjToSr)(const char* file, void** sr);
extern SrToPrj g_srToPrj;
extern PrjToSr g_prjToSr;
// The C# image (PNG path) of an AutoCAD point symbol (PDMODE) in a colour; the string is ours to free.
typedef char* (*PointSymbolFile)(int id, uint32_t argb);
extern PointSymbolFile g_pointSymbolFile;

// Date now as an OLE automation date (local time).
double OleNow();
