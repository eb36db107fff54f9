/*
 * Shows a titled selection dialog bound to its view model and removes the fragment when the view
 * model raises OnClosed. The view model must implement IDialogEvents for the close hookup and
 * IDialogViewModel for the title. Set-up errors are logged, and the builder still yields a dialog.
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
  class SelectionListDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private void Dialog_OnClosed(DialogViewResult eResult)
    {
      try
      {
        // Allows dismissal after the activity has saved its state, where a plain Dismiss would
        // throw; any other failure is logged.
        this.DismissAllowingStateLoss();
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
    }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        // Must precede the subscription and inflation, since BindingInflate reads the binding
        // context.
        this.EnsureBindingContextSet(savedState);

        ((IDialogEvents)ViewModel).OnClosed += Dialog_OnClosed;

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.selection_dialog_view, null);

        // The title is read once here, so later changes to it on the view model do not update the
        // dialog.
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
