/*
 * Builds the streaming pop-up as an AlertDialog whose content is the streaming_dialog layout,
 * inflated through the fragment's binding context so its views bind to the
 * StreamingDialogViewModel. When the view model raises OnClosed, the created dialog is cancelled.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.AppCore
{
  /// <summary>
  /// Streaming pop-up bound to StreamingDialogViewModel. A close from the view model cancels the dialog.
  /// </summary>
  class StreamingDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private StreamingDialogViewModel m_vmStreaming;
    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      var dialog = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
      try
      {
        m_vmStreaming = this.ViewModel as StreamingDialogViewModel;
        // BindingInflate needs the binding context set first; any failure here is logged and the
        // dialog is still created, without this content.
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.streaming_dialog, null);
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

      // When the view model is not a StreamingDialogViewModel, no close handler is attached, so
      // the view model cannot close the dialog.
      if (m_vmStreaming != null)
      {
        m_vmStreaming.OnClosed += (DialogViewResult result) =>
        {
          dlg.Cancel();
        };
      }

      return dlg;
    }

  }
}
