using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region IStraightLine

    /// <summary>
    /// This class derives directly from _ISegment rather than from ISegment, so it does not inherit
    /// the ISegment conversion operators. A straight line has no members beyond those of a segment.
    /// </summary>
    [Guid("1224A87B-CC3E-4414-AC64-BB3A06014D8E")]
    public class IStraightLine : _ISegment
    {
        /// <summary>
        /// [conversion operator] IGeometry => IStraightLine
        /// 
        /// Description: Convert the interface IGeometry to IStraightLine
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted IStraightLine instance, or null if the operation is not supported</returns>
        public static explicit operator IStraightLine(IGeometry i) { return i == null ? null : i.QueryInterface<IStraightLine>(); }

        /// <summary>
        /// [conversion operator] ICurve => IStraightLine
        /// 
        /// Description: Convert the interface ICurve to IStraightLine
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted IStraightLine instance, or null if the operation is not supported</returns>
        public static explicit operator IStraightLine(ICurve i) { return i == null ? null : i.QueryInterface<IStraightLine>(); }

        /// <summary>
        /// [conversion operator] ISegment => IStraightLine
        /// 
        /// Description: Convert the interface ISegment to IStraightLine
        /// </summary>
        /// <param name="i">ISegment instance</param>
        /// <returns>Converted IStraightLine instance, or null if the operation is not supported</returns>
        public static explicit operator IStraightLine(ISegment i) { return i == null ? null : i.QueryInterface<IStraightLine>(); }

        /// <summary>
        /// [conversion operator] ITransform => IStraightLine
        /// 
        /// Description: Convert the interface ITransform to IStraightLine
        /// </summary>
        /// <param name="i">ITransform instance</param>
        /// <returns>Converted IStraightLine instance, or null if the operation is not supported</returns>
        public static explicit operator IStraightLine(ITransform i) { return i == null ? null : i.QueryInterface<IStraightLine>(); }
}

    #endregion
}
