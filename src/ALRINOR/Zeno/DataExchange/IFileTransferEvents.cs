/*
 * Declares the lifecycle events of a file transfer, from start through pause, resume and stop to
 * done, plus progress, all using the FileTransferEvents.EventHandler delegate.
 */
using System;

namespace ALRINOR.Zeno.DataExchange
{
    public interface IFileTransferEvents
    {
        event FileTransferEvents.EventHandler  OnTransferStarted;

        event FileTransferEvents.EventHandler  OnTransferStopped;

        event FileTransferEvents.EventHandler  OnTransferPaused;

        event FileTransferEvents.EventHandler  OnTransferResumed;

        event FileTransferEvents.EventHandler  OnTransferDone;

        event FileTransferEvents.EventHandler OnTransferProgress;
    }
}
