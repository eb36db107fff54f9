/*
 * Wraps a native enumerator of scalar references from the SpatialReferences library. Reset rewinds
 * it and Next fetches the following item as an IScalarReference wrapper. Both methods pass the
 * wrapped pointer m_ip to a native export and turn a negative HRESULT into a COMException.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("C6005D09-F555-4884-82F7-2853F3D6A4B1")]
    public class IEnumScalarReference : ComObject<IEnumScalarReference>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IEnumScalarReference_Reset(IntPtr ipI);
        [DllImport("SpatialReferences")]
        private static extern int IEnumScalarReference_Next(IntPtr ipI, out IntPtr ipScalarRef);
        #endregion Imports

        #region Methods

        /// <summary>
        /// This method resets the enum 
        /// </summary>
        public void Reset()
        {
            Int32 hr = IEnumScalarReference_Reset(this.m_ip);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return;
        }

        /// <summary>
        /// This method returns the next item in the enum 
        /// </summary>
        public IScalarReference Next()
        {
            IntPtr ipScalarRef;
            // The item comes back through an out pointer, and GetInstance wraps that raw pointer
            // only after the HRESULT check has passed.
            Int32 hr = IEnumScalarReference_Next(this.m_ip, out ipScalarRef);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return ComObject<IEnumScalarReference>.GetInstance<IScalarReference>(ipScalarRef);
        }

        #endregion Methods
    }
}
