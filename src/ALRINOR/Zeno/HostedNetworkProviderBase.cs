using System;
using System.Collections.Generic;
using System.Net;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Base of the hosted network (Wi-Fi hotspot) providers: the network name, the clients seen on
    /// the network and the events; the platform provider starts and stops the network.
    /// </summary>
    public abstract class HostedNetworkProviderBase : IHostedNetworkProvider, IHostedNetworkEvents
    {
        private Dictionary<string, Client> m_dicClients = new Dictionary<string, Client>(StringComparer.OrdinalIgnoreCase);

        public event HostedNetworkEvents.EventHandler OnClientConnected;
        public event HostedNetworkEvents.EventHandler OnClientDisconnected;
        public event HostedNetworkEvents.EventHandler OnConnectionStarted;
        public event HostedNetworkEvents.EventHandler OnConnectionError;
        public event HostedNetworkEvents.EventHandler OnConnectionStopped;

        public string HostedNetworkSSID { get; set; }

        public abstract void Start();
        public abstract void Stop();
        public abstract bool IsProviderEnabled();
        public abstract string GetCurrentNetwork();
        public abstract void SetEncryption(EncryptionAlgorithm method, string password);
        public abstract bool IsWifiEnabled();
        public abstract bool IsWifiConnected();

        /// <summary>
        /// Raises an event; with an exception the handler gets HostedNetworkErrorEventArgs.
        /// </summary>
        protected void Invoke(HostedNetworkEvents.EventHandler handler, Exception ex = null)
        {
            if (handler != null)
                handler(ex == null ? new HostedNetworkEventArgs() : new HostedNetworkErrorEventArgs(ex));
        }

        /// <summary>
        /// Records a client seen on the network; a client not seen before raises OnClientConnected.
        /// </summary>
        protected void UpdateClientInfo(Client client)
        {
            bool bNew;
            lock (m_dicClients)
            {
                bNew = !m_dicClients.ContainsKey(client.MacAddress);
                m_dicClients[client.MacAddress] = client;
            }
            if (bNew)
                Invoke(OnClientConnected);
        }
    }

    /// <summary>
    /// A client of the hosted network: its IP and hardware (MAC) address.
    /// </summary>
    public class Client
    {
        public Client(IPAddress address, string strMacAddress)
        {
            Address = address;
            MacAddress = strMacAddress;
        }

        public IPAddress Address { get; private set; }

        public string MacAddress { get; private set; }
    }
}
