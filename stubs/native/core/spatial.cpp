// Stands in for the link between the native libraries and the spatial-reference maths: the functions
// in force until the SpatialReferences stand-in installs its own.
#include "spatial.h"

namespace
{
bool SameReference(const Object* a, const Object* b)
{
	return a == b || !a || !b || a->IsEqual(*b);
}

HRESULT ProjectSame(const Object* from, const Object* fromTrf, const Object* to, const Object* toTrf,
	int toType, double* xyz, int* types, size_t n)
{
	if (!SameReference(from, to))
		return E_NOTIMPL;
	for (size_t i = 0; toType && i < n; i++)
		types[i] = toType;
	return S_OK;
}

bool NotGeographic(const Object* sr, double* a, double* f, double* radPerUnit)
{
	return false;
}

SpatialApi& Api()
{
	static SpatialApi api = {ProjectSame, NotGeographic};
	return api;
}
}

const SpatialApi& Spatial()
{
	return Api();
}

void SetSpatialApi(const SpatialApi& api)
{
	Api() = api;
}
