namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// The Ionosphere source lists where Ionosphere information is retrieved from.
    /// </summary>
    internal enum IonosphereSource
    {
        /// <summary>
        /// Ionosphere information is invalid.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Ionosphere is being updated.
        /// </summary>
        Updating = 1,

        /// <summary>
        /// Ionosphere information is valid.
        /// </summary>
        Valid = 2
    }
}
