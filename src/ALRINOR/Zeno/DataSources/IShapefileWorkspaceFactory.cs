/*
 * Factory interface wrapper reached only by an explicit cast from IWorkspaceFactory, which queries
 * the native object; ShapefileWorkspaceFactoryClass derives from it.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("E41C7AE5-3F9E-4275-92BC-0F7C0183B25F")]
    public class IShapefileWorkspaceFactory : ALRINOR.Zeno.ComObject<IShapefileWorkspaceFactory>
    {
        #region QueryInterfaces
        public static explicit operator IShapefileWorkspaceFactory(GeoDatabase.IWorkspaceFactory i) { return i.QueryInterface<IShapefileWorkspaceFactory>(); }
        #endregion QueryInterfaces
    }
}
