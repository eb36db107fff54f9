/*
 * Declares the root geometry wrapper. It adds no members of its own and inherits the geometry
 * type, spatial reference, emptiness, envelope and projection members from _IGeometry. Its own
 * code is conversion. Implicit operators lift each concrete geometry wrapper to IGeometry without
 * a cast, while explicit operators convert from IClone, IPointCollection, ISegmentCollection,
 * IRelationalOperator and ITransform, plus one back to IClone. Every operator returns null for
 * null input and otherwise calls QueryInterface.
 */
using ALRINOR.Zeno.SpatialReferences;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    [Guid("312C4E1B-0A20-480E-885F-E8C9C29652A1")]
    // Root COM Class of all geometries
    public class IGeometry : _IGeometry
    {
        #region Constructors
        #endregion // Constructors

        #region C# interfaces
        #endregion // C# Methods


        #region Type-Casting
        /// <summary>
        /// These implicit conversions let an envelope, point, curve, segment, line, arc, polyline
        /// or polygon wrapper be passed wherever an IGeometry parameter is expected. A null source
        /// yields null rather than an exception.
        /// </summary>
        public static implicit operator IGeometry(IEnvelope i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(IPoint i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(ICurve i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(ISegment i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(IPolycurve i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(IStraightLine i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(ICircularArc i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(IPolyline i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(IPolygon i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(PolylineClass i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry(PolygonClass i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        /// <summary>
        /// Explicit operators need a written cast at the call site, for example (IGeometry)clone,
        /// and they cover the conversions to and from interfaces that are not geometry wrappers.
        /// </summary>
        public static explicit operator IClone(IGeometry i)
        { return (i != null ? i.QueryInterface<IClone>() : null); }
        public static explicit operator IGeometry(IClone i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static explicit operator IGeometry(IPointCollection i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static explicit operator IGeometry(ISegmentCollection i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static explicit operator IGeometry(IRelationalOperator i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static explicit operator IGeometry(ITransform i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        #endregion // Type-Casting

    }
}
