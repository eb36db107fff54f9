/*
 * Imports AutoCAD drawing files into the current project as map layers, after the user has
 * confirmed a dialog and chosen a spatial reference. OnFilesSelected stores the chosen paths and
 * shows a confirmation dialog. Its OK result leads to OnSpatialReferenceSelectionDialogClosed,
 * which subscribes to the messenger and opens the spatial reference view. When that view closes,
 * OnNotificationMessage copies each file into the project root folder under a free name and adds
 * one CAD layer per copy. Cancel marks the shared progress token and cleans up on another thread,
 * taking the same lock as the copy loop so the two do not overlap.
 */
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class CadFilemportController : ILayerImportController, IFileSelectionController, IFileSelectionControllerEvents
    {
        
        #region static fields
        protected static log4net.ILog log = log4net.LogManager.GetLogger(global::System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region fields

        /// <summary>
        /// Messenger subscription made just before the spatial reference view opens; it is
        /// unsubscribed when the closing message arrives and disposed in OnSelectionFinished.
        /// </summary>
        private MvxSubscriptionToken m_mvxSubToken;
        /// <summary>
        /// Shared by the import loop, which checks it for cancellation, and by Cancel, which sets
        /// it; its progress changes are forwarded to the progress event.
        /// </summary>
        private IProgressTransaction m_progressToken;
        private readonly IZenoMobileApplication m_app;
        /// <summary>
        /// Set by OnFilesSelected and read only later, when the spatial reference view has closed,
        /// so it keeps the selection across the two dialogs.
        /// </summary>
        private string[] m_arrSelectedFiles;
        /// <summary>
        /// Full project paths of the copies made by the current import. It is null until an import
        /// starts, and CleanUp walks it to remove layers and files.
        /// </summary>
        private List<string> m_lstImportedFiles;
        /// <summary>
        /// Chosen in the spatial reference view and assigned to every workspace opened in the
        /// import loop; a geographic choice is replaced by a Mercator projection over it.
        /// </summary>
        private ISpatialReference m_spatialRefSelected;
        private IDatumTransformation m_datumTrFSelected;
        /// <summary>
        /// Taken by the copy loop and by AbortTransaction, so a cleanup cannot run while files are
        /// still being copied and added.
        /// </summary>
        private readonly object m_importLock = new object();
        #endregion

        #region constructor

        /// <summary>
        /// initialises a new instance of the <see cref="CadFilemportController"/> class.
        /// </summary>
        /// <param name="token"></param>
        public CadFilemportController(IProgressTransaction token = null)
        {
            m_app = ZenoApp.GetInstance() as IZenoMobileApplication;
            // Without a supplied token a new one is made, and each progress change raises the
            // progress event with the token itself as argument.
            m_progressToken = token ?? new ProgressCancellationToken();
            m_progressToken.ProgressChanged += delegate (float f)
            {
                InvokeOnFileSelectionProgress(m_progressToken);
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each copied file maps to the layer whose name is its file name without extension, e.g.
        /// "&lt;root&gt;plan1.dwg" to layer "plan1". That layer is removed from the map if present,
        /// then the file is deleted. One try wraps the whole loop, so an exception is logged and
        /// the files after it are left as they are.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                if (m_lstImportedFiles != null)
                {
                    foreach (string file in m_lstImportedFiles)
                    {
                        string strLayerName = Path.GetFileNameWithoutExtension(file);
                        ICadDrawingLayer cadLayer = cast<ICadDrawingLayer>.obj(m_app.Project.Layers.FirstOrDefault((ILayer item) => item.Name == strLayerName));
                        if (cadLayer != null)
                        {
                            m_app.Map.RemoveLayer(cast<ILayer>.obj(cadLayer));
                        }
                        File.Delete(file);
                    }
                }
            }
            catch(Exception ex)
            {
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Runs on its own thread from Cancel. Cleanup waits for a running import loop to stop, so
        /// it removes every file that loop copied. The finally block makes sure listeners get the
        /// finished event even if cleanup throws.
        /// </summary>
        private void AbortTransaction()
        {
            try
            {
                lock (m_importLock)
                {
                    CleanUp();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                OnSelectionFinished();
            }
        }

        /// <summary>
        /// Reached both at the end of a completed import and from AbortTransaction. It reports 100
        /// first, so listeners see full progress before the finished event, and then drops the
        /// messenger subscription.
        /// </summary>
        private void OnSelectionFinished()
        {
            try
            {
                m_progressToken.Report(100);
                if (OnFilesSelectionFinished != null)
                {
                    OnFilesSelectionFinished();
                }
                if (m_mvxSubToken != null)
                {
                    m_mvxSubToken.Dispose();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void OnNotificationMessage(MvxNotificationMessage message)
        {
            try
            {
                // Other message ids are ignored. The subscription is removed first, so the import
                // runs once for this closing.
                if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
                    object[] parameters = message.Parameters as object[];
                    // Parameters are read by position: 0 is the dialog result, 1 the spatial
                    // reference, 2 the datum transformation. A result other than OK raises the
                    // canceled event and ends here, before any file is copied.
                    if ((DialogViewResult)parameters[0] != DialogViewResult.OK)
                    {
                        InvokeOnFilesSelectionCanceled();
                        return;
                    }
                    if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
                    {
                        m_spatialRefSelected = parameters[1] as ISpatialReference;
                        // A geographic system is wrapped in a projected Mercator system; any other
                        // reference is kept as chosen.
                        if (cast<IGeographicCoordinateSystem>.obj(m_spatialRefSelected) != null)
                        {
                            m_spatialRefSelected = CreateProjectedCoordinateSystem(cast<IGeographicCoordinateSystem>.obj(m_spatialRefSelected));
                        }
                    }
                    m_datumTrFSelected = parameters[2] as IDatumTransformation;
                    // Names of the files already in the project root folder, used to choose a copy
                    // name that does not overwrite any of them.
                    HashSet<string> setfiles = new HashSet<string>();
                    string strProjectPath = m_app.Project.GetPath(ProjectPathType.Root);
                    // Paths below are built by joining this string and a file name, so a trailing
                    // separator is ensured, e.g. "/data/proj" becomes "/data/proj/".
                    if (!strProjectPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        strProjectPath += Path.DirectorySeparatorChar.ToString();
                    }
                    foreach (string file in Directory.GetFiles(strProjectPath))
                    {
                        setfiles.Add(Path.GetFileName(file));
                    }
                    IMap map = m_app.Map;
                    m_lstImportedFiles = new List<string>();
                    IWorkspaceFactory workspaceFactory = (global::ALRINOR.Zeno.GeoDatabase.IWorkspaceFactory)new AutoCADWorkspaceFactoryClass();
                    string[] arrSelectedFiles = m_arrSelectedFiles;
                    int i = 0;
                    // Held while files are copied, so a cleanup from Cancel waits for the loop.
                    lock (m_importLock)
                    while (i < arrSelectedFiles.Length)
                    {
                        string strSelectedFile = arrSelectedFiles[i];
                        int iCount = 0;
                        string fName = Path.GetFileName(strSelectedFile);
                        // Numbers are appended before the extension until the name is free: when
                        // "plan.dwg" and "plan1.dwg" are both present, the copy is named
                        // "plan2.dwg". iCount is raised before it is used, so the first try is 1.
                        while (setfiles.Contains(Path.GetFileName(fName)))
                        {
                            fName = Path.GetFileNameWithoutExtension(Path.GetFileName(strSelectedFile)) + ++iCount + Path.GetExtension(fName);
                        }
                        // Checked before each copy, so a cancel requested between files stops the
                        // loop before the next file is copied; the exception is caught below
                        // without an error, as Cancel's thread cleans up once the loop has stopped.
                        m_progressToken.ThrowIfCancellationRequested();
                        FileOperation.CopyFile(strSelectedFile, strProjectPath + fName);
                        // Recorded right after the copy and before the workspace opens, so a
                        // failure while opening or adding still leaves the copy listed for
                        // CleanUp.
                        m_lstImportedFiles.Add(strProjectPath + fName);
                        // The workspace is opened from the project folder and the copy's name, not
                        // from the original location.
                        IWorkspace workspace = workspaceFactory.OpenWorkspace(strProjectPath, fName);
                        IGeoDatasetEdit geoDatasetEdit = (IGeoDatasetEdit)workspace;
                        geoDatasetEdit.SpatialReference = m_spatialRefSelected;
                        geoDatasetEdit.DatumTransformation = m_datumTrFSelected;
                        // The layer name is the copy's name without extension, the same key
                        // CleanUp uses to find the layer again.
                        ICadDrawingLayer currentLayer = new CadDrawingLayerClass();
                        currentLayer.Workspace = (ICadWorkspace)workspace;
                        ((ILayer)currentLayer).Name = Path.GetFileNameWithoutExtension(fName);
                        map.AddLayer(cast<ILayer>.obj(currentLayer));
                        i++;
                    }
                    // Called once after the last file, so the progress report of 100 and the
                    // finished event come when every selected file is imported.
                    OnSelectionFinished();
                }
            }
            catch (TransactionCanceledException)
            {
                // A cancel is no error: Cancel's thread cleans up and raises the finished event.
            }
            catch (Exception ex)
            {
                // An exception other than a cancel is shown as an unsupported file, and the files
                // and layers added so far are removed.
                InvokeOnFileSelectedError(Strings.MsgFileNotSupported);
                CleanUp();
                log.Error(null, ex);
            }
        }

        /// <summary>
        /// Raises the canceled event on a result other than OK and ends there; otherwise opens the
        /// spatial reference selection, subscribing to the messenger first so the selection result
        /// is not missed.
        /// </summary>
        private void OnSpatialReferenceSelectionDialogClosed(DialogViewResult result)
        {
            if (result != DialogViewResult.OK)
            {
                InvokeOnFilesSelectionCanceled();
                return;
            }
            // The project's spatial reference and datum transformation go to the view as strings
            // under "SpatialReference" and "DatumTransformation". A geographic project reference
            // is sent as its Mercator projection, and the datum string stays empty when the
            // project has none.
            MvxBundle bundle = new MvxBundle();
            IProject project = m_app.Project;
            string sr = "";
            string dt = "";
            ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceFactoryClass();
            if (cast<IGeographicCoordinateSystem>.obj(project.SpatialReference) != null)
            {
                sr = spatialReferenceFactory.SaveSpatialReferenceToString(CreateProjectedCoordinateSystem(cast<IGeographicCoordinateSystem>.obj(project.SpatialReference)));
            }
            else
            {
                sr = spatialReferenceFactory.SaveSpatialReferenceToString(project.SpatialReference);
            }
            if (project.DatumTransformation != null)
            {
                dt = spatialReferenceFactory.SaveDatumTransformationToString(project.DatumTransformation);
            }
            bundle.Data.Add("SpatialReference", sr);
            bundle.Data.Add("DatumTransformation", dt);
            m_mvxSubToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MvxNotificationMessage>(OnNotificationMessage);
            MvxExtensions.ShowViewModel<SpatialReferenceViewModel>(bundle);
        }

        /// <summary>
        /// These raisers log and swallow exceptions from listeners, so a failing handler does not
        /// end the import or the dialog flow.
        /// </summary>
        private void InvokeOnFileSelectionProgress(IProgressTransaction transaction)
        {
            try
            {
                if (OnFilesSelectionProgress != null)
                {
                    OnFilesSelectionProgress(transaction);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        private void InvokeOnFilesSelectionCanceled()
        {
            try
            {
                if (OnFilesSelectionCanceled != null)
                {
                    OnFilesSelectionCanceled();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        private void InvokeOnFileSelectedError(string message)
        {
            try
            {
                if (OnFilesSelectionError != null)
                {
                    OnFilesSelectionError(message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
  
        /// <summary>
        /// Creates a Mercator projection with false easting, false northing and central meridian
        /// all 0.0 and combines it with the given geographic system under the name "World
        /// Mercator".
        /// </summary>
        private ISpatialReference CreateProjectedCoordinateSystem(IGeographicCoordinateSystem geoCrdSys)
        {
            SpatialReferenceFactoryClass refFact = new SpatialReferenceFactoryClass();
            IMercatorProjection proj = (IMercatorProjection)refFact.CreateProjection(1);
            proj.Name = "World Mercator";
            proj.FalseEasting = 0.0;
            proj.FalseNorthing = 0.0;
            proj.CentralMeridian = 0.0;
            return refFact.CreateProjectedCoordinateSystem(proj.Name, proj, geoCrdSys);
        }

        #endregion

        #region ILayerImportController Methode

        /// <summary>
        /// Gets the progress info title.
        /// </summary>
        /// <value>The progress info title.</value>
        public string ProgressInfoTitle
        {
            get { return Strings.ImportingLayers; }
        }

        /// <summary>
        /// Gets the layer icon id.
        /// </summary>
        public int IconId
        {
            get
            {
                return 2130837770;
            }
        }

        /// <summary>
        /// Returns the file endings that will be loaded into the layerimport view.
        /// </summary>
        public string[] VisibleFileEndings
        {
            get
            {
                // The same list of endings decides in GetFilesToDelete whether a path is treated
                // as a CAD file.
                return LayerFileController.EXT_CAD;
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // Setting the token makes the copy loop stop before its next file. Cleanup then runs
            // on a new thread, so the caller does not block on the lock the loop holds; exceptions
            // are logged.
            try
            {
                log.Debug("Update has been aborted by the user. Layers will not be added to the map.");
                if (m_progressToken != null)
                {
                    m_progressToken.Cancel();
                }
                new Thread(this.AbortTransaction).Start();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Gets the files to delete.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>System.String[].</returns>
        public string[] GetFilesToDelete(string path)
        {
            // For a path whose extension is in the CAD list, the extension is swapped for each
            // listed ending, giving one path per ending for the same base name. The match uses
            // exact string equality, so case must agree with the list. Any other path is returned
            // alone.
            if (LayerFileController.EXT_CAD.Contains(Path.GetExtension(path)))
            {
                string noExtension = path.Substring(0, path.LastIndexOf('.'));
                return LayerFileController.EXT_CAD.Select(item => noExtension + item).ToArray();
            }
            else
            {
                return new string[] { path };
            }
        }

        /// <summary>
        /// No action is needed when items are added to the selection view.
        /// </summary>
        public void OnDataItemAdded(string path, ISelectableItemViewModel item) { }

        /// <summary>
        /// Called when [files selected].
        /// </summary>
        /// <param name="arrSelectedFiles">The array selected files.</param>
        public void OnFilesSelected(string[] arrSelectedFiles)
        {
            try
            {
                // Reset so that a cleanup does not touch copies from an earlier import.
                m_lstImportedFiles = null;
                m_arrSelectedFiles = arrSelectedFiles;
                // The dialog's OK result goes on to the spatial reference selection; any other
                // result raises the canceled event.
                IDialogViewModel oViewModel = new ConfirmationDialogViewModel();
                ((IDialogEvents)oViewModel).OnClosed += OnSpatialReferenceSelectionDialogClosed;
                oViewModel.Title = Strings.Info;
                oViewModel.Message = Strings.MsgNoCoordinateSystemInfo;
                MvxExtensions.ShowDialogViewModel(null, (MvxViewModel)oViewModel);
                // Runs after the dialog is shown; a cancel already requested throws here and is
                // logged by the catch below.
                m_progressToken.ThrowIfCancellationRequested();
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Returns null, so no further files are requested for the visible selection.
        /// </summary>
        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            log.Debug("does not request new files");
            return null;
        }

        public void OnDataItemAdded(IFolder folder, ISelectableItemViewModel item) { }

        public void OnDataItemAdded(IFile file, ISelectableItemViewModel item) { }
        #endregion

        #region IFileSelectionControllerEvents Methoden

        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;

        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;

        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;

        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
     
        #endregion
    }
}
