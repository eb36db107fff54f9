/*
 * Wraps a native datum transformation between two datums and builds on the _ITransformation base
 * instead of directly on ComObject. Each property passes its matching extern to the inherited
 * GetProperty or SetProperty helper. Datum1 and Datum2 cross the boundary as raw interface
 * pointers. HeightKind and TransformationDirection cross as ints and are cast to and from their
 * enums. Explicit operators reach this interface from the other wrappers of the same native object
 * through QueryInterface, including the Bursa-Wolf, Molodensky-Badekas and grid-based wrappers.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("8498BEBE-234A-417C-8EDF-9954A58FEAA6")]
    public class IDatumTransformation : ALRINOR.Zeno.SpatialReferences._ITransformation
    {
        #region Constructor

        public IDatumTransformation() : base() {}

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// A null source yields null without a native call. Any other source queries the same
        /// native object for the requested interface.
        /// </summary>
        public static explicit operator IDatumTransformation(IClone i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IClone(IDatumTransformation i) {
            return (null != i) ? i.QueryInterface<IClone>() : null;
        }

        public static explicit operator IDatumTransformation(IPersistStream i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IPersistStream(IDatumTransformation i) {
            return (null != i) ? i.QueryInterface<IPersistStream>() : null;
        }

        /// <summary>
        /// ITransformation is a separate type from the _ITransformation base, so this conversion
        /// goes through QueryInterface rather than a reference conversion.
        /// </summary>
        public static explicit operator IDatumTransformation(ITransformation i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IDatumTransformation(IBursaWolfTransformation i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IDatumTransformation(IMolodenskyBadekasTransformation i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IDatumTransformation(ISpatialReferenceEdit i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IDatumTransformation(IGridBasedTransformation i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        public static explicit operator IDatumTransformation(IDataModificationEvent i) {
            return (null != i) ? i.QueryInterface<IDatumTransformation>() : null;
        }

        #endregion // Methods

        #region Properties

        /// <summary>
        /// Code is read-only, and the native int comes back as is, with no mapping to an enum.
        /// </summary>
        public int Code {
            get { return GetProperty(IDatumTransformation_get_Code); }
        }

        /// <summary>
        /// Assigning null sends IntPtr.Zero instead of reading value.m_ip, so a datum slot can be
        /// cleared. A non-null datum is passed as the raw pointer its own wrapper holds.
        /// </summary>
        public IDatum Datum1 {
            set { SetProperty<IDatum>(IDatumTransformation_putref_Datum1, (value == null) ? System.IntPtr.Zero : value.m_ip); }
            get { return GetProperty<IDatum>(IDatumTransformation_get_Datum1); }
        }

        /// <summary>
        /// Datum2 follows the same null-to-IntPtr.Zero rule as Datum1 but uses its own pair of
        /// exports.
        /// </summary>
        public IDatum Datum2 {
            set { SetProperty<IDatum>(IDatumTransformation_putref_Datum2, (value == null) ? System.IntPtr.Zero : value.m_ip); }
            get { return GetProperty<IDatum>(IDatumTransformation_get_Datum2); }
        }

        /// <summary>
        /// The enum crosses as an int in both directions. C# enum casts do not validate, so a
        /// native value with no alrinorHeightKind member comes back as that bare number instead of
        /// failing.
        /// </summary>
        public alrinorHeightKind HeightKind {
            set { SetProperty(IDatumTransformation_put_HeightKind, (int)value);  }
            get { return (alrinorHeightKind)GetProperty(IDatumTransformation_get_HeightKind); }
        }

        /// <summary>
        /// This uses the same int round trip as HeightKind. The managed enum members therefore have
        /// to keep the numeric values the native side uses for each direction.
        /// </summary>
        public alrinorTransformationDirection TransformationDirection {
            set  { SetProperty(IDatumTransformation_put_TransformationDirection, (int)value);  }
            get { return (alrinorTransformationDirection)GetProperty(IDatumTransformation_get_TransformationDirection);  }
        }

        #region DLLImports

        /// <summary>
        /// Every export here takes the interface pointer first and returns an HRESULT. The getters
        /// deliver their value through an out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_get_Code(System.IntPtr ipI, out int lCode);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_putref_Datum1(System.IntPtr ipI, System.IntPtr ipDatum);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_get_Datum1(System.IntPtr ipI, out System.IntPtr ipDatum);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_putref_Datum2(System.IntPtr ipI, System.IntPtr ipDatum);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_get_Datum2(System.IntPtr ipI, out System.IntPtr ipDatum);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_put_HeightKind(System.IntPtr ipI, int eHeightKind);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_get_HeightKind(System.IntPtr ipI, out int peHeightKind);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_put_TransformationDirection(System.IntPtr ipI, int Direction);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IDatumTransformation_get_TransformationDirection(System.IntPtr ipI, out int eDirection);

        #endregion // DLLImports
        #endregion // Properties
    }

    #pragma warning restore 1591
}
