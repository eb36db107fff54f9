/*
 * Dialog fragment that inflates the message dialog layout, adds the import buttons layout into its
 * inner RelativeLayout, and dismisses itself when the view model raises OnClosed. Unlike the
 * multi-selection dialog, it reaches its untyped view model through IDialogEvents, sets no title
 * and does not dispose the view model. On each resume the dialog height is fixed to 400 dp.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    class FeatureSingleSelectionView : MvxDialogFragment
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private void Dialog_OnClosed(Framework.DialogViewResult eResult)
        {
            try
            {
                this.DismissAllowingStateLoss();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // Built outside the try, so a dialog is returned even when setup throws partway.
            var myDialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                this.EnsureBindingContextSet(savedState);

                (ViewModel as Framework.IDialogEvents).OnClosed += Dialog_OnClosed;

                //INFO: find our main view/layout...
                #region main layout
                var dialogView = this.BindingInflate(Resource.Layout.MessageDlgView, null);
                // mainInnerLayout is the container the button layout is appended to below.
                var mainButtonsLayout = dialogView.FindViewById<RelativeLayout>(Resource.Id.mainInnerLayout);

                //INFO: set binding stuff to our generic buttons....
                var saveButtonsView = this.BindingInflate(Resource.Layout.ImportButtonView, null);

                mainButtonsLayout.AddView(saveButtonsView);
                #endregion

                myDialogBuilder.SetView(dialogView);

            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }

            return myDialogBuilder.Create();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The height is 400 dp in pixels, e.g. 1200 px at density 3.0; the width stays as the
            // window attributes give it.
            this.Dialog.Window.SetLayout(this.Dialog.Window.Attributes.Width, (int)(400 * Android.Content.Res.Resources.System.DisplayMetrics.Density));
        }
    }
}
