/*
 * Lets the user pick project archives and imports them, exposing "zip" as the only visible file
 * ending. As items are listed, each is filled from its archive header, read through
 * AppUtilities.GetHeader for cloud files or through the app's ReadArchive for local paths. A
 * missing archive marks the item invalid. Once files are chosen, OnFilesSelected runs the import
 * on a new task with a fresh progress token, which Cancel forwards to, and reports start,
 * progress, cancel, error and finish through the events.
 */
using System;
using System.IO;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using log4net;
using SystemUtilities = ALRINOR.SystemUtilities;
using System.Reflection;
using System.Threading.Tasks;
using ALRINOR.Zeno.DataSources;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ProjectAddFileController : IFileSelectionController, ICloudStorageFileSelectionController
    {
        #region Fields

        /// <summary>
        /// One logger for the declaring type, shared by every instance.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod( ).DeclaringType);

        #region Events

        public event CloudStorageFileSelectionControllerEvents.EventHandler OnDataItemAddedFinished;
        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

        #endregion

        /// <summary>
        /// Created anew by each OnFilesSelected run, so Cancel does nothing until the first run has
        /// built it.
        /// </summary>
        private ProgressCancellationToken m_progressToken;
        private readonly string[] m_processingFileEndings = new[] {"zip"};
        private readonly string[] m_visibleFileEndings = new[] {"zip"};
        protected INotificationManager m_NotificationManager;

        #endregion

        #region Constructor

        public ProjectAddFileController()
        {
            m_NotificationManager = NotificationManager.GetInstance();
        }

        #endregion

        #region Invoker events

        private void InvokeOnFilesSelectionError( string message )
        {
            if ( OnFilesSelectionError != null )
                OnFilesSelectionError( message );
        }

        private void InvokeOnFilesSelectionCanceled( )
        {
            if ( OnFilesSelectionCanceled != null )
                OnFilesSelectionCanceled( );
        }

        /// <summary>
        /// Exceptions thrown by start handlers are logged and swallowed, so they cannot stop the
        /// import task.
        /// </summary>
        private void InvokeOnSelectionStarted( )
        {
            try
            {
                if ( OnFilesSelectionStarted != null )
                    OnFilesSelectionStarted( );
            }
            catch ( Exception ex )
            {
                log.Error( null, ex );
            }
        }

        /// <summary>
        /// Progress handler exceptions are logged rather than propagated, so a failing listener
        /// does not abort the import.
        /// </summary>
        private void InvokeOnSelectionProgress( IProgressTransaction transaction )
        {
            try
            {
                if ( OnFilesSelectionProgress != null )
                    OnFilesSelectionProgress( transaction );
            }
            catch ( Exception ex )
            {
                log.Error( ex.Message , ex );
            }
        }

        #endregion

        #region helper methodes

        /// <summary>
        /// With an archive, the item shows its name and its creation date in the "g" pattern (short
        /// date plus short time). Without one, the item shows a "no project" text and is marked
        /// invalid when it implements IValidatableItem.
        /// </summary>
        private void SetArchiveInfo(IProjectArchive archive, ISelectableItemViewModel dataItem)
        {
            // Logs "True" when the archive is null.
            log.Debug( "SetArchiveInfo:" + ( archive == null ) );
            if ( archive != null )
            {
                dataItem.Name = archive.Name;
                dataItem.Description = archive.CreationDate.ToString( "g" );
            }
            else
            {
                dataItem.Description = Strings.ProjectItemNoZenoProject;
                if ( dataItem is IValidatableItem )
                    ( (IValidatableItem) dataItem ).IsValid = false;
            }
        }

        /// <summary>
        /// This and the following text properties return fixed entries from the Strings resources
        /// for the selection and download UI.
        /// </summary>
        public string DownloadProgressMessage
        {
            get { return Strings.ProjectMessageDownloadFiles; }
        }

        public string DownloadProgressTitle
        {
            get { return Strings.ProjectMessageDownloadProgress; }
        }

        public string FilesDeleteSuccessMessage
        {
            get { return Strings.ProjectMessageFilesDeleteSuccess; }
        }

        public string FilesDownloadSuccess
        {
            get { return Strings.ProjectMessageFilesDownloadedSuccess; }
        }

        public string FilesSelectedMessage
        {
            get { return Strings.ProjectMessageStartAddingFile; }
        }

        public string ResumeDownloadMessage
        {
            get { return Strings.ProjectMessageDownloadPausedMessage; }
        }

        public string ResumeDownloadTitle
        {
            get { return Strings.ProjectMessageDownloadPausedTitle; }
        }

        public string ResumedDownloadMessage
        {
            get { return Strings.ProjectMessageDownloadResumedMessage; }
        }

        public string ResumedDownloadTitle
        {
            get { return Strings.ProjectMessageDownloadResumedTitle; }
        }

        #endregion

        #region IFileSelectionControllerEvents

        public void OnDataItemAdded(IFile file, ISelectableItemViewModel dataItem)
        {
            log.Debug( "file added:" + file.Directory + file.FullName );
            // The loading text stays visible until the header callback replaces it.
            dataItem.Description = Strings.ProjectItemLoadingAdditionalInformation;
            AppUtilities.GetHeader< ProjectArchive >(file, ( sender, archive ) =>
            {
                // OnDataItemAddedFinished is raised only from this callback, after the item has
                // been updated.
                SetArchiveInfo(archive, dataItem);
                if ( OnDataItemAddedFinished != null )
                    OnDataItemAddedFinished( dataItem );
            });
        }

        /// <summary>
        /// Folders get no extra information.
        /// </summary>
        public void OnDataItemAdded(IFolder folder, ISelectableItemViewModel item)
        {
        }

        public string ProgressInfoTitle
        {
            get { return Strings.ImportingProjects; }
        }

        public int IconId
        {
            get { return Resource.Drawable.ic_file_type_project; }
        }

        public string[] VisibleFileEndings
        {
            get { return m_visibleFileEndings; }
        }

        /// <summary>
        /// A project archive is a single file, so only the given path is deleted.
        /// </summary>
        public string[] GetFilesToDelete(string path)
        {
            return new[] {path};
        }

        public void Cancel()
        {
            log.Debug( "canceling project import" );
            if ( m_progressToken != null )
                m_progressToken.Cancel();
        }

        public void OnDataItemAdded(string path, ISelectableItemViewModel dataItem)
        {
            // A path that no longer exists leaves the item unchanged.
            if ( File.Exists( path ) )
            {
                dataItem.Description = Strings.ProjectItemLoadingAdditionalInformation;
                // Reads the archive synchronously on the calling thread.
                var zenoArchive = ((IProjectManagement)ZenoApp.GetInstance()).ReadArchive( path );
                SetArchiveInfo( zenoArchive, dataItem );
            }
        }

        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            log.Debug( "does not request new files" );
            return null; //use the selected files on screen as they are
        }

        /// <summary>
        /// Runs on a new task so the caller is not blocked; the finished event is raised only when
        /// the import succeeds, otherwise the error event reports the failure.
        /// </summary>
        public void OnFilesSelected(string[] projectPathes)
        {
            // Everything below, including creating the token, runs inside the task, so a Cancel
            // that arrives before the task starts finds no token or the previous one.
            new Task( ( ) =>
            {
                InvokeOnSelectionStarted();
                m_progressToken = new ProgressCancellationToken();
                // The token is registered with the manager, and the registered result is what
                // ProjectHelper works with.
                var projectHelper = new ProjectHelper(ProgressCancellationTokenManager.Add(m_progressToken));
                m_progressToken.Title = ProgressInfoTitle;
                // The changed value is ignored; the token itself is passed on as the progress
                // transaction.
                m_progressToken.ProgressChanged += progress => InvokeOnSelectionProgress(m_progressToken);
                m_progressToken.OnCancelTask += InvokeOnFilesSelectionCanceled;
                try
                {
                    // Each path gets a newly built token from the factory, separate from
                    // m_progressToken.
                    projectHelper.ImportProjects(projectPathes, path => new ProgressCancellationToken());
                    // The finished event sits inside the try, so an exception from its handler is
                    // reported through the error event as well.
                    if ( OnFilesSelectionFinished != null )
                        OnFilesSelectionFinished( );
                }
                catch (Exception e)
                {
                    log.Error(null, e);
                    InvokeOnFilesSelectionError(e.Message);
                }
            } ).Start();
        }

        #endregion
    }
}
