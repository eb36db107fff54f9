// Stands in for the SpatialReferences library's objects: units, ellipsoids, geoids and their models,
// datums, projections, geographic and projected coordinate systems and datum transformations, each
// kept as plain values that persist, clone and travel as one small XML element (the string form).
#pragma once
#include "core.h"
#include <map>
#include <mutex>

// ---- the XML elements of the string form and of the catalog files
struct Node
{
	std::string name;
	std::vector<std::pair<std::string, std::string>> attrs;
	std::vector<Node> kids;

	const std::string* Attr(const std::string& k) const;
	std::string Str(const std::string& k, const std::string& def = "") const;
	double Num(const std::string& k, double def = 0) const;
	void Set(const std::string& k, const std::string& v);
	void Set(const std::string& k, double v);
	Node& Add(const std::string& n);
	const Node* Find(const std::string& n) const;
};
std::string WriteXml(const Node& n, bool pretty = false);
bool ParseXml(const std::string& text, Node& out);
bool ReadXmlFile(const std::string& path, Node& out);
bool WriteXmlFile(const std::string& path, const Node& n);

inline std::string U8(const char16_t* b) { return ToUtf8(FromBstr(b)); }
inline HRESULT OutStr(BSTR* p, const std::string& s) { return OutBstr(p, FromUtf8(s)); }

// ---- the base of every spatial-reference object: its string form is its persistence
class SRObject : public Object
{
public:
	virtual void ToXml(Node& n) const = 0;
	virtual bool FromXml(const Node& n) = 0;
	HRESULT Save(Stream& s) const override;
	HRESULT Load(Stream& s) override;
	std::string ToString() const;
};
// A new object read from its element (null when the element is none of ours).
Object* FromNode(const Node& n);
// Reads one of ours from its string form.
Object* FromString(const std::string& s);

#define SR_IFACES " IDataModificationEvent ISpatialReferenceEdit" PERSIST_IFACES

// ---- units
enum UnitBand { bandLength = 100, bandAngle = 500, bandArea = 2000 };
struct UnitDef
{
	int code;
	const char* name;
	const char* abbreviation;
	double factor; // in metres, radians or square metres
	double cycle;  // angles: one turn
};
const UnitDef* FindUnit(int code);

class Unit : public SRObject
{
public:
	int code = 101;
	const char* ClassName() const override { return "ScalarReferenceClass"; }
	const char* Interfaces() const override;
	const UnitDef& Def() const { return *FindUnit(code); }
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};
Unit* NewUnit(int code);

class UnitBase : public Object
{
public:
	OBJECT_CLASS("ScalarReferenceBaseClass", "IScalarReferenceBase")
	int code = bandLength;
};

// ---- ellipsoid, geoid and its model, datum
class Ellipsoid : public SRObject
{
public:
	OBJECT_CLASS("EllipsoidClass", "IEllipsoid" SR_IFACES)
	std::string name = "WGS 84";
	int code = 7030;
	double a = 6378137, f = 1 / 298.257223563;
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};

// A model file (geoid .gem or grid .csc/.gsb): the model is its dataset.
class ModelFile : public SRObject
{
public:
	std::string name, description, dataset;
	double created = 0;
	int type = 0;
	void SetDataset(const std::string& path);
	bool Exists() const;
	virtual bool Readable() const = 0; // a grid reader reads the dataset
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};
class GeoidModel : public ModelFile
{
public:
	OBJECT_CLASS("AlrinorGeoidModelClass", "IGeoidModel IDataModificationEvent" PERSIST_IFACES)
	// The geoid separation (metres) at a point, when a grid reader can read the dataset.
	bool Separation(double lonDeg, double latDeg, double* n) const;
	bool Readable() const override;
};
class GridModel : public ModelFile
{
public:
	OBJECT_CLASS("AlrinorCSCSModelClass", "IGridBasedTransformationModel IDataModificationEvent" PERSIST_IFACES)
	GridModel() { type = 1; }
	// Shifts geographic degrees through the grid (forward or back); false when no reader reads it.
	bool Shift(bool forward, double* lonDeg, double* latDeg, size_t n, size_t stride) const;
	bool Readable() const override;
};

enum { geoidOffset = 1, geoidModel = 2 };
class Geoid : public SRObject
{
public:
	OBJECT_CLASS("GeoidClass", "IGeoid IDataModificationEvent" PERSIST_IFACES)
	std::string name;
	int code = 0, type = geoidOffset;
	double separation = 0;
	Ref<GeoidModel> model;
	double SeparationAt(double lonDeg, double latDeg) const;
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};

class Datum : public SRObject
{
public:
	OBJECT_CLASS("DatumClass", "IDatum IHorizontalDatum IVerticalDatum" SR_IFACES)
	std::string name;
	int code = 0;
	Ref<Ellipsoid> ellipsoid;
	Ref<Geoid> geoid;
	Datum() : ellipsoid(Ref<Ellipsoid>::Adopt(new Ellipsoid())) {}
	bool SameAs(const Datum& o) const; // the same datum (by code, else by name and ellipsoid)
	bool IsWgs84() const;
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};
// The datum with this EPSG code (from PROJ's database), or null.
Datum* DatumByCode(int code);
Ellipsoid* EllipsoidByCode(int code);

// ---- projections
enum ProjectionKind
{
	prjUnknown = 0, prjMercator = 1, prjTransverseMercator = 2, prjObliqueMercator = 3, prjUTM = 4,
	prjCassiniSoldner = 5, prjLambert = 6, prjStereographic = 7, prjRSO = 8, prjPredefined = 9
};
class Projection : public SRObject
{
public:
	int kind = prjUnknown;
	std::string name;
	int code = 0;
	double fe = 0, fn = 0, cm = 0, lat0 = 0, scale = 1, p1 = 0, p2 = 0, angle = 0;
	int obliqueAxis = 0, rectify = 1, lambertType = 1, stereoType = 1, hemisphere = 2, zone = 0, predefined = 0;
	const char* ClassName() const override;
	const char* Interfaces() const override;
	void SetZone(int z, int hemi); // UTM: the zone's central meridian, false origin and scale
	// The PROJ string of the projection on an ellipsoid (empty: none known).
	std::string ProjString(const Ellipsoid& e) const;
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};
Projection* NewProjection(int kind);

// ---- coordinate systems
class SpatialRef : public SRObject
{
public:
	std::string name;
	int code = 0;
	Ref<Unit> xyUnit, zUnit;
	virtual Datum* GetDatum() const = 0;
	bool IsEqual(const Object& other) const override;
	void BaseToXml(Node& n) const;
	void BaseFromXml(const Node& n);
};
class GeographicCS : public SpatialRef
{
public:
	OBJECT_CLASS("GeographicCoordinateSystemClass", "ISpatialReference IGeographicCoordinateSystem" SR_IFACES)
	Ref<Datum> datum;
	double primeMeridian = 0; // degrees east of Greenwich
	GeographicCS();
	Datum* GetDatum() const override { return datum.get(); }
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};
class ProjectedCS : public SpatialRef
{
public:
	OBJECT_CLASS("ProjectedCoordinateSystemClass", "ISpatialReference IProjectedCoordinateSystem" SR_IFACES)
	Ref<Projection> projection;
	Ref<GeographicCS> gcs;
	ProjectedCS();
	Datum* GetDatum() const override { return gcs ? gcs->datum.get() : nullptr; }
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};

// ---- datum transformations: Datum1 -> Datum2 when Forward (position-vector rotations)
enum { trfBursaWolf = 1, trfMolodenskyBadekas = 2 };
class DatumTransformation : public SRObject
{
public:
	int kind = trfBursaWolf;
	std::string name, description;
	double created = 0;
	int code = 0, direction = 0, heightKind = 1;
	Ref<Datum> datum1, datum2;
	double x0 = 0, y0 = 0, z0 = 0, tx = 0, ty = 0, tz = 0, rx = 0, ry = 0, rz = 0, ppm = 0; // m, arc seconds, ppm
	Ref<GridModel> model;
	bool isDefault = false; // in the catalog
	const char* ClassName() const override;
	const char* Interfaces() const override;
	// Connects these two datums (either way round).
	bool Connects(const Datum& a, const Datum& b) const;
	// Transforms longitude/latitude (radians) and ellipsoidal height from datum `from` to the other
	// one; false when it cannot (a grid model no reader reads).
	bool Apply(const Datum& from, double* lon, double* lat, double* h, size_t n) const;
	void ToXml(Node& n) const override;
	bool FromXml(const Node& n) override;
};

// ---- the catalog (CrdSys.xml, DatumTransformations.xml) and the model folders
struct Catalog
{
	std::recursive_mutex lock;
	std::string appData; // the folder holding "Alrinor Geosystems" (empty: not found)
	Node crdSys, transformations;
	bool loaded = false;
	void Load();
	void Reload();
	std::string CrdSysPath() const;
	std::string TransformationsPath() const;
	void SaveCrdSys();
	void SaveTransformations();
};
Catalog& TheCatalog();
Object* RootSet(const std::string& path);     // the set at a path ("" = the root), or null
Object* NewTransformationSet(Datum* d);       // the datum transformations of a datum
Object* ListModels(bool geoids);              // the geoid or grid models found in their folder

// ---- a list walked by Next/Reset
class Enum : public Object
{
public:
	const char* iface;
	std::vector<Ref<Object>> items;
	size_t pos = 0;
	explicit Enum(const char* i) : iface(i) {}
	const char* ClassName() const override { return "EnumClass"; }
	const char* Interfaces() const override { return iface; }
	HRESULT Next(void** pp) { return OutObject(pp, pos < items.size() ? items[pos++].get() : nullptr); }
	void Add(Object* o) { items.push_back(Ref<Object>::Adopt(o)); }
};

// Runs a PROJ operation (maths.cpp) on n coordinates: forward takes longitude/latitude in degrees.
bool RunProj(const std::string& def, bool inverse, double* x, double* y, double* z, size_t n);
