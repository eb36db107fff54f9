/*
 * Shows a modal date picker for a DatePickerDialogViewModel and writes the picked date back to it
 * when the view model closes with OK. OnCreateDialog builds a bound dialog and subscribes
 * ViewModelOnClosed to the view model's OnPreClosing event. That handler applies the result,
 * closes the dialog and unsubscribes. OnDestroy unsubscribes again in case the handler never ran.
 */
using Android.App;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using System;
using System.Reflection;
using Android.OS;

namespace ALRINOR.Zeno.AppCore
{
  internal class DatePickerDialogView : ZenoDialog
  {
    private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private Dialog m_dialog;
    private MvxDatePicker m_datePicker;
    public DatePickerDialogViewModel ViewModel { get; set; }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
      try
      {
        // Any failure here, including a view model of the wrong type, is only logged, and then a
        // null dialog is returned.
        ViewModel = base.ViewModel as DatePickerDialogViewModel;
        if (ViewModel == null)
        {
          throw new NullReferenceException("viewmodel is not of type DatePickerDialogViewModel");
        }
        EnsureBindingContextSet(savedState);
        var view = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.datepicker_dialog, null);
        m_dialog = new Dialog(Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity);
        m_dialog.SetTitle(ViewModel.Title);
        m_dialog.SetContentView(view);
        m_dialog.Window.ClearFlags(Android.Views.WindowManagerFlags.DimBehind);
        m_dialog.SetCanceledOnTouchOutside(false);
        // -2 means wrap content for both width and height.
        m_dialog.Window.SetLayout(-2, -2);

        m_datePicker = view.FindViewById<MvxDatePicker>(Resource.Id.datePicker);

        ViewModel.OnPreClosing += ViewModelOnClosed;
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
      return m_dialog;
    }

    void ViewModelOnClosed(DialogViewResult result)
    {
      try
      {
        if (result == DialogViewResult.OK)
        {
          // Only OK copies the picker value into the view model; any other result closes without
          // changing Date.
          ViewModel.Date = m_datePicker.Value;
          m_dialog.Cancel();
        }
        else
        {
          m_dialog.Dismiss();
        }
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
      ViewModel.OnPreClosing -= ViewModelOnClosed;
    }

    public override void OnDestroy()
    {
      if (ViewModel!= null)
      {
        ViewModel.OnPreClosing -= ViewModelOnClosed;
      }
      base.OnDestroy();
    }
  }
}
