namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Lists content of Antenna Information.
    /// </summary>
    /// <remarks>
    /// Can be used as bitmask.
    /// </remarks>
    internal struct AntennaContentFlag
    {
        /// <summary>
        /// Contains L1 Antenna.
        /// </summary>
        public const byte L1_ANTENNA = 0x01;

        /// <summary>
        /// Contains Phase Center Corrections.
        /// </summary>
        public const byte PHASE_CENTER_CORRECTIONS = 0x02;
    }
}
