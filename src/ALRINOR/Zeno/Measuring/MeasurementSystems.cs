using System.Collections.Generic;

namespace ALRINOR.Zeno.Measuring
{
	/// <summary>
	/// The measuring systems the app supports (cable locators, QR/barcode readers, sonar sensors),
	/// one instance for the app.
	/// </summary>
	public class MeasurementSystems : IMeasurementSystems
	{
		private static MeasurementSystems s_Instance;

		private MeasurementSystems()
		{
		}

		public static MeasurementSystems Instance
		{
			get { return s_Instance ?? (s_Instance = new MeasurementSystems()); }
		}

		public IEnumerable<IMeasurementSystem> SupportedSystems
		{
			get
			{
				return new IMeasurementSystem[] { MeasurementSystemCableDetectors.Instance, MeasurementSystemQRAndBarcodeReaders.Instance, MeasurementSystemSonarSensors.Instance };
			}
		}

		public IEnumerable<IMeasurementDeviceDriver> GetDrivers(IMeasurementSystem System)
		{
			return System.GetDrivers();
		}
	}
}
