/*
 * Packs selected map layers into a zip archive in a chosen folder. The layer list passes between
 * views as XML in an MvvmCross bundle: AddToBundle writes it, and Init reads it back by matching
 * names against the current map, together with the project path and the archive suffix.
 * OnFolderSelected then runs the export on a task. It builds a cleaned temporary project holding
 * the feature layers, gathers their shapefile parts and related files, compresses them, and
 * reports through the four folder-selection events. Layer sets made only of CAD drawings skip the
 * temporary project and go through ExportCadLayers.
 */
using ALRINOR.Zeno.AppCore;
using static ALRINOR.Zeno.AppCore.CompressionEngine;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class LayerFileExportController : IFolderSelectionController, IFolderSelectionControllerEvents
    {


        /// <summary>
        /// Bundle keys. LoadFromBundle reads the same strings as literals, so renaming a key means
        /// changing both places.
        /// </summary>
        public class BundleParameters
        {
            public const string ArchiveExtension = "ArchiveExtension";
            public const string Layers = "Layers";
            public const string ProjectPath = "ProjectPath";
           
        }
        protected readonly List<ILayer> m_layers;
        protected string m_archiveExtension;
        protected string m_projectPath;
        private ProgressCancellationToken m_progressToken;
        private ProgressCancellationToken tmpProjectCancelToken;
        private ProgressCancellationToken zipCancelToken;
        protected INotificationManager m_NotificationManager;
        /// <summary>
        /// Shared by all instances under m_objLock. It holds the time the last export began
        /// building its temporary project.
        /// </summary>
        private static DateTime? m_dtLastArchiveGenerated;
        private static object m_objLock = new object();

        public event FolderSelectionControllerEvents.OnFolderSelectedErrorEventHandler OnFolderSelectedError;
        public event FolderSelectionControllerEvents.OnFolderSelectedProgressEventHandler OnFolderSelectedProgress;
        public event FolderSelectionControllerEvents.OnFolderSelectedFinishedEventHandler OnFolderSelectedFinished;
        public event FolderSelectionControllerEvents.OnFolderSelectedCanceledEventHandler OnFolderSelectedCanceled;
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public LayerFileExportController()
        {
            m_layers = new List<ILayer>();
            m_NotificationManager = NotificationManager.GetInstance();
        }

        public static void AddToBundle(IMvxBundle bundle, IEnumerable<ILayer> layers)
        {
            using (StringWriter sw = new StringWriter())
            using (XmlWriter xw = XmlWriter.Create(sw))
            {
                // Writes <Layers><Layer><Name>…</Name></Layer>…</Layers>, the shape LoadFromBundle
                // parses. Only names are stored, so layers are found again by name later.
                xw.WriteStartElement("Layers");
                foreach (ILayer layer in layers)
                {
                    xw.WriteStartElement("Layer");
                    xw.WriteElementString("Name", layer.Name);
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
                xw.Flush();
                bundle.Data.Add("Layers", sw.ToString());
            }
        }

        /// <summary>
        /// The four Invoke helpers raise their event only when it has subscribers. A handler
        /// exception is logged, not rethrown, so a failing subscriber cannot break the export task.
        /// </summary>
        protected void InvokeOnFolderSelectedCanceled()
        {
            try
            {
                if (OnFolderSelectedCanceled != null)
                {
                    OnFolderSelectedCanceled.Invoke();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }


        protected void InvokeOnFolderSelectedProgress(IProgressTransaction progress)
        {
            try
            {
                if (OnFolderSelectedProgress != null)
                {
                    OnFolderSelectedProgress.Invoke(progress);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
        protected void InvokeOnFolderSelectedError(string message)
        {
            try
            {
                if (OnFolderSelectedError != null)
                {
                    OnFolderSelectedError.Invoke(message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }


        protected void InvokeOnFolderSelectedFinished(string path)
        {
            try
            {
                if (OnFolderSelectedFinished != null)
                {
                    OnFolderSelectedFinished.Invoke(path);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
        private void LoadFromBundle(IMvxBundle bundle)
        {
            XmlReader xr = XmlReader.Create(new StringReader(bundle.Data["Layers"]));

            // Steps into the root Layers element. The loop then consumes one Layer/Name pair per
            // pass until the closing tag.
            xr.ReadStartElement();

            IMap map = ((ZenoMobileApp)ZenoApp.GetInstance()).Map;
            while (!xr.EOF && xr.IsStartElement())
            {
                xr.ReadStartElement("Layer");
                xr.ReadStartElement("Name");
                string name = xr.ReadContentAsString();
                xr.ReadEndElement();
                xr.ReadEndElement();
                // Every map layer with a matching name is added, so two map layers sharing a name
                // are both exported. A name with no match adds nothing.
                for (int i = 0; i < map.NumLayers; i++)
                {
                    var layer = map.GetLayer(i);
                    if (layer.Name == name)
                    {
                        m_layers.Add(layer);
                    }
                }
            }

            // The title is just the number of resolved layers, for example "3".
            Title = m_layers.Count.ToString();

            m_projectPath = bundle.Data["ProjectPath"];
            // A trailing slash is added so subclasses can append "Archive/" directly: "/data/proj"
            // becomes "/data/proj/".
            m_projectPath = m_projectPath.EndsWith("/") ? m_projectPath : m_projectPath + "/";

            if (bundle.Data.ContainsKey("ArchiveExtension"))
            {
                m_archiveExtension = bundle.Data["ArchiveExtension"];
            }
            else
            {
                // The default suffix is an underscore followed by the local time to the second. It
                // is fixed once per Init.
                m_archiveExtension = "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            }


        }

        public string Title { get; set; }

        public virtual void Init(IMvxBundle bundle)
        {
            LoadFromBundle(bundle);
        }

        public void Cancel()
        {
            // Does nothing until OnFolderSelected has created the token. The export loop checks
            // this parent token once for each layer group.
            if (m_progressToken != null)
            {
                m_progressToken.Cancel();
            }
        }

        public string ProgressInfoTitle
        {
            get
            {
                return Strings.ExportingLayers;
            }
        }






        public virtual void OnFolderSelected(string path)
        {

            m_progressToken = new ProgressCancellationToken();
            // Each progress change is reported by passing the parent token itself to
            // OnFolderSelectedProgress.
            m_progressToken.ProgressChanged += ((f) =>
            {
                this.InvokeOnFolderSelectedProgress(m_progressToken);
            });


            tmpProjectCancelToken = new ProgressCancellationToken();
            tmpProjectCancelToken.Title = Strings.ExportingLayers;

            zipCancelToken = new ProgressCancellationToken();
            zipCancelToken.Title = Strings.CompressingFiles;

            // The parent token holds two steps with their own titles: building the temporary
            // project and compressing.
            m_progressToken.Add(tmpProjectCancelToken);
            m_progressToken.Add(zipCancelToken);

            // The task is started and not awaited, so OnFolderSelected returns before the export
            // ends. All events below are raised from that task.
            new System.Threading.Tasks.Task(() =>
            {
                IProject tmpProject = null;
                try
                {
                    // The static lock runs one export at a time across all instances. If the
                    // previous one began less than a second ago, this one first waits a full
                    // second.
                    lock (m_objLock)
                    {
                        if (m_dtLastArchiveGenerated != null)
                        {
                            if ((DateTime.Now - m_dtLastArchiveGenerated.Value).TotalSeconds < 1)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        }

                        if (!System.IO.Directory.Exists(path))
                        {
                            System.IO.Directory.CreateDirectory(path);
                        }

                        path = path.EndsWith("/") ? path : path + "/";


                        var featurelayers = m_layers.Where(layer => ((ComObjectRoot)layer).TryCast<IFeatureLayer>()).ToArray();
                        //if map doesnt have any feature layer and its check with cad layer, then compress it without project.
                        if (featurelayers.Count() == 0)
                        {
                            // This branch is taken only when there are no feature layers and every
                            // layer is CAD. An empty layer list also takes it, because All is true
                            // on an empty list. The return still runs the finally block, where
                            // tmpProject is null.
                            if (m_layers.All(l => ((ComObjectRoot)l).TryCast<ICadDrawingLayer>()))
                            {
                                ExportCadLayers(path);
                                return;
                            }
                        }


                        List<string> defectedLayers = new List<string>();

                        // get the Feature Class Names for export
                        string[] layersList = featurelayers.Select(item => item.Name).ToArray();
                        string[] ftclassnames = featurelayers.Select(item => cast<IDataset>.obj(((IFeatureLayer)item).FeatureClass).Name).ToArray();
                        var project = ((IZenoMobileApp)ZenoApp.GetInstance()).Project;

                        m_dtLastArchiveGenerated = DateTime.Now;
                        // The timestamp is set just before the cleaned temporary project is built
                        // with only the named layers. That build reports on tmpProjectCancelToken.
                        tmpProject = AppUtilities.CreateCleanedProject(project, ALRINOR.SystemUtilities.StorageType.Temporary, layersList, tmpProjectCancelToken);


                        // Matches shapefile component files by extension, ignoring case.
                        Func<string, bool> fileFilter = item => item.EndsWith(".shp", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".dbf", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".shx", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".sbn", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".sbx", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".cpg", StringComparison.InvariantCultureIgnoreCase)
                                                             || item.EndsWith(".prj", StringComparison.InvariantCultureIgnoreCase);


                        // extract all the temporary file path of the .shp files from the Sdf
                        var tmpFiles = Directory.GetFiles(tmpProject.GetPath(ProjectPathType.Root))
                            .Where(fileFilter).GroupBy(Path.GetFileNameWithoutExtension).ToDictionary(item => item.Key, item => item.ToArray());


                        // extract the rest of the files from the Data folder (for floatlayers)
                        var tmpSdfFiles = Directory.GetFiles(project.GetPath(ProjectPathType.Root))
                            .Where(item => !fileFilter(item) && ftclassnames.Contains(Path.GetFileNameWithoutExtension(item)))
                            .GroupBy(Path.GetFileNameWithoutExtension).ToDictionary(item => item.Key, item => item.ToList());


                        List<CompressionDirectory> directories = new List<CompressionDirectory>();
                        // With more than one feature layer the archive takes the project name;
                        // otherwise it takes the single layer's name. Runs of characters not
                        // allowed in file names are replaced by "_" across the whole name, so
                        // layer "Roads/Main" with suffix "_A" gives "Roads_Main_A.zip".
                        string archiveName = path + Regex.Replace((layersList.Length > 1 ? project.Name : layersList[0]) + m_archiveExtension + ".zip", @"[\\/:*?""<>|]+", "_", RegexOptions.Compiled);

                        foreach (var files in tmpFiles)
                        {
                            // A cancel seen here ends the export through the
                            // TransactionCanceledException handler below.
                            m_progressToken.ThrowIfCancellationRequested();
                            try
                            {

                                // Groups whose base name is not a feature class name are skipped.
                                if (!ftclassnames.Contains(files.Key))
                                {
                                    continue;
                                }

                               // This is computed before anything is added, so if it throws, none
                               // of this layer's files go into the archive.
                               var myAdditionalFiles = AppUtilities.GetContentDomainCompressDirectories((IFeatureLayer)featurelayers.First(item => cast<IDataset>.obj(((IFeatureLayer)item).FeatureClass).Name == files.Key), project, project.Name);
                               

                                directories.Add(new CompressionDirectory(project.Name, files.Value));

                                // add floatlayers in compressionDirectory
                                if (tmpSdfFiles.ContainsKey(files.Key))
                                {
                                    directories.Add(new CompressionDirectory(project.Name, tmpSdfFiles[files.Key].ToArray()));
                                }

                                //add Attributes and Domains in CompressionDirectory
                                directories.AddRange(myAdditionalFiles);
                              


                            }
                            catch (Exception ex)
                            {
                                // A failing layer is recorded and announced, and the loop goes on
                                // with the rest. Any file already at the archive path is removed.
                                log.Debug(ex.Message, ex);
                                defectedLayers.Add(files.Key);
                                NotificationManagerExtensions.ShowLong(m_NotificationManager, string.Format(Strings.LayerMessageExportFailed, files.Key));
                                if (File.Exists(archiveName))
                                {
                                  File.Delete(archiveName);
                                }

                                if (ex is ALRINOR.SystemUtilities.FileOperationOutOfMemoryException)
                                {
                                    NotificationManagerExtensions.ShowLong(m_NotificationManager, Strings.FileOperation_NotEnoughMemory);
                                }
                            }
                        }

                        // The archive is written even when some layers failed, and holds only the
                        // layers that succeeded. The result is then reported either as an error
                        // listing the failed names or as finished with the folder path.
                        new CompressionEngine(zipCancelToken).CompressFiles(directories, archiveName);
                        directories.Clear();

                        if (defectedLayers.Count > 0)
                        {
                            this.InvokeOnFolderSelectedError(string.Format(Strings.LayerMessageExportFailed, string.Join(", ", defectedLayers)));
                        }
                        else
                        {
                            this.InvokeOnFolderSelectedFinished(path);
                        }

                    }
                }
                catch (TransactionCanceledException ex)
                {
                    // Cancellation raises OnFolderSelectedCanceled instead of an error.
                    log.Debug("user canceled progress:" + ex.Message, ex);
                    this.InvokeOnFolderSelectedCanceled();
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message, ex);
                    // Any other failure reports every selected layer name as failed.
                    this.InvokeOnFolderSelectedError(string.Format(Strings.LayerMessageExportFailed, string.Join(", ", m_layers.Select(item => item.Name))));
                }
                finally
                {
                    // The temporary project is deleted on success, error and cancel alike.
                    if (tmpProject != null)
                    {
                        tmpProject.Delete();
                    }
                }
            }).Start();
        }

        /// <summary>
        /// Packs CAD drawing layers without a temporary project. It uses zipCancelToken, which
        /// OnFolderSelected creates, so it is meant to be called from there.
        /// </summary>
        public void ExportCadLayers(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path = path.EndsWith("/") ? path : path + "/";

                var cadLayers = m_layers.Where(layer => ((ComObjectRoot)layer).TryCast<ICadDrawingLayer>()).ToArray();
                var project = ((IZenoMobileApp)ZenoApp.GetInstance()).Project;

                var projFiles = Directory.GetFiles(project.GetPath(ProjectPathType.Root));

                Func<string, bool> fileFilter = item => item.EndsWith(LayerFileController.EXT_CAD[0], StringComparison.InvariantCultureIgnoreCase)
                                                         || item.EndsWith(LayerFileController.EXT_CAD[1], StringComparison.InvariantCultureIgnoreCase);


                var tmpFiles = Directory.GetFiles(project.GetPath(ProjectPathType.Root))
                    .Where(fileFilter).GroupBy(Path.GetFileNameWithoutExtension).ToDictionary(item => item.Key, item => item.ToArray());

                List<CompressionDirectory> directories = new List<CompressionDirectory>();
                string[] names = new string[cadLayers.Length];
                for (var i = 0; i < names.Length; i++)
                {
                    // The workspace name of each CAD layer becomes one entry of a single
                    // CompressionDirectory under the project name.
                    names[i] = ((IWorkspace)((ICadDrawingLayer)cadLayers[i]).Workspace).Name;
                }
                directories.Add(new CompressionDirectory(project.Name, names));

                // On this path the archive is always named after the project.
                string archiveName = path + project.Name + m_archiveExtension + ".zip";
                new CompressionEngine(zipCancelToken).CompressFiles(directories, archiveName);
                directories.Clear();
                this.InvokeOnFolderSelectedFinished(path);
            }
            catch (Exception ex)
            {
                // Errors are reported here, so the caller's return after this call never sees an
                // exception.
                log.Error(ex.Message, ex);
                this.InvokeOnFolderSelectedError(string.Format(Strings.LayerMessageExportFailed, string.Join(", ", m_layers.Select(item => item.Name))));
            }
        }
    }
}
