namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFolderSelectionControllerEvents
    /// </summary>
    public interface IFolderSelectionControllerEvents
    {
        /// <summary>
        /// Occurs when [on folder selected finished].
        /// </summary>
        event FolderSelectionControllerEvents.OnFolderSelectedFinishedEventHandler OnFolderSelectedFinished;
        /// <summary>
        /// Occurs when [on folder selected error].
        /// </summary>
        event FolderSelectionControllerEvents.OnFolderSelectedErrorEventHandler OnFolderSelectedError;
        /// <summary>
        /// Occurs when [on folder selected progress].
        /// </summary>
        event FolderSelectionControllerEvents.OnFolderSelectedProgressEventHandler OnFolderSelectedProgress;
        /// <summary>
        /// Occurs when [on folder selected canceled].
        /// </summary>
        event FolderSelectionControllerEvents.OnFolderSelectedCanceledEventHandler OnFolderSelectedCanceled;
    }
}
