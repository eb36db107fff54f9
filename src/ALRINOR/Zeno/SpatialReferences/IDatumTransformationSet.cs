/*
 * Wraps a native set of datum transformations tied to a datum, which the Datum property exposes.
 * GetDatumTransformations hands back an IEnumDatumTransformation for walking the stored entries.
 * Save and Delete act on one transformation at a time, and DeleteAllDatumTransformations acts on
 * all of them. A default transformation can be set and then requested for a given datum. Each
 * method forwards to a SpatialReferences export with the set's m_ip and turns a negative HRESULT
 * into a COMException.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("700AF988-9F68-48E8-881E-2D92EAAD0AA7")]
    public class IDatumTransformationSet : ALRINOR.Zeno.ComObject<IDatumTransformationSet>
    {
        #region Constructor
        public IDatumTransformationSet() : base() {
        }
        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Read-only: only a get export is declared for the datum.
        /// </summary>
        public IDatum Datum {
            get { return GetProperty<IDatum>(IDatumTransformationSet_get_Datum); }
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_get_Datum(System.IntPtr ipI, out System.IntPtr ipDatum);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_GetDatumTransformations(System.IntPtr ipI, out System.IntPtr ipDatumTrfs);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_SaveDatumTransformation(System.IntPtr ipI, System.IntPtr ipDatumTrf);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_DeleteDatumTransformation(System.IntPtr ipI, System.IntPtr ipDatumTrf);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_DeleteAllDatumTransformations(System.IntPtr ipI);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_SetDefaultDatumTransformation(System.IntPtr ipI, System.IntPtr ipDatumTrf);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformationSet_GetDefaultDatumTransformation(System.IntPtr ipI, System.IntPtr ipDatum, out System.IntPtr ipDatumTrf);

        #endregion // DLLImports

        #endregion // Properties

        #region Methods

        public void DeleteAllDatumTransformations()
        {
            // Only the sign of the HRESULT is tested. S_FALSE (1) passes silently, while E_FAIL
            // (0x80004005) is negative as an int and throws.
            int hr = IDatumTransformationSet_DeleteAllDatumTransformations(m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public void DeleteDatumTransformation(IDatumTransformation DatumTrf)
        {
            // DatumTrf is dereferenced for its m_ip before the native call, so a null argument
            // throws NullReferenceException in managed code. This differs from the Datum1 and
            // Datum2 setters, which map null to IntPtr.Zero.
            int hr = IDatumTransformationSet_DeleteDatumTransformation(m_ip, DatumTrf.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public IEnumDatumTransformation GetDatumTransformations()
        {
            System.IntPtr ipDatumTrfs;
            // The enumerator pointer is wrapped only after the HRESULT check, so a failed call
            // throws without wrapping whatever was written to ipDatumTrfs.
            int hr = IDatumTransformationSet_GetDatumTransformations(m_ip, out ipDatumTrfs);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IEnumDatumTransformation>(ipDatumTrfs);
        }

        public IDatumTransformation GetDefaultDatumTransformation(IDatum Datum)
        {
            System.IntPtr ipDatumTrf;
            // The datum to look up is passed by its m_ip, so Datum must be non-null. The set's own
            // Datum property is not substituted when no datum is given.
            int hr = IDatumTransformationSet_GetDefaultDatumTransformation(m_ip, Datum.m_ip, out ipDatumTrf);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IDatumTransformation>(ipDatumTrf);
        }

        public void SaveDatumTransformation(IDatumTransformation DatumTrf)
        {
            // The same null rule as DeleteDatumTransformation applies, because the argument's
            // pointer is read before the export is called.
            int hr = IDatumTransformationSet_SaveDatumTransformation(m_ip, DatumTrf.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public void SetDefaultDatumTransformation(IDatumTransformation DatumTrf)
        {
            // The pointer is read before the call, so a null argument throws
            // NullReferenceException and the native default is never touched.
            int hr = IDatumTransformationSet_SetDefaultDatumTransformation(m_ip, DatumTrf.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        #endregion
    }

    #pragma warning restore 1591
}
