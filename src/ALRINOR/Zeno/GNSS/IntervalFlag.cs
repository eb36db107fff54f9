namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Some details about the recording of the record.
    /// </summary>
    /// <remarks>
    /// Can be used as bitmask.
    /// </remarks>
    internal struct IntervalFlag
    {
        /// <summary>
        /// Static positioning.
        /// </summary>
        public const byte STATIC = 0x01;

        /// <summary>
        /// Interval end.
        /// </summary>
        public const byte INTERVAL_ENDS = 0x02;

        /// <summary>
        /// ObsTime is available.
        /// </summary>
        public const byte OBS_TIME_AVAILABLE = 0x04;

        /// <summary>
        /// GnssInfo is available.
        /// </summary>
        public const byte GNSSINFO_AVAILABLE = 0x08;
    }
}
