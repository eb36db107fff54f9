/*
 * Factory interface wrapper whose two explicit casts convert to and from
 * GeoDatabase.IWorkspaceFactory by querying the underlying native object;
 * AutoCADWorkspaceFactoryClass derives from it to add construction.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("92CB7F97-D671-47A9-9D00-97F53485D3C2")]
    public class IAutoCADWorkspaceFactory : ALRINOR.Zeno.ComObject<IAutoCADWorkspaceFactory>
    {
        #region QueryInterfaces
        public static explicit operator IAutoCADWorkspaceFactory(GeoDatabase.IWorkspaceFactory i) { return i.QueryInterface<IAutoCADWorkspaceFactory>(); }
        public static explicit operator GeoDatabase.IWorkspaceFactory(IAutoCADWorkspaceFactory i) { return i.QueryInterface<GeoDatabase.IWorkspaceFactory>(); }
        #endregion QueryInterfaces
    }
}
