/*
 * A view model that lists the NMEA message types the connected device can log, each with an on/off
 * switch and a logging rate. The constructor builds one item per enum value outside the ignore
 * list and seeds it from the device's current logging info. Toggling an item starts or stops
 * logging and persists the rate. Tapping an active item opens a rate dialog whose OK result is
 * saved. Every change goes through SaveSettingLoggingRate, which writes both the device and the
 * persisted NMEA settings. A NaN rate means the message is off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.NMEA;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class NMEASettingsViewModel : MvxViewModel 
    {
		#region private data

		static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set only when the device implements INMEAMessagingSystem; otherwise it stays null and
        /// Items is never created.
        /// </summary>
        INMEAMessagingSystem m_nmeaMsgSystem = null;
        /// <summary>
        /// The item whose rate dialog is open, read back when that dialog closes.
        /// </summary>
        LoggingRateItemViewModel m_selectedNMEAItem = null;
        NMEALoggingRateViewModel m_nmeaLoggingRateDialog = null;
        IList<NMEAMessageType> m_ignoreList = null;
        #endregion

        #region Constructors

        public NMEASettingsViewModel()
		{
            // These message types never get a list entry.
            m_ignoreList = new List<NMEAMessageType>() { NMEAMessageType.Unknown, NMEAMessageType.GAA, NMEAMessageType.GAB, NMEAMessageType.PTNL_AVR };
            try
            {
                if (GNSSMeasurementEngine.Device is INMEAMessagingSystem)
                {
                    m_nmeaMsgSystem = GNSSMeasurementEngine.Device as INMEAMessagingSystem;

                    Items = new List<LoggingRateItemViewModel>();

                    foreach (NMEAMessageType type in Enum.GetValues(typeof(NMEAMessageType)))
                    {
                        if(!m_ignoreList.Contains(type))
                        {
                            // Each listed type's logging info is read from the device; a NaN rate
                            // marks the item as inactive and gives its subtitle.
                            INMEALoggingInfo info = m_nmeaMsgSystem.GetLoggingInfo(type);

                            LoggingRateItemViewModel logRate = new LoggingRateItemViewModel()
                            {
                                Title = type.ToString(),
                                MessageType = type,
                                LoggingRate = info.LoggingRate,
                                IsActive = (!double.IsNaN(info.LoggingRate)),
                                Subtitle = NMEALoggingRateViewModel.ConvertLoggingRateToText(info.LoggingRate)
                            };

                            // Subscribing after the initialiser keeps the initial IsActive value
                            // from triggering a toggle.
                            logRate.PropertyChanged += new PropertyChangedEventHandler(NMEAPropertyChanged);
                            // The lambda captures this item, so each row's command opens the
                            // dialog for its own message type.
                            logRate.SelectedCommand = new MvxCommand(() => ShowNMEASettingLoggingRateSetting(logRate));

                            Items.Add(logRate);
                        }
                    }
                }
                else
                {
                    log.Info("Device not of INMEAMessagingSystem Type");
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

		#endregion

        #region NMEA Setting

        public IList<LoggingRateItemViewModel> Items { get; set; }

        void NMEAPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                LoggingRateItemViewModel logRateItem = (LoggingRateItemViewModel)sender;
                NMEAMessageType type; 
                // Only IsActive changes matter. Title was set from type.ToString(), so parsing it
                // back recovers the message type.
                if (e.PropertyName.Equals("IsActive") && Enum.TryParse<NMEAMessageType>(logRateItem.Title, out type))
                {
                    ToggleNMEASetting(logRateItem.IsActive, type);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Enabling picks the item's stored rate, or 1.0 when that is NaN, and writes 1.0 back to
        /// the item. For example, an item at NaN toggled on is set to 1 Hz, logging starts if the
        /// device is connected, and 1.0 is saved. Disabling saves NaN.
        /// </summary>
        void ToggleNMEASetting(bool bEnabled, NMEAMessageType eMsgType)
        {
            try
            {
                if (bEnabled)
                {
                    /* New defaults are 1 Hz; or if available pick the previous rate. */
                    double loggingRate = double.NaN;
                    foreach (var item in Items)
                    {
                        if (item.MessageType == eMsgType)
                        {
                            if (double.IsNaN(item.LoggingRate))
                                item.LoggingRate = 1.0;
                            loggingRate = item.LoggingRate;
                            break;
                        }
                    }

                    // This covers a message type with no matching item, which would otherwise send
                    // NaN to the device.
                    if (double.IsNaN(loggingRate))
                        loggingRate = 1.0;

                    m_nmeaMsgSystem.SetLoggingRate(eMsgType, loggingRate);
                    // The rate is applied even when the device is disconnected; only starting the
                    // log needs a connection.
                    if (GNSSMeasurementEngine.Device != null && GNSSMeasurementEngine.Device.IsConnected())
                    {
                        m_nmeaMsgSystem.StartLogging(eMsgType);
                    }
                    SaveSettingLoggingRate(loggingRate, eMsgType);
                }
                else
                {
                    if(m_nmeaMsgSystem.IsLogging(eMsgType))
                       m_nmeaMsgSystem.StopLogging(eMsgType);
                    SaveSettingLoggingRate(double.NaN, eMsgType);
                }

                //Update the subtitle
                foreach (var item in Items)
                {
                    // The subtitle shows the rate the device reports after the change, not the
                    // value requested.
                    if (item.Title == eMsgType.ToString())
                    {
                        item.Subtitle = NMEALoggingRateViewModel.ConvertLoggingRateToText(m_nmeaMsgSystem.GetLoggingInfo(eMsgType).LoggingRate);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Inactive items ignore taps. The dialog receives the device's supported data rates
        /// through an IGNSSDevice2 cast, and the cast failing is logged.
        /// </summary>
        void ShowNMEASettingLoggingRateSetting(LoggingRateItemViewModel item)
        {
            try
            {
                if (item.IsActive)
                {
                    m_selectedNMEAItem = item;
                    m_nmeaLoggingRateDialog = new NMEALoggingRateViewModel(((IGNSSDevice2)GNSSMeasurementEngine.Device).SupportedDataRate, item);
                    m_nmeaLoggingRateDialog.Title = m_nmeaLoggingRateDialog.Title + " " + item.Title;

                    m_nmeaLoggingRateDialog.LoggingRate = item.LoggingRate;

                    // A new dialog is built and subscribed on every tap, and m_selectedNMEAItem
                    // tells the close handler which row to update.
                    m_nmeaLoggingRateDialog.OnClosed += LoggingRateDialogOnClosed;
                    MvxExtensions.ShowDialogViewModel(null, m_nmeaLoggingRateDialog);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void LoggingRateDialogOnClosed(DialogViewResult result)
        {
            try
            {
                NMEAMessageType type;
                // Only an OK result is applied; any other result leaves the item, the device and
                // the settings unchanged.
                if (result == DialogViewResult.OK)
                {
                    if(Enum.TryParse<NMEAMessageType>(m_selectedNMEAItem.Title, out type))
                    {
                        SaveSettingLoggingRate(m_nmeaLoggingRateDialog.LoggingRate, type);
                        m_selectedNMEAItem.LoggingRate = m_nmeaLoggingRateDialog.LoggingRate;
                        m_selectedNMEAItem.Subtitle = NMEALoggingRateViewModel.ConvertLoggingRateToText(m_nmeaLoggingRateDialog.LoggingRate);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Reflection finds the settings property by name: a message type named ABC is stored in
        /// the NMEA settings property ABCInterval. The device rate is set first, then the property
        /// is written and all settings are saved.
        /// </summary>
        void SaveSettingLoggingRate(double rate, NMEAMessageType nmeaMessageType)
        {
            PropertyInfo piRelativeEasting = GNSSMeasurementEngine.Settings.NMEA.GetType().GetProperty(nmeaMessageType.ToString() + "Interval");
            ((INMEAMessagingSystem)GNSSMeasurementEngine.Device).SetLoggingRate(nmeaMessageType, rate);
            piRelativeEasting.SetValue(GNSSMeasurementEngine.Settings.NMEA, rate);
            GNSSMeasurementEngine.Settings.Save();
        }

        /// <summary>
        /// One row per message type. LoggingRate holds the last chosen rate, and NaN means none.
        /// </summary>
        public class LoggingRateItemViewModel : ActivatableSettingsItemViewModel
        {
            public double LoggingRate { get; set; }

            public NMEAMessageType MessageType { get; set; }
        }

		#endregion

        #region ActivityLifecycle

        /// <summary>
        /// Called by NMEASettingsView on every resume.
        /// </summary>
        public void OnResume()
        {
        }

		#endregion


        #region Overrides / Finalizers

        public override void Start()
        {
            base.Start();
        }
        #endregion

    }
}
