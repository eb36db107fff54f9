/*
 * Exports the selected projects to cloud storage. The archives are first written to a timestamped
 * temporary cache folder through the base export, and each archive is queued for upload when it is
 * produced. Successful and failed archives are counted together. When the count reaches the number
 * of projects, the combined transfer starts with notification handlers attached. When the transfer
 * is done, the temporary folder is deleted and an "uploaded" notice is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using SystemUtilities = ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ProjectCloudStorageExportController : ProjectExportController
    {
        #region Fields

        private IFileTransfer m_fileTransfer;
        /// <summary>
        /// Defaults to the Dropbox client; the constructor that takes a client replaces it.
        /// </summary>
        protected readonly IFileTransferClient m_cloudStorageClient = DropBoxStorageClient.Instance;
        protected string m_uploadFolder;

        /// <summary>
        /// Counts archives that succeeded and archives that failed; AllProjectsProcessed compares
        /// it with the project count.
        /// </summary>
        private int m_archivedProjects;
        private readonly List<string> m_archives = new List<string>();
        /// <summary>
        /// The folder name ends with this object's creation time in yyyyMMdd_HHmmss form, giving
        /// each controller its own folder.
        /// </summary>
        private string m_tmpArchiveFolder = AppUtilities.GetCacheFolder() + 
            "Alrinor Geosystems/Zeno/Archive/" + DateTime.Now.ToString( "yyyyMMdd_HHmmss" );

        #endregion

        #region Constructor

        public ProjectCloudStorageExportController(IFileTransferClient storageClient)
        {
            m_cloudStorageClient = storageClient;
        }

        public ProjectCloudStorageExportController( )
        {
        }

        #endregion

        #region Overriden Members

        public override void OnFolderSelected( string path)
        {
            m_uploadFolder = path;
            // These handlers are added before the base subscribes its own, so they run first for
            // each archive event.
            foreach ( var p in m_projects )
            {
                p.OnArchivedError += ArchiveError;
                p.OnArchived += CreateArchive;
            }
            
            // The user's folder is kept only as the upload target; the archives themselves go to
            // the temporary folder.
            base.OnFolderSelected( m_tmpArchiveFolder );
        }

        private void ArchiveError( IProject project, Exception ex)
        {
            m_archivedProjects++;
            project.OnArchived -= CreateArchive;
            if( AllProjectsProcessed )
                UploadAndFinishExport();
        }

        protected virtual void CreateArchive( IProject project, string archivePath )
        {
            m_archivedProjects++;
            project.OnArchived -= CreateArchive;
            m_archives.Add( archivePath );
            // Uploads only this archive's file from its directory, using a file-name filter, into
            // the chosen cloud folder.
            var fileTransfer = m_cloudStorageClient.Upload(Path.GetDirectoryName(archivePath),
                m_uploadFolder, new FileNameTransferFilter(Path.GetFileName(archivePath)));
            // The first upload becomes the transfer, and each later one is merged into it, so a
            // single Start covers all archives.
            m_fileTransfer = m_fileTransfer == null ? fileTransfer : m_cloudStorageClient.CombineDownloads(
                m_fileTransfer, fileTransfer);
            if (AllProjectsProcessed)
                UploadAndFinishExport();
        }

        private void UploadAndFinishExport()
        {
            // When every project failed, no transfer exists and nothing is started.
            if ( m_fileTransfer == null )
                return;
            m_fileTransfer.OnTransferProgress += ProgressDownloadNotification;
            m_fileTransfer.OnTransferStarted += StartDownloadNotification;
            m_fileTransfer.OnTransferPaused += ResumeDownloadNotification;
            m_fileTransfer.OnTransferStopped += ResumeDownloadNotification;
            m_fileTransfer.OnTransferDone += OnFileTransferDone;
            m_fileTransfer.Start();
            // Reports the path of the archive added last.
            OnFolderSelectedFinishedInvoke( m_archives.Last() );
        }

        private void OnFileTransferDone( FileTransferEventArgs eventargs )
        {
            // Deletes the temporary archives recursively once the upload has finished.
            if ( Directory.Exists( m_tmpArchiveFolder ) )
                Directory.Delete( m_tmpArchiveFolder, true );

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(( ) =>
            {
                try
                {
                    NotificationManager.GetInstance().Add(new Notification(Strings.ProjectsUploadedMessage, ""));
                }
                catch (Exception ex)
                {
                    log.Error( ex );
                }
            });
            m_NotificationManager.ShowLong(Strings.ProjectsUploadedMessage);
        }

        private void ProgressDownloadNotification( FileTransferEventArgs eventargs )
        {
            INotification notification = new Notification();
            // The same ID is set on every progress update.
            notification.ID = 10007;
            var fileTransferProgressEventArgs = eventargs as FileTransferProgressEventArgs;
            if ( fileTransferProgressEventArgs != null )
                notification.Title = String.Format( Strings.ProjectUploadProgress, (byte) ( fileTransferProgressEventArgs.Progress * 100 ) );
            notification.Message = Strings.ProjectsUploadingMessage;
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction( ( ) =>
            {
                try
                {
                    NotificationManager.GetInstance().Update(notification );
                }
                catch ( Exception ex )
                {
                    log.Error( ex );
                }
            } );
        }

        private void ResumeDownloadNotification( FileTransferEventArgs eventargs )
        {
            INotification resumeNotification = new Notification();
            resumeNotification.ID = 10002;
            resumeNotification.Title = Strings.ProjectUploadPausedTitle;
            resumeNotification.Message = Strings.ProjectUploadPausedMessage;
            // Clicking the paused notice resumes the very transfer that raised the event, then
            // relabels the notice with the resumed texts.
            resumeNotification.NotificationClicked += notification =>
            {
                eventargs.FileTransfer.Resume();
                resumeNotification.Title = Strings.ProjectMessageDownloadResumedTitle;
                resumeNotification.Message = Strings.ProjectMessageDownloadResumedMessage;
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction( ( ) =>
                {
                    try
                    {
                        NotificationManager.GetInstance().Update( resumeNotification );
                    }
                    catch ( Exception ex )
                    {
                        log.Error( ex );
                    }
                } );
            };
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction( ( ) =>
            {
                try
                {
                    NotificationManager.GetInstance().Update( resumeNotification );
                }
                catch ( Exception ex )
                {
                    log.Error( ex );
                }
            } );
        }

        private void StartDownloadNotification(FileTransferEventArgs eventargs)
        {
            m_NotificationManager.ShowLong(Strings.ProjectsUploadingMessage);
        }

        #endregion

        public bool AllProjectsProcessed
        {
            // Becomes true once successes plus errors equal the number of selected projects.
            get { return ( m_archivedProjects == m_projects.Count ); }
        }

    }
}
