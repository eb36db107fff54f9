/*
 * Holds the members shared by the geometry wrappers: geometry type, spatial reference, emptiness,
 * envelope filling and projection. It derives from ComObject<IGeometry> and forwards the inherited
 * m_ip pointer to exports of the "Geometry" library. _IGeometry2, and through it the point and
 * envelope wrappers, inherit these members. Each method treats a negative native status as a
 * failure and throws a COMException with that code.
 */
using ALRINOR.Zeno.SpatialReferences;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    [Guid("E57829F7-9082-434D-BF71-AE28D3B9076B")]
    public class _IGeometry : ComObject<IGeometry>
    {
        #region C interfaces

        [DllImport("Geometry")]
        private static extern int IGeometry_get_GeometryType(IntPtr ipI, out int eType);

        [DllImport("Geometry")]
        private static extern int IGeometry_putref_SpatialReference(IntPtr ipI, IntPtr ipSpatialRef);

        [DllImport("Geometry")]
        private static extern int IGeometry_get_SpatialReference(IntPtr ipI, out IntPtr ipSpatialRef);

        [DllImport("Geometry")]
        private static extern int IGeometry_IsEmpty(IntPtr ipI, out bool bEmpty);

        [DllImport("Geometry")]
        private static extern int IGeometry_GetEnvelope(IntPtr ipI, IntPtr ipEnvelope);

        [DllImport("Geometry")]
        private static extern int IGeometry_Project(IntPtr ipI, IntPtr ipSpatialRef, IntPtr ippDatumTrf);

        #endregion // C interfaces

        #region Constructors
        #endregion // Constructors

        #region C# interfaces

        public alrinorGeometryType GeometryType
        {
            // The native type arrives as an int and is cast to alrinorGeometryType without a range
            // check, since C# enum casts accept any value.
            get { return (alrinorGeometryType)GetProperty(IGeometry_get_GeometryType); }
        }

        public ISpatialReference SpatialReference
        {
            // Assigning null sends IntPtr.Zero through the putref export.
            set { SetProperty<ISpatialReference>(IGeometry_putref_SpatialReference, (value == null ? IntPtr.Zero : value.m_ip)); }
            get { return GetProperty<ISpatialReference>(IGeometry_get_SpatialReference); }
        }

        public bool IsEmpty()
        {
            // Under default P/Invoke marshaling, the out bool is a four-byte Win32 BOOL, so any
            // nonzero value the export writes reads as true.
            bool bR;
            int res = IGeometry_IsEmpty(m_ip, out bR);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
            return bR;
        }

        /// <summary>
        /// Fills the given envelope with the bounds of the geometry.
        /// </summary>
        public void GetEnvelope(ref IEnvelope Envelope)
        {
            // Only the envelope's m_ip is passed, so Envelope must be an existing, non-null
            // wrapper. The ref variable itself is never reassigned.
            int res = IGeometry_GetEnvelope(m_ip, Envelope.m_ip);
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        public void Project(ISpatialReference SpatialRef, IDatumTransformation DatumTrf = null)
        {
            // SpatialRef is dereferenced without a null check, so it is required, whereas a null
            // DatumTrf is sent as IntPtr.Zero.
            int res = IGeometry_Project(m_ip, SpatialRef.m_ip, (DatumTrf == null ? IntPtr.Zero : DatumTrf.m_ip));
            if (res < 0) { throw new System.Runtime.InteropServices.COMException("Failed to call method.", res); }
        }

        #endregion // C# Methods

    }
}
