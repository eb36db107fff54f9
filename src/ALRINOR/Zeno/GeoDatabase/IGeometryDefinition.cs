/*
 * Wraps a native geometry definition with three properties: whether geometries carry Z values, the
 * geometry type, and the spatial reference. The boolean and the int-encoded enum travel through
 * the inherited SetProperty and GetProperty helpers.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("B7123EA2-0621-46C4-8CAA-EE35F387EABA")]
    public class IGeometryDefinition : ComObject<IGeometryDefinition>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_put_HasZ(System.IntPtr ipI, bool bHasZ);

        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_get_HasZ(System.IntPtr ipI, out bool bHasZ);

        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_put_GeometryType(System.IntPtr ipI, int eType);

        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_get_GeometryType(System.IntPtr ipI, out int peType);

        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_putref_SpatialReference(System.IntPtr ipI, System.IntPtr ipSpatialRef);

        [DllImport("DataSources")]
        private static extern int IGeometryDefinition_get_SpatialReference(System.IntPtr ipI, out System.IntPtr ipSpatialRef);

        #endregion InvokeMethods
        #region IGeometryDefinition Members

        public bool HasZ
        {
            set { SetProperty(IGeometryDefinition_put_HasZ, value); }
            get { return GetProperty(IGeometryDefinition_get_HasZ); }
        }

        /// <summary>
        /// Cast to int on the way in and back on the way out, with no check that the int names a
        /// defined geometry type.
        /// </summary>
        public Geometry.alrinorGeometryType GeometryType
        {
            set { SetProperty(IGeometryDefinition_put_GeometryType, (int)value); }
            get { return (Geometry.alrinorGeometryType)(GetProperty(IGeometryDefinition_get_GeometryType)); }
        }

        /// <summary>
        /// The setter sends the wrapped interface pointer to the native putref function, or
        /// IntPtr.Zero when given null. The getter wraps the pointer the native function returns as
        /// an ISpatialReference through the generic GetProperty overload.
        /// </summary>
        public SpatialReferences.ISpatialReference SpatialReference
        {
            set { SetProperty<SpatialReferences.ISpatialReference>(IGeometryDefinition_putref_SpatialReference, value != null ? value.m_ip : System.IntPtr.Zero); }
            get { return GetProperty<SpatialReferences.ISpatialReference>(IGeometryDefinition_get_SpatialReference); }
        }

        #endregion IGEOMETRYDEFINITION_PROPERTIES
    }
}
