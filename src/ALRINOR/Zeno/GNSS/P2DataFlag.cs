namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Lists different codes during recording.
    /// </summary>
    /// <remarks>
    /// Can be used as bitmask.
    /// </remarks>
    internal enum P2DataFlag
    {

        /// <summary>
        /// Navigation Tracking Command has been switched off.
        /// </summary>
        NavCommandOff = 0x01
    }
}
