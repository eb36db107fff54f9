// Stands in for the link between the native libraries and the spatial-reference maths: Geometry,
// DataSources and RenderEngine project coordinates and measure geographic distances through it; the
// SpatialReferences stand-in installs its functions (SetSpatialApi) when it loads.
#pragma once
#include "core.h"

struct SpatialApi
{
	// Transforms n points (xyz in place, types = alrinorPointType per point) from the spatial
	// reference `from` (with its datum transformation fromTrf) to `to` through the datum
	// transformation toTrf; toType = the alrinorPointType wanted (0: the natural type of `to`).
	HRESULT (*project)(const Object* from, const Object* fromTrf, const Object* to, const Object* toTrf,
		int toType, double* xyz, int* types, size_t n);
	// For a geographic spatial reference: the ellipsoid's semi-major axis (metres) and flattening,
	// and the size of its angular unit in radians; false for any other.
	bool (*geographic)(const Object* sr, double* a, double* f, double* radPerUnit);
};

// The functions in force (the defaults project only between equal spatial references).
const SpatialApi& Spatial();
void SetSpatialApi(const SpatialApi& api);
