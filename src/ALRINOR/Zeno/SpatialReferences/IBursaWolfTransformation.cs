/*
 * Wraps a native Bursa-Wolf datum transformation that the wrapper reaches through the inherited
 * m_ip pointer. Its seven parameters are read and written through a matched pair of methods, each
 * forwarding to an export of the SpatialReferences library and checking the returned HRESULT.
 * Explicit conversion operators reach this wrapper from the other interface wrappers of the same
 * native object through QueryInterface, so a caller holding an IDatumTransformation or
 * IGridBasedTransformation can get at the parameters.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("6ADA43FA-A2B1-4C37-8C88-9431B4F9FFD0")]
    public class IBursaWolfTransformation : ALRINOR.Zeno.ComObject<IBursaWolfTransformation>
    {
        #region Constructor

        public IBursaWolfTransformation() : base() {}

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Each conversion returns null for a null source without any native call, so null passes
        /// through a chain of casts unchanged. Any other source is asked for the target interface
        /// on the same native object.
        /// </summary>
        public static explicit operator IBursaWolfTransformation(IClone i) {
            return (null != i) ? i.QueryInterface<IBursaWolfTransformation>() : null;
        }

        public static explicit operator IClone(IBursaWolfTransformation i) {
            return (null != i) ? i.QueryInterface<IClone>() : null;
        }

        public static explicit operator IBursaWolfTransformation(ISpatialReferenceEdit i) {
            return (null != i) ? i.QueryInterface<IBursaWolfTransformation>() : null;
        }

        public static explicit operator IBursaWolfTransformation(IDatumTransformation i) {
            return (null != i) ? i.QueryInterface<IBursaWolfTransformation>() : null;
        }

        public static explicit operator IBursaWolfTransformation(IGridBasedTransformation i) {
            return (null != i) ? i.QueryInterface<IBursaWolfTransformation>() : null;
        }

        public static explicit operator IBursaWolfTransformation(IDataModificationEvent i) {
            return (null != i) ? i.QueryInterface<IBursaWolfTransformation>() : null;
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IBursaWolfTransformation_SetParameters(System.IntPtr ipI, double dXTrans, double dYTrans, double dZTrans, double dXRot, double dYRot, double dZRot, double dScale);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IBursaWolfTransformation_GetParameters(System.IntPtr ipI, out double dXTrans, out double dYTrans, out double dZTrans, out double dXRot, out double dYRot, out double dZRot, out double dScale);

        #endregion // DLLImports

        public void GetParameters(out double XTrans, out double YTrans, out double ZTrans, out double XRot, out double YRot, out double ZRot, out double Scale)
        {
            // Any negative HRESULT becomes a COMException that carries that code. For example,
            // E_FAIL is 0x80004005 and reads as a negative int, so it throws. Zero and positive
            // codes count as success, and the out values are returned as the native call wrote
            // them.
            int hr = IBursaWolfTransformation_GetParameters(m_ip, out XTrans, out YTrans, out ZTrans, out XRot, out YRot, out ZRot, out Scale);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public void SetParameters(double XTrans, double YTrans, double ZTrans, double XRot, double YRot, double ZRot, double Scale)
        {
            // The arguments are positional: three translations, then three rotations, then the
            // scale, in the export's parameter order.
            int hr = IBursaWolfTransformation_SetParameters(m_ip, XTrans, YTrans, ZTrans, XRot, YRot, ZRot, Scale);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        #endregion // Methods
    }

    #pragma warning restore 1591
}
