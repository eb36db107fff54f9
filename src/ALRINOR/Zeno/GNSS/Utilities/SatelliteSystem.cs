namespace ALRINOR.Zeno.GNSS.Utilities
{
    /// <summary>
    /// Enumeration describing satellite system.
    /// </summary>
    internal enum SatelliteSystem
    {
        /// <summary>
        /// Global Positioning Satellites.
        /// </summary>
        GPS,

        /// <summary>
        /// Global Orbiting Navigation Satellite System (Russia).
        /// </summary>
        Glonass,

        /// <summary>
        /// European GNSS Satellites.
        /// </summary>
        Galileo,

        /// <summary>
        /// Satellite-based Augmentation Systems.
        /// </summary>
        SBAS,

        /// <summary>
        /// Quasi-Zenith Satellite System (JAPAN).
        /// </summary>
        QZSS,

        /// <summary>
        /// Chinese navigation satellite system.
        /// </summary>
        BeiDou,

        /// <summary>
        /// All Other types of GNSS.
        /// </summary>
        Unknown = 99
    }
}
