using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Enumeration of List domain type
	/// </summary>
	[Guid("70253E6A-2684-4763-921C-CCB996599987")]
	public enum alrinorListDomainType : int
	{
		/// <summary>
		/// Zero is single select, so a default-initialised value means single select.
		/// </summary>
		alrinorListDomainSingleSelect = 0,
		alrinorListDomainMultiSelect = 1,
	}
}
