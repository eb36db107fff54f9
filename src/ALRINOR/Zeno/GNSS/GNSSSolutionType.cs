using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Defines the solution type of a GNSS position.
	/// </summary>
	[ComVisible(true)]
	[Guid("F7FD90A6-A40F-4110-BD33-B074BC0D1708")]
	public enum GNSSSolutionType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Navigated position.
		/// </summary>
		Navigated = 1,

		/// <summary>
		/// Real time code solution.
		/// </summary>
		RealTimeCode = 2,

		/// <summary>
		/// Real time phase fixed solution.
		/// </summary>
		RealTimePhaseFixed = 3,

		/// <summary>
		/// Real time phase float solution.
		/// </summary>
		RealTimePhaseFloat = 4,

		/// <summary>
		/// Post processed code solution.
		/// </summary>
		PostProcessedCode = 5,

		/// <summary>
		/// Post processed phase fixed solution.
		/// </summary>
		PostProcessedPhaseFixed = 6,

		/// <summary>
		/// Post processed phase float solution.
		/// </summary>
		PostProcessedPhaseFloat = 7,

		RealTimeWideAreaCode = 8,
		MeasurementWithoutHeight = 9
	}
}
