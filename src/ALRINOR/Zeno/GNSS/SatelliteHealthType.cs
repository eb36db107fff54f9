namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Describes health type a Satellite.
    /// </summary>
    /// <remarks>
    /// For GPS and SBAS satellites (SV_Channel_Tracking_Status.HealthBit) .
    /// </remarks>
    internal enum SatelliteHealthType
    {
        /// <summary>
        /// Healthy Satellite.
        /// </summary>        
        Healthy = 0x00,

        /// <summary>
        /// UnHealthy Satellite.
        /// </summary>
        UnHealthy = 0x01
    }
}
