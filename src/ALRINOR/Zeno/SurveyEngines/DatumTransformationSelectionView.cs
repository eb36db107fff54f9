/*
 * Lists datum transformations in an activity and drives a multi-selection mode for deleting them.
 * OnCreate inflates the layout, adds bound OK/Cancel buttons, and wires the view model's selection
 * events and an action-mode callback. When a selection starts, the list switches to multiple
 * choice and an action mode opens, on the parent activity if there is one. The count is shown as
 * the action mode title, and reaching zero finishes it. The destroy handler returns the list to
 * single choice and may clear the view model's selection. The options menu offers "create" only
 * when the view model says a transformation is possible.
 */
using System;
using System.Reflection;
 
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Log4NetAdapter = log4net.LogManager;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Binding.BindingContext;
using System.Linq.Expressions;
using MvvmCross.Binding.Droid.Views;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyComputations;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;
 
namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Icon = "@drawable/settings" )]
  public class DatumTransformationSelectionView : ZenoActivity
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    private ActionMode  m_actionMode = null;

    private IMenuItem m_menuItmSettings = null;
    private IMenuItem m_menuItmDelTrans = null;
    private IMenuItem m_menuItmAddTrans = null;

    private MvxListView  m_lvTransformations = null;
    private IMultiSelectionViewModel  m_viewModel = null;
    private ActionModeCallback m_actionModeCallback = null;

    private void WizardPage_OnError ( string Message )
    {
      Toast.MakeText ( Android.App.Application.Context, Message, ToastLength.Short ).Show ();
    }

    /// <summary>
    /// Starts the action mode through the parent activity when this activity is hosted in one, so
    /// the action bar that shows it is the visible one.
    /// </summary>
    private void m_viewModel_OnSelectionStarted ()
    {
      try
      {
        m_lvTransformations.ChoiceMode = ChoiceMode.Multiple;
          
        if ( Parent != null )
        {
          m_actionMode = Parent.StartActionMode ( m_actionModeCallback );
        }
        else
        {
          m_actionMode = StartActionMode ( m_actionModeCallback );
        }
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    private void m_viewModel_OnSelectionChanged ( int nCount )
    {
      try
      {
        // A count of zero or less ends the action mode instead of showing "0"; the destroy handler
        // below then resets the list.
        if ( nCount <= 0 && m_actionMode != null )
        {
          m_actionMode.Finish();
          return;
        }

        // Title shows the raw count, for example 3 selected items gives the title "3".
        if ( m_actionMode != null )
          m_actionMode.Title = nCount.ToString();
      }
      catch(Exception exc)
      {
        log.Error ( null, exc );
      }
    }

    private void m_actionModeCallback_OnDestroyActionModeEvent ( ActionMode mode )
    {
      try
      {
        // Cleared first so later selection-count events stop updating a finished action mode.
        m_actionMode = null;
             m_lvTransformations.ChoiceMode = ChoiceMode.Single;

        // The view model's selection is cleared only when the callback reports the selection as
        // cleared; otherwise it is kept.
        if ( m_actionModeCallback.IsSelectionCleared )
          m_viewModel.ClearSelection.Execute ( null );
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    private void m_actionModeCallback_OnCreateActionModeEvent ( ActionMode mode, IMenu menu )
    {
      try
      {
        // Item id 1 is also used for the options-menu add item, but the two live in separate menus
        // and each handler compares against its own stored item.
        m_menuItmDelTrans = menu.Add ( 0, 1, 1, Strings.DeleteProfile );
        m_menuItmDelTrans.SetIcon ( Resource.Drawable.action_delete_dark );
        m_menuItmDelTrans.SetShowAsAction ( ShowAsAction.Always );
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    private void m_actionModeCallback_OnActionItemClickedEvent ( ActionMode mode, IMenuItem item )
    {
      try
      {
        if ( item.ItemId == m_menuItmDelTrans.ItemId )
        {
          m_viewModel.DeleteSelection.Execute ( null );
        }
        // The action mode is finished after any item click, whether or not it was the delete item.
        m_actionMode.Finish();
      }
      catch(Exception exc)
      {
        log.Error ( exc );
      }
    }

    protected override void OnCreate ( Bundle bundle )
    {
      try
      {
        base.OnCreate ( bundle );
 
        Title = Strings.SelectTransformation;
        SetContentView ( Resource.Layout.datum_transformation_selection );
              // Disables the up arrow for this activity.
              ShowUpNavigation = false;

        RelativeLayout buttonsHolder = FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);

        // The buttons are inflated through the binding context so they bind to this activity's
        // view model.
        Android.Views.View child1 = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext)
                                    .BindingInflate(Resource.Layout.ok_cancel_button, null);

        buttonsHolder.AddView(child1);

        m_lvTransformations = FindViewById<MvxListView> ( Resource.Id.lvTransformations );
        // Starts with no choice mode; it becomes Multiple when a selection starts and Single after
        // the action mode ends.
        m_lvTransformations.ChoiceMode = ChoiceMode.None;

        ( ViewModel as IPageValidationEvents ).OnError += WizardPage_OnError;

        // If the view model does not implement IMultiSelectionViewModel, this is null and the
        // subscriptions below throw; the error is logged and the callback is never created.
        m_viewModel = ViewModel as IMultiSelectionViewModel;

        ( m_viewModel as IMultiSelectionViewModelEvents ).OnSelectionStarted += m_viewModel_OnSelectionStarted;
        ( m_viewModel as IMultiSelectionViewModelEvents ).OnSelectionChanged += m_viewModel_OnSelectionChanged;

        // Created after the view-model subscriptions; the selection-start handler passes this
        // callback to StartActionMode.
        m_actionModeCallback = new ActionModeCallback();

        m_actionModeCallback.OnActionItemClickedEvent += m_actionModeCallback_OnActionItemClickedEvent;
        m_actionModeCallback.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;
        m_actionModeCallback.OnDestroyActionModeEvent += m_actionModeCallback_OnDestroyActionModeEvent;
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    protected override void OnResume ()
    {
      try
      {
        base.OnResume();

        if ( Parent != null )
        {
          // When hosted, the menu belongs to the parent, so the parent is asked to rebuild it each
          // time this activity resumes.
          Parent.InvalidateOptionsMenu();
        }
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    public override bool OnCreateOptionsMenu ( IMenu menu )
    {
      try
      {
        // The add item is created only when the view model allows a new transformation; otherwise
        // the menu stays empty.
        if ( ((DatumTransformationSelectionViewModel)m_viewModel).IsTransformationPossible )
        {
          m_menuItmAddTrans = menu.Add ( 0, 1, 1, Strings.CreateTransformation );
          m_menuItmAddTrans.SetIcon ( Resource.Drawable.addcontent_dark );
          m_menuItmAddTrans.SetShowAsAction ( ShowAsAction.Always );
        }
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
      // Returns true even when nothing was added or an error was logged, so the menu is always
      // allowed to display.
      return true;
    }

    public override bool OnOptionsItemSelected ( IMenuItem item )
    {
      try
      {
        if ( item.ItemId == m_menuItmAddTrans.ItemId )
        {
          ( ViewModel as DatumTransformationSelectionViewModel ).AddTransformation.Execute ( null );
        }
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }

      // Reports every selection as handled; only the add item triggers a command.
      return true;
    }
  }
}
