/*
 * Defines a controllable file transfer with size and progress counters, a status, source and
 * destination paths, and start, pause, stop and resume, plus the status values and a
 * stream-opening delegate.
 */
using System.IO;

namespace ALRINOR.Zeno.DataExchange
{
    public interface IFileTransfer : IFileTransferEvents
    {
        long FileSize { get; }

        long ProcessedBytes { get; set; }

        FileTransferStatus Status { get; set; }

        string SourcePath { get; }

        string  DestinationPath { get; }
     
        void  Start();

        void  Pause();

        void  Stop();

        void  Resume();  
    }

    public delegate Stream Connect(long byteOffSet, long size);

    public enum FileTransferStatus
    {
        Unknown,
        Started,
        Paused,
        Stopped,
        Resumed,
        Disconnected
    }
}
