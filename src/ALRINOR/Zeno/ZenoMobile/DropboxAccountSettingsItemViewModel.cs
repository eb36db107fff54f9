using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Settings entry of the Dropbox account: shows the connected account name and opens the
    /// account list.
    /// </summary>
    public class DropboxAccountSettingsItemViewModel : SettingsItemViewModel
    {
        public DropboxAccountSettingsItemViewModel()
        {
            Title = Strings.SetDropBoxTitle;
            DropBoxSettings settings = ZenoApp.GetInstance().SystemSettings.Get(DropBoxSettings.Name) as DropBoxSettings;
            Subtitle = (settings != null && !string.IsNullOrEmpty(settings.Token)) ? settings.AccountName : Strings.CloudStorageNoAccountAvailable;
        }

        protected override void Selected()
        {
            ShowViewModel<AccountInfoViewModel>();
        }
    }
}
