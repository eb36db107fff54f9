using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// This interface provides access to all methods and properties to control a vertical datum
    /// </summary>
	[Guid("3F43EB0E-D481-4A15-8A12-4EE1137ABA22")]
	public class IVerticalDatum :
		ComObject<IVerticalDatum>
	{
		#region InnerUsing
		// Import of Geoid property (write-only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IVerticalDatum_putref_Geoid(IntPtr ipI, IntPtr ipGeoid);

		// Import of Define method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IVerticalDatum_Define(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strNameGeoid, Double dAverageGeoidSeparation);


		// Import of DefineEx method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IVerticalDatum_DefineEx(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strNameGeoid, IntPtr ipGeoidModel);
		#endregion

        #region COM object operator

        /// <summary>
        /// Explicit operator to cast an object of type 'IDatum' to an object of type 'IVerticalDatum'.
        /// </summary>
        /// <param name="i">An instance of type 'IDatum'.</param>
        /// <returns>An instance of type 'IVerticalDatum'.</returns>
		public static explicit operator IVerticalDatum(IDatum i) 
		{
			// A null datum gives null; otherwise the datum is queried for the vertical interface.
			return (i == null) ? null : i.QueryInterface<IVerticalDatum>();
		}

        #endregion

        #region Properties

        /// <summary>
        /// Sets the Geoid
        /// </summary>
		public IGeoid Geoid
		{
			// Null is sent as IntPtr.Zero, so assigning null clears the geoid reference on the
			// native side instead of throwing here.
			set { SetProperty<IGeoid>(new dlgSetInterfaceProperty(IVerticalDatum_putref_Geoid), (value == null) ? IntPtr.Zero : value.m_ip); }
		}

        #endregion

		#region Methods


        /// <summary>
        /// Defines a vertical datum
        /// </summary>
        /// <param name="bstrNameGeoid">The name of the geoid</param>
        /// <param name="AverageGeoidSeparation">Average geoid separation used to calculate the orthometric heights.</param>
        public void Define(string bstrNameGeoid, double AverageGeoidSeparation)
        {
            // The name is marshalled as a BSTR; the separation is the single average value used
            // for orthometric heights when no geoid model is given.
            int hr = IVerticalDatum_Define(m_ip, bstrNameGeoid, AverageGeoidSeparation);

            // Only negative HRESULTs fail; positive success codes such as S_FALSE are accepted
            // silently.
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }


        /// <summary>
        /// Defines a vertical datum with local geoid
        /// </summary>
        /// <param name="bstrNameGeoid">The name of the geoid</param>
        /// <param name="GeoidModel">The ImportedGeoid</param>
        public void DefineEx(string bstrNameGeoid, IGeoidModel GeoidModel)
        {
            // GeoidModel is dereferenced without a null check, so passing null throws
            // NullReferenceException before any native call.
            int hr = IVerticalDatum_DefineEx(m_ip, bstrNameGeoid, GeoidModel.m_ip);

            // Negative HRESULT means failure; the code is kept in the COMException for the caller.
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }
		#endregion
	}
}
