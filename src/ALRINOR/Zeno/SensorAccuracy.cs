namespace ALRINOR.Zeno {
	/// <summary>
	/// Determines the accuracy of the current sensor values.
	/// Unreliable: The sensor's accuracy has gone bad and the value cannot be trusted. The value should not be used.
	/// The accuracy may improve in a short amount of time depending on the external factors surrounding the device.
	/// AccuracyLow: The sensor is reporting information it does not fully trust. The sensor has entered a state that may affect its quality.
	/// The value may be off by a noticeable amount.
	/// AccuracyMedium: The sensor is reporting information which is slightly inaccurate and the value may be off by a small amount.
	/// AccuracyHigh: The sensor is reporting accurate information.
	/// </summary>	
	public enum SensorAccuracy {
		/// <summary>
		/// The sensor's accuracy is unknown.
		/// This can mean that the value has been collected during the initialization without being yet adjusted to the local conditions.
		/// The value should not be used.
		/// </summary>
		Unknown = -2,
		/// <summary>
		/// The sensor has just started and has not yet received any data released.
		/// The value should not be used.
		/// </summary>
		NotInitialized = -1,
		/// <summary>
		/// The sensor's accuracy has gone bad and the value cannot be trusted. The value should not be used.
		/// </summary>
		Unreliable = 0,
		/// <summary>
		/// The sensor is reporting information it does not fully trust. The sensor has entered a state that may affect its quality.
		/// The value may be off by a noticeable amount.
		/// </summary>
		AccuracyLow = 1,
		/// <summary>
		/// The sensor is reporting information which is slightly inaccurate and the value may be off by a small amount.
		/// </summary>
		AccuracyMedium = 2,
		/// <summary>
		/// The sensor is reporting accurate information.
		/// </summary>
		AccuracyHigh = 3,
	}
}
