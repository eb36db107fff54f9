/*
 * Shows a progress dialog the user cannot dismiss; Back, outside touches and cancellation are
 * blocked, so only the view model closes it. OnCreateDialog cancels the dialog when the view model
 * raises OnClose. OnResume dismisses the fragment if the view model is already closed, so a close
 * that happened before the fragment resumed still removes it. DialogOnKeyListener adapts a Keycode
 * predicate to Android's dialog key listener.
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
  internal class ProgressIndicatorDialogView : MvxDialogFragment<ProgressIndicatorDialogViewModel>
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);

      try
      {
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.progress_indicator_dialog, null);

        dialog.SetView(rootView);
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
      var dlg = dialog.Create();

      // Applied after the try, so the locks hold even when inflation failed.
      dlg.SetCancelable(false);
      dlg.SetCanceledOnTouchOutside(false);

      // True for Back consumes the key so it cannot close the dialog.
      var keyListener = new DialogOnKeyListener(keycode =>
      {
        return keycode == Keycode.Back;
      });
      dlg.SetOnKeyListener(keyListener);

      if (this.ViewModel != null)
      {
        this.ViewModel.OnClose += (sender, args) =>
        {
          dlg.Cancel();
        };
      }

      return dlg;
    }

    public override void OnResume()
    {
      base.OnResume();
      // Checked on every resume, not only the first, and skipped when there is no view model.
      if (this.ViewModel != null && this.ViewModel.IsClosed)
      {
        this.Dismiss();
      }
    }
  }
  class DialogOnKeyListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
  {
    private Func<Keycode, bool> m_action;
    public DialogOnKeyListener(Func<Keycode, bool> action)
    {
      m_action = action;
    }

    /// <summary>
    /// The predicate's result goes straight back to Android: true consumes the key, and false lets
    /// the dialog handle it normally.
    /// </summary>
    public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
    {
      return m_action(keyCode);
    }
  }
}
