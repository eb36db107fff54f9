using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Defines the search order options in a query filter.</para>
	/// </summary>
	[Guid("DF2AC7DF-9B8C-4A7A-9371-3727144B5DBD")]
	public enum alrinorSearchOrder : int
	{
		/// <summary>
		/// <para>First resolves the spacial filter and then iterates the list for attribute matches.</para>
		/// </summary>
		alrinorSearchOrderSpatial = 0,
		/// <summary>
		/// <para>First resolves the attribute filter and then iterates the list for spatial matches.</para>
		/// </summary>
		alrinorSearchOrderAttribute = 1,
	}
}
