/*
 * Shared base for remote storage clients that turns folder uploads and downloads into
 * MultipleFilesTransfer batches and leaves the actual HTTP calls to abstract members. Uploads wrap
 * each local file in an HttpChunkedUploadStream bound to this client, and that stream calls back
 * into CreateUploadChunkedFilePutRequest and SaveUploadedChunkFile. Downloads list the remote
 * folder through GetFolder and build one request per file with GetEmptyDownloadRequest. Each
 * DownloadFileTransfer then gets a factory that reopens that request's response at a byte offset.
 * Subclasses share the RestClient created in the constructor, and setting Token installs a bearer
 * authenticator on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALRINOR.Zeno.DataExchange;
using RestSharp;

namespace ALRINOR.Zeno.CloudStorage
{
    public abstract class CloudStorageClientBase : ICloudStorageClient, IFileTransferClient
    {
        /// <summary>
        /// Subclasses send their requests through this client, so the authenticator set by Token
        /// applies to all of them.
        /// </summary>
        protected RestClient m_restClient;
        private string m_token;
        internal CloudStorageClientBase()
        {
            m_restClient = new RestClient();
        }

        /// <summary>
        /// This is kept apart from m_restClient.Authenticator, and within this class only
        /// AuthorizationUrl reads it.
        /// </summary>
        public OAuthenticatorBase Authenticator { get; set; }

        /// <summary>
        /// HttpChunkedUploadStream treats a null result as a failed chunk and throws an
        /// IOException. A non-null result supplies the ChunkId that is passed back on the next
        /// call.
        /// </summary>
        internal abstract IChunkMetaData CreateUploadChunkedFilePutRequest(byte[] chunkToTransfer, long junkOffset, string chunkId);

        public abstract IRestRequest GetEmptyDownloadRequest(string path);

        internal abstract IChunkMetaData ExecuteChunkRequest(RestRequest request);
        /// <summary>
        /// HttpChunkedUploadStream calls this once its written bytes reach the upload size, always
        /// with overrideFile set to true.
        /// </summary>
        internal abstract Zeno.DataExchange.IFile SaveUploadedChunkFile(string chunkId, string filePath, bool overrideFile, ulong uploadedAmount);
        internal abstract Zeno.DataExchange.IFolder GetFolder(string path);

        /// <summary>
        /// Builds one chunked-upload transfer per matching local file. The file length is cast to
        /// int, which limits the size that can be passed as uploadSize.
        /// </summary>
        protected IFileTransfer GetUploadFileTransfer(IFileTransferFilter filter, RestClient restClient, string sourceDirectory, string targetDirectory, string requestNameParameterName)
        {
            // The slash lets targetDirectory + file.Name form a path, for example "docs" and
            // "a.txt" give "docs/a.txt".
            if (!targetDirectory.EndsWith("/"))
                targetDirectory += "/";
            var filesToUpload = Utils.GetFilesForUpload(filter, new DirectoryInfo(sourceDirectory));
            var transfer = new MultipleFilesTransfer();
            foreach (var file in filesToUpload)
            {
                // Each stream is told the file's full length, so it commits the remote file once
                // that many bytes have passed through it.
                transfer.Add(new UploadFileTransfer(new HttpChunkedUploadStream(this,targetDirectory + file.Name, (int)file.Length), file, targetDirectory + file.Name));
            }
            return transfer;
        }

        /// <summary>
        /// Builds one transfer per matching remote file. Each one appends to a local file whose
        /// name does not collide with an existing one.
        /// </summary>
        protected IFileTransfer GetDownloadFileTransfer(IFileTransferFilter filter, RestClient client, string sourceDirectory, string targetDirectory, string requestNameParameterName)
        {
            // Only the listed folder's contents are matched against the filter here, before any
            // request is built.
            var filesToDownload = Utils.GetFilesForDownload(filter, GetFolder(sourceDirectory));
            var transfer = new MultipleFilesTransfer();
            foreach (var fileItem in filesToDownload)
            {
                var request = GetEmptyDownloadRequest(fileItem.Path);
                var downloadPath = targetDirectory + "/" + (fileItem.FullName);
                var itemCount = 0;
                // The directory must exist before the Append-mode FileStream later opens the
                // target file.
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }
                while (System.IO.File.Exists(downloadPath))
                {
                    downloadPath = targetDirectory + "/" + fileItem.Name + itemCount++ + fileItem.Extension;
                }
                // Skips any file whose name would put the download outside the target directory,
                // for example a name containing "..".
                if (!IsInsideDirectory(targetDirectory, downloadPath))
                {
                    continue;
                }
                // The input factory skips the bytes already copied. The output factory ignores the
                // offset and appends, so a resumed transfer continues at the end of what is
                // already on disk.
                transfer.Add(
                    new DownloadFileTransfer(
                        (offSet, size) => GetOffSetStream(request,client,offSet,size),
                        (set, size) => new FileStream(downloadPath, FileMode.Append),
                        fileItem.Size,
                        fileItem.Path,
                        downloadPath));
            }
            return transfer;
        }

        public abstract bool DeleteFile(Zeno.DataExchange.IFile file);

        public abstract IAccountMetaData GetAccountData();

        public abstract bool DeleteFolder(Zeno.DataExchange.IFolder folder);
        public abstract bool DeleteFolder(string folder);

        public IFileTransfer CombineDownloads(IFileTransfer fileTransfer, IFileTransfer download)
        {
            return ALRINOR.Zeno.CloudStorage.Utils.CombineDownloads(fileTransfer,download);
        }

        /// <summary>
        /// The trailing slash stops a sibling such as "dir2" from matching the base "dir".
        /// </summary>
        private static bool IsInsideDirectory(string directory, string path)
        {
            // For example, the directory "out" and the path "out/../x.txt" resolve to locations
            // where the second does not start with the first, so the file is skipped.
            var baseDirectory = System.IO.Path.GetFullPath(directory + "/");
            var fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.StartsWith(baseDirectory, StringComparison.Ordinal);
        }

        private Stream GetOffSetStream(IRestRequest request, RestClient client, long offSet, long size)
        { 
            // The whole response is requested again on every call, and the first offSet bytes are
            // read and thrown away.
            var stream = client.GetRawDownloadResponse(request).GetResponseStream();
            var skipBuffer = new byte[4096];
            int read;
            // For an offset of 10000, the reads take 4096, 4096 and then 1808 bytes. If the stream
            // ends early, the loop stops and the stream is returned at that point.
            while (offSet > 0 && (read = stream.Read(skipBuffer, 0, (int)Math.Min(skipBuffer.Length, offSet))) > 0)
                offSet -= read;
            return stream;
        }

        public string Name { get; protected set; }
        public string Token
        {
            get
            {
                return m_token;
            }
            // Setting the token also replaces the authenticator on the shared REST client, so
            // later requests carry it.
            set
            {
                m_restClient.Authenticator = new OAuth2Authenticator(value);
                m_token = value;
            }
        }

        public string AuthorizationUrl
        {
            get
            {
                // Authenticator must be set before this is read.
                return string.Format(Authenticator.GetAuthorizeUrl());
            }
        }


        public abstract List<Zeno.DataExchange.IFolder> GetFolders(string path);

        public abstract List<Zeno.DataExchange.IFile> GetFiles(string path);

        public abstract bool DeleteFile(string path);

        public abstract bool IsAuthenticated();

        public abstract Zeno.DataExchange.IFileTransfer Upload(string source, string targetDirectory, Zeno.DataExchange.IFileTransferFilter filter);

        public abstract Zeno.DataExchange.IFileTransfer Download(string source, string targetDirectory, Zeno.DataExchange.IFileTransferFilter filter);
    }
}
