// Stands in for the SurveyComputations library: a total-station (TPS) setup on a known point with
// instrument height and offsets, its measurements (horizontal angle Hz, zenith angle V, slope
// distance, usage) and targets (point, prism height, residuals), the orientation from measurements
// to known points and the target points computed from the observations. Angles are radians, Hz
// clockwise from the orientation, V from the zenith.
#include "core.h"
#include "spatial.h"
#include "geometry/geometry.h"
#include <cmath>

namespace
{
enum { usageInclude = 0, usageOrientation = 1, usageMeasuredPoint = 2 };

class Target : public Object
{
public:
	OBJECT_CLASS("TPSTargetClass", "ITarget ITPSTarget ITargetPointResiduals")
	Ref<Point> point;
	double prismHeight = 0, residual[3] = {0, 0, 0};
};

class Measurement : public Object
{
public:
	OBJECT_CLASS("TPSMeasurementClass", "IMeasurement ITPSMeasurement ITPSMeasurementOffsets ITPSMeasurementResiduals")
	double hz = 0, v = M_PI / 2, distance = 0, offset[3] = {0, 0, 0}; // left, along, height
	int usage = usageInclude;
	bool active = true;
	Ref<Target> target = Ref<Target>::Adopt(new Target());
};

class Container : public Object
{
public:
	OBJECT_CLASS("MeasurementContainerClass", "IMeasurementContainer")
	std::vector<Ref<Measurement>> items;
};

class Setup : public Object
{
public:
	OBJECT_CLASS("TPSSetupClass", "ITPSSetup ITPSSetupOffsets")
	Ref<Point> point;
	double orientation = 0, instrumentHeight = 0, offset[3] = {0, 0, 0};
	Ref<Container> measurements = Ref<Container>::Adopt(new Container());

	// Metres east/north per unit of the setup point's coordinates (a geographic point: the local
	// ellipsoidal scale).
	void Scale(double& kx, double& ky) const
	{
		double a, f, r;
		kx = ky = 1;
		if (point && Spatial().geographic(point->sr.get(), &a, &f, &r))
		{
			double e2 = f * (2 - f), phi = point->y * r, s = sin(phi), w = 1 - e2 * s * s;
			kx = a / sqrt(w) * cos(phi) * r;
			ky = a * (1 - e2) / (w * sqrt(w)) * r;
		}
	}
	// The instrument: the setup point moved by the setup offsets, raised by the instrument height.
	void Station(double& e, double& n, double& h) const
	{
		double kx, ky;
		Scale(kx, ky);
		e = point->x * kx + offset[0], n = point->y * ky + offset[1], h = point->z + offset[2] + instrumentHeight;
	}
	// The target point the observations of a measurement imply.
	Point* Compute(const Measurement& m) const
	{
		double kx, ky, e, n, h;
		Scale(kx, ky);
		Station(e, n, h);
		double az = orientation + m.hz, horizontal = m.distance * sin(m.v) + m.offset[1];
		double de = horizontal * sin(az) - m.offset[0] * cos(az), dn = horizontal * cos(az) + m.offset[0] * sin(az);
		double z = h + m.distance * cos(m.v) + m.offset[2] - m.target->prismHeight;
		return NewPoint((e + de) / kx, (n + dn) / ky, z, point->type, point->sr);
	}
};

#define OBJ(T, o) \
	T* o = As<T>(ip); \
	if (!o) \
		return E_INVALIDARG;

double Azimuth(double de, double dn)
{
	double a = atan2(de, dn);
	return a < 0 ? a + 2 * M_PI : a;
}
}

COCLASS(TPSSetupClass, Setup)
COCLASS(TPSMeasurementClass, Measurement)

// ---- setup
EXPORT HRESULT ITPSSetup_get_Point(void* ip, void** v) { OBJ(Setup, s); return OutObject(v, s->point); }
EXPORT HRESULT ITPSSetup_putref_Point(void* ip, void* pt) { OBJ(Setup, s); s->point = Ref<Point>(As<Point>(pt)); return S_OK; }
EXPORT HRESULT ITPSSetup_get_Orientation(void* ip, double* v) { OBJ(Setup, s); return OutValue(v, s->orientation); }
EXPORT HRESULT ITPSSetup_put_Orientation(void* ip, double v) { OBJ(Setup, s); s->orientation = v; return S_OK; }
EXPORT HRESULT ITPSSetup_get_InstrumentHeight(void* ip, double* v) { OBJ(Setup, s); return OutValue(v, s->instrumentHeight); }
EXPORT HRESULT ITPSSetup_put_InstrumentHeight(void* ip, double v) { OBJ(Setup, s); s->instrumentHeight = v; return S_OK; }
EXPORT HRESULT ITPSSetup_get_Measurements(void* ip, void** v) { OBJ(Setup, s); return OutObject(v, s->measurements); }

// The orientation: the mean over the active orientation measurements to known points of
// azimuth(station -> point) - Hz; each such target gets its residuals.
EXPORT HRESULT ITPSSetup_ComputeOrientation(void* ip)
{
	OBJ(Setup, s);
	if (!s->point)
		return E_FAIL;
	double kx, ky, e, n, h, sx = 0, sy = 0;
	s->Scale(kx, ky);
	s->Station(e, n, h);
	std::vector<Measurement*> used;
	for (auto& m : s->measurements->items)
	{
		Point* p = m->target->point.get();
		if (!m->active || m->usage != usageOrientation || !p)
			continue;
		double o = Azimuth(p->x * kx - e, p->y * ky - n) - m->hz;
		sx += sin(o), sy += cos(o);
		used.push_back(m.get());
	}
	if (used.empty())
		return E_FAIL;
	s->orientation = Azimuth(sx, sy);
	for (Measurement* m : used)
	{
		Ref<Point> c = Ref<Point>::Adopt(s->Compute(*m));
		Point* p = m->target->point.get();
		m->target->residual[0] = c->x - p->x, m->target->residual[1] = c->y - p->y, m->target->residual[2] = c->z - p->z;
	}
	return S_OK;
}

EXPORT HRESULT ITPSSetup_ComputeTargetPoint(void* ip, void* meas)
{
	OBJ(Setup, s);
	Measurement* m = As<Measurement>(meas);
	if (!m || !s->point)
		return E_INVALIDARG;
	m->target->point = Ref<Point>::Adopt(s->Compute(*m));
	return S_OK;
}

EXPORT HRESULT ITPSSetup_ComputeTargetPoints(void* ip)
{
	OBJ(Setup, s);
	if (!s->point)
		return E_FAIL;
	for (auto& m : s->measurements->items)
		if (m->active && m->usage != usageOrientation)
			m->target->point = Ref<Point>::Adopt(s->Compute(*m));
	return S_OK;
}

EXPORT HRESULT ITPSSetupOffsets_SetOffsets(void* ip, double x, double y, double z)
{
	OBJ(Setup, s);
	s->offset[0] = x, s->offset[1] = y, s->offset[2] = z;
	return S_OK;
}
EXPORT HRESULT ITPSSetupOffsets_GetOffsets(void* ip, double* x, double* y, double* z)
{
	OBJ(Setup, s);
	if (!x || !y || !z)
		return E_POINTER;
	*x = s->offset[0], *y = s->offset[1], *z = s->offset[2];
	return S_OK;
}
#define OFFSET(I, T, Prop, i) \
	EXPORT HRESULT I##_get_##Prop(void* ip, double* v) { OBJ(T, o); return OutValue(v, o->offset[i]); } \
	EXPORT HRESULT I##_put_##Prop(void* ip, double v) { OBJ(T, o); o->offset[i] = v; return S_OK; }
OFFSET(ITPSSetupOffsets, Setup, OffsetX, 0)
OFFSET(ITPSSetupOffsets, Setup, OffsetY, 1)
OFFSET(ITPSSetupOffsets, Setup, OffsetZ, 2)

// ---- measurements
EXPORT HRESULT ITPSMeasurement_SetObservations(void* ip, double hz, double v, double distance, int usage)
{
	OBJ(Measurement, m);
	m->hz = hz, m->v = v, m->distance = distance, m->usage = usage;
	return S_OK;
}
EXPORT HRESULT ITPSMeasurement_GetObservations(void* ip, double* hz, double* v, double* distance, int* usage, BOOL* active)
{
	OBJ(Measurement, m);
	if (!hz || !v || !distance || !usage || !active)
		return E_POINTER;
	*hz = m->hz, *v = m->v, *distance = m->distance, *usage = m->usage, *active = m->active;
	return S_OK;
}
EXPORT HRESULT ITPSMeasurement_get_Hz(void* ip, double* v) { OBJ(Measurement, m); return OutValue(v, m->hz); }
EXPORT HRESULT ITPSMeasurement_put_Hz(void* ip, double v) { OBJ(Measurement, m); m->hz = v; return S_OK; }
EXPORT HRESULT ITPSMeasurement_get_V(void* ip, double* v) { OBJ(Measurement, m); return OutValue(v, m->v); }
EXPORT HRESULT ITPSMeasurement_put_V(void* ip, double v) { OBJ(Measurement, m); m->v = v; return S_OK; }
EXPORT HRESULT ITPSMeasurement_get_Distance(void* ip, double* v) { OBJ(Measurement, m); return OutValue(v, m->distance); }
EXPORT HRESULT ITPSMeasurement_put_Distance(void* ip, double v) { OBJ(Measurement, m); m->distance = v; return S_OK; }
EXPORT HRESULT ITPSMeasurement_put_Usage(void* ip, int v) { OBJ(Measurement, m); m->usage = v; return S_OK; }
EXPORT HRESULT ITPSMeasurements_get_Usage(void* ip, int* v) { OBJ(Measurement, m); return OutValue(v, m->usage); }
EXPORT HRESULT IMeasurement_get_Active(void* ip, BOOL* v) { OBJ(Measurement, m); return OutValue<BOOL>(v, m->active); }
EXPORT HRESULT IMeasurement_put_Active(void* ip, BOOL v) { OBJ(Measurement, m); m->active = v != 0; return S_OK; }
EXPORT HRESULT IMeasurement_get_Target(void* ip, void** v) { OBJ(Measurement, m); return OutObject(v, m->target); }
EXPORT HRESULT IMeasurement_putref_Target(void* ip, void* t)
{
	OBJ(Measurement, m);
	Target* target = As<Target>(t);
	if (!target)
		return E_INVALIDARG;
	m->target = Ref<Target>(target);
	return S_OK;
}

EXPORT HRESULT ITPSMeasurementOffsets_SetOffsets(void* ip, double left, double along, double height)
{
	OBJ(Measurement, m);
	m->offset[0] = left, m->offset[1] = along, m->offset[2] = height;
	return S_OK;
}
EXPORT HRESULT ITPSMeasurementOffsets_GetOffsets(void* ip, double* left, double* along, double* height)
{
	OBJ(Measurement, m);
	if (!left || !along || !height)
		return E_POINTER;
	*left = m->offset[0], *along = m->offset[1], *height = m->offset[2];
	return S_OK;
}
OFFSET(ITPSMeasurementOffsets, Measurement, OffsetLeft, 0)
OFFSET(ITPSMeasurementOffsets, Measurement, OffsetAlong, 1)
OFFSET(ITPSMeasurementOffsets, Measurement, OffsetHeight, 2)

// ---- the container
EXPORT HRESULT IMeasurementContainer_get_NumMeasurements(void* ip, int* v) { OBJ(Container, c); return OutValue(v, (int)c->items.size()); }
EXPORT HRESULT IMeasurementContainer_Add(void* ip, void* meas)
{
	OBJ(Container, c);
	Measurement* m = As<Measurement>(meas);
	if (!m)
		return E_INVALIDARG;
	c->items.push_back(Ref<Measurement>(m));
	return S_OK;
}
EXPORT HRESULT IMeasurementContainer_Get(void* ip, int i, void** v)
{
	OBJ(Container, c);
	if (i < 0 || (size_t)i >= c->items.size())
		return E_INVALIDARG;
	return OutObject(v, c->items[i]);
}
EXPORT HRESULT IMeasurementContainer_Remove(void* ip, int i)
{
	OBJ(Container, c);
	if (i < 0 || (size_t)i >= c->items.size())
		return E_INVALIDARG;
	c->items.erase(c->items.begin() + i);
	return S_OK;
}
EXPORT HRESULT IMeasurementContainer_RemoveAll(void* ip)
{
	OBJ(Container, c);
	c->items.clear();
	return S_OK;
}

// ---- targets
EXPORT HRESULT ITarget_get_Point(void* ip, void** v) { OBJ(Target, t); return OutObject(v, t->point); }
EXPORT HRESULT ITarget_putref_Point(void* ip, void* pt) { OBJ(Target, t); t->point = Ref<Point>(As<Point>(pt)); return S_OK; }
EXPORT HRESULT ITPSTarget_get_PrismHeight(void* ip, double* v) { OBJ(Target, t); return OutValue(v, t->prismHeight); }
EXPORT HRESULT ITPSTarget_put_PrismHeight(void* ip, double v) { OBJ(Target, t); t->prismHeight = v; return S_OK; }
EXPORT HRESULT ITargetPointResiduals_SetResiduals(void* ip, double x, double y, double z)
{
	OBJ(Target, t);
	t->residual[0] = x, t->residual[1] = y, t->residual[2] = z;
	return S_OK;
}
EXPORT HRESULT ITargetPointResiduals_GetResiduals(void* ip, double* x, double* y, double* z)
{
	OBJ(Target, t);
	if (!x || !y || !z)
		return E_POINTER;
	*x = t->residual[0], *y = t->residual[1], *z = t->residual[2];
	return S_OK;
}
#define RESIDUAL(Prop, i) \
	EXPORT HRESULT ITargetPointResiduals_get_##Prop(void* ip, double* v) { OBJ(Target, t); return OutValue(v, t->residual[i]); } \
	EXPORT HRESULT ITargetPointResiduals_put_##Prop(void* ip, double v) { OBJ(Target, t); t->residual[i] = v; return S_OK; }
RESIDUAL(ResidualX, 0)
RESIDUAL(ResidualY, 1)
RESIDUAL(ResidualZ, 2)
