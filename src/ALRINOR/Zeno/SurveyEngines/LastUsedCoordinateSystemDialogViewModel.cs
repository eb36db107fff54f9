/*
 * Shows a dialog that lists the coordinate systems stored in the root spatial reference set and
 * lets the user pick one or import more. The nested transfer controller turns each stored system
 * into a list entry whose Path holds that system serialized to a string, and it always puts WGS84
 * first. Picking an entry passes that string to the nested selection controller, which parses it
 * and publishes a SpatialReferenceSelectedMessage; that message closes the dialog. The add sources
 * open either a predefined-system picker or a file list driven by TRFSETImportSelectionController,
 * and the TRFSETDatImportedMessage published after an import makes this list refresh.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ALRINOR.SystemUtilities;
using System.Collections.Generic;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class LastUsedCoordinateSystemDialogViewModel : DataListViewModel
    {
        /// <summary>
        /// Built in InitFromBundle and exposed through AddDataSources. Each key is a localized
        /// source label and each value is the command that opens that source.
        /// </summary>
        Dictionary<string, ICommand> m_addSources;

        #region Constructors and Destructors

        public LastUsedCoordinateSystemDialogViewModel()
        {
            m_strRootDir = "";
            CurrentDir = "";
            AcceptCancelMenubarViewModel.IsCancelVisible = true;

            // Cancel closes the dialog without publishing any selection.
            AcceptCancelMenubarViewModel.Cancel = new MvxCommand(() => Close(this));
            // The token is kept in a field because MvvmCross messenger subscriptions are weak by
            // default and are dropped once their token is collected.
            m_trfsetDatImportedMessageToken = Mvx.Resolve<IMvxMessenger>().Subscribe<TRFSETDatImportedMessage>(OnTRFSETDatImportedMessage);

            // Clears only the two multi-select flags and leaves every other bit of
            // SupportedSelections as it was.
            SupportedSelections &= ~(SelectionModeActions.DeleteMultiSelect | SelectionModeActions.AddMultiSelect);
        }

        #endregion

        #region Properties

        public Dictionary<string, ICommand> AddDataSources { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets up both controllers, builds the source menu and subscribes for the selection
        /// message. Any exception is only logged and skips the steps after it. For example,
        /// Dictionary.Add throws on a duplicate label, which would leave out the later sources and
        /// the selection subscription.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                m_fileTransferClient = new SpatialReferenceFileTransferController();
                m_fileSelectionController = new SpatialReferenceSelectionController();


                base.InitFromBundle(parameters);
                m_addSources = new Dictionary<string, ICommand>();
                m_addSources.Add(Strings.PredefinedCoordinateSystems, new MvxCommand(ImportFromPredefined));
                m_addSources.Add(AppCore.Strings.TransferDropBox, new MvxCommand(ImportFromDropBox));
                m_addSources.Add(AppCore.Strings.DownloadFolder, new MvxCommand(ImportFromDownloadFolder));
                if (SysUtil.IsExternalStorageAvailable(SystemUtilities.ExternalStorageKind.SdCard))
                {
                    // The storage path is looked up when the command runs, not now. Availability,
                    // however, is checked only here, so a card inserted later gets no entry in
                    // this instance.
                    m_addSources.Add(Strings.StorageTypeSdCard,new MvxCommand(()=> {ImportFromExternalStorage(SysUtil.GetExternalStoragePath(SystemUtilities.ExternalStorageKind.SdCard)); }));
                }
                if(SysUtil.IsExternalStorageAvailable(SystemUtilities.ExternalStorageKind.Usb))
                {
                    m_addSources.Add(Strings.StorageTypeUsb,new MvxCommand(()=> {ImportFromExternalStorage(SysUtil.GetExternalStoragePath(SystemUtilities.ExternalStorageKind.Usb)); }));
                }

                AddDataSources = m_addSources;

                // Any SpatialReferenceSelectedMessage closes this dialog, whatever its sender. The
                // handler releases this token, so it runs at most once.
                m_spatialReferenceSelectedToken = Mvx.Resolve<IMvxMessenger>().Subscribe<SpatialReferenceSelectedMessage>(OnSpatialReferenceSelected);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnFilesSelected()
        {
            // Directories are dropped. The remaining Path values are serialized coordinate systems
            // produced by GetFiles, not file paths, and the selection controller parses only the
            // first one.
            m_fileSelectionController.OnVisibleFilesSelected(SelectedItems.Where(item => !item.IsDirectory).Select(item => item.Path).ToArray());
        }

        void OnTRFSETDatImportedMessage(TRFSETDatImportedMessage trfsetDatImportedMessage)
        {
            // A .dat import saves new systems into the root set, so refreshing lets this list show
            // them.
            this.Refresh();
        }

        void OnSpatialReferenceSelected(SpatialReferenceSelectedMessage obj)
        {
            // Unsubscribes before closing, so a second message cannot close the dialog again.
            Mvx.Resolve<IMvxMessenger>().Unsubscribe<SpatialReferenceSelectedMessage>(m_spatialReferenceSelectedToken);
            Close(this);
        }
        void ImportFromPredefined()
        {
            try
            {
                var csSelectionViewModel = new CoordinateSystemSelectionViewModel();
                csSelectionViewModel.Title = Strings.SelectCoordinateSystem;
                this.ShowDialogViewModel(csSelectionViewModel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void ImportFromDownloadFolder()
        {
            try
            {
                var bundle = new MvxBundle();
                // The controller is named by its type's full name string under the key
                // IDataTransferController. The external storage source builds the same bundle and
                // only adds RootDir.
                bundle.Data.Add("IDataTransferController", typeof(TRFSETImportSelectionController).ToString());
                ShowViewModel<DataListViewModel>(bundle);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void ImportFromExternalStorage(string folderName)
        {
            try
            {
                var bundle = new MvxBundle();
                bundle.Data.Add("IDataTransferController", typeof(TRFSETImportSelectionController).ToString());
                bundle.Data.Add("RootDir", folderName);
                ShowViewModel<DataListViewModel>(bundle);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void ImportFromDropBox()
        {
            try
            {
                var bundle = new MvxBundle();
                bundle.Data.Add("IDataTransferController", typeof(TRFSETImportSelectionController).ToString());
                // Dropbox is reached through AppUtilities, which receives this view model and the
                // same controller bundle, with DropBoxListViewModel as the list type.
                AppUtilities.AuthenticateDropBox<DropBoxListViewModel>(this, bundle);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region Fields

        MvxSubscriptionToken m_spatialReferenceSelectedToken;

        OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
        MvxSubscriptionToken m_trfsetDatImportedMessageToken;

        #endregion

        /// <summary>
        /// Presents the spatial reference set for a path as a flat list of entries. Upload,
        /// download, combining downloads and deleting a folder by name all throw
        /// NotSupportedException.
        /// </summary>
        class SpatialReferenceFileTransferController : IFileTransferClient
        {
            private readonly SpatialReferenceFactoryClass m_spatialRefFactory;

            public SpatialReferenceFileTransferController()
            {
                m_spatialRefFactory = new SpatialReferenceFactoryClass();
            }

            public IFileTransfer Upload(string source, string targetDirectory, IFileTransferFilter filter)
            {
                throw new NotSupportedException();
            }

            public IFileTransfer Download(string source, string targetDirectory, IFileTransferFilter filter)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Each stored system becomes a File named after it, and its Path is the serialized
            /// system. A system equal to WGS84 is inserted at index 0 and all others are appended.
            /// If none matched, a WGS84 entry is put first and WGS84 is saved into the set, so
            /// later calls find it stored. Example: a set holding A and WGS84 yields [WGS84, A]; a
            /// set holding only A also yields [WGS84, A] and gains WGS84.
            /// </summary>
            public System.Collections.Generic.List<IFile> GetFiles(string path)
            {
                var files = new System.Collections.Generic.List<IFile>();
                var wgs84 = CoordUtil.GetGeographicCoordinateSystemForWGS84();
                var spatialRefSet = m_spatialRefFactory.GetSpatialReferenceSet(path);
                bool bNeedUpdated = false;
                // Runs only for the root set (null or empty path). A failed lookup is ignored and
                // a failed cast or save is only logged, so neither stops the listing.
                if (string.IsNullOrEmpty(path))
                {
                    ISpatialReference bscrs = null;
                    try
                    {
                        bscrs = spatialRefSet.GetSpatialReferenceByName("British National Grid");
                    }
                    catch { }
                    if (bscrs != null)
                    {
                        try
                        {
                            ITransverseMercatorProjection p = (ITransverseMercatorProjection)((IProjectedCoordinateSystem)bscrs).Projection;
                            // This is an exact double comparison. Once the new value has been
                            // saved, later calls no longer match and skip the save.
                            if (p.Scale == 0.999601)
                            {
                                p.Scale = 0.9996012717;
                                spatialRefSet.SaveSpatialReference(bscrs);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    }
                }
                var spatialRefEnum = spatialRefSet.GetSpatialReferences();
                IName spatialRef;
                while ((spatialRef = spatialRefEnum.Next()) != null)
                {
                    // Each name is looked up again to get the full stored system, which is needed
                    // for the equality check and for serialization.
                    ISpatialReference storedspatialRef = spatialRefSet.GetSpatialReferenceByName(spatialRef.Name);
                    if ((((IClone)storedspatialRef).IsEqual((IClone)wgs84)) == true)
                    {
                        bNeedUpdated = true;
                        files.Insert(0, new File(this) { Name = spatialRef.Name, Path = m_spatialRefFactory.SaveSpatialReferenceToString(storedspatialRef) });
                    }
                    else
                        files.Add(new File(this) { Name = spatialRef.Name, Path = m_spatialRefFactory.SaveSpatialReferenceToString(storedspatialRef) });
                }

                if (!bNeedUpdated)
                {
                    files.Insert(0, new File(this) { Name = wgs84.Name, Path = m_spatialRefFactory.SaveSpatialReferenceToString(wgs84) });
                    spatialRefSet.SaveSpatialReference(wgs84);
                }

                return files;
            }

            public System.Collections.Generic.List<IFolder> GetFolders(string path)
            {
                return new System.Collections.Generic.List<IFolder>();
            }

            /// <summary>
            /// path is a serialized system as produced by GetFiles. WGS84 is never deleted,
            /// deletion always targets the root set, and true is returned in every case.
            /// </summary>
            public bool DeleteFile(string path)
            {
                var spatialRef = m_spatialRefFactory.LoadSpatialReferenceFromString(path);
                if (((IClone)spatialRef).IsEqual((IClone)CoordUtil.GetGeographicCoordinateSystemForWGS84()) == false)
                {
                    var spatialRefSet = m_spatialRefFactory.GetSpatialReferenceSet("");
                    spatialRefSet.DeleteSpatialReference(spatialRef.Name);
                }
                return true;
            }

            public bool DeleteFile(IFile file)
            {
                return file.Delete();
            }

            public bool DeleteFolder(IFolder folder)
            {
                return folder.Delete();
            }

            public bool DeleteFolder(string folder)
            {
                throw new NotSupportedException();
            }

            public IFileTransfer CombineDownloads(IFileTransfer fileTransfer, IFileTransfer download)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Turns a picked list entry back into a coordinate system and broadcasts it over the
        /// messenger.
        /// </summary>
        class SpatialReferenceSelectionController : IFileSelectionController
        {
            private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            private readonly SpatialReferenceFactoryClass m_spatialRefFactory;
            public SpatialReferenceSelectionController()
            {
                m_spatialRefFactory = new SpatialReferenceFactoryClass();
                IconId = Resource.Drawable.ic_globe_light;
            }

            public string[] VisibleFileEndings { get; private set; }
            public string ProgressInfoTitle { get { return Strings.ImportingCoordinateSystem; } }

            public int IconId { get; private set; }

            /// <summary>
            /// Only filePaths[0] is parsed. An empty array or an unparseable string is logged and
            /// nothing is published, so the dialog stays open. The method always returns null.
            /// </summary>
            public string[] OnVisibleFilesSelected(string[] filePaths)
            {
                try
                {
                    var spatialRef = m_spatialRefFactory.LoadSpatialReferenceFromString(filePaths[0]);
                    Mvx.Resolve<IMvxMessenger>().
                       Publish(new SpatialReferenceSelectedMessage(this) { SpatialReference = spatialRef });
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                return null;
            }

            public void OnFilesSelected(string[] layerFilePathes)
            {
            }

            public string[] GetFilesToDelete(string file)
            {
                return new string[] { file };
            }
            public void Cancel()
            {
            }

            public void OnDataItemAdded(string path, ISelectableItemViewModel item)
            {
            }
        }

    }
}
