namespace ALRINOR.Zeno.GNSS.Realtime {
    #region Usings
    using System;
    #endregion

    /// <summary>
    /// Type of the real-time correction data server.
    /// </summary>
    internal enum RealtimeDataServerType {
        /// <summary>
        /// Unknown is 0, so an unset field reads as Unknown.
        /// </summary>
        Unknown = 0,
        SmartNet = 1,
        Spider = 2
    }
}
