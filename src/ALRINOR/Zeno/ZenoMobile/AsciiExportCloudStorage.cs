/*
 * Exports layers into a freshly emptied Archive cache folder, then copies the resulting zip
 * archives to the user's cloud destination once the base export reports that it has finished.
 */
using System.IO;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class AsciiExportCloudStorage : AsciiExportController
    {
        public override void OnFolderSelected(string path)
        {
            // Emptying and recreating the cache folder means the *.zip scan in the handler sees
            // only archives from this run.
            string archivFolder = AppUtilities.GetCacheFolder() + "Archive/";
            if (Directory.Exists(archivFolder))
            {
                Directory.Delete(archivFolder, true);
            }

            Directory.CreateDirectory(archivFolder);

            OnFolderSelectedFinished += (string folder) =>
            {
                // folder is the cache path passed to the base call, and path is the user's cloud
                // destination, which is created when it is missing.
                if(Directory.Exists(folder) && path != null)
                    if(!CloudStorageTransferController.DestinationFolderExists( path))
                        CloudStorageTransferController.CreateDestinationFolder(path);
                var listOfFiles = Directory.GetFiles(folder, "*.zip");
                var listOfNonExistingFiles = CloudStorageTransferController.GetFilesNotInDestination(path, listOfFiles);
                
                CloudStorageTransferController.Transfer(path, listOfNonExistingFiles);
            };
            base.OnFolderSelected(archivFolder);
        }
    }
}
