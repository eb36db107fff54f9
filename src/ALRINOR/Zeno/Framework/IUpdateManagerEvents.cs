namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IUpdateManagerEvents
    /// </summary>
    public interface IUpdateManagerEvents
    {
        /// <summary>
        /// Occurs when [download progress].
        /// </summary>
        event UpdateManagerEvents.ProgressEventArgs DownloadProgress;
        /// <summary>
        /// Occurs when [download finished].
        /// </summary>
        event UpdateManagerEvents.DownloadFinishedEventArgs DownloadFinished;
        /// <summary>
        /// Occurs when [download error].
        /// </summary>
        event UpdateManagerEvents.DownloadErrorEventArgs DownloadError;
        /// <summary>
        /// Occurs when [update available].
        /// </summary>
        event UpdateManagerEvents.UpdateEventargs UpdateAvailable;
    }
}
