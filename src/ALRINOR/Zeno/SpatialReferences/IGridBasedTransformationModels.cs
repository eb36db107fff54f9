/*
 * Wraps a native list of grid-based transformation models that can be counted, read by index or by
 * name, extended with AddModel and pruned by name. Each method calls a SpatialReferences export
 * with the list's m_ip and turns any negative HRESULT into a COMException. Returned model pointers
 * are wrapped by GetInstance only after that check.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("BEE4DA4C-54AA-49F4-8975-FF5C8317BA86")]
    public class IGridBasedTransformationModels : ALRINOR.Zeno.ComObject<IGridBasedTransformationModels>
    {
        #region Constructor

        public IGridBasedTransformationModels() : base() {
        }

        #endregion

        #region Properties

        public int Count {
            get { return GetProperty(IGridBasedTransformationModels_get_Count); }
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModels_get_Count(System.IntPtr ipI, out int lCount);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModels_get_Model(System.IntPtr ipI, int nIndex, out System.IntPtr ipModel);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModels_AddModel(System.IntPtr ipI, System.IntPtr ipModel);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModels_DeleteModel(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strName);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModels_GetModelByName(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strName, out System.IntPtr ipModel);

        #endregion // DLLImports

        #endregion // Properties

        #region Methods

        public void AddModel(IGridBasedTransformationModel Model)
        {
            // Model is dereferenced for its pointer, so a null model throws NullReferenceException
            // before the export is called.
            int hr = IGridBasedTransformationModels_AddModel(m_ip, Model.m_ip);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public void DeleteModel(string Name)
        {
            // Deletion takes a name marshaled as a BSTR rather than a model object. A null string
            // reaches the export as a null BSTR.
            int hr = IGridBasedTransformationModels_DeleteModel(m_ip, Name);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public IGridBasedTransformationModel get_Model(int Index)
        {
            System.IntPtr ipModel;
            // The index is passed through unchecked, and Count reports the number of entries. An
            // index the export rejects surfaces as a COMException only when the export returns a
            // negative HRESULT.
            int hr = IGridBasedTransformationModels_get_Model(m_ip, Index, out ipModel);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IGridBasedTransformationModel>(ipModel);
        }

        public IGridBasedTransformationModel GetModelByName(string Name)
        {
            System.IntPtr ipModel;
            // This mirrors DeleteModel by lookup name. A lookup that finds nothing throws only if
            // the export reports a negative code.
            int hr = IGridBasedTransformationModels_GetModelByName(m_ip, Name, out ipModel);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return GetInstance<IGridBasedTransformationModel>(ipModel);
        }

        #endregion // Methods
    }

    #pragma warning restore 1591
}
