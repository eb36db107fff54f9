/*
 * Extends the layer file import controller for cloud storage selection, keeping its whole import
 * flow unchanged. It adds fixed user-facing texts for download progress, pausing, resuming,
 * deleting and selecting files, each read from the localized string resources, and two item-added
 * callbacks that leave files and folders in the list untouched.
 */
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class CloudStorageFileController : LayerFileController, ICloudStorageFileSelectionController
    {
        public string DownloadProgressMessage { get { return Strings.LayerMessageDownloadLayerFiles; } }
        public string DownloadProgressTitle { get { return Strings.LayerMessageDownloadProgress; } }
        public string FilesDeleteSuccessMessage { get { return Strings.LayerMessageFilesDeleteSuccess; } }
        public string FilesDownloadSuccess { get { return Strings.LayerMessageFilesDownloadedSuccess; } }
        public string FilesSelectedMessage { get { return Strings.LayerMessageStartAddingFile; } }
        public string ResumeDownloadMessage { get { return Strings.LayerMessageDownloadPausedMessage; } }
        public string ResumeDownloadTitle { get { return Strings.LayerMessageDownloadPausedTitle; } }
        public string ResumedDownloadMessage { get { return Strings.LayerMessageDownloadResumedMessage; } }
        public string ResumedDownloadTitle { get { return Strings.LayerMessageDownloadResumedTitle; } }

        /// <summary>
        /// Both overloads do nothing, like the base class callback that takes a plain path, so list
        /// items keep whatever the caller set up.
        /// </summary>
        public void OnDataItemAdded(IFile file, ISelectableItemViewModel item)
        {
        }

        public void OnDataItemAdded(IFolder folder, ISelectableItemViewModel item)
        {
        }
    }
}
