// Stands in for the SpatialReferences library's objects: the string form (one XML element) through
// which they persist, clone and load, the unit table, and the values of ellipsoids, geoids, datums,
// projections, coordinate systems and datum transformations.
#include "sr.h"
#include <cmath>
#include <cstdio>
#include <fstream>
#include <sstream>
#include <sys/stat.h>

// ---- XML
const std::string* Node::Attr(const std::string& k) const
{
	for (auto& a : attrs)
		if (a.first == k)
			return &a.second;
	return nullptr;
}
std::string Node::Str(const std::string& k, const std::string& def) const
{
	const std::string* v = Attr(k);
	return v ? *v : def;
}
double Node::Num(const std::string& k, double def) const
{
	const std::string* v = Attr(k);
	return v && !v->empty() ? strtod(v->c_str(), nullptr) : def;
}
void Node::Set(const std::string& k, const std::string& v)
{
	for (auto& a : attrs)
		if (a.first == k)
		{
			a.second = v;
			return;
		}
	attrs.push_back({k, v});
}
void Node::Set(const std::string& k, double v)
{
	char b[40];
	snprintf(b, sizeof b, "%.17g", v);
	Set(k, std::string(b));
}
Node& Node::Add(const std::string& n)
{
	kids.push_back(Node());
	kids.back().name = n;
	return kids.back();
}
const Node* Node::Find(const std::string& n) const
{
	for (auto& k : kids)
		if (k.name == n)
			return &k;
	return nullptr;
}

static void Escape(std::string& out, const std::string& s)
{
	for (char c : s)
	{
		switch (c)
		{
		case '&': out += "&amp;"; break;
		case '<': out += "&lt;"; break;
		case '>': out += "&gt;"; break;
		case '"': out += "&quot;"; break;
		default: out += c;
		}
	}
}
static void Write(std::string& out, const Node& n, bool pretty, int depth)
{
	if (pretty)
		out.append(depth, '\t');
	out += '<' + n.name;
	for (auto& a : n.attrs)
	{
		out += ' ' + a.first + "=\"";
		Escape(out, a.second);
		out += '"';
	}
	if (n.kids.empty())
		out += "/>";
	else
	{
		out += '>';
		for (auto& k : n.kids)
		{
			if (pretty)
				out += '\n';
			Write(out, k, pretty, depth + 1);
		}
		if (pretty)
			out += '\n' + std::string(depth, '\t');
		out += "</" + n.name + '>';
	}
}
std::string WriteXml(const Node& n, bool pretty)
{
	std::string out;
	Write(out, n, pretty, 0);
	return out;
}

namespace
{
struct Parser
{
	const std::string& s;
	size_t i = 0;
	void Skip()
	{
		for (;;)
		{
			while (i < s.size() && isspace((unsigned char)s[i]))
				i++;
			if (s.compare(i, 4, "<!--") == 0)
			{
				size_t e = s.find("-->", i);
				i = e == std::string::npos ? s.size() : e + 3;
			}
			else if (s.compare(i, 2, "<?") == 0)
			{
				size_t e = s.find("?>", i);
				i = e == std::string::npos ? s.size() : e + 2;
			}
			else
				return;
		}
	}
	std::string Name()
	{
		size_t b = i;
		while (i < s.size() && (isalnum((unsigned char)s[i]) || s[i] == '_' || s[i] == '-' || s[i] == ':' || s[i] == '.'))
			i++;
		return s.substr(b, i - b);
	}
	static std::string Unescape(const std::string& v)
	{
		std::string out;
		for (size_t k = 0; k < v.size(); k++)
		{
			if (v[k] != '&')
			{
				out += v[k];
				continue;
			}
			size_t e = v.find(';', k);
			std::string ent = v.substr(k + 1, e - k - 1);
			out += ent == "amp" ? "&" : ent == "lt" ? "<" : ent == "gt" ? ">" : ent == "quot" ? "\"" : ent == "apos" ? "'" : "";
			k = e;
		}
		return out;
	}
	bool Element(Node& n)
	{
		Skip();
		if (i >= s.size() || s[i] != '<')
			return false;
		i++;
		n.name = Name();
		if (n.name.empty())
			return false;
		for (;;)
		{
			while (i < s.size() && isspace((unsigned char)s[i]))
				i++;
			if (i >= s.size())
				return false;
			if (s.compare(i, 2, "/>") == 0)
			{
				i += 2;
				return true;
			}
			if (s[i] == '>')
			{
				i++;
				break;
			}
			std::string k = Name();
			while (i < s.size() && (isspace((unsigned char)s[i]) || s[i] == '='))
				i++;
			if (k.empty() || i >= s.size() || (s[i] != '"' && s[i] != '\''))
				return false;
			char q = s[i++];
			size_t e = s.find(q, i);
			if (e == std::string::npos)
				return false;
			n.attrs.push_back({k, Unescape(s.substr(i, e - i))});
			i = e + 1;
		}
		for (;;)
		{
			Skip();
			if (s.compare(i, 2, "</") == 0)
			{
				size_t e = s.find('>', i);
				if (e == std::string::npos)
					return false;
				i = e + 1;
				return true;
			}
			if (i < s.size() && s[i] == '<')
			{
				n.kids.push_back(Node());
				if (!Element(n.kids.back()))
					return false;
			}
			else if (i < s.size())
				i = s.find('<', i); // text is not part of the format
			else
				return false;
		}
	}
};
}

bool ParseXml(const std::string& text, Node& out)
{
	Parser p{text};
	out = Node();
	return p.Element(out);
}
bool ReadXmlFile(const std::string& path, Node& out)
{
	std::ifstream f(path, std::ios::binary);
	if (!f)
		return false;
	std::stringstream ss;
	ss << f.rdbuf();
	return ParseXml(ss.str(), out);
}
bool WriteXmlFile(const std::string& path, const Node& n)
{
	std::ofstream f(path, std::ios::binary | std::ios::trunc);
	if (!f)
		return false;
	f << "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" << WriteXml(n, true) << "\n";
	return (bool)f;
}

// ---- persistence through the string form
HRESULT SRObject::Save(Stream& s) const
{
	s.PutString(FromUtf8(ToString()));
	return S_OK;
}
HRESULT SRObject::Load(Stream& s)
{
	ustring text;
	Node n;
	if (!s.GetString(text) || !ParseXml(ToUtf8(text), n))
		return E_FAIL;
	return FromXml(n) ? S_OK : E_FAIL;
}
std::string SRObject::ToString() const
{
	Node n;
	ToXml(n);
	return WriteXml(n);
}
Object* FromNode(const Node& n)
{
	SRObject* o = nullptr;
	if (n.name == "GeographicCoordinateSystem")
		o = new GeographicCS();
	else if (n.name == "ProjectedCoordinateSystem")
		o = new ProjectedCS();
	else if (n.name == "BursaWolfTransformation" || n.name == "MolodenskyBadekasTransformation")
		o = new DatumTransformation();
	else if (n.name == "Datum")
		o = new Datum();
	else if (n.name == "Ellipsoid")
		o = new Ellipsoid();
	else if (n.name == "Geoid")
		o = new Geoid();
	else if (n.name == "Projection")
		o = NewProjection((int)n.Num("type"));
	else if (n.name == "Unit")
		o = new Unit();
	else if (n.name == "GeoidModel")
		o = new GeoidModel();
	else if (n.name == "GridModel")
		o = new GridModel();
	if (o && !o->FromXml(n))
	{
		o->Release();
		o = nullptr;
	}
	return o;
}
Object* FromString(const std::string& s)
{
	Node n;
	return ParseXml(s, n) ? FromNode(n) : nullptr;
}

// ---- units
static const UnitDef s_units[] = {
	{101, "Meters", "m", 1, 0},
	{102, "US Survey Feet", "ftUS", 1200.0 / 3937.0, 0},
	{103, "International Feet", "ft", 0.3048, 0},
	{104, "Centimeters", "cm", 0.01, 0},
	{105, "Inches", "in", 0.0254, 0},
	{501, "Radians", "rad", 1, 2 * M_PI},
	{502, "Degrees", "\xC2\xB0", M_PI / 180, 360},
	{503, "Grads", "gon", M_PI / 200, 400},
	{2001, "Square Meters", "m\xC2\xB2", 1, 0},
	{2002, "Square Feet", "ft\xC2\xB2", 0.3048 * 0.3048, 0},
};
const UnitDef* FindUnit(int code)
{
	for (const UnitDef& u : s_units)
		if (u.code == code)
			return &u;
	return nullptr;
}
static int BandOf(int code)
{
	return code >= bandArea ? bandArea : code >= bandAngle ? bandAngle : bandLength;
}
const char* Unit::Interfaces() const
{
	switch (BandOf(code))
	{
	case bandAngle: return "IScalarReference IScalarReferenceAngular" PERSIST_IFACES " ScalarReferenceClass";
	case bandArea: return "IScalarReference IScalarReferenceSquare" PERSIST_IFACES " ScalarReferenceClass";
	default: return "IScalarReference IScalarReferenceLinear" PERSIST_IFACES " ScalarReferenceClass";
	}
}
void Unit::ToXml(Node& n) const
{
	n.name = "Unit";
	n.Set("code", code);
}
bool Unit::FromXml(const Node& n)
{
	int c = (int)n.Num("code");
	if (!FindUnit(c))
		return false;
	code = c;
	return true;
}
Unit* NewUnit(int code)
{
	if (!FindUnit(code))
		return nullptr;
	Unit* u = new Unit();
	u->code = code;
	return u;
}
COCLASS(ScalarReferenceClass, Unit)

// ---- ellipsoid
void Ellipsoid::ToXml(Node& n) const
{
	n.name = "Ellipsoid";
	n.Set("name", name);
	n.Set("code", code);
	n.Set("a", a);
	n.Set("f", f);
}
bool Ellipsoid::FromXml(const Node& n)
{
	name = n.Str("name");
	code = (int)n.Num("code");
	a = n.Num("a", 6378137);
	f = n.Num("f", 0);
	return a > 0 && f >= 0 && f < 1;
}
REGISTER_CLASS(EllipsoidClass, Ellipsoid)

// ---- models
void ModelFile::SetDataset(const std::string& path)
{
	dataset = path;
	size_t s = path.find_last_of("/\\");
	std::string file = s == std::string::npos ? path : path.substr(s + 1);
	size_t d = file.rfind('.');
	name = d == std::string::npos ? file : file.substr(0, d);
	struct stat st;
	if (stat(path.c_str(), &st) == 0)
		created = st.st_mtime / 86400.0 + 25569.0; // an OLE date
}
bool ModelFile::Exists() const
{
	struct stat st;
	return !dataset.empty() && stat(dataset.c_str(), &st) == 0 && S_ISREG(st.st_mode);
}
void ModelFile::ToXml(Node& n) const
{
	n.name = ClassName()[7] == 'G' ? "GeoidModel" : "GridModel"; // AlrinorGeoid... / AlrinorCSCS...
	n.Set("name", name);
	n.Set("description", description);
	n.Set("dataset", dataset);
	n.Set("created", created);
	n.Set("type", type);
}
bool ModelFile::FromXml(const Node& n)
{
	name = n.Str("name");
	description = n.Str("description");
	dataset = n.Str("dataset");
	created = n.Num("created");
	type = (int)n.Num("type", type);
	return true;
}
COCLASS(AlrinorGeoidModelClass, GeoidModel)
COCLASS(AlrinorCSCSModelClass, GridModel)

// ---- geoid
double Geoid::SeparationAt(double lonDeg, double latDeg) const
{
	double n;
	if (type == geoidModel && model && model->Separation(lonDeg, latDeg, &n))
		return n;
	return separation;
}
void Geoid::ToXml(Node& n) const
{
	n.name = "Geoid";
	n.Set("name", name);
	n.Set("code", code);
	n.Set("type", type);
	n.Set("separation", separation);
	if (model)
		model->ToXml(n.Add(""));
}
bool Geoid::FromXml(const Node& n)
{
	name = n.Str("name");
	code = (int)n.Num("code");
	type = (int)n.Num("type", geoidOffset);
	separation = n.Num("separation");
	model = Ref<GeoidModel>();
	if (const Node* m = n.Find("GeoidModel"))
	{
		model = Ref<GeoidModel>::Adopt(new GeoidModel());
		model->FromXml(*m);
	}
	return true;
}
COCLASS(GeoidClass, Geoid)

// ---- datum
bool Datum::SameAs(const Datum& o) const
{
	if (this == &o)
		return true;
	if (code && o.code)
		return code == o.code;
	return name == o.name && fabs(ellipsoid->a - o.ellipsoid->a) < 1e-6 && fabs(ellipsoid->f - o.ellipsoid->f) < 1e-15;
}
bool Datum::IsWgs84() const
{
	return code == 6326;
}
void Datum::ToXml(Node& n) const
{
	n.name = "Datum";
	n.Set("name", name);
	n.Set("code", code);
	ellipsoid->ToXml(n.Add(""));
	if (geoid)
		geoid->ToXml(n.Add(""));
}
bool Datum::FromXml(const Node& n)
{
	name = n.Str("name");
	code = (int)n.Num("code");
	const Node* e = n.Find("Ellipsoid");
	if (e)
	{
		if (!ellipsoid->FromXml(*e))
			return false;
	}
	else if (Datum* d = DatumByCode(code))
	{
		ellipsoid = d->ellipsoid; // a datum named by its EPSG code only
		d->Release();
	}
	geoid = Ref<Geoid>();
	if (const Node* g = n.Find("Geoid"))
	{
		geoid = Ref<Geoid>::Adopt(new Geoid());
		geoid->FromXml(*g);
	}
	return true;
}
REGISTER_CLASS(DatumClass, Datum)

// ---- projections
static const char* s_projClass[] = {"ProjectionClass", "MercatorProjectionClass", "TransverseMercatorProjectionClass",
	"ObliqueMercatorProjectionClass", "UTMProjectionClass", "CassiniSoldnerProjectionClass", "LambertProjectionClass",
	"StereographicProjectionClass", "RSOProjectionClass", "PredefinedProjectionClass"};
#define PRJ_IFACES "IProjection IAlrinorProjection" SR_IFACES " "
static const char* s_projIfaces[] = {PRJ_IFACES "ProjectionClass", PRJ_IFACES "IMercatorProjection MercatorProjectionClass",
	PRJ_IFACES "ITransverseMercatorProjection TransverseMercatorProjectionClass",
	PRJ_IFACES "IObliqueMercatorProjection ObliqueMercatorProjectionClass", PRJ_IFACES "IUTMProjection ITransverseMercatorProjection UTMProjectionClass",
	PRJ_IFACES "ICassiniSoldnerProjection CassiniSoldnerProjectionClass", PRJ_IFACES "ILambertProjection LambertProjectionClass",
	PRJ_IFACES "IStereographicProjection StereographicProjectionClass", PRJ_IFACES "IRSOProjection RSOProjectionClass",
	PRJ_IFACES "IPredefinedProjection PredefinedProjectionClass"};
static const char* s_projName[] = {"Unknown", "Mercator", "Transverse Mercator", "Oblique Mercator", "UTM",
	"Cassini-Soldner", "Lambert Conformal Conic", "Stereographic", "RSO", "Predefined"};

const char* Projection::ClassName() const { return s_projClass[kind]; }
const char* Projection::Interfaces() const { return s_projIfaces[kind]; }
void Projection::SetZone(int z, int hemi)
{
	zone = z, hemisphere = hemi;
	cm = z * 6.0 - 183, lat0 = 0, scale = 0.9996, fe = 500000, fn = hemi == 1 ? 10000000 : 0;
}
void Projection::ToXml(Node& n) const
{
	n.name = "Projection";
	n.Set("type", kind);
	n.Set("name", name);
	n.Set("code", code);
	n.Set("falseEasting", fe);
	n.Set("falseNorthing", fn);
	n.Set("centralMeridian", cm);
	n.Set("latitudeOfOrigin", lat0);
	n.Set("scale", scale);
	if (kind == prjLambert)
		n.Set("lambertType", lambertType), n.Set("parallel1", p1), n.Set("parallel2", p2);
	if (kind == prjStereographic)
		n.Set("stereographicType", stereoType);
	if (kind == prjObliqueMercator || kind == prjRSO)
		n.Set("angle", angle), n.Set("obliqueAxis", obliqueAxis);
	if (kind == prjRSO)
		n.Set("rectifyType", rectify);
	if (kind == prjUTM)
		n.Set("zone", zone), n.Set("hemisphere", hemisphere);
	if (kind == prjPredefined)
		n.Set("predefinedType", predefined);
}
bool Projection::FromXml(const Node& n)
{
	if ((int)n.Num("type") != kind)
		return false;
	name = n.Str("name");
	code = (int)n.Num("code");
	fe = n.Num("falseEasting");
	fn = n.Num("falseNorthing");
	cm = n.Num("centralMeridian");
	lat0 = n.Num("latitudeOfOrigin");
	scale = n.Num("scale", 1);
	lambertType = (int)n.Num("lambertType", 1);
	p1 = n.Num("parallel1");
	p2 = n.Num("parallel2");
	stereoType = (int)n.Num("stereographicType", 1);
	angle = n.Num("angle");
	obliqueAxis = (int)n.Num("obliqueAxis");
	rectify = (int)n.Num("rectifyType", 1);
	hemisphere = (int)n.Num("hemisphere", 2);
	zone = (int)n.Num("zone");
	predefined = (int)n.Num("predefinedType");
	if (kind == prjUTM && zone && !n.Attr("centralMeridian"))
		SetZone(zone, hemisphere);
	return true;
}
Projection* NewProjection(int kind)
{
	if (kind < prjUnknown || kind > prjPredefined)
		return nullptr;
	Projection* p = new Projection();
	p->kind = kind;
	p->name = s_projName[kind];
	if (kind == prjTransverseMercator)
		p->scale = 1;
	if (kind == prjUTM)
		p->SetZone(31, 2);
	return p;
}
template <int K> struct ProjectionOf : Projection
{
	ProjectionOf() { kind = K, name = s_projName[K]; if (K == prjUTM) SetZone(31, 2); }
};
COCLASS(MercatorProjectionClass, ProjectionOf<prjMercator>)
COCLASS(TransverseMercatorProjectionClass, ProjectionOf<prjTransverseMercator>)
COCLASS(CassiniSoldnerProjectionClass, ProjectionOf<prjCassiniSoldner>)
COCLASS(LambertProjectionClass, ProjectionOf<prjLambert>)
COCLASS(StereographicProjectionClass, ProjectionOf<prjStereographic>)
COCLASS(RSOProjectionClass, ProjectionOf<prjRSO>)
REGISTER_CLASS(ProjectionClass, ProjectionOf<prjUnknown>)
REGISTER_CLASS(ObliqueMercatorProjectionClass, ProjectionOf<prjObliqueMercator>)
REGISTER_CLASS(UTMProjectionClass, ProjectionOf<prjUTM>)
REGISTER_CLASS(PredefinedProjectionClass, ProjectionOf<prjPredefined>)

// ---- coordinate systems
void SpatialRef::BaseToXml(Node& n) const
{
	n.Set("name", name);
	n.Set("code", code);
	n.Set("xyUnit", xyUnit ? xyUnit->code : 0);
	n.Set("zUnit", zUnit ? zUnit->code : 0);
}
void SpatialRef::BaseFromXml(const Node& n)
{
	name = n.Str("name");
	code = (int)n.Num("code");
	if (Unit* u = NewUnit((int)n.Num("xyUnit", xyUnit->code)))
		xyUnit = Ref<Unit>::Adopt(u);
	if (Unit* u = NewUnit((int)n.Num("zUnit", 101)))
		zUnit = Ref<Unit>::Adopt(u);
}
// Equal when they define the same coordinates: the same kind, datum, units and projection (names
// and geoids aside).
bool SpatialRef::IsEqual(const Object& other) const
{
	const SpatialRef* o = dynamic_cast<const SpatialRef*>(&other);
	if (!o || strcmp(ClassName(), o->ClassName()) != 0)
		return false;
	if (xyUnit->code != o->xyUnit->code || zUnit->code != o->zUnit->code)
		return false;
	Datum *d1 = GetDatum(), *d2 = o->GetDatum();
	if (!d1 || !d2 || !d1->SameAs(*d2) || fabs(d1->ellipsoid->a - d2->ellipsoid->a) > 1e-6 || fabs(d1->ellipsoid->f - d2->ellipsoid->f) > 1e-15)
		return false;
	const GeographicCS *g1 = dynamic_cast<const GeographicCS*>(this), *g2 = dynamic_cast<const GeographicCS*>(o);
	if (g1)
		return g1->primeMeridian == g2->primeMeridian;
	const ProjectedCS *p1 = dynamic_cast<const ProjectedCS*>(this), *p2 = dynamic_cast<const ProjectedCS*>(o);
	if (!p1->gcs->IsEqual(*p2->gcs) || !p1->projection != !p2->projection)
		return false;
	if (!p1->projection)
		return true;
	Node a, b;
	p1->projection->ToXml(a);
	p2->projection->ToXml(b);
	a.Set("name", ""), b.Set("name", ""), a.Set("code", 0.0), b.Set("code", 0.0);
	return WriteXml(a) == WriteXml(b);
}

GeographicCS::GeographicCS()
{
	datum = Ref<Datum>::Adopt(DatumByCode(6326));
	if (!datum)
		datum = Ref<Datum>::Adopt(new Datum());
	xyUnit = Ref<Unit>::Adopt(NewUnit(502));
	zUnit = Ref<Unit>::Adopt(NewUnit(101));
}
void GeographicCS::ToXml(Node& n) const
{
	n.name = "GeographicCoordinateSystem";
	BaseToXml(n);
	n.Set("primeMeridian", primeMeridian);
	datum->ToXml(n.Add(""));
}
bool GeographicCS::FromXml(const Node& n)
{
	BaseFromXml(n);
	primeMeridian = n.Num("primeMeridian");
	const Node* d = n.Find("Datum");
	if (!d)
		return false;
	datum = Ref<Datum>::Adopt(new Datum());
	return datum->FromXml(*d);
}
COCLASS(GeographicCoordinateSystemClass, GeographicCS)

ProjectedCS::ProjectedCS() : gcs(Ref<GeographicCS>::Adopt(new GeographicCS()))
{
	xyUnit = Ref<Unit>::Adopt(NewUnit(101));
	zUnit = Ref<Unit>::Adopt(NewUnit(101));
}
void ProjectedCS::ToXml(Node& n) const
{
	n.name = "ProjectedCoordinateSystem";
	BaseToXml(n);
	if (projection)
		projection->ToXml(n.Add(""));
	gcs->ToXml(n.Add(""));
}
bool ProjectedCS::FromXml(const Node& n)
{
	BaseFromXml(n);
	projection = Ref<Projection>();
	if (const Node* p = n.Find("Projection"))
	{
		projection = Ref<Projection>::Adopt(NewProjection((int)p->Num("type")));
		if (!projection || !projection->FromXml(*p))
			return false;
	}
	const Node* g = n.Find("GeographicCoordinateSystem");
	gcs = Ref<GeographicCS>::Adopt(new GeographicCS());
	return !g || gcs->FromXml(*g);
}
COCLASS(ProjectedCoordinateSystemClass, ProjectedCS)

// ---- datum transformations
const char* DatumTransformation::ClassName() const
{
	return kind == trfBursaWolf ? "BursaWolfTransformationClass" : "MolodenskyBadekasTransformationClass";
}
const char* DatumTransformation::Interfaces() const
{
	return kind == trfBursaWolf
		? "ITransformation IDatumTransformation IBursaWolfTransformation IGridBasedTransformation" SR_IFACES " BursaWolfTransformationClass"
		: "ITransformation IDatumTransformation IMolodenskyBadekasTransformation IGridBasedTransformation" SR_IFACES " MolodenskyBadekasTransformationClass";
}
bool DatumTransformation::Connects(const Datum& a, const Datum& b) const
{
	if (!datum1 || !datum2)
		return false;
	return (datum1->SameAs(a) && datum2->SameAs(b)) || (datum1->SameAs(b) && datum2->SameAs(a));
}
void DatumTransformation::ToXml(Node& n) const
{
	n.name = kind == trfBursaWolf ? "BursaWolfTransformation" : "MolodenskyBadekasTransformation";
	n.Set("name", name);
	n.Set("description", description);
	n.Set("created", created);
	n.Set("code", code);
	n.Set("direction", direction);
	n.Set("heightKind", heightKind);
	if (kind == trfMolodenskyBadekas)
		n.Set("x0", x0), n.Set("y0", y0), n.Set("z0", z0);
	n.Set("dx", tx), n.Set("dy", ty), n.Set("dz", tz);
	n.Set("rx", rx), n.Set("ry", ry), n.Set("rz", rz);
	n.Set("ppm", ppm);
	if (isDefault)
		n.Set("default", 1);
	if (datum1)
		datum1->ToXml(n.Add("")), n.kids.back().Set("role", 1);
	if (datum2)
		datum2->ToXml(n.Add("")), n.kids.back().Set("role", 2);
	if (model)
		model->ToXml(n.Add(""));
}
bool DatumTransformation::FromXml(const Node& n)
{
	kind = n.name == "MolodenskyBadekasTransformation" ? trfMolodenskyBadekas : trfBursaWolf;
	name = n.Str("name");
	description = n.Str("description");
	created = n.Num("created");
	code = (int)n.Num("code");
	direction = (int)n.Num("direction");
	heightKind = (int)n.Num("heightKind", 1);
	x0 = n.Num("x0"), y0 = n.Num("y0"), z0 = n.Num("z0");
	tx = n.Num("dx"), ty = n.Num("dy"), tz = n.Num("dz");
	rx = n.Num("rx"), ry = n.Num("ry"), rz = n.Num("rz");
	ppm = n.Num("ppm");
	isDefault = n.Num("default") != 0;
	datum1 = datum2 = Ref<Datum>();
	model = Ref<GridModel>();
	for (const Node& k : n.kids)
	{
		if (k.name == "Datum")
		{
			Ref<Datum> d = Ref<Datum>::Adopt(new Datum());
			if (!d->FromXml(k))
				return false;
			(k.Num("role") == 2 ? datum2 : datum1) = d;
		}
		else if (k.name == "GridModel")
		{
			model = Ref<GridModel>::Adopt(new GridModel());
			model->FromXml(k);
		}
	}
	return true;
}
struct BursaWolf : DatumTransformation { BursaWolf() { kind = trfBursaWolf; } };
struct MolodenskyBadekas : DatumTransformation { MolodenskyBadekas() { kind = trfMolodenskyBadekas; } };
COCLASS(BursaWolfTransformationClass, BursaWolf)
COCLASS(MolodenskyBadekasTransformationClass, MolodenskyBadekas)
