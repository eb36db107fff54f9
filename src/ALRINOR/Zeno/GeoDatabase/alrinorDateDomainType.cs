using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Enumeration of known date domain types.
	/// </summary>
	[Guid("D21C7569-B980-4AF6-8AD8-BAD1EC85363C")]
	public enum alrinorDateDomainType : int
	{
		/// <summary>
		/// These values are passed as int to native code and must match its enum.
		/// </summary>
		alrinorDateDomain = 0,
		alrinorTimeDomain = 1,
		alrinorDateTimeDomain = 2,
	}
}
