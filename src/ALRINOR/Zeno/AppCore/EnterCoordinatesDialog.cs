/*
 * Shows the coordinate entry dialog bound to EnterCoordinatesViewModel. The layout is inflated
 * through the binding context, and Back, outside touches and user cancellation are all blocked.
 * The two direction fields are kept single-line. The dialog is cancelled when the view model
 * closes, and the soft keyboard is requested for the activity's focused view. Set-up errors are
 * logged, and the returned dialog is null if the failure came before Create.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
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
  public class EnterCoordinatesDialog : MvxDialogFragment<EnterCoordinatesViewModel>
  {
    /// <summary>
    /// Kept as a field so key handlers can look up views in it after this method returns.
    /// </summary>
    private Android.Views.View m_dialogView;
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      Dialog dlg = null;

      try
      {
        this.EnsureBindingContextSet(savedInstanceState);

        m_dialogView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.enter_coordinates_dialog, null);
        var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
        dialog.SetView(m_dialogView);

        dlg = dialog.Create();

        // Back and touches outside do nothing, leaving the view model's close event as the way
        // out.
        dlg.SetCancelable(false);
        dlg.SetCanceledOnTouchOutside(false);

        // Returning true for Back consumes it so the dialog stays open; other keys pass through.
        var keyListener = new DialogOnKeyListener(keycode =>
        {
          return keycode == Keycode.Back;
        });
        dlg.SetOnKeyListener(keyListener);

        var onKeyListenerLambda = new OnKeyListener(
          (view1, keycode, arg3) =>
          {
            if (keycode == Keycode.Enter)
            {
              var nextViewId = view1.NextFocusDownId;
              var nextView = m_dialogView.FindViewById(nextViewId);
              nextView.RequestFocus(FocusSearchDirection.Right);
            }
            return true;
          });


        EditText textView = m_dialogView.FindViewById<EditText>(Resource.Id.longitudeDirection);
        textView.SetSingleLine(true);

        EditText latitudeView = m_dialogView.FindViewById<EditText>(Resource.Id.latitudeDirection);
        latitudeView.SetSingleLine(true);


        this.ViewModel.OnClosed += (DialogViewResult result) =>
          {
            // Cancel still works on a non-cancelable dialog, because SetCancelable only blocks
            // user actions.
            dlg.Cancel();
          };

        var inputMethodManager = (((Context)Activity).GetSystemService(Context.InputMethodService) as InputMethodManager);

        // Forced asks the input method to show the keyboard for whichever view currently has focus
        // in the activity window.
        inputMethodManager.ShowSoftInput(Activity.Window.CurrentFocus, ShowFlags.Forced);


      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      return dlg;
    }
  }
}
