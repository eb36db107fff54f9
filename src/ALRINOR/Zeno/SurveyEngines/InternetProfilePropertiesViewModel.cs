/*
 * Shows the settings of the current internet RTK profile. It extends the inherited settings list
 * with a data-server entry at the top and an auto-connect entry at the end. Choosing the server
 * entry, by its list item or its properties button, opens the NTRIP server list. That list
 * publishes an UpdateUIData notification when a server is picked, and this view model, subscribed
 * through the messenger, copies the new server name into the server entry's description. The
 * subscription token is kept so the finalizer can unsubscribe.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class InternetProfilePropertiesViewModel : InternetRTKPropertiesViewModel
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties

        public string Title { get; private set; }

        #endregion

        #region Members

        private string m_strTitle = Strings.RTKCorrectionDetails;
        private SelectableListViewItem m_setRTKServer;
        private readonly MvxSubscriptionToken m_mvxSubToken;
        private MvxCommand<SelectableListViewItem> m_showSettingsCmd;
        private ICommand m_cmdShowNtripProperties;
        #endregion

        #region Constructor
        public InternetProfilePropertiesViewModel()
        {
            try
            {
                Title = Strings.ProfileProperties;
                IMvxMessenger oMessenger = Mvx.Resolve<IMvxMessenger>();
                m_mvxSubToken = oMessenger.Subscribe<MvxNotificationMessage>(OnNotificationMessage);

                // The source connection is treated as an InternetConnection. Any other type makes
                // the cast yield null, so the Server access below throws; the exception is logged
                // and Items is never assigned.
                IRealtimeProfile profile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                InternetConnection oInternetConnection = profile.Device.SourceConnection as InternetConnection;
                Profile = profile;

                m_cmdShowNtripProperties = new MvxCommand(ShowNTRIPProperties);

                m_setRTKServer = new SelectableListViewItem
                {
                    Name = Strings.RTKDataServer,
                    Image = "Menu_Points_Light",
                    Description = oInternetConnection.Server.Name,
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ShowProperties = m_cmdShowNtripProperties
                };

                RTKAutoConnectItem oRTKAutoConnectItem = new RTKAutoConnectItem
                {
                    Name = Strings.SBASAutoConnect,
                    Description = oInternetConnection.Server.Name,
                    AutoConnect = profile.Auto
                };

                // The server entry goes to index 0 so it appears ahead of the inherited items, and
                // the auto-connect entry goes last. Items is set only after both are in place.
                m_lstSettingsItems.Insert(0, m_setRTKServer);
                m_lstSettingsItems.Add(oRTKAutoConnectItem);

                Items = m_lstSettingsItems;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Removes the messenger subscription when the object is finalized; any failure here is
        /// swallowed.
        /// </summary>
        ~InternetProfilePropertiesViewModel()
        {
            try
            {
                if (m_mvxSubToken != null)
                {
                    IMvxMessenger oMessenger = Mvx.Resolve<IMvxMessenger>();
                    oMessenger.Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
                }
            }
            catch { /*NOP*/}
        }

        #endregion

        #region Protected Methods

        protected override void ShowSettingsView(SelectableListViewItem settingsItem)
        {
            try
            {
                // Items are matched by display name, so any item named like the server entry opens
                // the NTRIP list instead of the base settings view.
                if (settingsItem.Name == m_setRTKServer.Name)
                    ShowNTRIPProperties();
                else
                    base.ShowSettingsView(settingsItem);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        #endregion

        #region Private Methods

        private void ShowNTRIPProperties()
        {
            try
            {
                ShowViewModel<NTRIPPropertiesViewModel>();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void OnNotificationMessage(MvxNotificationMessage message)
        {
            try
            {
                // Only UpdateUIData messages are handled, and their parameter is expected to be
                // the newly chosen RealtimeDataServer. Any other parameter makes dataServer null;
                // the exception that follows is logged.
                if (message.Id == MvxNotificationMessage.MessageId.UpdateUIData)
                {
                    RealtimeDataServer dataServer = message.Parameters as RealtimeDataServer;
                    // Only the server entry is refreshed; the auto-connect entry keeps the name it
                    // was given at construction.
                    m_setRTKServer.Description = dataServer.Name;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        #endregion
    }
}
