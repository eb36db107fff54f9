/*
 * Wraps a native envelope object. Each public member forwards the inherited m_ip pointer to an
 * export of the "Geometry" library and turns a negative status into a COMException carrying that
 * code. The corner points, center, width and height are read through the inherited GetProperty
 * helpers. SetCorners, SetCoordinates, CenterAt, Union, Intersect and Expand change the native
 * object in place and return nothing. Envelope arguments are passed by their own m_ip, so Union
 * and Intersect work directly on two native objects. The explicit operators convert between this
 * wrapper and related interface wrappers through QueryInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    [Guid("29C3344A-8909-492E-8A8A-DF96C0A40E98")]
    public class IEnvelope : _IGeometry2
    {
        #region C interfaces

        /// <summary>
        /// Every import returns an int status, and the wrappers treat only values below zero as
        /// failures, so a status of 1 passes without an exception. Point results come back as raw
        /// pointers in out parameters, which GetProperty then receives.
        /// </summary>
        [DllImport("Geometry")]
        private static extern int IEnvelope_get_UpperLeft(IntPtr ipI, out IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_LowerRight(IntPtr ipI, out IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_UpperRight(IntPtr ipI, out IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_LowerLeft(IntPtr ipI, out IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_CenterPoint(IntPtr ipI, out IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_Width(IntPtr ipI, out double dWidth);

        [DllImport("Geometry")]
        private static extern int IEnvelope_get_Height(IntPtr ipI, out double dHeight);

        [DllImport("Geometry")]
        private static extern int IEnvelope_SetCorners(IntPtr ipI, IntPtr ipLowerLeft, IntPtr ipUpperRight);

        [DllImport("Geometry")]
        private static extern int IEnvelope_SetCoordinates(IntPtr ipI, double dXMin, double dYMin, double dXMax, double dYMax);

        [DllImport("Geometry")]
        private static extern int IEnvelope_GetCoordinates(IntPtr ipI, out double dXMin, out double dYMin, out double dXMax, out double dYMax);

        [DllImport("Geometry")]
        private static extern int IEnvelope_CenterAt(IntPtr ipI, IntPtr ipPt);

        [DllImport("Geometry")]
        private static extern int IEnvelope_Union(IntPtr ipI, IntPtr ipOther);

        [DllImport("Geometry")]
        private static extern int IEnvelope_Intersect(IntPtr ipI, IntPtr ipOther);

        [DllImport("Geometry")]
        private static extern int IEnvelope_Expand(IntPtr ipI, double dX, double dY, bool asRatio);

        #endregion // C interfaces

        #region Constructors
        #endregion // Constructors

        #region C# interfaces
        /// <summary>
        /// Each corner getter passes its export to GetProperty&lt;IPoint&gt;, which receives the
        /// out pointer, so the caller does not supply a point object.
        /// </summary>
        public IPoint UpperLeft
        {
            get { return GetProperty<IPoint>(IEnvelope_get_UpperLeft); }
        }

        public IPoint LowerRight
        {
            get { return GetProperty<IPoint>(IEnvelope_get_LowerRight); }
        }

        public IPoint UpperRight
        {
            get { return GetProperty<IPoint>(IEnvelope_get_UpperRight); }
        }

        public IPoint LowerLeft
        {
            get { return GetProperty<IPoint>(IEnvelope_get_LowerLeft); }
        }

        public IPoint CenterPoint
        {
            get { return GetProperty<IPoint>(IEnvelope_get_CenterPoint); }
        }

        /// <summary>
        /// Width and Height use the non-generic GetProperty overload because their exports write a
        /// double rather than a pointer.
        /// </summary>
        public double Width
        {
            get { return GetProperty(IEnvelope_get_Width); }
        }

        public double Height
        {
            get { return GetProperty(IEnvelope_get_Height); }
        }

        public void SetCorners(IPoint ptLowerLeft, IPoint ptUpperRight)
        {
            // Both corners are dereferenced here without a null check. A null argument therefore
            // raises a NullReferenceException before the native call, whereas CenterAt, Union and
            // Intersect send IntPtr.Zero for null.
            int res = IEnvelope_SetCorners(m_ip, ptLowerLeft.m_ip, ptUpperRight.m_ip);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void SetCoordinates(double dXMin, double dYMin, double dXMax, double dYMax)
        {
            int res = IEnvelope_SetCoordinates(m_ip, dXMin, dYMin, dXMax, dYMax);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        /// <summary>
        /// Reads back the same four bounds that SetCoordinates takes, in the order minimum X,
        /// minimum Y, maximum X, maximum Y.
        /// </summary>
        public void GetCoordinates(out double dXMin, out double dYMin, out double dXMax, out double dYMax)
        {
            int res = IEnvelope_GetCoordinates(m_ip, out dXMin, out dYMin, out dXMax, out dYMax);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void CenterAt(IPoint ptCenter)
        {
            // A null center is sent as IntPtr.Zero, and how that is handled is left to the native
            // export.
            int res = IEnvelope_CenterAt(m_ip, (ptCenter == null ? IntPtr.Zero : ptCenter.m_ip));
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void Union(IEnvelope ptOther)
        {
            int res = IEnvelope_Union(m_ip, (ptOther == null ? IntPtr.Zero : ptOther.m_ip));
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void Intersect(IEnvelope ptOther)
        {
            int res = IEnvelope_Intersect(m_ip, (ptOther == null ? IntPtr.Zero : ptOther.m_ip));
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        /// <summary>
        /// Under default P/Invoke marshaling, asRatio is sent as a four-byte Win32 BOOL, so the
        /// native export receives a 32-bit flag.
        /// </summary>
        public void Expand(double dX, double dY, bool asRatio)
        {
            int res = IEnvelope_Expand(m_ip, dX, dY, asRatio);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        #endregion // C# Methods


        #region Type-Casting
        /// <summary>
        /// Each operator returns null for a null source without making a native call; otherwise it
        /// calls QueryInterface for the target type. Only the cast to IClone leads away from the
        /// envelope. The other three recover an envelope from a more general interface and, being
        /// explicit, must be written as casts.
        /// </summary>
        public static explicit operator IClone(IEnvelope i)
        { return (i != null ? i.QueryInterface<IClone>() : null); }
        public static explicit operator IEnvelope(IClone i)
        { return (i != null ? i.QueryInterface<IEnvelope>() : null); }
        public static explicit operator IEnvelope(IGeometry i)
        { return (i != null ? i.QueryInterface<IEnvelope>() : null); }
        public static explicit operator IEnvelope(IRelationalOperator i)
        { return (i != null ? i.QueryInterface<IEnvelope>() : null); }
        #endregion // Type-Casting

    }
}
