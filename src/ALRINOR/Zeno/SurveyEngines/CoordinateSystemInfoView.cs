/*
 * Shows coordinate system details in a dialog built from the bound view model. It inflates a bound
 * layout, inserts a bound OK button layout into the layout's button holder, and takes the title
 * from the view model. When the view model raises its closed event, the fragment dismisses itself.
 * If any setup step throws, the error is logged and a dialog is still returned, possibly without
 * title or content.
 */
using System;
using System.Reflection;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Log4NetAdapter = log4net.LogManager;
using log4net;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Binding.Droid.Views;

using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
  class CoordinateSystemInfoView : MvxDialogFragment
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    private Context m_context = null;

    /// <summary>
    /// Dismisses for every result value; the result itself is ignored.
    /// </summary>
    private void Dialog_OnClosed ( DialogViewResult eResult )
    {
      Dismiss();
    }

    public override Dialog OnCreateDialog ( Bundle savedState )
    {
      // The builder is tied to the activity currently on top, resolved through MvvmCross, rather
      // than the fragment's own activity.
      AlertDialog.Builder dialog = new AlertDialog.Builder(MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity);

      try
      {
        // Runs first so that ViewModel and BindingContext are ready for the casts and inflation
        // below.
        EnsureBindingContextSet(savedState);

        ( (IDialogEvents)ViewModel ).OnClosed += Dialog_OnClosed;

        Android.Views.View ParentView = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext)
                                                  .BindingInflate(Resource.Layout.coordinate_system_info, null);

        RelativeLayout buttonsHolder = ParentView.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);

        Android.Views.View child1 = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext)
                                    .BindingInflate(Resource.Layout.ok_button, null);

        // The button layout is nested inside the holder, so its bindings share this fragment's
        // binding context.
        buttonsHolder.AddView(child1);

        dialog.SetTitle ( ( (IDialogViewModel)ViewModel ).Title );
        dialog.SetView ( ParentView );
      }
      catch(Exception exc)
      {
        log.Error ( exc );
      }

      // Create sits outside the try block, so a dialog is returned even when setup failed.
      return dialog.Create();
    }
  }
}
