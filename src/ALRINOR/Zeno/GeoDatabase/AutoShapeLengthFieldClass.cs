/*
 * Wraps the native auto shape length field. Each constructor call goes through CreateInstance to
 * the DataSources export AutoShapeLengthFieldClass_CreateInstance.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Defines the AutoShapeLength field object.</para>
	/// </summary>
	[Guid("635371A7-90E5-4E6B-AC6F-5F6DEB0DEAE1")]
	public class AutoShapeLengthFieldClass : IAutoShapeLengthField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The entry point comes from this extern's name, so the name must match the native export
		/// exactly.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoShapeLengthFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>Defines the AutoShapeLength field object.</para>
		/// </summary>
		public AutoShapeLengthFieldClass() : base()
		{
			CreateInstance<AutoShapeLengthFieldClass>(new dlgCoCreateInstance(AutoShapeLengthFieldClass_CreateInstance));
		}
		#endregion
	}
}
