/*
 * Wraps a native enumerator over scalar reference bases, with the same Reset and Next pattern as
 * IEnumScalarReference. Next returns each item as an IScalarReferenceBase wrapper. A negative
 * HRESULT from either native export becomes a COMException.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("A557E740-D2FC-43F6-8D14-3646458E86D3")]
    public class IEnumScalarReferenceBase : ComObject<IEnumScalarReferenceBase>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IEnumScalarReferenceBase_Reset(IntPtr ipI);
        [DllImport("SpatialReferences")]
        private static extern int IEnumScalarReferenceBase_Next(IntPtr ipI, out IntPtr ipScalarRefBase);
        #endregion Imports

        #region Methods

        /// <summary>
        /// This method resets the enum 
        /// </summary>
        public void Reset()
        {
            Int32 hr = IEnumScalarReferenceBase_Reset(this.m_ip);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return;
        }

        /// <summary>
        /// This method returns the next item in the enum 
        /// </summary>
        public IScalarReferenceBase Next()
        {
            IntPtr ipScalarRefBase;
            Int32 hr = IEnumScalarReferenceBase_Next(this.m_ip, out ipScalarRefBase);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            // The raw out pointer is wrapped as an IScalarReferenceBase through GetInstance only
            // once the call has reported success.
            return ComObject<IEnumScalarReferenceBase>.GetInstance<IScalarReferenceBase>(ipScalarRefBase);
        }

        #endregion Methods
    }
}
