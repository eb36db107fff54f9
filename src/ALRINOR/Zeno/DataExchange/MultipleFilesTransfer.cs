/*
 * Runs a queue of transfers one after another and presents them as a single transfer. Add enqueues
 * a child, adds its size to FileSize and relays its events. Start dequeues and starts the next
 * child. Each child's done event records the result and calls Start again, until an empty queue
 * fires the combined done event. Pause, Resume and Stop act only on the current child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.DataExchange
{
    internal class MultipleFilesTransfer : FileTransferBase
    {
        readonly Queue<IFileTransfer> _transfers;
        IFileTransfer _currentTransfer;
        public override event FileTransferEvents.EventHandler OnTransferDone;
        public override event FileTransferEvents.EventHandler OnTransferPaused;
        public override event FileTransferEvents.EventHandler OnTransferProgress;
        public override event FileTransferEvents.EventHandler OnTransferResumed;
        public override event FileTransferEvents.EventHandler OnTransferStarted;
        public override event FileTransferEvents.EventHandler OnTransferStopped;
        /// <summary>
        /// Done arguments of the completed children, read by ProcessedBytes and by
        /// FileTransferDoneEventArgs.FilePaths.
        /// </summary>
        public List<FileTransferDoneEventArgs> FinishedTransfers { get; private set; }


        public MultipleFilesTransfer() : base("", "")
        {
            _transfers = new Queue<IFileTransfer>();
            FinishedTransfers = new List<FileTransferDoneEventArgs>();
        }

        /// <summary>
        /// Sums the finished children plus the current child, unless that child is already listed
        /// as finished. For example, 1000 + 1000 finished and 300 of the third gives 2300. Setting
        /// this property throws.
        /// </summary>
        public override long ProcessedBytes
        {
            set { throw new NotSupportedException(); }
            get
            {
                return FinishedTransfers.Sum(item => item.FileTransfer.ProcessedBytes) +
                       (_currentTransfer == null || FinishedTransfers.Any(item => item.FileTransfer == _currentTransfer)
                           ? 0
                           : _currentTransfer.ProcessedBytes);
            }
        }

        bool IsStarted { get; set; }

        public void Add(IFileTransfer transfer)
        {
            _transfers.Enqueue(transfer);
            FileSize += transfer.FileSize;

            // Only the first Started event is forwarded, so listeners see one start for the whole
            // batch.
            transfer.OnTransferStarted += eventargs =>
                {
                    if (IsStarted)
                        return;
                    InvokeEvent(OnTransferStarted, eventargs);
                    IsStarted = true;
                };
            transfer.OnTransferStopped += eventargs => InvokeEvent(OnTransferStopped, eventargs);
            transfer.OnTransferPaused += eventargs => InvokeEvent(OnTransferPaused, eventargs);
            transfer.OnTransferResumed += eventargs => InvokeEvent(OnTransferResumed, eventargs);
            // Child progress is replaced by batch-wide totals, computed from ProcessedBytes and
            // the summed FileSize.
            transfer.OnTransferProgress +=
                eventargs =>
                InvokeEvent(OnTransferProgress,
                    new FileTransferProgressEventArgs(this, ProcessedBytes, FileSize));
            transfer.OnTransferDone += TransferDone;
        }

        public override void Pause()
        {
            if (_currentTransfer != null)
            {
                _currentTransfer.Pause();
            }
        }

        public override void Resume()
        {
            if (_currentTransfer != null)
            {
                _currentTransfer.Resume();
            }
        }

        public override void Start()
        {
            // With nothing queued, Start reports done straight away.
            if (_transfers != null && _transfers.Count > 0)
            {
                _currentTransfer = _transfers.Dequeue();
                _currentTransfer.Start();
            }
            else
                InvokeEvent(OnTransferDone, new FileTransferDoneEventArgs(this));
        }

        public override void Stop()
        {
            if (_currentTransfer != null)
            {
                _currentTransfer.Stop();
            }
        }

        void TransferDone(FileTransferEventArgs eventargs)
        {
            // Arguments of any other type are not recorded, but they still advance the queue.
            var fileDoneTransfer = eventargs as FileTransferDoneEventArgs;
            if (fileDoneTransfer != null)
            {
                FinishedTransfers.Add(fileDoneTransfer);
            }

            // The sequence advances from inside each child's done event; otherwise Start picks up
            // the next queued transfer.
            if (_transfers.Count == 0)
            {
                var args = new FileTransferDoneEventArgs(this);
                InvokeEvent(OnTransferDone, args);
            }
            else
            {
                Start();
            }
        }
    }
}
