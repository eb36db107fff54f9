namespace ALRINOR.Zeno.GNSS.Realtime {
    #region Usings
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>
    /// Controls the connection to the real-time correction data source.
    /// </summary>
    [ComVisibleAttribute(true)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("B3874BBA-DE9F-4517-86F6-2A7A3F40BF41")]
    public interface IGNSSRealtimeCorrections {
        /// <summary>
        /// Connects to the real-time correction data source.
        /// </summary>
        void Connect();
        /// <summary>
        /// Disconnects from the real-time correction data source.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// Returns true if connected to the real-time correction data source.
        /// </summary>
        bool IsConnected();
    }
}
