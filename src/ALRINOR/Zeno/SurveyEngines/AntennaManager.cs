/*
 * Collects the GNSS antennas a user can choose from and reports each one once per search through
 * OnSurveyDeviceFound. A search reports, in this order, an InternalAntenna for each embedded
 * driver, the Bluetooth antenna the measurement device is connected to, bonded Bluetooth devices
 * whose names an installed driver accepts, and then devices heard during a new Bluetooth
 * discovery. Discovery broadcasts reach the manager through the nested EventReceiver, which is
 * registered in the constructor and unregistered in Dispose. Every candidate passes through
 * FireOnAntennaFound, which drops names already reported in this search and marks the one whose
 * name matches the connected device. The end of discovery raises OnSearchFinished.
 */
using System;
using System.Collections.Generic;

using log4net;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.Ports;

using Android.App;
using Android.Bluetooth;
using Android.Content;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class AntennaManager : IDisposable
    {
        public delegate void OnSearchFinishedEventHandler();
        public delegate void OnSurveyDeviceFoundEventHandler(ConnectableDeviceViewModelBase device);
        /// <summary>
        /// Raised from EventReceiver when the adapter broadcasts that discovery has finished.
        /// </summary>
        public event OnSearchFinishedEventHandler             OnSearchFinished;
        public event OnSurveyDeviceFoundEventHandler        OnSurveyDeviceFound;

        private BluetoothAdapter                            m_btAdapter;
        private EventReceiver                               m_eventReceiver;

        /// <summary>
        /// Names already reported in the current search. It is cleared by SearchAntennas and
        /// StopSearch, so a name is reported again in the next search.
        /// </summary>
        private List<string>                                m_lstAntennaNames;
        /// <summary>
        /// Installed GNSS drivers, filled once by the constructor. SearchAntennas and the receiver
        /// both check device names against this list.
        /// </summary>
        private IList<ISurveyDeviceDriver>                  m_lstSurveyDrivers;

        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Keeps only the GNSS drivers that report being installed. Exceptions are logged and
        /// swallowed, so fields set after a failing step stay null.
        /// </summary>
        public AntennaManager()
        {
            try
            {
                m_lstSurveyDrivers = new List<ISurveyDeviceDriver>();

                // Drivers that report not being installed are left out, so neither embedded nor
                // Bluetooth antennas of that kind are ever offered.
                IList<ISurveyDeviceDriver> lstSurveyDeviceDrivers = GNSSMeasurementEngine.SurveyDeviceDriverFactory.GetDrivers(SurveyDeviceDriverType.GNSS);
                foreach (ISurveyDeviceDriver driver in lstSurveyDeviceDrivers)
                {
                    if (driver.IsDriverInstalled())
                        m_lstSurveyDrivers.Add(driver);
                }

                //Creates a device for Bluetooth Antenna and checks if it is bonded or not.
                m_btAdapter = BluetoothAdapter.DefaultAdapter;

                if (!m_btAdapter.IsEnabled)
                {
                    m_btAdapter.Enable();
                    //Need to wait as the device is ready only after some time!//
                    System.Threading.Thread.Sleep(500);
                }

                // One receiver object is registered for two filters. The single UnregisterReceiver
                // in Dispose removes both registrations.
                m_eventReceiver = new EventReceiver(this);

                IntentFilter intentfilter = new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                Application.Context.RegisterReceiver(m_eventReceiver, intentfilter);

                intentfilter = new IntentFilter(BluetoothDevice.ActionFound);
                Application.Context.RegisterReceiver(m_eventReceiver, intentfilter);

                m_lstAntennaNames = new List<string>();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Because FireOnAntennaFound drops repeated names, the order of the steps here decides
        /// which copy wins. For example, the connected Bluetooth antenna is reported with
        /// IsConnected true before the bonded loop, so the bonded entry with the same name is
        /// dropped. Discovery results arrive later through EventReceiver.
        /// </summary>
        public void SearchAntennas()
        {
            try
            {
                // A discovery still running is cancelled before the name list is cleared.
                if (m_btAdapter.IsDiscovering)
                    StopSearch();

                m_lstAntennaNames.Clear();

                //Internal antenna
                //Update internal antenna connection status when search starts to enable all states from any not connected state
                IGNSSDevice device = GNSSMeasurementEngine.Device;
                // The connection state is read once and used for both the embedded antenna and the
                // connected Bluetooth antenna.
                bool bInternalAntennaIsConnected = device.IsConnected();

                foreach (ISurveyDeviceDriver driver in m_lstSurveyDrivers)
                {
                    if (driver.IsDeviceEmbedded())
                    {
                        // CreateDevice is called only to get a port for the antenna; the created
                        // device itself is not kept.
                        InternalAntenna internalAntenna = new InternalAntenna()
                        {
                            Name = driver.Name,
                            Driver = driver,
                            Port = driver.CreateDevice().Port
                        };

                        log.DebugFormat("Internal antenna is connected: {0}", bInternalAntennaIsConnected);

                        // The embedded antenna counts as connected only when the device is
                        // connected and its sensor type is Zeno20, whatever its name.
                        if (bInternalAntennaIsConnected &&
                            device.SensorType == GNSSSensorType.Zeno20)
                        {
                            internalAntenna.IsConnected = true;
                        }

                        //If internal antenna name is same as connected antenna name, set connected status is true
                        FireOnAntennaFound(internalAntenna);
                    }
                }

                //Connected Bluetooth antenna
                IBluetoothPort btPort = GNSSMeasurementEngine.Device.Port as IBluetoothPort;

                // The current antenna is added only when the device is connected over a Bluetooth
                // port whose address is not 0.
                if (bInternalAntennaIsConnected && btPort != null && btPort.Address != 0)
                {
                    // The numeric port address is turned into string form for GetRemoteDevice; the
                    // device's string address is then turned back into a number for the antenna.
                    BluetoothDevice btDevice = m_btAdapter.GetRemoteDevice(SysUtil.ConvertBluetoothAddressToString(btPort.Address));

                    BluetoothAntenna antenna = new BluetoothAntenna()
                    {
                        Name = btDevice.Name,
                        Channel = GNSS.AppUtilities.IsGG04PlusAntenna(btDevice.Name) ? 1 : -1,
                        Address = SysUtil.ConvertBluetoothAddressToLong(btDevice.Address),
                        Driver = GNSSMeasurementEngine.GetSurveyDeviceDriver(GNSSMeasurementEngine.Device),
                        IsConnected = true
                    };

                    FireOnAntennaFound(antenna);
                }

                //Search External antenna
                foreach (BluetoothDevice btDevice in m_btAdapter.BondedDevices)
                {
                    string deviceName = btDevice.Name;

                    // Each bonded device is checked against every driver. If two drivers accept
                    // the same name, two antennas are built, but only the first reaches
                    // subscribers because the second has the same name.
                    foreach (ISurveyDeviceDriver driver in m_lstSurveyDrivers)
                    {
                        if (((IGNSSDeviceDriver)driver).IsAntennaNameValid(deviceName))
                        {
                            BluetoothAntenna antenna = new BluetoothAntenna()
                            {
                                Name = deviceName,
                                Channel = GNSS.AppUtilities.IsGG04PlusAntenna(deviceName) ? 1 : -1,
                                Address = SysUtil.ConvertBluetoothAddressToLong(btDevice.Address),
                                Driver = driver
                            };

                            FireOnAntennaFound(antenna);
                        }
                    }
                }

                // Any discovery still running is cancelled, so StartDiscovery begins a new one.
                if (m_btAdapter.IsDiscovering)
                {
                    m_btAdapter.CancelDiscovery();
                }

                // StartDiscovery returns at once. Found devices and the finish arrive later as
                // broadcasts handled by EventReceiver.
                m_btAdapter.StartDiscovery();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Clears the reported names and cancels discovery, so later broadcasts can report the same
        /// names again.
        /// </summary>
        public void StopSearch()
        {
            try
            {
                m_lstAntennaNames.Clear();
                m_btAdapter.CancelDiscovery();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Unregisters the receiver, so the manager hears no more discovery broadcasts.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Application.Context.UnregisterReceiver(m_eventReceiver);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Nothing is recorded while OnSurveyDeviceFound has no handler, so an antenna skipped then
        /// can still be reported after a handler is attached.
        /// </summary>
        protected void FireOnAntennaFound(Antenna Antenna)
        {
            if (!m_lstAntennaNames.Contains(Antenna.Name)
                && OnSurveyDeviceFound != null)
            {
                // Failing to query the device is logged but does not stop the antenna from being
                // reported.
                try
                {
                    if (GNSSMeasurementEngine.Device.IsConnected())
                    {
                        // The name comparison is exact and case-sensitive. This code only ever
                        // sets IsConnected to true and never clears a value already set.
                        if (GNSSMeasurementEngine.Device.Name == Antenna.Name) //Only for selected antenna
                            Antenna.IsConnected = true;
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

                m_lstAntennaNames.Add(Antenna.Name);
                OnSurveyDeviceFound(Antenna);
            }
        }

        /// <summary>
        /// Called from EventReceiver once the adapter reports that discovery has finished.
        /// </summary>
        protected void FireOnSearchFinished()
        {
            if (OnSearchFinished != null)
            {
                OnSearchFinished();
            }
        }

        /// <summary>
        /// Receives the adapter's discovery broadcasts and passes them to the owning manager. As a
        /// nested class it reads the manager's private driver list directly.
        /// </summary>
        private class EventReceiver : BroadcastReceiver
        {
            private AntennaManager m_antennaMngr;
            private static readonly ILog log = LogManager.GetLogger
                (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            public EventReceiver(AntennaManager antennaMngr)
            {
                m_antennaMngr = antennaMngr;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                try
                {
                    string action = intent.Action;

                    if (action == BluetoothDevice.ActionFound)
                    {
                        // The found device comes from the intent's ExtraDevice extra.
                        BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        string strDeviceName = device.Name;

                        // Applies the same per-driver name check as the bonded-device loop in
                        // SearchAntennas, so discovered and bonded devices are built the same way.
                        foreach (ISurveyDeviceDriver driver in m_antennaMngr.m_lstSurveyDrivers)
                        {
                            if (((IGNSSDeviceDriver)driver).IsAntennaNameValid(strDeviceName))
                            {
                                BluetoothAntenna antenna = new BluetoothAntenna()
                                {
                                    Name = strDeviceName,
                                    Channel = GNSS.AppUtilities.IsGG04PlusAntenna(strDeviceName) ? 1 : -1,
                                    Address = SysUtil.ConvertBluetoothAddressToLong(device.Address),
                                    Driver = driver
                                };

                                m_antennaMngr.FireOnAntennaFound(antenna);
                            }
                        }
                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryFinished)
                    {
                        m_antennaMngr.FireOnSearchFinished();
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            }
        }
    }
}
