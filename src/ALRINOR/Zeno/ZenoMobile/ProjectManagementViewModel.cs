/*
 * Shows the list of projects the application knows about and lets the user open one, select
 * several and delete them, or export them as KML, ASCII or whole projects to Dropbox, a downloads
 * folder, USB or SD storage. The constructor builds every command and subscribes to the
 * application's project events, and a later InitFromBundle call fills Projects from the
 * application's project list. Every path that adds a project goes through AddProjectItem, which
 * skips duplicates and re-sorts the list. Selection lives in SelectedItems, whose change handler
 * keeps each item's IsSelected flag in step. Dispose must be called to drop the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using log4net;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace ALRINOR.Zeno.ZenoMobile
{
    using System.Reflection;

    using MenuItem = ALRINOR.Zeno.AppCore.MenuItem;

    /// <summary>
    /// Besides ItemClicked, the only way results leave this view model is through the application
    /// singleton, navigation and dialogs. Each command body catches and logs its own exceptions, so
    /// a failure leaves state as far as it got and never reaches the view.
    /// </summary>
    public class ProjectManagementViewModel : MvxViewModel, IDisposable
    {
        #region Mnaagaement

        #region Fields
        /// <summary>
        /// Bundle key whose value is read with bool.Parse, so it must be "True" or "False"
        /// (case-insensitive, surrounding whitespace allowed). Any other text throws, and
        /// InitFromBundle's outer catch then skips loading the list.
        /// </summary>
        public const string PARAM_MANAGE_PROJECTS = "ManageProjects";

        /// <summary>
        /// Raised by ItemClick only when neither edit mode nor manage mode is on. The sender is
        /// this view model and the argument is the clicked item.
        /// </summary>
        public event EventHandler<ProjectItemViewModel> ItemClicked;

        private ProjectItemViewModel m_project;
        private ICommand m_addProjectCommand;
        /// <summary>
        /// Kept from the last InitFromBundle call so Refresh can rebuild the list with the same
        /// manage-mode setting.
        /// </summary>
        private IMvxBundle m_bundleParameters;
        private ICommand m_deleteSelectedItems;
        private bool m_isEditModeEnabled;
        private ICommand m_itemClick;
        private ICommand m_itemLongClick;
        /// <summary>
        /// Set by AddProjectItem when a project's name and storage location both match the
        /// last-used values in the application settings. ReOrderProjects uses it to put that
        /// project first.
        /// </summary>
        private IProject m_lastUsedProject;
        private ICommand m_openProjectCommand;
        private ObservableCollection<ProjectItemViewModel> m_projects;
        private ObservableCollection<ProjectItemViewModel> m_selectedItems;
        private INotificationManager m_NotificationManager;
        /// <summary>
        /// Starts true. OnProjectCreated sets it to false, and nothing shown sets it back, so after
        /// the first creation event this instance sorts by dates only.
        /// </summary>
        private bool m_bShowLastUsedProjectOnTop = true;
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor
        public ProjectManagementViewModel(INotificationManager notificationManager)
        {
            m_NotificationManager = notificationManager;
            // Behaviour depends on the mode. In edit mode a click toggles the item's membership in
            // SelectedItems and leaves edit mode once the selection is empty. In manage mode it
            // runs the item's ButtonClickCommand, which AddProjectItem points at the edit screen.
            // Otherwise it raises ItemClicked.
            ItemClick = new MvxCommand<ProjectItemViewModel>(
                project =>
                    {
                        try
                        {
                            if (IsEditModeEnabled)
                            {
                                if (!SelectedItems.Contains(project))
                                {
                                    SelectedItems.Add(project);
                                }
                                else
                                {
                                    SelectedItems.Remove(project);
                                }

                                if (SelectedItems.Count == 0)
                                {
                                    IsEditModeEnabled = false;
                                }
                            }
                            else
                            {
                                if (this.IsInManageMode)
                                {
                                    project.ButtonClickCommand.Execute(null);
                                    // Clears edit mode after the edit screen has been requested in
                                    // manage mode. The selection is not touched here.
                                    IsEditModeEnabled = false;
                                    return;
                                }

                                if (this.ItemClicked != null)
                                {
                                    this.ItemClicked(this, project);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });

            // A long click while not in edit mode turns edit mode on and then reuses ItemClick,
            // which now takes the edit branch and selects the pressed item. A long click while
            // already in edit mode leaves it and clears the whole selection.
            ItemLongClick = new MvxCommand<ProjectItemViewModel>(
                project =>
                    {
                        try
                        {
                            if (!IsEditModeEnabled)
                            {
                                IsEditModeEnabled = true;
                                // The order matters: edit mode must be on before ItemClick runs,
                                // or the click would open the project or raise ItemClicked instead
                                // of selecting it.
                                ItemClick.Execute(project);
                            }
                            else
                            {
                                IsEditModeEnabled = false;
                                SelectedItems.Clear();
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }

                    });

            // Opens the source-selection dialog with an empty bundle. Any project it creates comes
            // back through the OnProjectCreated event, not through this command.
            AddProjectCommand = new MvxCommand(
                () =>
                    {
                        try
                        {
                            IMvxBundle bundle = new MvxBundle();

                            var projectManagementSelectSourceViewModel = new ProjectManagementSelectSourceViewModel();
                            projectManagementSelectSourceViewModel.Init(bundle);

                            MvxExtensions.ShowDialogViewModel(null, projectManagementSelectSourceViewModel);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });

            // The body runs on a thread-pool thread. The application's current project is set
            // first, then ActiveProject raises its change notification, and then this view model
            // closes. A failure at any step is logged and the later steps are skipped.
            OpenProjectCommand = new MvxCommand<ProjectItemViewModel>(
                async item =>
                    {
                        await
                            Task.Run(
                                () =>
                                    {
                                        try
                                        {
                                            ((IZenoMobileApplication)ZenoApp.GetInstance()).Project = item.Project;
                                            ActiveProject = item;
                                            Close(this);
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Error(ex);
                                        }
                                    });
                    });

            // Nothing is deleted until the user accepts the confirmation dialog.
            DeleteSelectedItems = new MvxCommand(
                () =>
                    {
                        try
                        {
                            var confirm = new ConfirmationDialogViewModel();
                            confirm.Title = Strings.ProjectConfirmDeleteTitle;
                            confirm.Message = Strings.ProjectConfirmDeleteMessage;
                            confirm.AcceptButtonText = Strings.OK;
                            confirm.CancelButtonText = Strings.Cancel;
                            confirm.OnClosed += delegate(DialogViewResult result)
                                {
                                    try
                                    {
                                        // Each selected project is deleted from storage and its
                                        // item removed from Projects. Then edit mode is turned off
                                        // and the selection is cleared. Clear raises a Reset, and
                                        // the handler resets IsSelected on every listed item.
                                        if (result == DialogViewResult.OK)
                                        {
                                            foreach (var item in SelectedItems)
                                            {
                                                item.Project.Delete();
                                                Projects.Remove(item);
                                            }

                                            this.IsEditModeEnabled = false;
                                            SelectedItems.Clear();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex);
                                    }
                                };
                            
                            this.ShowDialogViewModel(confirm);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });

            // Subscribes before the collections exist. Creation events are dispatched to the main
            // thread rather than run inline, and the collections are assigned later in this same
            // constructor.
            RegisterEvents();
            SelectedItems = new ObservableCollection<ProjectItemViewModel>();
            // The handler is attached to this collection instance only. Assigning a new collection
            // through the SelectedItems setter would leave IsSelected out of sync.
            SelectedItems.CollectionChanged += SelectedItemsCollectionChanged;

            Projects = new ObservableCollection<ProjectItemViewModel>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Refers to the item that wraps the application's current project. OpenProjectCommand and
        /// AddProjectItem set it, and ShowProjectEditViewModel compares items against it by
        /// reference.
        /// </summary>
        public ProjectItemViewModel ActiveProject
        {
            get
            {
                return m_project;
            }

            set
            {
                m_project = value;
                this.RaisePropertyChanged(() => ActiveProject);
            }
        }

        public ICommand AddProjectCommand
        {
            get
            {
                return m_addProjectCommand;
            }

            set
            {
                m_addProjectCommand = value;
                this.RaisePropertyChanged(() => AddProjectCommand);
            }
        }

        /// <summary>
        /// Set from the PARAM_MANAGE_PROJECTS bundle value in InitFromBundle. ItemClick reads it to
        /// choose between the edit screen and the ItemClicked event.
        /// </summary>
        public bool IsInManageMode { get; set; }


        #region Dropbox

        /// <summary>
        /// Builds a new menu tree on every read. Dropbox and the downloads folder are always
        /// present. USB and SD entries appear only when that storage is available when the property
        /// is read. Each is inserted at index 1, so with both present the order is Dropbox, SD
        /// card, USB, downloads.
        /// </summary>
        public List<MenuItem> ArchiveControls
        {
            get
            {
                var dropBox = new MenuItem(AppCore.Strings.TransferDropBox);
                var sdCard = new MenuItem(Strings.StorageTypeSdCard);
                var usb = new MenuItem(Strings.StorageTypeUsb);
                var downloads = new MenuItem(Strings.ExportToDownloadFolder);

                var controls = new List<MenuItem> { dropBox, downloads };
                dropBox.SubMenus = new List<MenuItem>
                                       {
                                           new MenuItem("KML", new MvxCommand(this.ExportKmlToDropbox)), 
                                           new MenuItem("ASCII", new MvxCommand(this.ExportAsciiToDropbox)), 
                                           new MenuItem(Strings.ExportToZenoProject, new MvxCommand(this.ExportToDropbox)), 
                                       };

                downloads.SubMenus = new List<MenuItem>
                                 {
                                     new MenuItem("KML", new MvxCommand(() => this.ExportKmlToFolder())), 
                                     new MenuItem("ASCII", new MvxCommand(() => this.ExportAsciiToFolder())), 
                                     new MenuItem(Strings.ExportToZenoProject, new MvxCommand(() => this.ExportToFolder())), 
                                 };

                if (SysUtil.IsExternalStorageAvailable(ExternalStorageKind.Usb))
                {
                    usb.SubMenus = new List<MenuItem>
                                 {
                                     new MenuItem("KML", new MvxCommand(() => this.ExportKmlToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb)))), 
                                     new MenuItem("ASCII", new MvxCommand(() => this.ExportAsciiToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb)))), 
                                     new MenuItem(Strings.ExportToZenoProject, new MvxCommand(() => this.ExportToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb)))), 
                                 };
                    
                    // Inserted right after Dropbox. The SD card block below also inserts at index
                    // 1 and pushes USB one place down.
                    controls.Insert(1, usb);
                }

                if (SysUtil.IsExternalStorageAvailable(ExternalStorageKind.SdCard))
                {
                    sdCard.SubMenus = new List<MenuItem>
                                 {
                                     new MenuItem("KML", new MvxCommand(() => this.ExportKmlToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard)))), 
                                     new MenuItem("ASCII", new MvxCommand(() => this.ExportAsciiToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard)))), 
                                     new MenuItem(Strings.ExportToZenoProject, new MvxCommand(() => this.ExportToFolder(SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard)))), 
                                 };

                    controls.Insert(1, sdCard);
                }

                return controls;
            }
        }
        #endregion

        public ICommand DeleteSelectedItems
        {
            get
            {
                return m_deleteSelectedItems;
            }

            set
            {
                m_deleteSelectedItems = value;
                this.RaisePropertyChanged(() => DeleteSelectedItems);
            }
        }

        public bool IsEditModeEnabled
        {
            get
            {
                return m_isEditModeEnabled;
            }

            set
            {
                m_isEditModeEnabled = value;
                this.RaisePropertyChanged(() => IsEditModeEnabled);
            }
        }

        public ICommand ItemClick
        {
            get
            {
                return m_itemClick;
            }

            set
            {
                m_itemClick = value;
                this.RaisePropertyChanged(() => ItemClick);
            }
        }

        public ICommand ItemLongClick
        {
            get
            {
                return m_itemLongClick;
            }

            set
            {
                m_itemLongClick = value;
                this.RaisePropertyChanged(() => ItemLongClick);
            }
        }

        public ICommand OpenProjectCommand
        {
            get
            {
                return m_openProjectCommand;
            }

            set
            {
                m_openProjectCommand = value;
                this.RaisePropertyChanged(() => OpenProjectCommand);
            }
        }

        public ObservableCollection<ProjectItemViewModel> Projects
        {
            get
            {
                return m_projects;
            }

            set
            {
                m_projects = value;
                this.RaisePropertyChanged(() => Projects);
            }
        }

        public ObservableCollection<ProjectItemViewModel> SelectedItems
        {
            get
            {
                return m_selectedItems;
            }

            set
            {
                m_selectedItems = value;
                this.RaisePropertyChanged(() => SelectedItems);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clearing raises a Reset, so every item in Projects gets IsSelected set to false.
        /// </summary>
        public void ClearSelection()
        {
            SelectedItems.Clear();
        }

        /// <summary>
        /// Exports the selected projects as whole projects through the data-list screen. A null,
        /// empty or whitespace folder adds no RootDir entry. The selection goes into the bundle
        /// before navigation, and edit mode and the selection are cleared afterwards.
        /// </summary>
        public void ExportToFolder(string folderName = null)
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                // The controller is identified by its full type name as a string, which the
                // receiving screen reads back from the bundle.
                bundle.Data.Add("IFolderSelectionController", typeof(ProjectExportController).ToString());
                if (!string.IsNullOrWhiteSpace(folderName))
                {
                    bundle.Data.Add("RootDir", folderName);
                }

                ProjectExportController.AddToBundle(bundle, SelectedItems.Select(item => item.Project));
                ShowViewModel<DataListViewModel>(bundle);
                IsEditModeEnabled = false;
                SelectedItems.Clear();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Empties the selection and the list, then reloads from the application using the stored
        /// bundle. If InitFromBundle never ran, the null bundle leaves manage mode unchanged and
        /// the list still reloads.
        /// </summary>
        public void Refresh()
        {
            Clean();
            InitFromBundle(m_bundleParameters);
        }

        /// <summary>
        /// clean up memory before page leaves
        /// </summary>
        public void Clean()
        {
            ClearSelection();
            Projects.Clear();
        }

        /// <summary>
        /// Loads the list from the application's project collection. Each project is added inside
        /// its own try, so one failing project is logged and the rest still load. A final re-sort
        /// follows, even though AddProjectItem already sorts after every add.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);
                m_bundleParameters = parameters;
                if (m_bundleParameters != null && m_bundleParameters.Data != null && m_bundleParameters.Data.ContainsKey(PARAM_MANAGE_PROJECTS))
                {
                    IsInManageMode = bool.Parse(m_bundleParameters.Data[PARAM_MANAGE_PROJECTS]);
                }

                var projectManagement = (IProjectManagement)ZenoApp.GetInstance();
                if (Projects != null)
                {
                    Projects.Clear();
                }

                foreach (IProject project in projectManagement.Projects)
                {
                    try
                    {
                        AddProjectItem(project);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }

                ReOrderProjects();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// StorageEditable is "True" unless the project is the active one. The active project
        /// therefore opens with its storage location fixed.
        /// </summary>
        internal void ShowProjectEditViewModel(ProjectItemViewModel project)
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add(ProjectEditViewModel.BundlePrameters.ProjectName, project.Project.Name);
                bundle.Data.Add(ProjectEditViewModel.BundlePrameters.StorageSystem, project.Project.StorageLocation.ToString());
                bundle.Data.Add(ProjectEditViewModel.BundlePrameters.StorageEditable, (ActiveProject != project).ToString());
                this.ShowViewModel<ProjectEditViewModel>(bundle);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// The subscription happens only if the application object implements
        /// IProjectManagementEvents. Otherwise the list changes only through Refresh or
        /// InitFromBundle.
        /// </summary>
        private void RegisterEvents()
        {
            if (ZenoApp.GetInstance() is IProjectManagementEvents)
            {
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectCreated += OnProjectCreated;
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectMoved += OnProjectMoved;
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectDeleted += OnProjectDeleted;
            }
        }

        /// <summary>
        /// Must undo exactly what RegisterEvents added. While subscribed, the application object
        /// holds this view model through its event handlers.
        /// </summary>
        private void UnRegisterEvents()
        {
            if (ZenoApp.GetInstance() is IProjectManagementEvents)
            {
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectCreated -= OnProjectCreated;
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectMoved -= OnProjectMoved;
                ((IProjectManagementEvents)ZenoApp.GetInstance()).OnProjectDeleted -= OnProjectDeleted;
            }
        }


        #region Event Handlers
        /// <summary>
        /// Mirrors SelectedItems into each item's IsSelected flag. Clear raises Reset without the
        /// removed items, so that case clears IsSelected on every item in Projects. Replace and
        /// Move actions are not handled.
        /// </summary>
        private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (ProjectItemViewModel item in args.NewItems)
                        {
                            item.IsSelected = true;
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (ProjectItemViewModel item in args.OldItems)
                        {
                            item.IsSelected = false;
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    {
                        foreach (var item in Projects)
                        {
                            item.IsSelected = false;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// The event can arrive off the main thread, so the removal is dispatched there. The item
        /// is matched by project reference, and an unknown project is ignored. SelectedItems is
        /// left as it is.
        /// </summary>
        private void OnProjectDeleted(IProject project)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                () =>
                    {
                        try
                        {
                            var item = m_projects.FirstOrDefault(i => i.Project == project);
                            if (item != null)
                            {
                                m_projects.Remove(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
        }

        /// <summary>
        /// A moved project is removed from the list the same way as a deleted one. It is matched by
        /// reference and the removal runs on the main thread.
        /// </summary>
        private void OnProjectMoved(IProject project)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                () =>
                    {
                        try
                        {
                            var item = m_projects.FirstOrDefault(i => i.Project == project);
                            if (item != null)
                            {
                                m_projects.Remove(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
        }

        private void OnProjectCreated(IProject project)
        {
            // Set before dispatching, so the sort done inside AddProjectItem already orders by
            // dates only. This puts the new, most recently modified project first.
            m_bShowLastUsedProjectOnTop = false;
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                () =>
                    {
                        try
                        {
                            AddProjectItem(project);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    });
        }
        #endregion

        private void InsertLayers(IMvxBundle bundle)
        {
            // Adds each selected project's layers, together with the owning project, to the same
            // bundle, one call per selected item.
            SelectedItems.ForEach(item => LayerExportControllerBase.BundleParameters.AddToBundle(bundle, item.Project.Layers, item.Project));
        }

        /// <summary>
        /// Same flow as ExportToFolder, except that the bundle carries the selected projects'
        /// layers for ASCII export instead of whole projects.
        /// </summary>
        private void ExportAsciiToFolder(string folderName = null)
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add("IFolderSelectionController", typeof(AsciiExportController).ToString());
                if (!string.IsNullOrWhiteSpace(folderName))
                {
                    bundle.Data.Add("RootDir", folderName);
                }

                InsertLayers(bundle);

                MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
                IsEditModeEnabled = false;
                SelectedItems.Clear();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ExportAsciiToDropbox()
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                // No RootDir is added. The destination is chosen in the Dropbox list screen once
                // authentication finishes.
                bundle.Data.Add("IFolderSelectionController", typeof(AsciiExportCloudStorage).ToString());

                InsertLayers(bundle);
                AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(
                    null,
                    bundle,
                    () => IsEditModeEnabled = false,
                    true,
                    true);
                // Edit mode is turned off right away and again from the callback. The selection is
                // left unchanged here.
                IsEditModeEnabled = false;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Same flow as ExportAsciiToFolder, with the KML export controller named in the bundle.
        /// </summary>
        private void ExportKmlToFolder(string folderName = null)
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add("IFolderSelectionController", typeof(KmlExportController).ToString());
                if (!string.IsNullOrWhiteSpace(folderName))
                {
                    bundle.Data.Add("RootDir", folderName);
                }

                InsertLayers(bundle);

                MvxExtensions.ShowViewModel<DataListViewModel>(bundle);
                IsEditModeEnabled = false;
                SelectedItems.Clear();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Same flow as ExportAsciiToDropbox, with the KML cloud-storage controller. It passes no
        /// owning view model and true as the last argument.
        /// </summary>
        private void ExportKmlToDropbox()
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add("IFolderSelectionController", typeof(KmlExportControllerCloudStorage).ToString());

                InsertLayers(bundle);
                AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(
                    null,
                    bundle,
                    () => IsEditModeEnabled = false,
                    true,
                    true);
                IsEditModeEnabled = false;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Every added item goes through here. A project already wrapped by an item in Projects
        /// (same reference) is skipped, so repeated loads and creation events don't add duplicates.
        /// </summary>
        private void AddProjectItem(IProject project)
        {
            if (Projects.Any(item => item.Project == project))
            {
                return;
            }

            var applicationSettings = ZenoApp.GetInstance().SystemSettings.Get(ApplicationSettings.Name) as ApplicationSettings;
            // The project counts as last used only if both its name and its storage location match
            // the stored settings. A project of the same name in another location does not.
            if (project.Name == applicationSettings.LastUsedProject
                && project.StorageLocation == applicationSettings.LastUsedProjectLocation)
            {
                m_lastUsedProject = project;
            }

            var activeProject = ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;
            var projectItem = new ProjectItemViewModel { Project = project };
            // The lambda captures this item, so the edit screen opened from it always receives the
            // item built here.
            projectItem.ButtonClickCommand = new MvxCommand(() => ShowProjectEditViewModel(projectItem));

            if (activeProject == project)
            {
                ActiveProject = projectItem;
            }

            Projects.Add(projectItem);
            // Replaces Projects with a new sorted collection. Code holding the old collection
            // instance won't see later changes.
            ReOrderProjects();
        }

        private void ExportToDropbox()
        {
            try
            {
                IMvxBundle bundle = new MvxBundle();
                bundle.Data.Add("IFolderSelectionController", typeof(ProjectCloudStorageExportController).ToString());

                ProjectExportController.AddToBundle(bundle, SelectedItems.Select(item => item.Project));
                // Here the selection is cleared only in the callback, so it stays in place until
                // the cloud authentication flow calls back. The callback runs on the check's own
                // thread, so the clearing is marshalled to the main thread.
                AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(
                    this,
                    bundle,
                    () => MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                        {
                            IsEditModeEnabled = false;
                            SelectedItems.Clear();
                        }),
                    true,
                    false);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// file transfer complete event
        /// </summary>
        /// <param name="eventargs">event arguments</param>
        private void OnFileTransferDone(FileTransferEventArgs eventargs)
        {
            // Only the done variant carries file paths. The value of each entry is deleted, and
            // the uploaded message is shown for any kind of event.
            if (eventargs is FileTransferDoneEventArgs)
            {
                var doneArg = eventargs as FileTransferDoneEventArgs;
                foreach (var file in doneArg.FilePaths)
                {
                    File.Delete(file.Value);
                }
            }
            
            this.m_NotificationManager.ShowLong(Strings.ProjectsUploadedMessage);
        }

        /// <summary>
        /// Sorting true before false puts the last-used project first. Ties are broken by newer
        /// modification date, then newer creation date. For example, with last-used A modified
        /// earlier than B, the order is A, B. Without the last-used rule it is B, A. OrderBy is
        /// stable, so items that are fully equal keep their previous order.
        /// </summary>
        private void ReOrderProjects()
        {
            if (m_bShowLastUsedProjectOnTop)
            {
                //order by last used project first, then most recently updated, then newest project
                Projects = new ObservableCollection<ProjectItemViewModel>(
                    Projects.OrderByDescending(item => item.Project == m_lastUsedProject)
                            .ThenByDescending(item => item.Project.ModificationDate)
                            .ThenByDescending(item => item.Project.CreationDate));
            }
            else
            {
                //order by most recently updated, then newest project
                Projects = new ObservableCollection<ProjectItemViewModel>(
                    Projects.OrderByDescending(item => item.Project.ModificationDate)
                        .ThenByDescending(item => item.Project.CreationDate));
            }
        }

        /// <summary>
        /// The same notification object is posted now and updated again on click, so it carries one
        /// fixed ID in both calls.
        /// </summary>
        private void ResumeDownloadNotification(FileTransferEventArgs eventargs)
        {
            INotification resumeNotification = new Notification();
            resumeNotification.ID = 4714;
            resumeNotification.Title = Strings.ProjectUploadPausedTitle;
            resumeNotification.Message = Strings.ProjectUploadPausedMessage;
            ((INotificationMessageEvents)resumeNotification).NotificationClicked += notification =>
                                                {
                                                    // resume the file transfer
                                                    eventargs.FileTransfer.Resume();
                                                    resumeNotification.Title = Strings.ProjectUploadResumedTitle;
                                                    resumeNotification.Message = Strings.ProjectUploadResumedMessage;
                                                    m_NotificationManager.Update(resumeNotification);
                                                };
            m_NotificationManager.Update(resumeNotification);
        }

        /// <summary>
        /// Only detaches the application event handlers. The collections and commands are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            UnRegisterEvents();
        }

        #endregion
        #endregion
    }
}
