namespace ALRINOR.Zeno {
    /// <summary>
    /// Configuration of a Wi-Fi network.
    /// </summary>
    interface IWifiConfiguration {
        /// <summary>
        /// The SSID travels to the adapter through ActivateConfig.
        /// </summary>
        string SSID {
            get;
            set;
        }
    }
}
