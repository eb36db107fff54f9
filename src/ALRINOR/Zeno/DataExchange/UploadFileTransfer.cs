using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.DataExchange
{
  /// <summary>
  /// Copies a local file into a caller-supplied stream on a task. Pause and Resume continue from
  /// ProcessedBytes when both streams can seek.
  /// </summary>
  internal class UploadFileTransfer : FileTransferBase
  {
    private readonly Stream _uploadStream;
    private bool _isRunning = false;
    public AutoResetEvent _threadEndedSync;
    private Task _writingThread;

    public override event FileTransferEvents.EventHandler OnTransferDone;
    public override event FileTransferEvents.EventHandler OnTransferPaused;
    public override event FileTransferEvents.EventHandler OnTransferProgress;
    public override event FileTransferEvents.EventHandler OnTransferResumed;
    public override event FileTransferEvents.EventHandler OnTransferStarted;
    public override event FileTransferEvents.EventHandler OnTransferStopped;

    public UploadFileTransfer(Stream uploadStream, FileInfo fileToSend, string destinationPath)
      : base(fileToSend.FullName, destinationPath)
    {
      // Completion is judged against this length, taken once at construction.
      FileSize = fileToSend.Length;

      _fileToSend = fileToSend;
      _uploadStream = uploadStream;

      // Created unstarted; Start runs it. Calling Start twice throws, because a Task starts only
      // once.
      _writingThread = new Task(UploadJob);
      // Set by UploadJob when it exits, so Pause and Stop can wait for the worker to finish.
      _threadEndedSync = new AutoResetEvent(false);
    }

    public FileInfo _fileToSend { get; set; }

    public override void Pause()
    {
      // Order matters. The flag ends the loop, the stream stays open so a resume can continue on
      // it, and the wait gives the job up to 10 s to exit. After that the method goes on regardless.
      // The job itself may also raise OnTransferPaused as it exits.
      _isRunning = false;
      _threadEndedSync.WaitOne(10000);

      Status = FileTransferStatus.Paused;
      InvokeEvent(OnTransferPaused);
    }

    public override void Resume()
    {
      _isRunning = true;
      // A fresh Task each time, since a finished Task cannot be restarted.
      _writingThread = new Task(UploadJob);
      _writingThread.Start();

      Status = FileTransferStatus.Resumed;
      InvokeEvent(OnTransferResumed);
    }

    public override void Start()
    {
      _isRunning = true;
      _writingThread.Start();

      Status = FileTransferStatus.Started;
      InvokeEvent(OnTransferStarted);
    }

    public override void Stop()
    {
      _isRunning = false;
      CloseConnections();
      _threadEndedSync.WaitOne(10000);

      Status = FileTransferStatus.Stopped;
      InvokeEvent(OnTransferStopped);
    }

    protected void CloseConnections()
    {
      _uploadStream.Close();
    }

    protected void UploadJob()
    {
      try
      {
        log.Debug("upload job starting");

        Byte[] buffer = new Byte[FileTransferBase.PartSize];
        // The source file is reopened read-only on every run, including each resume.
        using (BinaryReader reader = new BinaryReader(new FileStream(_fileToSend.FullName, FileMode.Open, FileAccess.Read)))
        {
          // try Seek only if stream really seekable
          if (reader.BaseStream.CanSeek && _uploadStream.CanSeek)
          {
            // Seek to the value where we stopped last time
            reader.BaseStream.Seek(ProcessedBytes, SeekOrigin.Begin);
            // Both streams move to the same offset, for example 1,024,000 after two full parts, so
            // no byte is written twice.
            _uploadStream.Seek(ProcessedBytes, SeekOrigin.Begin);
          }
          else
          {
            // our stream does not support seek or begin at the beginning
            // because we do not know where we stopped
            ProcessedBytes = 0;
          }

          // now loop and write data
          Int32 lengthRead = 0;
          // Read runs before the flag is checked, so after a pause one part may be read but not
          // written. It is not counted, so a resume reads it again.
          while ((lengthRead = reader.Read(buffer, 0, buffer.Length)) > 0 && _isRunning)
          {
            _uploadStream.Write(buffer, 0, lengthRead);

            // Counts written bytes only. It sets both the resume offset and the completion check.
            ProcessedBytes += lengthRead;
            InvokeEvent(OnTransferProgress, new FileTransferProgressEventArgs(this, ProcessedBytes, FileSize));
          }

          log.Debug(string.Format("finished writing data to stream: _isRunning:{0}; lastReadCount: {1}", _isRunning, lengthRead));
        }

        // now close it all, once the whole file is written
        if (ProcessedBytes >= FileSize)
          CloseConnections();

        // was the transfer done
        if (ProcessedBytes >= FileSize)
        {
          log.Debug(String.Format("file transfer done"));
          InvokeEvent(OnTransferDone, new FileTransferDoneEventArgs(this));
        }
        else
        {
          // Fewer bytes than FileSize, such as after a pause request ended the loop, is reported
          // as a pause, not an error.
          log.Debug(string.Format("ProcessedBytes{0}; FileSize: {1}", ProcessedBytes, FileSize));
          Status = FileTransferStatus.Paused;
          InvokeEvent(OnTransferPaused);
        }
      }
      catch (Exception ex)
      {
        log.Error(ex.Message, ex);
        // Any failure, including a write to a stream closed by Stop, is reported as
        // paused so the transfer can resume from ProcessedBytes.
        Status = FileTransferStatus.Paused;
        InvokeEvent(OnTransferPaused);
      }
      finally
      {
        _isRunning = false;
        // Always signalled, even after an exception, so a waiting Pause or Stop returns without
        // the full timeout.
        _threadEndedSync.Set();
      }
    }
  }
}
