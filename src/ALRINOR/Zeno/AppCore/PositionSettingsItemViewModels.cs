/*
 * Two settings entries for positions: one opens the averaging dialog, the other switches the
 * accuracy limits and opens their dialog. Both call Save on the system settings only after an OK
 * result. The limits entry keeps its switch in step with the stored LimitSettings.IsActive: it
 * reads it when built, writes it on toggle and reads it again after the dialog.
 */
using System;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.Framework;
using AppStrings = ALRINOR.Zeno.ZenoMobile.Strings;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// Settings entry that opens the averaging dialog; the period it sets is saved to the system settings.
    /// </summary>
    public class AveragingSettingsItemViewModel : SettingsItemViewModel
    {
        /// <summary>
        /// Declared with new to hide the inherited log field, so errors are logged under this
        /// class's name.
        /// </summary>
        private static readonly new ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public AveragingSettingsItemViewModel()
        {
            Title = AppStrings.SetPositionAveragingTitle;
            Subtitle = AppStrings.SetPositionAveragingDescription;
        }

        protected override void Selected()
        {
            try
            {
                var dialog = new AveragingDialogViewModel() { Title = AppStrings.SetPositionAveragingTitle };
                dialog.OnClosed += result =>
                {
                    // Cancel skips the Save call; only OK persists the settings.
                    if (result == DialogViewResult.OK)
                        ZenoApp.GetInstance().SystemSettings.Save();
                };
                MvxExtensions.ShowDialogViewModel(null, dialog);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }

    /// <summary>
    /// Settings entry that switches the accuracy limits on or off and opens the limits dialog; both are saved to the system settings.
    /// </summary>
    public class LimitsSettingsItemViewModel : ActivatableSettingsItemViewModel
    {
        private static readonly new ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public LimitsSettingsItemViewModel()
        {
            Title = AppStrings.SetLimitsTitle;
            Subtitle = AppStrings.SetLimitsDescription;
            try
            {
                // Sets the backing field rather than IsActive, so building the entry neither
                // writes the limits nor saves; on failure the error is logged and the field keeps
                // its value.
                m_bIsActive = Limits.IsActive;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Each access looks up the settings object currently held by ZenoApp.
        /// </summary>
        private static PositionSettings.LimitSettings Limits
        {
            get { return ((PositionSettings)ZenoApp.GetInstance().SystemSettings.Get(PositionSettings.Name)).Limits; }
        }

        public override bool IsActive
        {
            get { return base.IsActive; }
            set
            {
                // Updates the shown switch, copies the value into the stored limits, then saves,
                // so every toggle is saved at once.
                base.IsActive = value;
                Limits.IsActive = value;
                ZenoApp.GetInstance().SystemSettings.Save();
            }
        }

        protected override void Selected()
        {
            try
            {
                var dialog = new LimitsDialogViewModel() { Title = AppStrings.SetLimitsTitle };
                // Runs on any result; it assigns base.IsActive rather than IsActive, so syncing
                // the switch does not write the limits back and save again.
                dialog.OnClosed += result =>
                {
                    if (result == DialogViewResult.OK)
                        ZenoApp.GetInstance().SystemSettings.Save();
                    // the dialog switches the limits off when none is set
                    base.IsActive = Limits.IsActive;
                };
                MvxExtensions.ShowDialogViewModel(null, dialog);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
