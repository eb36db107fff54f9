/*
 * Exposes a native UTM projection object through six properties: an Int32 zone number, a
 * hemisphere enum carried as an Int32, and four Double parameters. Each property wraps one of its
 * paired put and get exports in a delegate. The delegate goes to SetProperty or GetProperty
 * inherited from _IProjection, with the int delegate types for the first two and the double types
 * for the rest. The explicit operators obtain an instance from an existing projection or
 * spatial-reference wrapper through QueryInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// Type.GUID returns this identifier for the class.
	/// </summary>
	[Guid("10EDE655-A3D0-4927-B212-7F97B09CA03F")]
	public class IUTMProjection :
		_IProjection
	{
		#region InnerUsing
		/// <summary>
		/// Binding is by method name with StdCall and no EntryPoint. The order of declarations
		/// therefore does not matter, but each name must match a native export.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_ZoneNumber(IntPtr ipI, Int32 nZoneNumber);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_ZoneNumber(IntPtr ipI, out Int32 nZoneNumber);

		/// <summary>
		/// The hemisphere crosses as a raw Int32, so the managed enum values must match the native
		/// codes.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_Hemisphere(IntPtr ipI, Int32 eHemisphere);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_Hemisphere(IntPtr ipI, out Int32 eHemisphere);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_Scale(IntPtr ipI, Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_Scale(IntPtr ipI, out Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IUTMProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);
		#endregion

        #region COM object operator

        /// <summary>
        /// A null source yields null without QueryInterface; any other source returns the result of
        /// QueryInterface&lt;IUTMProjection&gt;.
        /// </summary>
        public static explicit operator IUTMProjection(IProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IUTMProjection>();
		}

        public static explicit operator IUTMProjection(IAlrinorProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IUTMProjection>();
		}

        /// <summary>
        /// Same conversion for an ISpatialReferenceEdit source.
        /// </summary>
        public static explicit operator IUTMProjection(ISpatialReferenceEdit i)
        {
            return (i == null) ? null : i.QueryInterface<IUTMProjection>();
        }

        #endregion

        #region Properties

		/// <summary>
		/// Any Int32, including zero or negative numbers, is forwarded to the native setter.
		/// Whether it is accepted is decided there.
		/// </summary>
		public Int32 ZoneNumber
		{
			set { SetProperty(new dlgSetIntProperty(IUTMProjection_put_ZoneNumber), value); }
			get { return GetProperty(new dlgGetIntProperty(IUTMProjection_get_ZoneNumber)); }
		}

		/// <summary>
		/// The getter casts the returned Int32 to alrinorHemisphere without Enum.IsDefined, so an
		/// unexpected code appears as an unnamed enum value rather than an exception.
		/// </summary>
		public alrinorHemisphere Hemisphere
		{
			set { SetProperty(new dlgSetIntProperty(IUTMProjection_put_Hemisphere), (Int32) value); }
			get { return (alrinorHemisphere) GetProperty(new dlgGetIntProperty(IUTMProjection_get_Hemisphere)); }
		}

		/// <summary>
		/// Set independently of ZoneNumber from this side; any link between zone and meridian is
		/// handled by the native object.
		/// </summary>
		public Double CentralMeridian
		{
			set { SetProperty(new dlgSetDoubleProperty(IUTMProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IUTMProjection_get_CentralMeridian)); }
		}

		/// <summary>
		/// The scale factor is not validated here and goes to the native export unchanged.
		/// </summary>
		public Double Scale
		{
			set { SetProperty(new dlgSetDoubleProperty(IUTMProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IUTMProjection_get_Scale)); }
		}

		public Double FalseEasting
		{
			set { SetProperty(new dlgSetDoubleProperty(IUTMProjection_put_FalseEasting), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IUTMProjection_get_FalseEasting)); }
		}

		/// <summary>
		/// Like the other Double properties, a new delegate is built on each access and no value is
		/// cached.
		/// </summary>
		public Double FalseNorthing
		{
			set { SetProperty(new dlgSetDoubleProperty(IUTMProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IUTMProjection_get_FalseNorthing)); }
		}
        #endregion
    }
}
