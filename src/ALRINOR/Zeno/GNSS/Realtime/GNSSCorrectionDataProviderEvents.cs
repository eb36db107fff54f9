namespace ALRINOR.Zeno.GNSS.Realtime {
    #region Usings
    #endregion	

    /// <summary>	
    /// Contains all delegates used by <see cref="IGNSSCorrectionDataProviderEvents" /> Interface
    /// </summary>  
    public abstract class GNSSCorrectionDataProviderEvents {
        #region Interface Specific Delegates

        /// <summary>	
        /// Called when the GNSS provider starts to receive correction data from the real-time correction data server.  
        /// </summary>  
        public delegate void OnConnectedEventHandler();

        /// <summary>	
        /// Called when the GNSS provider stops to receive correction data from the real-time correction data server.  
        /// </summary>  
        public delegate void OnDisconnectedEventHandler();
        #endregion
    }
}
