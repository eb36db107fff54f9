using System;
using System.Runtime.InteropServices;
namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The geometry definition object is used to specify the shape of the features contained in a feature class.</para>
	/// <para>Although editing of the data is usually read only, implementations can define a limited idea of extensibility. Specifically it is possible to extend the data length of utf8 string fields and to extend non-composite features with a pair of floating point numbers representing an offset value two axes which are not continuous to the original geometry definition.</para>
	/// </summary>
	[Guid("062ACA4C-6DBF-4501-BF7E-DCAED1074356")]
	public class GeometryDefinitionClass : IGeometryDefinition
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The export name must match the native entry point exactly, since P/Invoke binds by name
		/// when the call is first made.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int GeometryDefinitionClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The geometry definition object is used to specify the shape of the features contained in a feature class.</para>
		/// </summary>
		public GeometryDefinitionClass() : base()
		{
			// The base constructor leaves the wrapper without a native pointer; this call fills
			// it, so every member depends on it succeeding.
			CreateInstance<GeometryDefinitionClass>(new dlgCoCreateInstance(GeometryDefinitionClass_CreateInstance));
		}
		#endregion
	}
}
