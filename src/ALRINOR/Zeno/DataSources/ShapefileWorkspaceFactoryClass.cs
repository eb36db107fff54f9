/*
 * Creatable wrapper whose constructor hands the native DataSources creation function to the
 * inherited CreateInstance helper, so a new instance is usable wherever an
 * IShapefileWorkspaceFactory is expected.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("E997056D-F629-416B-B7E5-338DF6CCE7DA")]
    public class ShapefileWorkspaceFactoryClass : IShapefileWorkspaceFactory
    {
        [DllImport("DataSources")]
        private static extern int ShapefileWorkspaceFactoryClass_CreateInstance(out System.IntPtr ipInterface);

        #region Constructors
        public ShapefileWorkspaceFactoryClass()
        {
            CreateInstance<ShapefileWorkspaceFactoryClass>(ShapefileWorkspaceFactoryClass_CreateInstance);
        }
        #endregion Constructors
    }
}
