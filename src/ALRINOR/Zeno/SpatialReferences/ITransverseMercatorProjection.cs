/*
 * Exposes the five Double parameters of a native transverse Mercator projection object. Each
 * property wraps the matching put or get export in a delegate. That delegate goes to SetProperty
 * or GetProperty inherited from _IProjection. The explicit operators convert an existing
 * projection or spatial-reference wrapper to this type by QueryInterface and return null for a
 * null source.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// Type.GUID reports this value for the class; keep it unchanged.
	/// </summary>
	[Guid("860E45C3-FE39-4F75-8CDA-B13C7DA9B8D3")]
	public class ITransverseMercatorProjection :
		_IProjection
	{
		#region InnerUsing
		/// <summary>
		/// The exports are found by method name, since no EntryPoint is given, and called with
		/// StdCall, so each extern name must match the native library exactly.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		/// <summary>
		/// The value arrives through the out Double; the Int32 return is a separate result that
		/// this class does not read itself.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_put_LatitudeOfOrigin(IntPtr ipI, Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_get_LatitudeOfOrigin(IntPtr ipI, out Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_put_Scale(IntPtr ipI, Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ITransverseMercatorProjection_get_Scale(IntPtr ipI, out Double dScale);
		#endregion

        #region COM object operator

        /// <summary>
        /// Skips QueryInterface for a null source and returns null. Otherwise returns whatever
        /// QueryInterface&lt;ITransverseMercatorProjection&gt; gives.
        /// </summary>
        public static explicit operator ITransverseMercatorProjection(IProjection i)
		{
			return (i == null) ? null : i.QueryInterface<ITransverseMercatorProjection>();
		}

        public static explicit operator ITransverseMercatorProjection(IAlrinorProjection i)
		{
			return (i == null) ? null : i.QueryInterface<ITransverseMercatorProjection>();
		}

        /// <summary>
        /// Same conversion, starting from an ISpatialReferenceEdit.
        /// </summary>
        public static explicit operator ITransverseMercatorProjection(ISpatialReferenceEdit i)
        {
            return (i == null) ? null : i.QueryInterface<ITransverseMercatorProjection>();
        }

        #endregion

        #region Properties

		/// <summary>
		/// Every access builds a delegate and lets the inherited helper make the call; the managed
		/// side holds no copy, so reads always come from the native object.
		/// </summary>
		public Double FalseEasting
		{
			set { SetProperty(new dlgSetDoubleProperty(ITransverseMercatorProjection_put_FalseEasting), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ITransverseMercatorProjection_get_FalseEasting)); }
		}

		public Double FalseNorthing
		{
			set { SetProperty(new dlgSetDoubleProperty(ITransverseMercatorProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ITransverseMercatorProjection_get_FalseNorthing)); }
		}

		/// <summary>
		/// The meridian is sent as given, without normalising or range-checking it.
		/// </summary>
		public Double CentralMeridian
		{
			set { SetProperty(new dlgSetDoubleProperty(ITransverseMercatorProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ITransverseMercatorProjection_get_CentralMeridian)); }
		}

		public Double LatitudeOfOrigin
		{
			set { SetProperty(new dlgSetDoubleProperty(ITransverseMercatorProjection_put_LatitudeOfOrigin), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ITransverseMercatorProjection_get_LatitudeOfOrigin)); }
		}

		/// <summary>
		/// Zero, negative or NaN scale values are not rejected here and reach the native put export
		/// unchanged.
		/// </summary>
		public Double Scale
		{
			set { SetProperty(new dlgSetDoubleProperty(ITransverseMercatorProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ITransverseMercatorProjection_get_Scale)); }
		}
        #endregion
    }
}
