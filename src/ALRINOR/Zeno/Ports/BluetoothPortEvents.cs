namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// Events that may be fired by bluetooth port implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class BluetoothPortEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnConnected event.
        /// </summary>
        public delegate void OnConnectedEventHandler(string strName, string strAddress);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnConnectionLost event.
        /// </summary>
        public delegate void OnConnectionLostEventHandler(string strName, string strAddress);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnDisconnected event.
        /// </summary>
        public delegate void OnDisconnectedEventHandler(string strName, string strAddress);

        #endregion
    }
}
