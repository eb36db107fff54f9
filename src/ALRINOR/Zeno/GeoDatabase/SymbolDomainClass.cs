using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The symbol domain is used to define a list of valid values for specified text fields.</para>
	/// </summary>
	[Guid("8B2128FB-F737-46CB-93BC-5F4D203542F9")]
	public class SymbolDomainClass : ISymbolDomain
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// P/Invoke binds this name in the DataSources library when the call is first made.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int SymbolDomainClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The symbol domain is used to define a list of valid values for specified text fields.</para>
		/// </summary>
		public SymbolDomainClass() : base()
		{
			// The wrapper holds no native object until this call completes.
			CreateInstance<SymbolDomainClass>(new dlgCoCreateInstance(SymbolDomainClass_CreateInstance));
		}
		#endregion
	}
}
