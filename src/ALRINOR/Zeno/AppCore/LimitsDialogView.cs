/*
 * Builds the limits dialog. It resolves the top activity for the builder and inflates the limits
 * layout through the MvvmCross binding context so the layout binds to the view model. When the
 * view model is a LimitsDialogViewModel, the created dialog is cancelled once it raises OnClosed.
 * Set-up errors are logged, and the builder still produces a dialog.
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

namespace ALRINOR.Zeno.AppCore
{
  class LimitsDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private LimitsDialogViewModel m_vmQALimits;
    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        // The as-cast gives null for any other view model type, and the close hookup below is then
        // skipped instead of throwing.
        m_vmQALimits = this.ViewModel as LimitsDialogViewModel;
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.limits_dialog, null);
        Rect displayRectangle = new Rect();
        var window = this.Activity.Window;
        window.DecorView.GetWindowVisibleDisplayFrame(displayRectangle);

        dialog.SetView(rootView);

      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      // Created outside the try, so a dialog is returned even when inflation failed, though then
      // without the layout.
      var dlg = dialog.Create();

      if (m_vmQALimits != null)
      {
        m_vmQALimits.OnClosed += (DialogViewResult result) =>
        {
          dlg.Cancel();
        };
      }

      return dlg;
    }

  }
}
