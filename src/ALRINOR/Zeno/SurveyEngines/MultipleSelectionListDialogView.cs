/*
 * Presents a list in a dialog for single or multiple selection. The bound layout is chosen from
 * the view model's Mode. The dialog has no dimmed background, closes on an outside touch and wraps
 * its content. The view model's closed event dismisses the fragment, and that dismissal tolerates
 * state already being saved.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;
using Log4NetAdapter = log4net.LogManager;
using MvvmCross.Platform;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using System.Reflection;

namespace ALRINOR.Zeno.SurveyEngines
{
  internal class MultipleSelectionListDialogView : MvxDialogFragment
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    private void Dialog_OnClosed ( DialogViewResult eResult )
    {
      try
      {
        // Permits dismissal even after the activity has saved its state, where a plain Dismiss
        // would throw.
        DismissAllowingStateLoss();
      }
      catch(Exception exc)
      {
        log.Error(null, exc);
      }
    }

    public override Dialog OnCreateDialog ( Bundle savedState )
    {
      Dialog dialog = new Dialog(Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity);

      try
      {
        // Cast before the binding context is ensured, so the fragment's ViewModel must already be
        // set; a different type throws InvalidCastException, which is logged, and a bare dialog is
        // returned.
        var vm = (MultipleSelectionListDialogViewModel)ViewModel;

        EnsureBindingContextSet ( savedState );

        vm.OnClosed += Dialog_OnClosed;

        Android.Views.View layout = null;
        // Any mode other than MultiSelection falls back to the single-selection layout.
        if ( vm.Mode == MultipleSelectionListDialogViewModel.SelectionMode.MultiSelection )
        {
          layout = ( BindingContext as MvxAndroidBindingContext ).BindingInflate(Resource.Layout.multiple_selection_dialog_view, null);
        }
        else
        {
          layout = ( BindingContext as MvxAndroidBindingContext ).BindingInflate(Resource.Layout.single_selection_dialog_view, null);
        }

        dialog.SetTitle(( (IDialogViewModel)ViewModel ).Title);
        dialog.SetContentView(layout);
        // Clearing DimBehind leaves the screen behind the dialog undimmed.
        dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);

        dialog.SetCanceledOnTouchOutside(true);

        // Sizes the window to its content; this is set after SetContentView, so the layout is
        // already attached.
        dialog.Window.SetLayout(WindowManagerLayoutParams.WrapContent, 
          WindowManagerLayoutParams.WrapContent);
      }
      catch(Exception exc)
      {
        log.Error ( exc );
      }

      return dialog;
    }
  }
}
