/*
 * Shows a titled confirmation dialog. It sets up the MvvmCross binding context and subscribes to
 * the view model's close event to dismiss the fragment. The confirmation layout is inflated, and a
 * separately inflated OK/Cancel button layout is placed into its button holder; both bind to the
 * same view model. Set-up errors are logged, and the builder's dialog is still returned.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace ALRINOR.Zeno.AppCore
{
  public class ConfirmationDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Runs when the view model raises OnClosed; dismissing the fragment also removes its dialog.
    /// </summary>
    private void Dialog_OnClosed(DialogViewResult eResult)
    {
      this.Dismiss();
    }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        // Must run before the subscription and inflation; ViewModel has to implement IDialogEvents
        // and IDialogViewModel, or the casts throw and the catch logs.
        this.EnsureBindingContextSet(savedState);

        ((IDialogEvents)ViewModel).OnClosed += Dialog_OnClosed;

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.confirmation_dialog, null);
        RelativeLayout dialogButtonHolder = rootView.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);
        // Inflated through the same binding context, so the buttons bind to this dialog's view
        // model.
        View dialogButtons = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.ok_cancel_button, null);
        dialogButtonHolder.AddView(dialogButtons);
        dialog.SetTitle(((IDialogViewModel)this.ViewModel).Title);
        dialog.SetView(rootView);

      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      return dialog.Create();
    }
  }
}
