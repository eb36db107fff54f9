/*
 * Builds a fixed list of project sources when constructed, adding the SD card and USB entries only
 * if that storage is available at that moment, and exposes it with a command that receives the
 * tapped entry. The entry's ID is cast back to the DataSource enum and mapped to a navigation: the
 * add screen for New, or an archive list screen for Dropbox, the download folder and removable
 * storage. Cancel and every choice end by raising the same OnClosed event. Exceptions while
 * building the list, navigating or cancelling are logged rather than thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Dialog that lists where a project can come from and opens the matching screen. It raises
    /// OnClosed with Cancel after every choice, so the caller closes it whether or not anything was
    /// opened.
    /// </summary>
    public class ProjectManagementSelectSourceViewModel : MvxViewModel, IDialogEvents
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Identifier of the project data sources
        /// </summary>
        enum DataSource
        {
            /// <summary>
            /// Values count up from 0 by position, e.g. Dropbox is 1 and SdCard is 3. They are
            /// stored in the item IDs and cast back in OpenProjectDataSource, so both sides must
            /// use this enum.
            /// </summary>
            New = 0,
            Dropbox,
            ProjectFolder,
            SdCard,
            UsbStorage,
            DownloadFolder,
            Smb,
            OpenStreetMap,
            NorthWestAerialImages
        }

        /// <summary>
        /// Created on the first read of Cancel and reused after that.
        /// </summary>
        MvxCommand m_cmdCancelBtnClicked;
        ObservableCollection<SelectableListViewItem> m_items;
        ICommand m_openDataSource;

        public ProjectManagementSelectSourceViewModel()
        {
            try
            {

                m_items = new ObservableCollection<SelectableListViewItem>();

                //New
                m_items.Add(new SelectableListViewItem
                {
                    Image = "New_Project_Light",
                    Name = Strings.ProjectNew,
                    ID = (int)DataSource.New
                });

                //Dropbox
                m_items.Add(new SelectableListViewItem
                {
                    Image = "Dropbox",
                    Name = Strings.SetDropBoxTitle,
                    ID = (int)DataSource.Dropbox
                });

                //SD-Card
                if (SysUtil.IsExternalStorageAvailable(ExternalStorageKind.SdCard))
                {
                    // Checked only here, so storage attached after the dialog is built does not
                    // show up.
                    m_items.Add(new SelectableListViewItem
                    {
                        Image = "SD",
                        Name = Strings.StorageTypeSdCard,
                        ID = (int)DataSource.SdCard
                    });
                }

                //USB-Storage
                if (SysUtil.IsExternalStorageAvailable(ExternalStorageKind.Usb))
                {
                    m_items.Add(new SelectableListViewItem
                    {
                        Image = "USB",
                        Name = Strings.StorageTypeUsb,
                        ID = (int)DataSource.UsbStorage
                    });
                }

                //Download-Folder
                m_items.Add(new SelectableListViewItem
                {
                    Image = "Downloads_Folder",
                    Name = Strings.DownloadFolder,
                    ID = (int)DataSource.DownloadFolder
                });

            }
            catch (Exception ex)
            {
                // If building the list fails, the entries added so far remain and the command
                // below is still created.
                log.Error(ex);
            }

            // Set outside the try, so the command exists even if building the list fails. A null
            // item makes the ID read throw, and that is only logged.
            OpenDataSource = new MvxCommand<SelectableListViewItem>(OpenProjectDataSource);
        }

        #region Binding Props

        /// <summary>
        /// Entries added to the existing collection notify the view by themselves. The setter is
        /// needed only when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<SelectableListViewItem> Items
        {
            get { return m_items; }
            set
            {
                m_items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public ICommand OpenDataSource
        {
            get
            {
                return m_openDataSource;
            }
            set
            {
                m_openDataSource = value;
                RaisePropertyChanged(() => OpenDataSource);
            }
        }

        /// <summary>
        /// Read from Strings on each access, with no backing field.
        /// </summary>
        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        #endregion

        void OnCancelButtonClicked()
        {
            try
            {
                // Checked for null because the event has no handlers until the caller subscribes.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.Cancel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }


        public ICommand Cancel
        {
            get
            {
                // The same command instance is returned on every read, so bindings that read
                // Cancel twice share one command.
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return m_cmdCancelBtnClicked;
            }
        }

        private void OpenProjectDataSource(SelectableListViewItem itemDataSource)
        {
            try
            {
                // An ID with no matching case skips the switch.
                switch ((DataSource)itemDataSource.ID)
                {
                    //New
                    case DataSource.New:
                        // No bundle is needed, because the add screen starts empty.
                        ShowViewModel<ProjectAddViewModel>();
                        break;

                    //Dropbox
                    case DataSource.Dropbox:
                        MvxBundle mvxbundle1 = new MvxBundle();
                        // Every import route passes the same controller type name under this key,
                        // so the list screen can create the handler for adding a project from a
                        // file.
                        mvxbundle1.Data.Add("IDataTransferController", typeof(ProjectAddFileController).ToString());
                        // Dropbox goes through AuthenticateDropBox, with the list screen as the
                        // type argument, instead of a direct ShowViewModel call.
                        AppCore.AppUtilities.AuthenticateDropBox<ProjectArchiveDropBoxListViewModel>(this, mvxbundle1);
                        break;

                    //Download-Folder
                    case DataSource.DownloadFolder:
                        MvxBundle mvxbundle11 = new MvxBundle();
                        mvxbundle11.Data.Add("IDataTransferController", typeof(ProjectAddFileController).ToString());
                        // No RootDir key is added here, unlike the SD card and USB routes.
                        ShowViewModel<ProjectArchiveDataListViewModel>(mvxbundle11);
                        break;

                    //SD-Card
                    case DataSource.SdCard:
                        MvxBundle mvxbundle2 = new MvxBundle();
                        mvxbundle2.Data.Add("IDataTransferController", typeof(ProjectAddFileController).ToString());
                        string folderPath = SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard);
                        // If the path cannot be resolved, nothing is opened, but the dialog is
                        // still closed below.
                        if (!string.IsNullOrWhiteSpace(folderPath))
                        {
                            // Added only after the path check, so the list screen never receives a
                            // blank root folder.
                            mvxbundle2.Data.Add("RootDir", folderPath);
                            ShowViewModel<ProjectArchiveDataListViewModel>(mvxbundle2);
                        }
                        break;

                    //Usb-Storage
                    case DataSource.UsbStorage:
                        MvxBundle mvxbundle3 = new MvxBundle();
                        mvxbundle3.Data.Add("IDataTransferController", typeof(ProjectAddFileController).ToString());
                        string folderPath2 = SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb);
                        // Same rule as the SD card route: a path that is blank or cannot be
                        // resolved opens nothing.
                        if (!string.IsNullOrWhiteSpace(folderPath2))
                        {
                            mvxbundle3.Data.Add("RootDir", folderPath2);
                            ShowViewModel<ProjectArchiveDataListViewModel>(mvxbundle3);
                        }
                        break;
                }

                // Also reached for IDs with no case, and in that case it closes without opening
                // anything.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.Cancel);
            }
    
            catch (Exception ex)
            {
                // An exception thrown by an OnClosed handler is also caught here, so the dialog
                // may stay open.
                log.Error(ex);
            }
        }

        /// <summary>
        /// Raised with Cancel by both the cancel command and each source choice, so a handler
        /// cannot tell them apart by result.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;
    }
}
