/*
 * Dialog fragment over a typed FeatureMultiSelectionViewModel. It inflates the multi-selection
 * layout with bindings and dismisses itself when the view model raises OnClosed. It also fixes the
 * dialog height on each resume and disposes the view model when destroyed.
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
    class FeatureMultiSelectionView : MvxDialogFragment<FeatureMultiSelectionViewModel>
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
            var myDialogBuilder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            try
            {
                // The binding context is set first so the inflated layout binds to ViewModel.
                this.EnsureBindingContextSet(savedState);

                ViewModel.OnClosed += Dialog_OnClosed;

                var messageDlgView = this.BindingInflate(Resource.Layout.FeatureMultiSelectionView, null);

                myDialogBuilder.SetView(messageDlgView);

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

            // Keeps the current width and sets the height to 400 density-independent pixels in
            // pixels, e.g. 800 px on a screen with density 2.0.
            this.Dialog.Window.SetLayout(this.Dialog.Window.Attributes.Width, (int)(400 * Android.Content.Res.Resources.System.DisplayMetrics.Density));
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Disposed after base.OnDestroy, so the view model outlives the fragment's own
            // teardown.
            ViewModel.Dispose();
        }
    }
}
