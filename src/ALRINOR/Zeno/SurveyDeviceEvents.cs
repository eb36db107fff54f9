namespace ALRINOR.Zeno
{
    /// <summary>
    /// Events that may be fired by <see cref="ISurveyDevice"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class SurveyDeviceEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnConnect event.
        /// </summary>
        public delegate void OnConnectEventHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnConnected event.
        /// </summary>
        public delegate void OnConnectedEventHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnDisconnect event.
        /// </summary>
        public delegate void OnDisconnectEventHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnDisconnected event.
        /// </summary>
        public delegate void OnDisconnectedEventHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnConnectionLost event.
        /// </summary>
        public delegate void OnConnectionLostEventHandler();

        #endregion


  
    }
}
