using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("F6C7D99E-1811-404E-BA81-038CC8507227")]
    public class IGeoidModel : ComObject<IGeoidModel>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strName);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_get_Description(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strDescription);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_get_Created(IntPtr ipI, out double dtCreated);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_put_Dataset(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strDataset);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_get_Dataset(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strDataset);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_get_CoordinateSystemType(IntPtr ipI, out Int32 eCoordinateSystemType);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_IsValid(IntPtr ipI, out bool bIsValid);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_IsBasedOnLocalEllipsoid(IntPtr ipI, out bool bBasedOnLocalEllipsoid);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_ToBeAppliedOnLocalEllipsoid(IntPtr ipI, out bool bApplyOnLocalEllipsoid);
        /// <summary>
        /// The coordinates go to native code as an array of doubles, and the method reads one
        /// separation value back.
        /// </summary>
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModel_InterpolateSeparation(IntPtr ipI, [MarshalAs(UnmanagedType.LPArray)]double[] arrXY, out double dSeparation);
        #endregion Imports

        #region Public Operators
		public static explicit operator IGeoidModel(IClone i)
		{
			return i == null ? null : i.QueryInterface<IGeoidModel>();
		}
		public static explicit operator IClone(IGeoidModel i)
		{
			return i == null ? null : i.QueryInterface<IClone>();
		}
        #endregion Public Operators
        #region Properties
        /// <summary>
        /// Returns the coordinate system type; for example Grid 
        /// </summary>
        public alrinorCoordinateSystemType CoordinateSystemType
        {
            get
            {
                // The native value is an Int32 and is cast to the enum without checking its range.
                return (alrinorCoordinateSystemType)base.GetProperty(IGeoidModel_get_CoordinateSystemType);
            }
        }

        /// <summary>
        /// Returns the date the geoid model dataset was created 
        /// </summary>
        public System.DateTime Created
        {
            get
            {
                // Created is stored in native code as an OLE Automation date and is turned back
                // into a DateTime here.
                return DateTimeExtensions.FromOADate(base.GetProperty(IGeoidModel_get_Created));
            }
        }

        /// <summary>
        /// Returns or sets the geoid model dataset 
        /// </summary>
        public string Dataset
        {
            set
            {
                // Setting the dataset passes a BSTR to native code, which reports any error
                // through its result code.
                base.SetProperty(IGeoidModel_put_Dataset, value);
            }
            get
            {
                return base.GetProperty(IGeoidModel_get_Dataset);
            }
        }

        /// <summary>
        /// Returns the geoid model description 
        /// </summary>
        public string Description
        {
            get
            {
                return base.GetProperty(IGeoidModel_get_Description);
            }
        }

        /// <summary>
        /// Returns the geoid model name 
        /// </summary>
        public string Name
        {
            get
            {
                return base.GetProperty(IGeoidModel_get_Name);
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// This method interpolates a geoid separation value from the model 
        /// </summary>
        public void InterpolateSeparation(double[] XY, out double Separation)
        {
            // XY must hold the coordinates that native code expects; any failure raises a
            // COMException, and Separation is then not to be used.
            Int32 hr = IGeoidModel_InterpolateSeparation(this.m_ip, XY, out Separation);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        /// <summary>
        /// This method returns TRUE if the geoid model is based on the local ellipsoid 
        /// </summary>
        public bool IsBasedOnLocalEllipsoid()
        {
            // These flags are read through the property helper, so a native failure raises an
            // error instead of returning false.
            return base.GetProperty(IGeoidModel_IsBasedOnLocalEllipsoid);
        }

        /// <summary>
        /// This method returns TRUE if the model is valid 
        /// </summary>
        public bool IsValid()
        {
            return base.GetProperty(IGeoidModel_IsValid);
        }

        /// <summary>
        /// This method returns TRUE if the geoid model is to be applied on the local ellipsoid 
        /// </summary>
        public bool ToBeAppliedOnLocalEllipsoid()
        {
            return base.GetProperty(IGeoidModel_ToBeAppliedOnLocalEllipsoid);
        }

        #endregion Methods
    }
}
