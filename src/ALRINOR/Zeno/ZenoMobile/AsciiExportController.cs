/*
 * Exports selected layers of one or more projects into zip archives on a background task, and
 * reports progress and completion through the folder-selection events. Init must run first: it
 * loads project roots and layer names from the navigation bundle into m_layerInfos, which
 * OnFolderSelected then walks. OnFolderSelected builds a parent progress token with a preparation
 * child and a compression child, and forwards parent progress changes as progress events. It then
 * starts a task that opens each project if needed, builds export data for its feature layers and
 * writes zip files into the given folder. Cancel signals the parent token.
 */
using ALRINOR.Zeno.Framework;

using MvvmCross.Core.ViewModels;

using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.SpatialReferences;
using LayerExportInfo = ALRINOR.Zeno.ZenoMobile.LayerExportControllerBase.ExportInfo;

using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Globalization;
using System.IO;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AsciiExportController : LayerExportControllerBase, IFolderSelectionController, IFolderSelectionControllerEvents
    {
        private const char SEPERATOR = ';';
        private const int BUFFER_SIZE = 4000;

        /// <summary>
        /// Set by Init and read by the export task, so it must be filled before OnFolderSelected
        /// starts the task.
        /// </summary>
        private LayerExportInfo[] m_layerInfos = null;
        /// <summary>
        /// Created anew by each OnFolderSelected call; Cancel does nothing while it is still null.
        /// </summary>
        private ProgressCancellationToken m_progressToken = null;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Archive extension that subclasses match against when they look for export results.
        /// </summary>
        protected const string EXT_ARCHIVE = ".txt.zip";

        public AsciiExportController()
        {
        }

        public event FolderSelectionControllerEvents.OnFolderSelectedErrorEventHandler OnFolderSelectedError;
        public event FolderSelectionControllerEvents.OnFolderSelectedProgressEventHandler OnFolderSelectedProgress;
        public event FolderSelectionControllerEvents.OnFolderSelectedCanceledEventHandler OnFolderSelectedCanceled;
        public event FolderSelectionControllerEvents.OnFolderSelectedFinishedEventHandler OnFolderSelectedFinished;

        /// <summary>
        /// Each Invoke helper checks for subscribers and logs any handler exception instead of
        /// rethrowing it, so a failing subscriber cannot abort the export task that raises these
        /// events.
        /// </summary>
        protected void InvokeOnFolderSelectedProgress(IProgressTransaction progressTransaction)
        {
            try
            {
                if (OnFolderSelectedProgress != null)
                {
                    OnFolderSelectedProgress(progressTransaction);
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex);
            }
        }

        protected void InvokeOnFolderSelectedError(string message)
        {
            try
            {
                log.Debug("InvokeOnFolderSelectedError");
                if (OnFolderSelectedError != null)
                {
                    OnFolderSelectedError(message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Called at the end of the export task, so subscribers run in that task's context and
        /// receive the target folder.
        /// </summary>
        protected void InvokeOnFolderSelectedFinished(string message)
        {
            try
            {
                log.Debug("InvokeOnFolderSelectedFinished");
                if (OnFolderSelectedFinished != null)
                {
                    OnFolderSelectedFinished(message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        protected void InvokeOnFolderSelectedCanceled()
        {
            try
            {
                log.Debug("InvokeOnFolderSelectedCanceled");
                if (OnFolderSelectedCanceled != null)
                {
                    OnFolderSelectedCanceled();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        private void WritePoint(StreamWriter fileWriter, IPoint point, ALRINOR.Zeno.GeoDatabase.IFeatureObject featureObject, int pointNumber, string attributes)
        {
            bool isProjected = ((ALRINOR.Zeno.ComObjectRoot)point.SpatialReference).TryCast<IProjectedCoordinateSystem>();
            fileWriter.Write(featureObject.ObjId.ToString(CultureInfo.InvariantCulture));
            fileWriter.Write(SEPERATOR);
            fileWriter.Write(pointNumber.ToString(CultureInfo.InvariantCulture));
            fileWriter.Write(SEPERATOR);
            if (isProjected)
            {
                fileWriter.Write(point.X.ToString("F3", CultureInfo.InvariantCulture));
            }
            else
            {
                fileWriter.Write(point.X.ToString(CultureInfo.InvariantCulture));
            }
            fileWriter.Write(SEPERATOR);
            if (isProjected)
            {
                fileWriter.Write(point.Y.ToString("F3", CultureInfo.InvariantCulture));
            }
            else
            {
                fileWriter.Write(point.Y.ToString(CultureInfo.InvariantCulture));
            }
            fileWriter.Write(SEPERATOR);
            if(double.IsNaN(point.Z))
            {
                fileWriter.Write("");
            }   
            else
            {
                fileWriter.Write(point.Z.ToString("F3", CultureInfo.InvariantCulture));
            }
            fileWriter.Write(SEPERATOR);
            fileWriter.Write(attributes);

            fileWriter.WriteLine();
        }

        /// <summary>
        /// Replaces any earlier layer list; the bundle must hold the Layers entry written by
        /// BundleParameters.AddToBundle.
        /// </summary>
        public virtual void Init(IMvxBundle bundle)
        {
            m_layerInfos = BundleParameters.LoadFromBundle(bundle).ToArray();
        }

        /// <summary>
        /// Acts only on the token of the most recent OnFolderSelected call.
        /// </summary>
        public virtual void Cancel()
        {
            if (m_progressToken != null)
            {
                m_progressToken.Cancel();
            }
        }

        public string ProgressInfoTitle 
        {
            get {return Strings.ExportingLayers;}
        }

        /// <summary>
        /// Returns at once; the export runs on a started Task, and completion is signalled through
        /// OnFolderSelectedFinished with path.
        /// </summary>
        public virtual void OnFolderSelected(string path)
        {
            m_progressToken = new ProgressCancellationToken();
            // Every progress change on the parent token is raised as a progress event that carries
            // the parent token itself.
            m_progressToken.ProgressChanged += (float f) =>
            {
                InvokeOnFolderSelectedProgress(m_progressToken);
            };

            ProgressCancellationToken prepareToken = new ProgressCancellationToken();
            prepareToken.Title = Strings.ExportingLayers;
            ProgressCancellationToken zipCancelToken = new ProgressCancellationToken();
            zipCancelToken.Title = Strings.CompressingFiles;

            m_progressToken.Add(prepareToken);
            m_progressToken.Add(zipCancelToken);

            Task task = new Task(() =>
                {
                    // The section gets one step per export info, and each iteration ends with a
                    // step of 1, so two infos give two steps.
                    prepareToken.BeginSection(m_layerInfos.Length);

                    // Projects that are already open are reused; the others are opened from disk
                    // inside the loop.
                    System.Collections.Generic.IEnumerable<IProject> projects = ApplicationControllerFactory.GetApplicationController().GetOpenedProjects();
                    zipCancelToken.Begin("Start ZIP");
                    System.Collections.Generic.List<CommonLayerStruct> dataToWrite = new System.Collections.Generic.List<CommonLayerStruct>();
                    for (int i = 0; i < m_layerInfos.Length; i++)
                    {
                        LayerExportInfo exportInfo = m_layerInfos[i];

                        prepareToken.Begin(exportInfo.ProjectRoot);

                        // Matching is an exact string comparison of root paths.
                        IProject project = projects.FirstOrDefault((IProject item) => {return item.GetPath(ProjectPathType.Root) == exportInfo.ProjectRoot;});
                        DateTime _timestamp = DateTime.Now;
                        if (project == null)
                        {
                            project = ALRINOR.Zeno.Portable.GeoDbUtilities.OpenProject(exportInfo.ProjectRoot, false, out _timestamp);
                        }

                        if (project != null)
                        {
                            // Keeps layers whose names are listed in the export info and that cast
                            // to IFeatureLayer; other layers with a listed name are skipped.
                            IEnumerable<ILayer> nelist = project.Layers.Where((ILayer item) => {return exportInfo.LayerNames.Contains(item.Name) && ((ALRINOR.Zeno.ComObjectRoot)item).TryCast<IFeatureLayer>();});

                            // dataToWrite is replaced for each export info, not appended to.
                            dataToWrite = AppCore.CSVInterop.ExportUtilities.CreateExportData(project, nelist.Select((ILayer layer) => {return (IFeatureLayer)layer;}), ZenoApp.GetInstance().SystemSettings);
                        }

                        prepareToken.End(Strings.ExportingLayers, 1);
                    
                        prepareToken.WhenDone(Strings.ExportingLayers);
                        // Zip files are written once per export info, inside the loop, into path.
                        CommonExportUtilities.CreateZipFiles(path, ZenoApp.GetInstance().SystemSettings, dataToWrite);

                    }
                    // The compression token is closed only after every export info has been
                    // processed.
                    zipCancelToken.End("ZIP completed!");
                    prepareToken.End();

                    // Raised once the loop ends, including when no project could be opened.
                    InvokeOnFolderSelectedFinished(path);
                }
            );

            task.Start();
        }

        public string Title {get;set;}
    }
}
