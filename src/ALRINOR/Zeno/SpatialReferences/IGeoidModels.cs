/*
 * Manages a native collection of geoid models. Count and get_Model read it by position,
 * GetModelByName finds a model by name, AddModel inserts an existing IGeoidModel wrapper and
 * DeleteModel removes a model by name. Every call forwards the wrapped pointer m_ip to a native
 * SpatialReferences export and converts a negative HRESULT into a COMException. Returned model
 * pointers are wrapped through GetInstance. The collection can also be reached from an
 * IDataModificationEvent wrapper through the explicit conversion.
 */
using System.Runtime.InteropServices;
using System;

namespace ALRINOR.Zeno.SpatialReferences
{
    [Guid("E23DAF9E-BA51-4159-9E3F-1C137CA6297A")]
    public class IGeoidModels : ComObject<IGeoidModels>
    {
        #region Imports
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModels_get_Count(IntPtr ipI, out Int32 lCount);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModels_get_Model(IntPtr ipI, Int32 lIndex, out IntPtr ipModel);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModels_AddModel(IntPtr ipI, IntPtr ipModel);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModels_DeleteModel(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName);
        [DllImport("SpatialReferences")]
        private static extern int IGeoidModels_GetModelByName(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName, out IntPtr ipModel);
        #endregion Imports

        #region Public Operators
		/// <summary>
		/// Converts by querying the native object for IGeoidModels; a null source gives null
		/// instead of calling QueryInterface.
		/// </summary>
		public static explicit operator IGeoidModels(IDataModificationEvent i)
		{
			return i == null ? null : i.QueryInterface<IGeoidModels>();
		}
        #endregion Public Operators
        #region Properties
        /// <summary>
        /// Returns the number of geoid models 
        /// </summary>
        public Int32 Count
        {
            get
            {
                return base.GetProperty(IGeoidModels_get_Count);
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// This method adds a geoid model to the collection 
        /// </summary>
        public void AddModel(IGeoidModel GeoidModel)
        {
            // Only the native pointer of GeoidModel is passed on, so a null GeoidModel fails with
            // a NullReferenceException before the native call is made.
            Int32 hr = IGeoidModels_AddModel(this.m_ip, GeoidModel.m_ip);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        /// <summary>
        /// This method deletes a geoid model from the collection 
        /// </summary>
        public void DeleteModel(string Name)
        {
            // Deletion is keyed on the name string, marshalled as a BSTR, rather than on an index
            // or a model wrapper.
            Int32 hr = IGeoidModels_DeleteModel(this.m_ip, Name);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

        /// <summary>
        /// This method returns a geoid model from the collection by its index 
        /// </summary>
		public IGeoidModel get_Model(Int32 Index)
        {
            IntPtr ipModel;
            Int32 hr = IGeoidModels_get_Model(this.m_ip, Index, out ipModel);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            // The out pointer is wrapped only after a successful HRESULT, so an index the native
            // side rejects surfaces as a COMException rather than as a wrapper.
            return ComObject<IGeoidModels>.GetInstance<IGeoidModel>(ipModel);
        }

        /// <summary>
        /// This method returns a geoid model from the collection by its name 
        /// </summary>
        public IGeoidModel GetModelByName(string Name)
        {
            IntPtr ipModel;
            Int32 hr = IGeoidModels_GetModelByName(this.m_ip, Name, out ipModel);
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }

            return ComObject<IGeoidModels>.GetInstance<IGeoidModel>(ipModel);
        }

        #endregion Methods
    }
}
