/*
 * Implements the transfer client for plain local folders, so the same MultipleFilesTransfer
 * batches can copy files between two directories. Upload opens each target file at once and hands
 * the open stream to an UploadFileTransfer. Download gives each DownloadFileTransfer factories
 * that open the source and target files and seek to the current byte count. GetFiles and
 * GetFolders turn directory listings into File and Folder items, and their Path values are later
 * used by Download and the delete methods.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALRINOR.Zeno.CloudStorage;
using File = ALRINOR.Zeno.CloudStorage.File;

namespace ALRINOR.Zeno.DataExchange.CloudStorage
{
    /// <summary>
    /// Transfers between local folders. One instance is shared through Instance.
    /// </summary>
    public class FileSystemStorageClient : IFileTransferClient
    {
        /// <summary>
        /// Backing field for Instance.
        /// </summary>
        static IFileTransferClient m_instance;
        public static IFileTransferClient Instance
        {
            // The instance is created lazily without locking. Two threads calling at the same
            // moment may each create their own instance.
            get
            {
                var instance = m_instance ?? new FileSystemStorageClient();
                m_instance = instance;
                return instance;
            }
        }

        public IFileTransfer Upload(string sourceDirectory, string targetDirectory, IFileTransferFilter filter)
        {
            // Without the slash, "out" and "a.txt" would become "outa.txt" rather than
            // "out/a.txt".
            if (!targetDirectory.EndsWith("/"))
                targetDirectory += "/";

            var filesToUpload = Utils.GetFilesForUpload(filter, new DirectoryInfo(sourceDirectory));
            var transfer = new MultipleFilesTransfer();
            // The streams are tracked so that a failure on a later file can release the ones
            // already opened. For example, if the third target already exists, the first two
            // streams are disposed before the exception is rethrown.
            var openedStreams = new List<FileStream>();

            try
            {
                foreach (var file in filesToUpload)
                {
                    // The target file is created while the transfer is being prepared, not when it
                    // starts. FileMode.CreateNew throws if that file already exists.
                    var upStream = new FileStream(targetDirectory + file.Name, FileMode.CreateNew);
                    openedStreams.Add(upStream);
                    transfer.Add(new UploadFileTransfer(upStream, file, targetDirectory + file.Name));
                }
            }
            catch
            {
                foreach (var openedStream in openedStreams)
                    openedStream.Dispose();
                // The original exception reaches the caller, and no partial transfer is returned.
                throw;
            }
            return transfer;
        }

        public IFileTransfer Download(string sourceDirectory, string targetDirectory, IFileTransferFilter filter)
        {
            // Files are matched by FullName. Only the top level of sourceDirectory is listed,
            // because GetFiles does not recurse.
            var filesToDownload = GetFiles(sourceDirectory).Where(item => filter.IsFileMatching(item.FullName));
            var transfer = new MultipleFilesTransfer();
            foreach (var fileItem in filesToDownload)
            {
                // Existing files are not overwritten. A counter is added before the extension
                // until the name is free. For example, a.txt becomes a0.txt and then a1.txt.
                var downloadPath = targetDirectory + "/" + (fileItem.FullName);
                var itemCount = 0;
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
                while (System.IO.File.Exists(downloadPath))
                {
                    downloadPath = targetDirectory + "/" + fileItem.Name + itemCount++ + fileItem.Extension;
                }
                // Both lambdas capture variables declared inside the loop, so each transfer keeps
                // its own source file and target path.
                var iFile = fileItem;
                transfer.Add(
                    new DownloadFileTransfer(
                        (offSet, size) =>
                        {
                            // The source is reopened on every start or resume, and the seek skips
                            // the bytes already copied.
                            var sourceStream = new FileStream(iFile.Path, FileMode.Open);
                            sourceStream.Seek(offSet, SeekOrigin.Begin);
                            return sourceStream;
                        },
                        (set, size) =>
                        {
                            // OpenOrCreate with a seek writes from the copied byte count, so a
                            // resumed copy overwrites from that point instead of appending. This
                            // is unlike the remote client, which appends.
                            var targetStream = new FileStream(downloadPath, FileMode.OpenOrCreate);
                            targetStream.Seek(set, SeekOrigin.Begin);
                            return targetStream;
                        },
                        fileItem.Size,
                        fileItem.Path,
                        downloadPath));
            }
            return transfer;
        }

        public List<IFile> GetFiles(string path)
        {
            // Each file becomes an item with the extension split off. For example, "d/a.txt" gives
            // Name "a", Extension ".txt" and Directory "d". Size is read from disk at listing
            // time.
            return Directory.GetFiles(path)
                .Select(filePath => new ALRINOR.Zeno.CloudStorage.File(this)
                {
                    Name = Path.GetFileNameWithoutExtension(filePath),
                    Path = filePath,
                    Extension = Path.GetExtension(filePath),
                    Directory = Path.GetDirectoryName(filePath),
                    Size = new FileInfo(filePath).Length
                })
                .ToList<IFile>();
        }

        public List<IFolder> GetFolders(string path)
        {
            // Path.GetFileName on a folder path returns its last segment, for example "d/sub"
            // gives "sub".
            return Directory.GetDirectories(path)
                .Select(folderPath => new ALRINOR.Zeno.DataExchange.Folder(this)
                {
                    Name = Path.GetFileName(folderPath),
                    Path = folderPath
                })
                .ToList<IFolder>();
        }

        /// <summary>
        /// Returns false when the file is absent, instead of throwing.
        /// </summary>
        public bool DeleteFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
                return true;
            }
            return false;
        }

        public bool DeleteFile(ALRINOR.Zeno.DataExchange.IFile file)
        {
            // Only the item's Path is used, so this follows the same exists check as the string
            // overload.
            return DeleteFile(file.Path);
        }

        public bool DeleteFolder(string folder)
        {
            if (Directory.Exists(folder))
            {
                // The deletion is recursive, so all contents of the folder are removed.
                Directory.Delete(folder, true);
                return true;
            }
            return false;
        }

        public IFileTransfer CombineDownloads(IFileTransfer fileTransfer, IFileTransfer download)
        {
            return Utils.CombineDownloads(fileTransfer, download);
        }

        public bool DeleteFolder(IFolder folder)
        {
            // Only the item's Path is used, so the folder is removed recursively if it exists, and
            // false is returned otherwise.
            return DeleteFolder(folder.Path);
        }
    }
}
