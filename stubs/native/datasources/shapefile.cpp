// Stands in for the DataSources library's shapefile workspaces: the workspace factory and workspace
// (a folder), its feature classes stored as .shp/.shx/.dbf (through shapelib), the .prj written and
// read through the C# callbacks, the field definitions the .dbf cannot hold (aliases, domains, auto
// fields) in <name>.shp.xml, rows with their auto values filled on save, cursors, spatial filters,
// transactions and reprojection.
#include "datasources.h"
#include "spatial.h"
#include <cmath>
#include <shapefil.h>
#include <sys/stat.h>
#include <unistd.h>
#include <dirent.h>

SrToPrj g_srToPrj = nullptr;
PrjToSr g_prjToSr = nullptr;
PointSymbolFile g_pointSymbolFile = nullptr;

EXPORT void RegisterConversionMethods(SrToPrj toPrj, PrjToSr toSr)
{
	g_srToPrj = toPrj;
	g_prjToSr = toSr;
}

EXPORT BOOL RegisterGetPointSymbolFileForAutoCAD(PointSymbolFile f)
{
	g_pointSymbolFile = f;
	return 1;
}

// The SpatialReferences stand-in's unit sizes (linked in when it is built in).
extern "C" HRESULT IScalarReference_get_ConversionFactor(void*, double*) __attribute__((weak));
// Geometry's projection and relational operators.
extern "C" HRESULT IGeometry_Project(void* ip, void* sr, void* trf);
extern "C" HRESULT IRelationalOperator_Disjoint(void*, void*, BOOL*);
extern "C" HRESULT IRelationalOperator_Touches(void*, void*, BOOL*);
extern "C" HRESULT IRelationalOperator_Overlaps(void*, void*, BOOL*);
extern "C" HRESULT IRelationalOperator_Crosses(void*, void*, BOOL*);
extern "C" HRESULT IRelationalOperator_Within(void*, void*, BOOL*);
extern "C" HRESULT IRelationalOperator_Contains(void*, void*, BOOL*);

namespace
{
std::mutex s_registryLock;
std::map<std::string, Ref<FeatureClass>>& Registry()
{
	static std::map<std::string, Ref<FeatureClass>> r;
	return r;
}

bool FileExists(const std::string& p)
{
	struct stat st;
	return stat(p.c_str(), &st) == 0;
}

std::string JoinPath(const ustring& folder, const ustring& name)
{
	std::string f = ToUtf8(folder), n = ToUtf8(name);
	if (n.empty())
		return f;
	if (!f.empty() && f.back() != '/')
		f += '/';
	return f + n;
}

// The folder as one spelling (so that one class object stands for one set of files).
ustring Canonical(const ustring& folder)
{
	char* r = realpath(ToUtf8(folder).c_str(), nullptr);
	if (!r)
		return folder;
	ustring c = FromUtf8(r);
	free(r);
	return c;
}

// The class name of a shapefile name ("roads.shp" -> "roads").
ustring BaseName(const ustring& name)
{
	ustring n = name;
	if (n.size() > 4)
	{
		ustring ext = n.substr(n.size() - 4);
		for (auto& c : ext)
			c = (char16_t)tolower(c);
		if (ext == u".shp")
			n.resize(n.size() - 4);
	}
	return n;
}

// ---- text in the .dbf by code page

std::string Encode(const ustring& s, int codePage)
{
	if (codePage == 65001)
		return ToUtf8(s);
	std::string r;
	for (char16_t c : s)
		r += c < 256 ? (char)c : '?';
	return r;
}

ustring Decode(const char* p, int codePage)
{
	std::string s = p ? p : "";
	while (!s.empty() && s.back() == ' ')
		s.pop_back();
	if (codePage == 65001)
	{
		// valid UTF-8 is read as such, anything else as Latin-1
		bool valid = true;
		for (size_t i = 0; i < s.size() && valid;)
		{
			unsigned char c = s[i];
			int n = c < 0x80 ? 0 : (c >> 5) == 6 ? 1 : (c >> 4) == 14 ? 2 : (c >> 3) == 30 ? 3 : -1;
			valid = n >= 0 && i + n < s.size();
			for (int k = 1; valid && k <= n; k++)
				valid = ((unsigned char)s[i + k] >> 6) == 2;
			i += n + 1;
		}
		if (valid)
			return FromUtf8(s);
	}
	ustring r;
	for (unsigned char c : s)
		r += (char16_t)c;
	return r;
}

int CodePageOf(DBFHandle d)
{
	const char* cp = DBFGetCodePage(d);
	if (!cp)
		return 65001;
	std::string s = cp;
	for (auto& c : s)
		c = (char)toupper(c);
	if (s == "UTF-8" || s == "UTF8" || s == "65001")
		return 65001;
	if (s.rfind("LDID/", 0) == 0)
	{
		int ldid = atoi(s.c_str() + 5);
		return ldid == 87 || ldid == 3 ? 1252 : ldid == 0 ? 65001 : 1252;
	}
	int n = atoi(s.c_str());
	return n > 0 ? n : 65001;
}

// ---- dates: OLE automation dates <-> "YYYY-MM-DD HH:MM:SS" / "YYYYMMDD"

long DaysFromCivil(int y, int m, int d)
{
	y -= m <= 2;
	long era = (y >= 0 ? y : y - 399) / 400;
	long yoe = y - era * 400;
	long doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
	long doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
	return era * 146097 + doe - 719468; // days from 1970-01-01
}

void CivilFromDays(long z, int& y, int& m, int& d)
{
	z += 719468;
	long era = (z >= 0 ? z : z - 146096) / 146097;
	long doe = z - era * 146097;
	long yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
	long doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
	long mp = (5 * doy + 2) / 153;
	d = (int)(doy - (153 * mp + 2) / 5 + 1);
	m = (int)(mp < 10 ? mp + 3 : mp - 9);
	y = (int)(yoe + era * 400 + (m <= 2));
}

const long c_oleEpoch = -25569; // 1899-12-30 in days from 1970-01-01

std::string DateText(double ole)
{
	long secs = llround(ole * 86400.0);
	long days = (long)floor(secs / 86400.0);
	long rest = secs - days * 86400;
	int y, m, d;
	CivilFromDays(days + c_oleEpoch, y, m, d);
	char b[64];
	snprintf(b, sizeof b, "%04d-%02d-%02d %02ld:%02ld:%02ld", y, m, d, rest / 3600, rest / 60 % 60, rest % 60);
	return b;
}

bool ParseDate(const std::string& s, double& ole)
{
	int y, m, d, hh = 0, mm = 0, ss = 0;
	if (sscanf(s.c_str(), "%4d-%2d-%2d %2d:%2d:%2d", &y, &m, &d, &hh, &mm, &ss) >= 3 ||
		sscanf(s.c_str(), "%4d%2d%2d", &y, &m, &d) == 3)
	{
		ole = (double)(DaysFromCivil(y, m, d) - c_oleEpoch) + (hh * 3600 + mm * 60 + ss) / 86400.0;
		return true;
	}
	return false;
}

// ---- geometry <-> shapelib

int ShpType(int geometryType, bool z)
{
	switch (geometryType)
	{
	case geomPoint: return z ? SHPT_POINTZ : SHPT_POINT;
	case geomMultipoint: return z ? SHPT_MULTIPOINTZ : SHPT_MULTIPOINT;
	case geomPolyline: return z ? SHPT_ARCZ : SHPT_ARC;
	default: return z ? SHPT_POLYGONZ : SHPT_POLYGON;
	}
}

int PointTypeFor(const Object* sr)
{
	double a, f, r;
	if (!sr)
		return 0;
	return Spatial().geographic(sr, &a, &f, &r) ? 4 | 2 : 16 | 1;
}

void SetReference(Geometry* g, const Ref<Object>& sr, const Ref<Object>& trf)
{
	g->sr = sr, g->trf = trf;
	for (Curve* c : PartsOf(g))
		c->sr = sr, c->trf = trf;
	g->ForEachPoint([&](Point& p) { p.sr = sr; p.trf = trf; });
}

Ref<Geometry> FromShp(SHPObject* o, const Ref<Object>& sr, const Ref<Object>& trf)
{
	if (!o || o->nSHPType == SHPT_NULL || o->nVertices == 0)
		return Ref<Geometry>();
	int type = PointTypeFor(sr.get());
	Ref<Geometry> g;
	switch (o->nSHPType)
	{
	case SHPT_POINT: case SHPT_POINTZ: case SHPT_POINTM:
		g = Ref<Geometry>::Adopt(NewPoint(o->padfX[0], o->padfY[0], o->padfZ[0], type, sr));
		break;
	case SHPT_ARC: case SHPT_ARCZ: case SHPT_ARCM:
	case SHPT_POLYGON: case SHPT_POLYGONZ: case SHPT_POLYGONM:
	{
		bool polygon = o->nSHPType == SHPT_POLYGON || o->nSHPType == SHPT_POLYGONZ || o->nSHPType == SHPT_POLYGONM;
		Poly* p = polygon ? (Poly*)new Polygon() : (Poly*)new Polyline();
		g = Ref<Geometry>::Adopt(p);
		for (int k = 0; k < std::max(1, o->nParts); k++)
		{
			int from = o->nParts ? o->panPartStart[k] : 0;
			int to = k + 1 < o->nParts ? o->panPartStart[k + 1] : o->nVertices;
			if (polygon && to - from > 1 && o->padfX[from] == o->padfX[to - 1] && o->padfY[from] == o->padfY[to - 1])
				to--; // a ring does not repeat its first vertex
			Ref<Curve> part = Ref<Curve>::Adopt(p->NewPart());
			double twice = 0;
			for (int i = from; i < to; i++)
			{
				part->pts.push_back(Ref<Point>::Adopt(NewPoint(o->padfX[i], o->padfY[i], o->padfZ[i], type, sr)));
				int j = i + 1 < to ? i + 1 : from;
				twice += o->padfX[i] * o->padfY[j] - o->padfX[j] * o->padfY[i];
			}
			if (Ring* r = dynamic_cast<Ring*>(part.get()))
				r->outside = twice <= 0; // shapefiles go clockwise around outer rings
			p->parts.push_back(part);
		}
		break;
	}
	default:
		return Ref<Geometry>();
	}
	SetReference(g.get(), sr, trf);
	return g;
}

SHPObject* ToShp(Geometry* g, int shpType)
{
	if (!g || g->IsEmpty())
		return SHPCreateSimpleObject(SHPT_NULL, 0, nullptr, nullptr, nullptr);
	if (Point* p = dynamic_cast<Point*>(g))
		return SHPCreateSimpleObject(shpType, 1, &p->x, &p->y, &p->z);
	std::vector<double> x, y, z;
	std::vector<int> starts;
	bool polygon = shpType == SHPT_POLYGON || shpType == SHPT_POLYGONZ;
	for (Curve* c : PartsOf(g))
	{
		if (c->pts.empty())
			continue;
		starts.push_back((int)x.size());
		for (auto& p : c->pts)
			x.push_back(p->x), y.push_back(p->y), z.push_back(p->z);
		if (polygon || c->Closed())
			x.push_back(c->pts[0]->x), y.push_back(c->pts[0]->y), z.push_back(c->pts[0]->z);
	}
	if (x.empty())
		return SHPCreateSimpleObject(SHPT_NULL, 0, nullptr, nullptr, nullptr);
	SHPObject* o = SHPCreateObject(shpType, -1, (int)starts.size(), starts.data(), nullptr, (int)x.size(), x.data(),
		y.data(), z.data(), nullptr);
	if (polygon)
		SHPRewindObject(nullptr, o);
	return o;
}

// ---- the .dbf columns

struct Column
{
	char type;
	int width, decimals;
};

Column ColumnOf(const Field* f)
{
	switch (f->type)
	{
	case ftShort: return {'N', 6, 0};
	case ftInteger: case ftLong: return {'N', 11, 0};
	case ftFloat: case ftDouble: return {'N', 19, 8};
	case ftDate: return f->length == 8 ? Column{'D', 8, 0} : Column{'C', 19, 0}; // a dBase date (from a .dbf) or date and time
	case ftString: return {'C', f->length > 0 ? std::min(f->length, 254) : 254, 0};
	default: return {'C', 254, 0};
	}
}

void WriteValue(DBFHandle d, int row, int col, const Field* f, const Value& v, int codePage)
{
	if (v.IsNull())
	{
		DBFWriteNULLAttribute(d, row, col);
		return;
	}
	switch (f->type)
	{
	case ftShort: case ftInteger: case ftLong:
		DBFWriteIntegerAttribute(d, row, col, (int)v.i);
		break;
	case ftFloat: case ftDouble:
		DBFWriteDoubleAttribute(d, row, col, v.d);
		break;
	case ftDate:
	{
		std::string t = DateText(v.d);
		if (f->length == 8)
			t = t.substr(0, 4) + t.substr(5, 2) + t.substr(8, 2);
		DBFWriteStringAttribute(d, row, col, t.c_str());
		break;
	}
	default:
		DBFWriteStringAttribute(d, row, col, Encode(v.s, codePage).c_str());
		break;
	}
}

Value ReadValue(DBFHandle d, int row, int col, const Field* f, int codePage)
{
	Value raw, out;
	if (DBFIsAttributeNULL(d, row, col))
		return out;
	const char* s = DBFReadStringAttribute(d, row, col);
	std::string text = s ? s : "";
	if (f->type == ftDate)
	{
		double ole;
		if (ParseDate(text, ole))
			out.vt = VT_DATE, out.d = ole;
		return out;
	}
	if (f->type == ftShort && DBFGetFieldInfo(d, col, nullptr, nullptr, nullptr) == FTLogical)
	{
		out.vt = VT_I2, out.i = strchr("TtYy1", text.empty() ? 'x' : text[0]) != nullptr;
		return out;
	}
	raw.vt = VT_BSTR, raw.s = Decode(text.c_str(), codePage);
	Coerce(raw, f->type, out);
	return out;
}

int64_t Stamp(const std::string& p)
{
	struct stat st;
	if (stat(p.c_str(), &st) != 0)
		return -1;
	return (int64_t)st.st_mtim.tv_sec * 1000000000 + st.st_mtim.tv_nsec + (int64_t)st.st_size * 7919;
}

// The C# side's spatial reference for a .prj, held by us.
Ref<Object> ReadPrj(const std::string& path)
{
	void* p = nullptr;
	if (!g_prjToSr || !FileExists(path) || g_prjToSr(path.c_str(), &p) != 0 || !p)
		return Ref<Object>();
	return Ref<Object>(As<Object>(p));
}

std::string Hex(const std::vector<uint8_t>& d)
{
	static const char* digits = "0123456789ABCDEF";
	std::string r;
	for (uint8_t b : d)
		r += digits[b >> 4], r += digits[b & 15];
	return r;
}

std::vector<uint8_t> Unhex(const std::string& s)
{
	std::vector<uint8_t> r;
	auto v = [](char c) { return c <= '9' ? c - '0' : (c & ~32) - 'A' + 10; };
	for (size_t i = 0; i + 1 < s.size(); i += 2)
		r.push_back((uint8_t)(v(s[i]) * 16 + v(s[i + 1])));
	return r;
}

const char* c_schemaTag = "<ZenoFields version=\"1\">";
}

// ---- the feature class

Object* FeatureClass::Workspace() const
{
	ShapefileWorkspace* w = new ShapefileWorkspace(); // handed out by the caller's OutNew
	w->folder = folder;
	return w;
}

std::string FeatureClass::Path(const char* ext) const
{
	return JoinPath(folder, name) + ext;
}

FeatureClass::Signature FeatureClass::OnDisk() const
{
	Signature s;
	s.shp = Stamp(Path(".shp"));
	s.dbf = Stamp(Path(".dbf"));
	return s;
}

void FeatureClass::SyncValues()
{
	size_t n = fields->list.size();
	for (Record& r : records)
		r.values.resize(n);
}

Box FeatureClass::Extent()
{
	Box b;
	for (Record& r : records)
		if (!r.deleted && r.shape)
			b.Add(r.shape->Bounds());
	return b;
}

HRESULT FeatureClass::WriteSchema()
{
	Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
	HRESULT hr = s->PutObject(fields.get());
	if (hr != S_OK)
		return hr;
	s->PutString(alias);
	PutObjectSafe(*s, sr.get());
	PutObjectSafe(*s, trf.get());
	FILE* fp = fopen(Path(".shp.xml").c_str(), "wb");
	if (!fp)
		return E_FAIL;
	fprintf(fp, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<metadata>\n%s%s</ZenoFields>\n</metadata>\n", c_schemaTag,
		Hex(s->data).c_str());
	fclose(fp);
	return S_OK;
}

static void WriteRow(SHPHandle h, DBFHandle d, FeatureClass* fc, size_t i, int shpType)
{
	Record& r = fc->records[i];
	SHPObject* o = ToShp(r.deleted ? nullptr : r.shape.get(), shpType);
	SHPWriteObject(h, (int)i < h->nRecords ? (int)i : -1, o);
	SHPDestroyObject(o);
	for (size_t c = 0; c < fc->fields->list.size(); c++)
		WriteValue(d, (int)i, (int)c, fc->fields->list[c].get(), r.deleted ? Value() : r.values[c], fc->codePage);
	DBFMarkRecordDeleted(d, (int)i, r.deleted);
}

HRESULT FeatureClass::WriteAll()
{
	SyncValues();
	std::string base = JoinPath(folder, name);
	int shpType = ShpType(geometryType, hasZ);
	SHPHandle h = SHPCreate(base.c_str(), shpType);
	std::string cpg = codePage == 65001 ? "UTF-8" : std::to_string(codePage);
	DBFHandle d = DBFCreateEx((base + ".dbf").c_str(), cpg.c_str());
	if (!h || !d)
	{
		if (h)
			SHPClose(h);
		if (d)
			DBFClose(d);
		return E_FAIL;
	}
	std::vector<std::string> names;
	for (auto& f : fields->list)
	{
		std::string n = Encode(f->name, 1252).substr(0, 10);
		if (n.empty())
			n = "FIELD";
		for (int k = 1; std::find(names.begin(), names.end(), n) != names.end(); k++)
		{
			std::string suffix = std::to_string(k);
			n = n.substr(0, 10 - suffix.size()) + suffix;
		}
		names.push_back(n);
		Column c = ColumnOf(f.get());
		DBFAddNativeFieldType(d, n.c_str(), c.type, c.width, c.decimals);
	}
	for (size_t i = 0; i < records.size(); i++)
		WriteRow(h, d, this, i, shpType);
	SHPClose(h);
	DBFClose(d);
	if (sr && g_srToPrj)
	{
		sr->AddRef(); // the C# wrapper made for it releases it
		g_srToPrj(sr.get(), Path(".prj").c_str());
	}
	else if (!sr)
		unlink(Path(".prj").c_str());
	HRESULT hr = WriteSchema();
	written = OnDisk();
	return hr;
}

HRESULT FeatureClass::WriteRecord(size_t index)
{
	if (inTransaction)
		return S_OK;
	if (!(OnDisk() == written) || fields->list.size() == 0)
		return WriteAll();
	std::string base = JoinPath(folder, name);
	SHPHandle h = SHPOpen(base.c_str(), "r+b");
	DBFHandle d = h ? DBFOpen((base + ".dbf").c_str(), "r+b") : nullptr;
	if (!h || !d || DBFGetFieldCount(d) != (int)fields->list.size())
	{
		if (h)
			SHPClose(h);
		if (d)
			DBFClose(d);
		return WriteAll();
	}
	SyncValues();
	WriteRow(h, d, this, index, ShpType(geometryType, hasZ));
	SHPClose(h);
	DBFClose(d);
	HRESULT hr = WriteSchema();
	written = OnDisk();
	return hr;
}

HRESULT FeatureClass::Create(Fields* f, GeometryDefinition* def)
{
	fields = Ref<Fields>::Adopt(f ? (Fields*)f->Clone() : new Fields());
	if (!fields)
		return E_FAIL;
	if (def)
	{
		geometryType = def->geometryType;
		hasZ = def->hasZ;
		sr = def->sr;
	}
	return WriteAll();
}

HRESULT FeatureClass::Read()
{
	std::string base = JoinPath(folder, name);
	SHPHandle h = SHPOpen(base.c_str(), "rb");
	if (!h)
		return E_FAIL;
	DBFHandle d = DBFOpen((base + ".dbf").c_str(), "rb");
	if (!d)
	{
		SHPClose(h);
		return E_FAIL;
	}
	int n = 0, type = 0;
	SHPGetInfo(h, &n, &type, nullptr, nullptr);
	switch (type)
	{
	case SHPT_POINT: case SHPT_POINTZ: case SHPT_POINTM: geometryType = geomPoint; break;
	case SHPT_MULTIPOINT: case SHPT_MULTIPOINTZ: case SHPT_MULTIPOINTM: geometryType = geomMultipoint; break;
	case SHPT_ARC: case SHPT_ARCZ: case SHPT_ARCM: geometryType = geomPolyline; break;
	default: geometryType = geomPolygon; break;
	}
	hasZ = type == SHPT_POINTZ || type == SHPT_MULTIPOINTZ || type == SHPT_ARCZ || type == SHPT_POLYGONZ;
	codePage = CodePageOf(d);

	// The field definitions kept beside the files, when they fit the .dbf.
	int columns = DBFGetFieldCount(d);
	Ref<Fields> schema;
	Ref<Object> schemaSr, schemaTrf;
	ustring schemaAlias;
	if (FILE* fp = fopen(Path(".shp.xml").c_str(), "rb"))
	{
		std::string text;
		char buf[65536];
		size_t got;
		while ((got = fread(buf, 1, sizeof buf, fp)) > 0)
			text.append(buf, got);
		fclose(fp);
		size_t at = text.find(c_schemaTag), end = text.find("</ZenoFields>");
		if (at != std::string::npos && end != std::string::npos && end > at)
		{
			at += strlen(c_schemaTag);
			Ref<Stream> s = Ref<Stream>::Adopt(new Stream());
			s->data = Unhex(text.substr(at, end - at));
			if (s->GetObjectAs(schema) == S_OK && schema && (int)schema->list.size() == columns)
			{
				s->GetString(schemaAlias);
				GetObjectSafe(*s, schemaSr);
				GetObjectSafe(*s, schemaTrf);
			}
			else
				schema = Ref<Fields>();
		}
	}
	if (!schema)
	{
		schema = Ref<Fields>::Adopt(new Fields());
		for (int c = 0; c < columns; c++)
		{
			char fname[XBASE_FLDNAME_LEN_READ + 1] = {0};
			int width = 0, decimals = 0;
			DBFFieldType t = DBFGetFieldInfo(d, c, fname, &width, &decimals);
			Ref<Field> f = Ref<Field>::Adopt(As<Field>(CreateObject("FieldClass")));
			f->name = Decode(fname, codePage);
			f->length = width;
			f->type = t == FTString ? ftString : t == FTDate ? ftDate : t == FTLogical ? ftShort
				: t == FTInteger ? (width <= 4 ? ftShort : width <= 9 ? ftInteger : ftDouble) : ftDouble;
			schema->list.push_back(f);
		}
	}
	fields = schema;
	alias = schemaAlias;
	sr = ReadPrj(Path(".prj"));
	if (!sr)
		sr = schemaSr;
	trf = schemaTrf;

	records.clear();
	records.resize(n);
	for (int i = 0; i < n; i++)
	{
		Record& r = records[i];
		r.deleted = i < DBFGetRecordCount(d) && DBFIsRecordDeleted(d, i);
		SHPObject* o = SHPReadObject(h, i);
		r.shape = FromShp(o, sr, trf);
		if (o)
			SHPDestroyObject(o);
		if (columns == 0 && !r.shape)
			r.deleted = true; // a .dbf without columns keeps no deletion marks: deleted shapes are null
		r.values.resize(columns);
		for (int c = 0; c < columns && i < DBFGetRecordCount(d); c++)
			r.values[c] = ReadValue(d, i, c, fields->list[c].get(), codePage);
	}
	SHPClose(h);
	DBFClose(d);
	written = OnDisk();
	return S_OK;
}

HRESULT FeatureClass::SetSpatialReference(Object* to)
{
	sr = Ref<Object>(to);
	for (Record& r : records)
		if (r.shape)
			SetReference(r.shape.get(), sr, trf);
	return inTransaction ? S_OK : WriteAll();
}

HRESULT FeatureClass::SetDatumTransformation(Object* to)
{
	trf = Ref<Object>(to);
	for (Record& r : records)
		if (r.shape)
			SetReference(r.shape.get(), sr, trf);
	return inTransaction ? S_OK : WriteSchema();
}

HRESULT FeatureClass::Project(Object* to, Object* toTrf)
{
	for (Record& r : records)
	{
		if (!r.shape || r.deleted)
			continue;
		HRESULT hr = IGeometry_Project(r.shape.get(), to, toTrf);
		if (hr != S_OK)
			return hr;
	}
	sr = Ref<Object>(to);
	trf = Ref<Object>(toTrf);
	return inTransaction ? S_OK : WriteAll();
}

HRESULT FeatureClass::Delete()
{
	for (const char* ext : {".shp", ".shx", ".dbf", ".prj", ".cpg", ".shp.xml"})
		unlink(Path(ext).c_str());
	records.clear();
	removed = true;
	std::lock_guard<std::mutex> g(s_registryLock);
	Registry().erase(Path(""));
	return S_OK;
}

Row* FeatureClass::NewRow(size_t index)
{
	Row* r = new Row();
	r->cls = Ref<FeatureClass>(this);
	r->id = (int64_t)index + 1;
	const Record& rec = records[index];
	r->values = rec.values;
	r->values.resize(fields->list.size());
	if (rec.shape)
		r->shape = Ref<Object>::Adopt(rec.shape->Copy());
	return r;
}

// The length, area or accuracy of a shape in the field's unit.
static double Measure(Geometry* g, const Field* f, int kind)
{
	double v = 0;
	if (!g)
		return 0;
	double a, fl, radPerUnit;
	bool geographic = g->sr && Spatial().geographic(g->sr.get(), &a, &fl, &radPerUnit);
	if (kind == autoShapeLength)
	{
		if (!geographic)
			v = CurveLength(g);
		else
			for (Curve* c : PartsOf(g))
			{
				size_t n = c->pts.size();
				for (size_t i = 0; i + 1 < n + (c->Closed() ? 1 : 0); i++)
				{
					Point* p = c->pts[i].get();
					Point* q = c->pts[(i + 1) % n].get();
					v += GeodesicDistance(a, fl, p->x * radPerUnit, p->y * radPerUnit, q->x * radPerUnit, q->y * radPerUnit);
				}
			}
	}
	else if (kind == autoShapeArea)
	{
		if (g->GeometryType() != geomPolygon && g->GeometryType() != geomRing && g->GeometryType() != geomEnvelope)
			return 0;
		if (!geographic)
			v = std::fabs(Area(g));
		else
			for (Curve* c : PartsOf(g))
			{
				std::vector<std::pair<double, double>> ll;
				double twice = 0;
				for (size_t i = 0; i < c->pts.size(); i++)
				{
					Point* p = c->pts[i].get();
					Point* q = c->pts[(i + 1) % c->pts.size()].get();
					ll.emplace_back(p->x * radPerUnit, p->y * radPerUnit);
					twice += p->x * q->y - q->x * p->y;
				}
				Ring* r = dynamic_cast<Ring*>(c);
				bool hole = r ? !r->outside : false;
				v += (hole ? -1 : 1) * GeodesicArea(a, fl, ll);
			}
		v = std::fabs(v);
	}
	else if (kind == autoAccuracy)
	{
		int k = f->accuracyType == 1 ? 2 : f->accuracyType == 3 ? 4 : 3; // 1D: height, 2D, 3D
		g->ForEachPoint([&](Point& p) { v = std::max(v, p.sd[k]); });
	}
	double factor = 1;
	if (f->unit && IScalarReference_get_ConversionFactor &&
		IScalarReference_get_ConversionFactor(f->unit.get(), &factor) == S_OK && factor > 0)
		v /= factor;
	return v;
}

HRESULT FeatureClass::SaveRow(Row* row)
{
	std::lock_guard<std::mutex> g(lock);
	if (removed)
		return E_FAIL;
	SyncValues();
	size_t n = fields->list.size();
	row->values.resize(n);
	bool isNew = row->id < 0;
	if (!isNew && (size_t)row->id > records.size())
		return E_FAIL;
	Record* old = isNew ? nullptr : &records[row->id - 1];
	// the shape in the class's spatial reference
	Ref<Geometry> shape;
	if (Geometry* gs = As<Geometry>(row->shape.get()))
	{
		shape = Ref<Geometry>::Adopt(gs->Copy());
		if (gs->sr && sr && !gs->sr->IsEqual(*sr))
		{
			HRESULT hr = IGeometry_Project(shape.get(), sr.get(), trf.get());
			if (hr != S_OK)
				return hr;
		}
		SetReference(shape.get(), sr, trf);
	}
	bool geometryChanged = isNew || !old->shape != !shape || (shape && !shape->IsEqual(*old->shape));
	bool attributesChanged = isNew;
	for (size_t i = 0; !attributesChanged && i < n; i++)
		attributesChanged = !(row->values[i] == old->values[i]);
	bool schemaChanged = false;
	for (size_t i = 0; i < n; i++)
	{
		const Field* f = fields->list[i].get();
		Value v;
		switch (f->autoType)
		{
		case autoShapeLength:
		case autoShapeArea:
		case autoAccuracy:
			if (geometryChanged)
			{
				v.vt = VT_R8, v.d = Measure(shape.get(), f, f->autoType);
				Coerce(v, f->type, row->values[i]);
			}
			break;
		case autoDate:
		{
			bool now = f->eventType == onCreated ? isNew && row->values[i].IsNull() : f->eventType == onGeometryChanged ? geometryChanged
				: f->eventType == onAttributesChanged ? attributesChanged : (geometryChanged || attributesChanged);
			if (now)
			{
				v.vt = VT_DATE, v.d = OleNow();
				Coerce(v, f->type, row->values[i]);
			}
			break;
		}
		case autoNumber:
			if (isNew)
			{
				v.vt = VT_I4, v.i = fields->list[i]->startValue++;
				Coerce(v, f->type, row->values[i]);
				schemaChanged = true;
			}
			break;
		default:
			break;
		}
	}
	size_t index;
	if (isNew)
	{
		index = records.size();
		records.emplace_back();
	}
	else
		index = row->id - 1;
	Record& rec = records[index];
	rec.shape = shape;
	rec.values = row->values;
	rec.deleted = false;
	row->id = (int64_t)index + 1;
	row->deleted = false;
	(void)schemaChanged;
	return WriteRecord(index);
}

HRESULT FeatureClass::DeleteRow(Row* row)
{
	std::lock_guard<std::mutex> g(lock);
	row->deleted = true;
	if (row->id < 0 || removed)
		return S_OK;
	Record& rec = records[row->id - 1];
	rec.deleted = true;
	rec.shape = Ref<Geometry>();
	for (auto& v : rec.values)
		v = Value();
	return WriteRecord(row->id - 1);
}

Ref<Geometry> FeatureClass::QueryGeometry(QueryFilter* f)
{
	Geometry* q = f ? As<Geometry>(f->geometry.get()) : nullptr;
	if (!q)
		return Ref<Geometry>();
	Ref<Geometry> copy = Ref<Geometry>::Adopt(q->Copy());
	if (q->sr && sr && !q->sr->IsEqual(*sr) && IGeometry_Project(copy.get(), sr.get(), trf.get()) != S_OK)
		return Ref<Geometry>(q);
	return copy;
}

bool FeatureClass::Matches(size_t index, QueryFilter* f, Geometry* query)
{
	const Record& r = records[index];
	if (r.deleted)
		return false;
	if (!query)
		return true;
	if (!r.shape)
		return false;
	Box a = r.shape->Bounds(), b = query->Bounds();
	bool boxes = !(a.x1 < b.x0 || b.x1 < a.x0 || a.y1 < b.y0 || b.y1 < a.y0);
	int rel = f ? f->relation : 0;
	if (rel == 0 || rel == 2 || rel == 3)
		return boxes;
	if (!boxes)
		return false;
	BOOL res = 0;
	void* s = r.shape.get();
	void* o = query;
	HRESULT hr = E_FAIL;
	switch (rel)
	{
	case 1: hr = IRelationalOperator_Disjoint(s, o, &res); res = !res; break;
	case 4: hr = IRelationalOperator_Touches(s, o, &res); break;
	case 5: hr = IRelationalOperator_Overlaps(s, o, &res); break;
	case 6: hr = IRelationalOperator_Crosses(s, o, &res); break;
	case 7: hr = IRelationalOperator_Within(s, o, &res); break;
	case 8: hr = IRelationalOperator_Contains(s, o, &res); break;
	}
	return hr == S_OK ? res != 0 : boxes;
}

// ---- factories and workspaces

class ShapefileWorkspaceFactory : public Object
{
public:
	OBJECT_CLASS("ShapefileWorkspaceFactoryClass", "IWorkspaceFactory IShapefileWorkspaceFactory")
};
COCLASS(ShapefileWorkspaceFactoryClass, ShapefileWorkspaceFactory)

// The opened feature class of folder/name (one object per files, reread when they changed on disk).
static HRESULT OpenClass(const ustring& folder, const ustring& name, Ref<FeatureClass>& out)
{
	ustring n = BaseName(name), dir = Canonical(folder);
	std::string key = JoinPath(dir, n);
	std::lock_guard<std::mutex> g(s_registryLock);
	auto it = Registry().find(key);
	if (it != Registry().end())
	{
		FeatureClass* fc = it->second.get();
		std::lock_guard<std::mutex> l(fc->lock);
		if (fc->inTransaction || fc->OnDisk() == fc->written)
		{
			out = it->second;
			return S_OK;
		}
		if (!FileExists(key + ".shp"))
			Registry().erase(it);
		else
		{
			HRESULT hr = fc->Read();
			if (hr == S_OK)
				out = it->second;
			return hr;
		}
	}
	Ref<FeatureClass> fc = Ref<FeatureClass>::Adopt(new FeatureClass());
	fc->folder = dir, fc->name = n;
	HRESULT hr = fc->Read();
	if (hr != S_OK)
		return hr;
	Registry()[key] = fc;
	out = fc;
	return S_OK;
}

EXPORT HRESULT IWorkspaceFactory_OpenWorkspace(void* ip, const char16_t* path, const char16_t* name, void** pp);

EXPORT HRESULT IWorkspaceFactory_CreateWorkspace(void* ip, const char16_t* path, const char16_t* name, void** pp)
{
	if (!As<ShapefileWorkspaceFactory>(ip))
		return E_NOTIMPL;
	std::string folder = JoinPath(FromBstr(path), FromBstr(name));
	mkdir(folder.c_str(), 0777);
	return IWorkspaceFactory_OpenWorkspace(ip, path, name, pp);
}

HRESULT OpenCadWorkspace(const ustring& folder, const ustring& file, void** pp); // cad.cpp

EXPORT HRESULT IWorkspaceFactory_OpenWorkspace(void* ip, const char16_t* path, const char16_t* name, void** pp)
{
	Object* factory = As<Object>(ip);
	if (!factory)
		return E_INVALIDARG;
	if (!As<ShapefileWorkspaceFactory>(ip))
		return OpenCadWorkspace(FromBstr(path), FromBstr(name), pp);
	std::string folder = JoinPath(FromBstr(path), FromBstr(name));
	struct stat st;
	if (stat(folder.c_str(), &st) != 0 || !S_ISDIR(st.st_mode))
		return E_FAIL;
	ShapefileWorkspace* w = new ShapefileWorkspace();
	w->folder = FromUtf8(folder);
	return OutNew(pp, w);
}

#define WKS(w) \
	ShapefileWorkspace* w = As<ShapefileWorkspace>(ip); \
	if (!w) \
		return E_INVALIDARG;

EXPORT HRESULT IFeatureWorkspace_OpenFeatureClass(void* ip, const char16_t* name, void** pp)
{
	WKS(w);
	Ref<FeatureClass> fc;
	HRESULT hr = OpenClass(w->folder, FromBstr(name), fc);
	if (hr != S_OK)
		return hr;
	return OutObject(pp, fc);
}

// The wrapper passes the fields third and the geometry definition fourth; either order is taken.
EXPORT HRESULT IFeatureWorkspace_CreateFeatureClass(void* ip, const char16_t* name, void* third, void* fourth, void** pp)
{
	WKS(w);
	GeometryDefinition* def = As<GeometryDefinition>(third);
	Fields* f = As<Fields>(fourth);
	if (!def && !f)
		def = As<GeometryDefinition>(fourth), f = As<Fields>(third);
	ustring n = BaseName(FromBstr(name)), dir = Canonical(w->folder);
	std::string key = JoinPath(dir, n);
	if (n.empty() || FileExists(key + ".shp"))
		return E_FAIL;
	Ref<FeatureClass> fc = Ref<FeatureClass>::Adopt(new FeatureClass());
	fc->folder = dir, fc->name = n;
	HRESULT hr = fc->Create(f, def);
	if (hr != S_OK)
		return hr;
	{
		std::lock_guard<std::mutex> g(s_registryLock);
		Registry()[key] = fc;
	}
	return OutObject(pp, fc);
}

bool CadWorkspaceName(void* ip, ustring& name); // cad.cpp

EXPORT HRESULT IWorkspace_get_Name(void* ip, BSTR* v)
{
	ustring cad;
	if (CadWorkspaceName(ip, cad))
		return OutBstr(v, cad);
	WKS(w);
	return OutBstr(v, w->folder);
}

bool CadDatasets(void* ip, void** pp, HRESULT& hr); // cad.cpp

EXPORT HRESULT IWorkspace_get_Datasets(void* ip, void** pp)
{
	HRESULT hr;
	if (CadDatasets(ip, pp, hr))
		return hr;
	WKS(w);
	Cursor* c = new Cursor("IEnumDataset");
	Ref<Cursor> keep = Ref<Cursor>::Adopt(c);
	if (DIR* d = opendir(ToUtf8(w->folder).c_str()))
	{
		std::vector<std::string> names;
		while (dirent* e = readdir(d))
		{
			std::string n = e->d_name;
			if (n.size() > 4 && strcasecmp(n.c_str() + n.size() - 4, ".shp") == 0)
				names.push_back(n);
		}
		closedir(d);
		std::sort(names.begin(), names.end());
		for (auto& n : names)
		{
			Ref<FeatureClass> fc;
			if (OpenClass(w->folder, FromUtf8(n), fc) == S_OK)
				c->items.push_back(Ref<Object>(fc.get()));
		}
	}
	return OutObject(pp, c);
}

EXPORT HRESULT IEnumDataset_Next(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT IEnumDataset_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

static bool ValidTableName(const ustring& n)
{
	if (n.empty() || n.size() > 128 || n[0] == u'.' || n[0] == u' ')
		return false;
	for (char16_t c : n)
		if (c < 32 || ustring(u"/\\:*?\"<>|").find(c) != ustring::npos)
			return false;
	return true;
}

static bool ValidFieldName(const ustring& n)
{
	if (n.empty() || n.size() > 10 || !((n[0] >= u'A' && n[0] <= u'Z') || (n[0] >= u'a' && n[0] <= u'z')))
		return false;
	for (char16_t c : n)
		if (!(c == u'_' || (c >= u'0' && c <= u'9') || (c >= u'A' && c <= u'Z') || (c >= u'a' && c <= u'z')))
			return false;
	return true;
}

EXPORT HRESULT IWorkspaceValidator_IsTableNameValid(void* ip, const char16_t* name, BOOL* v)
{
	WKS(w);
	return OutValue(v, (BOOL)ValidTableName(FromBstr(name)));
}

EXPORT HRESULT IWorkspaceValidator_IsFieldNameValid(void* ip, const char16_t* name, BOOL* v)
{
	WKS(w);
	return OutValue(v, (BOOL)ValidFieldName(FromBstr(name)));
}

// A valid name for a new class: invalid characters replaced, a number added until no files of the
// name exist.
EXPORT HRESULT IWorkspaceValidator_GenerateTableName(void* ip, const char16_t* name, BSTR* v)
{
	WKS(w);
	ustring n = BaseName(FromBstr(name));
	for (auto& c : n)
		if (c < 32 || ustring(u"/\\:*?\"<>|").find(c) != ustring::npos)
			c = u'_';
	while (!n.empty() && (n[0] == u'.' || n[0] == u' '))
		n.erase(0, 1);
	if (n.empty())
		n = u"Table";
	if (n.size() > 120)
		n.resize(120);
	ustring candidate = n;
	for (int k = 1; FileExists(JoinPath(w->folder, candidate) + ".shp"); k++)
		candidate = n + FromUtf8(std::to_string(k));
	return OutBstr(v, candidate);
}

EXPORT HRESULT IWorkspaceValidator_GenerateFieldName(void* ip, const char16_t* name, BSTR* v)
{
	WKS(w);
	ustring n = FromBstr(name);
	for (auto& c : n)
		if (!(c == u'_' || (c >= u'0' && c <= u'9') || (c >= u'A' && c <= u'Z') || (c >= u'a' && c <= u'z')))
			c = u'_';
	if (n.empty() || !((n[0] >= u'A' && n[0] <= u'Z') || (n[0] >= u'a' && n[0] <= u'z')))
		n = u"F" + n;
	if (n.size() > 10)
		n.resize(10);
	return OutBstr(v, n);
}

// ---- datasets (feature classes, CAD workspaces and datasets)

#define DS(d) \
	Dataset* d = As<Dataset>(ip); \
	if (!d) \
		return E_INVALIDARG;

EXPORT HRESULT IDataset_get_Name(void* ip, BSTR* v) { DS(d); return OutBstr(v, d->Name()); }
EXPORT HRESULT IDataset_get_AliasName(void* ip, BSTR* v) { DS(d); return OutBstr(v, d->alias.empty() ? d->Name() : d->alias); }

EXPORT HRESULT IDataset_put_AliasName(void* ip, const char16_t* v)
{
	DS(d);
	d->alias = FromBstr(v);
	FeatureClass* fc = dynamic_cast<FeatureClass*>(d);
	return fc && !fc->inTransaction ? fc->WriteSchema() : S_OK;
}

EXPORT HRESULT IDataset_get_Workspace(void* ip, void** pp)
{
	DS(d);
	return OutNew(pp, d->Workspace());
}

EXPORT HRESULT IDataset_Open(void* ip) { DS(d); return S_OK; }

EXPORT HRESULT IDataset_Close(void* ip)
{
	DS(d);
	FeatureClass* fc = dynamic_cast<FeatureClass*>(d);
	if (fc && !fc->removed && !fc->inTransaction)
	{
		std::lock_guard<std::mutex> g(fc->lock);
		return fc->WriteSchema();
	}
	return S_OK;
}

EXPORT HRESULT IDataset_Delete(void* ip) { DS(d); return d->Delete(); }
EXPORT HRESULT IDataset_Rename(void* ip, const char16_t* name) { return E_NOTIMPL; }

EXPORT HRESULT IGeoDataset_get_Extent(void* ip, void** pp)
{
	DS(d);
	Envelope* e = As<Envelope>(CreateObject("EnvelopeClass"));
	if (!e)
		return E_FAIL;
	e->box = d->Extent();
	e->sr = d->sr, e->trf = d->trf;
	return OutNew(pp, e);
}

EXPORT HRESULT IGeoDataset_get_SpatialReference(void* ip, void** pp) { DS(d); return OutObject(pp, d->sr); }
EXPORT HRESULT IGeoDataset_get_DatumTransformation(void* ip, void** pp) { DS(d); return OutObject(pp, d->trf); }

EXPORT HRESULT IGeoDataset_Project(void* ip, void* sr, void* trf)
{
	DS(d);
	FeatureClass* fc = dynamic_cast<FeatureClass*>(d);
	if (fc)
	{
		std::lock_guard<std::mutex> g(fc->lock);
		return d->Project(As<Object>(sr), As<Object>(trf));
	}
	return d->Project(As<Object>(sr), As<Object>(trf));
}

EXPORT HRESULT IGeoDatasetEdit_putref_SpatialReference(void* ip, void* sr)
{
	DS(d);
	if (FeatureClass* fc = dynamic_cast<FeatureClass*>(d))
	{
		std::lock_guard<std::mutex> g(fc->lock);
		return d->SetSpatialReference(As<Object>(sr));
	}
	return d->SetSpatialReference(As<Object>(sr));
}

EXPORT HRESULT IGeoDatasetEdit_putref_DatumTransformation(void* ip, void* trf)
{
	DS(d);
	if (FeatureClass* fc = dynamic_cast<FeatureClass*>(d))
	{
		std::lock_guard<std::mutex> g(fc->lock);
		return d->SetDatumTransformation(As<Object>(trf));
	}
	return d->SetDatumTransformation(As<Object>(trf));
}

// A field or domain changed in place: the classes holding it keep its definition on disk.
HRESULT SchemaEdited(const Object* o)
{
	std::vector<Ref<FeatureClass>> classes;
	{
		std::lock_guard<std::mutex> g(s_registryLock);
		for (auto& e : Registry())
			classes.push_back(e.second);
	}
	for (auto& fc : classes)
	{
		std::lock_guard<std::mutex> g(fc->lock);
		for (auto& f : fc->fields->list)
		{
			if ((f.get() == o || f->domain.get() == o) && !fc->inTransaction && !fc->removed)
			{
				fc->WriteSchema();
				break;
			}
		}
	}
	return S_OK;
}

// ---- feature classes, tables, transactions

#define FC(fc) \
	FeatureClass* fc = As<FeatureClass>(ip); \
	if (!fc) \
		return E_INVALIDARG;

EXPORT HRESULT IObjectClass_get_HasObjId(void* ip, BOOL* v) { FC(fc); return OutValue(v, (BOOL)1); }
EXPORT HRESULT IFeatureClass_IsZRequired(void* ip, BOOL* v) { FC(fc); return OutValue(v, (BOOL)fc->hasZ); }
EXPORT HRESULT IShapefileClass_get_CodePage(void* ip, int32_t* v) { FC(fc); return OutValue(v, fc->codePage); }

EXPORT HRESULT IShapefileClass_put_CodePage(void* ip, int32_t v)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	fc->codePage = v;
	return fc->inTransaction ? S_OK : fc->WriteAll();
}

HRESULT CadShapeType(void* ip, int32_t* v); // cad.cpp

EXPORT HRESULT IFeatureClass_get_ShapeType(void* ip, int32_t* v)
{
	FeatureClass* fc = As<FeatureClass>(ip);
	return fc ? OutValue(v, (int32_t)fc->geometryType) : CadShapeType(ip, v);
}

EXPORT HRESULT IFeatureClass_CreateFeature(void* ip, void** pp)
{
	FC(fc);
	Row* r = new Row();
	r->cls = Ref<FeatureClass>(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	for (auto& f : fc->fields->list)
		r->values.push_back(f->defaultValue.IsNull() ? Value() : [&] { Value v; Coerce(f->defaultValue, f->type, v); return v; }());
	return OutNew(pp, r);
}

EXPORT HRESULT IFeatureClass_GetFeature(void* ip, int64_t id, void** pp)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	if (id < 1 || (size_t)id > fc->records.size() || fc->records[id - 1].deleted)
		return E_INVALIDARG;
	return OutNew(pp, fc->NewRow(id - 1));
}

static HRESULT SearchRows(FeatureClass* fc, void* filter, Cursor* out)
{
	QueryFilter* f = As<QueryFilter>(filter);
	std::lock_guard<std::mutex> g(fc->lock);
	fc->SyncValues();
	Ref<Geometry> query = fc->QueryGeometry(f);
	for (size_t i = 0; i < fc->records.size(); i++)
		if (fc->Matches(i, f, query.get()))
			out->items.push_back(Ref<Object>::Adopt(fc->NewRow(i)));
	return S_OK;
}

EXPORT HRESULT IFeatureClass_Search(void* ip, void* filter, BOOL recycling, void** pp)
{
	FC(fc);
	Cursor* c = new Cursor("IObjectCursor IFeatureCursor");
	Ref<Cursor> keep = Ref<Cursor>::Adopt(c);
	HRESULT hr = SearchRows(fc, filter, c);
	return hr == S_OK ? OutObject(pp, c) : hr;
}

EXPORT HRESULT IFeatureClass_GetNumberOfFeatures(void* ip, void* filter, int32_t* v)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	QueryFilter* f = As<QueryFilter>(filter);
	Ref<Geometry> query = fc->QueryGeometry(f);
	int32_t n = 0;
	for (size_t i = 0; i < fc->records.size(); i++)
		n += fc->Matches(i, f, query.get());
	return OutValue(v, n);
}

EXPORT HRESULT ITable_get_Fields(void* ip, void** pp) { FC(fc); return OutObject(pp, fc->fields); }

EXPORT HRESULT ITable_FindField(void* ip, const char16_t* name, void** pp)
{
	FC(fc);
	int i = fc->fields->Find(FromBstr(name), false);
	return OutObject(pp, i < 0 ? nullptr : fc->fields->list[i].get());
}

EXPORT HRESULT ITable_AddField(void* ip, void* field)
{
	FC(fc);
	Field* f = As<Field>(field);
	if (!f)
		return E_INVALIDARG;
	std::lock_guard<std::mutex> g(fc->lock);
	fc->SyncValues();
	fc->fields->list.push_back(Ref<Field>(f));
	fc->SyncValues();
	return fc->inTransaction ? S_OK : fc->WriteAll();
}

EXPORT HRESULT ITable_RemoveField(void* ip, void* field)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	fc->SyncValues();
	auto& l = fc->fields->list;
	for (size_t i = 0; i < l.size(); i++)
	{
		if (l[i].get() == As<Field>(field))
		{
			l.erase(l.begin() + i);
			for (Record& r : fc->records)
				r.values.erase(r.values.begin() + i);
			return fc->inTransaction ? S_OK : fc->WriteAll();
		}
	}
	return E_INVALIDARG;
}

EXPORT HRESULT ITable_UpdateField(void* ip, int32_t index, void* field)
{
	FC(fc);
	Field* f = As<Field>(field);
	std::lock_guard<std::mutex> g(fc->lock);
	fc->SyncValues();
	if (!f || index < 0 || (size_t)index >= fc->fields->list.size())
		return E_INVALIDARG;
	fc->fields->list[index] = Ref<Field>(f);
	for (Record& r : fc->records)
	{
		Value v;
		r.values[index] = Coerce(r.values[index], f->type, v) ? v : Value();
	}
	return fc->inTransaction ? S_OK : fc->WriteAll();
}

EXPORT HRESULT ITable_MoveField(void* ip, const char16_t* name, int32_t target)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	fc->SyncValues();
	auto& l = fc->fields->list;
	int from = fc->fields->Find(FromBstr(name), false);
	if (from < 0 || target < 0 || (size_t)target >= l.size())
		return E_INVALIDARG;
	auto move = [&](auto& v) {
		auto x = v[from];
		v.erase(v.begin() + from);
		v.insert(v.begin() + target, x);
	};
	move(l);
	for (Record& r : fc->records)
		move(r.values);
	return fc->inTransaction ? S_OK : fc->WriteAll();
}

EXPORT HRESULT ITransaction_Start(void* ip)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	if (fc->inTransaction)
		return E_FAIL;
	fc->snapshot = fc->records;
	for (Record& r : fc->snapshot)
		if (r.shape)
			r.shape = Ref<Geometry>::Adopt(r.shape->Copy());
	fc->snapshotFields = Ref<Fields>::Adopt((Fields*)fc->fields->Clone());
	fc->snapshotSr = fc->sr, fc->snapshotTrf = fc->trf;
	fc->inTransaction = true;
	return S_OK;
}

EXPORT HRESULT ITransaction_Commit(void* ip)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	if (!fc->inTransaction)
		return E_FAIL;
	fc->inTransaction = false;
	fc->snapshot.clear();
	fc->snapshotFields = Ref<Fields>();
	return fc->removed ? S_OK : fc->WriteAll();
}

EXPORT HRESULT ITransaction_Abort(void* ip)
{
	FC(fc);
	std::lock_guard<std::mutex> g(fc->lock);
	if (!fc->inTransaction)
		return E_FAIL;
	fc->records = fc->snapshot;
	if (fc->snapshotFields)
		fc->fields = fc->snapshotFields;
	fc->sr = fc->snapshotSr, fc->trf = fc->snapshotTrf;
	fc->snapshot.clear();
	fc->snapshotFields = Ref<Fields>();
	fc->inTransaction = false;
	return S_OK;
}

EXPORT HRESULT ITransaction_IsInTransaction(void* ip, BOOL* v) { FC(fc); return OutValue(v, (BOOL)fc->inTransaction); }

// ---- rows

#define ROW(r) \
	Row* r = As<Row>(ip); \
	if (!r) \
		return E_INVALIDARG;

EXPORT HRESULT IRow_get_ObjId(void* ip, int64_t* v) { ROW(r); return OutValue(v, r->id); }
EXPORT HRESULT IRow_get_Table(void* ip, void** pp) { ROW(r); return OutObject(pp, r->cls); }
EXPORT HRESULT IObject_get_ObjectClass(void* ip, void** pp);
EXPORT HRESULT IRow_IsNew(void* ip, BOOL* v) { ROW(r); return OutValue(v, (BOOL)(r->id < 0)); }
EXPORT HRESULT IRow_IsDeleted(void* ip, BOOL* v) { ROW(r); return OutValue(v, (BOOL)r->deleted); }
EXPORT HRESULT IRow_Save(void* ip) { ROW(r); return r->cls ? r->cls->SaveRow(r) : E_NOTIMPL; }
EXPORT HRESULT IRow_Delete(void* ip) { ROW(r); return r->cls ? r->cls->DeleteRow(r) : E_NOTIMPL; }

EXPORT HRESULT IRow_SetValue(void* ip, int32_t index, const VARIANT* v)
{
	ROW(r);
	if (!r->cls)
		return E_INVALIDARG;
	std::lock_guard<std::mutex> g(r->cls->lock);
	auto& l = r->cls->fields->list;
	if (index < 0 || (size_t)index >= l.size())
		return E_INVALIDARG;
	Value val;
	if (!Coerce(ReadVariant(v), l[index]->type, val))
		return E_INVALIDARG;
	r->values.resize(l.size());
	r->values[index] = val;
	return S_OK;
}

EXPORT HRESULT IRow_GetValue(void* ip, int32_t index, VARIANT* v)
{
	ROW(r);
	if (!r->cls)
		return E_INVALIDARG;
	std::lock_guard<std::mutex> g(r->cls->lock);
	if (index < 0 || (size_t)index >= r->cls->fields->list.size())
		return E_INVALIDARG;
	r->values.resize(r->cls->fields->list.size());
	WriteVariant(v, r->values[index]);
	return S_OK;
}

EXPORT HRESULT IRow_Copy(void* ip, void* target)
{
	ROW(r);
	Row* t = As<Row>(target);
	if (!t)
		return E_INVALIDARG;
	t->values = r->values;
	Geometry* g = As<Geometry>(r->shape.get());
	t->shape = g ? Ref<Object>::Adopt(g->Copy()) : Ref<Object>();
	return S_OK;
}

EXPORT HRESULT IFeatureObject_get_Shape(void* ip, void** pp) { ROW(r); return OutObject(pp, r->shape); }
EXPORT HRESULT IFeatureObject_putref_Shape(void* ip, void* shape) { ROW(r); r->shape = Ref<Object>(As<Object>(shape)); return S_OK; }

EXPORT HRESULT IFeatureCursor_NextFeature(void* ip, void** pp)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Next(pp) : E_INVALIDARG;
}

EXPORT HRESULT IFeatureCursor_Reset(void* ip)
{
	Cursor* c = As<Cursor>(ip);
	return c ? c->Reset() : E_INVALIDARG;
}

EXPORT HRESULT IObjectCursor_Next(void* ip, void** pp) { return IFeatureCursor_NextFeature(ip, pp); }
EXPORT HRESULT IObjectCursor_Reset(void* ip) { return IFeatureCursor_Reset(ip); }
