/*
 * Android wizard activity locked to portrait that titles itself for Disto setup and, on Back,
 * announces its view model to other listeners through the MvvmCross messenger.
 */
using Android.Content.PM;
using Android.OS;
using Android.App;

using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Activity(Icon = "@drawable/disto_settings", ScreenOrientation = ScreenOrientation.Portrait )]
    public class DistoControlWizardView : WizardView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set after the base call, so this title replaces any title the base creation set.
            Title = Strings.DistoSetupTitle;
        }

        /// <summary>
        /// Every Back press, after the base handling, publishes a BackPressed notification that
        /// carries this view model.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            // The messenger is resolved from the container on each press instead of being kept in
            // a field.
            IMvxMessenger _messenger = Mvx.Resolve<IMvxMessenger>();
            MvxMessage message = new MvxNotificationMessage(ViewModel, MvxNotificationMessage.MessageId.BackPressed); 
            _messenger.Publish(message);
        }
    }
}
