/*
 * Archives the selected projects into a chosen folder. The project list travels between screens as
 * an XML string in an MvvmCross bundle: AddToBundle writes it, and Init reads it back and matches
 * each entry to a loaded project by name and storage location. OnFolderSelected starts one archive
 * per project and counts down on success, error or cancel. When the count reaches zero, it raises
 * a single finished, error or canceled event, and subclasses can hook the archive callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;
using log4net;
using SystemUtilities = ALRINOR.SystemUtilities;
using System.Reflection;
using File = System.IO.File;

namespace ALRINOR.Zeno.ZenoMobile
{
    public partial class ProjectExportController : IFolderSelectionController, IFolderSelectionControllerEvents
    {
        #region Fields

        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod( ).DeclaringType);
        #region Events
        public event FolderSelectionControllerEvents.OnFolderSelectedFinishedEventHandler OnFolderSelectedFinished;
        public event FolderSelectionControllerEvents.OnFolderSelectedErrorEventHandler OnFolderSelectedError;
        public event FolderSelectionControllerEvents.OnFolderSelectedProgressEventHandler OnFolderSelectedProgress;
        public event FolderSelectionControllerEvents.OnFolderSelectedCanceledEventHandler OnFolderSelectedCanceled;
        #endregion
        /// <summary>
        /// Filled only by LoadFromBundle, so Init must run before a folder is selected.
        /// </summary>
        protected readonly List<IProject> m_projects;
        protected readonly List<IProject> m_failedProjects;
        /// <summary>
        /// A countdown set to the project count and decremented once per archive outcome; the final
        /// event fires at zero.
        /// </summary>
        private int m_projectsToProcess;
        private ProgressCancellationToken m_progressToken;
        protected INotificationManager m_NotificationManager;

        #region BundleParameteres

        public class BundleParameters
        {
            /// <summary>
            /// Equals the bundle key "Projects" used when writing and reading the list.
            /// </summary>
            public const string Projects = "Projects";
        }

        #endregion

        public ProjectExportController()
        {
            m_projects = new List<IProject>( );
            m_failedProjects = new List<IProject>();
            m_NotificationManager = NotificationManager.GetInstance();
        }

        #endregion

        #region Init

        public static void AddToBundle(MvvmCross.Core.ViewModels.IMvxBundle bundle, IEnumerable<IProject> projects)
        {
            // Writes <Projects> containing one <Project> per item, each with <Name> and <Storage>,
            // where Storage is the enum's integer value.
            var textWriter = new StringWriter();
            var writer = XmlWriter.Create(textWriter);
            writer.WriteStartElement("Projects");
            foreach (IProject p in projects)
            {
                writer.WriteStartElement("Project");
                writer.WriteElementString("Name", p.Name);
                writer.WriteElementString("Storage", ((int)p.StorageLocation).ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
            bundle.Data.Add("Projects", textWriter.ToString());
        }

        private void LoadFromBundle(MvvmCross.Core.ViewModels.IMvxBundle bundle)
        {
            // Expects the XML written by AddToBundle under the "Projects" key.
            var reader = XmlReader.Create(new StringReader(bundle.Data["Projects"]));
            reader.ReadStartElement();
            // After the outer start tag is consumed, the closing </Projects> is not a start
            // element, which ends the loop.
            while (!reader.EOF && reader.IsStartElement())
            {
                reader.ReadStartElement("Project");
                reader.ReadStartElement("Name");
                string name = reader.ReadContentAsString();
                reader.ReadEndElement();
                reader.ReadStartElement("Storage");
                StorageType storage = (StorageType)reader.ReadContentAsInt();
                reader.ReadEndElement();
                var project = ((IProjectManagement)ZenoApp.GetInstance()).Projects.FirstOrDefault(item => item.Name == name &&
                    item.StorageLocation == storage);
                // Entries whose project is no longer loaded are skipped.
                if (project != null)
                    m_projects.Add(project);
                reader.ReadEndElement();
            }
            // The count of matched projects: three entries with two found give "2".
            Title = m_projects.Count.ToString();
        }

        #endregion
        public string Title { set; get; }

        public void Init(MvvmCross.Core.ViewModels.IMvxBundle bundle)
        {
            LoadFromBundle( bundle );
        }

        public void Cancel()
        {
            if ( m_progressToken != null )
                m_progressToken.Cancel();
        }

        /// <summary>
        /// Archives each project as "name.zip" into the chosen folder; the events report when the
        /// last one is done.
        /// </summary>
        public virtual void OnFolderSelected(string path)
        {
            m_progressToken = new ProgressCancellationToken();
            // Archive progress is reported by passing the shared token as the transaction.
            m_progressToken.ProgressChanged += delegate { InvokeOnFolderSelectedProgress(m_progressToken); };
            // Clearing the failures and resetting the countdown lets a second export start fresh.
            m_failedProjects.Clear();
            m_projectsToProcess = m_projects.Count;
            foreach (IProject project in m_projects)
            {
                project.OnArchived += OnArchived;
                project.OnArchivedError += OnArchivedError;
                project.OnArchivedCanceled += OnArchivedCanceled;
                // A folder "/export" and a project "Site" give "/export/Site.zip".
                project.Archive(Path.Combine(path, project.Name + ".zip"), m_progressToken);
            }
        }

        public string ProgressInfoTitle
        {
            get { return Strings.ExportingLayers; }
        }

        private void OnArchivedCanceled(IProject project)
        {
            // The canceled event is raised once, when the countdown reaches zero; handlers are
            // removed here only for the project that brings it to zero.
            m_projectsToProcess--;
            if ( m_projectsToProcess == 0 )
            {
                InvokeOnFolderSelectedCanceled();
                UnregisterEvents(project);
            }
        }

        private void OnArchivedError(IProject project, Exception ex)
        {
            log.Error( ex );
            m_failedProjects.Add( project );
            // A failed project still counts down, with no file path.
            ProjectProcessed(null, project);
        }

        private void OnArchived(IProject project, string s)
        {
            ProjectProcessed(s, project);
        }

        private void ProjectProcessed(string filePath, IProject project)
        {
            try
            {
                // Success and error share this path, so each archive outcome decrements the count
                // exactly once.
                m_projectsToProcess--;
                if (m_failedProjects.Contains(project))
                {
                    // Each failure also gets its own immediate toast.
                    m_NotificationManager.ShowLong(string.Format(Strings.ProjecExportError, project.Name));
                }
                if (m_projectsToProcess == 0)
                {
                    if (m_failedProjects.Count > 0)
                    {
                        // With failures named "A" and "B", the message is built from "A, B"; any
                        // handler exception is caught and logged below.
                        OnFolderSelectedError(string.Format(Strings.ProjecExportError,
                            string.Join(", ", m_failedProjects.Select(item => item.Name))));
                    }
                    else if (OnFolderSelectedFinished != null)
                        OnFolderSelectedFinished( filePath );
                }
            }
            catch ( Exception ex )
            {
                log.Error( ex );
            }
            finally
            {
                // Always detaches this project's handlers, so a later export does not count it
                // twice.
                UnregisterEvents( project );
            }
        }

        private void UnregisterEvents( IProject project )
        {
            project.OnArchived -= OnArchived;
            project.OnArchivedError -= OnArchivedError;
            project.OnArchivedCanceled -= OnArchivedCanceled;
        }

        #region Invoker events

        /// <summary>
        /// Handler exceptions are logged at debug level and swallowed.
        /// </summary>
        protected void InvokeOnFolderSelectedCanceled( )
        {
            try
            {
                if ( OnFolderSelectedCanceled != null )
                    OnFolderSelectedCanceled( );
            }
            catch ( Exception ex )
            {
                log.Debug( ex );
            }
        }

        protected void InvokeOnFolderSelectedProgress(IProgressTransaction progressTransaction)
        {
            try
            {
                if (OnFolderSelectedProgress != null)
                    OnFolderSelectedProgress( progressTransaction );
            }
            catch ( Exception ex )
            {
                log.Debug( ex );
            }
        }

        /// <summary>
        /// Exposed to subclasses so they can report completion after their own extra steps.
        /// </summary>
        protected void OnFolderSelectedFinishedInvoke(string path)
        {
            if ( OnFolderSelectedFinished != null )
                OnFolderSelectedFinished( path );
        }

        #endregion
    }

}
