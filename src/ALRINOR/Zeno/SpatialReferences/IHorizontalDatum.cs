using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// This interface provides access to all functions and properties to control a horizontal datum.
    /// </summary>
	[Guid("2A36F840-61F6-48A1-AA37-1ECAC84B59E0")]
	public class IHorizontalDatum :
		ComObject<IHorizontalDatum>
	{
		#region InnerUsing
		// Import of Ellipsoid property (write-only)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IHorizontalDatum_putref_Ellipsoid(IntPtr ipI, IntPtr ipEllipsoid);

		// Import of Define method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IHorizontalDatum_Define(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strNameOfEllipsoid, Double dMajorSemiAxis, Double dFlattening);

		
		// Import of DefineEx method
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IHorizontalDatum_DefineEx(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strNameOfEllipsoid, Double dMajorSemiAxis, Double dMinorSemiAxis);
		#endregion

        #region COM object operator
        /// <summary>
        /// Explicit operator to cast an object of type 'IDatum' to an object of type 'IHorizontalDatum'.
        /// </summary>
        /// <param name="i">An instance of type 'IDatum'.</param>
        /// <returns>An instance of type 'IHorizontalDatum'.</returns>
		public static explicit operator IHorizontalDatum(IDatum i) 
		{
			// Null in, null out; otherwise the datum is queried for the horizontal interface.
			return (i == null) ? null : i.QueryInterface<IHorizontalDatum>();
		}

        #endregion

        #region Properties

        /// <summary>
        /// Sets the Ellipsoid
        /// </summary>
        public IEllipsoid Ellipsoid
		{
			// Assigning null passes IntPtr.Zero and clears the ellipsoid reference natively.
			set { SetProperty<IEllipsoid>(new dlgSetInterfaceProperty(IHorizontalDatum_putref_Ellipsoid), (value == null) ? IntPtr.Zero : value.m_ip); }
		}

        #endregion

		#region Methods


        /// <summary>
        /// Defines a horizontal datum
        /// </summary>
        /// <param name="bstrNameOfEllipsoid">The name of the ellipsoid</param>
        /// <param name="SemiMajorAxis">Semimajor axis</param>
        /// <param name="Flattening">Flattening for defining a horizontal datum</param>
        public void Define(string bstrNameOfEllipsoid, double SemiMajorAxis, double Flattening)
        {
            // The ellipsoid is given by semi-major axis and flattening, e.g. 6378137 and about
            // 1/298.257; the native side derives the rest.
            int hr = IHorizontalDatum_Define(m_ip, bstrNameOfEllipsoid, SemiMajorAxis, Flattening);

            // Any negative HRESULT is turned into a COMException carrying that code.
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }


        /// <summary>
        /// Defines a horizontal datum
        /// </summary>
        /// <param name="bstrNameOfEllipsoid">The name of the ellipsoid</param>
        /// <param name="SemiMajorAxis">Semimajor axis</param>
        /// <param name="SemiMinorAxis">Semiminor axis</param>
        public void DefineEx(string bstrNameOfEllipsoid, double SemiMajorAxis, double SemiMinorAxis)
        {
            // Here the second axis is given directly; flattening follows as (a - b) / a, e.g. a
            // 6378137 and b 6356752.3 give about 0.00335.
            int hr = IHorizontalDatum_DefineEx(m_ip, bstrNameOfEllipsoid, SemiMajorAxis, SemiMinorAxis);

            // Same failure rule as Define: only negative HRESULTs throw.
            if (hr < 0)
            {
                throw new COMException("Failed to call method.", hr);
            }
        }

		#endregion
	}
}
