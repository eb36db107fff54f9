/*
 * Dialog for radio base station settings. It is built as an AlertDialog whose content and
 * OK/Cancel panel bind to the view model. The view model's OnClosed dismisses the dialog, and
 * OnError shows a short toast until the view is destroyed.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies
    using System;
    using System.Reflection;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;
    using log4net;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Droid.FullFragging.Fragments;
    using MvvmCross.Platform;
    using MvvmCross.Platform.Droid.Platform;
    #endregion
    internal class RadioBaseStationView : MvxDialogFragment
    {
        #region Variables

        private readonly Context m_context;
        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        #region Constructors

        public RadioBaseStationView()
        {
        }

        #endregion
        #region Private Events

        private void RadioBaseStationView_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        private void Dialog_OnClosed(DialogViewResult eResult)
        {
            Dismiss();
        }

        #endregion
        #region Public Overrides

        /// <summary>
        /// Android calls this before any view exists, so the binding context is set up here before
        /// binding inflation. The builder uses the top activity resolved through MvvmCross.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder( Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity );
            try
            {
                this.EnsureBindingContextSet(savedState);
                ((IDialogEvents)ViewModel).OnClosed += new DialogEvents.OnClosedEventHandler(Dialog_OnClosed);
                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(RadioBaseStationView_OnError);
                var view = this.BindingInflate(Resource.Layout.radio_basestation, null);

                // The button panel goes into the holder inside the base station layout, so the
                // buttons sit in the dialog content rather than among AlertDialog's own buttons.
                var rlDialog = view.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
                View vButtonPanel = this.BindingInflate(Resource.Layout.ok_cancel_button, null);
                rlDialog.AddView(vButtonPanel);
                builder.SetTitle(((IDialogViewModel)ViewModel).Title);
                builder.SetView(view);

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // After a logged failure a dialog is still returned, possibly without title or
            // content.
            return builder.Create();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(RadioBaseStationView_OnError);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion
    }
}
