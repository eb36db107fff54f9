using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>The date time type is used to define a range or list of valid values for specified datetime fields.</para>
	/// </summary>
	[Guid("9D7D9472-13E6-4E90-A70F-532DC3F037C3")]
	public class DateTimeDomainClass : IDateTimeDomain
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// P/Invoke binds this name in the DataSources library when the call is first made.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int DateTimeDomainClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The date time type is used to define a range or list of valid values for specified datetime fields.</para>
		/// </summary>
		public DateTimeDomainClass() : base()
		{
			// The native date time domain is created here, before any member can be used.
			CreateInstance<DateTimeDomainClass>(new dlgCoCreateInstance(DateTimeDomainClass_CreateInstance));
		}
		#endregion
	}
}
