/*
 * Exposes a native oblique Mercator projection object through seven properties: five shared Double
 * parameters, a Double Angle and a Boolean ObliqueAxis flag. Each property wraps one of its paired
 * put and get exports in a delegate. Double properties go through SetProperty or GetProperty with
 * the double delegate types, and the flag goes through the bool delegate types, all inherited from
 * _IProjection. An instance is reached by converting an existing projection or spatial-reference
 * wrapper with the explicit operators, which call QueryInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// Type.GUID reports this identifier for the class.
	/// </summary>
	[Guid("C903783B-0F2B-4BBF-B8C2-691A7404795D")]
	public class IObliqueMercatorProjection :
		_IProjection
	{
		#region InnerUsing
		/// <summary>
		/// With no EntryPoint, each extern binds to the native export carrying its own name using
		/// StdCall, so the names here are part of the contract with the library.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_LatitudeOfOrigin(IntPtr ipI, Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_LatitudeOfOrigin(IntPtr ipI, out Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_Scale(IntPtr ipI, Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_Scale(IntPtr ipI, out Double dScale);

		/// <summary>
		/// Angle is a plain Double both ways; its unit and range are not checked on this side.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_Angle(IntPtr ipI, Double dAngle);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_Angle(IntPtr ipI, out Double dAngle);

		/// <summary>
		/// With no MarshalAs attribute, Boolean is marshaled as a 4-byte Win32 BOOL. The native
		/// export must use that width for the flag to round-trip correctly.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_put_ObliqueAxis(IntPtr ipI, Boolean bObliqueAxis);

		/// <summary>
		/// The getter's out Boolean follows the same 4-byte BOOL marshaling, so any nonzero native
		/// value reads as true.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IObliqueMercatorProjection_get_ObliqueAxis(IntPtr ipI, out Boolean bObliqueAxis);
		#endregion

        #region COM object operator

        /// <summary>
        /// A null source gives null without QueryInterface. Any other source gets
        /// QueryInterface&lt;IObliqueMercatorProjection&gt; and its result is returned unchanged.
        /// </summary>
        public static explicit operator IObliqueMercatorProjection(IProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IObliqueMercatorProjection>();
		}

        public static explicit operator IObliqueMercatorProjection(IAlrinorProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IObliqueMercatorProjection>();
		}

        /// <summary>
        /// Same conversion for an ISpatialReferenceEdit source.
        /// </summary>
        public static explicit operator IObliqueMercatorProjection(ISpatialReferenceEdit i)
        {
            return (i == null) ? null : i.QueryInterface<IObliqueMercatorProjection>();
        }

        #endregion

        #region Properties

		/// <summary>
		/// Each access creates a new delegate and defers the call to the inherited helper; no
		/// managed copy of the value is kept.
		/// </summary>
		public Double FalseEasting
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_FalseEasting), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_FalseEasting)); }
		}

		public Double FalseNorthing
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_FalseNorthing)); }
		}

		public Double CentralMeridian
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_CentralMeridian)); }
		}

		public Double LatitudeOfOrigin
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_LatitudeOfOrigin), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_LatitudeOfOrigin)); }
		}

		/// <summary>
		/// The scale factor is not validated here; zero or negative values pass straight through.
		/// </summary>
		public Double Scale
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_Scale)); }
		}

		/// <summary>
		/// Stored and read independently of ObliqueAxis; any interplay between the two is left to
		/// the native object.
		/// </summary>
		public Double Angle
		{
			set { SetProperty(new dlgSetDoubleProperty(IObliqueMercatorProjection_put_Angle), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IObliqueMercatorProjection_get_Angle)); }
		}

		/// <summary>
		/// Uses the bool delegate types rather than the double ones, so the call goes through the
		/// Boolean overloads of SetProperty and GetProperty.
		/// </summary>
		public Boolean ObliqueAxis
		{
			set { SetProperty(new dlgSetBoolProperty(IObliqueMercatorProjection_put_ObliqueAxis), value); }
			get { return GetProperty(new dlgGetBoolProperty(IObliqueMercatorProjection_get_ObliqueAxis)); }
		}
        #endregion
    }
}
