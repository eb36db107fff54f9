/*
 * Wraps the grid-based side of a datum transformation. Its single property, Model, links it to an
 * IGridBasedTransformationModel through a putref/get export pair. Explicit operators reach it from
 * the Bursa-Wolf, datum-transformation and model wrappers through QueryInterface, returning null
 * for a null source.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("EB7B304C-1AC2-4A72-BB3E-9EEAB46CD17F")]
    public class IGridBasedTransformation : ALRINOR.Zeno.ComObject<IGridBasedTransformation>
    {
        #region Constructor

        public IGridBasedTransformation() : base() {
        }

        #endregion

        #region Methods

        public static explicit operator IGridBasedTransformation(IBursaWolfTransformation i) {
            return (null != i) ? i.QueryInterface<IGridBasedTransformation>() : null;
        }

        /// <summary>
        /// This converts the model object itself by QueryInterface, which is a separate step from
        /// reading or assigning the Model property.
        /// </summary>
        public static explicit operator IGridBasedTransformation(IGridBasedTransformationModel i) {
            return (null != i) ? i.QueryInterface<IGridBasedTransformation>() : null;
        }

        public static explicit operator IGridBasedTransformation(IDatumTransformation i) {
            return (null != i) ? i.QueryInterface<IGridBasedTransformation>() : null;
        }

        public IGridBasedTransformationModel Model {
            // Assigning null sends IntPtr.Zero so the model link can be cleared. Otherwise the
            // model's own m_ip is passed by reference.
            set { SetProperty<IGridBasedTransformationModel>(IGridBasedTransformation_putref_Model, (value == null) ? System.IntPtr.Zero : value.m_ip);  }
            get { return GetProperty<IGridBasedTransformationModel>(IGridBasedTransformation_get_Model); }
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformation_putref_Model(System.IntPtr ipI, System.IntPtr ipModel);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformation_get_Model(System.IntPtr ipI, out System.IntPtr ipModel);

        #endregion // DLLImports
        #endregion // Methods
    }

    #pragma warning restore 1591
}
