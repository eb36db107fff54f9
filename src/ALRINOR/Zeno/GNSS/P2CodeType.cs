namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Lists different codes during SAT Search.
    /// </summary>
    internal enum P2CodeType
    {

        /// <summary>
        /// PCode Type.
        /// </summary>
        PCode = 1,

        /// <summary>
        /// CACode Type.
        /// </summary>
        CACode = 2
    }
}
