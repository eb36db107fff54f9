namespace ALRINOR.Zeno.GNSS.Utilities
{
    /// <summary>
    /// Enumeration describing different frequency types.
    /// </summary>
    internal enum FrequencyType
    {
        /// <summary>
        /// 1575.42 MHz; GPS, GLONASS
        /// </summary>
        L1CA = 0,

        /// <summary>
        /// 1575.42 MHz; GPS(P-Code)
        /// </summary>
        L1P = 1,

        /// <summary>
        /// 1227.60 MHz; GPS
        /// </summary>
        L2P = 2,

        /// <summary>
        /// 1227.60 MHz; GPS(encrypted P-Code)
        /// </summary>
        L2PY = 3,

        /// <summary>
        /// 1227.60 MHz; GPS (new Civil Code)
        /// </summary>
        L2C = 4,

        /// <summary>
        /// 1176.45 MHz; Galileo
        /// </summary>
        L5 = 5,

        /// <summary>
        /// All Other types of Frequency.
        /// </summary>
        Unknown = 99
    }
}
