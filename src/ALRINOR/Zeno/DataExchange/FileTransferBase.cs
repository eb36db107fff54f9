/*
 * Shared base for one file transfer. It holds the source and destination paths, the total size,
 * the processed byte count and the status. Start, pause, stop, resume and the six lifecycle events
 * are left to subclasses. Subclasses raise their events through InvokeEvent, which builds default
 * arguments carrying this transfer and skips events that have no subscriber.
 */
using System;
using log4net;
using System.Reflection;

namespace ALRINOR.Zeno.DataExchange
{
  public abstract class FileTransferBase : IFileTransfer, IFileTransferEvents
  {
    /// <summary>
    /// Chunk size in bytes for each read and write step of a transfer loop, as used by the upload
    /// job.
    /// </summary>
    protected const int PartSize = 512000;
    /// <summary>
    /// A single static logger named after this base type and shared by every subclass.
    /// </summary>
    protected static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public FileTransferBase(string sourcePath, string destinationPath)
    {
      SourcePath = sourcePath;
      DestinationPath = destinationPath;
        }

        #region IFileTransfer Members

        /// <summary>
        /// Total bytes of the file
        /// </summary>
        public long FileSize { get; protected set; }

        /// <summary>
        /// Current progress
        /// </summary>
        public virtual long ProcessedBytes { get; set; }

        public FileTransferStatus Status { get; set; }

        public string SourcePath { get; protected set; }

        public string DestinationPath { get; protected set; }

        public abstract void Start();

        public abstract void Pause();

        public abstract void Stop();

        public abstract void Resume();

        #endregion

        #region IFileTransferEvents Members

        public abstract event FileTransferEvents.EventHandler OnTransferStarted;

        public abstract event FileTransferEvents.EventHandler OnTransferStopped;

        public abstract event FileTransferEvents.EventHandler OnTransferPaused;

        public abstract event FileTransferEvents.EventHandler OnTransferResumed;

        public abstract event FileTransferEvents.EventHandler OnTransferDone;

        public abstract event FileTransferEvents.EventHandler OnTransferProgress;

        #endregion

    /// <summary>
    /// Overload for events whose arguments carry only the sending transfer.
    /// </summary>
    protected void InvokeEvent(FileTransferEvents.EventHandler transferEvent)
    {
      InvokeEvent(transferEvent, new FileTransferEventArgs(this));
    }

    protected void InvokeEvent(FileTransferEvents.EventHandler transferEvent, FileTransferEventArgs args)
    {
      // A null delegate means nobody has subscribed, and invoking it would throw
      // NullReferenceException.
      if (transferEvent != null)
      {
        transferEvent(args);
      }
    }
  }
}
