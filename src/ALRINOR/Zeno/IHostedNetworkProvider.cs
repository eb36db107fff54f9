/*
 * Controls a hosted network: its SSID, start and stop, encryption with password, and queries on
 * provider and Wi-Fi state.
 */
using System.Runtime.InteropServices;
namespace ALRINOR.Zeno {
    [GuidAttribute("de7fb37d-dca9-46c2-8e3c-c0d5944e09c5")]

    public interface IHostedNetworkProvider {
        /// <summary>	
        /// Sets and gets the SSID of the Network
        /// </summary>
        string HostedNetworkSSID {
            get;
            set;
        }

        void Start();
        void Stop();
        bool IsProviderEnabled();
        string GetCurrentNetwork();
        /// <summary>
        /// EncryptionAlgorithm defines only Open.
        /// </summary>
        void SetEncryption(EncryptionAlgorithm method, string password);
        bool IsWifiEnabled();
        bool IsWifiConnected();
    }
}
