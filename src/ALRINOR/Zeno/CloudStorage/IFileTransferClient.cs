/*
 * Common contract for file transfer clients: filtered upload and download, file and folder
 * listing, deletion by path or by object, and merging two download transfers into one.
 */
using System.Collections.Generic;
using ALRINOR.Zeno.DataExchange;

namespace ALRINOR.Zeno.CloudStorage
{
    public interface IFileTransferClient
    {
        IFileTransfer Upload(string source, string targetDirectory, IFileTransferFilter filter);

        IFileTransfer Download(string source, string targetDirectory, IFileTransferFilter filter);

        List<IFile> GetFiles(string path);
        
        List<IFolder> GetFolders(string path);

        bool DeleteFile(string path);

        bool DeleteFile(IFile file);

        bool DeleteFolder(IFolder folder);

        bool DeleteFolder(string folder);

        IFileTransfer CombineDownloads(IFileTransfer fileTransfer, IFileTransfer download);
    }
}
