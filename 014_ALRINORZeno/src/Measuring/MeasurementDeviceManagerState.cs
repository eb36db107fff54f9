namespace ALRINOR.Zeno.Measuring
{
	/// <summary>
	/// What the measurement device manager reports to the screens of a measuring system: the
	/// search started or ended, or a sensor was found.
	/// </summary>
	public class MeasurementDeviceManagerState
	{
		public enum MeasurementDeviceManagerStatus
		{
			SearchStarted,
			SearchDone,
			SensorFound
		}

		public MeasurementDeviceManagerStatus Status { get; set; }

		/// <summary>
		/// The sensor found (SensorFound only).
		/// </summary>
		public MeasurementDeviceViewModel Sensor { get; set; }
	}
}
