/*
 * Declares a wrapper that inherits DatumTransformation and the base geometry members through
 * _IGeometry2 and otherwise only provides conversions. Implicit operators run both ways between
 * IGeometry and IGeometry2 and lift each concrete geometry wrapper straight to IGeometry2.
 * Explicit operators cover IClone, IPointCollection, ISegmentCollection, IRelationalOperator and
 * ITransform. Every operator returns null for null input and otherwise asks the source for the
 * target through QueryInterface.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    [Guid("92951A63-CA2D-4796-B196-3ED5AAD949F8")]
    public class IGeometry2 : _IGeometry2
    {
        #region Constructors
        #endregion // Constructors

        #region C# interfaces
        #endregion // C# Methods

        #region Type-Casting
        /// <summary>
        /// Because IGeometry and IGeometry2 convert implicitly in both directions, code can move
        /// freely between them. Each move issues its own QueryInterface call.
        /// </summary>
        public static implicit operator IGeometry(IGeometry2 i)
        { return (i != null ? i.QueryInterface<IGeometry>() : null); }
        public static implicit operator IGeometry2(IGeometry i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        /// <summary>
        /// Direct operators from each concrete wrapper are needed because C# never chains two
        /// user-defined conversions implicitly, so an IPoint could not reach IGeometry2 by way of
        /// IGeometry.
        /// </summary>
        public static implicit operator IGeometry2(IEnvelope i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(IPoint i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(ICurve i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(ISegment i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(IPolycurve i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(IStraightLine i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(ICircularArc i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(IPolyline i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(IPolygon i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(PolylineClass i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static implicit operator IGeometry2(PolygonClass i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        /// <summary>
        /// The cast to IClone is explicit, so code must write (IClone)geometry2, and a null source
        /// passes through as null.
        /// </summary>
        public static explicit operator IClone(IGeometry2 i)
        { return (i != null ? i.QueryInterface<IClone>() : null); }
        public static explicit operator IGeometry2(IClone i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static explicit operator IGeometry2(IPointCollection i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static explicit operator IGeometry2(ISegmentCollection i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static explicit operator IGeometry2(IRelationalOperator i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        public static explicit operator IGeometry2(ITransform i)
        { return (i != null ? i.QueryInterface<IGeometry2>() : null); }
        #endregion // Type-Casting
    }
}
