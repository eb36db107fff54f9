/*
 * Lets the user choose a geoid in a dialog fragment. The bound geoid_selection layout forms the
 * body, a bound OK/Cancel layout is added to its button holder, and the title comes from the view
 * model. The view model's closed event dismisses the fragment. Setup errors are logged, and a
 * dialog is returned anyway.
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
using ALRINOR.Zeno.AppCore;
 
namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Icon = "@drawable/settings" )]
  public class GeoidSelectionView : MvxDialogFragment
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    /// <summary>
    /// Turns a message into a short toast on the application context.
    /// </summary>
    private void WizardPage_OnError ( string Message )
    {
      Toast.MakeText ( Android.App.Application.Context, Message, ToastLength.Short ).Show ();
    }

    /// <summary>
    /// The same dismissal runs for every result value.
    /// </summary>
    private void Dialog_OnClosed ( DialogViewResult eResult )
    {
      Dismiss();
    }

    public override Dialog OnCreateDialog ( Bundle savedState )
    {
      AlertDialog.Builder dialog = new AlertDialog.Builder(MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity);

      try
      {
        // Has to run before ViewModel or BindingContext is read, since everything after depends on
        // both.
        EnsureBindingContextSet ( savedState );

        ( (IDialogEvents)ViewModel ).OnClosed += Dialog_OnClosed;

        Android.Views.View parentView = ( BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext )
                                                .BindingInflate ( Resource.Layout.geoid_selection, null );

        RelativeLayout buttonsHolder = parentView.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);

        Android.Views.View child1 = ( BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext )
                                          .BindingInflate ( Resource.Layout.ok_cancel_button, null );

        // The buttons share the body's binding context, so they act on the same view model.
        buttonsHolder.AddView ( child1 );

        dialog.SetTitle(( (IDialogViewModel)ViewModel ).Title);
        dialog.SetView ( parentView );
      }
      catch(Exception exc)
      {
        // Logs with a null message and the exception attached.
        log.Error ( null, exc );
      }
      
      // Built outside the try block, so a failure still yields a dialog, just without the parts
      // that were not set.
      return dialog.Create();
    }
  }
}
