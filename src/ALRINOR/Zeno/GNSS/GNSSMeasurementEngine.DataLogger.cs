namespace ALRINOR.Zeno.GNSS
{
	internal static partial class GNSSMeasurementEngine
	{
		/// <summary>
		/// The engine logs raw data with the GNSS data logger.
		/// </summary>
		static partial void CreateDataLogger(ref IGNSSRawDataLogging dataLogger)
		{
			dataLogger = new GNSSDataLogger();
		}
	}
}
