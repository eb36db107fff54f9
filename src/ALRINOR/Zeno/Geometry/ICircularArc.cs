using ALRINOR.Zeno;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region ICircularArc

    /// <summary>
    /// The circular arc wrapper derives directly from _ISegment. It declares its own setters for
    /// center point, center angle and radius, each of which changes the arc's geometry on the
    /// native side.
    /// </summary>
    [Guid("F348FA4E-FC7B-4655-992C-2059439ABB85")]
    public class ICircularArc : _ISegment
    {
        /// <summary>
        /// The center point is passed by reference to the native side, and null becomes
        /// IntPtr.Zero.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_putref_CenterPoint")]
        private static extern Int32 ICircularArc_putref_CenterPoint(IntPtr ipI, IntPtr ipPt);

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_get_CenterPoint")]
        private static extern Int32 ICircularArc_get_CenterPoint(IntPtr ipI, out IntPtr ipPt);

        /// <summary>
        /// [property] CenterPoint : IPoint
        ///  
        /// Description: Sets or returns the center point of the Arc.
        /// </summary>
        public IPoint CenterPoint
        {
            // As with the curve end points, a null center is sent as IntPtr.Zero and left to the
            // native side to reject.
            set { SetProperty<IPoint>(ICircularArc_putref_CenterPoint, value == null ? IntPtr.Zero : value.m_ip); }
            get { return GetProperty<IPoint>(ICircularArc_get_CenterPoint); }
        }


        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_put_CenterAngle")]
        private static extern Int32 ICircularArc_put_CenterAngle(IntPtr ipI, double dAngle);

        /// <summary>
        /// [property] CenterAngle : double
        ///  
        /// Description: Sets the center angle of the Arc in radians. The angle is expressed counterclockwise or
        /// clockwise depending on the orientation of the Arc (end and start points).
        /// 
        /// </summary>
        public double CenterAngle
        {
            // The getter uses the get export declared further down. Only declaration order differs
            // from the other properties, so this has no effect on behaviour.
            get { return GetProperty(ICircularArc_get_CenterAngle); }
            // The angle is in radians, and its sign follows the arc orientation. For example, a
            // half circle is about 3.14159, or its negative when the direction is reversed.
            set { SetProperty(ICircularArc_put_CenterAngle, value); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_get_CenterAngle")]
        private static extern Int32 ICircularArc_get_CenterAngle(IntPtr ipI, out double dAngle);


        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_put_Radius")]
        private static extern Int32 ICircularArc_put_Radius(IntPtr ipI, double dRadius);

        /// <summary>
        /// [property] Radius : double
        ///  
        /// Description: Sets the radius of the Arc.
        /// </summary>
        public double Radius
        {
            // Setting the radius with the same end points changes the arc's center angle and
            // length on the native side.
            get { return GetProperty(ICircularArc_get_Radius); }
            set { SetProperty(ICircularArc_put_Radius, value); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_get_Radius")]
        private static extern Int32 ICircularArc_get_Radius(IntPtr ipI, out double dRadius);


        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_get_ChordHeight")]
        private static extern Int32 ICircularArc_get_ChordHeight(IntPtr ipI, out double dChord);

        /// <summary>
        /// [property] ChordHeight : double
        ///  
        /// Description: Returns the distance between the centre point of the arc and the closure chord.
        /// </summary>
        public double ChordHeight
        {
            // The property is read-only and derived from the radius and center angle. For example,
            // with radius 10 and a half-circle angle the chord passes through the center, so the
            // height is 10.
            get { return GetProperty(ICircularArc_get_ChordHeight); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_Complement")]
        private static extern Int32 ICircularArc_Complement(IntPtr ipI);

        /// <summary>
        /// [function] Complement : void
        ///  
        /// Description: Replaces the existing Arc with one that has the same start point but a different orientation and
        /// a different angle to the end point.
        /// </summary>
        public void Complement()
        {
            // This call ignores the HRESULT, so a failed complement leaves the arc unchanged
            // without raising an exception.
            ICircularArc_Complement(m_ip);
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICircularArc_IsClockwise")]
        private static extern Int32 ICircularArc_IsClockwise(IntPtr ipI, out bool bClockwise);

        /// <summary>
        /// [function] IsClockwise : bool
        ///  
        /// Description: Return the orientation of the arc (TRUE= clockwise, FALSE= counter clockwise)
        /// </summary>
        public bool IsClockwise()
        {
            bool bClockwise;
            // The HRESULT is not checked here. If the call fails, the returned flag is whatever
            // the out parameter holds.
            ICircularArc_IsClockwise(m_ip, out bClockwise);
            return bClockwise;
        }

        /// <summary>
        /// [conversion operator] IGeometry => ICircularArc
        /// 
        /// Description: Convert the interface IGeometry to ICircularArc
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted ICircularArc instance, or null if the operation is not supported</returns>
        public static explicit operator ICircularArc(IGeometry i) { return i == null ? null : i.QueryInterface<ICircularArc>(); }

        /// <summary>
        /// [conversion operator] ICurve => ICircularArc
        /// 
        /// Description: Convert the interface ICurve to ICircularArc
        /// </summary>
        /// <param name="i">ICurve instance</param>
        /// <returns>Converted ICircularArc instance, or null if the operation is not supported</returns>
        public static explicit operator ICircularArc(ICurve i) { return i == null ? null : i.QueryInterface<ICircularArc>(); }

        /// <summary>
        /// [conversion operator] ISegment => ICircularArc
        /// 
        /// Description: Convert the interface ISegment to ICircularArc
        /// </summary>
        /// <param name="i">ISegment instance</param>
        /// <returns>Converted ICircularArc instance, or null if the operation is not supported</returns>
        public static explicit operator ICircularArc(ISegment i) { return i == null ? null : i.QueryInterface<ICircularArc>(); }

        /// <summary>
        /// [conversion operator] ITransform => ICircularArc
        /// 
        /// Description: Convert the interface ITransform to ICircularArc
        /// </summary>
        /// <param name="i">ITransform instance</param>
        /// <returns>Converted ICircularArc instance, or null if the operation is not supported</returns>
        public static explicit operator ICircularArc(ITransform i) { return i == null ? null : i.QueryInterface<ICircularArc>(); }
    }

    #endregion
}
