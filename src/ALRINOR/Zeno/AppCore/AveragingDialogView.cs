/*
 * Builds the Android dialog for an averaging view model. The builder is owned by the current top
 * activity. Validation errors from the view model are shown as short toasts. The averaging layout
 * is inflated through the MvvmCross binding context so its controls bind to the view model. When
 * the view model raises its close event, the created dialog is cancelled. Set-up failures are
 * logged, and a dialog is still created from the builder.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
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
using static ALRINOR.Zeno.AppCore.AveragingDialogViewModel;

namespace ALRINOR.Zeno.AppCore
{
  class AveragingDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private AveragingDialogViewModel m_vmAveraging;
    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        // If ViewModel is not an AveragingDialogViewModel, this is null, the subscription below
        // throws, and the catch logs it; the close hookup further down is then skipped.
        m_vmAveraging = this.ViewModel as AveragingDialogViewModel;

        m_vmAveraging.OnValidationError += new OnValidationErrorEvent((strMsg) =>
              {
                Toast.MakeText(Android.App.Application.Context, strMsg, ToastLength.Short).Show();
              });

        // The binding context must exist before BindingInflate, which reads BindingContext on the
        // next step.
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.averaging_dialog, null);
        Rect displayRectangle = new Rect();
        var window = this.Activity.Window;
        window.DecorView.GetWindowVisibleDisplayFrame(displayRectangle);

        dialog.SetView(rootView);

      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      var dlg = dialog.Create();

      // Checked here because the close hookup sits outside the try, and the field stays null when
      // the cast failed.
      if (m_vmAveraging != null)
      {
        m_vmAveraging.OnClosed += (DialogViewResult result) =>
        {
          dlg.Cancel();
        };
      }

      return dlg;
    }

  }
}
