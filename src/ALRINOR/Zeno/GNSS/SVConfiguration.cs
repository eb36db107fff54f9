namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Describes different Satellite Configuration Algorithms.
    /// </summary>
    internal enum SVConfiguration
    {
        /// <summary>
        /// 4SNR[dB] = DO(7.75 x DI + 5)
        /// </summary>
        SatelliteBlock1 = 0,

        /// <summary>
        /// 2SNR[dB] = DO (4 x DI + 24)
        /// </summary>
        SatelliteBlock2 = 1,
    }
}
