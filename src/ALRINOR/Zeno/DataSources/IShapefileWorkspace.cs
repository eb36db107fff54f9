/*
 * Wrapper type obtained only by explicit cast from IWorkspace, IFeatureWorkspace or
 * IWorkspaceValidator, each cast querying the native object for this interface; it declares no
 * casts back and no other members.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("313FAEE0-4C9D-46C1-92E6-F042CDE7E8AD")]
    public class IShapefileWorkspace : ALRINOR.Zeno.ComObject<IShapefileWorkspace>
    {
        #region QueryInterfaces
        public static explicit operator IShapefileWorkspace(GeoDatabase.IWorkspace i) { return i.QueryInterface<IShapefileWorkspace>(); }
        public static explicit operator IShapefileWorkspace(GeoDatabase.IFeatureWorkspace i) { return i.QueryInterface<IShapefileWorkspace>(); }
        public static explicit operator IShapefileWorkspace(GeoDatabase.IWorkspaceValidator i) { return i.QueryInterface<IShapefileWorkspace>(); }
        #endregion QueryInterfaces
    }
}
