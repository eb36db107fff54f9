// Stands in for the SpatialReferences library's coordinate maths: datums and ellipsoids by EPSG code,
// map projections, geocentric datum shifts (Bursa-Wolf, Molodensky-Badekas), grid and geoid models,
// and the projecting of points between spatial references that Geometry and DataSources call
// (installed through SetSpatialApi). PROJ (Debian libproj-dev) does the projections and reads grids.
#include "sr.h"
#include "spatial.h"
#include <algorithm>
#include <cmath>
#include <cstdio>
#include <memory>
#include <proj.h>
#include <sqlite3.h>

namespace
{
const double D2R = M_PI / 180, SEC2R = M_PI / 648000;

std::recursive_mutex& ProjLock()
{
	static std::recursive_mutex m;
	return m;
}
PJ_CONTEXT* Ctx()
{
	static PJ_CONTEXT* ctx = [] {
		PJ_CONTEXT* c = proj_context_create();
		proj_log_level(c, PJ_LOG_NONE);
		return c;
	}();
	return ctx;
}

// Operations by their PROJ string, kept (a failed one as null).
PJ* Operation(const std::string& def)
{
	static std::map<std::string, PJ*> cache;
	auto it = cache.find(def);
	if (it != cache.end())
		return it->second;
	PJ* p = proj_create(Ctx(), def.c_str());
	return cache[def] = p;
}

// A grid operation on a file: the file's folder is the only place PROJ looks.
PJ* GridOperation(const char* op, const std::string& path, const char* extra)
{
	static std::map<std::string, PJ*> cache;
	std::string key = std::string(op) + "|" + path + "|" + extra;
	auto it = cache.find(key);
	if (it != cache.end())
		return it->second;
	PJ* p = nullptr;
	size_t s = path.find_last_of('/');
	std::string dir = s == std::string::npos ? "." : path.substr(0, s), file = path.substr(s + 1);
	if (file.find(' ') == std::string::npos)
	{
		PJ_CONTEXT* c = proj_context_create();
		proj_log_level(c, PJ_LOG_NONE);
		const char* paths[] = {dir.c_str()};
		proj_context_set_search_paths(c, 1, paths);
		std::string def = std::string("+proj=") + op + " +grids=" + file + extra;
		p = proj_create(c, def.c_str());
	}
	return cache[key] = p;
}

void ToEcef(const Ellipsoid& e, double lon, double lat, double h, double* x)
{
	double e2 = e.f * (2 - e.f), s = sin(lat), n = e.a / sqrt(1 - e2 * s * s);
	x[0] = (n + h) * cos(lat) * cos(lon);
	x[1] = (n + h) * cos(lat) * sin(lon);
	x[2] = (n * (1 - e2) + h) * s;
}
void FromEcef(const Ellipsoid& e, const double* x, double& lon, double& lat, double& h)
{
	double e2 = e.f * (2 - e.f), p = hypot(x[0], x[1]);
	lon = atan2(x[1], x[0]);
	lat = atan2(x[2], p * (1 - e2));
	for (int i = 0; i < 10; i++)
	{
		double s = sin(lat), n = e.a / sqrt(1 - e2 * s * s);
		h = fabs(cos(lat)) > 1e-12 ? p / cos(lat) - n : fabs(x[2]) - n * (1 - e2);
		lat = atan2(x[2], p * (1 - e2 * n / (n + h)));
	}
	double s = sin(lat), n = e.a / sqrt(1 - e2 * s * s);
	h = fabs(cos(lat)) > 1e-12 ? p / cos(lat) - n : fabs(x[2]) - n * (1 - e2);
}

// The datum's ESRI name in PROJ's database (alias_name, source ESRI) as a .prj's datum reads:
// without "D_" and with spaces; empty where PROJ has none.
std::string EsriDatumName(const std::string& code)
{
	static sqlite3* db = [] {
		sqlite3* h = nullptr;
		const char* path = proj_context_get_database_path(Ctx());
		if (path)
			sqlite3_open_v2(path, &h, SQLITE_OPEN_READONLY, nullptr);
		return h;
	}();
	std::string name;
	sqlite3_stmt* s = nullptr;
	if (db && sqlite3_prepare_v2(db, "select alt_name from alias_name where table_name = 'geodetic_datum' and auth_name = 'EPSG' and code = ? and source = 'ESRI'", -1, &s, nullptr) == SQLITE_OK)
	{
		sqlite3_bind_text(s, 1, code.c_str(), -1, SQLITE_TRANSIENT);
		if (sqlite3_step(s) == SQLITE_ROW)
			name = (const char*)sqlite3_column_text(s, 0);
	}
	sqlite3_finalize(s);
	if (name.compare(0, 2, "D_") == 0)
		name = name.substr(2);
	std::replace(name.begin(), name.end(), '_', ' ');
	return name;
}

struct DatumInfo
{
	std::string name, ellipsoidName;
	int ellipsoidCode;
	double a, f;
};
bool LookUpDatum(int code, DatumInfo& d)
{
	static std::map<int, DatumInfo> cache;
	static std::map<int, bool> missing;
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	auto it = cache.find(code);
	if (it != cache.end())
		return d = it->second, true;
	if (missing.count(code))
		return false;
	std::string id = std::to_string(code);
	PJ* datum = proj_create_from_database(Ctx(), "EPSG", id.c_str(), PJ_CATEGORY_DATUM, 0, nullptr);
	PJ* ell = datum ? proj_get_ellipsoid(Ctx(), datum) : nullptr;
	double a, b, invf;
	int computed;
	bool ok = ell && proj_ellipsoid_get_parameters(Ctx(), ell, &a, &b, &computed, &invf);
	// named as the catalogue names it: by its ESRI name, else as in EPSG's datum list (an ensemble's with "ensemble")
	std::string esri = ok ? EsriDatumName(id) : "";
	PJ* ensemble = ok ? proj_create_from_database(Ctx(), "EPSG", id.c_str(), PJ_CATEGORY_DATUM_ENSEMBLE, 0, nullptr) : nullptr;
	if (ok)
	{
		const char* ec = proj_get_id_code(ell, 0);
		d = {!esri.empty() ? esri : proj_get_name(ensemble ? ensemble : datum), proj_get_name(ell), ec ? atoi(ec) : 0, a, invf > 0 ? 1 / invf : 0};
		cache[code] = d;
	}
	else
		missing[code] = true;
	proj_destroy(ensemble);
	proj_destroy(ell);
	proj_destroy(datum);
	return ok;
}
}

Datum* DatumByCode(int code)
{
	DatumInfo i;
	if (code == 6326 && !LookUpDatum(code, i))
		i = {"WGS 1984", "WGS 84", 7030, 6378137, 1 / 298.257223563};
	else if (!LookUpDatum(code, i))
		return nullptr;
	Datum* d = new Datum();
	d->name = i.name;
	d->code = code;
	d->ellipsoid->name = i.ellipsoidName;
	d->ellipsoid->code = i.ellipsoidCode;
	d->ellipsoid->a = i.a;
	d->ellipsoid->f = i.f;
	return d;
}

Ellipsoid* EllipsoidByCode(int code)
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	std::string id = std::to_string(code);
	PJ* ell = proj_create_from_database(Ctx(), "EPSG", id.c_str(), PJ_CATEGORY_ELLIPSOID, 0, nullptr);
	double a, b, invf;
	int computed;
	Ellipsoid* e = nullptr;
	if (ell && proj_ellipsoid_get_parameters(Ctx(), ell, &a, &b, &computed, &invf))
	{
		e = new Ellipsoid();
		e->name = proj_get_name(ell);
		e->code = code;
		e->a = a;
		e->f = invf > 0 ? 1 / invf : 0;
	}
	proj_destroy(ell);
	return e;
}

bool RunProj(const std::string& def, bool inverse, double* x, double* y, double* z, size_t n)
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	PJ* p = Operation(def);
	if (!p)
		return false;
	for (size_t i = 0; i < n; i++)
	{
		PJ_COORD c = proj_coord(x[i], y[i], z ? z[i] : 0, 0);
		c = proj_trans(p, inverse ? PJ_INV : PJ_FWD, c);
		if (!std::isfinite(c.v[0]) || !std::isfinite(c.v[1]) || c.v[0] == HUGE_VAL)
			return false;
		x[i] = c.v[0], y[i] = c.v[1];
		if (z)
			z[i] = c.v[2];
	}
	return true;
}

namespace
{
// A geoid grid in the GTX layout (the .gem models here): big-endian doubles south latitude, west
// longitude, latitude and longitude steps (degrees), int32 rows and columns, then rows x columns
// float32 separations in metres, south to north, west to east; -88.8888 marks no value.
struct GtxGrid
{
	double lat0, lon0, dlat, dlon;
	int rows = 0, cols = 0;
	std::vector<float> v;
	bool Read(const std::string& path)
	{
		FILE* f = fopen(path.c_str(), "rb");
		if (!f)
			return false;
		unsigned char h[40];
		bool ok = fread(h, 1, 40, f) == 40;
		auto be64 = [&](int o) { uint64_t x = 0; for (int i = 0; i < 8; i++) x = x << 8 | h[o + i]; double d; memcpy(&d, &x, 8); return d; };
		auto be32 = [&](const unsigned char* b) { return (uint32_t)b[0] << 24 | (uint32_t)b[1] << 16 | (uint32_t)b[2] << 8 | b[3]; };
		if (ok)
		{
			lat0 = be64(0), lon0 = be64(8), dlat = be64(16), dlon = be64(24), rows = (int)be32(h + 32), cols = (int)be32(h + 36);
			fseek(f, 0, SEEK_END);
			long size = ftell(f);
			ok = rows > 1 && cols > 1 && dlat > 0 && dlon > 0 && size == 40 + 4L * rows * cols;
		}
		if (ok)
		{
			std::vector<unsigned char> raw(4L * rows * cols);
			fseek(f, 40, SEEK_SET);
			ok = fread(raw.data(), 1, raw.size(), f) == raw.size();
			v.resize((size_t)rows * cols);
			for (size_t i = 0; ok && i < v.size(); i++)
			{
				uint32_t x = be32(&raw[4 * i]);
				memcpy(&v[i], &x, 4);
			}
		}
		fclose(f);
		return ok;
	}
	bool At(double lon, double lat, double* n) const
	{
		double x = fmod(lon - lon0, 360.0), y = (lat - lat0) / dlat;
		if (x < 0)
			x += 360;
		x /= dlon;
		if (y < 0 || y > rows - 1 || x > cols - 1 + 1e-9)
			return false;
		int i = std::min((int)y, rows - 2), j = std::min((int)x, cols - 2);
		double fy = y - i, fx = x - j, c[4] = {v[i * cols + j], v[i * cols + j + 1], v[(i + 1) * cols + j], v[(i + 1) * cols + j + 1]};
		for (double d : c)
			if (d < -88.88 && d > -88.89)
				return false;
		*n = (c[0] * (1 - fx) + c[1] * fx) * (1 - fy) + (c[2] * (1 - fx) + c[3] * fx) * fy;
		return true;
	}
};

const GtxGrid* GeoidGrid(const std::string& path)
{
	static std::map<std::string, std::unique_ptr<GtxGrid>> cache;
	auto it = cache.find(path);
	if (it != cache.end())
		return it->second.get();
	std::unique_ptr<GtxGrid> g(new GtxGrid());
	if (!g->Read(path))
		g.reset();
	return (cache[path] = std::move(g)).get();
}
}

bool GeoidModel::Separation(double lonDeg, double latDeg, double* n) const
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	if (!Exists())
		return false;
	if (const GtxGrid* grid = GeoidGrid(dataset))
		return grid->At(lonDeg, latDeg, n);
	PJ* p = GridOperation("vgridshift", dataset, " +multiplier=1");
	if (!p)
		return false;
	PJ_COORD c = proj_trans(p, PJ_FWD, proj_coord(lonDeg * D2R, latDeg * D2R, 0, 0));
	if (!std::isfinite(c.v[2]) || c.v[2] == HUGE_VAL)
		return false;
	*n = c.v[2];
	return true;
}

bool GeoidModel::Readable() const
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	return Exists() && (GeoidGrid(dataset) || GridOperation("vgridshift", dataset, " +multiplier=1"));
}

bool GridModel::Readable() const
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	return Exists() && GridOperation("hgridshift", dataset, "");
}

bool GridModel::Shift(bool forward, double* lonDeg, double* latDeg, size_t n, size_t stride) const
{
	std::lock_guard<std::recursive_mutex> g(ProjLock());
	PJ* p = Exists() ? GridOperation("hgridshift", dataset, "") : nullptr;
	if (!p)
		return false;
	for (size_t i = 0; i < n; i++)
	{
		PJ_COORD c = proj_trans(p, forward ? PJ_FWD : PJ_INV, proj_coord(lonDeg[i * stride] * D2R, latDeg[i * stride] * D2R, 0, 0));
		if (!std::isfinite(c.v[0]) || c.v[0] == HUGE_VAL)
			return false;
		lonDeg[i * stride] = c.v[0] / D2R, latDeg[i * stride] = c.v[1] / D2R;
	}
	return true;
}

std::string Projection::ProjString(const Ellipsoid& e) const
{
	char b[512];
	std::string s;
	auto num = [](double v) { char t[40]; snprintf(t, sizeof t, "%.15g", v); return std::string(t); };
	std::string org = " +lat_0=" + num(lat0) + " +lon_0=" + num(cm), fo = " +x_0=" + num(fe) + " +y_0=" + num(fn);
	switch (kind)
	{
	case prjTransverseMercator:
	case prjUTM:
		s = "+proj=tmerc" + org + " +k_0=" + num(scale) + fo;
		break;
	case prjMercator:
		s = "+proj=merc +lon_0=" + num(cm) + (lat0 != 0 && scale == 1 ? " +lat_ts=" + num(lat0) : " +k_0=" + num(scale)) + fo;
		break;
	case prjCassiniSoldner:
		s = "+proj=cass" + org + fo;
		break;
	case prjLambert:
		s = lambertType == 2 ? "+proj=lcc" + org + " +lat_1=" + num(p1) + " +lat_2=" + num(p2) + fo
							 : "+proj=lcc" + org + " +lat_1=" + num(lat0) + " +k_0=" + num(scale) + fo;
		break;
	case prjStereographic:
		s = (stereoType == 2 ? "+proj=sterea" : "+proj=stere") + org + " +k_0=" + num(scale) + fo;
		break;
	case prjObliqueMercator:
	case prjRSO:
		s = "+proj=omerc +lat_0=" + num(lat0) + " +lonc=" + num(cm) + " +alpha=" + num(angle) + " +k_0=" + num(scale) + fo +
			(obliqueAxis ? "" : " +no_uoff");
		break;
	case prjPredefined:
		switch (predefined)
		{
		case 1: s = "+proj=somerc +lat_0=46.9524055555556 +lon_0=7.43958333333333 +k_0=1 +x_0=600000 +y_0=200000"; break;
		case 8: s = "+proj=somerc +lat_0=46.9524055555556 +lon_0=7.43958333333333 +k_0=1 +x_0=2600000 +y_0=1200000"; break;
		case 2: s = "+proj=nzmg +lat_0=-41 +lon_0=173 +x_0=2510000 +y_0=6023150"; break;
		case 3: s = "+proj=omerc +no_uoff +lat_0=4 +lonc=102.25 +alpha=323.0257905 +gamma=323.130102361111 +k_0=0.99984 +x_0=804670.24 +y_0=0"; break;
		case 4: s = "+proj=somerc +lat_0=47.1443937222222 +lon_0=19.0485717777778 +k_0=0.99993 +x_0=650000 +y_0=200000"; break;
		case 5: s = "+proj=cass +lat_0=52.4186482777778 +lon_0=13.6272036666667 +x_0=40000 +y_0=10000"; break;
		case 6: s = "+proj=sterea +lat_0=52.1561605555556 +lon_0=5.38763888888889 +k_0=0.9999079 +x_0=155000 +y_0=463000"; break;
		case 7: s = "+proj=tmerc +lat_0=0 +lon_0=27 +k_0=1 +x_0=3500000 +y_0=0"; break;
		case 13: s = "+proj=sterea +lat_0=46 +lon_0=25 +k_0=0.99975 +x_0=500000 +y_0=500000"; break;
		case 12:
		case 17: s = "+proj=krovak +axis=swu +lat_0=49.5 +lon_0=24.8333333333333 +alpha=30.2881397527778 +k_0=0.9999 +x_0=0 +y_0=0"; break;
		case 912:
		case 917: s = "+proj=krovak +lat_0=49.5 +lon_0=24.8333333333333 +alpha=30.2881397527778 +k_0=0.9999 +x_0=0 +y_0=0"; break;
		default: return ""; // the Danish systems: no definition known here
		}
		break;
	default:
		return "";
	}
	snprintf(b, sizeof b, " +a=%.17g +b=%.17g +no_defs", e.a, e.a * (1 - e.f));
	return s + b;
}

bool DatumTransformation::Apply(const Datum& from, double* lon, double* lat, double* h, size_t n) const
{
	bool fromFirst = datum1 && datum1->SameAs(from);
	const Datum& to = fromFirst ? *datum2 : *datum1;
	bool direct = fromFirst == (direction == 0); // the parameters describe this way round
	if (model)
	{
		std::vector<double> ll(2 * n);
		for (size_t i = 0; i < n; i++)
			ll[2 * i] = lon[i] / D2R, ll[2 * i + 1] = lat[i] / D2R;
		if (!model->Shift(direct, ll.data(), ll.data() + 1, n, 2))
			return false;
		for (size_t i = 0; i < n; i++)
			lon[i] = ll[2 * i] * D2R, lat[i] = ll[2 * i + 1] * D2R;
		if (tx == 0 && ty == 0 && tz == 0 && rx == 0 && ry == 0 && rz == 0 && ppm == 0)
			return true;
	}
	// position vector rotations: X' = T + P + (1 + s) R (X - P), P the Molodensky-Badekas point
	double r[3][3] = {{1, -rz * SEC2R, ry * SEC2R}, {rz * SEC2R, 1, -rx * SEC2R}, {-ry * SEC2R, rx * SEC2R, 1}};
	double k = 1 + ppm * 1e-6, t[3] = {tx, ty, tz}, p[3] = {x0, y0, z0};
	double m[3][3];
	if (direct)
		memcpy(m, r, sizeof m);
	else
	{
		double det = r[0][0] * (r[1][1] * r[2][2] - r[1][2] * r[2][1]) - r[0][1] * (r[1][0] * r[2][2] - r[1][2] * r[2][0]) +
			r[0][2] * (r[1][0] * r[2][1] - r[1][1] * r[2][0]);
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
			{
				int i1 = (j + 1) % 3, i2 = (j + 2) % 3, j1 = (i + 1) % 3, j2 = (i + 2) % 3;
				m[i][j] = (r[i1][j1] * r[i2][j2] - r[i1][j2] * r[i2][j1]) / det;
			}
	}
	for (size_t i = 0; i < n; i++)
	{
		double x[3], y[3];
		ToEcef(*from.ellipsoid, lon[i], lat[i], h[i], x);
		for (int a = 0; a < 3; a++)
			x[a] = direct ? x[a] - p[a] : (x[a] - t[a] - p[a]) / k;
		for (int a = 0; a < 3; a++)
			y[a] = (direct ? k * (m[a][0] * x[0] + m[a][1] * x[1] + m[a][2] * x[2]) + t[a] : m[a][0] * x[0] + m[a][1] * x[1] + m[a][2] * x[2]) + p[a];
		FromEcef(*to.ellipsoid, y, lon[i], lat[i], h[i]);
	}
	return true;
}

namespace
{
enum { ptOrtho = 1, ptEllipsoidal = 2, ptGeographic = 4, ptCartesian = 8, ptProjected = 16, ptHeights = 3, ptKinds = 28 };

const GeographicCS* GcsOf(const SpatialRef* sr)
{
	const ProjectedCS* p = dynamic_cast<const ProjectedCS*>(sr);
	return p ? p->gcs.get() : dynamic_cast<const GeographicCS*>(sr);
}

// A point's coordinates in its spatial reference -> longitude/latitude (radians, Greenwich) and
// height (metres); kind = geographic, cartesian or projected.
std::string ProjOf(const SpatialRef* sr)
{
	const ProjectedCS* p = dynamic_cast<const ProjectedCS*>(sr);
	return p && p->projection ? p->projection->ProjString(*sr->GetDatum()->ellipsoid) : "";
}

bool ToGeodetic(const SpatialRef* sr, const std::string& def, int kind, double x, double y, double z, double& lon, double& lat, double& h)
{
	const GeographicCS* g = GcsOf(sr);
	const Ellipsoid& e = *sr->GetDatum()->ellipsoid;
	h = z * sr->zUnit->Def().factor;
	if (kind == ptCartesian)
	{
		double v[3] = {x, y, z};
		FromEcef(e, v, lon, lat, h);
		return true;
	}
	if (kind == ptGeographic)
	{
		double f = g->xyUnit->Def().factor;
		lon = x * f + g->primeMeridian * D2R, lat = y * f;
		return true;
	}
	const ProjectedCS* p = dynamic_cast<const ProjectedCS*>(sr);
	if (!p || !p->projection)
		return false;
	double f = p->xyUnit->Def().factor;
	lon = x * f, lat = y * f;
	if (def.empty() || !RunProj(def, true, &lon, &lat, nullptr, 1))
		return false;
	lon += g->primeMeridian * D2R;
	return true;
}

bool FromGeodetic(const SpatialRef* sr, const std::string& def, int kind, double lon, double lat, double h, double& x, double& y, double& z)
{
	const GeographicCS* g = GcsOf(sr);
	const Ellipsoid& e = *sr->GetDatum()->ellipsoid;
	z = h / sr->zUnit->Def().factor;
	if (kind == ptCartesian)
	{
		double v[3];
		ToEcef(e, lon, lat, h, v);
		x = v[0], y = v[1], z = v[2];
		return true;
	}
	lon -= g->primeMeridian * D2R;
	if (kind == ptGeographic)
	{
		double f = g->xyUnit->Def().factor;
		x = lon / f, y = lat / f;
		return true;
	}
	const ProjectedCS* p = dynamic_cast<const ProjectedCS*>(sr);
	if (!p || !p->projection)
		return false;
	if (def.empty() || !RunProj(def, false, &lon, &lat, nullptr, 1))
		return false;
	double f = p->xyUnit->Def().factor;
	x = lon / f, y = lat / f;
	return true;
}

int NaturalKind(const SpatialRef* sr)
{
	return dynamic_cast<const ProjectedCS*>(sr) ? ptProjected : ptGeographic;
}

double SeparationOf(const Datum& d, double lon, double lat)
{
	return d.geoid ? d.geoid->SeparationAt(lon / D2R, lat / D2R) : 0;
}

HRESULT Project(const Object* fromObj, const Object* fromTrf, const Object* toObj, const Object* toTrf, int toType,
	double* xyz, int* types, size_t n)
{
	const SpatialRef* from = dynamic_cast<const SpatialRef*>(fromObj);
	const SpatialRef* to = dynamic_cast<const SpatialRef*>(toObj);
	if (!fromObj || !toObj)
	{
		for (size_t i = 0; toType && i < n; i++)
			types[i] = toType;
		return S_OK;
	}
	if (!from || !to || !from->GetDatum() || !to->GetDatum())
		return E_INVALIDARG;
	const Datum &ds = *from->GetDatum(), &dt = *to->GetDatum();
	// The datum shift: straight through a transformation that joins the two datums, else through
	// WGS84 (a leg without a transformation is the null transformation).
	const DatumTransformation* trfs[2] = {dynamic_cast<const DatumTransformation*>(toTrf), dynamic_cast<const DatumTransformation*>(fromTrf)};
	auto find = [&](const Datum& a, const Datum& b) -> const DatumTransformation* {
		for (const DatumTransformation* t : trfs)
			if (t && t->Connects(a, b))
				return t;
		return nullptr;
	};
	Ref<Datum> wgs = Ref<Datum>::Adopt(DatumByCode(6326));
	std::vector<std::pair<const DatumTransformation*, const Datum*>> legs;
	if (!ds.SameAs(dt))
	{
		if (const DatumTransformation* t = find(ds, dt))
			legs.push_back({t, &ds});
		else
		{
			if (!ds.IsWgs84())
				if (const DatumTransformation* t = find(ds, *wgs))
					legs.push_back({t, &ds});
			if (!dt.IsWgs84())
				if (const DatumTransformation* t = find(*wgs, dt))
					legs.push_back({t, wgs.get()});
		}
	}
	bool same = from->IsEqual(*to);
	std::string fromDef = ProjOf(from), toDef = ProjOf(to);
	for (size_t i = 0; i < n; i++)
	{
		int kind = types[i] & ptKinds, heights = types[i] & ptHeights;
		if (kind != ptGeographic && kind != ptCartesian && kind != ptProjected)
			kind = NaturalKind(from);
		if (kind == ptCartesian)
			heights = ptEllipsoidal;
		int outKind = toType & ptKinds, outHeights = toType & ptHeights;
		if (outKind != ptGeographic && outKind != ptCartesian && outKind != ptProjected)
			outKind = NaturalKind(to);
		if (!outHeights)
			outHeights = heights;
		if (outKind == ptCartesian)
			outHeights = ptEllipsoidal;
		if (same && outKind == kind && outHeights == heights)
		{
			types[i] = outKind | outHeights; // nothing to compute between equal systems
			continue;
		}
		double lon, lat, h;
		double* p = xyz + 3 * i;
		if (!ToGeodetic(from, fromDef, kind, p[0], p[1], p[2], lon, lat, h))
			return E_FAIL;
		double orthometric = h;
		if (heights == ptOrtho)
			h += SeparationOf(ds, lon, lat);
		for (auto& leg : legs)
			if (!leg.first->Apply(*leg.second, &lon, &lat, &h, 1))
				return E_FAIL;
		// orthometric heights stay as they are; ellipsoidal ones come from or go to the geoid
		if (outHeights == ptOrtho)
			h = heights == ptOrtho ? orthometric : h - SeparationOf(dt, lon, lat);
		else if (heights == ptOrtho)
			h = orthometric + SeparationOf(dt, lon, lat);
		if (!FromGeodetic(to, toDef, outKind, lon, lat, h, p[0], p[1], p[2]))
			return E_FAIL;
		types[i] = outKind | outHeights;
	}
	return S_OK;
}

bool Geographic(const Object* o, double* a, double* f, double* radPerUnit)
{
	const GeographicCS* g = dynamic_cast<const GeographicCS*>(o);
	if (!g)
		return false;
	*a = g->datum->ellipsoid->a, *f = g->datum->ellipsoid->f, *radPerUnit = g->xyUnit->Def().factor;
	return true;
}

struct Install
{
	Install() { SetSpatialApi({Project, Geographic}); }
} s_install;
}
