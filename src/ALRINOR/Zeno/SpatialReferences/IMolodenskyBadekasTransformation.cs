/*
 * Wraps a native Molodensky-Badekas datum transformation. Its ten parameters put a reference point
 * X0, Y0, Z0 ahead of the same translations, rotations and scale used by the Bursa-Wolf wrapper.
 * GetParameters and SetParameters pass them in that fixed order to SpatialReferences exports and
 * raise a COMException for a negative HRESULT. Explicit operators link this wrapper to the clone,
 * edit, datum-transformation, grid-based and modification-event wrappers of the same native object
 * through QueryInterface.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("2866E3C7-267C-4D3C-9B26-A4F4230AEAF6")]
    public class IMolodenskyBadekasTransformation : ALRINOR.Zeno.ComObject<IMolodenskyBadekasTransformation>
    {
        #region Constructor

        public IMolodenskyBadekasTransformation() : base() {}

        #endregion // Constructor

        #region Methods

        public static explicit operator IMolodenskyBadekasTransformation(IClone i) {
            return (null != i) ? i.QueryInterface<IMolodenskyBadekasTransformation>() : null;
        }

        /// <summary>
        /// This is the only conversion out of this type, toward IClone. It returns null for null
        /// and otherwise queries the same native object.
        /// </summary>
        public static explicit operator IClone(IMolodenskyBadekasTransformation i) {
            return (null != i) ? i.QueryInterface<IClone>() : null;
        }

        public static explicit operator IMolodenskyBadekasTransformation(ISpatialReferenceEdit i) {
            return (null != i) ? i.QueryInterface<IMolodenskyBadekasTransformation>() : null;
        }

        public static explicit operator IMolodenskyBadekasTransformation(IDatumTransformation i) {
            return (null != i) ? i.QueryInterface<IMolodenskyBadekasTransformation>() : null;
        }

        public static explicit operator IMolodenskyBadekasTransformation(IGridBasedTransformation i) {
            return (null != i) ? i.QueryInterface<IMolodenskyBadekasTransformation>() : null;
        }

        public static explicit operator IMolodenskyBadekasTransformation(IDataModificationEvent i) {
            return (null != i) ? i.QueryInterface<IMolodenskyBadekasTransformation>() : null;
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IMolodenskyBadekasTransformation_SetParameters(System.IntPtr ipI, double dX0, double dY0, double dZ0, double dXTrans, double dYTrans, double dZTrans, double dXRot, double dYRot, double dZRot, double dScale);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IMolodenskyBadekasTransformation_GetParameters(System.IntPtr ipI, out double dX0, out double dY0, out double dZ0, out double dXTrans, out double dYTrans, out double dZTrans, out double dXRot, out double dYRot, out double dZRot, out double dScale);

        #endregion // DLLImports

        public void GetParameters(out double X0, out double Y0, out double Z0, out double XTrans, out double YTrans, out double ZTrans, out double XRot, out double YRot, out double ZRot, out double Scale)
        {
            // All ten values are out parameters written by the export. A negative HRESULT throws,
            // so a caller never receives values from a failed call.
            int hr = IMolodenskyBadekasTransformation_GetParameters(m_ip, out X0, out Y0, out Z0, out XTrans, out YTrans, out ZTrans, out XRot, out YRot, out ZRot, out Scale);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        public void SetParameters(double X0, double Y0, double Z0, double XTrans, double YTrans, double ZTrans, double XRot, double YRot, double ZRot, double Scale)
        {
            // X0, Y0 and Z0 lead the argument list, so the translations start at the fourth
            // argument rather than the first as in the Bursa-Wolf SetParameters.
            int hr = IMolodenskyBadekasTransformation_SetParameters(m_ip, X0, Y0, Z0, XTrans, YTrans, ZTrans, XRot, YRot, ZRot, Scale);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        #endregion // Methods
    }

    #pragma warning restore 1591
}
