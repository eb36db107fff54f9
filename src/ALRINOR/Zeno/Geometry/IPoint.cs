/*
 * Wraps a native point. X, Y, Z, Id and Type are properties read and written through the inherited
 * GetProperty and SetProperty helpers. The methods forward the wrapper's m_ip pointer to exports
 * of the "Geometry" library. SetCoordinates and GetCoordinates move all coordinates and the point
 * type in one call. The Compute methods work out offsets, directions, distances or points relative
 * to this point, and Project reprojects it. Point arguments are passed by their m_ip, with null
 * turned into IntPtr.Zero, and a negative native status becomes a COMException carrying that code.
 */
using ALRINOR.Zeno.SpatialReferences;
using System;
using System.Runtime.InteropServices;
namespace ALRINOR.Zeno.Geometry
{
    [Guid("A6F642E2-20F8-415F-B402-438DDF4DBD77")]
    public class IPoint : _IGeometry2
    {
        #region C interfaces

        [DllImport("Geometry")]
        private static extern int IPoint_put_Id(IntPtr ipI, int lId);

        [DllImport("Geometry")]
        private static extern int IPoint_get_Id(IntPtr ipI, out int plId);

        [DllImport("Geometry")]
        private static extern int IPoint_put_X(IntPtr ipI, double dX);

        [DllImport("Geometry")]
        private static extern int IPoint_get_X(IntPtr ipI, out double dX);

        [DllImport("Geometry")]
        private static extern int IPoint_put_Y(IntPtr ipI, double dY);

        [DllImport("Geometry")]
        private static extern int IPoint_get_Y(IntPtr ipI, out double dY);

        [DllImport("Geometry")]
        private static extern int IPoint_put_Z(IntPtr ipI, double dZ);

        [DllImport("Geometry")]
        private static extern int IPoint_get_Z(IntPtr ipI, out double dZ);

        /// <summary>
        /// The point type crosses the native boundary as a plain int, and the wrappers cast it to
        /// and from alrinorPointType.
        /// </summary>
        [DllImport("Geometry")]
        private static extern int IPoint_put_Type(IntPtr ipI, int eType);

        [DllImport("Geometry")]
        private static extern int IPoint_get_Type(IntPtr ipI, out int eType);

        [DllImport("Geometry")]
        private static extern int IPoint_SetCoordinates(IntPtr ipI, int eType, double dX, double dY, double dZ);

        [DllImport("Geometry")]
        private static extern int IPoint_GetCoordinates(IntPtr ipI, out double dX, out double dY, out double dZ, out int eType);

        /// <summary>
        /// Numeric results come back through out doubles. Point results are not returned: the
        /// caller passes an existing target point as a pointer, so the caller must create that
        /// point object beforehand.
        /// </summary>
        [DllImport("Geometry")]
        private static extern int IPoint_ComputeOffsets(IntPtr ipI, IntPtr ipTgtPt, out double dDeltaX, out double dDeltaY, out double dDeltaZ);

        [DllImport("Geometry")]
        private static extern int IPoint_ComputePointAtDistance(IntPtr ipI, double dDirection, double dDistance, IntPtr ipTgtPt);

        [DllImport("Geometry")]
        private static extern int IPoint_ComputePointAtOffset(IntPtr ipI, double dDeltaX, double dDeltaY, double dDeltaZ, IntPtr ipTgtPt);

        [DllImport("Geometry")]
        private static extern int IPoint_ComputeDirectionAndDistance(IntPtr ipI, IntPtr ipTgtPt, out double dDirection, out double dDistance);

        [DllImport("Geometry")]
        private static extern int IPoint_ComputePointPerpendicular(IntPtr ipI, IntPtr ipPt,
            double dDirection, out double dDistAlongLine, out double dDistFromLine, IntPtr ipPtOnLine);

        [DllImport("Geometry")]
        private static extern int IPoint_Project(IntPtr ipI, int eType, IntPtr ipSpatialRef, IntPtr ipDatumTrf, IntPtr ipPoint);
        #endregion // C interfaces

        #region Constructors
        #endregion // Constructors

        #region C# interfaces
        public int Id
        {
            get { return GetProperty(IPoint_get_Id); }
            set { SetProperty(IPoint_put_Id, value); }
        }

        public double X
        {
            get { return GetProperty(IPoint_get_X); }
            set { SetProperty(IPoint_put_X, value); }
        }

        public double Y
        {
            get { return GetProperty(IPoint_get_Y); }
            set { SetProperty(IPoint_put_Y, value); }
        }

        public double Z
        {
            get { return GetProperty(IPoint_get_Z); }
            set { SetProperty(IPoint_put_Z, value); }
        }

        public alrinorPointType Type
        {
            // The cast from int never fails, so a value with no named member, such as 7, still
            // becomes (alrinorPointType)7 without an exception.
            get { return (alrinorPointType)GetProperty(IPoint_get_Type); }
            set { SetProperty(IPoint_put_Type, (int)value); }
        }

        /// <summary>
        /// Z defaults to 0, so SetCoordinates(type, 1.5, 2.5) sends Z = 0 to the native call. The
        /// type comes first here but last in GetCoordinates.
        /// </summary>
        public void SetCoordinates(alrinorPointType Type, double X, double Y, double Z = 0)
        {
            int res = IPoint_SetCoordinates(m_ip, (int)Type, X, Y, Z);
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
        }

        public void GetCoordinates(out double X, out double Y, out double Z, out alrinorPointType Type)
        {
            int eType;
            int res = IPoint_GetCoordinates(m_ip, out X, out Y, out Z, out eType);
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
            // The native call writes the type into a local int because C# cannot pass an enum
            // variable where an out int is required. The cast to alrinorPointType happens after
            // the status check.
            Type = (alrinorPointType)eType;
        }

        /// <summary>
        /// Compute the horizontal and vertical offsets to apply to the initial point in order to reach the target one
        /// </summary>
        public void ComputeOffsets(IPoint TgtPt, out double dDeltaX, out double dDeltaY, out double dDeltaZ)
        {
            // A null target becomes IntPtr.Zero here instead of throwing, so any handling of null
            // is left to the native export.
            int res = IPoint_ComputeOffsets(m_ip, (TgtPt == null ? IntPtr.Zero : TgtPt.m_ip), out dDeltaX, out dDeltaY, out dDeltaZ);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void ComputePointAtDistance(double dDirection, double dDistance, IPoint TgtPt)
        {
            int res = IPoint_ComputePointAtDistance(m_ip, dDirection, dDistance, (TgtPt == null ? IntPtr.Zero : TgtPt.m_ip));
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void ComputePointAtOffset(double dDeltaX, double dDeltaY, double dDeltaZ, IPoint TgtPt)
        {
            int res = IPoint_ComputePointAtOffset(m_ip, dDeltaX, dDeltaY, dDeltaZ, (TgtPt == null ? IntPtr.Zero : TgtPt.m_ip));
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
        }

        /// <summary>
        /// Compute the parameters to compute the target point starting from this point.
        /// </summary>
        public void ComputeDirectionAndDistance(IPoint TgtPt, out double dDirection, out double dDistance)
        {
            int res = IPoint_ComputeDirectionAndDistance(m_ip, (TgtPt == null ? IntPtr.Zero : TgtPt.m_ip), out dDirection, out dDistance);
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
        }

        /// <summary>
        /// Pt and PtOnLine are both passed as pointers, and either one may be null, in which case
        /// it is sent as IntPtr.Zero. The two distances come back as out doubles.
        /// </summary>
        public void ComputePointPerpendicular(IPoint Pt, double dDirection,
            out double dDistAlongLine, out double dDistFromLine, IPoint PtOnLine)
        {
            int res = IPoint_ComputePointPerpendicular(m_ip, (Pt == null ? IntPtr.Zero : Pt.m_ip),
                dDirection, out dDistAlongLine, out dDistFromLine, (PtOnLine == null ? IntPtr.Zero : PtOnLine.m_ip));
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
        }

        /// <summary>
        /// All three reference arguments are optional and default to null, which reaches the export
        /// as IntPtr.Zero. For example, Project(type) sends the type as an int along with three
        /// zero pointers.
        /// </summary>
        public void Project(alrinorPointType Type, ISpatialReference SpatialRef = null, IDatumTransformation DatumTrf = null, IPoint Pt = null)
        {
            int res = IPoint_Project(m_ip, (int)Type, (SpatialRef == null ? IntPtr.Zero : SpatialRef.m_ip),
                (DatumTrf == null ? IntPtr.Zero : DatumTrf.m_ip), (Pt == null ? IntPtr.Zero : Pt.m_ip));
            if (res < 0) throw new System.Runtime.InteropServices.COMException("Failed to call method.", res);
        }
        #endregion // C# Methods


        #region Type-Casting
        /// <summary>
        /// Only the IClone operator converts away from IPoint. The other four recover a point from
        /// IClone, IGeometry, IRelationalOperator or ITransform, must be written as casts, and pass
        /// a null source through as null.
        /// </summary>
        public static explicit operator IClone(IPoint i)
        { return (i != null ? i.QueryInterface<IClone>() : null); }
        public static explicit operator IPoint(IClone i)
        { return (i != null ? i.QueryInterface<IPoint>() : null); }
        public static explicit operator IPoint(IGeometry i)
        { return (i != null ? i.QueryInterface<IPoint>() : null); }
        public static explicit operator IPoint(IRelationalOperator i)
        { return (i != null ? i.QueryInterface<IPoint>() : null); }
        public static explicit operator IPoint(ITransform i)
        { return (i != null ? i.QueryInterface<IPoint>() : null); }
        #endregion // Type-Casting

    }
}
