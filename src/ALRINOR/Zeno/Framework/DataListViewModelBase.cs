/*
 * Abstract viewmodel for browsing folders and files through an IFileTransferClient, starting from
 * a root directory given in the navigation bundle. InitFromBundle resolves the file and folder
 * selection controllers and the start and root directories. LoadDataItems then fills Items for
 * CurrentDir, and SelectDataItem either navigates or builds the selection. Choosing files
 * downloads them into a timestamped cache subfolder in one or two transfer stages and hands the
 * local paths to the file selection controller. The controller's events, or the end of the
 * transfer, close the view. Deletion runs on a background thread, and the list is reloaded on the
 * main thread afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using log4net;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.File;
using ALRINOR.Zeno.CloudStorage;
using System.Windows.Input;
using ColorEx = Android.Graphics.Color;
using Android.Graphics;
using Path = System.IO.Path;


namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Base viewmodel class for data filebased selection
	/// previous selection and directory navigation is implemented.
	/// </summary>
	public abstract  class DataListViewModelBase : MvxViewModel,IMultiSelectionViewModel, IMultiSelectionViewModelEvents
	{
		/// <summary>
		/// Static, so all derived viewmodels share one logger, named after this base type because
		/// the initializer runs in its static context.
		/// </summary>
		protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Keys for the navigation bundle. InitFromBundle looks up the same literal strings, so the
		/// IFileSelectionController key really holds the text "IDataTransferController".
		/// </summary>
		public class BundleParameters
		{
			public const String IFileSelectionController = "IDataTransferController";
			public const String IFolderSelectionController = "IFolderSelectionController";
			public const String StartDir = "StartDir";
			public const String RootDir = "RootDir";
		}

		/// <summary>
		/// Each value is a single bit, so values can be combined; All is 1|2|4|8 = 15.
		/// </summary>
		[FlagsAttribute]
		public enum SelectionModeActions
		{
			Delete = 1,
			DeleteMultiSelect = 2,
			Add = 4,
			AddMultiSelect = 8,
			All = Delete | DeleteMultiSelect | Add | AddMultiSelect
		}

		/// <summary>
		/// One list row: a folder, a file, or the synthetic "..." back entry. Parent lets the row
		/// route its own tap back to the owning list.
		/// </summary>
		public class DataItem : SelectableListViewItem, IValidatableItem
		{
			private bool m_isLoading;
			/// <summary>
			/// Starts true, so new rows are selectable. Rows set to false are ignored by both
			/// selection methods, and ReorderDataItems moves invalid files to the end.
			/// </summary>
			private bool m_isValid = true;

			public bool IsDirectory
			{
				get;
				set;
			}

			public bool IsLoading
			{
				get { return m_isLoading; }
				set
				{
					m_isLoading = value;
					RaisePropertyChanged(() => IsLoading);
				}
			}

			public string Path
			{
				get;
				set;
			}

			public bool IsValid
			{
				get { return m_isValid; }
				set
				{
					m_isValid = value;
					RaisePropertyChanged(() => IsValid);
				}
			}

			internal DataListViewModelBase Parent
			{
				get;
				set;
			}

			/// <summary>
			/// Builds a new command on every read. It forwards the row to the parent's
			/// SelectDataSource and does nothing while Parent is null.
			/// </summary>
			public ICommand SelectCommand
			{
				get
				{
					return new MvxCommand(() =>
					{
						if (Parent != null)
						{
							Parent.SelectDataSource.Execute(this);
						}
					});
				}
			}
		}


		protected bool m_bSelectionStarted = false;
		protected Bitmap m_folderIcon;
		protected Bitmap m_fileIcon;
		protected IFileTransferClient m_fileTransferClient;
		protected string m_downloadDir;
		protected string m_rootDownloadDir;
		/// <summary>
		/// Hack. Needed to identify item which was added at first index as backward button
		/// </summary>
		protected DataItem m_backwardItem = null;
		protected IMvxBundle m_bundleParameters;
		private ObservableCollection<DataItem> m_lstSelectedItems;
		protected MvxCommand m_cmdAddData = null;
		protected MvxCommand m_cmdFolderSelected = null;
		protected MvxCommand m_cmdClearSelection = null;
		protected MvxCommand m_cmdDelSelection = null;
		protected MvxCommand<DataItem> m_cmdOpenDataSource = null;
		protected MvxCommand<DataItem> m_cmdSelectItems = null;
		protected IDialogViewModel m_dlgConfirmDelete;
		protected IFileSelectionController m_fileSelectionController;
		protected ObservableCollection<DataItem> m_lstDataItems;
		protected string m_strDirSep;
		protected string m_strRootDir;
		protected string m_strTitle;
		/// <summary>
		/// Keys are lower-case extensions with the dot, plus a "default" fallback entry that
		/// GetIconForFileEnding relies on.
		/// </summary>
		protected Dictionary<string, Bitmap> m_fileEndingBitmapMapping;
		private ZenoVisibility m_progressBarVisibilty;
		private bool m_folderSelectionPossible = false;
		private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
		private SelectionModeActions m_supportedSelections;
		/// <summary>
		/// Makes sure the OnDataItemAddedFinished handler is attached only once per instance, even
		/// though LoadDataItems runs on every navigation.
		/// </summary>
		private bool m_bDataItemAddedHandlerAttached = false;

		protected ProgressIndicatorDialogViewModel m_dialog;
		protected INotificationManager m_NotificationManager;

		public DataListViewModelBase(INotificationManager notificationManager)
		{
			// Downloads go under the app cache directory; OnFilesSelected adds a per-selection
			// subfolder.
			m_rootDownloadDir = Android.App.Application.Context.CacheDir.ToString();
			m_strDirSep = Path.DirectorySeparatorChar.ToString();
			m_progressBarVisibilty = ZenoVisibility.Gone;

			m_NotificationManager = notificationManager;

			try
			{
				// GetTitle returns the text after the last '/'. On Android the separator is "/",
				// so the title starts out empty until a directory is set.
				this.Title = GetTitle(m_strDirSep);
				m_lstSelectedItems = new ObservableCollection<DataItem>();
				m_lstDataItems = new ObservableCollection<DataItem>();

				m_fileEndingBitmapMapping = new Dictionary<string, Android.Graphics.Bitmap>();
				m_fileEndingBitmapMapping.Add(".key", SysUtil.GetImage(Resource.Drawable.ic_licensing_light));
				m_fileEndingBitmapMapping.Add(".zip", SysUtil.GetImage(Resource.Drawable.ic_menu_archive));
				m_fileEndingBitmapMapping.Add(".jpg", SysUtil.GetImage(Resource.Drawable.ic_menu_gallery));
				// Both keys point to the same Bitmap instance rather than loading a second copy.
				m_fileEndingBitmapMapping.Add(".png", m_fileEndingBitmapMapping[".jpg"]);
				m_fileEndingBitmapMapping.Add("default", SysUtil.GetImage(Resource.Drawable.ic_input_get));
				m_strRootDir = "";
				// With root and current both empty, IsPreviousAvailable is false, so no back entry
				// appears before a directory is set.
				this.CurrentDir = "";
				AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
				AcceptCancelMenubarViewModel.IsOkVisible = false;
				AcceptCancelMenubarViewModel.IsCancelVisible = false;
				// Every action is allowed by default; derived classes narrow this through the
				// protected setter.
				SupportedSelections = SelectionModeActions.All;
			}
			catch (Exception ex)
			{
				// A failure is only logged, so the viewmodel still exists, and members assigned
				// after the failing step keep their defaults.
				log.Error(ex);
			}
		}

        /// <summary>
        /// Recycles the native bitmaps held in the extension mapping. Each call is guarded on its
        /// own, so one failure does not stop the rest; the folder and file icon fields are not
        /// touched here.
        /// </summary>
        ~DataListViewModelBase()
        {
             if(m_fileEndingBitmapMapping != null)
             {
                foreach (KeyValuePair<String, Bitmap> item in m_fileEndingBitmapMapping)
                {
                    try
                    {
                         item.Value.Recycle();
                    }
                    catch {}

                }
             }
        }

		public SelectionModeActions SupportedSelections
		{
			get
			{
				return m_supportedSelections;
			}
			protected set
			{
				m_supportedSelections = value;
				RaisePropertyChanged(() => SupportedSelections);
			}
		}

		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel
		{
			get { return m_acceptCancelMenubarViewModel; }
			set
			{
				m_acceptCancelMenubarViewModel = value;
				RaisePropertyChanged(() => AcceptCancelMenubarViewModel);
			}
		}
		/// <summary>
		/// Created on first read and cached, so bindings always get the same instance. The other
		/// command properties, except AddFolderCommand, follow this pattern.
		/// </summary>
		public ICommand AddData
		{
			get { m_cmdAddData = m_cmdAddData ?? new MvxCommand(new System.Action(OnFilesSelected)); return m_cmdAddData; }
		}

		public String CurrentDir
		{
			get;
			protected set;
		}

        public ICommand FolderSelectedCommand
        {
            get { m_cmdFolderSelected = m_cmdFolderSelected ?? new MvxCommand(new System.Action(FolderSelected)); return m_cmdFolderSelected; } 
        }
		/// <summary>
		/// Only the lengths are compared, so CurrentDir is assumed to lie under the root. For
		/// example, root "/r" and current "/r/a/" gives 5 &gt; 2, so the result is true.
		/// </summary>
		public Boolean IsPreviousAvailable
		{
			get
			{
				return CurrentDir.Length > m_strRootDir.Length;
			}
		}

		public ObservableCollection<DataItem> Items
		{
			get { return m_lstDataItems; }
			set
			{
				m_lstDataItems = value;
				RaisePropertyChanged(() => Items);
			}
		}

		public ZenoVisibility ProgressBarVisibilty
		{
			get { return m_progressBarVisibilty; }
			set
			{
				m_progressBarVisibilty = value;
				RaisePropertyChanged(() => ProgressBarVisibilty);
			}
		}

		public ICommand SelectDataSource
		{
			get { m_cmdOpenDataSource = m_cmdOpenDataSource ?? new MvxCommand<DataItem>(new System.Action<DataItem>(SelectDataItem)); return m_cmdOpenDataSource; }
		}

		public ObservableCollection<DataItem> SelectedItems
		{
			get { return m_lstSelectedItems; }
			set
			{
				m_lstSelectedItems = value;
				RaisePropertyChanged(() => SelectedItems);
			}
		}

		public String Title
		{
			get { return m_strTitle; }
			set
			{
				m_strTitle = value;
				RaisePropertyChanged(() => Title);
			}
		}

		public Boolean FolderSelectionPossible
		{
			get
			{
				return m_folderSelectionPossible;
			}
			set
			{
				m_folderSelectionPossible = value;
				RaisePropertyChanged(() => FolderSelectionPossible);
			}
		}

		public Boolean SelectionStarted
		{
			get { return m_bSelectionStarted; }
			set
			{
				m_bSelectionStarted = value;
				RaisePropertyChanged(() => SelectionStarted);
			}
		}

		/// <summary>
		/// Unlike the cached commands, this one returns a new instance on every read.
		/// </summary>
		public ICommand AddFolderCommand
		{
			get
			{
				return new MvxCommand(new System.Action(AddFolder));
			}
		}

		internal IFolderSelectionController FolderSelectionController
		{
			get;
			set;
		}

		#region IMultiSelectionViewModelEvents
		public event MultiSelectionViewModelEvents.OnSelectionChangedEventHandler OnSelectionChanged;
		public event MultiSelectionViewModelEvents.OnSelectionStartedEventHandler OnSelectionStarted;
		#endregion

		#region IMultiSelectionViewModel
		public ICommand ClearSelection
		{
			get
			{
				m_cmdClearSelection = m_cmdClearSelection ?? new MvxCommand(new System.Action(ClearDataSelection));
				return m_cmdClearSelection;
			}
		}

		public ICommand DeleteSelection
		{
			get
			{
				m_cmdDelSelection = m_cmdDelSelection ?? new MvxCommand(new System.Action(DeleteData)); return m_cmdDelSelection;
			}
		}

		public ICommand SelectItems
		{
			get
			{
				m_cmdSelectItems = m_cmdSelectItems ?? new MvxCommand<DataItem>(new System.Action<DataItem>(SelectDataItems)); return m_cmdSelectItems;
			}
		}

		public ICommand ShareSelection
		{
			get { return null; }
		}
		#endregion
		/// <summary>
		/// Walks up one level and never goes above the root. Trace with root "/r" and current
		/// "/r/a/b/": the trailing slash is trimmed to "/r/a/b", idx is 4 &gt; 2, and the result is
		/// "/r/a/". From there it trims to "/r/a", idx is 2 (not &gt; 2), so it falls back to "/r".
		/// It returns false, changing nothing, when already at the root.
		/// </summary>
		public virtual Boolean GoToPrevious()
		{
			if (IsPreviousAvailable)
			{
				if (CurrentDir.EndsWith("/"))
				{
					CurrentDir = CurrentDir.Remove(CurrentDir.Length - 1);
				}
				Int32 idx = CurrentDir.LastIndexOf('/');
				CurrentDir = idx > m_strRootDir.Length ? CurrentDir.Substring(0, idx + 1) : m_strRootDir;

				Title = GetTitle(CurrentDir);
				LoadDataItems();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows a progress dialog, then hands the directory to the folder controller. The view
		/// closes when either the dialog closes or the controller reports completion. The cast
		/// result is used directly, so the controller must implement
		/// IFolderSelectionControllerEvents. Handlers are added again on each call.
		/// </summary>
		public void OnFolderSelected(string currentDir)
		{
			AppUtilities.ShowProgressDialog(this, FolderSelectionController).OnClose += (object sender, EventArgs args) => Close(this);

			(FolderSelectionController as IFolderSelectionControllerEvents).OnFolderSelectedFinished += (string path) =>
			{
				Close(this);
			};

			FolderSelectionController.OnFolderSelected(currentDir);
		}
		/// <summary>
		/// Reloads CurrentDir from the transfer client, which drops any rows and selection state
		/// held in Items.
		/// </summary>
		public virtual void Refresh()
		{
			LoadDataItems();
		}

		/// <summary>
		/// Moves every invalid file to the bottom. It works on an array snapshot because moving
		/// while enumerating the live collection is not allowed. Invalid rows keep their relative
		/// order: with a(invalid), b, c(invalid), moving a gives b,c,a and then moving c gives
		/// b,a,c. The lock covers calls from controller callbacks.
		/// </summary>
		public void ReorderDataItems()
		{
			lock (m_lstDataItems)
			{
				foreach (var item in m_lstDataItems.ToArray())
				{
					if (!item.IsDirectory && !item.IsValid)
					{
						// The target index is read when the move is queued, while the actual move
						// is done on the UI thread.
						m_lstDataItems.MoveOnUiThread(item, m_lstDataItems.Count-1);
					}
				}
			}
		}
		/// <summary>
		/// Reads the bundle in a fixed order. The file controller is resolved first and gets an
		/// indeterminate circular progress dialog. The folder controller is resolved next and
		/// initialised with the whole bundle. The directories are read last, with RootDir after
		/// StartDir, so when both are present CurrentDir ends at the root. Any exception is logged
		/// and the rest is skipped.
		/// </summary>
		protected override void InitFromBundle(IMvxBundle parameters)
		{
			try
			{
				base.InitFromBundle(parameters);

				if (parameters.Data.ContainsKey("IDataTransferController"))
				{
					m_fileSelectionController = AppUtilities.GetInstance<IFileSelectionController>(parameters.Data["IDataTransferController"]);
					m_dialog = this.GetProgressDialog(m_fileSelectionController);
					m_dialog.Type = ProgressIndicatorDialogViewModel.IndicatorType.Circle;
					m_dialog.Indeterminate = true;
				}

				if (parameters.Data.ContainsKey("IFolderSelectionController"))
				{
					FolderSelectionController = AppUtilities.GetInstance<IFolderSelectionController>(parameters.Data["IFolderSelectionController"]);
					if (FolderSelectionController != null)
					{
						FolderSelectionController.Init(parameters);
					}

					if (FolderSelectionController is IFolderSelectionControllerEvents)
					{
						//error handling
						(FolderSelectionController as IFolderSelectionControllerEvents).OnFolderSelectedError += (String message) => { InvokeOnMainThread(() => NotificationManager.GetInstance().Add(new Notification(message, ""))); };
					}
				}

				if (parameters.Data.ContainsKey("StartDir"))
				{
					this.CurrentDir = parameters.Data["StartDir"];
					this.Title = GetTitle(CurrentDir);
				}
				if (parameters.Data.ContainsKey("RootDir"))
				{
					m_strRootDir = parameters.Data["RootDir"];
					this.CurrentDir = m_strRootDir;
					this.Title = GetTitle(CurrentDir);
				}

				m_folderIcon = SysUtil.GetImage(Resource.Drawable.folder_general);

				// An IconId above zero means the controller supplies its own file icon, which then
				// overrides the extension mapping for every file.
				if (m_fileSelectionController != null && m_fileSelectionController.IconId > 0)
				{
					m_fileIcon = SysUtil.GetImage(m_fileSelectionController.IconId);

				}
				base.InitFromBundle(parameters);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// The controller's icon wins when set. Otherwise the extension is lower-cased and looked
		/// up, so ".JPG" gives the gallery bitmap and ".txt" falls back to "default".
		/// </summary>
		protected Bitmap GetIconForFileEnding(String extension)
		{
			extension = extension.ToLower();
			if (m_fileIcon != null)
			{
				return m_fileIcon;
			}
			if (!m_fileEndingBitmapMapping.ContainsKey(extension))
			{
				return m_fileEndingBitmapMapping["default"];
			}
			else
			{
				return m_fileEndingBitmapMapping[extension];
			}
		}

		#region protected methods
		/// <summary>
		/// Turns selection mode off and empties the list, so listeners get a count of 0. The
		/// IsSelected flag is then reset on every row.
		/// </summary>
		protected void ClearDataSelection()
		{
			try
			{
				this.SelectionStarted = false;
				m_lstSelectedItems.Clear();

				FireOnSelectionChangedEvent();

				foreach (var dataItem in m_lstDataItems)
				{
					dataItem.IsSelected = false;
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}


		/// <summary>
		/// Snapshots the selection before starting the thread so later taps do not change what is
		/// deleted. Folders are deleted directly. Each file is expanded by the controller into one
		/// or more paths, and each path is deleted.
		/// </summary>
		protected virtual void DeleteSelectedItems()
		{
			this.ProgressBarVisibilty = ZenoVisibility.Visible;
			var itemsToDelete = SelectedItems.ToArray();
			new Thread(new ThreadStart(delegate
			{
				if (m_fileTransferClient == null)
				{
					return;
				}
				try
				{
					foreach (var dataItem in itemsToDelete)
					{
						if (dataItem.IsDirectory)
						{
							m_fileTransferClient.DeleteFolder(dataItem.Path);
						}
						else
						{
							m_fileSelectionController.GetFilesToDelete(dataItem.Path).ForEach(item => { m_fileTransferClient.DeleteFile(item); });
						}
					}
				}
				catch (Exception ex)
				{
					log.Error(ex);
					this.InvokeOnMainThread(() => { ProgressBarVisibilty = ZenoVisibility.Gone; });
					return;
				}

				// On success the list is reloaded and the selection cleared on the main thread,
				// since both touch bound collections. Cloud controllers also show their success
				// message.
				this.InvokeOnMainThread(delegate
				{
					try
					{
						LoadDataItems();
						ClearDataSelection();

						var cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;
						if (cloudProvider != null)
					
						{
							m_NotificationManager.ShowLong(cloudProvider.FilesDeleteSuccessMessage);
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				});
			})).Start();
		}

		/// <summary>
		/// Returns the text after the last '/': "/r/a" gives "a". With no slash, idx is -1 and the
		/// whole string is returned.
		/// </summary>
		protected virtual String GetTitle(String path)
		{
			int idx = path.LastIndexOf('/');
			return path.Substring(idx + 1, path.Length - idx - 1);
		}

		/// <summary>
		/// Loads the folders and the visible files of CurrentDir.
		/// </summary>
		protected virtual void LoadDataItems()
		{
			// Rebuilds Items in this order: back entry, folders, then files. Changes to the
			// collection are posted to the UI thread. m_fileTransferClient must be set, because it
			// is used here without a check.
			m_lstDataItems.ClearOnUiThread();

			if (IsPreviousAvailable)
			{
				// Locked, so multi-selection cannot add it, and it is recognised by reference when
				// tapped.
				m_backwardItem = new DataItem()
				{
					Name = "...",
					IsDirectory = true,
					Image = "Menu_Back_Light",
					IsLocked = true,
					Parent=this
				};


				m_lstDataItems.AddOnUiThread(m_backwardItem);
			}

			try
			{
				ProgressBarVisibilty = ZenoVisibility.Visible;
				List<IFolder> folders = m_fileTransferClient.GetFolders(CurrentDir);

				// No controller means no files are listed. A null VisibleFileEndings lists every
				// file. Otherwise the full name must end with one of the endings, ignoring case,
				// so "A.ZIP" matches ".zip".
				var files = (m_fileSelectionController != null ? m_fileTransferClient.GetFiles(CurrentDir) : new List<IFile>()).Where(item => m_fileSelectionController != null && (m_fileSelectionController.VisibleFileEndings == null || m_fileSelectionController.VisibleFileEndings.Any(ending => item.FullName.EndsWith(ending, StringComparison.OrdinalIgnoreCase)))).ToArray();

				foreach (var folder in folders)
				{
					var item = new DataItem()
					{
						Name = folder.Name,
						Image = "Folder_General",
						IsLocked = true,
						IsDirectory = true,
						Path = folder.Path,
						RadioButtonVisibility = ZenoVisibility.Gone,
						IsButtonVisible = false,
						Parent=this

					};

					this.Items.AddOnUiThread(item);
					// Cloud controllers get each folder together with its row, and can update the
					// row.
					if (m_fileSelectionController is ICloudStorageFileSelectionController)
					{
						((m_fileSelectionController as ICloudStorageFileSelectionController)).OnDataItemAdded(folder, item);
					}
				}

				foreach (var file in files)
				{
					DataItem item = new DataItem()
					{
						Name = file.Name,
						Path = file.Path,
						Image = GetImageForFileEnding(System.IO.Path.GetExtension(file.Path)),
						RadioButtonVisibility = ZenoVisibility.Gone,
						IsButtonVisible = false,
						IsLoading = false,
						Parent = this
					};

					this.Items.AddOnUiThread(item);

					var cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;

					if (cloudProvider != null)
					{
						// Controllers that report completion keep the file row in a loading state
						// until the finished event fires. The event handler clears the flag and
						// reorders, because the controller may have marked the row invalid.
						if (cloudProvider is ICloudStorageFileSelectionControllerEvents) 
						{
							item.IsLoading = true;
							if (!m_bDataItemAddedHandlerAttached)
							{
								m_bDataItemAddedHandlerAttached = true;
								(cloudProvider as ICloudStorageFileSelectionControllerEvents).OnDataItemAddedFinished += (addedItem) =>
									{
										(addedItem as DataItem).IsLoading = false;
										ReorderDataItems(); 
									};
							}
						}

						cloudProvider.OnDataItemAdded(file, item); 
					}
				}


				// Reorders once more for controllers that update rows synchronously.
				ReorderDataItems();
				ProgressBarVisibilty = ZenoVisibility.Gone;
			}
			catch (Exception ex)
			{
				log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Maps a file extension to an image resource name, ignoring case: "x.DXF" gives ".dxf" and
		/// so "CAD". A file without an extension gives "" and so "Globe_Light"; unknown extensions
		/// give "File".
		/// </summary>
		private String GetImageForFileEnding(string ext)
		{
			ext = ext.ToLower();

			switch (ext)
			{
				case "":
					return "Globe_Light";
				case ".key":
					return "Licensing_Light";
				case ".zip":
					return "ZIP_b";
				case ".kml":
					return "KML_b";
				case ".shp":
					return "SHP_b";
				case ".asc":
					return "ASC_b";
				case ".zdm":
					return "ZDM";
				case ".prj":
					return "PRJ";
				case ".dwg":
				case ".dxf":
					return "CAD";
				case ".txt":
					return "TXT_b";
				case ".csv":
					return "TXT_b";
				case ".jpg":
					return "Menu_Gallery";
				case ".png":
					return "Menu_Gallery";
				default:
					return "File";
			}
		}

		/// <summary>
		/// Wires controller events so the view closes when the controller finishes or cancels.
		/// These handlers are added again on each call. A controller without events closes the view
		/// at once, but the download still starts.
		/// </summary>
		protected virtual void OnFilesSelected()
		{
			try
			{
				if (m_fileSelectionController is IFileSelectionControllerEvents)
				{
					(m_fileSelectionController as IFileSelectionControllerEvents).OnFilesSelectionStarted += delegate
					{

						if (m_dialog != null)
						{
							this.ShowDialogViewModel(m_dialog);
							m_dialog.OnCancelButtonClick += (object sender, EventArgs args) => Close(this);
						}
					};

					(m_fileSelectionController as IFileSelectionControllerEvents).OnFilesSelectionFinished += delegate
					{
						Close(this);
					};

					(m_fileSelectionController as IFileSelectionControllerEvents).OnFilesSelectionCanceled += delegate
					{
						Close(this);
					};
				}
				else
				{
					Close(this);
				}
				// Snapshots the remote paths of the selected files only; folders are left out.
				var files = this.SelectedItems.Where(item => !item.IsDirectory).Select(item => item.Path).ToArray();
				System.Threading.Tasks.Task searchTask = new System.Threading.Tasks.Task(delegate
				{
					try
					{
						ICloudStorageFileSelectionController cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;
						if (cloudProvider != null)
						{
							m_NotificationManager.ShowLong(cloudProvider.FilesSelectedMessage);
						}

						IFileTransfer fileTransfer = null;
						// The format goes down to the second, so each selection downloads into its
						// own subfolder of the cache directory.
						m_downloadDir = m_rootDownloadDir + '/' + DateTime.Now.ToString("yyyyMMdd_HHmmss");

						this.ShowDialogViewModel(m_dialog);

						foreach (string filePath in files)
						{
							// Splits each path into its folder and its file name. For example,
							// "/r/a/x.shp" downloads from "/r/a" with a filter on "x.shp". The
							// per-file transfers are chained with CombineDownloads into one
							// transfer.
							IFileTransfer ft = m_fileTransferClient.Download(filePath.Substring(0, filePath.LastIndexOf('/')), m_downloadDir, new FileNameTransferFilter(System.IO.Path.GetFileName(filePath), false));
							fileTransfer = (fileTransfer != null) ? m_fileTransferClient.CombineDownloads(fileTransfer, ft) : ft;
						}
						DownloadVisibleFiles(fileTransfer);
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				});
				searchTask.Start();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		#endregion

		#region private methods
		/// <summary>
		/// The confirmation dialog and its OnClosed handler are created once and reused, so the
		/// handler is never attached twice.
		/// </summary>
		private void DeleteData()
		{
			try
			{
				if (m_dlgConfirmDelete == null)
				{
					m_dlgConfirmDelete = new ConfirmationDialogViewModel();

					m_dlgConfirmDelete.Title = Strings.FileDeleteConfirmTitle;
					m_dlgConfirmDelete.Message = Strings.FileDeleteConfirmMessage;

					((IDialogEvents)m_dlgConfirmDelete).OnClosed += new DialogEvents.OnClosedEventHandler(DlgConfirmDelete_OnClosed);
				}
				this.ShowDialogViewModel((MvxViewModel)m_dlgConfirmDelete);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Obsolete when IDialogService is used
		/// </summary>
		[Obsolete("Obsolete when IDialogService is used")]
		private void DlgConfirmDelete_OnClosed(DialogViewResult result)
		{
			try
			{
				if (result == DialogViewResult.OK)
				{
					DeleteSelectedItems();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
		/// <summary>
		/// Passes the current selection count to listeners.
		/// </summary>
		private void FireOnSelectionChangedEvent()
		{
			if (OnSelectionChanged != null)
			{
				OnSelectionChanged(m_lstSelectedItems.Count);
			}
		}

		/// <summary>
		/// Passes CurrentDir to the folder controller and closes the view once that call returns.
		/// </summary>
		private void FolderSelected()
		{
			try
			{
				AppUtilities.ShowProgressDialog(this, FolderSelectionController).OnCancelButtonClick += (object sender, EventArgs args) => Close(this);

				FolderSelectionController.OnFolderSelected(CurrentDir);

				Close(this);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// In selection mode a tap toggles the row. Locked rows (folders and the back entry) cannot
		/// be added but can be removed. Outside selection mode, the back entry goes up a level, a
		/// folder is opened, and a file becomes the only selected item and starts the download.
		/// Files are ignored when there is no file controller. Invalid rows are ignored throughout.
		/// </summary>
		private void SelectDataItem(DataItem itemData)
		{
			try
			{
				if (!itemData.IsValid) return;

				if (m_bSelectionStarted)
				{
					if (itemData.IsSelected)
					{
						itemData.IsSelected = false;
						m_lstSelectedItems.Remove(itemData);
					}
					else
					{
						if (itemData.IsLocked)
						{
							return;
						}
						itemData.IsSelected = true;
						m_lstSelectedItems.Add(itemData);
					}
					FireOnSelectionChangedEvent();
				}
				else
				{
					try
					{
						//select backward
						if (m_backwardItem == itemData)
						{
							GoToPrevious();
							return;
						}

						//select directory -> just navigate to directory
						if (itemData.IsDirectory == true)
						{
							this.CurrentDir = itemData.Path;
							this.Title = GetTitle(itemData.Path);
							LoadDataItems();
						}
						else if (m_fileSelectionController != null)
						{
							//select file
							this.SelectedItems.Clear();
							this.SelectedItems.Add(itemData);
							OnFilesSelected();
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Starts, or restarts, multi-selection with this single row, then fires the started event
		/// before the changed event. Locked rows, invalid rows and a missing file controller are
		/// ignored.
		/// </summary>
		private void SelectDataItems(DataItem itemData)
		{
			try
			{
				//only valid files are selectable
				if (!itemData.IsValid || m_fileSelectionController == null || itemData.IsLocked)
				{
					return;
				}

				if (m_bSelectionStarted)
				{
					m_lstSelectedItems.Clear();
				}

				this.SelectionStarted = true;
				itemData.IsSelected = true;
				m_lstSelectedItems.Add(itemData);
				if (OnSelectionStarted != null)
				{
					OnSelectionStarted();
				}
				FireOnSelectionChangedEvent();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
		/// <summary>
		/// Handles the first download stage and attaches every handler before calling Start, so no
		/// event is missed.
		/// </summary>
		private void DownloadVisibleFiles(IFileTransfer fileTransfer)
		{
			var events = fileTransfer as IFileTransferEvents;
			if (events != null)
			{
				INotification notification = new Notification("", "");
				notification.ID = 10005;

				events.OnTransferDone += (eventargs) =>
				{
					// Progress is set to -1 as soon as the stage ends.
					m_dialog.Progress = -1;

					if (!(eventargs is FileTransferDoneEventArgs))
						return;

					var filesBuffer = (eventargs as FileTransferDoneEventArgs).FilePaths;

					if (m_fileSelectionController == null)
					{
						Close(this);
						return;
					}

					// The controller receives the local paths and may return more file names to
					// fetch. Those are downloaded from the folder of the first key, so every extra
					// file comes from that one folder.
					var visibleFiles = m_fileSelectionController.OnVisibleFilesSelected(filesBuffer.Select(item => item.Value).ToArray());
					if (visibleFiles != null && visibleFiles.Length > 0)
					{
						var firstKey = filesBuffer.FirstOrDefault().Key;
						IFileTransfer fileTransferFiltered = null;
						String path = firstKey.Substring(0, firstKey.LastIndexOf("/"));
						foreach (string filePath in visibleFiles)
						{
							IFileTransfer ft = m_fileTransferClient.Download(path, m_downloadDir, new FileNameTransferFilter(filePath, false));
							fileTransferFiltered = (fileTransferFiltered != null) ? m_fileTransferClient.CombineDownloads(fileTransferFiltered, ft) : ft;
						}
						// The second stage gets the paths already downloaded, so the controller
						// ends up with both sets in one call.
						DownloadFiles(fileTransferFiltered, ((FileTransferDoneEventArgs)eventargs).FilePaths.Select(item => item.Value).ToArray());
					}
					else if (eventargs is FileTransferDoneEventArgs)
					{
						log.Debug("file transfer done");

						if (m_fileSelectionController != null)
						{
							try
							{
								m_fileSelectionController.OnFilesSelected(((FileTransferDoneEventArgs)eventargs).FilePaths.Select(item => item.Value).ToArray());
							}
							catch (Exception ex)
							{
								log.Error(ex);
							}
						}
					}
					// Controllers with events close the view themselves through the handlers in
					// OnFilesSelected.
					if (!(m_fileSelectionController is IFileSelectionControllerEvents))
					{
						Close(this);
					}

				};

				events.OnTransferProgress += (eventargs) =>
				{
					if (eventargs is FileTransferProgressEventArgs)
					{
						if (m_dialog != null)
						{
							ICloudStorageFileSelectionController cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;
							if (cloudProvider != null)
							{
								m_dialog.Title = cloudProvider.DownloadProgressMessage;
                                m_dialog.BeforeProgessInfo = ALRINOR.SystemUtilities.FileSizeExtension.ToPrettySize((eventargs as FileTransferProgressEventArgs).BytesRead, 2);
							}
						}
					}
				};

				// Shows only the cancel button on the dialog; cancel stops the transfer and closes
				// the dialog.
				events.OnTransferStarted += (eventargs) => 
				{
					m_dialog.ShowMenuBar = true;
					m_dialog.AcceptCancelMenubarViewModel.IsOkVisible = false;
					m_dialog.OnCancelButtonClick += (object sender, EventArgs args) => { eventargs.FileTransfer.Stop(); m_dialog.Close(); };
				};
				// A paused or stopped transfer offers a resume notification.
				events.OnTransferPaused += ResumeDownloadNotification;
				events.OnTransferStopped += ResumeDownloadNotification;
			}
			fileTransfer.Start();
		}

		/// <summary>
		/// Second download stage. It shows a notification while the transfer runs and changes that
		/// same notification to the success text for cloud controllers.
		/// </summary>
		private void DownloadFiles(IFileTransfer fileTransfer, string[] alreadyDownloaded)
		{
			var events = fileTransfer as IFileTransferEvents;
			if (events != null)
			{
				INotification notification = new Notification("", "");
				notification.ID = 10005;
			
				InvokeOnMainThread(() =>
					{
						NotificationManager.GetInstance().Add(notification);
					});

				events.OnTransferDone += (eventargs) =>
				{
					if (eventargs is FileTransferDoneEventArgs)
					{
						var cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;

						if (cloudProvider != null)
						{
							m_NotificationManager.ShowLong(cloudProvider.FilesDownloadSuccess);
							notification.Title = cloudProvider.FilesDownloadSuccess;
							notification.Message = "";

							InvokeOnMainThread(() =>
								{
									NotificationManager.GetInstance().Update(notification);
								});
						}

						log.Debug("file transfer done");
						if (m_fileSelectionController != null)
						{
							// New local paths come first, followed by those from the first stage.
							m_fileSelectionController.OnFilesSelected(((FileTransferDoneEventArgs)eventargs).FilePaths.Select(item => item.Value).Concat(alreadyDownloaded).ToArray());	
						}
					}
					if (!(m_fileSelectionController is IFileSelectionControllerEvents))
					{
						Close(this);
					}
				};

				events.OnTransferProgress += (eventargs) =>
				{
					if (eventargs is FileTransferProgressEventArgs)
					{
						if (m_dialog != null)
						{
							ICloudStorageFileSelectionController cloudProvider = m_fileSelectionController as ICloudStorageFileSelectionController;
							if (cloudProvider != null)
							{
								m_dialog.Title = cloudProvider.DownloadProgressMessage;
								m_dialog.BeforeProgessInfo = ALRINOR.SystemUtilities.FileSizeExtension.ToPrettySize((eventargs as FileTransferProgressEventArgs).BytesRead, 2);
							}
						}
					}
				};

				// Cancel only stops the transfer here, and it does not close the dialog.
				events.OnTransferStarted += (eventargs) => m_dialog.OnCancelButtonClick += (object sender, EventArgs args) => { eventargs.FileTransfer.Stop(); };
				events.OnTransferPaused += ResumeDownloadNotification;
				events.OnTransferStopped += ResumeDownloadNotification;
			}
			fileTransfer.Start();
		}

		/// <summary>
		/// Only cloud controllers get this. Tapping the notification resumes the same transfer and
		/// switches the text to the resumed title and message; updates go through the main thread.
		/// </summary>
		private void ResumeDownloadNotification(FileTransferEventArgs eventargs)
		{
			ICloudStorageFileSelectionController controller = m_fileSelectionController as ICloudStorageFileSelectionController;
			if (controller != null)
			{
				INotification resumeNotification = new Notification();
				resumeNotification.ID = 10006;
				resumeNotification.Title = controller.ResumeDownloadTitle;
				resumeNotification.Message = controller.ResumeDownloadMessage;
				(resumeNotification as INotificationMessageEvents).NotificationClicked += (notification) => 
				{
					eventargs.FileTransfer.Resume();
					resumeNotification.Title = controller.ResumedDownloadTitle;
					resumeNotification.Message = controller.ResumedDownloadMessage;
					InvokeOnMainThread(() =>
						{
							NotificationManager.GetInstance().Update(resumeNotification);
						});
				};

				InvokeOnMainThread(() =>
					{
						NotificationManager.GetInstance().Update(resumeNotification);
					});
			}
		}

		/// <summary>
		/// Asks for a folder name and creates the folder only on OK.
		/// </summary>
		private void AddFolder()
		{
			try
			{
				EnterTextViewModel vm = new EnterTextViewModel();
				vm.OnClosed += (e) =>
				{
					try
					{
						if (e == DialogViewResult.OK)
						{
							TryCreateFolder(vm.Text);
						}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				};
				MvxExtensions.ShowDialogViewModel(null, vm);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
		/// <summary>
		/// Creates the folder on the local file system under CurrentDir. CreateDirectory also
		/// builds any missing parent folders and does nothing if the folder already exists. The
		/// list is then reloaded, and failures are only logged.
		/// </summary>
		private void TryCreateFolder(String folderName)
		{
			try
			{
				Directory.CreateDirectory(Path.Combine(CurrentDir, folderName));
				LoadDataItems();
			}
			catch (Exception e)
			{
				log.ErrorFormat("Error creating folder: {0}", e);
			}
		}
		#endregion
	}
}
