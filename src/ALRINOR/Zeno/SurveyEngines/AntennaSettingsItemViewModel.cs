/*
 * Handles selection of the antenna settings entry, whose subtitle comes from the connection
 * tracking in its base class. When location services are enabled it navigates to
 * AntennaSearchViewModel; otherwise it shows a confirmation dialog whose OK result opens the
 * system location source settings screen. Any exception along the way is logged and swallowed.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class AntennaSettingsItemViewModel : ConnectingSettingsItemViewModel
    {
        public AntennaSettingsItemViewModel() : base()
        {
            Title = Strings.SetAntennaTitle;
        }
        protected override void Selected()
        {
                // The current top activity is resolved once here and captured by the dialog
                // callback, which later uses it to start the settings activity.
                Activity context = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                try
                {
                LocationManager lm = (LocationManager)context.GetSystemService(Context.LocationService);
                if (SystemInfo.IsLocationEnabled())
                {
                    this.ShowViewModel<AntennaSearchViewModel>();
                }
                else
                {
                    ConfirmationDialogViewModel confirmBox = new ConfirmationDialogViewModel();
                    confirmBox.Title = Strings.GNSS;
                    confirmBox.Message = Strings.SwitchOnLocAccess;
                    confirmBox.OnClosed += (DialogViewResult result) =>
                    {
                        if (result == DialogViewResult.OK)
                        {
                            Intent locationSettingsIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                            context.StartActivity(locationSettingsIntent);
                        }
                    };
                    this.ShowDialogViewModel(confirmBox);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
    }
}
