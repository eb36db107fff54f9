/*
 * Lists real-time correction profiles and lets the user select several of them to delete. When the
 * view model raises selection-started, the list switches to multiple choice and a contextual
 * action mode opens. Its callback forwards the create, click and destroy events to this class.
 * Selection-count changes update the mode's title or end the mode at zero. Ending the mode by any
 * route returns the list to single choice and can clear the view model's selection. The
 * options-menu add item runs the view model's AddProfile command.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using System;

namespace ALRINOR.Zeno.GNSS
{
    [Activity(
        Icon = "@drawable/settings"
    )]
    public class RTKProfilesView : ALRINOR.Zeno.Framework.MvxAddableListActivityEx
    {

        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set when selection starts and reset to null when the action mode is destroyed.
        /// </summary>
        ActionMode m_actionMode = null;
        public override string AddButtonToolTip
        {
            get => ALRINOR.Zeno.SurveyEngines.Strings.CreateProfile;
        }

        MvxListView m_lvProfiles;
        IMenuItem m_menuItmSettings = null;
        IMenuItem m_menuItmDelProfile = null;
        ALRINOR.Zeno.Framework.IMultiSelectionViewModel m_viewModel = null;
        ALRINOR.Zeno.AppCore.ActionModeCallback m_actionModeCallback = null;

        void m_viewModel_OnSelectionStarted()
        {
            m_lvProfiles.ChoiceMode = ChoiceMode.Multiple;
            m_actionMode = StartActionMode(m_actionModeCallback);               
        }

        /// <summary>
        /// For an nCount of 3 the mode's title becomes "3". For 0 or less the mode is finished,
        /// which leads to the destroy handler below. With no open mode, nothing happens.
        /// </summary>
        void m_viewModel_OnSelectionChanged(int nCount)
        {
            try
            {
                if (nCount <= 0 && m_actionMode != null)
                {
                    m_actionMode.Finish();
                }
                else if (m_actionMode != null)

                {
                    m_actionMode.Title = nCount.ToString();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(null, ex);
            }

        }
        /// <summary>
        /// This runs whenever the action mode ends, so it is the one place that forgets the mode
        /// and restores single choice.
        /// </summary>
        void m_actionModeCallback_OnDestroyActionModeEvent(ActionMode mode)
        {
            try
            {
                m_actionMode = null;
                m_lvProfiles.ChoiceMode = ChoiceMode.Single;

                // The view model's selection is cleared only when the callback reports that the
                // selection was cleared.
                if (m_actionModeCallback.IsSelectionCleared)
                {
                    m_viewModel.ClearSelection.Execute(null);
                }

            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }


        }

        void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                // Group 0, item id 1, order 1. The returned item is kept so that clicks can be
                // matched to it by id.
                m_menuItmDelProfile = menu.Add(0, 1, 1, ALRINOR.Zeno.SurveyEngines.Strings.DeleteProfile);
                m_menuItmDelProfile.SetIcon(ALRINOR.Zeno.SurveyEngines.Resource.Drawable.action_delete_dark);
                m_menuItmDelProfile.SetShowAsAction(ShowAsAction.Always);

            }
            catch (System.Exception ex)
            {
                log.Error(ex);

            }

        }

        void m_actionModeCallback_OnActionItemClickedEvent(ActionMode mode, IMenuItem item)
        {
            try
            {
                // The selection is deleted only for the delete item. The mode is then finished for
                // any item, which runs the destroy handler.
                if (item.ItemId == m_menuItmDelProfile.ItemId)
                {
                    m_viewModel.DeleteSelection.Execute(null);
                }
               
                // finish action mode
                m_actionMode.Finish();
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }

        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = ALRINOR.Zeno.SurveyEngines.Strings.RealtimeCorrections;

                SetContentView(ALRINOR.Zeno.SurveyEngines.Resource.Layout.rtk_profiles_view);

                m_lvProfiles = FindViewById<MvxListView>(ALRINOR.Zeno.SurveyEngines.Resource.Id.lvProfiles);
                // Single choice is the normal state. Multiple choice is turned on only while a
                // selection is in progress.
                m_lvProfiles.ChoiceMode = ChoiceMode.Single;
                m_viewModel = this.ViewModel as ALRINOR.Zeno.Framework.IMultiSelectionViewModel;
                m_viewModel.OnSelectionStarted += m_viewModel_OnSelectionStarted;
                m_viewModel.OnSelectionChanged += m_viewModel_OnSelectionChanged;

                // One callback is created here and passed to StartActionMode each time a selection
                // starts.
                m_actionModeCallback = new ALRINOR.Zeno.AppCore.ActionModeCallback();
                m_actionModeCallback.OnActionItemClickedEvent += m_actionModeCallback_OnActionItemClickedEvent;
                m_actionModeCallback.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;
                m_actionModeCallback.OnDestroyActionModeEvent += m_actionModeCallback_OnDestroyActionModeEvent;
            }
            catch (System.Exception ex)
            {
                log.Error(ex);

            }

        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            try
            {
                // When the item matches the base class's MenuItem by id, a profile is added
                // through the view model. Any other item goes to the base handler, whose result is
                // ignored.
                if (item.ItemId == MenuItem.ItemId)
                {
                    ALRINOR.Zeno.SurveyEngines.RTKProfilesViewModel vm = (ALRINOR.Zeno.SurveyEngines.RTKProfilesViewModel)ViewModel;
                    vm.AddProfile.Execute(null);
                }
                else
                    base.OnMenuItemSelected(featureId, item);
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
            // Returns true even after an error, or when the base handler left the item unhandled.
            return true;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // On a SmartNet rover this returns true without calling the base implementation.
            // Otherwise the base result is returned.
            return ALRINOR.Zeno.SystemInfo.IsZenoSmartNetRover() || base.OnCreateOptionsMenu(menu);
        }
    }
}
