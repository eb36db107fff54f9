namespace ALRINOR.Zeno.GNSS.Realtime
{
    /// <summary>
    /// Events that may be fired by <see cref="IRealtimeDevice"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    internal abstract class RealtimeDeviceEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnConnecting event.
        /// </summary>
        public delegate void OnConnectingEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnConnected event.
        /// </summary>
        public delegate void OnConnectedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnConnectionError event.
        /// </summary>
        public delegate void OnConnectionErrorEventHandler(string strMsg);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnDisconnecting event.
        /// </summary>
        public delegate void OnDisconnectingEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnDisconnected event.
        /// </summary>
        public delegate void OnDisconnectedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnCorrectionDataReceived event.
        /// </summary>
        public delegate void OnCorrectionDataReceivedEventHandler(byte[] Data, int DataLength);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnCorrectionDataLost event.
        /// </summary>
        public delegate void OnCorrectionDataLostEventHandler();
        #endregion
    }
}
