using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Defines a satellite system.
	/// </summary>
	internal enum GNSSSystem
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// GPS.
		/// </summary>
		GPS = 1,

		/// <summary>
		/// SBAS.
		/// </summary>
		SBAS = 2,

		/// <summary>
		/// Glonass.
		/// </summary>
		Glonass = 3,

		/// <summary>
		/// Galileo.
		/// </summary>
		Galileo = 4,

		/// <summary>
		/// BeiDou.
		/// </summary>
		BeiDou = 5,

		/// <summary>
		/// All systems.
		/// </summary>
		All = 6,

		QZSS = 7
	}

	/// <summary>
	/// Defines a combination of satellite systems.
	/// </summary>
	[ComVisible(true)]
	[Guid("89269AE9-3F00-4DE9-AA5A-3046ACA47B17")]
	[Flags]
	public enum GNSSSystemFlag
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// GPS.
		/// </summary>
		GPS = 1,

		/// <summary>
		/// Glonass.
		/// </summary>
		Glonass = 2,

		/// <summary>
		/// Galileo.
		/// </summary>
		Galileo = 4,

		/// <summary>
		/// BeiDou.
		/// </summary>
		BeiDou = 8,

		Multi = 15
	}

	/// <summary>
	/// Defines which parts of the position information are provided.
	/// </summary>
	internal enum GNSSPositionInfoFlag
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Position.
		/// </summary>
		Position = 1,

		/// <summary>
		/// DOP values.
		/// </summary>
		DOPValues = 2,

		/// <summary>
		/// Quality.
		/// </summary>
		Quality = 4,

		/// <summary>
		/// All information.
		/// </summary>
		All = 7
	}

	/// <summary>
	/// Defines the rate of the data output.
	/// </summary>
	public enum OutputDataRate
	{
		/// <summary>
		/// No output.
		/// </summary>
		None = 0,

		/// <summary>
		/// Every ten seconds.
		/// </summary>
		EveryTenSeconds = 1,

		/// <summary>
		/// Every five seconds.
		/// </summary>
		EveryFiveSeconds = 2,

		/// <summary>
		/// Every two seconds.
		/// </summary>
		EveryTwoSeconds = 3,

		/// <summary>
		/// One per second.
		/// </summary>
		OnePerSecond = 4,

		/// <summary>
		/// Five per second.
		/// </summary>
		FivePerSecond = 5,

		/// <summary>
		/// Ten per second.
		/// </summary>
		TenPerSecond = 6,

		/// <summary>
		/// Twenty per second.
		/// </summary>
		TwentyPerSecond = 7,

		/// <summary>
		/// Fifty per second.
		/// </summary>
		FiftyPerSecond = 8,

		/// <summary>
		/// Hundred per second.
		/// </summary>
		HundertPerSecond = 9,

		TwoPerSecond = 10,
		EveryTwentySeconds = 11,
		EveryFiftySeconds = 12,
		EveryHundredSeconds = 13
	}
}
