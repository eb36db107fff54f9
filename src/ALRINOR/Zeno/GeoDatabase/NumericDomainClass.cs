using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The numeric domain is used to define a range or list of valid values for specified numeric fields.</para>
	/// </summary>
	[Guid("10A7D92A-C0EE-443E-A62D-A0FB24A6A0C5")]
	public class NumericDomainClass : INumericDomain
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The name must match the native export, since P/Invoke binds by name.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int NumericDomainClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The numeric domain is used to define a range or list of valid values for specified numeric fields.</para>
		/// </summary>
		public NumericDomainClass() : base()
		{
			// The native numeric domain is created here, before any member can be used.
			CreateInstance<NumericDomainClass>(new dlgCoCreateInstance(NumericDomainClass_CreateInstance));
		}
		#endregion
	}
}
