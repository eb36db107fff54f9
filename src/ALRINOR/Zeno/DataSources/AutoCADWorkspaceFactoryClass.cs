/*
 * Creatable wrapper whose constructor asks the DataSources native library to create a new object
 * and passes that native creation function to the inherited CreateInstance helper.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.DataSources
{
    [Guid("B0D3DEEC-E3CE-47DE-9027-B1D06DD2D9AC")]
    public class AutoCADWorkspaceFactoryClass : IAutoCADWorkspaceFactory
    {
        [DllImport("DataSources")]
        private static extern int AutoCADWorkspaceFactoryClass_CreateInstance(out System.IntPtr ipInterface);

        #region Constructors
        public AutoCADWorkspaceFactoryClass()
        {
            CreateInstance<AutoCADWorkspaceFactoryClass>(AutoCADWorkspaceFactoryClass_CreateInstance);
        }
        #endregion Constructors
    }
}
