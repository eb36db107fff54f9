/*
 * Exposes a native RSO projection object through eight properties: five shared Double parameters,
 * a Double Angle, a Boolean ObliqueAxis flag and a RectifyType enum carried as an Int32. Every
 * property builds a delegate over its put or get export and passes it to SetProperty or
 * GetProperty inherited from _IProjection. The delegate type (double, bool or int) selects which
 * overload runs. The explicit operators produce an instance from an existing projection or
 * spatial-reference wrapper via QueryInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// This identifier is what Type.GUID returns for the class.
	/// </summary>
	[Guid("70D1A6BD-C107-4DEC-9310-698C66D82688")]
	public class IRSOProjection :
		_IProjection
	{
		#region InnerUsing
		/// <summary>
		/// Each extern binds by its own name (no EntryPoint) with StdCall, so renaming one breaks
		/// the native lookup at its first call.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_FalseEasting(IntPtr ipI, Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_FalseEasting(IntPtr ipI, out Double dFalseEasting);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_FalseNorthing(IntPtr ipI, Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_FalseNorthing(IntPtr ipI, out Double dFalseNorthing);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_CentralMeridian(IntPtr ipI, Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_CentralMeridian(IntPtr ipI, out Double dCentralMeridian);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_LatitudeOfOrigin(IntPtr ipI, Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_LatitudeOfOrigin(IntPtr ipI, out Double dLatitudeOfOrigin);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_Scale(IntPtr ipI, Double dScale);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_Scale(IntPtr ipI, out Double dScale);

		/// <summary>
		/// Angle travels as a plain Double with no managed range check.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_Angle(IntPtr ipI, Double dAngle);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_Angle(IntPtr ipI, out Double dAngle);

		/// <summary>
		/// Boolean without MarshalAs is marshaled as a 4-byte Win32 BOOL, which the native export
		/// must match.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_ObliqueAxis(IntPtr ipI, Boolean bObliqueAxis);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_ObliqueAxis(IntPtr ipI, out Boolean bObliqueAxis);

		/// <summary>
		/// RectifyType crosses as a raw Int32, so the managed enum and the native codes must share
		/// numbering.
		/// </summary>
		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_put_RectifyType(IntPtr ipI, Int32 eRectifyType);

		[DllImport("SpatialReferences", CallingConvention = CallingConvention.StdCall)]
		private static extern Int32 IRSOProjection_get_RectifyType(IntPtr ipI, out Int32 eRectifyType);
		#endregion

        #region COM object operator

        /// <summary>
        /// Null in gives null out with no QueryInterface call; any other source returns the result
        /// of QueryInterface&lt;IRSOProjection&gt;.
        /// </summary>
        public static explicit operator IRSOProjection(IProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IRSOProjection>();
		}

        public static explicit operator IRSOProjection(IAlrinorProjection i)
		{
			return (i == null) ? null : i.QueryInterface<IRSOProjection>();
		}

        /// <summary>
        /// Same conversion from an ISpatialReferenceEdit.
        /// </summary>
        public static explicit operator IRSOProjection(ISpatialReferenceEdit i)
        {
            return (i == null) ? null : i.QueryInterface<IRSOProjection>();
        }

        #endregion

        #region Properties

		/// <summary>
		/// A new delegate is created per access, and the inherited helper performs the native call;
		/// nothing is cached, so each get reads the native object again.
		/// </summary>
		public Double FalseEasting
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_FalseEasting), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_FalseEasting)); }
		}

		public Double FalseNorthing
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_FalseNorthing), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_FalseNorthing)); }
		}

		public Double CentralMeridian
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_CentralMeridian), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_CentralMeridian)); }
		}

		public Double LatitudeOfOrigin
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_LatitudeOfOrigin), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_LatitudeOfOrigin)); }
		}

		/// <summary>
		/// No check of the scale is made here; zero, negative or NaN values reach the native
		/// setter.
		/// </summary>
		public Double Scale
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_Scale), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_Scale)); }
		}

		public Double Angle
		{
			set { SetProperty(new dlgSetDoubleProperty(IRSOProjection_put_Angle), value); }
			get { return GetProperty(new dlgGetDoubleProperty(IRSOProjection_get_Angle)); }
		}

		/// <summary>
		/// Goes through the bool delegate overloads, which carry the flag using the 4-byte BOOL
		/// form declared above.
		/// </summary>
		public Boolean ObliqueAxis
		{
			set { SetProperty(new dlgSetBoolProperty(IRSOProjection_put_ObliqueAxis), value); }
			get { return GetProperty(new dlgGetBoolProperty(IRSOProjection_get_ObliqueAxis)); }
		}

		/// <summary>
		/// The getter casts any returned Int32 to alrinorRectifyProjectionType without checking
		/// Enum.IsDefined. An unrecognised native code becomes an unnamed enum value instead of an
		/// error.
		/// </summary>
		public alrinorRectifyProjectionType RectifyType
		{
			// The cast sends the enum's underlying number, so reordering or renumbering enum
			// members changes what is written natively.
			set { SetProperty(new dlgSetIntProperty(IRSOProjection_put_RectifyType), (Int32) value); }
			get { return (alrinorRectifyProjectionType) GetProperty(new dlgGetIntProperty(IRSOProjection_get_RectifyType)); }
		}
        #endregion
    }
}
