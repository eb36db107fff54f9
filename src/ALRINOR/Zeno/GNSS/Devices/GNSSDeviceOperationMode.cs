namespace ALRINOR.Zeno.GNSS.Devices
{
	/// <summary>
	/// Specifies the operational mode of a GNSS device.
	/// </summary>
	internal enum GNSSDeviceOperationMode
	{
		/// <summary>
		/// Undefined mode.
		/// </summary>
		Unknown=0,

		/// <summary>
		/// Rover mode.
		/// </summary>
		Rover,

		/// <summary>
		/// Reference mode.
		/// </summary>
		Reference,

		LocalPositioningSystem
	};
}
