using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region IPolycurve

    /// <summary>
    /// This class adds no members of its own. Polycurves share only the curve members.
    /// </summary>
    [Guid("3E11D8A2-C226-434B-9983-FCC9CA8F4874")]
    public class _IPolycurve : _ICurve
    {
    }

    /// <summary>
    /// The implicit conversions run from polyline and polygon toward polycurve. Narrowing from
    /// ICurve or IGeometry is explicit because a plain segment may not support the interface.
    /// </summary>
    [Guid("A63F01B4-6F29-45E1-BD8B-EDB7229F42D0")]
    public class IPolycurve : _IPolycurve
    {
        /// <summary>
        /// [conversion operator] IPolyline => IPolycurve
        /// 
        /// Description: Implicitly convert the class IPolyline to IPolycurve
        /// </summary>
        /// <param name="i">IPolyline instance</param>
        /// <returns>Converted IPolycurve instance, or null if the operation is not supported</returns>
        public static implicit operator IPolycurve(IPolyline i) { return i == null ? null : i.QueryInterface<IPolycurve>(); }

        /// <summary>
        /// [conversion operator] IPolygon => IPolycurve
        /// 
        /// Description: Implicitly convert the class IPolygon to IPolycurve
        /// </summary>
        /// <param name="i">IPolygon instance</param>
        /// <returns>Converted IPolycurve instance, or null if the operation is not supported</returns>
        public static implicit operator IPolycurve(IPolygon i) { return i == null ? null : i.QueryInterface<IPolycurve>(); }

        /// <summary>
        /// [conversion operator] ICurve => IPolycurve
        /// 
        /// Description: Convert the interface ICurve to IPolycurve
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted IPolycurve instance, or null if the operation is not supported</returns>
        public static explicit operator IPolycurve(ICurve i) { return i == null ? null : i.QueryInterface<IPolycurve>(); }

        /// <summary>
        /// [conversion operator] IGeometry => IPolycurve
        /// 
        /// Description: Convert the interface IGeometry to IPolycurve
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted IPolycurve instance, or null if the operation is not supported</returns>
        public static explicit operator IPolycurve(IGeometry i) { return i == null ? null : i.QueryInterface<IPolycurve>(); }
    }

    #endregion
}
