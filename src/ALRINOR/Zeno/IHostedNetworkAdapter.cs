/*
 * Power, enable, static IP and Wi-Fi configuration calls for the adapter behind a hosted network.
 */
namespace ALRINOR.Zeno {
    interface IHostedNetworkAdapter {
        bool GetPowerState();
        void EnableAdapter();
        void DisableAdapter();
        void SetStaticIp(string ipAdress, string subnetMask);
        void ActivateConfig(IWifiConfiguration configuration);
    }
}
