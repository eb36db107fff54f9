using ALRINOR.Zeno;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    #region ICurve

    /// <summary>
    /// Base wrapper for the native curve interface. Every member passes m_ip as the first argument
    /// to an export of the "Geometry" library, and a negative HRESULT from that export is treated
    /// as failure.
    /// </summary>
    [Guid("A6600545-6917-4D7E-B9A9-0CBA24D85006")]
    public class _ICurve : _IGeometry2
    {
        /// <summary>
        /// The putref export takes the point's native pointer itself. A null point is passed as
        /// IntPtr.Zero, so how a cleared start point is handled is up to the native side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_putref_StartPoint")]
        private static extern Int32 ICurve_putref_StartPoint(IntPtr ipI, IntPtr ipPt);

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_get_StartPoint")]
        private static extern Int32 ICurve_get_StartPoint(IntPtr ipI, out IntPtr ipPt);

        /// <summary>
        /// [property] StartPoint : IPoint
        ///  
        /// Description: Indicates starting point of the Curve
        /// 
        /// </summary>
        public IPoint StartPoint
        {
            // A null value is sent as IntPtr.Zero instead of throwing here, so any rejection of a
            // null point comes back through the HRESULT that SetProperty receives.
            set { SetProperty<IPoint>(ICurve_putref_StartPoint, value == null ? IntPtr.Zero : value.m_ip); }
            get { return GetProperty<IPoint>(ICurve_get_StartPoint); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_putref_EndPoint")]
        private static extern Int32 ICurve_putref_EndPoint(IntPtr ipI, IntPtr ipPt);

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_get_EndPoint")]
        private static extern Int32 ICurve_get_EndPoint(IntPtr ipI, out IntPtr ipPt);

        /// <summary>
        /// [property] EndPoint : IPoint
        ///  
        /// Description: Indicates ending point of the Curve
        /// 
        /// </summary>
        public IPoint EndPoint
        {
            // The null handling matches StartPoint: a null point is sent as IntPtr.Zero and the
            // native export decides what that means.
            set { SetProperty<IPoint>(ICurve_putref_EndPoint, value == null ? IntPtr.Zero : value.m_ip); }
            get { return GetProperty<IPoint>(ICurve_get_EndPoint); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_get_Length")]
        private static extern Int32 ICurve_get_Length(IntPtr ipI, out double dLength);

        /// <summary>
        /// [property] Length : double
        ///  
        /// Description: Indicates length of the Curve
        /// 
        /// </summary>
        public double Length
        {
            // This property is read-only because there is no put export for length. Length changes
            // only through the end points or the subclass geometry.
            get { return GetProperty(ICurve_get_Length); }
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_SetPoints")]
        private static extern Int32 ICurve_SetPoints(IntPtr ipI, IntPtr ipStartPt, IntPtr ipEndPt);

        /// <summary>
        /// [function] SetPoints : void
        ///  
        /// Description: Defines the curve by specifying its end points
        /// 
        /// Parameters:
        /// ====================
        /// StartPt : IPoint
        /// Start point
        /// 
        /// EndPt : IPoint
        /// End point
        /// 
        /// </summary>
        public void SetPoints(IPoint StartPt, IPoint EndPt)
        {
            // Either end point may be null, and each null is sent as IntPtr.Zero. One call sets
            // both ends, so there is no moment where the curve has a new start but its old end.
            int hr = ICurve_SetPoints(m_ip, StartPt == null ? IntPtr.Zero : StartPt.m_ip, EndPt == null ? IntPtr.Zero : EndPt.m_ip);
            // A negative HRESULT means failure and is raised with the native code kept, so callers
            // can tell native errors apart. Zero or positive codes count as success.
            if (hr < 0) throw new COMException("Failed to call method.", hr);
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_GetPoints")]
        private static extern Int32 ICurve_GetPoints(IntPtr ipI, out IntPtr ipStartPt, out IntPtr ipEndPt);

        /// <summary>
        /// [function] GetPoints : void
        ///  
        /// Description: Returns the endpoints of the curve. This request is more efficient then calling StartPoint
        /// or EndPoint separately.
        /// 
        /// Parameters:
        /// ====================
        /// StartPt : IPoint
        /// Start point
        /// 
        /// EndPt : IPoint
        /// End point
        /// 
        /// </summary>
        public void GetPoints(out IPoint StartPt, out IPoint EndPt)
        {
            // The two pointers stay local until the HRESULT has been checked, so the out
            // parameters are assigned only after a successful call.
            IntPtr ipStartPt;
            IntPtr ipEndPt;
            int hr = ICurve_GetPoints(m_ip, out ipStartPt, out ipEndPt);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
            // The returned native pointers are wrapped as IPoint only after the check, so a failed
            // call never leaves partly built wrappers behind.
            StartPt = GetInstance<IPoint>(ipStartPt);
            EndPt = GetInstance<IPoint>(ipEndPt);
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_ReverseOrientation")]
        private static extern Int32 ICurve_ReverseOrientation(IntPtr ipI);

        /// <summary>
        /// [function] ReverseOrientation : void
        ///  
        /// Description: Reverses the order of the points that define this curve. This changes the value of the
        /// StartPoint and EndPoint properties
        /// 
        /// </summary>
        public void ReverseOrientation()
        {
            // The orientation is reversed in place on the native object. Distances measured along
            // the curve before the call are from the old start point afterwards.
            int hr = ICurve_ReverseOrientation(m_ip);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_ComputePointAtDistance")]
        private static extern Int32 ICurve_ComputePointAtDistance(IntPtr ipI, double dDistAlongCurve, double dDistFromCurve, Int32 eExtensionType, IntPtr ipPt, IntPtr ipPtOnCurve);

        /// <summary>
        /// [function] ComputePointAtDistance : void
        ///  
        /// Description: Computes the coordinates of a point on a curve that is a specified distance from a starting
        /// point along the curve and from the curve itself. Can only be used with straight lines, circular arcs 
        /// and polylines with straight lines and circular arcs as segments
        /// 
        /// Parameters:
        /// ====================
        /// DistAlongCurve : double
        /// Distance along the curve from the starting point of the curve
        /// 
        /// DistFromCurve : double
        /// Distance from the curve
        /// 
        /// ExtensionType : alrinorSegmentExtensionType
        /// Segment extension type
        /// 
        /// Pt : IPoint
        /// Target Point
        /// 
        /// PtOnCurve : IPoint
        /// Point on the curve
        /// 
        /// </summary>
        public void ComputePointAtDistance(double dDistAlongCurve, double dDistFromCurve, alrinorSegmentExtensionType eExtensionType, IPoint Pt, IPoint PtOnCurve)
        {
            // Pt and PtOnCurve are existing points that the native side writes into, not new
            // results. A null point is passed as IntPtr.Zero. The enum is sent as its Int32 value,
            // so the native side must know every member.
            int hr = ICurve_ComputePointAtDistance(m_ip, dDistAlongCurve, dDistFromCurve, (Int32)eExtensionType, Pt == null ? IntPtr.Zero : Pt.m_ip, PtOnCurve == null ? IntPtr.Zero : PtOnCurve.m_ip);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
        }

        [System.Runtime.InteropServices.DllImport("Geometry", EntryPoint = "ICurve_ComputePointPerpendicular")]
        private static extern Int32 ICurve_ComputePointPerpendicular(IntPtr ipI, IntPtr ipPt, Int32 eExtensionType, out double dDistAlongCurve, out double dDistFromCurve, IntPtr ipPtOnCurve);

        /// <summary>
        /// [function] ComputePointPerpendicular : void
        ///  
        /// Description: Returns the distance from an external point to the curve and the distance along the curve
        /// of the perpendicular to the curve through the point. Can only be used with polyline, circular arc and
        /// straight line 
        /// 
        /// Parameters:
        /// ====================
        /// Pt : IPoint
        /// Target point
        /// 
        /// ExtensionType : alrinorSegmentExtensionType
        /// Segment Extension Type
        /// 
        /// DistAlongCurve : double
        /// Distance along the curve
        /// 
        /// DistFromCurve : double
        /// Distance from the curve
        /// 
        /// PtOnCurve : IPoint
        /// Point on the curve
        /// 
        /// </summary>
        public void ComputePointPerpendicular(IPoint Pt, alrinorSegmentExtensionType eExtensionType, out double dDistAlongCurve, out double dDistFromCurve, IPoint PtOnCurve)
        {
            // The two distances come back through plain double out parameters. PtOnCurve must be a
            // point the caller has already created if the foot of the perpendicular is wanted;
            // null passes IntPtr.Zero.
            int hr = ICurve_ComputePointPerpendicular(m_ip, Pt == null ? IntPtr.Zero : Pt.m_ip, (Int32)eExtensionType, out dDistAlongCurve, out dDistFromCurve, PtOnCurve == null ? IntPtr.Zero : PtOnCurve.m_ip);
            if (hr < 0) throw new COMException("Failed to call method.", hr);
        }


    }

    /// <summary>
    /// Public curve type. Each conversion asks the native object for the ICurve interface and
    /// returns null for a null input instead of throwing.
    /// </summary>
    [Guid("BB47E8CB-C614-40F3-A471-47E21CA52F6E")]
    public class ICurve : _ICurve
    {
        /// <summary>
        /// [conversion operator] ISegment => ICurve
        /// 
        /// Description: Implicitly convert the class ISegment to ICurve
        /// </summary>
        /// <param name="i">ISegment instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(ISegment i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IPolycurve => ICurve
        /// 
        /// Description: Implicitly convert the class IPolycurve to ICurve
        /// </summary>
        /// <param name="i">IPolycurve instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IPolycurve i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IStraightLine => ICurve
        /// 
        /// Description: Implicitly convert the class IStraightLine to ICurve
        /// </summary>
        /// <param name="i">IStraightLine instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IStraightLine i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] ICircularArc => ICurve
        /// 
        /// Description: Implicitly convert the class ICircularArc to ICurve
        /// </summary>
        /// <param name="i">ICircularArc instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(ICircularArc i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IPolyline => ICurve
        /// 
        /// Description: Implicitly convert the class IPolyline to ICurve
        /// </summary>
        /// <param name="i">IPolyline instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IPolyline i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IPolygon => ICurve
        /// 
        /// Description: Implicitly convert the class IPolygon to ICurve
        /// </summary>
        /// <param name="i">IPolygon instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static implicit operator ICurve(IPolygon i) { return i == null ? null : i.QueryInterface<ICurve>(); }

        /// <summary>
        /// [conversion operator] IGeometry => ICurve
        /// 
        /// Description: Convert the interface IGeometry to ICurve
        /// </summary>
        /// <param name="i">IGeometry instance</param>
        /// <returns>Converted ICurve instance, or null if the operation is not supported</returns>
        public static explicit operator ICurve(IGeometry i) { return i == null ? null : i.QueryInterface<ICurve>(); }
    }

    #endregion
}
