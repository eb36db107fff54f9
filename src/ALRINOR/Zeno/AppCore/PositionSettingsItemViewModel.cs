/*
 * Settings entry whose subtitle shows the stored position usage as UI text. Selecting it opens the
 * position usage dialog, and when that dialog closes the subtitle is read again from the system
 * settings.
 */
using System;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using AppStrings = ALRINOR.Zeno.ZenoMobile.Strings;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// Settings entry that shows how positions are used and opens the position usage dialog, which stores the choice.
    /// </summary>
    public class PositionSettingsItemViewModel : SettingsItemViewModel
    {
        private static readonly new ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public PositionSettingsItemViewModel()
        {
            Title = AppStrings.SetPositionUsageTitle;
            SetSubtitle();
        }

        private void SetSubtitle()
        {
            try
            {
                // Looks up the PositionSettings group by name; a failed lookup or cast is logged
                // and leaves the subtitle as it was.
                Subtitle = ((PositionSettings)ZenoApp.GetInstance().SystemSettings.Get(PositionSettings.Name)).PositionUsage.ToUIString();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void Selected()
        {
            try
            {
                var dialog = new PositionUsageTypeDialogViewModel();
                // Runs on OK and Cancel alike, so the subtitle matches whatever the settings hold
                // after the dialog.
                dialog.OnClosed += result => SetSubtitle();
                MvxExtensions.ShowDialogViewModel(null, dialog);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
