using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines a controller for selecting and downloading files from a cloud storage
    /// </summary>
    internal interface ICloudStorageFileSelectionController
    {
        /// <summary>
        /// Get the message shown while downloading
        /// </summary>
        string DownloadProgressMessage { get; }


        /// <summary>
        /// Get the title shown while downloading
        /// </summary>
        string DownloadProgressTitle { get; }


        /// <summary>
        /// Get the message shown after files were deleted
        /// </summary>
        string FilesDeleteSuccessMessage { get; }


        /// <summary>
        /// Get the message shown after files were downloaded
        /// </summary>
        string FilesDownloadSuccess { get; }


        /// <summary>
        /// Get the message shown for the selected files
        /// </summary>
        string FilesSelectedMessage { get; }


        /// <summary>
        /// Get the message asking to resume a download
        /// </summary>
        string ResumeDownloadMessage { get; }


        /// <summary>
        /// Get the title asking to resume a download
        /// </summary>
        string ResumeDownloadTitle { get; }


        /// <summary>
        /// Get the message shown after a download was resumed
        /// </summary>
        string ResumedDownloadMessage { get; }


        /// <summary>
        /// Get the title shown after a download was resumed
        /// </summary>
        string ResumedDownloadTitle { get; }


        /// <summary>
        /// Called when a file item was added
        /// </summary>
        /// <param name="file">the file</param>
        /// <param name="item">the list item of the file</param>
        void OnDataItemAdded(IFile file, ISelectableItemViewModel item);


        /// <summary>
        /// Called when a folder item was added
        /// </summary>
        /// <param name="folder">the folder</param>
        /// <param name="item">the list item of the folder</param>
        void OnDataItemAdded(IFolder folder, ISelectableItemViewModel item);
    }
}
