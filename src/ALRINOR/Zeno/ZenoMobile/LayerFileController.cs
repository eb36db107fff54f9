/*
 * Imports the layer files a user picked and adds their feature layers to the map. OnFilesSelected
 * runs DoImport on a background task: shapefiles and zips go to a shapefile importer, CAD drawings
 * go to a CAD importer, and KML, ZDM and text or CSV files are read here. When a text or CSV file
 * is present, a confirmation dialog and then a spatial reference view must answer first; the reply
 * arrives through the MvvmCross messenger and sets the coordinate system and datum transformation
 * used to reproject the collected layers before they are inserted. A counter of running imports
 * makes the finished event fire only when this controller's own part and every delegated importer
 * have ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Platform;
using log4net;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.Geometry;
using MvvmCross.Binding;

namespace ALRINOR.Zeno.ZenoMobile
{
    public partial class LayerFileController : IFileSelectionController, IFileSelectionControllerEvents
    {
        #region fields...
        private const string c_strExtPrj = ".prj";
        private const string c_strExtShp = ".shp";

        /// <summary>
        /// The static initializer's declaring type is LayerFileController, so every instance, the
        /// cloud subclass included, logs under that one name.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Extensions are stored without a leading dot and are matched case-insensitively against
        /// the end of each path.
        /// </summary>
        private static readonly string EXT_KML = "kml";
        private static readonly string EXT_ZDM = "zdm";
        private static readonly string[] EXT_ASCII = { "txt", "csv" };
        public static readonly string[] EXT_CAD = { "dxf", "dwg" };

        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;
        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;

        private readonly IZenoMobileApplication m_app;
        /// <summary>
        /// The project's transformation and coordinate system are the reprojection targets; the
        /// selected pair describes the imported data and comes from the spatial reference view.
        /// </summary>
        private readonly IDatumTransformation m_datumTransProject;
        private IDatumTransformation m_datumTransSelected;
        /// <summary>
        /// Set when the spatial reference view is opened, unsubscribed when its closed message
        /// arrives, and disposed once the whole selection finishes.
        /// </summary>
        private MvxSubscriptionToken m_mvxSubToken;

        /// <summary>
        /// Sidecar endings of a shapefile, each with a leading dot; the ".shp" entry is filtered
        /// out wherever the list is used.
        /// </summary>
        private readonly string[] m_shapeFileEndings = { ".cpg", ".dbf", ".prj", ".shp", ".shx" };
        private readonly ISpatialReference m_spatialRefProject;
        private ISpatialReference m_spatialRefSelected;
        private ITransaction m_transaction;
        /// <summary>
        /// Layers not yet in the project's system; DoReprojection and SortedInsertIntoMap consume
        /// the list, and SortedInsertIntoMap empties it.
        /// </summary>
        private readonly List<IFeatureLayer> m_featureLayerToProject;
        /// <summary>
        /// Set by DoImport and read again later by background tasks, possibly after the dialog has
        /// closed.
        /// </summary>
        private string[] m_layerFilePaths;
        /// <summary>
        /// Parent token for one selection: each file gets a child token added to it, Cancel cancels
        /// it, and Reproject checks it.
        /// </summary>
        private ProgressCancellationToken m_progressToken;
        /// <summary>
        /// Holds the shapefile importer when there is one, otherwise the CAD importer, and stays
        /// null when neither kind of file was picked.
        /// </summary>
        private ILayerImportController m_importController;
        /// <summary>
        /// One count for this controller's own work plus one for each delegated importer;
        /// InvokeOnSelectionFinished counts it down.
        /// </summary>
        private int m_iRunningImports;
        /// <summary>
        /// Exposed through VisibleFileEndings; two entries are taken from the ASCII and CAD arrays
        /// by index.
        /// </summary>
        private readonly string[] m_visibleFileEndings =
        {
            "shp",
            "zip",
            EXT_KML,
            EXT_ASCII[0],
            EXT_ASCII[1],
            EXT_ZDM,
            EXT_CAD[0],
            EXT_CAD[1]
        };
        #endregion

        #region constructors...
        public LayerFileController()
        {
            // The application singleton must be an IZenoMobileApplication with a project,
            // otherwise this line throws; the project's references are read here once.
            m_app = ZenoApp.GetInstance() as IZenoMobileApplication;
            m_datumTransProject = m_app.Project.DatumTransformation;
            m_spatialRefProject = m_app.Project.SpatialReference;
            m_featureLayerToProject = new List<IFeatureLayer>();
        }
        #endregion

        #region public methods...
        /// <summary>
        /// If user presses cancel button during selecting add layers function.
        /// </summary>
        public void Cancel()
        {
            // The parent token is cancelled first so that a Reproject already running sees the
            // request and skips its commit.
            try
            {
                if (m_progressToken != null)
                    m_progressToken.Cancel();

                // Reaches only the importer stored in m_importController; any exception lands in
                // the catch below.
                m_importController.Cancel();
                log.Debug("Update has been aborted by the user. Layers will not be added to the map.");

                // Abort the transaction on a worker thread, since there
                // may be time needed for aborting this.
                var abortThread = new Thread(AbortTransaction);
                // AbortTransaction ends with InvokeOnSelectionFinished, which counts down the
                // running imports.
                abortThread.Start();
            }
            catch (Exception exp)
            {
                log.Error(exp);
            }
        }

        /// <summary>
        /// Returns the field array itself, so a caller that changes it also changes what
        /// IsVisibleFile and IsVisibleNonZipFile test.
        /// </summary>
        public string[] VisibleFileEndings { get { return m_visibleFileEndings; } }
        public string ProgressInfoTitle { get { return Strings.ImportingLayers; } }
        public int IconId { get { return 2130837770; } }
        public void OnDataItemAdded(string path, ISelectableItemViewModel item) { }

        /// <summary>
        /// Lists the sidecar file names for each picked shapefile. For example, "dir/roads.shp" and
        /// "a.kml" give "roads.cpg", "roads.dbf", "roads.prj" and "roads.shx", with no directory;
        /// other files add nothing, and empty input gives an empty array.
        /// </summary>
        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            var lstFileList = new List<string>();
            foreach (var file in filePaths)
            {
                if (file.EndsWith(c_strExtShp, StringComparison.CurrentCultureIgnoreCase))
                {
                    var lst =
                        from item in m_shapeFileEndings
                        where c_strExtShp != item
                        select Path.GetFileNameWithoutExtension(file) + item;

                    lstFileList.AddRange(lst);
                }
            }

            return lstFileList.ToArray();
        }

        public void OnFilesSelected(string[] layerFilePaths)
        {
            // Raised on the caller's thread before any import work starts on the task.
            InvokeOnSelectionStarted();
            var task = new Task(() =>
            {
                var createdFolders = new List<string>();
                FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler action = null;
                // One-shot handler: it removes itself first so it runs once per selection, then
                // recursively deletes each listed folder that still exists.
                action = () =>
                {
                    OnFilesSelectionFinished -= action;
                    createdFolders.ForEach(item =>
                    {
                        if (Directory.Exists(item))
                            Directory.Delete(item, true);
                    });
                };
                // Subscribed before DoImport so that a finish raised during the import is still
                // seen.
                OnFilesSelectionFinished += action;

                DoImport(layerFilePaths);
            });

            task.Start();
        }

        /// <summary>
        /// Gets files to delete.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public string[] GetFilesToDelete(string path)
        {
            // The importer is built with a null progress token only to reuse its deletion rules.
            return new ShapeFileImportController(null).GetFilesToDelete(path);
        }
        #endregion

        #region non-public...
        /// <summary>
        /// On OK, the spatial reference view is opened, prefilled with the values chosen so far or
        /// with the project's; any other result ends this controller's share of the import.
        /// </summary>
        private void DiffSpatialRefInfoDialog_OnClosed(DialogViewResult result)
        {
            if (result == DialogViewResult.OK)
            {
                MvxBundle parameterBundle = new MvxBundle();
                string spatialRef = "";
                string datumTransformation = "";
                var spatialRefFactory = new SpatialReferenceFactoryClass();

                // Subscribe to receive messages when the dialog has been closed
                m_mvxSubToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MvxNotificationMessage>(OnNotificationMessage);

                // Falls back to the project's system while none has been selected.
                spatialRef = spatialRefFactory.SaveSpatialReferenceToString(m_spatialRefSelected ?? m_spatialRefProject);

                // When neither transformation exists, the view receives an empty string.
                if (m_datumTransSelected != null || m_datumTransProject != null)
                {
                    datumTransformation = spatialRefFactory.SaveDatumTransformationToString(m_datumTransSelected ?? m_datumTransProject);
                }

                parameterBundle.Data.Add("DatumTransformation", datumTransformation);
                parameterBundle.Data.Add("SpatialReference", spatialRef);
                MvxExtensions.ShowViewModel<SpatialReferenceViewModel>(parameterBundle);
            }
            else
            {
                InvokeOnSelectionFinished();
            }
        }

        /// <summary>
        /// Re-project all the feature classes of the collected feature layers.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void DoReprojection()
        {
            // Reprojects the layers in list order; an exception stops the remaining ones, aborts
            // the open transaction, and is only logged, so the caller continues with insertion.
            try
            {
                if (m_featureLayerToProject != null)
                    m_featureLayerToProject.ForEach(item => Reproject(item.FeatureClass));
            }
            catch (Exception exp)
            {
                if (m_transaction != null && m_transaction.IsInTransaction())
                    m_transaction.Abort();
                log.Error(null, exp);
            }
        }

        /// <summary>
        /// Event handler for receiving messages from spatial reference dialog
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void OnNotificationMessage(MvxNotificationMessage message)
        {
            try
            {
                // Other notification kinds pass through untouched; the subscription is dropped at
                // once so later closes of the view cannot start a second import.
                if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);

                    // Expects an object array of result, spatial reference and datum
                    // transformation, in that order.
                    object[] arrParams = message.Parameters as object[];
                    if ((DialogViewResult)arrParams[0] == DialogViewResult.OK)
                    {
                        if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
                        {
                            m_spatialRefSelected = arrParams[1] as ISpatialReference;
                        }

                        // An absent transformation or one of the wrong type becomes null, which
                        // Reproject treats as "no transformation chosen".
                        m_datumTransSelected = arrParams[2] as IDatumTransformation;

                        // A null system, whether not chosen or of the wrong type, finishes the
                        // selection without importing the non-shape files.
                        if (m_spatialRefSelected != null)
                        {
                            new Task(() =>
                            {
                                try
                                {
                                    ImportKmlFiles(m_layerFilePaths);
                                    ImportAsciiFiles(m_layerFilePaths);
                                    ImportZenoDataModels(m_layerFilePaths);
                                    DoReprojection();
                                    SortedInsertIntoMap();
                                    InvokeOnSelectionFinished();
                                }
                                catch (Exception)
                                {
                                    // An exception in any step raises the not-supported error
                                    // instead of the finished event.
                                    InvokeOnFileSelectedError(Strings.MsgFileNotSupported);
                                }
                            }).Start();
                        }
                        else
                        {
                            InvokeOnSelectionFinished();
                        }
                    }
                    else
                    {
                        InvokeOnSelectionFinished();
                    }
                }
            }
            catch (Exception exp)
            {
                log.Error(null, exp);
            }
        }

        /// <summary>
        /// Invoke delegate OnFilesSelectionStarted if it is not null.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void InvokeOnSelectionStarted()
        {
            // Exceptions thrown by subscribers are logged and not passed on to the importer.
            try
            {
                if (OnFilesSelectionStarted != null)
                {
                    OnFilesSelectionStarted();
                }
            }
            catch (Exception exp)
            {
                log.Error(null, exp);
            }
        }

        /// <summary>
        /// Invoke delegate InvokeOnSelectionCanceled if it is not null.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void InvokeOnSelectionCanceled()
        {
            if (OnFilesSelectionCanceled != null)
            {
                OnFilesSelectionCanceled();
            }
        }

        /// <summary>
        /// Invoke delegate OnFilesSelectionError if it is not null.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void InvokeOnFileSelectedError(string message)
        {
            if (OnFilesSelectionError != null)
            {
                OnFilesSelectionError(message);
            }
        }

        /// <summary>
        /// Invoke delegate OnFilesSelectionFinished if it is not null.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void InvokeOnSelectionFinished()
        {
            try
            {
                // The selection finishes once this controller's own files and every started
                // importer have finished.
                if (Interlocked.Decrement(ref m_iRunningImports) != 0)
                    return;
                // With shapefiles and CAD files both picked, the counter starts at 3 (1 from
                // DoImport plus 1 for each WaitForImport), so only the third call gets here.
                if (OnFilesSelectionFinished != null)
                {
                    OnFilesSelectionFinished();
                }

                // Ends a messenger subscription that is still open, for example when the view was
                // never closed with a reply.
                if (m_mvxSubToken != null)
                    m_mvxSubToken.Dispose();
            }
            catch (Exception exp)
            {
                log.Error(null, exp);
            }
        }

        /// <summary>
        /// Invoke delegate OnFilesSelectionProgress if it is not null.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void InvokeOnSelectionProgress(IProgressTransaction transaction)
        {
            try
            {
                if (OnFilesSelectionProgress != null)
                {
                    // Subscribers get the parent token rather than a number, so they can read the
                    // combined progress from it.
                    OnFilesSelectionProgress(transaction);
                }
            }
            catch (Exception exp)
            {
                log.Error(exp.Message, exp);
            }
        }

        /// <summary>
        /// Aborts the transaction.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void AbortTransaction()
        {
            // Runs on the thread started by Cancel; the finally block counts down the running
            // imports even when the abort throws.
            try
            {
                if (m_transaction != null && m_transaction.IsInTransaction())
                    m_transaction.Abort();
            }
            catch (Exception exp)
            {
                log.Error(exp);
            }
            finally
            {
                InvokeOnSelectionFinished();
            }
        }

        /// <summary>
        /// Reproject the specified feature class. This function needs be called
        /// inside a spatial edit session.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void Reproject(IFeatureClass featureClass)
        {
            // The WGS84 geographic system serves as the intermediate system in the two-step
            // reprojection below.
            ISpatialReference LatLongSpatialRef = CoordUtil.GetGeographicCoordinateSystemForWGS84();
            IGeoDataset geoDataset = (global::ALRINOR.Zeno.GeoDatabase.IGeoDataset)featureClass;

            ((IGeoDatasetEdit)geoDataset).SpatialReference = m_spatialRefSelected;

            long dataDatum = ((_ISpatialReference)m_spatialRefProject).Datum.Code;
            long inDatum = ((_ISpatialReference)geoDataset.SpatialReference).Datum.Code;

            // A cancelled import returns before opening a transaction, but the spatial reference
            // assigned above stays in place.
            if (m_progressToken.IsCancellationRequested)
                return;
            // Kept in a field so that AbortTransaction and the catch in DoReprojection can abort
            // it.
            m_transaction = cast<ITransaction>.obj(geoDataset);
            m_transaction.Start();

            // Three cases. Project datum 6326 with data on another datum: one step to WGS84 using
            // the selected transformation. Both on other datums: go through WGS84 and then to the
            // project's system. Data on 6326: project straight into the project's system with the
            // project's transformation.
            if (dataDatum == 6326 && inDatum != 6326)
            {
                geoDataset.Project(LatLongSpatialRef, m_datumTransSelected);
            }
            else if (dataDatum != 6326 && inDatum != 6326)
            {
                if (m_datumTransSelected == null && dataDatum == inDatum)
                {
                    // When no transformation was chosen and both datums match, the project's
                    // transformation is reused; the field keeps it for the layers that follow.
                    m_datumTransSelected = m_datumTransProject;
                }
                geoDataset.Project(LatLongSpatialRef, m_datumTransSelected);
                geoDataset.Project(m_spatialRefProject, m_datumTransProject);
            }
            else
            {
                geoDataset.Project(m_spatialRefProject, m_datumTransProject);
            }

            // A cancelled or already ended transaction is left uncommitted, and AbortTransaction
            // deals with it.
            if (!m_progressToken.IsCancellationRequested && m_transaction.IsInTransaction())
                m_transaction.Commit();
        }

        /// <summary>
        /// Inserts the collected feature layers into the zeno map object.
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void SortedInsertIntoMap()
        {
            // Inserts layers in the order they were collected, then empties the list for the next
            // selection; if an insert throws, the list is left as it is.
            try
            {
                if (m_featureLayerToProject != null)
                {
                    m_featureLayerToProject.ForEach(item => AppUtilities.InsertLayer(item, m_app.Map));
                    m_featureLayerToProject.Clear();
                }
            }
            catch (Exception exp)
            {
                log.Error(exp);
            }
        }

        private void ShowTransformationSelectionDialog()
        {
            // This dialog only informs the user; its closed handler decides whether the spatial
            // reference view follows.
            IDialogViewModel infoViewModel = new ConfirmationDialogViewModel();
            infoViewModel.OnClosed += new DialogEvents.OnClosedEventHandler(DiffSpatialRefInfoDialog_OnClosed);
            infoViewModel.Title = Strings.Info;
            infoViewModel.Message = Strings.MsgNoCoordinateSystemInfo;
            MvxExtensions.ShowDialogViewModel(null, infoViewModel as MvxViewModel);
        }

        /// <summary>
        /// Imports non shape file layers
        /// </summary>
        /// <remarks>
        /// Internal Use Only
        /// </remarks>
        private void ImportNonShapeFileLayers()
        {
            // A single text or CSV file holds back all of this controller's own work, KML and ZDM
            // included, until the dialog flow continues in OnNotificationMessage.
            bool bValue = m_layerFilePaths.Any(item => item.EndsWith(EXT_ASCII[0], StringComparison.CurrentCultureIgnoreCase)
                                                     || item.EndsWith(EXT_ASCII[1], StringComparison.CurrentCultureIgnoreCase));
            if (bValue)
            {
                ShowTransformationSelectionDialog();
            }
            else
            {
                // Without ASCII files no coordinate system is asked for, and the task finishes
                // this controller's share itself.
                Task task = new Task(() =>
                {
                    string[] fileLst = m_layerFilePaths;
                    ImportKmlFiles(fileLst);
                    ImportZenoDataModels(fileLst);
                    DoReprojection();
                    SortedInsertIntoMap();
                    InvokeOnSelectionFinished();
                });

                task.Start();
            }
        }

        /// <summary>
        /// Shapefiles (also inside zip files) go through the shapefile import, CAD drawings through
        /// the CAD import, the other layer files are read here.
        /// </summary>
        private void DoImport(string[] layerFilePaths)
        {
            // The fields are set before any importer starts, because importers may call back into
            // this controller.
            m_layerFilePaths = layerFilePaths;
            // Counts this controller's own part; WaitForImport adds one for each delegated
            // importer.
            m_iRunningImports = 1;
            m_progressToken = new ProgressCancellationToken();
            m_progressToken.ProgressChanged += OnImportProgress;

            // Every zip file goes to the shapefile importer, whatever it contains.
            string[] arrShapeFiles = layerFilePaths.Where(item => item.EndsWith(c_strExtShp, StringComparison.CurrentCultureIgnoreCase)
                || item.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (arrShapeFiles.Length > 0)
            {
                var shapeFileImport = new ShapeFileImportController(m_progressToken);
                m_importController = shapeFileImport;
                WaitForImport(shapeFileImport);
                shapeFileImport.OnFilesSelected(arrShapeFiles);
            }

            string[] arrCadFiles = layerFilePaths.Where(item => EXT_CAD.Any(ext => item.EndsWith(ext, StringComparison.CurrentCultureIgnoreCase))).ToArray();
            if (arrCadFiles.Length > 0)
            {
                var cadImport = new CadFilemportController(m_progressToken);
                // The shapefile importer, when present, stays the one that Cancel reaches.
                m_importController = m_importController ?? cadImport;
                // Counted and subscribed before OnFilesSelected, so a finish raised during that
                // call is already included in the count.
                WaitForImport(cadImport);
                cadImport.OnFilesSelected(arrCadFiles);
            }

            // Runs even without KML, ZDM or ASCII files; its task then only counts down this
            // controller's share.
            ImportNonShapeFileLayers();
        }

        /// <summary>
        /// The importer's coordinate-system question outlives this call: its finished event is
        /// waited for, its error and cancel are passed on.
        /// </summary>
        private void WaitForImport(IFileSelectionControllerEvents importer)
        {
            // Each increment pairs with the one finished event its importer raises; the
            // subscriptions are kept for the importer's lifetime.
            Interlocked.Increment(ref m_iRunningImports);
            importer.OnFilesSelectionFinished += InvokeOnSelectionFinished;
            importer.OnFilesSelectionError += InvokeOnFileSelectedError;
            importer.OnFilesSelectionCanceled += InvokeOnSelectionCanceled;
        }

        private void ImportKmlFiles(string[] files)
        {
            // KML layers leave their controller in the project's coordinate system already.
            ImportLayers(files.Where(item => item.EndsWith(EXT_KML, StringComparison.CurrentCultureIgnoreCase)), new KmlImportController(), true);
        }

        private void ImportAsciiFiles(string[] files)
        {
            // The ASCII importer receives the user's system and transformation, and its layers are
            // queued for reprojection rather than inserted directly.
            ImportLayers(files.Where(item => EXT_ASCII.Any(ext => item.EndsWith(ext, StringComparison.CurrentCultureIgnoreCase))), new AsciiImportController { SpatialReference = m_spatialRefSelected, Transformation = m_datumTransSelected });
        }

        private void ImportZenoDataModels(string[] files)
        {
            // ZDM layers are flagged as already in the project's system, so they skip
            // reprojection.
            ImportLayers(files.Where(item => item.EndsWith(EXT_ZDM, StringComparison.CurrentCultureIgnoreCase)), new ZenoDataModelImportController(), true);
        }

        /// <summary>
        /// Each file is read into feature layers. Layers already in the project's coordinate system
        /// go straight into the map; the others are kept for the reprojection and the sorted
        /// insertion into the map that follow.
        /// </summary>
        private void ImportLayers(IEnumerable<string> files, ShapeFileImportBase importer, bool bInProjectSystem = false)
        {
            foreach (string file in files)
            {
                // Each file gets its own child progress token registered under the shared parent
                // token.
                foreach (ILayer layer in importer.LoadLayers(file, CreateImportProgressToken(file)))
                {
                    // Layers that are not feature layers are skipped.
                    IFeatureLayer featureLayer = cast<IFeatureLayer>.obj(layer);
                    if (featureLayer != null && bInProjectSystem)
                        AppUtilities.InsertLayer(featureLayer, m_app.Map);
                    else if (featureLayer != null)
                        m_featureLayerToProject.Add(featureLayer);
                }
            }
        }

        /// <summary>
        /// Queues the layer for reprojection and also inserts it into the map right away.
        /// </summary>
        private void AddAndInsertLayer(IFeatureLayer item)
        {
            m_featureLayerToProject.Add(item);
            AppUtilities.InsertLayer(item, m_app.Map);
        }

        private ProgressCancellationToken CreateImportProgressToken(string file)
        {
            ProgressCancellationToken progressToken = new ProgressCancellationToken();
            progressToken.Title = Strings.ImportingLayers;
            // Requires DoImport to have created the parent token first.
            m_progressToken.Add(progressToken);
            return progressToken;
        }

        /// <summary>
        /// Same steps as AddAndInsertLayer: queue the layer for reprojection and insert it at once.
        /// </summary>
        private void AddAndInsertImportedLayer(IFeatureLayer item)
        {
            m_featureLayerToProject.Add(item);
            AppUtilities.InsertLayer(item, m_app.Map);
        }

        private void OnImportProgress(float progress)
        {
            // The float value is ignored; subscribers read the combined progress from the parent
            // token.
            InvokeOnSelectionProgress(m_progressToken);
        }

        /// <summary>
        /// True for visible endings other than zip; for example "a.kml" gives true and "a.zip"
        /// gives false.
        /// </summary>
        private bool IsVisibleNonZipFile(string item)
        {
            return m_visibleFileEndings.Any(ending => item.EndsWith(ending, StringComparison.CurrentCultureIgnoreCase)) && !item.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase);
        }

        private bool IsVisibleFile(string item)
        {
            // Matches any visible ending at the end of the name, case-insensitively, zip included.
            return m_visibleFileEndings.Any(ending => item.EndsWith(ending, StringComparison.CurrentCultureIgnoreCase));
        }
        #endregion
    }
}
