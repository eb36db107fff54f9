/*
 * Exposes a code page setting on a native feature class. Explicit casts convert between this
 * wrapper and GeoDatabase.IFeatureClass through QueryInterface.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("041434A9-5AE4-4E45-BE40-694AC5FDE74C")]
    public class IShapefileClass : ALRINOR.Zeno.ComObject<IShapefileClass>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int IShapefileClass_put_CodePage(System.IntPtr ipI, int nCodePage);

        [DllImport("DataSources")]
        private static extern int IShapefileClass_get_CodePage(System.IntPtr ipI, out int nCodePage);

        #endregion InvokeMethods

        #region IShapefileClass Members

        /// <summary>
        /// The integer goes to and from the native put and get entry points through the inherited
        /// SetProperty and GetProperty helpers. No range check is made here, so any int value is
        /// passed on unchanged.
        /// </summary>
        public int CodePage
        {
            set { SetProperty(IShapefileClass_put_CodePage, value); }
            get { return GetProperty(IShapefileClass_get_CodePage); }
        }
        #endregion ISHAPEFILECLASS_PROPERTIES

        #region QueryInterfaces
        public static explicit operator IShapefileClass(GeoDatabase.IFeatureClass i) { return i.QueryInterface<IShapefileClass>(); }
        public static explicit operator GeoDatabase.IFeatureClass(IShapefileClass i) { return i.QueryInterface<GeoDatabase.IFeatureClass>(); }
        #endregion QueryInterfaces
    }
}
