/*
 * Edits a datum transformation, either as a dialog or embedded as an ordinary fragment view.
 * OnCreateDialog sets m_bShowAsDlg, subscribes to the view model's error and closed events,
 * inflates the bound edit layout, adds side margins to its parameter scroll view and appends
 * OK/Cancel buttons. OnCreateView then checks that flag. In dialog mode it defers to the base
 * view, because the content already lives in the dialog. Otherwise it subscribes to errors only
 * and returns the inflated layout itself. Validation errors from the view model surface as short
 * toasts.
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
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.FullFragging.Fragments;
using System.Linq.Expressions;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyComputations;


using Strings = ALRINOR.Zeno.SurveyEngines.Strings;

namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Icon = "@drawable/settings" )]
  public class DatumTransformationEditView : MvxDialogFragment
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    /// <summary>
    /// False until OnCreateDialog runs; Android's DialogFragment builds its dialog before calling
    /// OnCreateView, so the flag is already set when OnCreateView checks it in dialog mode.
    /// </summary>
    private bool  m_bShowAsDlg = false;

    private ActionMode  m_actionMode = null;
    private MvxListView  m_lvCoordSystems = null;

    private IMenuItem m_menuItmSettings = null;
    private IMenuItem m_menuItmDelServer = null;
    private IMenuItem m_menuItmAddServer = null;

    private IMultiSelectionViewModel  m_viewModel = null;
    private ActionModeCallback m_actionModeCallback = null;

    private void Dialog_OnClosed ( DialogViewResult eResult )
    {
      Dismiss();
    }
    
    /// <summary>
    /// Shows view-model validation errors as short toasts on the application context.
    /// </summary>
    private void WizardPage_OnError ( string Message )
    {
      Toast.MakeText ( Android.App.Application.Context, Message, ToastLength.Short ).Show ();
    }

    public override Android.Views.View OnCreateView ( Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState )
    {
      try
      {
        // In dialog mode the layout was inflated in OnCreateDialog, so inflating again here would
        // produce a second, detached copy.
        if ( m_bShowAsDlg == true )
        {
          return base.OnCreateView ( inflater, container, savedInstanceState );
        }

        // The base call still runs in embedded mode so the binding context is set up before
        // BindingInflate is used below.
        base.OnCreateView ( inflater, container, savedInstanceState );
              
        (ViewModel as IPageValidationEvents).OnError += WizardPage_OnError;

        return ( BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext )
                                     .BindingInflate ( Resource.Layout.datum_transformation_edit, null );
      }
      catch(Exception exc)
      {
        // Logs with a null message and the exception attached.
        log.Error ( null, exc );
      }
      
      // Only reached after an exception, leaving the fragment with no view.
      return null;
      
    }

    public override Dialog OnCreateDialog ( Bundle savedState )
    {
      AlertDialog.Builder dialog = new AlertDialog.Builder ( MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity );

      try
      {
        // Set first so OnCreateView, which runs later, takes the dialog branch even if the rest of
        // this method throws.
        m_bShowAsDlg = true;

        EnsureBindingContextSet ( savedState );

        ( ViewModel as IPageValidationEvents ).OnError += WizardPage_OnError;
        ( (IDialogEvents)ViewModel ).OnClosed += Dialog_OnClosed;

        Android.Views.View parentView = ( BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext )
                                          .BindingInflate ( Resource.Layout.datum_transformation_edit, null );

        // The cast requires the scroll view's parent to be a RelativeLayout; any other parent
        // throws InvalidCastException, which is logged, and the dialog is returned empty.
        Android.Views.View child2 = parentView.FindViewById<ScrollView> ( Resource.Id.svParams );
        RelativeLayout.LayoutParams child2Params = (RelativeLayout.LayoutParams)( child2.LayoutParameters );
                  // Margins in LayoutParams are in pixels, so 10 is not scaled for screen density.
                  child2Params.LeftMargin = 10;
                  child2Params.RightMargin = 10;
              
              // Reassigning the parameters makes the view pick up the changed margins.
              child2.LayoutParameters = child2Params;

              

        RelativeLayout buttonsHolder = parentView.FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);

        Android.Views.View child1 = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext)
                                    .BindingInflate(Resource.Layout.ok_cancel_button, null);

        // Buttons go into the holder after the margin change; the two steps are independent.
        buttonsHolder.AddView(child1);

        dialog.SetTitle(( (IDialogViewModel)ViewModel ).Title);
        dialog.SetView(parentView);
      }
      catch(Exception exc)
      {
        log.Error(exc);
      }
      return dialog.Create();
    }
  }
}
