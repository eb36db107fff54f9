using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Defines the auto accuracy field type
	/// </summary>
	[Guid("F41901BD-61CA-44EA-A473-E6E51B399B15")]
	public enum alrinorAutoAccuracyFieldType : int
	{
		/// <summary>
		/// Numbering starts at 1, so a default-initialised value of zero matches none of these
		/// names.
		/// </summary>
		alrinorAccuracyFieldType1D = 1,
		alrinorAccuracyFieldType2D = 2,
		alrinorAccuracyFieldType3D = 3,
	}

	/// <summary>
	/// <para>Defines the AutoAccuracyField object</para>
	/// </summary>
	[Guid("F88F8AB3-C00E-41B9-8E0F-0C5422B4FA91")]
	public class AutoAccuracyFieldClass : IAutoAccuracyField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native factory returns the new accuracy field through this out pointer.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoAccuracyFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>Defines the AutoAccuracyField object</para>
		/// </summary>
		public AutoAccuracyFieldClass() : base()
		{
			// The wrapper stays empty until this native creation call completes.
			CreateInstance<AutoAccuracyFieldClass>(new dlgCoCreateInstance(AutoAccuracyFieldClass_CreateInstance));
		}
		#endregion
	}
}
