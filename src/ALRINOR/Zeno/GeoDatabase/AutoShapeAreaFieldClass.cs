/*
 * Wraps the native auto shape area field. Each constructor call goes through CreateInstance to the
 * DataSources export AutoShapeAreaFieldClass_CreateInstance.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Defines the AutoShapeArea field object.</para>
	/// </summary>
	[Guid("32BC82E7-538D-47F5-8CB0-10E99CF11D77")]
	public class AutoShapeAreaFieldClass : IAutoShapeAreaField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// Binding is by method name, so renaming this extern makes the lookup fail on the first
		/// call.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoShapeAreaFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>Defines the AutoShapeArea field object.</para>
		/// </summary>
		public AutoShapeAreaFieldClass() : base()
		{
			CreateInstance<AutoShapeAreaFieldClass>(new dlgCoCreateInstance(AutoShapeAreaFieldClass_CreateInstance));
		}
		#endregion
	}
}
