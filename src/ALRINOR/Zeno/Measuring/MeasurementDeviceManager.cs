/*
 * Finds Bluetooth measuring sensors for one measurement system and reports each step as a
 * ChangeNotification<MeasurementDeviceManagerState> tagged with that system's Id. SearchSensors
 * stores the system and resets the list of reported names. It turns the adapter on if needed,
 * reports the already connected device, checks paired devices and then starts a scan. Events from
 * the BluetoothManager feed the same NotifyIfSupported routine and the started and finished
 * handlers. Those handlers read m_System and m_lstDeviceNames, so they rely on SearchSensors
 * having run first. Each name is reported at most once per search.
 */
using Android.Bluetooth;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;

namespace ALRINOR.Zeno.Measuring
{
    public class MeasurementDeviceManager : IMeasurementDeviceManager, IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // MvvMCross
        private IMvxMessenger m_Messenger;

        // Zeno
        private IMeasurementSystem m_System;

        // Information
        private List<string> m_lstDeviceNames;
        /// <summary>
        /// Raises found, started and finished events; the constructor subscribes to all three.
        /// </summary>
        private ALRINOR.Zeno.SurveyEngines.BluetoothManager m_Manager;

        public MeasurementDeviceManager(IMvxMessenger messenger)
        {
            m_Messenger = messenger;
            m_Manager = new ALRINOR.Zeno.SurveyEngines.BluetoothManager();
            m_Manager.OnBluetoothDeviceFound += NotifyIfSupported;
            m_Manager.OnScanFinished += OnScanFinished;
            m_Manager.OnScanStarted += OnScanStarted;
        }

        /// <summary>
        /// Reads m_System.Id. If a scan event arrives before SearchSensors has set a system, the
        /// resulting exception is caught and logged, and nothing is published.
        /// </summary>
        private void OnScanStarted()
        {
            try
            {
                m_Messenger.Publish(new ChangeNotification<MeasurementDeviceManagerState>(this, m_System.Id, new MeasurementDeviceManagerState()
                {
                    Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchStarted
                }));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnScanFinished()
        {
            try
            {
                m_Messenger.Publish(new ChangeNotification<MeasurementDeviceManagerState>(this, m_System.Id, new MeasurementDeviceManagerState()
                {
                    Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchDone
                }));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; control returns to the caller at the first
        /// await. Every call replaces the name list, so a new search reports devices that were
        /// already reported before.
        /// </summary>
        public async void SearchSensors(IMeasurementSystem system)
        {
            m_System = system;
            m_lstDeviceNames = new List<string>();

            try
            {
                BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;

                // Android's Enable returns before the adapter is actually on. The fixed 500 ms
                // wait is the only pause before bonded devices are read; nothing checks that the
                // adapter is on.
                if (!btAdapter.IsEnabled)
                {
                    btAdapter.Enable();
                    await Task.Delay(500);
                }


                if (m_System.Device != null)
                {
                    if (m_System.Device.IsConnected())
                    {
                        // Because the name is added first, NotifyIfSupported skips this device,
                        // and it is published only here, with IsConnected filled in and no Driver.
                        m_lstDeviceNames.Add(m_System.Device.Name); // prevent the current device from running through preferred device/driver detection
                        // First we have to publish the current active device
                        var currentDevice = new MeasurementDeviceViewModel()
                        {
                            Name = m_System.Device.Name,
                            Device = m_System.Device,
                            Port = m_System.Device.Port,
                            IsConnected = m_System.Device.IsConnected()
                        };
                        m_Messenger.Publish(new ChangeNotification<MeasurementDeviceManagerState>(this, system.Id, new MeasurementDeviceManagerState()
                        {
                            Sensor = currentDevice,
                            Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SensorFound
                        }));
                    }
                }

                // Paired devices are checked synchronously through the same path as scan results,
                // so they are reported before discovery begins.
                foreach (var device in btAdapter.BondedDevices)
                {
                    NotifyIfSupported(device);
                }

                m_Manager.StartScan();
            }
            catch (Exception ex)
            {
                // On any failure, StartScan is not reached, and a SearchDone is published so
                // listeners see the search as ended.
                log.Error(null, ex);
                m_Messenger.Publish(new ChangeNotification<MeasurementDeviceManagerState>(this, system.Id, new MeasurementDeviceManagerState()
                {
                    Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchDone

                }));
            }
        }

        /// <summary>
        /// Tries the system's drivers in order. Each gets a Bluetooth port with channel -1,
        /// Incoming when the driver says the sensor initiates the connection, otherwise Outgoing.
        /// The first driver that supports the device wins, and the method returns. For example, a
        /// paired device seen again during the scan already has its name in the list, so no driver
        /// is tried and nothing is published.
        /// </summary>
        private void NotifyIfSupported(BluetoothDevice btDevice)
        {

            var name = btDevice.Name;
            var address = btDevice.Address;


            foreach (var driver in m_System.GetDrivers())
            {
                if (!m_lstDeviceNames.Contains(name))
                {
                    var port = new BluetoothPort(btDevice.Address, -1, driver.SensorInitiatesConnection() ? BluetoothConnectionType.Incoming : BluetoothConnectionType.Outgoing);
                    if (driver.IsDeviceSupported(btDevice.Name, port))
                    {
                        IMeasurementDevice device;
                        // When the name matches the system's current device, that object is reused
                        // so its existing state and port are kept; otherwise the driver creates a
                        // new device.
                        if (m_System.Device != null && m_System.Device.Name == name) //if its the same device we should update the device
                        {
                            device = m_System.Device;
                        }
                        else
                        {
                            device = driver.CreateDevice() as IMeasurementDevice;
                            device.Name = btDevice.Name;
                        }
                        
                        if (device.Port == null)
                             device.Port = port; // only update port if not yet initiaited

                        // The name is recorded before publishing, so later found events for the
                        // same name are ignored.
                        m_lstDeviceNames.Add(device.Name);
                        var dev = new MeasurementDeviceViewModel()
                        {
                            Name = device.Name,
                            Device = device,
                            Driver = driver,
                            Port = device.Port
                        };
                        m_Messenger.Publish(new ChangeNotification<MeasurementDeviceManagerState>(this, m_System.Id, new MeasurementDeviceManagerState()
                        {
                            Sensor = dev,
                            Status = MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SensorFound
                        }));

                        MvxTrace.Trace($"{btDevice.Name} at {btDevice.Address} is supported");
                        return;
                    }

                    // Traced once per driver that rejects the device, so one device may log
                    // several rejections before a match.
                    MvxTrace.Trace($"{btDevice.Name} at {btDevice.Address} not supported");
                }
            }
        }

        /// <summary>
        /// Errors while stopping are logged, not thrown.
        /// </summary>
        public void StopSearch()
        {
            try
            {
                m_Manager.StopScan();
            }
            catch (Exception e)
            {
                log.Error(null, e);
            }
        }

        /// <summary>
        /// Does nothing until SearchSensors has set a system. After that, it acts on whatever
        /// device the system currently holds.
        /// </summary>
        public void Connect()
        {
            m_System?.Device.Connect();
        }

        public void Disconnect()
        {
            m_System?.Device.Disconnect();
        }

        /// <summary>
        /// Detaches the scan-finished handler, then disposes the BluetoothManager created in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            m_Manager.OnScanFinished -= OnScanFinished;
            m_Manager.Dispose();
        }
    }

    /// <summary>
    /// Message payload for the manager's notifications. Status tells which event occurred. Sensor
    /// is set only with SensorFound and is otherwise left at its default.
    /// </summary>
    public struct MeasurementDeviceManagerState
    {
        public enum MeasurementDeviceManagerStatus
        {
            SearchStarted, SearchDone, SensorFound
        }

        public MeasurementDeviceManagerStatus Status { get; set; }

        public MeasurementDeviceViewModel Sensor { get; set; }
    }
}
