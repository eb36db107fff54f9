namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Indicates if GPS/GLONASS support is available.
    /// </summary>
    /// <remarks>
    /// For Positions without RTK only.
    /// Can be used as bitmask.
    /// </remarks>
    internal struct GNSSFlag
    {
        /// <summary>
        /// GPS Satellites used.
        /// </summary>
        public const byte GPS_SATS_USED = 0x01;

        /// <summary>
        /// GLONASS Satellites used.
        /// </summary>
        public const byte GLONASS_SATS_USED = 0x02;
    }
}
