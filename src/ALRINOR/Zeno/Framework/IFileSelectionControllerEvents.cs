namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFileSelectionControllerEvents
    /// </summary>
    public interface IFileSelectionControllerEvents
    {
        /// <summary>
        /// Occurs when [on files selection started].
        /// </summary>
        event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
        /// <summary>
        /// Occurs when [on files selection finished].
        /// </summary>
        event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
        /// <summary>
        /// Occurs when [on files selection error].
        /// </summary>
        event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
        /// <summary>
        /// Occurs when [on files selection progress].
        /// </summary>
        event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
        /// <summary>
        /// Occurs when [on files selection canceled].
        /// </summary>
        event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;
    }
}
