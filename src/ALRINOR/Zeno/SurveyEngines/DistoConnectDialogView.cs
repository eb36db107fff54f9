/*
 * Builds the disto connect dialog from the disto_connect_dialog layout, with no title or buttons
 * of its own. The dialog cannot be cancelled by touching outside it. It closes only when the bound
 * DistoConnectDialogViewModel raises OnClose, which cancels it. Failures while building are
 * logged, and the dialog is still returned.
 */
using Android.App;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    class DistoConnectDialogView : MvxDialogFragment
    {
        private static readonly ILog log = LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Kept so the dialog can subscribe to the view model's OnClose once the dialog exists.
        /// </summary>
        private DistoConnectDialogViewModel m_distoConnectDialogViewModel;

        public override Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            var dialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // as gives null when the view model is of another type; the dialog is still built,
                // but the close hookup below is skipped.
                m_distoConnectDialogViewModel = ViewModel as DistoConnectDialogViewModel;
             
                EnsureBindingContextSet(savedInstanceState);

                var view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.disto_connect_dialog, null);
                dialogBuilder.SetView(view);
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }

            // Created outside the try block, so a failed inflate still returns a dialog without
            // content.
            var dialog = dialogBuilder.Create();

            //self dismiss, can not by click outside
            dialog.SetCanceledOnTouchOutside(false);

            if (m_distoConnectDialogViewModel != null)
            {
                // The handler captures this dialog instance, so OnClose cancels the dialog built
                // by this call.
                m_distoConnectDialogViewModel.OnClose += (object sender, System.EventArgs args) =>
                {
                    dialog.Cancel();
                };
            }

            return dialog;
        }
    }
}
