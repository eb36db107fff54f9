using System;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using Android.Telephony;
using Android.Net.Wifi;
using Java.Net;
using Java.Lang.Reflect;

using Java.Lang;
using Boolean = System.Boolean;
using Exception = System.Exception;
using Thread = Java.Lang.Thread;
using Math = Java.Lang.Math;
using Object = System.Object;
using String = System.String;


namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Android HostedNetworkProvider for GNSS
    /// </summary>
    public class HostedNetworkProvider : HostedNetworkProviderBase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static IHostedNetworkProvider m_instance = null;
        private static String m_PreSharedKey = null;
        private Method m_isWifiApEnabled;
        private Method m_getWifiApConfiguration;
        private Method m_setWifiApConfiguration;
        private Method m_setWifiApEnabled;
        private Method m_setWifiEnabled;
        private WifiManager m_wifiManager;
        private int _connectedClients = 0;
        private System.Threading.Timer m_checkClientTimer;

        public event HostedNetworkEvents.EventHandler OnClientConnected;
        public event HostedNetworkEvents.EventHandler OnClientDisconnected;

        public event HostedNetworkEvents.EventHandler OnConnectionStarted;
        public event HostedNetworkEvents.EventHandler OnConnectionError;
        public event HostedNetworkEvents.EventHandler OnConnectionStopped;


        /// <summary>
        /// Gets the only instance of HostedNetworkProvider.
        /// </summary>
        public static IHostedNetworkProvider Instance
        {
            get
            {
                // Created lazily without locking; the first caller creates the shared instance.
                m_instance = m_instance ?? new HostedNetworkProvider();
                return m_instance;
            }
        }

        /// <summary>
        /// Constructor for HostedNetworkProvider
        /// </summary>
        public HostedNetworkProvider()
        {
            InitJavaMethods();

            var telemamanger = (TelephonyManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.TelephonyService);
            // Network name uses the device ID from index 8 onward, or a fixed suffix when none is
            // reported. An ID shorter than 8 characters throws here.
            HostedNetworkSSID = "ZenoMobile" + (telemamanger.DeviceId != null ? telemamanger.DeviceId.Substring(8) : "4711");
        }

        /// <summary>
        /// Initializes the Java methods.
        /// </summary>
        private void InitJavaMethods()
        {
            m_wifiManager = ((WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService));

            // The hotspot methods are found by reflection on WifiManager. A method that is missing
            // stays null, and calling it later throws.
            foreach (Method m in m_wifiManager.Class.GetDeclaredMethods())
            {
                switch (m.Name)
                {
                    case "isWifiApEnabled":
                        m_isWifiApEnabled = m;
                        break;
                    case "getWifiApConfiguration":
                        m_getWifiApConfiguration = m;
                        break;
                    case "setWifiApConfiguration":
                        m_setWifiApConfiguration = m;
                        break;
                    case "setWifiApEnabled":
                        m_setWifiApEnabled = m;
                        break;
                    case "setWifiEnabled":
                        m_setWifiEnabled = m;
                        break;
                }
            }
        }

        /// <summary>
        /// Determines whether wifi Access Point is enabled.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if wifi Access Point is enabled; otherwise, <c>false</c>.
        /// </returns>
        private Boolean IsWifiApEnabled()
        {
            log.Debug("IsWifiApEnabled");
            // A null or non-Boolean result throws here.
            return (m_isWifiApEnabled.Invoke(m_wifiManager) as Java.Lang.Boolean).Equals(Java.Lang.Boolean.True);
        }

        /// <summary>
        /// Sets the wifi AP state.
        /// </summary>
        /// <param name="wifiConfig">Wifi configuration.</param>
        /// <param name="switchOn">Switch it on?</param>
        private void SetWifiApState(WifiConfiguration wifiConfig, Boolean switchOn)
        {
            log.Debug("SetWifiApState:" + switchOn.ToString());
            m_setWifiApEnabled.Invoke(m_wifiManager, wifiConfig, switchOn);
        }

        private void SetWifistate(Boolean switchOn)
        {
            log.Debug("SetWifiApState:" + switchOn.ToString());
            m_setWifiEnabled.Invoke(m_wifiManager, switchOn);
        }

        /// <summary>
        /// Gets the wifi configuration.
        /// </summary>
        /// <returns>The wifi configuration.</returns>
        private WifiConfiguration GetWifiConfiguration()
        {
            log.Debug("GetWifiConfiguration");
            return m_getWifiApConfiguration.Invoke(m_wifiManager) as WifiConfiguration;
        }
        private WifiConfiguration SetWifiConfiguration(WifiConfiguration config)
        {
            log.Debug("SetWifiConfiguration");
            return m_setWifiApConfiguration.Invoke(m_wifiManager, config) as WifiConfiguration;
        }

        /// <summary>
        /// Refreshes the clients.
        /// </summary>
        protected void RefreshClients()
        {
            try
            {
                var arpRegEx = new Regex(@" +");
                // Each row of /proc/net/arp splits on runs of spaces; only rows with 6 fields are
                // used, so the header line is only read if it splits to 6 fields.
                using (var br = new Java.IO.BufferedReader(new Java.IO.FileReader("/proc/net/arp")))
                {
                    //                IP address       HW type     Flags       HW address            Mask     Device

                    String strLine;
                    while ((strLine = br.ReadLine()) != null)
                    {
                        String[] arpData = arpRegEx.Split(strLine);
                        if (arpData.Length == 6)
                        {
                            // Field 0 is the IP address and field 3 is the hardware address. A
                            // parse error ends the whole scan and is only logged.
                            var c = new Client(IPAddress.Parse(arpData[0]), arpData[3]);
                            UpdateClientInfo(c);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex);
            }
        }

        /// <summary>
        /// Sets the wifi state (hot spot).
        /// </summary>
        /// <param name="switchOn">switch state HotSpot.</param>
        public void SetHotSpot(Boolean switchOn)
        {
            try
            {
                // Client Wi-Fi is switched off first, since client mode and the hotspot are not
                // run together here.
                if (IsWifiEnabled())
                {
                    SetWifistate(false);
                }

                Boolean enable = IsWifiApEnabled();
                WifiConfiguration config = GetWifiConfiguration();
                // The SSID and key are written only into the config passed to setWifiApEnabled;
                // the stored AP config is not changed here.
                config.Ssid = HostedNetworkSSID;
                config.PreSharedKey = m_PreSharedKey;

                log.Debug(String.Format("SetHotSpot switchOn:{0} enable:{1}", switchOn, enable));
                if (switchOn && !enable)
                {
                    SetWifiApState(config, true);
                }
                // Non-short-circuit & on two bools gives the same result as &&.
                if (!switchOn & enable)
                {
                    SetWifiApState(config, false);
                }        

            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
                // On error only OnConnectionError fires; OnConnectionStarted or OnConnectionStopped
                // also fires when nothing changed.
                Invoke(OnConnectionError,ex);
                return;
            }
            if (switchOn)
            {
                log.Debug("invoking OnConnectionStarted");
                Invoke(OnConnectionStarted);
            }
            else
            {
                log.Debug("invoking OnConnectionStopped");
                Invoke(OnConnectionStopped);
            }
        }

        /// <summary>
        /// Starts hotspot and creates new process for it
        /// </summary>
        public override void Start()
        {
            log.Debug("starting hotspot");

            var t = new Thread(() =>
            {
                SetHotSpot(true);
            });
            // Run() executes the lambda on the calling thread; no new thread is started.
            t.Run();

            // Client scan starts at once and repeats every 10 s. Calling Start twice replaces the
            // field without disposing the earlier timer.
            m_checkClientTimer = new System.Threading.Timer((state) =>
            {
                RefreshClients();
            }, null, 0, 10000);
        }

        /// <summary>
        /// Determines whether the hostspot is enabled.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if hostspot is enabled; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean IsProviderEnabled()
        {
            return IsWifiApEnabled();
        }

        public override bool IsWifiEnabled()
        {
            return m_wifiManager.IsWifiEnabled;
        }

        /// <summary>
        /// Gets the name of the current SSID, if the hostspot ist running it will return our hostspot name
        /// otherwise the name of the wifi connection or null
        /// </summary>
        /// <returns>SSID as string</returns>
        public override string GetCurrentNetwork()
        {
            if (IsProviderEnabled())
            {
                return GetWifiConfiguration().Ssid;
            }
            else
            {
                var wifiMgr = (WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);
                var wifiInfo = wifiMgr.ConnectionInfo;

                if (wifiInfo == null)
                    return null;   // not connected to an access point

                return wifiInfo.SSID;  // get the SSID
            }
        }

        /// <summary>
        /// Determines whether Wifi is connected to a wifi-network
        /// </summary>
        /// <returns>
        ///   <c>true</c> if wifi network is connected; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean IsWifiConnected()
        {
            // A NetworkId of -1 means not associated with any access point.
            return m_wifiManager.ConnectionInfo.NetworkId != -1;  // not connected to an access point
        }

        /// <summary>
        /// Stops hotspot
        /// </summary>
        public override void Stop()
        {
            var t = new Thread(() =>
            {
                SetHotSpot(false);
            });
            t.Run();

            if (m_checkClientTimer != null)
                m_checkClientTimer.Dispose();
        }

        /// <summary>
        /// Converts the ip adress as int
        /// </summary>
        /// <param name="ip">The ip as string</param>
        /// <returns></returns>
        private int ConvertIpAdress(string ip)
        {
            var addrBytes = IPAddress.Parse(ip).GetAddressBytes();
            int sum = 0;
            foreach (var b in addrBytes)
                sum += b;
            sum >>= 1;
            return sum;
        }

        /// <summary>
        /// Sets the wifi encryption
        /// </summary>
        /// <param name="method">encryption method</param>
        /// <param name="password">wpa2 password</param>
        public override void SetEncryption(EncryptionAlgorithm method, String password)
        {
            var config = GetWifiConfiguration();
            // All three sets are cleared so bits from an earlier setting cannot remain.
            config.AllowedKeyManagement.Clear();
            config.AllowedGroupCiphers.Clear();
            config.AllowedAuthAlgorithms.Clear();
            if (method == EncryptionAlgorithm.Open)
            {
                //source: http://stackoverflow.com/a/14516674/4500567
                config.AllowedKeyManagement.Set((Int32)KeyManagementType.None);
                config.AllowedGroupCiphers.Set(1);
                config.AllowedGroupCiphers.Set(0);
                config.AllowedAuthAlgorithms.Set((Int32)AuthAlgorithmType.Open);
                config.AllowedAuthAlgorithms.Set((Int32)AuthAlgorithmType.Shared);
            }
            else
            {
                // Only Open is supported; other methods throw before anything is saved.
                throw new ArgumentOutOfRangeException("method", new NotImplementedException("set encryption is not fully implemented just open auth is available"));
            }
            // Runs before setWifiApConfiguration, so it does not persist the AP config that
            // follows.
            m_wifiManager.SaveConfiguration();
            SetWifiConfiguration(config);
        }
    }
}
