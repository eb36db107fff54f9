/*
 * Lists the NTRIP data servers for the current RTK profile and keeps the profile's internet
 * connection pointed at the chosen one. Each selection is written to the connection and announced
 * in an UpdateUIData message that carries the server. The profile properties view uses that
 * message to refresh its server entry.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class NTRIPPropertiesViewModel : NTRIPServersViewModel
    {
        IMvxMessenger m_messenger;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Members
        IRealtimeProfile m_rtProfile;
        MvxCommand m_cmdShowProperties;
        #endregion

        #region Constructor
        public NTRIPPropertiesViewModel()
        {
            try
            {
                Title = Strings.RTKDataServer;
                m_messenger = Mvx.Resolve<IMvxMessenger>();
                m_rtProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                // The current profile is passed to the base class as its parameter before Items is
                // read.
                Parameters = new object[] { m_rtProfile };

                RealtimeDataServer dataServer = ((InternetConnection)m_rtProfile.Device.SourceConnection).Server;
                // Preselects the first item whose server ID matches the server already on the
                // connection; this also publishes the notification again. With no match, nothing
                // is selected.
                foreach (NTRIPServerItem itemDataServer in Items)
                {
                    if (((RealtimeDataServer)itemDataServer.Value).ID == dataServer.ID)
                    {
                        SelectDataServer(itemDataServer);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        #endregion

        #region Protected Methods
        protected override void EditDataServer()
        {
            try
            {
                // Editing opens the properties view for a single server.
                ShowViewModel<NTRIPServerPropertiesViewModel>();
            }
            catch(Exception ex)
            {
                log.Error(null, ex);
            }
        }

        protected override void SelectDataServer(NTRIPServerItem itemDataServer)
        {
            try
            {

                base.SelectDataServer(itemDataServer);
                ((InternetConnection)m_rtProfile.Device.SourceConnection).Server = SelectedDataServer;

                MvxNotificationMessage msg =
                    new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.UpdateUIData);
                msg.Parameters = SelectedDataServer;
                m_messenger.Publish(msg);
            }
            catch(Exception ex)
            {
                log.Error(null, ex);
            }
        }
        #endregion
    }
}
