/*
 * Wraps a native auto offset field object, which each construction obtains from the DataSources
 * library. An int-backed enum with X, Y and Z members numbered 1 to 3 goes with it.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Defines the auto offset field type
	/// </summary>
	[Guid("669DB9CF-95C8-438E-8653-699CBE31A491")]
	public enum alrinorAutoOffsetFieldType : int
	{
		/// <summary>
		/// Numbering starts at 1, so a default-initialized value of 0 matches no named member.
		/// </summary>
		alrinorAutoOffsetX = 1,
		alrinorAutoOffsetY = 2,
		alrinorAutoOffsetZ = 3,
	}

	/// <summary>
	/// <para>The AutoOffsetField object</para>
	/// </summary>
	[Guid("181A670D-46A0-4036-98AD-BD6ED0341FE1")]
	public class AutoOffsetFieldClass : IAutoOffsetField
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// With no EntryPoint given, the export is found by this method's name in the library that
		/// dllFileName names.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int AutoOffsetFieldClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The AutoOffsetField object</para>
		/// </summary>
		public AutoOffsetFieldClass() : base()
		{
			// Wrapping the extern in a dlgCoCreateInstance delegate lets the generic
			// CreateInstance call the native factory while this object is being built.
			CreateInstance<AutoOffsetFieldClass>(new dlgCoCreateInstance(AutoOffsetFieldClass_CreateInstance));
		}
		#endregion
	}
}
