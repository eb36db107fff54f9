using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region ISegment

    /// <summary>
    /// Members shared by straight lines and circular arcs.
    /// </summary>
    [Guid("19149C88-ACCD-4B15-9C07-6B9C6ADEA41F")]
    public class _ISegment : _ICurve
    {
        /// <summary>
        /// The direction at the start point is read-only here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ISegment_get_DirectionAtStartPoint")]
        private static extern Int32 ISegment_get_DirectionAtStartPoint(IntPtr ipI, out double dDirection);

        /// <summary>
        /// [property] DirectionAtStartPoint : double
        ///  
        /// Description: Indicates the direction at the start point of a segment
        /// </summary>
        public double DirectionAtStartPoint
        {
            // The value comes straight from the native export, with no unit conversion in this
            // wrapper.
            get { return GetProperty(ISegment_get_DirectionAtStartPoint); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ISegment_get_DirectionAtEndPoint")]
        private static extern Int32 ISegment_get_DirectionAtEndPoint(IntPtr ipI, out double dDirection);

        /// <summary>
        /// [property] DirectionAtEndPoint : double
        ///  
        /// Description: Indicates the direction at the end point of a segment
        /// </summary>
        public double DirectionAtEndPoint
        {
            // For a straight line this is expected to match DirectionAtStartPoint, while on an arc
            // the two directions generally differ.
            get { return GetProperty(ISegment_get_DirectionAtEndPoint); }
        }
    }


    /// <summary>
    /// Public segment type. Straight lines and arcs convert to it implicitly, while conversions
    /// from wider interfaces are explicit and give null when the interface is not supported.
    /// </summary>
    [Guid("C5184AFD-9BC8-4833-A5C0-A96848E6DEC9")]
    public class ISegment : _ISegment
    {
        /// <summary>
        /// [conversion operator] IStraightLine => ISegment
        /// 
        /// Description: Implicitly convert the class IStraightLine to ISegment
        /// </summary>
        /// <param name="i">IStraightLine instance</param>
        /// <returns>Converted ISegment instance, or null if the operation is not supported</returns>
        public static implicit operator ISegment(IStraightLine i) { return i == null ? null : i.QueryInterface<ISegment>(); }

        /// <summary>
        /// [conversion operator] ICircularArc => ISegment
        /// 
        /// Description: Implicitly convert the class ICircularArc to ISegment
        /// </summary>
        /// <param name="i">ICircularArc instance</param>
        /// <returns>Converted ISegment instance, or null if the operation is not supported</returns>
        public static implicit operator ISegment(ICircularArc i) { return i == null ? null : i.QueryInterface<ISegment>(); }

        /// <summary>
        /// [conversion operator] ICurve => ISegment
        /// 
        /// Description: Convert the interface ICurve to ISegment
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted ISegment instance, or null if the operation is not supported</returns>
        public static explicit operator ISegment(ICurve i) { return i == null ? null : i.QueryInterface<ISegment>(); }

        /// <summary>
        /// [conversion operator] IGeometry => ISegment
        /// 
        /// Description: Convert the interface IGeometry to ISegment
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted ISegment instance, or null if the operation is not supported</returns>
        public static explicit operator ISegment(IGeometry i) { return i == null ? null : i.QueryInterface<ISegment>(); }

        /// <summary>
        /// [conversion operator] ITransform => ISegment
        /// 
        /// Description: Convert the interface ITransform to ISegment
        /// </summary>
        /// <param name="i">ITransform instance</param>
        /// <returns>Converted ISegment instance, or null if the operation is not supported</returns>
        public static explicit operator ISegment(ITransform i) { return i == null ? null : i.QueryInterface<ISegment>(); }
    }

    #endregion
}
