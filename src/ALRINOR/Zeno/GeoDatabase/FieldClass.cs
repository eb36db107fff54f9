using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The field object describes the field properties of a compound feature attribute.</para>
	/// <para>Is used for Attributes, Style sections and other compound member of a feature class.</para>
	/// </summary>
	[Guid("BA04E73D-00A8-4780-B009-90988501D144")]
	public class FieldClass : IField2
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The entry point is resolved from the DataSources library named in DllImportConstants.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int FieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The field object describes the field properties of a compound feature attribute.</para>
		/// </summary>
		public FieldClass() : base()
		{
			// The native field object is created here, and the wrapper stays empty until this call
			// returns.
			CreateInstance<FieldClass>(new dlgCoCreateInstance(FieldClass_CreateInstance));
		}
		#endregion
	}
}
