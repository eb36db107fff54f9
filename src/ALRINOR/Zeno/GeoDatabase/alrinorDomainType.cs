using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Defines the data domain type of the field
	/// </summary>
	[Guid("52AD94DB-5494-42A2-8C1B-E7212006CFC1")]
	public enum alrinorDomainType : int
	{
		/// <summary>
		/// The numbers are passed as int to native code and must match its enum.
		/// </summary>
		alrinorDomainTypeList = 0,
		alrinorDomainTypeNumeric = 1,
		alrinorDomainTypeDateTime = 2,
		alrinorDomainTypeContent = 3,
		alrinorDomainTypeSymbol = 4,
	}
}
