/*
 * Describes a point as bit flags, with one bit each for the height kind, the coordinate kind and a
 * control or construction role, and named combinations for the common pairs.
 */
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [System.Runtime.InteropServices.GuidAttribute("DFFEEB37-2A5D-45B2-B7A1-3AEDAA3EA1A1")]
    [Flags]
    public enum alrinorPointType
    {
        alrinorPointTypeUnknown = 0,
        alrinorPointTypeOrthometricHeight = 1,
        alrinorPointTypeEllipsoidalHeight = 2,
        alrinorPointTypeGeographic = 4,
        alrinorPointTypeCartesian = 8,
        alrinorPointTypeProjected = 16,
        alrinorPointTypeControl = 32,
        alrinorPointTypeConstruction = 64,
        /// <summary>
        /// Each combined member is a plain OR; for example, Projected 16 | OrthometricHeight 1
        /// gives 17. Test a single trait with (value &amp; flag) != 0, because unnamed mixes such
        /// as Geographic | Projected = 20 are also valid values.
        /// </summary>
        alrinorPointTypeCartesianEllipsoidal = alrinorPointTypeCartesian | alrinorPointTypeEllipsoidalHeight,
        alrinorPointTypeCartesianOrthometric = alrinorPointTypeCartesian | alrinorPointTypeOrthometricHeight,
        alrinorPointTypeGeographicEllipsoidal = alrinorPointTypeGeographic | alrinorPointTypeEllipsoidalHeight,
        alrinorPointTypeGeographicOrthometric = alrinorPointTypeGeographic | alrinorPointTypeOrthometricHeight,
        alrinorPointTypeProjectedEllipsoidal = alrinorPointTypeProjected | alrinorPointTypeEllipsoidalHeight,
        alrinorPointTypeProjectedOrthometric = alrinorPointTypeProjected | alrinorPointTypeOrthometricHeight,
    }
}
