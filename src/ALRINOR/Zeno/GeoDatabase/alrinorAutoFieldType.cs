/*
 * Numbers the auto field kinds from 0 to 5 as int values.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Declares auto field types available
	/// </summary>
	[Guid("3E74DD60-9E0A-4F1D-9DCE-B577E435ED61")]
	public enum alrinorAutoFieldType : int
	{
		/// <summary>
		/// Accuracy is 0, so a default-initialized value of this enum reads as accuracy.
		/// </summary>
		alrinorAutoFieldAccuracy = 0,
		alrinorAutoFieldShapeLength = 1,
		alrinorAutoFieldShapeArea = 2,
		alrinorAutoFieldDate = 3,
		alrinorAutoFieldAutoNumber = 4,
		alrinorAutoFieldOffset = 5,
	}
}
