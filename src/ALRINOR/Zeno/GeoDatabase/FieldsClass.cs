using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Structure defining a buffer for read and write operations on compound attribute definitions.
	/// </summary>
	[Guid("1F2F48D2-1368-4718-97E3-847E13EB68DC")]
	public class FieldsClass : IFields
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native factory hands back the new interface pointer through this out parameter.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int FieldsClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// Structure defining a buffer for read and write operations on compound attribute definitions.
		/// </summary>
		public FieldsClass() : base()
		{
			// The wrapper has no native object until this factory call completes.
			CreateInstance<FieldsClass>(new dlgCoCreateInstance(FieldsClass_CreateInstance));
		}
		#endregion
	}
}
