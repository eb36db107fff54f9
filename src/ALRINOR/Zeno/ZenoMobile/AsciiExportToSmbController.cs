/*
 * Runs the base layer export into a freshly emptied Archive cache folder instead of the chosen
 * path, and attaches a finished-event handler that builds a filter for the .txt.zip archives.
 */
using System.IO;

using MvvmCross.Core.ViewModels;

using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AsciiExportToSmbController : AsciiExportController
    {
        public class BundleParameters : LayerExportControllerBase.BundleParameters
        {
            /// <summary>
            /// Bundle key name defined next to the inherited Layers key.
            /// </summary>
            public const string Network = "Network";
            public BundleParameters()
            {
            }
        }

        public override void Init(IMvxBundle bundle)
        {
            base.Init(bundle);
        }

        public override void OnFolderSelected(string path)
        {
            // Deleting the folder first leaves it holding only the archives from this run.
            string archivFolder = AppUtilities.GetCacheFolder() + "Archive/";
            if (Directory.Exists(archivFolder))
            {
                Directory.Delete(archivFolder, true);
            }

            Directory.CreateDirectory(archivFolder);

            OnFolderSelectedFinished += (string folder) => 
            {
                RegexTransferFilter filter = new RegexTransferFilter(".*" + EXT_ARCHIVE);
            };
           
            base.OnFolderSelected(archivFolder);
        }
    }
}
