/*
 * Fragment for radio RTK correction settings, using the same layout as the internet details
 * fragment. The view model's validation errors appear as short toasts while the view exists.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using System;
    using System.Reflection;
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;
    using log4net;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Droid.FullFragging.Fragments;

    #endregion

    internal class RadioRTKDetailsView : MvxFragment
    {
        #region Variables

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors

        public RadioRTKDetailsView()
        {
        }

        #endregion
        #region Private Events

        /// <summary>
        /// The application context lets the toast appear even when the fragment is no longer
        /// attached to an activity.
        /// </summary>
        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        #endregion

        #region Public Overrides

        /// <summary>
        /// The handler is attached here and removed in OnDestroyView, so each view lifetime holds
        /// one subscription. A failed cast or inflation is logged and null is returned.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                return this.BindingInflate(Resource.Layout.rtk_correction_settings_view, null);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
            return null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion
    }
}
