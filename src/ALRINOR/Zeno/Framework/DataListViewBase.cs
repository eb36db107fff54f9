/*
 * A base activity for a list whose content comes from a DataListViewModelBase. It turns the view
 * model's selection events into a contextual action mode with add and delete actions. OnCreate
 * hooks the view-model events, binds the title both ways and prepares the selection callback. When
 * the view model has a folder selection controller, OnCreate also opens a second action mode right
 * away for choosing the current directory. A back press first asks the view model to step back,
 * and the activity is left only when GoToPrevious returns false. Both modes share m_actionMode and
 * the two menu-item fields, and ending either mode clears the view-model selection.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Datenliste, welche durchs wechseln des ViewModels immer wieder neu angezeigt wird
    /// </summary>
    public abstract class DataListViewBase : ZenoActivity<DataListViewModelBase>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        #region members
        /// <summary>
        /// The list view looked up in OnCreate. Its choice mode switches to Multiple when a
        /// selection starts.
        /// </summary>
        protected MvvmCross.Binding.Droid.Views.MvxListView m_lvData;
        /// <summary>
        /// Icons for the add and delete items of the selection mode. They are protected, so derived
        /// views can assign other drawables before the mode's menu is built.
        /// </summary>
        protected int m_actionModeAddDataIcon = ALRINOR.Zeno.AppCore.Resource.Drawable.action_add_dark;
        protected int m_actionModeDeleteDataIcon = ALRINOR.Zeno.AppCore.Resource.Drawable.action_delete_dark;
        
        /// <summary>
        /// These are set by whichever action-mode callback last built its menu, and the view-model
        /// handlers in OnCreate read them to toggle visibility. They stay null until a menu has
        /// added them.
        /// </summary>
        private IMenuItem m_menuItmAddData;
        private IMenuItem m_menuItmDelData;

        /// <summary>
        /// One callback serves item selection and one serves folder choosing. m_actionMode holds
        /// whichever mode is active and goes back to null when that mode is destroyed.
        /// </summary>
        private ActionModeCallback m_selectionModeCallBack;
        private ActionModeCallback m_selectFolderModeCallBack;
        private Android.Views.ActionMode m_actionMode;
        #endregion members

        #region inherited
        /// <summary>
        /// The caption of the folder-choosing menu item. Derived views override it with their own
        /// text.
        /// </summary>
        protected virtual string SelectFolderText
        {
            get { return Strings.FolderChooseText; }
        }

        /// <summary>
        /// Finds the up-navigation target by type name across all loaded assemblies, so the
        /// framework needs no compile-time reference to it. It returns null when no assembly
        /// defines the type, and ZenoActivity then simply finishes on Home.
        /// </summary>
        protected override Type ParentActivity
        {
            get
            {
                return AppDomain.CurrentDomain.GetAssemblies().Select(item => item.GetType("ALRINOR.Zeno.ZenoMobile.TocView")).FirstOrDefault(item => item != null); // in order to avoid dependencies in framework
            }
        }
        #endregion inherited

        /// <summary>
        /// Hides the base ViewModel behind the list view-model type. The cast yields null for any
        /// other view-model type.
        /// </summary>
        internal DataListViewModelBase ViewModel
        {
            get { return base.ViewModel as DataListViewModelBase; }
        }

        /// <summary>
        /// Skips the view model's back step and leaves the activity directly. LicenseListView uses
        /// it for its Home button.
        /// </summary>
        public void ActivityOnBackPressed()
        {
            base.OnBackPressed();
        }

        public override void OnBackPressed()
        {
            try
            {
                // A true result means the view model dealt with the back press itself, so the
                // activity stays open.
                if (!ViewModel.GoToPrevious())
                {
                    base.OnBackPressed();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #region overrides

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                SetContentView(Resource.Layout.datalist_view);

                m_lvData = FindViewById<MvvmCross.Binding.Droid.Views.MvxListView>(Resource.Id.lvDataSources);

                // Selection events drive the action mode: a start opens the mode, and a change
                // either updates its title or ends it at zero.
                ViewModel.OnSelectionStarted += m_viewModel_OnSelectionStarted;
                ViewModel.OnSelectionChanged += m_viewModel_OnSelectionChanged;

                // The two-way binding keeps the activity title and the view-model Title in step.
                this.CreateBinding().For(item => item.Title).To<DataListViewModelBase>(vm => vm.Title).Mode(MvvmCross.Binding.MvxBindingMode.TwoWay).Apply();
                
                // create selection actionmenu callback
                m_selectionModeCallBack = new ActionModeCallback();
                // The selection mode only adds menu items. When it is destroyed, the shared
                // handler clears the view-model selection.
                m_selectionModeCallBack.OnCreateActionModeEvent += m_actionModeCallback_OnCreateActionModeEvent;
                m_selectionModeCallBack.OnDestroyActionModeEvent += m_actionModeCallback_OnDestroyActionModeEvent;

                if (ViewModel != null)
                {
                    // Folder-choosing setup runs only when a controller is present; without one,
                    // no action mode starts here.
                    if (ViewModel.FolderSelectionController != null)
                    {
                        ViewModel.PropertyChanged += delegate(object sender, PropertyChangedEventArgs args)
                        {
                            try
                            {
                                // Shows the choose-folder item only while the view model reports
                                // that the current folder can be chosen.
                                if (args.PropertyName == "FolderSelectionPossible")
                                {
                                    m_menuItmAddData.SetVisible(ViewModel.FolderSelectionPossible);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        };
                        ViewModel.SelectedItems.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs args)
                        {
                            try
                            {
                                // With two or more items selected, add and delete visibility
                                // follow the multi-select flags. At zero or one selection nothing
                                // changes here.
                                if (ViewModel.SelectedItems.Count > 1)
                                {
                                    m_menuItmAddData.SetVisible(ViewModel.SupportedSelections.HasFlag(DataListViewModelBase.SelectionModeActions.AddMultiSelect));
                                    m_menuItmDelData.SetVisible(ViewModel.SupportedSelections.HasFlag(DataListViewModelBase.SelectionModeActions.DeleteMultiSelect));
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        };

                        // create folder action-menu callback
                        m_selectFolderModeCallBack = new ActionModeCallback();
                        // Builds the folder-choosing menu. The choose item is always added, and a
                        // create-folder item is added unless the view model is a
                        // DropBoxListViewModel.
                        m_selectFolderModeCallBack.OnCreateActionModeEvent += delegate(ActionMode mode, IMenu menu)
                        {
                            try
                            {
                                bool fIsDropBoxActivity = ViewModel is DropBoxListViewModel;
                                // The order is 1 for the DropBox view model and 2 otherwise, which
                                // places the create item (order 1) ahead of it.
                                m_menuItmAddData = menu.Add(0, 1, fIsDropBoxActivity ? 1 : 2, Strings.AddData);
                                m_menuItmAddData.SetTitle(SelectFolderText);
                                m_menuItmAddData.SetShowAsAction(ShowAsAction.Always);
                                m_menuItmAddData.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(item =>
                                    {
                                        // Finishes the mode before reporting CurrentDir as the
                                        // chosen folder. Finishing runs the destroy handler, which
                                        // sets m_actionMode to null and clears the selection.
                                        m_actionMode.Finish();
                                        ViewModel.OnFolderSelected(ViewModel.CurrentDir);
                                        return true;
                                    }));
                                if (!fIsDropBoxActivity)
                                {
                                    // The create item shares group 0 and id 1 with the choose
                                    // item. Each item has its own click listener, so the shared id
                                    // does not mix up their actions.
                                    var miCreate = menu.Add(0, 1, 1, Strings.Add);
                                    miCreate.SetIcon(Resource.Drawable.addcontent_dark);
                                    miCreate.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(item =>
                                    {
                                        ViewModel.AddFolderCommand.Execute(null);
                                        return true;
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        };
                        m_selectFolderModeCallBack.OnDestroyActionModeEvent += m_actionModeCallback_OnDestroyActionModeEvent;
                        // The folder-choosing mode starts right away during OnCreate, with no user
                        // input needed.
                        m_actionMode = StartActionMode(m_selectFolderModeCallBack);
                        
                        // Only controllers that implement IFolderSelectionControllerEvents report
                        // completion. OnStop detaches this handler again.
                        if (ViewModel.FolderSelectionController is IFolderSelectionControllerEvents)
                        {
                            (ViewModel.FolderSelectionController as IFolderSelectionControllerEvents).OnFolderSelectedFinished += OnFolderSelectedFinished;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        protected override void OnStop()
        {
            try
            {
                base.OnStop();
                // Detaches the completion handler subscribed in OnCreate, so the controller stops
                // calling into this activity.
                if (ViewModel.FolderSelectionController is IFolderSelectionControllerEvents)
                {
                    (ViewModel.FolderSelectionController as IFolderSelectionControllerEvents).OnFolderSelectedFinished -= OnFolderSelectedFinished;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                // Reloads the list content every time the activity comes to the foreground, the
                // first start included.
                ViewModel.Refresh();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region event handlers

        private void OnFolderSelectedFinished(string folder)
        {
            try
            {
                // Takes the parent directory of the reported path, e.g. "/a/b/c" gives "/a/b", and
                // asks the media scanner to index every file directly inside it. A null or blank
                // result, or a directory that does not exist, skips the scan.
                string path = Path.GetDirectoryName(folder);
                if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
                {
                    MediaScannerConnection.ScanFile(this, Directory.GetFiles(path), null, null);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void m_actionModeCallback_OnCreateActionModeEvent(ActionMode mode, IMenu menu)
        {
            try
            {
                // Each action is added only if its flag is in SupportedSelections. With neither
                // flag, the mode shows an empty menu and only the count as its title.
                if (ViewModel.SupportedSelections.HasFlag(DataListViewModelBase.SelectionModeActions.Add))
                {
                    m_menuItmAddData = menu.Add(0, 1, 1, Strings.AddData);
                    m_menuItmAddData.SetIcon(m_actionModeAddDataIcon);
                    m_menuItmAddData.SetShowAsAction(ShowAsAction.Always);
                    m_menuItmAddData.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(menuItem =>
                            {
                                ViewModel.AddData.Execute(null);
                                return true;
                            }));
                }
                if (ViewModel.SupportedSelections.HasFlag(DataListViewModelBase.SelectionModeActions.Delete))
                {
                    // Id 2 and order 2 place the delete item after the add item.
                    m_menuItmDelData = menu.Add(0, 2, 2, "no valid text available");
                    m_menuItmDelData.SetIcon(m_actionModeDeleteDataIcon);
                    m_menuItmDelData.SetShowAsAction(ShowAsAction.Always);
                    m_menuItmDelData.SetOnMenuItemClickListener(new MenuItemOnMenuItemClickListener(menuItem =>
                        {
                            ViewModel.DeleteSelection.Execute(null);
                            return true;
                        }));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void m_actionModeCallback_OnDestroyActionModeEvent(ActionMode mode)
        {
            try
            {
                // Clearing the field first makes later selection-change calls ignore the finished
                // mode.
                m_actionMode = null;
                // Ending either mode, whether by the user or by Finish, discards the current
                // selection in the view model.
                ViewModel.ClearSelection.Execute(null);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void m_viewModel_OnSelectionChanged(int nCount)
        {
            try
            {
                // A count of zero or less ends the mode, and a positive count becomes the mode
                // title, e.g. 3 selected items show "3". With no active mode, nothing happens.
                if (nCount <= 0 && m_actionMode != null)
                {
                    m_actionMode.Finish();
                }
                else if (m_actionMode != null)
                {
                    m_actionMode.Title = nCount.ToString();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void m_viewModel_OnSelectionStarted()
        {
            try
            {
                // Any nonzero flag set means some selection action exists. With none, neither
                // multiple choice nor the action mode is started.
                if (ViewModel.SupportedSelections > 0)
                {
                    m_lvData.ChoiceMode = ChoiceMode.Multiple;
                    m_actionMode = StartActionMode(m_selectionModeCallBack);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion event handlers
    }
}
