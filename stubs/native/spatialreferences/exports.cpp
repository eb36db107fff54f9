// Stands in for the SpatialReferences library's exports: the spatial-reference and scalar-reference
// (unit) factories, and the accessors of units, ellipsoids, geoids and models, datums, projections,
// coordinate systems, datum transformations and their enumerators.
#include "sr.h"
#include "spatial.h"
#include <algorithm>
#include <cmath>

#define OBJ(T, o) \
	T* o = As<T>(ip); \
	if (!o) \
		return E_INVALIDARG;

// ---- factories
class SpatialReferenceFactory : public Object
{
public:
	OBJECT_CLASS("SpatialReferenceFactoryClass", "ISpatialReferenceFactory ISpatialReferenceFactory2 ISpatialReferenceFactory3")
};
COCLASS(SpatialReferenceFactoryClass, SpatialReferenceFactory)

class ScalarReferenceFactory : public Object
{
public:
	OBJECT_CLASS("ScalarReferenceFactoryClass", "IScalarReferenceFactory")
};
COCLASS(ScalarReferenceFactoryClass, ScalarReferenceFactory)

EXPORT HRESULT ISpatialReferenceFactory_GetDatumByType(void* ip, int code, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Datum* d = DatumByCode(code);
	return d ? OutNew(v, d) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_GetEllipsoidByType(void* ip, int code, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Ellipsoid* e = EllipsoidByCode(code);
	return e ? OutNew(v, e) : E_INVALIDARG;
}

// The datums and ellipsoids the app names (alrinorDatumType, alrinorEllipsoidType: EPSG codes).
static const int s_datumCodes[] = {
#include "datum_codes.inc"
};
static const int s_ellipsoidCodes[] = {
#include "ellipsoid_codes.inc"
};

EXPORT HRESULT ISpatialReferenceFactory_GetDatums(void* ip, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Enum* e = new Enum("IEnumDatum");
	for (int c : s_datumCodes)
		if (Datum* d = DatumByCode(c))
			e->Add(d);
	return OutNew(v, e);
}

EXPORT HRESULT ISpatialReferenceFactory_GetEllipsoids(void* ip, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Enum* e = new Enum("IEnumEllipsoid");
	for (int c : s_ellipsoidCodes)
		if (Ellipsoid* el = EllipsoidByCode(c))
			e->Add(el);
	return OutNew(v, e);
}

EXPORT HRESULT ISpatialReferenceFactory_CreateEllipsoid(void* ip, const char16_t* name, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Ellipsoid* e = new Ellipsoid();
	e->name = U8(name);
	e->code = 0;
	return OutNew(v, e);
}

EXPORT HRESULT ISpatialReferenceFactory_CreateDatum(void* ip, const char16_t* name, void* ell, void* geoid, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Ellipsoid* e = As<Ellipsoid>(ell);
	if (!e)
		return E_INVALIDARG;
	Datum* d = new Datum();
	d->name = U8(name);
	d->ellipsoid = Ref<Ellipsoid>(e);
	d->geoid = Ref<Geoid>(As<Geoid>(geoid));
	return OutNew(v, d);
}

EXPORT HRESULT ISpatialReferenceFactory_CreateGeographicCoordinateSystem(void* ip, const char16_t* name, void* datum, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Datum* d = As<Datum>(datum);
	if (!d)
		return E_INVALIDARG;
	GeographicCS* g = new GeographicCS();
	g->name = U8(name);
	g->datum = Ref<Datum>(d);
	if (d->IsWgs84())
		g->code = 4326;
	return OutNew(v, g);
}

EXPORT HRESULT ISpatialReferenceFactory_CreateProjection(void* ip, int type, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Projection* p = NewProjection(type);
	return p ? OutNew(v, p) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_CreateProjectedCoordinateSystem(void* ip, const char16_t* name, void* prj, void* gcs, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Projection* p = As<Projection>(prj);
	GeographicCS* g = As<GeographicCS>(gcs);
	if (!p || !g)
		return E_INVALIDARG;
	ProjectedCS* s = new ProjectedCS();
	s->name = U8(name);
	s->projection = Ref<Projection>(p);
	s->gcs = Ref<GeographicCS>::Adopt(static_cast<GeographicCS*>(g->Clone()));
	return OutNew(v, s);
}

EXPORT HRESULT ISpatialReferenceFactory_SaveSpatialReferenceToString(void* ip, void* sr, BSTR* v)
{
	OBJ(SpatialReferenceFactory, f);
	SpatialRef* s = As<SpatialRef>(sr);
	return s ? OutStr(v, s->ToString()) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_LoadSpatialReferenceFromString(void* ip, const char16_t* text, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Ref<Object> o = Ref<Object>::Adopt(FromString(U8(text)));
	if (!dynamic_cast<SpatialRef*>(o.get()))
		return E_INVALIDARG;
	return OutObject(v, o);
}

EXPORT HRESULT ISpatialReferenceFactory_SaveDatumTransformationToString(void* ip, void* trf, BSTR* v)
{
	OBJ(SpatialReferenceFactory, f);
	DatumTransformation* t = As<DatumTransformation>(trf);
	return t ? OutStr(v, t->ToString()) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_LoadDatumTransformationFromString(void* ip, const char16_t* text, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Ref<Object> o = Ref<Object>::Adopt(FromString(U8(text)));
	if (!dynamic_cast<DatumTransformation*>(o.get()))
		return E_INVALIDARG;
	return OutObject(v, o);
}

EXPORT HRESULT ISpatialReferenceFactory_GetSpatialReferenceSet(void* ip, const char16_t* path, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Object* s = RootSet(U8(path));
	return s ? OutNew(v, s) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_GetDatumTransformationSet(void* ip, void* datum, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	Datum* d = As<Datum>(datum);
	return d ? OutNew(v, NewTransformationSet(d)) : E_INVALIDARG;
}

EXPORT HRESULT ISpatialReferenceFactory_GetGeoidModels(void* ip, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	return OutNew(v, ListModels(true));
}

EXPORT HRESULT ISpatialReferenceFactory_GetDatumTransformationModels(void* ip, int type, void** v)
{
	OBJ(SpatialReferenceFactory, f);
	return OutNew(v, ListModels(false));
}

EXPORT HRESULT ISpatialReferenceFactory3_Reload(void* ip)
{
	OBJ(SpatialReferenceFactory, f);
	TheCatalog().Reload();
	return S_OK;
}

// ---- units
EXPORT HRESULT IScalarReferenceFactory_GetScalarReferenceByType(void* ip, int32_t code, void** v)
{
	OBJ(ScalarReferenceFactory, f);
	Unit* u = NewUnit(code);
	return u ? OutNew(v, u) : E_INVALIDARG;
}

EXPORT HRESULT IScalarReferenceFactory_GetScalarReferenceBase(void* ip, int32_t code, void** v)
{
	OBJ(ScalarReferenceFactory, f);
	if (code != bandLength && code != bandAngle && code != bandArea)
		return E_INVALIDARG;
	UnitBase* b = new UnitBase();
	b->code = code;
	return OutNew(v, b);
}

EXPORT HRESULT IScalarReferenceFactory_SaveScalarReferenceToString(void* ip, void* unit, BSTR* v)
{
	OBJ(ScalarReferenceFactory, f);
	Unit* u = As<Unit>(unit);
	return u ? OutStr(v, u->ToString()) : E_INVALIDARG;
}

EXPORT HRESULT IScalarReferenceFactory_CreateScalarReferenceFromString(void* ip, const char16_t* text, void** v)
{
	OBJ(ScalarReferenceFactory, f);
	Ref<Object> o = Ref<Object>::Adopt(FromString(U8(text)));
	if (!dynamic_cast<Unit*>(o.get()))
		return E_INVALIDARG;
	return OutObject(v, o);
}

// value in this unit -> the target unit (of the same kind)
EXPORT HRESULT IScalarReference_Convert(void* ip, double value, void* target, double* v)
{
	OBJ(Unit, u);
	Unit* t = As<Unit>(target);
	if (!t || !v || u->code / 100 * 100 != t->code / 100 * 100)
		return E_INVALIDARG;
	*v = u->code == t->code ? value : value * u->Def().factor / t->Def().factor;
	return S_OK;
}
EXPORT HRESULT IScalarReference_get_Code(void* ip, int32_t* v) { OBJ(Unit, u); return OutValue<int32_t>(v, u->code); }
EXPORT HRESULT IScalarReference_get_Name(void* ip, BSTR* v) { OBJ(Unit, u); return OutStr(v, u->Def().name); }
EXPORT HRESULT IScalarReference_get_Description(void* ip, BSTR* v) { OBJ(Unit, u); return OutStr(v, u->Def().name); }
EXPORT HRESULT IScalarReference_get_Abbreviation(void* ip, BSTR* v) { OBJ(Unit, u); return OutStr(v, u->Def().abbreviation); }
EXPORT HRESULT IScalarReference_get_ConversionFactor(void* ip, double* v) { OBJ(Unit, u); return OutValue(v, u->Def().factor); }
EXPORT HRESULT IScalarReference_get_Offset(void* ip, double* v) { OBJ(Unit, u); return OutValue(v, 0.0); }
EXPORT HRESULT IScalarReference_get_Base(void* ip, void** v)
{
	OBJ(Unit, u);
	UnitBase* b = new UnitBase();
	b->code = u->code / 100 * 100 >= bandArea ? bandArea : u->code / 100 * 100;
	return OutNew(v, b);
}
EXPORT HRESULT IScalarReferenceAngular_get_Cycle(void* ip, double* v) { OBJ(Unit, u); return OutValue(v, u->Def().cycle); }

static const char* BaseName(int code) { return code == bandAngle ? "Angles" : code == bandArea ? "Areas" : "Length"; }
EXPORT HRESULT IScalarReferenceBase_get_Code(void* ip, int32_t* v) { OBJ(UnitBase, b); return OutValue<int32_t>(v, b->code); }
EXPORT HRESULT IScalarReferenceBase_get_Name(void* ip, BSTR* v) { OBJ(UnitBase, b); return OutStr(v, BaseName(b->code)); }
EXPORT HRESULT IScalarReferenceBase_get_Description(void* ip, BSTR* v) { OBJ(UnitBase, b); return OutStr(v, BaseName(b->code)); }
EXPORT HRESULT IScalarReferenceBase_get_Abbreviation(void* ip, BSTR* v) { OBJ(UnitBase, b); return OutStr(v, BaseName(b->code)); }
EXPORT HRESULT IScalarReferenceBase_GetScalarReferences(void* ip, void** v)
{
	OBJ(UnitBase, b);
	Enum* e = new Enum("IEnumScalarReference");
	for (int c = b->code + 1; c < b->code + 100; c++)
		if (Unit* u = NewUnit(c))
			e->Add(u);
	return OutNew(v, e);
}

// ---- enumerators
#define ENUM_EXPORTS(I) \
	EXPORT HRESULT I##_Next(void* ip, void** v) { OBJ(Enum, e); return e->Next(v); } \
	EXPORT HRESULT I##_Reset(void* ip) { OBJ(Enum, e); e->pos = 0; return S_OK; }
ENUM_EXPORTS(IEnumDatum)
ENUM_EXPORTS(IEnumEllipsoid)
ENUM_EXPORTS(IEnumName)
ENUM_EXPORTS(IEnumSpatialReferenceSet)
ENUM_EXPORTS(IEnumSpatialReference)
ENUM_EXPORTS(IEnumDatumTransformation)
ENUM_EXPORTS(IEnumScalarReference)
ENUM_EXPORTS(IEnumScalarReferenceBase)

// ---- codes (ISpatialReferenceEdit) of any spatial-reference object
EXPORT HRESULT ISpatialReferenceEdit_put_Code(void* ip, int code)
{
	if (Ellipsoid* e = As<Ellipsoid>(ip))
		e->code = code;
	else if (Datum* d = As<Datum>(ip))
		d->code = code;
	else if (Projection* p = As<Projection>(ip))
		p->code = code;
	else if (SpatialRef* s = As<SpatialRef>(ip))
		s->code = code;
	else if (DatumTransformation* t = As<DatumTransformation>(ip))
		t->code = code;
	else
		return E_INVALIDARG;
	return S_OK;
}

// ---- ellipsoid
EXPORT HRESULT IEllipsoid_get_Name(void* ip, BSTR* v) { OBJ(Ellipsoid, e); return OutStr(v, e->name); }
EXPORT HRESULT IEllipsoid_put_Name(void* ip, const char16_t* v) { OBJ(Ellipsoid, e); e->name = U8(v); return S_OK; }
EXPORT HRESULT IEllipsoid_get_Code(void* ip, int* v) { OBJ(Ellipsoid, e); return OutValue(v, e->code); }
EXPORT HRESULT IEllipsoid_get_SemiMajorAxis(void* ip, double* v) { OBJ(Ellipsoid, e); return OutValue(v, e->a); }
EXPORT HRESULT IEllipsoid_get_SemiMinorAxis(void* ip, double* v) { OBJ(Ellipsoid, e); return OutValue(v, e->a * (1 - e->f)); }
EXPORT HRESULT IEllipsoid_get_Flattening(void* ip, double* v) { OBJ(Ellipsoid, e); return OutValue(v, e->f); }
EXPORT HRESULT IEllipsoid_Define(void* ip, const char16_t* name, double a, double f)
{
	OBJ(Ellipsoid, e);
	if (!(a > 0) || !(f >= 0 && f < 1))
		return E_INVALIDARG;
	e->name = U8(name), e->a = a, e->f = f;
	return S_OK;
}
EXPORT HRESULT IEllipsoid_DefineEx(void* ip, const char16_t* name, double a, double b)
{
	OBJ(Ellipsoid, e);
	if (!(a > 0) || !(b > 0) || b > a)
		return E_INVALIDARG;
	e->name = U8(name), e->a = a, e->f = (a - b) / a;
	return S_OK;
}
EXPORT HRESULT IEllipsoid_IsEqual(void* ip, void* other, BOOL* v)
{
	OBJ(Ellipsoid, e);
	Ellipsoid* o = As<Ellipsoid>(other);
	return OutValue<BOOL>(v, o && fabs(o->a - e->a) < 1e-6 && fabs(o->f - e->f) < 1e-15);
}

// ---- geoid and models
EXPORT HRESULT IGeoid_get_Name(void* ip, BSTR* v) { OBJ(Geoid, g); return OutStr(v, g->name); }
EXPORT HRESULT IGeoid_put_Name(void* ip, const char16_t* v) { OBJ(Geoid, g); g->name = U8(v); return S_OK; }
EXPORT HRESULT IGeoid_get_Code(void* ip, int* v) { OBJ(Geoid, g); return OutValue(v, g->code); }
EXPORT HRESULT IGeoid_get_Type(void* ip, int* v) { OBJ(Geoid, g); return OutValue(v, g->type); }
EXPORT HRESULT IGeoid_get_AverageGeoidSeparation(void* ip, double* v) { OBJ(Geoid, g); return OutValue(v, g->separation); }
EXPORT HRESULT IGeoid_put_AverageGeoidSeparation(void* ip, double v) { OBJ(Geoid, g); g->separation = v; return S_OK; }
EXPORT HRESULT IGeoid_get_GeoidModel(void* ip, void** v) { OBJ(Geoid, g); return OutObject(v, g->model); }
EXPORT HRESULT IGeoid_putref_GeoidModel(void* ip, void* m)
{
	OBJ(Geoid, g);
	g->model = Ref<GeoidModel>(As<GeoidModel>(m));
	g->type = g->model ? geoidModel : geoidOffset;
	return S_OK;
}
EXPORT HRESULT IGeoid_Define(void* ip, const char16_t* name, double separation)
{
	OBJ(Geoid, g);
	g->name = U8(name), g->separation = separation, g->type = geoidOffset, g->model = Ref<GeoidModel>();
	return S_OK;
}
EXPORT HRESULT IGeoid_DefineEx(void* ip, const char16_t* name, void* m)
{
	OBJ(Geoid, g);
	GeoidModel* model = As<GeoidModel>(m);
	if (!model)
		return E_INVALIDARG;
	g->name = U8(name), g->type = geoidModel, g->model = Ref<GeoidModel>(model);
	return S_OK;
}

#define MODEL_EXPORTS(I) \
	EXPORT HRESULT I##_get_Name(void* ip, BSTR* v) { OBJ(ModelFile, m); return OutStr(v, m->name); } \
	EXPORT HRESULT I##_get_Description(void* ip, BSTR* v) { OBJ(ModelFile, m); return OutStr(v, m->description); } \
	EXPORT HRESULT I##_get_Dataset(void* ip, BSTR* v) { OBJ(ModelFile, m); return OutStr(v, m->dataset); } \
	EXPORT HRESULT I##_put_Dataset(void* ip, const char16_t* v) { OBJ(ModelFile, m); m->SetDataset(U8(v)); return S_OK; } \
	EXPORT HRESULT I##_get_Created(void* ip, double* v) { OBJ(ModelFile, m); return OutValue(v, m->created); } \
	EXPORT HRESULT I##_get_CoordinateSystemType(void* ip, int* v) { OBJ(ModelFile, m); return OutValue(v, 1); } \
	EXPORT HRESULT I##_IsBasedOnLocalEllipsoid(void* ip, BOOL* v) { OBJ(ModelFile, m); return OutValue<BOOL>(v, 0); }
MODEL_EXPORTS(IGeoidModel)
MODEL_EXPORTS(IGridBasedTransformationModel)

// Valid when the dataset is there and a grid reader (PROJ's: .gtx, .gsb, .tif...) reads it; the
// .gem and .csc formats have none here.
EXPORT HRESULT IGeoidModel_IsValid(void* ip, BOOL* v)
{
	OBJ(GeoidModel, m);
	return OutValue<BOOL>(v, m->Exists() && m->Readable());
}
EXPORT HRESULT IGeoidModel_ToBeAppliedOnLocalEllipsoid(void* ip, BOOL* v) { OBJ(GeoidModel, m); return OutValue<BOOL>(v, 0); }
EXPORT HRESULT IGridBasedTransformationModel_IsValid(void* ip, BOOL* v)
{
	OBJ(GridModel, m);
	return OutValue<BOOL>(v, m->Exists() && m->Readable());
}
EXPORT HRESULT IGridBasedTransformationModel_get_Type(void* ip, int* v) { OBJ(GridModel, m); return OutValue(v, m->type); }

EXPORT HRESULT IGridBasedTransformation_get_Model(void* ip, void** v) { OBJ(DatumTransformation, t); return OutObject(v, t->model); }
EXPORT HRESULT IGridBasedTransformation_putref_Model(void* ip, void* m)
{
	OBJ(DatumTransformation, t);
	t->model = Ref<GridModel>(As<GridModel>(m));
	return S_OK;
}

// ---- datum
EXPORT HRESULT IDatum_get_Name(void* ip, BSTR* v) { OBJ(Datum, d); return OutStr(v, d->name); }
EXPORT HRESULT IDatum_put_Name(void* ip, const char16_t* v) { OBJ(Datum, d); d->name = U8(v); return S_OK; }
EXPORT HRESULT IDatum_get_Code(void* ip, int* v) { OBJ(Datum, d); return OutValue(v, d->code); }
EXPORT HRESULT IDatum_get_Ellipsoid(void* ip, void** v) { OBJ(Datum, d); return OutObject(v, d->ellipsoid); }
EXPORT HRESULT IDatum_get_Geoid(void* ip, void** v) { OBJ(Datum, d); return OutObject(v, d->geoid); }
EXPORT HRESULT IDatum_IsEqual(void* ip, void* other, BOOL* v)
{
	OBJ(Datum, d);
	Datum* o = As<Datum>(other);
	return OutValue<BOOL>(v, o && d->SameAs(*o));
}
EXPORT HRESULT IHorizontalDatum_putref_Ellipsoid(void* ip, void* e)
{
	OBJ(Datum, d);
	Ellipsoid* el = As<Ellipsoid>(e);
	if (!el)
		return E_INVALIDARG;
	d->ellipsoid = Ref<Ellipsoid>(el);
	return S_OK;
}
EXPORT HRESULT IHorizontalDatum_Define(void* ip, const char16_t* name, double a, double f)
{
	OBJ(Datum, d);
	if (!(a > 0) || !(f >= 0 && f < 1))
		return E_INVALIDARG;
	Ellipsoid* e = new Ellipsoid();
	e->name = U8(name), e->code = 0, e->a = a, e->f = f;
	d->ellipsoid = Ref<Ellipsoid>::Adopt(e);
	return S_OK;
}
EXPORT HRESULT IHorizontalDatum_DefineEx(void* ip, const char16_t* name, double a, double b)
{
	OBJ(Datum, d);
	if (!(a > 0) || !(b > 0) || b > a)
		return E_INVALIDARG;
	Ellipsoid* e = new Ellipsoid();
	e->name = U8(name), e->code = 0, e->a = a, e->f = (a - b) / a;
	d->ellipsoid = Ref<Ellipsoid>::Adopt(e);
	return S_OK;
}
EXPORT HRESULT IVerticalDatum_putref_Geoid(void* ip, void* g)
{
	OBJ(Datum, d);
	d->geoid = Ref<Geoid>(As<Geoid>(g));
	return S_OK;
}
EXPORT HRESULT IVerticalDatum_Define(void* ip, const char16_t* name, double separation)
{
	OBJ(Datum, d);
	Geoid* g = new Geoid();
	g->name = U8(name), g->separation = separation;
	d->geoid = Ref<Geoid>::Adopt(g);
	return S_OK;
}
EXPORT HRESULT IVerticalDatum_DefineEx(void* ip, const char16_t* name, void* model)
{
	OBJ(Datum, d);
	GeoidModel* m = As<GeoidModel>(model);
	if (!m)
		return E_INVALIDARG;
	Geoid* g = new Geoid();
	g->name = U8(name), g->type = geoidModel, g->model = Ref<GeoidModel>(m);
	d->geoid = Ref<Geoid>::Adopt(g);
	return S_OK;
}

// ---- projections: each kind's accessors reach the same values
EXPORT HRESULT IProjection_get_Name(void* ip, BSTR* v) { OBJ(Projection, p); return OutStr(v, p->name); }
EXPORT HRESULT IProjection_put_Name(void* ip, const char16_t* v) { OBJ(Projection, p); p->name = U8(v); return S_OK; }
EXPORT HRESULT IProjection_get_Code(void* ip, int* v) { OBJ(Projection, p); return OutValue(v, p->code); }
EXPORT HRESULT IProjection_get_Type(void* ip, int* v) { OBJ(Projection, p); return OutValue(v, p->kind); }

#define PRJ_NUM(I, Prop, field) \
	EXPORT HRESULT I##_get_##Prop(void* ip, double* v) { OBJ(Projection, p); return OutValue(v, p->field); } \
	EXPORT HRESULT I##_put_##Prop(void* ip, double v) { OBJ(Projection, p); p->field = v; return S_OK; }
#define PRJ_INT(I, Prop, field) \
	EXPORT HRESULT I##_get_##Prop(void* ip, int32_t* v) { OBJ(Projection, p); return OutValue<int32_t>(v, p->field); } \
	EXPORT HRESULT I##_put_##Prop(void* ip, int32_t v) { OBJ(Projection, p); p->field = v; return S_OK; }
#define PRJ_COMMON(I) \
	PRJ_NUM(I, FalseEasting, fe) PRJ_NUM(I, FalseNorthing, fn) PRJ_NUM(I, CentralMeridian, cm) PRJ_NUM(I, Scale, scale)
PRJ_COMMON(ITransverseMercatorProjection)
PRJ_NUM(ITransverseMercatorProjection, LatitudeOfOrigin, lat0)
PRJ_COMMON(IMercatorProjection)
PRJ_NUM(IMercatorProjection, LatitudeOfOrigin, lat0)
PRJ_COMMON(ICassiniSoldnerProjection)
PRJ_NUM(ICassiniSoldnerProjection, LatitudeOfOrigin, lat0)
PRJ_COMMON(ILambertProjection)
PRJ_NUM(ILambertProjection, LatitudeOfOrigin, lat0)
PRJ_NUM(ILambertProjection, Parallel1, p1)
PRJ_NUM(ILambertProjection, Parallel2, p2)
PRJ_INT(ILambertProjection, LambertProjectionType, lambertType)
PRJ_COMMON(IStereographicProjection)
PRJ_NUM(IStereographicProjection, LatitudeOfOrigin, lat0)
PRJ_INT(IStereographicProjection, StereographicProjectionType, stereoType)
PRJ_COMMON(IObliqueMercatorProjection)
PRJ_NUM(IObliqueMercatorProjection, LatitudeOfOrigin, lat0)
PRJ_NUM(IObliqueMercatorProjection, Angle, angle)
PRJ_INT(IObliqueMercatorProjection, ObliqueAxis, obliqueAxis)
PRJ_COMMON(IRSOProjection)
PRJ_NUM(IRSOProjection, LatitudeOfOrigin, lat0)
PRJ_NUM(IRSOProjection, Angle, angle)
PRJ_INT(IRSOProjection, ObliqueAxis, obliqueAxis)
PRJ_INT(IRSOProjection, RectifyType, rectify)
PRJ_COMMON(IUTMProjection)
PRJ_INT(IPredefinedProjection, PredefinedProjectionType, predefined)

EXPORT HRESULT IUTMProjection_get_ZoneNumber(void* ip, int32_t* v) { OBJ(Projection, p); return OutValue<int32_t>(v, p->zone); }
EXPORT HRESULT IUTMProjection_put_ZoneNumber(void* ip, int32_t v)
{
	OBJ(Projection, p);
	if (v < 1 || v > 60)
		return E_INVALIDARG;
	p->SetZone(v, p->hemisphere);
	return S_OK;
}
EXPORT HRESULT IUTMProjection_get_Hemisphere(void* ip, int32_t* v) { OBJ(Projection, p); return OutValue<int32_t>(v, p->hemisphere); }
EXPORT HRESULT IUTMProjection_put_Hemisphere(void* ip, int32_t v)
{
	OBJ(Projection, p);
	if (v != 1 && v != 2)
		return E_INVALIDARG;
	p->SetZone(p->zone, v);
	return S_OK;
}

// ---- coordinate systems
EXPORT HRESULT ISpatialReference_get_Name(void* ip, BSTR* v) { OBJ(SpatialRef, s); return OutStr(v, s->name); }
EXPORT HRESULT ISpatialReference_put_Name(void* ip, const char16_t* v) { OBJ(SpatialRef, s); s->name = U8(v); return S_OK; }
EXPORT HRESULT ISpatialReference_get_Code(void* ip, int32_t* v) { OBJ(SpatialRef, s); return OutValue<int32_t>(v, s->code); }
EXPORT HRESULT ISpatialReference_get_Datum(void* ip, void** v) { OBJ(SpatialRef, s); return OutObject(v, s->GetDatum()); }
EXPORT HRESULT ISpatialReference_get_XYUnit(void* ip, void** v) { OBJ(SpatialRef, s); return OutObject(v, s->xyUnit); }
EXPORT HRESULT ISpatialReference_get_ZUnit(void* ip, void** v) { OBJ(SpatialRef, s); return OutObject(v, s->zUnit); }

// The one-dimensional SAFEARRAY the wrappers pass (004 SafeArray.cs): the header, then one bound.
struct SafeArray1D
{
	uint16_t cDims, fFeatures;
	uint32_t cbElements, cLocks;
	void* pvData;
	uint32_t cElements;
	int32_t lLbound;
};

// Projects x,y,z triples from this spatial reference into sr (through trf, may be null) the way a
// point's Project does; the output array holds at least as many values as the input.
EXPORT HRESULT ISpatialReference_Project(void* ip, int inType, int outType, void* sr, void* trf, SafeArray1D* in, SafeArray1D* out)
{
	OBJ(SpatialRef, s);
	if (!in || !out || in->cbElements != sizeof(double) || out->cbElements != sizeof(double) || out->cElements < in->cElements)
		return E_INVALIDARG;
	size_t n = in->cElements / 3;
	std::vector<double> xyz((const double*)in->pvData, (const double*)in->pvData + 3 * n);
	std::vector<int> types(n, inType);
	HRESULT hr = Spatial().project(s, nullptr, As<Object>(sr), As<Object>(trf), outType, xyz.data(), types.data(), n);
	if (hr == S_OK)
		std::copy(xyz.begin(), xyz.end(), (double*)out->pvData);
	return hr;
}

static HRESULT PutUnit(void* ip, void* unit, bool xy, int band)
{
	OBJ(SpatialRef, s);
	Unit* u = As<Unit>(unit);
	if (!u || u->code / 100 * 100 != band)
		return E_INVALIDARG;
	(xy ? s->xyUnit : s->zUnit) = Ref<Unit>(u);
	return S_OK;
}
EXPORT HRESULT IGeographicCoordinateSystem_putref_XYUnit(void* ip, void* u) { return PutUnit(ip, u, true, bandAngle); }
EXPORT HRESULT IGeographicCoordinateSystem_putref_ZUnit(void* ip, void* u) { return PutUnit(ip, u, false, bandLength); }
EXPORT HRESULT IProjectedCoordinateSystem_putref_XYUnit(void* ip, void* u) { return PutUnit(ip, u, true, bandLength); }
EXPORT HRESULT IProjectedCoordinateSystem_putref_ZUnit(void* ip, void* u) { return PutUnit(ip, u, false, bandLength); }
EXPORT HRESULT IGeographicCoordinateSystem_get_PrimeMeridian(void* ip, double* v) { OBJ(GeographicCS, g); return OutValue(v, g->primeMeridian); }
EXPORT HRESULT IGeographicCoordinateSystem_put_PrimeMeridian(void* ip, double v) { OBJ(GeographicCS, g); g->primeMeridian = v; return S_OK; }
EXPORT HRESULT IGeographicCoordinateSystem_putref_Datum(void* ip, void* d)
{
	OBJ(GeographicCS, g);
	Datum* datum = As<Datum>(d);
	if (!datum)
		return E_INVALIDARG;
	g->datum = Ref<Datum>(datum);
	return S_OK;
}
EXPORT HRESULT IProjectedCoordinateSystem_get_GeographicCoordinateSystem(void* ip, void** v) { OBJ(ProjectedCS, p); return OutObject(v, p->gcs); }
EXPORT HRESULT IProjectedCoordinateSystem_get_Projection(void* ip, void** v) { OBJ(ProjectedCS, p); return OutObject(v, p->projection); }
EXPORT HRESULT IProjectedCoordinateSystem_putref_Projection(void* ip, void* prj)
{
	OBJ(ProjectedCS, p);
	p->projection = Ref<Projection>(As<Projection>(prj));
	return S_OK;
}

// ---- datum transformations
EXPORT HRESULT ITransformation_get_Name(void* ip, BSTR* v) { OBJ(DatumTransformation, t); return OutStr(v, t->name); }
EXPORT HRESULT ITransformation_put_Name(void* ip, const char16_t* v) { OBJ(DatumTransformation, t); t->name = U8(v); return S_OK; }
EXPORT HRESULT ITransformation_get_Description(void* ip, BSTR* v) { OBJ(DatumTransformation, t); return OutStr(v, t->description); }
EXPORT HRESULT ITransformation_put_Description(void* ip, const char16_t* v) { OBJ(DatumTransformation, t); t->description = U8(v); return S_OK; }
EXPORT HRESULT ITransformation_get_Created(void* ip, double* v) { OBJ(DatumTransformation, t); return OutValue(v, t->created); }
EXPORT HRESULT ITransformation_put_Created(void* ip, double v) { OBJ(DatumTransformation, t); t->created = v; return S_OK; }
EXPORT HRESULT IDatumTransformation_get_Code(void* ip, int* v) { OBJ(DatumTransformation, t); return OutValue(v, t->code); }
EXPORT HRESULT IDatumTransformation_get_Datum1(void* ip, void** v) { OBJ(DatumTransformation, t); return OutObject(v, t->datum1); }
EXPORT HRESULT IDatumTransformation_get_Datum2(void* ip, void** v) { OBJ(DatumTransformation, t); return OutObject(v, t->datum2); }
EXPORT HRESULT IDatumTransformation_putref_Datum1(void* ip, void* d) { OBJ(DatumTransformation, t); t->datum1 = Ref<Datum>(As<Datum>(d)); return S_OK; }
EXPORT HRESULT IDatumTransformation_putref_Datum2(void* ip, void* d) { OBJ(DatumTransformation, t); t->datum2 = Ref<Datum>(As<Datum>(d)); return S_OK; }
EXPORT HRESULT IDatumTransformation_get_HeightKind(void* ip, int* v) { OBJ(DatumTransformation, t); return OutValue(v, t->heightKind); }
EXPORT HRESULT IDatumTransformation_put_HeightKind(void* ip, int v) { OBJ(DatumTransformation, t); t->heightKind = v; return S_OK; }
EXPORT HRESULT IDatumTransformation_get_TransformationDirection(void* ip, int* v) { OBJ(DatumTransformation, t); return OutValue(v, t->direction); }
EXPORT HRESULT IDatumTransformation_put_TransformationDirection(void* ip, int v)
{
	OBJ(DatumTransformation, t);
	if (v != 0 && v != 1)
		return E_INVALIDARG;
	t->direction = v;
	return S_OK;
}

// translations in metres, rotations in arc seconds, scale in ppm
EXPORT HRESULT IBursaWolfTransformation_SetParameters(void* ip, double tx, double ty, double tz, double rx, double ry, double rz, double ppm)
{
	OBJ(DatumTransformation, t);
	t->tx = tx, t->ty = ty, t->tz = tz, t->rx = rx, t->ry = ry, t->rz = rz, t->ppm = ppm;
	return S_OK;
}
EXPORT HRESULT IBursaWolfTransformation_GetParameters(void* ip, double* tx, double* ty, double* tz, double* rx, double* ry, double* rz, double* ppm)
{
	OBJ(DatumTransformation, t);
	if (!tx || !ty || !tz || !rx || !ry || !rz || !ppm)
		return E_POINTER;
	*tx = t->tx, *ty = t->ty, *tz = t->tz, *rx = t->rx, *ry = t->ry, *rz = t->rz, *ppm = t->ppm;
	return S_OK;
}
EXPORT HRESULT IMolodenskyBadekasTransformation_SetParameters(void* ip, double x0, double y0, double z0, double tx, double ty, double tz,
	double rx, double ry, double rz, double ppm)
{
	OBJ(DatumTransformation, t);
	t->x0 = x0, t->y0 = y0, t->z0 = z0;
	t->tx = tx, t->ty = ty, t->tz = tz, t->rx = rx, t->ry = ry, t->rz = rz, t->ppm = ppm;
	return S_OK;
}
EXPORT HRESULT IMolodenskyBadekasTransformation_GetParameters(void* ip, double* x0, double* y0, double* z0, double* tx, double* ty,
	double* tz, double* rx, double* ry, double* rz, double* ppm)
{
	OBJ(DatumTransformation, t);
	if (!x0 || !y0 || !z0 || !tx || !ty || !tz || !rx || !ry || !rz || !ppm)
		return E_POINTER;
	*x0 = t->x0, *y0 = t->y0, *z0 = t->z0;
	*tx = t->tx, *ty = t->ty, *tz = t->tz, *rx = t->rx, *ry = t->ry, *rz = t->rz, *ppm = t->ppm;
	return S_OK;
}

// ---- model interpolation at a longitude/latitude in degrees
EXPORT HRESULT IGeoidModel_InterpolateSeparation(void* ip, const double* xy, double* v)
{
	OBJ(GeoidModel, m);
	if (!xy || !v)
		return E_POINTER;
	return m->Separation(xy[0], xy[1], v) ? S_OK : E_FAIL;
}
EXPORT HRESULT IGridBasedTransformationModel_InterpolateOffsets(void* ip, const double* xy, double* dx, double* dy)
{
	OBJ(GridModel, m);
	if (!xy || !dx || !dy)
		return E_POINTER;
	double x = xy[0], y = xy[1];
	if (!m->Shift(true, &x, &y, 1, 1))
		return E_FAIL;
	*dx = x - xy[0], *dy = y - xy[1];
	return S_OK;
}
