/*
 * Exports KML into a freshly emptied Archive folder under the app cache instead of the chosen
 * path: OnFolderSelected deletes and recreates that folder, registers an OnFolderSelectedFinished
 * handler that builds a regex filter for zipped KML names, then hands the cache folder to the base
 * export.
 */
using System.IO;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.CloudStorage;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class KmlExportToSmbController : KmlExportController
    {


        /// <summary>
        /// Redeclares the base parameter type with new, adding no members of its own.
        /// </summary>
        public new class BundleParameters : LayerExportControllerBase.BundleParameters
        {
            public BundleParameters() : base()
            {
            }
        }

        public override void Init(IMvxBundle bundle)
        {
            base.Init(bundle);
        }



        public override void OnFolderSelected(string path)
        {
            string archivFolder = AppUtilities.GetCacheFolder() + "Archive/";
            if (Directory.Exists(archivFolder))
            {
                Directory.Delete(archivFolder, true);
            }
            Directory.CreateDirectory(archivFolder);

            // Registered before base.OnFolderSelected runs, and the handler receives a folder
            // argument.
            OnFolderSelectedFinished += (folder) =>
            {
                var transferFilter = new RegexTransferFilter(@".*.kml.zip");
            };

            base.OnFolderSelected(archivFolder);
        }
    }
}
