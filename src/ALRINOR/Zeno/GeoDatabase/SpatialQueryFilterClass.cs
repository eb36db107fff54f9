using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The spatial query filter is used to query features by spatial and attribute criteria.</para>
	/// </summary>
	[Guid("0F084923-07C6-4AD4-9C24-55399F1D3441")]
	public class SpatialQueryFilterClass : ISpatialQueryFilter
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native factory returns the new filter through this out pointer.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int SpatialQueryFilterClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The spatial query filter is used to query features by spatial and attribute criteria.</para>
		/// </summary>
		public SpatialQueryFilterClass() : base()
		{
			// The native spatial query filter is created here, before any member can be used.
			CreateInstance<SpatialQueryFilterClass>(new dlgCoCreateInstance(SpatialQueryFilterClass_CreateInstance));
		}
		#endregion
	}
}
