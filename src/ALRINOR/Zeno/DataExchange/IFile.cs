/*
 * Read-only file contract giving the file's naming, location and size, deletion, and the transfer
 * client it belongs to.
 */
using ALRINOR.Zeno.CloudStorage;
using System.IO;

namespace ALRINOR.Zeno.DataExchange
{
    public interface IFile
    {
        IFileTransferClient TransferClientAdapter { get; }

        string Extension { get; }

        string Name { get; }

        string FullName { get; }

        string Path { get; }

        string Directory { get; }

        long Size { get; }

        bool Delete();
    }
}
