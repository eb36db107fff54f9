/*
 * Exports layers as the base controller does, but into a fresh "Archive/" folder under the project
 * path. The resulting archive is then uploaded to the cloud folder the user chose, through the
 * Dropbox client. Upload progress, pause, stop and completion are reported by
 * LayerCloudStorageEvents, which also deletes the uploaded local files.
 */
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using System.IO;


namespace ALRINOR.Zeno.ZenoMobile
{
    public class LayerFileCloudStorageExportController : LayerFileExportController
    {
        private ALRINOR.Zeno.DataExchange.IFileTransfer m_fileTransfer;

        public override void OnFolderSelected(string path)
        {
            // Earlier content is removed, so only this export's archive is there to upload.
            var archivePath = m_projectPath + "Archive/";
            if (Directory.Exists(archivePath))
            {
                Directory.Delete(archivePath, true);
            }

            Directory.CreateDirectory(archivePath);


            // Selects only files whose names contain this export's archive suffix.
            var filter = new RegexTransferFilter(@".*" + m_archiveExtension + ".*");

            bool error = false;

            // Records a failed base export so that the upload below is skipped.
            OnFolderSelectedError += delegate (string message)
            {
                error = true;
            };

            // Without an error the archive is uploaded to the chosen cloud folder; the layer upload
            // events report it and remove the archive once it is uploaded.
            OnFolderSelectedFinished += delegate (string folder)
            {
                if (error)
                    return;
                var events = new LayerCloudStorageEvents(null);
                m_fileTransfer = DropBoxStorageClient.Instance.Upload(archivePath, path, filter);
                m_fileTransfer.OnTransferProgress += events.ProgressDownloadNotification;
                m_fileTransfer.OnTransferStarted += events.StartDownloadNotification;
                m_fileTransfer.OnTransferPaused += events.ResumeDownloadNotification;
                m_fileTransfer.OnTransferStopped += events.ResumeDownloadNotification;
                m_fileTransfer.OnTransferDone += events.OnFileTransferDone;
                m_fileTransfer.Start();
            };




            // The base export writes into the local archive folder. The chosen path is kept only
            // as the upload target.
            base.OnFolderSelected(archivePath);
        }
    }
}
