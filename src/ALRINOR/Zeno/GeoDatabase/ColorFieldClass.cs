using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The color field object describes the field properties of a color style attribute.</para>
	/// </summary>
	[Guid("B0A4101F-1358-4306-A25F-2F1E67A23FB3")]
	public class ColorFieldClass : IColorField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native factory returns the new color field through this out parameter.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int ColorFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The color field object describes the field properties of a color style attribute.</para>
		/// </summary>
		public ColorFieldClass() : base()
		{
			// The wrapper has no native object until this call completes.
			CreateInstance<ColorFieldClass>(new dlgCoCreateInstance(ColorFieldClass_CreateInstance));
		}
		#endregion
	}
}
