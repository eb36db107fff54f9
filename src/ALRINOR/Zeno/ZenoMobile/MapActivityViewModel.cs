/*
 * Keeps a one-line status text for the map screen, set from the title of each notification that
 * the shared notification manager adds or updates. Setting up from the bundle registers that
 * manager as the container singleton. It also moves the event subscription to the newest instance,
 * so only one map view model reacts to notifications at a time.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using log4net;
using ALRINOR.Zeno.SurveyDevices;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class MapActivityViewModel : MvxViewModel
    {
        string m_quickInfo;
        // The map view model currently subscribed to the shared notification manager.
        private static MapActivityViewModel s_subscribedViewModel;
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);
                INotificationManager notifyMgr = ALRINOR.Zeno.Framework.NotificationManager.GetInstance();

                Mvx.RegisterSingleton(typeof(INotificationManager), notifyMgr);
                // Detaches the previous instance first. Without this, each new map view model
                // would add another handler and older screens would keep receiving notifications.
                if (s_subscribedViewModel != null)
                {
                    notifyMgr.OnNotificationAdded -= s_subscribedViewModel.OnNotification;
                    notifyMgr.OnNotificationUpdated -= s_subscribedViewModel.OnNotification;
                }
                notifyMgr.OnNotificationAdded += OnNotification;
                notifyMgr.OnNotificationUpdated += OnNotification;
                s_subscribedViewModel = this;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnNotification(INotification notification)
        {
            QuickInfo = notification.Title;
        }

        public string QuickInfo
        {
            get
            {
                return m_quickInfo;
            }
            set
            {
                m_quickInfo = value;
                // Raises the change event so bound views refresh whenever a notification updates
                // the text.
                RaisePropertyChanged(() => QuickInfo);
            }
        }
    }
}
