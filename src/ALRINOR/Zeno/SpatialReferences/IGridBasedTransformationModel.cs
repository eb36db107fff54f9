/*
 * Wraps a native grid-based transformation model with mostly read-only metadata, one writable
 * Dataset string, and three methods that check the model or interpolate offsets at a point.
 * Properties go through the inherited GetProperty and SetProperty helpers, while the methods call
 * their exports directly and throw a COMException on any negative HRESULT. Strings cross the
 * boundary as BSTRs and enums as ints. The creation time crosses as a double that is converted to
 * a DateTime on read.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("D0707469-4951-4FEB-823A-8FFCE2FDAD09")]
    public class IGridBasedTransformationModel : ALRINOR.Zeno.ComObject<IGridBasedTransformationModel>
    {
        #region Constructor

        public IGridBasedTransformationModel() : base() {}

        #endregion

        #region Methods

        /// <summary>
        /// The only conversion comes from IDataModificationEvent. It yields null for a null source
        /// and otherwise queries the same native object.
        /// </summary>
        public static explicit operator IGridBasedTransformationModel(IDataModificationEvent i) {
            return (null != i) ? i.QueryInterface<IGridBasedTransformationModel>() : null;
        }

        /// <summary>
        /// The native int is cast unchecked, so a code with no alrinorCoordinateSystemType member
        /// survives as a bare number.
        /// </summary>
        public alrinorCoordinateSystemType CoordinateSystemType {
            get { return (alrinorCoordinateSystemType)GetProperty(IGridBasedTransformationModel_get_CoordinateSystemType); }
        }

        public System.DateTime Created {
            // The export returns a double, which FromOADate turns into a DateTime. There is no
            // setter, so the creation time cannot be changed through this wrapper.
            get { return GetProperty(IGridBasedTransformationModel_get_Created).FromOADate(); }
        }

        public string Dataset {
            // Dataset is the only writable property. It is marshaled as a BSTR in both directions,
            // so the export receives a newly allocated BSTR rather than the managed string itself.
            set { SetProperty(IGridBasedTransformationModel_put_Dataset, value);  }
            get { return GetProperty(IGridBasedTransformationModel_get_Dataset); }
        }

        public string Description {
            get { return GetProperty(IGridBasedTransformationModel_get_Description); }
        }

        public string Name {
            get { return GetProperty(IGridBasedTransformationModel_get_Name); }
        }

        public alrinorGridBasedTransformationModelType Type {
            get { return (alrinorGridBasedTransformationModelType)GetProperty(IGridBasedTransformationModel_get_Type); }
        }

        #region DLLImports

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_Name(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string strName);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_Description(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string strDescription);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_Type(System.IntPtr ipI, out int eType);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_Created(System.IntPtr ipI, out double dtCreated);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_put_Dataset(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strDataset);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_Dataset(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string strDataset);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_get_CoordinateSystemType(System.IntPtr ipI, out int eCoordinateSystemType);

        /// <summary>
        /// A bool out parameter without MarshalAs is marshaled as a four-byte Win32 BOOL, so any
        /// nonzero native value reads as true.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_IsValid(System.IntPtr ipI, out bool bIsValid);

        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_IsBasedOnLocalEllipsoid(System.IntPtr ipI, out bool bBasedOnLocalEllipsoid);

        /// <summary>
        /// XY arrives as a pointer to its first element with no element count, so the array must
        /// hold every coordinate the native routine reads. The two offsets come back in dX and dY.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SpatialReferences")]
        static extern int IGridBasedTransformationModel_InterpolateOffsets(System.IntPtr ipI, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] double[] XY, out double dX, out double dY);

        #endregion // DLLImports

        #endregion //Methods

        #region Methods

        /// <summary>
        /// The array is passed on as is, with no managed check of its length or of null.
        /// </summary>
        public void InterpolateOffsets(double[] XY, out double dX, out double dY)
        {
            int hr = IGridBasedTransformationModel_InterpolateOffsets(m_ip, XY, out dX, out dY);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        /// <summary>
        /// The flag is returned only after the HRESULT check passes. On failure it is discarded and
        /// the COMException carries the code.
        /// </summary>
        public bool IsBasedOnLocalEllipsoid()
        {
            bool bBasedOnLocalEllipsoid;
            int hr = IGridBasedTransformationModel_IsBasedOnLocalEllipsoid(m_ip, out bBasedOnLocalEllipsoid);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return bBasedOnLocalEllipsoid;
        }

        public bool IsValid()
        {
            bool bIsValid;
            int hr = IGridBasedTransformationModel_IsValid(m_ip, out bIsValid);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);

            return bIsValid;
        }

        #endregion
    }

    #pragma warning restore 1591
}
