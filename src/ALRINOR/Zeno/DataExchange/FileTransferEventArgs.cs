/*
 * Argument types for FileTransferEvents.EventHandler. The base type carries the transfer that
 * raised the event, and subclasses add an error, an upload reply, progress counts, or, on
 * completion, a map of file paths. Every constructor except the progress one is internal, so code
 * outside this assembly cannot create those argument types.
 */
using System;

namespace ALRINOR.Zeno.DataExchange
{
    public class FileTransferEventArgs:EventArgs
    {
        public IFileTransfer FileTransfer { get; private set; }

        internal FileTransferEventArgs(IFileTransfer fileTransfer)
        {
            FileTransfer = fileTransfer;
        }
    }

    public class FileTransferErrorEventArgs : FileTransferEventArgs
    {
        public Exception Exception { get; set; }

        internal FileTransferErrorEventArgs(IFileTransfer fileTransfer, Exception exception) : base(fileTransfer)
        {
            Exception = exception;
        }
    }

    public class FileTransferUploadEventArgs : FileTransferEventArgs
    {
        internal ALRINOR.Zeno.CloudStorage.DropBox.DropBoxMetaData Response { get; set; }

        internal FileTransferUploadEventArgs(IFileTransfer fileTransfer, ALRINOR.Zeno.CloudStorage.DropBox.DropBoxMetaData response)
            : base(fileTransfer)
        {
            Response = response;
        }
    }

    public class FileTransferDoneEventArgs : FileTransferEventArgs
    {
        internal FileTransferDoneEventArgs(IFileTransfer fileTransfer) : base(fileTransfer)
        {
        }

        /// <summary>
        /// Walks the transfer tree breadth-first. A MultipleFilesTransfer contributes its
        /// FinishedTransfers, and each other transfer adds SourcePath mapped to DestinationPath.
        /// Dictionary.Add throws ArgumentException if two transfers share a source path. The map is
        /// rebuilt on each read.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> FilePaths
        {
            get
            {
                var paths = new System.Collections.Generic.Dictionary<string, string>();
                var transfers = new System.Collections.Generic.Queue<IFileTransfer>();
                transfers.Enqueue(FileTransfer);
                while (transfers.Count > 0)
                {
                    var fileTransfer = transfers.Dequeue();
                    if (fileTransfer is MultipleFilesTransfer)
                    {
                        foreach (var item in ((MultipleFilesTransfer) fileTransfer).FinishedTransfers)
                        {
                            transfers.Enqueue(item.FileTransfer);
                        }
                    }
                    else
                    {
                        paths.Add(fileTransfer.SourcePath, fileTransfer.DestinationPath);
                    }
                }
                return paths;
            }
        }
    }

    public class FileTransferProgressEventArgs : FileTransferEventArgs
    {
        public FileTransferProgressEventArgs(IFileTransfer fileTransfer, long bytesRead, long fileSize) : base(fileTransfer)
        {
            BytesRead = bytesRead;
            FileSize = fileSize;
        }

        public long BytesRead { get; set; }
        public long FileSize { get; set; }
        /// <summary>
        /// Returns a fraction rather than a percentage: for example, 250 of 1000 bytes gives 0.25.
        /// When FileSize is zero or less, it returns -1 instead of dividing.
        /// </summary>
        public double Progress { get { return FileSize > 0 ? (double)BytesRead / FileSize : -1; } }
    }
}
