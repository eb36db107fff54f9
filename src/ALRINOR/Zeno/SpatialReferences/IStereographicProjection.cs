using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
    /// <summary>
    /// This interface provides access to all methods and properties to control a stereographic projection
    /// </summary>
	[Guid("A766327E-7C6E-4F52-B05A-B49D61EB4B8D")]
	public class IStereographicProjection :
		_IProjection
	{
		#region InnerUsing
		// Import of StereographicProjectionType property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_StereographicProjectionType(IntPtr ipI, Int32 eType);

		// Import of StereographicProjectionType property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_StereographicProjectionType(IntPtr ipI, out Int32 eType);

		// Import of FalseEasting property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		// Import of FalseEasting property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		// Import of FalseNorthing property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		// Import of FalseNorthing property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);

		// Import of CentralMeridian property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		// Import of CentralMeridian property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		// Import of LatitudeOfOrigin property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_LatitudeOfOrigin(IntPtr ipI, Double dLatitudeOfOrigin);

		// Import of LatitudeOfOrigin property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_LatitudeOfOrigin(IntPtr ipI, out Double dLatitudeOfOrigin);

		// Import of Scale property (write access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_put_Scale(IntPtr ipI, Double dScale);

		// Import of Scale property (read access)
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IStereographicProjection_get_Scale(IntPtr ipI, out Double dScale);
		#endregion

        #region COM object operator

        /// <summary>
        /// Explicit operator to cast an object of type 'IProjection' to an object of type 'IStereographicProjection'.
        /// </summary>
        /// <param name="i">An instance of type 'IProjection'.</param>
        /// <returns>An instance of type 'IStereographicProjection'.</returns>
        public static explicit operator IStereographicProjection(IProjection i) 
		{
			// A null source yields null instead of a query, so the cast never reaches the native
			// side for a missing projection; whether a non-stereographic projection gives null or
			// throws depends on QueryInterface.
			return (i == null) ? null : i.QueryInterface<IStereographicProjection>();
		}

        /// <summary>
        /// Explicit operator to cast an object of type 'IAlrinorProjection' to an object of type 'IStereographicProjection'.
        /// </summary>
        /// <param name="i">An instance of type 'IAlrinorProjection'.</param>
        /// <returns>An instance of type 'IStereographicProjection'.</returns>
        public static explicit operator IStereographicProjection(IAlrinorProjection i) 
		{
			// Same null short-circuit as the IProjection cast; the conversion is a native
			// interface query, not a managed type check.
			return (i == null) ? null : i.QueryInterface<IStereographicProjection>();
		}

        /// <summary>
        /// Explicit operator to cast an object of type 'ISpatialReferenceEdit' to an object of type 'IStereographicProjection'.
        /// </summary>
        /// <param name="i">An instance of type 'ISpatialReferenceEdit'.</param>
        /// <returns>An instance of type 'IStereographicProjection'.</returns>
        public static explicit operator IStereographicProjection(ISpatialReferenceEdit i)
        {
            // An edit object can be cast straight to the stereographic interface, so projection
            // parameters can be set on it through this wrapper without going through IProjection
            // first.
            return (i == null) ? null : i.QueryInterface<IStereographicProjection>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the FalseEasting property.
        /// </summary>
		public Double FalseEasting
		{
			// Each access builds a delegate around the native setter; SetProperty receives the
			// native result code rather than this property checking it.
			set { SetProperty(new dlgSetDoubleProperty(IStereographicProjection_put_FalseEasting), value); }
			// The value is read from the native object on every get, so nothing is cached in this
			// wrapper and two reads may differ if native code changed the projection.
			get { return GetProperty(new dlgGetDoubleProperty(IStereographicProjection_get_FalseEasting)); }
		}

        /// <summary>
        /// Gets or sets the FalseNorthing property.
        /// </summary>
        public Double FalseNorthing
		{
			// Setter and getter pair on the same native property, in the same units the native
			// library expects for false easting.
			set { SetProperty(new dlgSetDoubleProperty(IStereographicProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IStereographicProjection_get_FalseNorthing)); }
		}

        /// <summary>
        /// Gets or sets the CentralMeridian property.
        /// </summary>
        public Double CentralMeridian
		{
			// The value is passed to native code unchanged; no range check on the meridian is done
			// here.
			set { SetProperty(new dlgSetDoubleProperty(IStereographicProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IStereographicProjection_get_CentralMeridian)); }
		}

        /// <summary>
        /// Gets or sets the LatitudeOfOrigin property.
        /// </summary>
        public Double LatitudeOfOrigin
		{
			// Passed through unchanged like the other doubles, so any range rule for the latitude
			// is enforced only by native code.
			set { SetProperty(new dlgSetDoubleProperty(IStereographicProjection_put_LatitudeOfOrigin), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IStereographicProjection_get_LatitudeOfOrigin)); }
		}

        /// <summary>
        /// Gets or sets the Scale property.
        /// </summary>
        public Double Scale
		{
			// No check on zero or negative scale is made on the managed side.
			set { SetProperty(new dlgSetDoubleProperty(IStereographicProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IStereographicProjection_get_Scale)); }
		}

        /// <summary>
        /// Gets or sets the StereographicProjectionType property.
        /// </summary>
        public alrinorStereographicProjectionType StereographicProjectionType
		{
			// The enum crosses the boundary as its Int32 value, so enum member values must stay
			// equal to the native constants.
			set { SetProperty(new dlgSetIntProperty(IStereographicProjection_put_StereographicProjectionType), (Int32) value); }
			// The native integer is cast back without validation, so an unknown native value
			// becomes an undefined enum value rather than an error.
			get { return (alrinorStereographicProjectionType) GetProperty(new dlgGetIntProperty(IStereographicProjection_get_StereographicProjectionType)); }
		}

        #endregion
    }
}
