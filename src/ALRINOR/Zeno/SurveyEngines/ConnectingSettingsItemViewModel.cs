/*
 * Keeps a settings entry's Subtitle in step with the connection state of the current GNSS survey
 * device. The constructor reads the device, sets the subtitle and subscribes to the device's
 * connect events and to the survey engine's device-changed event; a device change moves the
 * subscriptions to the new device. Every subscription goes through WeakHandlers, so the event
 * sources hold only a weak path back to this view model, and the finalizer removes the
 * subscriptions once it is collected. The connect events set or clear m_bIsConnecting before the
 * subtitle is recomputed.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using static ALRINOR.Zeno.SurveyEngineEvents;
using System;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
    public abstract class ConnectingSettingsItemViewModel : SettingsItemViewModel
    {
        public    static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// True between an OnConnect event and the next OnConnected or OnDisconnected;
        /// UpdateConnectionStatus gives it priority over the device's own state.
        /// </summary>
        protected bool m_bIsConnecting = false;
        private ISurveyDeviceEvents m_surveyDeviceEvents;
        private readonly WeakHandlers m_handlers;

        public ConnectingSettingsItemViewModel() : base()
        {
            m_handlers = new WeakHandlers(this);
            try
            {
                m_surveyDeviceEvents = (ISurveyDeviceEvents)GNSSMeasurementEngine.Device;
                if (m_surveyDeviceEvents != null)
                {
                    // The subtitle is computed before attaching, so it reflects the state at
                    // construction even if no connect event follows.
                    UpdateConnectionStatus();
                    AttachSurveyDeviceEvents(m_surveyDeviceEvents);
                }
                GNSSSurveyEngine.GetInstance().OnSurveyDeviceChanged += m_handlers.SurveyDeviceChanged;
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        /// <summary>
        /// Runs on the finalizer thread and swallows every exception, because an exception escaping
        /// a finalizer ends the process.
        /// </summary>
        ~ConnectingSettingsItemViewModel()
        {
            try
            {
                DetachSurveyDeviceEvents();
                GNSSSurveyEngine.GetInstance().OnSurveyDeviceChanged -= m_handlers.SurveyDeviceChanged;
            }
            catch
            {
            }
        }
        public static Type ParentActivity
        {
            get;
            set;
        }

        protected virtual void UpdateConnectionStatus()
        {
            try
            {
                // Default text that each branch below replaces, so it stays only if reading the
                // device throws. Example: not connecting and a connected device named Rover gives
                // "Rover (" plus Strings.Connected plus ")".
                Subtitle = Strings.SetAntennaSubtitle;
                IGNSSDevice device = GNSSMeasurementEngine.Device;
                if (m_bIsConnecting)
                {
                    Subtitle = string.Format("{0}...", Strings.Connecting);
                }
                else if (device.IsConnected())
                {
                    Subtitle = string.Format("{0} ({1})", device.Name, Strings.Connected);
                }
                else
                {
                    Subtitle = Strings.NotConnected;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        private void OnDeviceConnected()
        {
            m_bIsConnecting = false;
            UpdateConnectionStatus();
        }
        private void OnDeviceDisconnected()
        {
            m_bIsConnecting = false;
            UpdateConnectionStatus();
        }
        private void OnDeviceConnecting()
        {
            m_bIsConnecting = true;
            UpdateConnectionStatus();
        }
        private void OnSurveyDeviceChanged(ISurveyDevice NewDevice)
        {
            AttachSurveyDeviceEvents(NewDevice as ISurveyDeviceEvents);
        }
        private void AttachSurveyDeviceEvents(ISurveyDeviceEvents surveyDeviceEvents)
        {
            // Detaching first removes the previous device's handlers, so no device stays
            // subscribed twice or after being replaced; a null argument therefore leaves nothing
            // attached and m_surveyDeviceEvents null.
            DetachSurveyDeviceEvents();
            if (surveyDeviceEvents != null)
            {
                surveyDeviceEvents.OnConnect += m_handlers.Connecting;
                surveyDeviceEvents.OnConnected += m_handlers.Connected;
                surveyDeviceEvents.OnDisconnected += m_handlers.Disconnected;
                m_surveyDeviceEvents = surveyDeviceEvents;
            }
        }
        private void DetachSurveyDeviceEvents()
        {
            if (m_surveyDeviceEvents != null)
            {
                m_surveyDeviceEvents.OnConnect -= m_handlers.Connecting;
                m_surveyDeviceEvents.OnConnected -= m_handlers.Connected;
                m_surveyDeviceEvents.OnDisconnected -= m_handlers.Disconnected;
            }
            m_surveyDeviceEvents = null;
        }
        private sealed class WeakHandlers
        {
            /// <summary>
            /// Only a weak reference: the events keep this object alive but not the view model, so
            /// each handler does nothing once the owner has been collected.
            /// </summary>
            private readonly WeakReference<ConnectingSettingsItemViewModel> m_owner;
            public WeakHandlers(ConnectingSettingsItemViewModel owner)
            {
                m_owner = new WeakReference<ConnectingSettingsItemViewModel>(owner);
            }
            public void Connecting()
            {
                ConnectingSettingsItemViewModel owner;
                if (m_owner.TryGetTarget(out owner)) owner.OnDeviceConnecting();
            }
            public void Connected()
            {
                ConnectingSettingsItemViewModel owner;
                if (m_owner.TryGetTarget(out owner)) owner.OnDeviceConnected();
            }
            public void Disconnected()
            {
                ConnectingSettingsItemViewModel owner;
                if (m_owner.TryGetTarget(out owner)) owner.OnDeviceDisconnected();
            }
            public void SurveyDeviceChanged(ISurveyDevice NewDevice)
            {
                ConnectingSettingsItemViewModel owner;
                if (m_owner.TryGetTarget(out owner)) owner.OnSurveyDeviceChanged(NewDevice);
            }
        }
    }
}
