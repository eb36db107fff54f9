/*
 * Turns a satellite system, a signal type and, for GLONASS, a channel number into a carrier
 * wavelength in metres. A nested switch picks the carrier frequency in MHz, and the speed of light
 * is divided by that frequency in Hz. Any system and signal pair the switch does not list keeps
 * NaN, and the division carries NaN through to the result.
 */
namespace ALRINOR.Zeno.GNSS.Utilities
{
    /// <summary>
    /// Carrier wavelengths of the signals the receiver tracks.
    /// </summary>
    internal static class FrequencyManager
    {
        /// <summary>
        /// Speed of light in vacuum in metres per second, the exact defined value.
        /// </summary>
        private const double SPEED_OF_LIGHT = 299792458.0;

        /// <summary>
        /// Wavelength in metres; GLONASS frequencies depend on the channel number (-7..6). An
        /// unknown signal gives NaN.
        /// </summary>
        public static double GetWaveLength(SatelliteSystem eSatSys, FrequencyType eFreqType, short nGlonassChannelNo)
        {
            // NaN stays for every unlisted pair, e.g. BeiDou with L5 or GLONASS with L5.
            double dFrequencyMHz = double.NaN;
            switch (eSatSys)
            {
                case SatelliteSystem.GPS:
                case SatelliteSystem.QZSS:
                case SatelliteSystem.SBAS:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA: case FrequencyType.L1P: dFrequencyMHz = 1575.42; break;
                        case FrequencyType.L2P: case FrequencyType.L2PY: case FrequencyType.L2C: dFrequencyMHz = 1227.60; break;
                        case FrequencyType.L5: dFrequencyMHz = 1176.45; break;
                    }
                    break;
                case SatelliteSystem.Glonass:
                    switch (eFreqType)
                    {
                        // Each channel step shifts the carrier by 0.5625 MHz: channel -7 gives
                        // 1602 - 3.9375 = 1598.0625 MHz, and channel 6 gives 1605.375 MHz.
                        case FrequencyType.L1CA: case FrequencyType.L1P: dFrequencyMHz = 1602.0 + nGlonassChannelNo * 0.5625; break;
                        case FrequencyType.L2P: case FrequencyType.L2PY: case FrequencyType.L2C: dFrequencyMHz = 1246.0 + nGlonassChannelNo * 0.4375; break;
                    }
                    break;
                case SatelliteSystem.Galileo:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA: dFrequencyMHz = 1575.42; break;   // E1
                        // The same enum value names another carrier here than for GPS, so the
                        // system argument decides the result as much as the signal type does.
                        case FrequencyType.L1P: dFrequencyMHz = 1176.45; break;    // E5a
                        case FrequencyType.L2P: dFrequencyMHz = 1207.14; break;    // E5b
                        case FrequencyType.L2PY: dFrequencyMHz = 1191.795; break;  // E5 AltBOC
                    }
                    break;
                case SatelliteSystem.BeiDou:
                    switch (eFreqType)
                    {
                        case FrequencyType.L1CA: dFrequencyMHz = 1561.098; break;  // B1I
                        case FrequencyType.L2P: dFrequencyMHz = 1207.14; break;    // B2I
                    }
                    break;
            }

            // E.g. GPS L1: 299792458 / 1.57542e9 ≈ 0.1903 m.
            return SPEED_OF_LIGHT / (dFrequencyMHz * 1.0e6);
        }
    }
}
