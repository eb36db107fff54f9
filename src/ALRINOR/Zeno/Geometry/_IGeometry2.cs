/*
 * Adds a datum transformation property to the shared geometry members, and the point and envelope
 * wrappers inherit it. The property forwards the inherited m_ip pointer to two exports of the
 * "Geometry" library.
 */
using ALRINOR.Zeno.SpatialReferences;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
    [Guid("BD42A874-0C02-4492-A1DD-4553866A410D")]
    public class _IGeometry2 : _IGeometry
    {
        #region C interfaces

        [DllImport("Geometry")]
        private static extern int IGeometry2_putref_DatumTransformation(IntPtr ipI, IntPtr ipDatumTrf);

        [DllImport("Geometry")]
        private static extern int IGeometry2_get_DatumTransformation(IntPtr ipI, out IntPtr ipDatumTrf);

        #endregion // C interfaces

        #region Constructors
        #endregion // Constructors

        #region C# interfaces

        public IDatumTransformation DatumTransformation
        {
            // Assigning null sends IntPtr.Zero to the putref export, while reading goes through
            // GetProperty<IDatumTransformation> with the out pointer.
            set { SetProperty<IDatumTransformation>(IGeometry2_putref_DatumTransformation, (value == null ? IntPtr.Zero : value.m_ip)); }
            get { return GetProperty<IDatumTransformation>(IGeometry2_get_DatumTransformation); }
        }

        #endregion // C# Methods
    }
}
