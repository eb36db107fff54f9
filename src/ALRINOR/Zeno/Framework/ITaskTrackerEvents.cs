/*
 * Events for each task tracker transition (start, stop, abort, resume and finish), plus progress
 * updates.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface ITaskTrackerEvents
    {
        event TaskTrackerEvents.OnStartedEventHandler OnStarted;

        event TaskTrackerEvents.OnStoppedEventHandler OnStopped;

        event TaskTrackerEvents.OnAbortedEventHandler OnAborted;

        event TaskTrackerEvents.OnResumedEventHandler OnResumed;

        event TaskTrackerEvents.OnFinishedEventHandler OnFinished;

        event TaskTrackerEvents.OnProgressEventHandler OnProgress;
    }
}
