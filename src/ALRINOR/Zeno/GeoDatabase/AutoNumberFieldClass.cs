using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Defines the AutoNumber field object.</para>
	/// </summary>
	[Guid("AD04D1BF-2CF9-45F2-87F5-A1B3A359A041")]
	public class AutoNumberFieldClass : IAutoNumberField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// P/Invoke binds this name in the DataSources library when the call is first made.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoNumberFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>Defines the AutoNumber field object.</para>
		/// </summary>
		public AutoNumberFieldClass() : base()
		{
			// The native auto number field is created here, before any member can be used.
			CreateInstance<AutoNumberFieldClass>(new dlgCoCreateInstance(AutoNumberFieldClass_CreateInstance));
		}
		#endregion
	}
}
