/*
 * Wraps a native enumerator of datum transformations, the kind GetDatumTransformations on
 * IDatumTransformationSet returns. Reset and Next forward to matching exports, and Next wraps each
 * pointer it receives as an IDatumTransformation.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("E6E26C9F-9CBE-4CA5-801C-AF8C4FA90B40")]
    public class IEnumDatumTransformation : ALRINOR.Zeno.ComObject<IEnumDatumTransformation>
    {
        #region Constructor

        public IEnumDatumTransformation() : base() {
        }

        #endregion

        #region Methods

        public void Reset()
        {
            int hr = IEnumDatumTransformation_Reset(m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public IDatumTransformation Next()
        {
            System.IntPtr ipDatumTrf;
            // Only negative HRESULTs throw. If the end of the sequence is reported with a
            // non-negative code such as S_FALSE (1), Next returns normally and still passes the
            // written pointer to GetInstance, so callers must test the returned item themselves.
            int hr = IEnumDatumTransformation_Next(m_ip, out  ipDatumTrf);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IDatumTransformation>(ipDatumTrf);
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IEnumDatumTransformation_Reset(System.IntPtr ipI);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IEnumDatumTransformation_Next(System.IntPtr ipI, out System.IntPtr DatumTrf);

        #endregion // DLLImports

        #endregion // Methods
    }

    #pragma warning restore 1591
}
