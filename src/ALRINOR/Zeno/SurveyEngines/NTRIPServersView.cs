/*
 * Shows the NTRIP server list and switches it between single choice and a multi-select action mode
 * that the view model drives. When the view model raises OnSelectionStarted, the list moves to
 * multiple choice and an action mode starts through ActionModeCallback. OnSelectionChanged then
 * keeps the action mode title equal to the selected count, or ends the mode at zero. Ending the
 * mode returns the list to single choice and may clear the view model's selection. The options
 * menu adds servers through the view model's AddServer command.
 */
namespace ALRINOR.Zeno.SurveyEngines
{
    #region Assemblies

    using System;
    using System.Reflection;
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Framework;

    using AppCore;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Binding.Droid.Views;
    using log4net;
    using MvvmCross.Droid.FullFragging.Fragments;
    #endregion

    public class NTRIPServersView : MvxFragment
    {
        #region Variables

        /// <summary>
        /// Non-null only while the action mode is active; the destroy handler resets it.
        /// </summary>
        private ActionMode m_actionMode;

        private MvxListView m_lvServers;

        // READONLY
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IMenuItem m_menuItmSettings;
        private IMenuItem m_menuItmDelServer;
        private IMenuItem m_menuItmAddServer;

        /// <summary>
        /// The same object as ViewModel, viewed as IMultiSelectionViewModel for its selection
        /// commands and events.
        /// </summary>
        private IMultiSelectionViewModel m_viewModel;

        /// <summary>
        /// Created in OnCreateView. Its events send the action mode's create, click and destroy
        /// steps to the handlers below.
        /// </summary>
        private ActionModeCallback m_actionModeCallback;


        #endregion

        #region Private Events

        private void WizardPage_OnError(string Message)
        {
            Toast.MakeText(Application.Context, Message, ToastLength.Short).Show();
        }

        private void OnSelectionStarted()
        {
            m_lvServers.ChoiceMode = ChoiceMode.Multiple;
            m_actionMode = Activity.StartActionMode(m_actionModeCallback);
        }

        /// <summary>
        /// Example: a count of 3 sets the title to "3". A count of 0 while a mode is active
        /// finishes it, which then runs the destroy handler. Counts that arrive with no action mode
        /// change nothing.
        /// </summary>
        private void OnSelectionChanged(int nCount)
        {
            try
            {
                if (nCount <= 0 && m_actionMode != null)
                {
                    m_actionMode.Finish();
                    return;
                }

                if (m_actionMode != null)
                {
                    m_actionMode.Title = nCount.ToString();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// The view model's selection is cleared only when the callback reports IsSelectionCleared.
        /// </summary>
        private void m_actionModeCallback_OnDestroyActionModeEvent(ActionMode mode)
        {
            m_actionMode = null;
            m_lvServers.ChoiceMode = ChoiceMode.Single;
            if (m_actionModeCallback.IsSelectionCleared)
                m_viewModel.ClearSelection.Execute(null);
        }

        /// <summary>
        /// Id 1 belongs to the action mode's own menu, separate from the options menu's add item,
        /// which also uses 1.
        /// </summary>
        private void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            m_menuItmDelServer = menu.Add(0, 1, 1, Strings.DeleteProfile);
            m_menuItmDelServer.SetIcon(Resource.Drawable.action_delete_dark);
            m_menuItmDelServer.SetShowAsAction(ShowAsAction.Always);
        }

        /// <summary>
        /// Any clicked item ends the action mode; only the delete item runs DeleteSelection first.
        /// </summary>
        private void m_actionModeCallback_OnActionItemClickedEvent(ActionMode mode, IMenuItem item)
        {
            if (item.ItemId == m_menuItmDelServer.ItemId)
            {
                this.m_viewModel.DeleteSelection.Execute(null);
            }
            m_actionMode.Finish();
        }


        #endregion

        #region Public Overrides 

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                // Required for Android to call OnCreateOptionsMenu, which adds the add-server
                // item.
                this.SetHasOptionsMenu(true);
                ((IPageValidationEvents)ViewModel).OnError += new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                View view = this.BindingInflate(Resource.Layout.rtk_ntrip_servers, null);

                m_lvServers = view.FindViewById<MvxListView>(Resource.Id.lvServers);
                m_lvServers.ChoiceMode = ChoiceMode.Single;
                // If the view model is not an IMultiSelectionViewModel, this is null and the
                // subscriptions below throw. The error is logged and the fragment gets no view.
                m_viewModel = ViewModel as IMultiSelectionViewModel;

                ((IMultiSelectionViewModelEvents)m_viewModel).OnSelectionStarted += new MultiSelectionViewModelEvents.OnSelectionStartedEventHandler(OnSelectionStarted);
                ((IMultiSelectionViewModelEvents)m_viewModel).OnSelectionChanged += new MultiSelectionViewModelEvents.OnSelectionChangedEventHandler(OnSelectionChanged);

                this.m_actionModeCallback = new ActionModeCallback();
                m_actionModeCallback.OnActionItemClickedEvent += new ActionModeCallback.OnActionItemClickedEventHandler(m_actionModeCallback_OnActionItemClickedEvent);
                m_actionModeCallback.OnCreateActionModeEvent += new ActionModeCallback.OnCreateActionModeEventHandler(m_actionModeCallback_OnCreateActionModeEvent);
                m_actionModeCallback.OnDestroyActionModeEvent += new ActionModeCallback.OnDestroyActionModeEventHandler(m_actionModeCallback_OnDestroyActionModeEvent);


                return view;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
            return null;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            m_menuItmAddServer = menu.Add(0, 1, 1, Strings.AddServer);
            m_menuItmAddServer.SetIcon(Resource.Drawable.addcontent_dark);
            m_menuItmAddServer.SetShowAsAction(ShowAsAction.Always);
        }

        /// <summary>
        /// Returns true for every item, whether or not it was the add item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == m_menuItmAddServer.ItemId)
            {
                ((NTRIPServersViewModel)ViewModel).AddServer.Execute(null);
            }
            return true;
        }

        /// <summary>
        /// Removes the toast and selection handlers added in OnCreateView; errors are logged.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            try
            {
                ((IPageValidationEvents)ViewModel).OnError -= new PageValidationEvents.OnErrorEventHandler(WizardPage_OnError);
                ((IMultiSelectionViewModelEvents)m_viewModel).OnSelectionStarted -= new MultiSelectionViewModelEvents.OnSelectionStartedEventHandler(OnSelectionStarted);
                ((IMultiSelectionViewModelEvents)m_viewModel).OnSelectionChanged -= new MultiSelectionViewModelEvents.OnSelectionChangedEventHandler(OnSelectionChanged);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion
    }
}
