using System.IO;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class KmlExportControllerCloudStorage : KmlExportController
    {
        public override void OnFolderSelected(string path)
        {
            // The archive folder is cleared and recreated so only this export's files are present.
            string archivFolder = AppUtilities.GetCacheFolder() + "Archive/";
            if (Directory.Exists(archivFolder))
            {
                Directory.Delete(archivFolder, true);
            }
            Directory.CreateDirectory(archivFolder);

            // The archives written to the cache folder are uploaded to the chosen cloud folder, as
            // the ASCII export does.
            OnFolderSelectedFinished += (folder) =>
            {
                CloudStorageTransferController.Transfer(path, CloudStorageTransferController.GetFilesNotInDestination(path, Directory.GetFiles(folder, "*.zip")));
            };

            // Export goes to the local cache folder, not the selected path.
            base.OnFolderSelected(archivFolder);
        }
    }
}
