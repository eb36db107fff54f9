namespace ALRINOR.Zeno.GNSS
{
	internal static partial class GNSSMeasurementEngine
	{
		private static GNSSDataLogger m_dataLogger;

		/// <summary>
		/// The raw-data logger of the receiver's observations, made on first use.
		/// </summary>
		internal static GNSSDataLogger DataLogger
		{
			get
			{
				if (m_dataLogger == null)
					m_dataLogger = new GNSSDataLogger();
				return m_dataLogger;
			}
		}
	}
}
