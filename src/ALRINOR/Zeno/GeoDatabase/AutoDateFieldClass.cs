using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Defines the AutoDate field object.</para>
	/// </summary>
	[Guid("DF16AE35-6A1D-4538-AA35-425D743C5E03")]
	public class AutoDateFieldClass : IAutoDateField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native factory returns the new date field through this out parameter.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoDateFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>Defines the AutoDate field object.</para>
		/// </summary>
		public AutoDateFieldClass() : base()
		{
			// The wrapper stays empty until this call completes.
			CreateInstance<AutoDateFieldClass>(new dlgCoCreateInstance(AutoDateFieldClass_CreateInstance));
		}
		#endregion
	}
}
