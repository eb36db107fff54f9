/*
 * Variant of the layer export that reads an optional network setting from the bundle. It writes
 * the archive into a fresh "Archive/" folder under the project path, not into the selected folder.
 */
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System.IO;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class LyerFileExportToSmbController : LayerFileExportController
    {
        /// <summary>
        /// Adds the Network key to the inherited keys. Init reads it by the same literal.
        /// </summary>
        public new class BundleParameters : LayerFileExportController.BundleParameters 
        {
            public const string Network = "Network";
          
        }

        private string m_network;

        public override void Init(IMvxBundle bundle)
        {
            base.Init(bundle);

            // Network is optional. Without it m_network stays null.
            if (bundle.Data.ContainsKey("Network"))
            {
                m_network = bundle.Data["Network"];
            }
        }

        public override void OnFolderSelected(string path)
        {
            // Clearing and recreating the folder leaves only this export's archive in it. The
            // selected path is not passed to the base export.
            var archivePath = m_projectPath + "Archive/";
            if (Directory.Exists(archivePath))
            {
                Directory.Delete(archivePath, true);
            }

            Directory.CreateDirectory(archivePath);


            OnFolderSelectedFinished += delegate (string folder)
            {
                var filter = new RegexTransferFilter(@".*" + m_archiveExtension + ".*");
            };


            base.OnFolderSelected(archivePath);
        }
    }
}
