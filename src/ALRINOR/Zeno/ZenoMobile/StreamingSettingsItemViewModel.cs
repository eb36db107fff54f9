/*
 * Backs the streaming settings row: an on/off switch plus a subtitle that says which streaming
 * intervals the position settings define. Toggling writes the flag into the shared system
 * settings, saves them and publishes a change notification through the messenger; turning it on
 * with no interval defined opens the streaming dialog. Closing the dialog saves on OK and always
 * recomputes the subtitle and the interval flag.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class StreamingSettingsItemViewModel : ActivatableSettingsItemViewModel
    {
        //_log4net Logger
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public StreamingSettingsItemViewModel(IMvxMessenger messenger)
        {
            Title = Strings.SetStreamingTitle;

            // Assigned before SetSubtitle runs, because SetSubtitle publishes through the
            // messenger.
            m_Messenger = messenger;

            m_Settings = ZenoApp.GetInstance()?.SystemSettings;
            m_StreamSettings = (ZenoApp.GetInstance()?.SystemSettings?.Get(PositionSettings.Name)
                as PositionSettings)?.Streaming;

            SetSubtitle();
        }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
                // Written into the shared streaming settings and saved at once, so the switch
                // persists without going through the dialog.
                m_StreamSettings.IsActive = value;
                m_Settings.Save();

                m_Messenger.Publish(new ChangeNotification<ISystemSettings>(this, "Streaming", m_Settings));

                //If a Streaming interval is not defined, show settings to allow the user to update them.
                if (value && !m_bHasInterval) Selected();
            }
        }

        private void SetSubtitle()
        {
            var units = ((ZenoApp.GetInstance().SystemSettings as IPropertySet)?.Get(UnitSettings.Name)
                as UnitSettings);
            var region = (ZenoApp.GetInstance().SystemSettings as IPropertySet)?.Get(PositionSettings.Name)
                as PositionSettings;
            var stream = region?.Streaming;

            var distanceUnit = units?.UnitOfLength?.Abbreviation;
            if (stream != null)
            {
                Subtitle = Strings.StreamingNoInterval;

                double time = stream.TimeInterval;
                // Double.Equals treats NaN as equal to NaN, unlike ==, so NaN here marks an
                // undefined interval. Example: a time of 5 with a NaN distance gives
                // StreamingIntervalTime, and both NaN give StreamingNoInterval.
                if (!time.Equals(Double.NaN))
                {
                    Subtitle = Strings.StreamingIntervalTime;

                    double dist = stream.DistanceInterval;
                    if (!dist.Equals(Double.NaN)) Subtitle = Strings.StreamingIntervalBoth;
                }
                else
                {
                    double dist = stream.DistanceInterval;
                    if (!dist.Equals(Double.NaN)) Subtitle = Strings.StreamingIntervalDist;
                }

                // Sets the backing flag directly instead of through IsActive, so loading neither
                // saves nor opens the dialog, and then notifies the view.
                m_bIsActive = stream.IsActive;
                this.RaisePropertyChanged(() => this.IsActive);

            }

            // Derived from the subtitle text. When stream is null the subtitle is left as it was,
            // so the flag follows that earlier value.
            m_bHasInterval = Subtitle != Strings.StreamingNoInterval;

            //Notify changes
            m_Messenger.Publish(new ChangeNotification<ISystemSettings>(this, "Streaming", m_Settings));
        }

        protected override void Selected()
        {
            try
            {
                // Reuses a dialog that has not closed yet instead of creating a second one and
                // subscribing the close handler twice.
                if (m_dlgStream == null)
                {
                    m_dlgStream = new StreamingDialogViewModel();
                    m_dlgStream.Title = Title;
                    m_dlgStream.OnClosed += this.StreamingDialog_OnClosed;
                }

                Framework.MvxExtensions.ShowDialogViewModel(null, m_dlgStream);

            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void StreamingDialog_OnClosed(ALRINOR.Zeno.Framework.DialogViewResult result)
        {
            //OK
            if (result == DialogViewResult.OK)
            {
                m_Settings.Save();
            }
            SetSubtitle();
            // Cleared so that the next Selected builds a fresh dialog and attaches its own
            // handler.
            m_dlgStream = null;
        }

        #region Private Members
        private StreamingDialogViewModel m_dlgStream;
        private bool m_bHasInterval;

        private IMvxMessenger m_Messenger;
        private PositionSettings.StreamingSettings m_StreamSettings;
        private ISystemSettings m_Settings;
        #endregion Private Members
    }
}
