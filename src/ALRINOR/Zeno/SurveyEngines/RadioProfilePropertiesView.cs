/*
 * Activity that shows the shared RTK profile properties layout for radio profiles.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using System.Reflection;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;
    using log4net;
    using MvvmCross.Droid.FullFragging.Fragments;
    #endregion
    [Activity(Label = "Profile Properties", Icon = "@drawable/settings")]
    internal class RadioProfilePropertiesView : ZenoActivity
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        #region Private Events

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion
        #region Constructors

        public RadioProfilePropertiesView()
        {
        }

        #endregion
        #region Public Overrides

        /// <summary>
        /// No title is set in code, so the Label in the Activity attribute is shown. No parent
        /// activity is given here.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.rtk_profile_properties_view);
        }

        #endregion
    }
}
