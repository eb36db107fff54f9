/*
 * Lists the antennas a discovery manager finds and makes the one the user picks the active GNSS
 * device. InitFromBundle creates the manager, hooks its found and finished events and starts a
 * search. Each antenna found is added to Sensors unless one with the same name is already there.
 * SetSearch restarts or stops discovery when the base search flag changes. SwitchSensor drops any
 * connected GNSS device, builds a device from the chosen antenna's driver, installs it in the
 * measurement engine and then closes the view.
 */
using Android.App;
using Android.Bluetooth;
using ALRINOR.Zeno.GNSS;
using System;
using System.Linq;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.Framework;
using MvvmCross.Plugins.File;


namespace ALRINOR.Zeno.SurveyEngines
{
    public class AntennaSearchViewModel : SensorSearchViewModelBase, IDisposable
    {
        /// <summary>
        /// Created in InitFromBundle, so Dispose and SetSearch depend on that having run first.
        /// </summary>
        private AntennaManager m_AntennaManager = null;

        public string SelectTitle { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>        
        public AntennaSearchViewModel(ALRINOR.Zeno.Framework.INotificationManager notifications) : base(notifications)
        {
            Title = Localization.Strings.SetAntennaSubtitle.ToUpper();
        }

        protected override void InitFromBundle(MvvmCross.Core.ViewModels.IMvxBundle parameters)
        {

            m_AntennaManager = new AntennaManager();
            // Clears the searching flag when discovery ends by itself, so the view no longer shows
            // a search in progress.
            m_AntennaManager.OnSearchFinished += (() => { IsSearching = false; });
            m_AntennaManager.OnSurveyDeviceFound += AntennaFound;
            m_AntennaManager.SearchAntennas();

            // The manager is created and the search started before the base initialisation runs.
            base.InitFromBundle(parameters);
        }
       
        /// <summary>
        /// The view calls this as it is destroyed; the manager then stops hearing discovery.
        /// </summary>
        public void Dispose()
        {
            m_AntennaManager.Dispose();
        }

        protected override void SwitchSensor(ConnectableDeviceViewModelBase toSensor)
        {
            // Searching is switched off first, even when the chosen antenna is already connected
            // and the method returns early without closing the view.
            IsSearching = false;
            if (toSensor != null && toSensor.IsConnected)
                return;

            try
            {
                ALRINOR.Zeno.ISurveyDeviceDriver selectedDriver = (toSensor as Antenna).Driver;

                GNSS.GNSSSettings gnssSettings = ALRINOR.Zeno.GNSS.GNSSMeasurementEngine.Settings;
                GNSS.Devices.IGNSSDevice currentDevice = GNSS.GNSSMeasurementEngine.Device;


                // Only one GNSS device is used at a time, so a connected one is disconnected
                // before the new driver's device replaces it.
                if (currentDevice != null && currentDevice.IsConnected())
                {
                    log.Debug("User selected a different driver. Disconnecting from current GNSS device.");
                    currentDevice.Disconnect();
                }

                ALRINOR.Zeno.ISurveyDevice surveyDevice = selectedDriver.CreateDevice();
                // For a Bluetooth antenna, the driver's port is replaced by an outgoing port at
                // the antenna's address. The second argument is 1 when the antenna name passes the
                // helper check and -1 otherwise.
                if (surveyDevice != null && surveyDevice.Port is IBluetoothPort && toSensor is BluetoothAntenna)
                {
                    BluetoothDeviceSelected = true;
                    surveyDevice.Port = new BluetoothPort(((BluetoothAntenna)toSensor).Address, GNSS.AppUtilities.IsGG04PlusAntenna(toSensor.Name) ? 1 : -1, ALRINOR.Zeno.Ports.BluetoothConnectionType.Outgoing);
                }

                // A driver that creates no device only has its ID stored as the last used driver;
                // otherwise the new device becomes the engine's current device.
                if (surveyDevice == null)
                {
                    gnssSettings.Devices.GNSSSettings.LastUsedDriverID = selectedDriver.ID;
                }
                else
                {
                    GNSS.GNSSMeasurementEngine.Device = surveyDevice as GNSS.Devices.IGNSSDevice;
                }

                
                m_Notifications.ShowLong(string.Format(ALRINOR.Zeno.Localization.Strings.AntennaSelectionSuccess, toSensor.Name));
            }
            catch (Exception ex)
            {
                m_Notifications.ShowLong(ex.Message);
                ISurveyException surveyException = null;

                log.Error(surveyException, ex);
            }
            // Reached after success and after a caught failure, so the view closes either way;
            // only the already-connected case returns without closing.
            CloseView(true);
        }

        protected override void SetSearch()
        {
            base.SetSearch();
            if (IsSearching)
            {
                // Clearing first lets a restarted search rebuild the list from scratch.
                Sensors.Clear();
                m_AntennaManager.SearchAntennas();                
            }
            else
            {
                m_AntennaManager.StopSearch();
            }
        }

        private void AntennaFound(ConnectableDeviceViewModelBase sensor)
        {
            // Matches by name rather than by reference, so an antenna reported more than once
            // during a search is listed once.
            if (!Sensors.Any(a => a.Name == sensor.Name))
            {
                Sensors.Add(sensor);
            }
        }
        
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
