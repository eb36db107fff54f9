/*
 * Wraps a native workspace interface and declares only explicit casts, each of which asks the
 * underlying object for another interface through QueryInterface. Casts run both ways with
 * IWorkspace and ICadWorkspace, but only outward to IDataset, IGeoDataset and IGeoDatasetEdit. No
 * other members are declared, so callers reach workspace behaviour by casting to one of these
 * types.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("54F7BC94-28EB-4D27-827E-00EB4D12A47F")]
    public class IAutoCADWorkspace : ALRINOR.Zeno.ComObject<IAutoCADWorkspace>
    {
        #region QueryInterfaces
        public static explicit operator IAutoCADWorkspace(GeoDatabase.IWorkspace i) { return i.QueryInterface<IAutoCADWorkspace>(); }
        public static explicit operator GeoDatabase.IWorkspace(IAutoCADWorkspace i) { return i.QueryInterface<GeoDatabase.IWorkspace>(); }
        public static explicit operator IAutoCADWorkspace(GeoDatabase.ICadWorkspace i) { return i.QueryInterface<IAutoCADWorkspace>(); }
        public static explicit operator GeoDatabase.ICadWorkspace(IAutoCADWorkspace i) { return i.QueryInterface<GeoDatabase.ICadWorkspace>(); }
        public static explicit operator GeoDatabase.IDataset(IAutoCADWorkspace i) { return i.QueryInterface<GeoDatabase.IDataset>(); }
        public static explicit operator GeoDatabase.IGeoDataset(IAutoCADWorkspace i) { return i.QueryInterface<GeoDatabase.IGeoDataset>(); }
        public static explicit operator GeoDatabase.IGeoDatasetEdit(IAutoCADWorkspace i) { return i.QueryInterface<GeoDatabase.IGeoDatasetEdit>(); }
        #endregion QueryInterfaces
    }
}
