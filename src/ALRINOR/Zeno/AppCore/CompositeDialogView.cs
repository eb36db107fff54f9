using System;
using System.Reflection;
using Android.OS;
using log4net;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;

namespace ALRINOR.Zeno.AppCore
{
  /// <summary>
  /// Composite dialog. The content is shown in the content's own dialog view; the content's OK or
  /// Cancel ends the composite with the same result, which hands it to the caller and closes.
  /// </summary>
  public class CompositeDialogView : MvxDialogFragment
  {
    private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      // The content's view is the dialog the user sees; this fragment shows none of its own.
      ShowsDialog = false;
      try
      {
        CompositeDialogViewModel composite = (CompositeDialogViewModel)ViewModel;
        ((IDialogEvents)composite.Content).OnClosed += (DialogViewResult eResult) =>
          (eResult == DialogViewResult.OK ? composite.OkCommand : composite.CancelCommand).Execute(null);
        composite.PropertyChanged += (sender, e) =>
        {
          if (e.PropertyName.StartsWith(DialogAutoClose.Prefix))
            this.Dismiss();
        };
        this.ShowDialogViewModel((IMvxViewModel)composite.Content);
      }
      catch (Exception ex)
      {
        log.Error(ex);
      }
    }
  }
}
