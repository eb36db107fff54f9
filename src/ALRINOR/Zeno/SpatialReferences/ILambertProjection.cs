/*
 * Exposes the settings of a native Lambert projection object: seven Double parameters plus a
 * projection-type enum carried as an Int32. Every property routes a delegate over one of the
 * paired put and get exports to SetProperty or GetProperty inherited from _IProjection. Double
 * values cross unchanged. The enum is cast to Int32 on the way in and back to
 * alrinorLambertProjectionType on the way out. An instance is reached through the explicit
 * conversions, which ask an existing projection wrapper for this interface with QueryInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// This fixed identifier is what Type.GUID returns for the class; keep it as is.
	/// </summary>
	[Guid("F4AE70B9-577A-4CF3-8025-56F1F808E132")]
	public class ILambertProjection :
		_IProjection
	{
		#region InnerUsing
		/// <summary>
		/// Exports are bound by method name because no EntryPoint is set, and they use StdCall. The
		/// native side must therefore export exactly these names with that calling convention, or
		/// the first call fails.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_LatitudeOfOrigin(IntPtr ipI, Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_LatitudeOfOrigin(IntPtr ipI, out Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_Scale(IntPtr ipI, Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_Scale(IntPtr ipI, out Double dScale);

		/// <summary>
		/// The two standard-parallel exports take and return plain Doubles; nothing here orders or
		/// compares the two parallels.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_Parallel1(IntPtr ipI, Double dParallel1);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_Parallel1(IntPtr ipI, out Double dParallel1);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_Parallel2(IntPtr ipI, Double dParallel2);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_Parallel2(IntPtr ipI, out Double dParallel2);

		/// <summary>
		/// The projection type crosses the boundary as a raw Int32, so the native side and the
		/// managed enum must agree on the numeric codes.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_put_LambertProjectionType(IntPtr ipI, Int32 eLambertProjectionType);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 ILambertProjection_get_LambertProjectionType(IntPtr ipI, out Int32 eLambertProjectionType);
		#endregion

        #region COM object operator

        /// <summary>
        /// Null maps to null with no QueryInterface call; any other source is handed to
        /// QueryInterface&lt;ILambertProjection&gt; and its result is returned as is.
        /// </summary>
        public static explicit operator ILambertProjection(IProjection i)
		{
			return (i == null) ? null : i.QueryInterface<ILambertProjection>();
		}

        public static explicit operator ILambertProjection(IAlrinorProjection i)
		{
			return (i == null) ? null : i.QueryInterface<ILambertProjection>();
		}

        /// <summary>
        /// Lets an ISpatialReferenceEdit be viewed as a Lambert projection under the same null
        /// rule.
        /// </summary>
        public static explicit operator ILambertProjection(ISpatialReferenceEdit i)
        {
            return (i == null) ? null : i.QueryInterface<ILambertProjection>();
        }

        #endregion

        #region Properties

		/// <summary>
		/// Each access creates a delegate over the matching export and lets the inherited helper
		/// perform the call; the managed side stores no value.
		/// </summary>
		public Double FalseEasting
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_FalseEasting), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_FalseEasting)); }
		}

		public Double FalseNorthing
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_FalseNorthing)); }
		}

		public Double CentralMeridian
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_CentralMeridian)); }
		}

		public Double LatitudeOfOrigin
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_LatitudeOfOrigin), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_LatitudeOfOrigin)); }
		}

		/// <summary>
		/// No validation of the scale happens here; zero, negative or NaN values go straight to the
		/// native setter.
		/// </summary>
		public Double Scale
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_Scale)); }
		}

		/// <summary>
		/// First standard parallel, sent and read as a Double with no range check in managed code.
		/// </summary>
		public Double Parallel1
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_Parallel1), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_Parallel1)); }
		}

		/// <summary>
		/// Second standard parallel. It is written independently of Parallel1, so setting one never
		/// touches the other from this side.
		/// </summary>
		public Double Parallel2
		{
			set { SetProperty(new dlgSetDoubleProperty(ILambertProjection_put_Parallel2), value); }
			get { return GetProperty(new dlgGetDoubleProperty(ILambertProjection_get_Parallel2)); }
		}

		/// <summary>
		/// The getter casts whatever Int32 comes back to alrinorLambertProjectionType without
		/// checking Enum.IsDefined. An unknown native code therefore surfaces as an unnamed enum
		/// value rather than an exception.
		/// </summary>
		public alrinorLambertProjectionType LambertProjectionType
		{
			// The explicit cast sends the enum's underlying number, so renumbering enum members
			// changes what the native side receives.
			set { SetProperty(new dlgSetIntProperty(ILambertProjection_put_LambertProjectionType), (Int32) value); }
			get { return (alrinorLambertProjectionType) GetProperty(new dlgGetIntProperty(ILambertProjection_get_LambertProjectionType)); }
		}
        #endregion
    }
}
