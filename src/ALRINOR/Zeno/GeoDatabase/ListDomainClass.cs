using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The list domain is used to define a list of valid values for specified text fields.</para>
	/// </summary>
	[Guid("D1CEC09F-1747-4D46-A7C6-BA2E89FD1D6E")]
	public class ListDomainClass : IListDomain
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// The native constructor returns the new object through this out pointer.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int ListDomainClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The list domain is used to define a list of valid values for specified text fields.</para>
		/// </summary>
		public ListDomainClass() : base()
		{
			// Every member depends on the native instance created here.
			CreateInstance<ListDomainClass>(new dlgCoCreateInstance(ListDomainClass_CreateInstance));
		}
		#endregion
	}
}
