/*
 * Lists projects in an activity. Tapping a project opens it, unless the list is in manage mode.
 * The view model's IsEditModeEnabled flag drives selection: turning it on starts an Android action
 * mode whose menu holds a delete item and an export submenu, and ending the action mode turns the
 * flag off again. Changes to the view model's selected items are mirrored into the list's checked
 * rows, the action mode title and the delete item's visibility. Resume refreshes the view model,
 * pause cleans it and destroy disposes it.
 */
using Android.OS;
using Android.Content;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.ExtensionMethods;
using Android.Widget;
using System;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using Android.Views;

using System.Linq;
using System.Collections.Specialized;
using Android.Graphics;
using static Android.Views.View;
using System.Reflection;
using String = System.String;
using ALRINOR.Zeno.SurveyEngines;

namespace ALRINOR.Zeno.ZenoMobile
{
    [Android.App.Activity(Icon = "@drawable/project_management_dark")]
    class ProjectManagementView : MvxAddableListActivityEx
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Hides the base ViewModel with a typed cast; the result is null when the bound view model
        /// is of another type.
        /// </summary>
        protected ProjectManagementViewModel ViewModel
        {
            get
            {
                return base.ViewModel as ProjectManagementViewModel;
            }
        }

        /// <summary>
        /// The live action mode while edit mode is on, null otherwise; the selection handler
        /// updates the action bar only when this is non-null.
        /// </summary>
        ActionMode m_actionMode;
        /// <summary>
        /// Created once in OnCreate and reused for every action mode start.
        /// </summary>
        ActionModeCallback m_actionModeCallback;
        /// <summary>
        /// Set when the action mode menu is created; hidden whenever the active project is among
        /// the selected items.
        /// </summary>
        IMenuItem m_deleteMenu;

        /// <summary>
        /// With no active project, Back sends the whole task to the background instead of finishing
        /// this activity, so this screen stays the task's current one.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                if (ViewModel.ActiveProject != null)
                {
                    base.OnBackPressed();
                }
                else
                {
                    MoveTaskToBack(true);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                Title = Strings.OpenProject;

                SetContentView(Resource.Layout.Layout_ProjectManagerView);

                // The title is set again after the content view exists. This time it picks the
                // manage or open wording from the view model's mode.
                Title = ViewModel.IsInManageMode ? Strings.ManageProject : Strings.OpenProject;
                ShowUpNavigation = false;

                // This handler ignores which menu item was clicked and always runs the add-project
                // command, returning true to mark the click as handled.
                MenuItemClickCommand = item =>
                {
                    ViewModel.AddProjectCommand.Execute(null);

                    return true;
                };

                if (ViewModel != null)
                {
                    // Action mode must be started and finished on the UI thread, so the handler
                    // posts its work there instead of acting on the notifying thread.
                    ViewModel.PropertyChanged += (sender, args) =>
                    {
                        switch (args.PropertyName)
                        {
                            case "IsEditModeEnabled":
                                RunOnUiThread(() =>
                                {
                                    try
                                    {
                                        if (ViewModel.IsEditModeEnabled)
                                        {
                                            m_actionMode = StartActionMode(m_actionModeCallback);
                                        }
                                        else
                                        {
                                            // Leaving edit mode finishes any live action mode,
                                            // drops the stored reference and clears the view
                                            // model's selection, so the next edit session starts
                                            // empty.
                                            if (m_actionMode != null)
                                            {
                                                m_actionMode.Finish();
                                            }
                                            m_actionMode = null;

                                            ViewModel.ClearSelection();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        log.Error(e);
                                    }
                                });
                                break;
                        }
                    };

                    // Keeps the action mode title equal to the selection count, for example "3"
                    // after three projects are picked. It also offers delete only while the open
                    // project is not selected.
                    ViewModel.SelectedItems.CollectionChanged += (sender, args) =>
                    {
                        RunOnUiThread(() =>
                        {
                            try
                            {
                                if (m_actionMode != null)
                                {
                                    m_actionMode.Title = ViewModel.SelectedItems.Count.ToString();

                                    m_deleteMenu.SetVisible(!ViewModel.SelectedItems.Contains(ViewModel.ActiveProject));
                                }
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        });
                    };

                    // When the action mode is destroyed, the stored mode is dropped and edit mode
                    // is turned off, so the view model's flag matches the screen.
                    m_actionModeCallback = new ActionModeCallback();
                    m_actionModeCallback.OnCreateActionModeEvent += M_actionModeCallback_OnCreateActionModeEvent;
                    m_actionModeCallback.OnDestroyActionModeEvent += (mode) =>
                    {
                        m_actionMode = null;
                        ViewModel.IsEditModeEnabled = false;
                    };

                    // A tapped project's storage version is checked first. On a mismatch, a
                    // message dialog is shown whose only visible button is the cancel one,
                    // labelled OK, and the project is not opened. A compatible project is opened
                    // only outside manage mode; in manage mode a tap does nothing here.
                    ViewModel.ItemClicked += (sender, project) =>
                    {
                        try
                        {
                            if (!project.Project.StorageSystem.CheckVersion())
                            {
                                ConfirmationDialogViewModel inputDialogVM = new ConfirmationDialogViewModel()
                                {
                                    Title = Strings.OpenProject,
                                    Message = Strings.ProjectVersionMismatchMsg,
                                    OkVisibility = ZenoVisibility.Invisible,
                                    CancelButtonText = ALRINOR.Zeno.SurveyEngines.Strings.Ok
                                };
                                ALRINOR.Zeno.Framework.MvxExtensions.ShowDialogViewModel(null, inputDialogVM);
                                return;
                            }

                            if (!ViewModel.IsInManageMode)
                            {
                                ViewModel.OpenProjectCommand.Execute(project);
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    };

                    // The list view is looked up once and captured by the handler below, which
                    // keeps its checked rows in line with the view model's selection.
                    var listView = FindViewById<MvxListView>(Resource.Id.project_listview);

                    ViewModel.SelectedItems.CollectionChanged += (sender, args) =>
                    {
                        RunOnUiThread(() =>
                        {
                            try
                            {
                                // Added and removed items are found by their adapter position and
                                // checked or unchecked one by one. Any other change, such as a
                                // reset, unchecks every row from 0 to the item count minus one.
                                switch (args.Action)
                                {
                                    case NotifyCollectionChangedAction.Add:
                                        foreach (var o in args.NewItems)
                                        {
                                            listView.SetItemChecked(listView.Adapter.GetPosition(o), true);
                                        }
                                        break;
                                    case NotifyCollectionChangedAction.Remove:
                                        foreach (var o in args.OldItems)
                                        {
                                            listView.SetItemChecked(listView.Adapter.GetPosition(o), false);
                                        }
                                        break;
                                    default:
                                        for (int i = 0; i < listView.ItemsSource.Count(); i++)
                                        {
                                            listView.SetItemChecked(i, false);
                                        }
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        });
                    };
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                // Refresh runs on every resume, including the first one after OnCreate. It pairs
                // with the Clean call made on each pause.
                ViewModel.Refresh();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();

                ViewModel.Clean();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                ViewModel.Dispose();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Builds the action mode menu. The delete item goes in group 0 at order 1, with an icon
        /// and no title. The export submenu goes in group 2 at order 0 and is always shown as an
        /// action. The submenu is filled from the view model's archive controls.
        /// </summary>
        private void M_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                m_deleteMenu = menu.Add(0, 0, 1, null);

                m_deleteMenu.SetIcon(Resource.Drawable.ic_delete_blue_material);

                // Runs the view model's delete command with no parameter and returns true, so the
                // click counts as handled.
                m_deleteMenu.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener((item) =>
                {
                    ViewModel.DeleteSelectedItems.Execute(null);
                    return true;
                }));

                var shareProjects = menu.AddSubMenu(2, 0, 0, ALRINOR.Zeno.AppCore.Strings.ExportTo).SetIcon(Android.Resource.Drawable.IcMenuShare);
                shareProjects.Item.SetShowAsAction(ShowAsAction.Always);

                ViewModel.ArchiveControls.ForEach(item =>
                {
                    AddMenu(shareProjects, item);
                });
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Recursively mirrors a view model menu tree to any depth. An entry without submenus
        /// becomes a clickable item that runs its command when one is set. An entry with submenus
        /// becomes a submenu whose children are added the same way.
        /// </summary>
        void AddMenu(IMenu parentMenu, ALRINOR.Zeno.AppCore.MenuItem menuVm)
        {
            if (menuVm.SubMenus == null)
            {
                parentMenu.Add(menuVm.Title).SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener((item) =>
                {
                    if (menuVm.Command != null)
                    {
                        menuVm.Command.Execute(null);
                    }
                    // Returning false leaves the click unhandled, so Android continues its normal
                    // processing for the menu item.
                    return false;
                }));
            }
            else
            {
                var currentMenu = parentMenu.AddSubMenu(menuVm.Title);

                menuVm.SubMenus.ForEach(item => AddMenu(currentMenu, item));
            }
        }
    }
}
