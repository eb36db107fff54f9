/*
 * Inflates the entertext layout through the binding context into a plain Dialog owned by the top
 * activity and titled from Strings.CreateFolderName. It dismisses that dialog when the view model
 * reports closing. Errors are logged, and the stored dialog is returned, which is null if
 * construction failed.
 */
using System;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.AppCore
{
  public class EnterTextView : ZenoDialog
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Held as a field so the close handler dismisses this same instance.
    /// </summary>
    private Dialog m_dialog;

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
      try
      {
        this.EnsureBindingContextSet(savedInstanceState);

        View rootView = (BindingContext as MvxAndroidBindingContext).BindingInflate(Resource.Layout.entertext, null);

        m_dialog = new Dialog(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
        m_dialog.SetContentView(rootView);

        m_dialog.SetTitle(Strings.CreateFolderName);

        // Leaves the activity behind undimmed, keeps the dialog open on outside touches and sizes
        // its window to the content.
        m_dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
        m_dialog.SetCanceledOnTouchOutside(false);
        m_dialog.Window.SetLayout(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

        ((IDialogEvents)this.ViewModel).OnClosed += (result) =>
        {
          this.m_dialog.Dismiss();
        };

      }
      catch (Exception ex)
      {
        log.Error(ex);
      }

      return m_dialog;
    }
  }
}
