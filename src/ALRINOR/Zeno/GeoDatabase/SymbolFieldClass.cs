using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The symbol field object describes the field properties of a symbol style attribute.</para>
	/// </summary>
	[Guid("FDBF507B-FB52-47B0-B8C2-E490448208FF")]
	public class SymbolFieldClass : ISymbolField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The export name must match the native function, since P/Invoke binds by name.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int SymbolFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The symbol field object describes the field properties of a symbol style attribute.</para>
		/// </summary>
		public SymbolFieldClass() : base()
		{
			// The native symbol field is created here, and every member depends on it.
			CreateInstance<SymbolFieldClass>(new dlgCoCreateInstance(SymbolFieldClass_CreateInstance));
		}
		#endregion
	}
}
