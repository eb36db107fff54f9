using ALRINOR.Zeno.CloudStorage;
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
            // The archive is staged in an emptied "Archive/" folder under the project; the folder
            // passed in is not used.
            var archivePath = m_projectPath + "Archive/";
            if (Directory.Exists(archivePath))
            {
                Directory.Delete(archivePath, true);
            }

            Directory.CreateDirectory(archivePath);


            var filter = new RegexTransferFilter(@".*" + m_archiveExtension + ".*");

            bool error = false;

            // The handlers are added on every call and accumulate across repeated exports on one
            // instance.
            OnFolderSelectedError += delegate (string message)
            {
                error = true;
            };

            OnFolderSelectedFinished += delegate (string folder)
            {
            };




            base.OnFolderSelected(archivePath);
        }
    }
}
