/*
 * Declares delegate signatures for the task tracker's lifecycle callbacks: started, stopped,
 * resumed, aborted, finished with a success flag, and progress.
 */
namespace ALRINOR.Zeno.Framework
{
    #region Task Tracker Events Class
    public abstract class TaskTrackerEvents
    {
        #region Public Task Tracker Event Handler Delegates
        public delegate void OnAbortedEventHandler();
        public delegate void OnFinishedEventHandler (bool bSucceeded);
        /// <summary>
        /// Passes a completion percentage as a double along with a message string.
        /// </summary>
        public delegate void OnProgressEventHandler (double dPercentCompleted, string strMessage);
        public delegate void OnResumedEventHandler();
        public delegate void OnStartedEventHandler();
        public delegate void OnStoppedEventHandler();
        #endregion
    };
    #endregion
}
