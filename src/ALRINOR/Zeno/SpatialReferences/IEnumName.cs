/*
 * Wraps a native enumerator of IName items through Reset and Next exports of the SpatialReferences
 * library, and tests each call's HRESULT by its sign.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("27D1B24E-BDDD-4D94-8D83-20DE82CA3518")]
    public class IEnumName : ALRINOR.Zeno.ComObject<IEnumName>
    {
        #region Constructor

        public IEnumName() : base() {
        }
        #endregion // Constructor

        #region Methods

        public void Reset()
        {
            int hr = IEnumName_Reset(m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public IName Next()
        {
            System.IntPtr ipName;
            // The received pointer goes to GetInstance<IName>, and a non-negative end-of-sequence
            // code does not throw, so the caller must check the returned item. Open on that item
            // yields an ISpatialReference wrapper.
            int hr = IEnumName_Next(m_ip, out ipName);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IName>(ipName);
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IEnumName_Reset(System.IntPtr ipI);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IEnumName_Next(System.IntPtr ipI, out System.IntPtr ipName);

        #endregion // DLLImports

        #endregion // Methods
    }

    #pragma warning restore 1591
}
