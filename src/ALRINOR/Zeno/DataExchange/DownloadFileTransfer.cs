/*
 * Copies one stream into another on a background task, raising progress and state events as it
 * goes. Start and Resume get both streams from Connect delegates, passing ProcessedBytes and
 * FileSize so that a reconnect learns the position reached, then run DownloadJob on a new task.
 * Pause and Stop clear _isRunning, close the streams to break off the copy, and wait briefly on
 * _threadEndedSync before setting Status.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.DataExchange
{
    internal class DownloadFileTransfer : FileTransferBase
    {
        /// <summary>
        /// A null factory leaves its stream as it was before the call.
        /// </summary>
        readonly Connect _inputStreamConnect;
        readonly Connect _outputStreamConnect;
        /// <summary>
        /// DownloadJob signals this when it ends, so that Pause and Stop can wait for the loop
        /// before they change Status.
        /// </summary>
        readonly AutoResetEvent _threadEndedSync;
        Stream _inputStream;
        bool _isRunning;
        Stream _outputStream;
        Task _writingThread;
        public override event FileTransferEvents.EventHandler OnTransferDone;
        public override event FileTransferEvents.EventHandler OnTransferPaused;
        public override event FileTransferEvents.EventHandler OnTransferProgress;
        public override event FileTransferEvents.EventHandler OnTransferResumed;
        public override event FileTransferEvents.EventHandler OnTransferStarted;
        public override event FileTransferEvents.EventHandler OnTransferStopped;

        public DownloadFileTransfer(Connect inputStreamConnect, Connect outputStreamConnect, long dataSize,
            string sourcePath, string destinationPath) : base(sourcePath, destinationPath)
        {
            _inputStreamConnect = inputStreamConnect;
            _outputStreamConnect = outputStreamConnect;
            FileSize = dataSize;
            _threadEndedSync = new AutoResetEvent(false);
        }

        /// <summary>
        /// Pause and Stop call this from another thread, so closing the streams also cuts short a
        /// read that is in progress.
        /// </summary>
        public void CloseConnections()
        {
            if (_outputStream != null)
                _outputStream.Close();
            if (_inputStream != null)
                _inputStream.Close();
        }

        public void DownloadJob()
        {
            var buffer = new byte[PartSize];
            try
            {
                int readbytes;
                // _isRunning is checked before each read, so clearing it ends the loop after the
                // current chunk. A read that returns 0 means the input is exhausted.
                while (_isRunning && (readbytes = _inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    try
                    {
                        _outputStream.Write(buffer, 0, readbytes);
                        ProcessedBytes += readbytes;
                        InvokeEvent(OnTransferProgress, new FileTransferProgressEventArgs(this, ProcessedBytes, FileSize));
                    }
                    catch (IOException)
                    {
                        // An IOException while writing is treated as a lost connection: Status
                        // becomes Disconnected and a paused event fires, so Resume can continue
                        // from ProcessedBytes. The return still runs the finally block.
                        CloseConnections();
                        Status = FileTransferStatus.Disconnected;
                        InvokeEvent(OnTransferPaused);
                        return;
                    }
                    catch (Exception e)
                    {
                        log.Error(e.Message, e);
                        InvokeEvent(OnTransferStopped, new FileTransferErrorEventArgs(this, e));
                        CloseConnections();
                        Status = FileTransferStatus.Stopped;
                        _threadEndedSync.Set();
                        return;
                    }
                }
                CloseConnections();
                // Once the input ends, reaching FileSize counts as done. A shortfall is reported
                // as paused: for example, 600 of 1000 bytes after the flag was cleared.
                if (ProcessedBytes >= FileSize)
                    InvokeEvent(OnTransferDone, new FileTransferDoneEventArgs(this));
                else
                    InvokeEvent(OnTransferPaused);
            }
            catch (Exception e)
            {
                // A read that fails because Pause or Stop closed the stream arrives here with
                // _isRunning false, so it is only logged.
                log.Error(e.Message, e);
                // Only a copy that broke off is reported as paused, not a failing done handler.
                if (_isRunning && ProcessedBytes < FileSize)
                {
                    CloseConnections();
                    Status = FileTransferStatus.Disconnected;
                    InvokeEvent(OnTransferPaused);
                }
            }
            finally
            {
                _isRunning = false;
                _threadEndedSync.Set();
            }
        }

        public void OpenConnections()
        {
            if (_inputStreamConnect != null) _inputStream = _inputStreamConnect(ProcessedBytes, FileSize);
            if (_outputStreamConnect != null) _outputStream = _outputStreamConnect(ProcessedBytes, FileSize);
        }

        public override void Pause()
        {
            log.Debug("Pause");
            _isRunning = false;
            CloseConnections();
            // Waits at most one second; if the task has not ended by then, Pause carries on
            // anyway.
            _threadEndedSync.WaitOne(1000);
            Status = FileTransferStatus.Paused;
            InvokeEvent(OnTransferPaused);
        }

        public override void Resume()
        {
            try
            {
                log.Debug("Resume");
                _isRunning = true;
                OpenConnections();
                StartNewWorkingThread();
                Status = FileTransferStatus.Resumed;
                InvokeEvent(OnTransferResumed);
            }
            catch (Exception e)
            {
                log.Debug(e.Message, e);
                // A failed reconnect falls back to the paused state instead of throwing to the
                // caller.
                Pause();
            }
        }

        public override void Start()
        {
            try
            {
                log.Debug("Start");
                // Started is raised before the streams open, so listeners see it even if opening
                // fails and Pause follows.
                Status = FileTransferStatus.Started;
                _isRunning = true;
                InvokeEvent(OnTransferStarted);
                OpenConnections();
                StartNewWorkingThread();
            }
            catch (Exception e)
            {
                log.Debug(e.Message, e);
                Pause();
            }
        }

        public override void Stop()
        {
            log.Debug("stop");
            _isRunning = false;
            CloseConnections();
            _threadEndedSync.WaitOne(1000);
            Status = FileTransferStatus.Stopped;
            // Unlike Pause, Stop discards the partial download by deleting the destination file.
            if (File.Exists(DestinationPath))
            {
                File.Delete(DestinationPath);
            }
            InvokeEvent(OnTransferStopped);
        }

        void StartNewWorkingThread()
        {
            _isRunning = true;
            _writingThread = new Task(DownloadJob);
            _writingThread.Start();
        }
    }
}
