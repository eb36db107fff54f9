/*
 * Builds the add-layer menu. The constructor fills Items with one entry per data source and drops
 * the SD card and USB entries when that storage is not available. The view binds Items, Cancel and
 * OpenDataSource. Choosing an entry runs OpenLayerDataSource, which maps the item's ID back to
 * DataSource and shows the matching screen. For file sources it passes a bundle that holds the
 * controller type name and, for external storage, a root directory. Errors in the constructor and
 * commands are logged, not rethrown.
 */
using System;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ALRINOR.Zeno.Map;
using log4net;
using System.Reflection;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Dialog model that lists the data sources a layer can be added from and opens the chosen one.
    /// </summary>
    internal class AddDataViewModel : MvxViewModel, IDialogEvents
    {
        private IMap m_map;
        private MvxCommand m_cmdCancelBtnClicked;
        private MvxCommand<SelectableListViewItem> m_cmdShowSetting;
        private ObservableCollection<SelectableListViewItem> m_lstSettingsItems;
        public AddDataViewModel()
        {
              // Any failure in the constructor is logged and leaves Items empty or partly filled,
              // since the observable collection is only filled at the end.
              try
            {
            m_lstSettingsItems = new ObservableCollection<SelectableListViewItem>();

            // ID stores the DataSource value as an int, so OpenLayerDataSource can still map an
            // item correctly after entries are removed; only RemoveAt depends on the position in
            // this list.
            List<SelectableListViewItem> settingsItems = new List<SelectableListViewItem>
            {
                new SelectableListViewItem { Image = "New_Feature_Class", Name = Strings.NewLayer, ID = (int)DataSource.New },
                new SelectableListViewItem { Image = "Project_Folder", Name = Strings.Project, ID = (int)DataSource.Project },
                   new SelectableListViewItem { Image = "Dropbox", Name = Strings.SetDropBoxTitle, ID = (int)DataSource.Dropbox },
                 new SelectableListViewItem { Image = "SD", Name = Strings.StorageTypeSdCard, ID = (int)DataSource.SdCard },
                 new SelectableListViewItem { Image = "USB", Name = Strings.StorageTypeUsb, ID = (int)DataSource.UsbStorage },
                new SelectableListViewItem() { Image = "Downloads_Folder", Name = Strings.DownloadFolder, ID = (int)DataSource.DownloadFolder },
                new SelectableListViewItem { Image = "Layer_Wms", Name = Strings.WebMapService, ID = (int)DataSource.WebMapService },

            };
            // Items are removed by their enum value, which works only while the list order matches
            // DataSource. USB (index 4) must be removed before SD (index 3), because removing SD
            // first would shift USB to a different index.
            if (!SysUtil.IsExternalStorageAvailable(ExternalStorageKind.Usb))
                settingsItems.RemoveAt((int)DataSource.UsbStorage);
            if (!SysUtil.IsExternalStorageAvailable(ExternalStorageKind.SdCard))
                settingsItems.RemoveAt((int)DataSource.SdCard);
            // The application must implement IZenoMobileApplication, or the cast throws; because
            // this comes before the copy loop, that failure leaves Items empty.
            m_map = ((IZenoMobileApplication)ZenoApp.GetInstance()).Map;

            // The backing field is filled directly, so no PropertyChanged is raised during
            // construction.
            foreach (SelectableListViewItem item in settingsItems)
                m_lstSettingsItems.Add(item);
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
        } 

        public string CancelButtonText
        {
            get
            {
                return Strings.Cancel;
            }
        }

        private void OnCancelButtonClicked()
        {
            try
            {
                // With no subscriber, Cancel has no effect.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.Cancel);
            }
            catch (Exception e)
            {
               log.Error(e);
            }
        }
        public ICommand Cancel
        {
            get
            {
                // The command is created on first access and then reused, so every binding gets
                // the same instance.
                m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(() =>
                {
                    OnCancelButtonClicked();
                }
                    );
                return m_cmdCancelBtnClicked;
            }
        }

        public ObservableCollection<SelectableListViewItem> Items
        {
            get
            {
                return m_lstSettingsItems;
            }
            set
            {
                m_lstSettingsItems = value;
                // Replacing the whole collection raises PropertyChanged so the bound list rebinds;
                // adds and removes inside it notify through ObservableCollection itself.
                RaisePropertyChanged(() => Items);
            }
        }

        public ICommand OpenDataSource
        {
            get
            {
                // The bound list passes the tapped item as the command parameter.
                m_cmdShowSetting = m_cmdShowSetting ?? new MvxCommand<SelectableListViewItem>((itemDataSource) =>
                {
                    OpenLayerDataSource(itemDataSource);
                });
                return m_cmdShowSetting;
            }
        }

        /// <summary>
        /// Opens the screen for the chosen source, then always raises OnClosed with Cancel so this
        /// menu closes.
        /// </summary>
        private void OpenLayerDataSource(SelectableListViewItem itemDataSource)
        {
            MvxBundle bundle = null;
            try
            {
                string strRootDir;
                // An ID with no matching case shows no screen, but the menu still closes below.
                switch ((DataSource)itemDataSource.ID)
                {
                    case DataSource.New:
                        ShowViewModel<FeatureClassCreationViewModel>();
                        break;
                    case DataSource.Project:
                        ShowViewModel<FeatureClassFromProjectViewModel>();
                        break;
                    case DataSource.DownloadFolder:


                        bundle = new MvxBundle();
                        // The controller is passed as a type-name string under the key
                        // "IDataTransferController"; unlike the SD and USB cases, no RootDir is
                        // added.
                        bundle.Data.Add("IDataTransferController", typeof(LayerFileController).ToString());

                        ShowViewModel<DataListViewModel>(bundle);
                        break;
                    case DataSource.SdCard:

                            bundle = new MvxBundle();
                            bundle.Data.Add("IDataTransferController", typeof(LayerFileController).ToString());
                            strRootDir = SysUtil.GetExternalStoragePath(ExternalStorageKind.SdCard);
                            // If no SD card path is found, no list is shown, but the menu still
                            // closes below.
                            if(!string.IsNullOrWhiteSpace(strRootDir))
                            {
                                bundle.Data.Add("RootDir", strRootDir);
                                ShowViewModel<DataListViewModel>(bundle);
                            }
                        break;
                    case DataSource.UsbStorage:
                         bundle = new MvxBundle();
                            bundle.Data.Add("IDataTransferController", typeof(LayerFileController).ToString());
                        strRootDir = SysUtil.GetExternalStoragePath(ExternalStorageKind.Usb);

                        // If no USB path is found, no list is shown, but the menu still closes
                        // below.
                        if(!string.IsNullOrWhiteSpace(strRootDir))
                            {
                                bundle.Data.Add("RootDir", strRootDir);
                                ShowViewModel<DataListViewModel>(bundle);
                        }
                        break;
                    case DataSource.WebMapService:
                        ShowViewModel<WmsManagementViewModel>();
                        break;
                    case DataSource.Dropbox:
                        bundle = new MvxBundle();
                        // Dropbox uses the cloud storage controller type instead of the layer file
                        // controller.
                        bundle.Data.Add("IDataTransferController", typeof(CloudStorageFileController).ToString());


                        // The Dropbox list opens through the authentication helper, which receives
                        // the bundle to pass on.
                        AppCore.AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(this, bundle);
                        break;
                }
                // This is reached only after the chosen screen has been requested, so the new
                // screen is asked for before this menu reports closing.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.Cancel);
            }
            catch (Exception ex)
            {
                // An exception here skips OnClosed, so the menu stays open.
                log.Error(ex);
            }
        }

        /// <summary>
        /// Values double as list indexes for the initial item order in the constructor, so the two
        /// must be kept in the same order.
        /// </summary>
        enum DataSource
        {
            New = 0,
            Project = 1,
            Dropbox = 2,
            /// <summary>
            /// With both SD and USB unavailable, removing index 4 and then index 3 drops exactly
            /// those two entries, which moves DownloadFolder to index 3 in the list.
            /// </summary>
            SdCard = 3,
            UsbStorage = 4,
            DownloadFolder = 5,
            WebMapService = 6
        }
        /// <summary>
        /// Shared by all instances and named after this class.
        /// </summary>
        static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// In this class it is raised only with DialogViewResult.Cancel, both from Cancel and after
        /// a source is opened.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;
    }
}
