namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Lists sources from which Almanac can be updated.
    /// </summary>
    internal enum AlmanacSource
    {
        /// <summary>
        /// Almanac information is invalid.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Almanac is being updated.
        /// </summary>
        Updating = 1,

        /// <summary>
        /// Almanac information is valid.
        /// </summary>
        Valid = 2
    }
}
