/*
 * Implements the cloud storage client for Dropbox API v2, mixing RestSharp requests through the
 * inherited m_restClient with the Dropbox SDK client for chunk appends. Setting Token wires both:
 * it gives the rest client an OAuth2Authenticator built from the token and builds a new
 * DropboxClient. A chunked upload runs as start or append (CreateUploadChunkedFilePutRequest)
 * followed by finish (SaveUploadedChunkFile), so the session id and total byte count must be
 * carried from one call to the next. Folder lookup and file and folder listing all go through
 * ListFolder, and every delete variant ends in one delete_v2 call. The constructor is private, so
 * the client comes from Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Dropbox.Api;
using Newtonsoft.Json;
using RestSharp;
using ALRINOR.Zeno.DataExchange;
using Dropbox.Api.Files;
using File = ALRINOR.Zeno.CloudStorage.File;

namespace ALRINOR.Zeno.CloudStorage.DropBox
{
    public class DropBoxStorageClient : CloudStorageClientBase
    {
        /// <summary>
        /// Host for RPC-style endpoints whose arguments go in a JSON body; ApiContentBaseUrl is the
        /// host for upload and download endpoints whose arguments go in the Dropbox-API-Arg header.
        /// </summary>
        private const string ApiBaseUrl = "https://api.dropboxapi.com";
        private const string ApiContentBaseUrl = "https://content.dropboxapi.com";

        /// <summary>
        /// Inserted as the first path segment of every resource, e.g. /2/files/list_folder.
        /// </summary>
        private const string Version = "2";
        private DropboxClient m_dropboxClient;
        /// <summary>
        /// Created lazily from Token on first read when none exists, and stays null while Token is
        /// null or empty; the Token setter replaces it on every assignment.
        /// </summary>
        public DropboxClient DropboxClient
        {
            get
            {
                if (m_dropboxClient == null && !string.IsNullOrEmpty(Token))
                {
                    m_dropboxClient = new DropboxClient(Token);
                }
                return m_dropboxClient;
            }
            set
            {
                m_dropboxClient = value;
            }
        }


        /// <summary>
        /// Hides the base Token so that assigning through this type also updates the rest client
        /// authenticator and the SDK client before the value is stored in the base.
        /// </summary>
        public new string Token
        {
            get
            {
                return base.Token;
            }
            set
            {
                m_restClient.Authenticator = new OAuth2Authenticator(value);
                DropboxClient = new DropboxClient(value);
                base.Token = value;
            }
        }

        /// <summary>
        /// Private, so instances come only from Instance; the Dropbox authenticator settings are
        /// attached here.
        /// </summary>
        private DropBoxStorageClient()
        {
            Authenticator = new DropBoxOAuthenticator();
            Name = "Dropbox";
        }

        public override IFileTransfer Upload(string source, string targetDirectory, IFileTransferFilter filter)
        {
            return GetUploadFileTransfer(filter, m_restClient, source, targetDirectory, "file");
        }

        /// <summary>
        /// With a session id, appends the chunk at junkOffset and blocks until done. Without one,
        /// starts a session with close=false so more chunks can follow, then calls itself with the
        /// new id; null when the session cannot be started. The returned Offset is where this chunk
        /// began.
        /// </summary>
        internal override IChunkMetaData CreateUploadChunkedFilePutRequest(byte[] chunkToTransfer, long junkOffset, string sessionId)
        {
            var request = new RestRequest(Method.POST);
            if (sessionId != null)
            {
                // The stream wraps the whole chunk array and is disposed only after Wait returns,
                // so the append has finished reading it before disposal.
                using (var chunkStream = new MemoryStream(chunkToTransfer))
                {
                    // The cursor offset must equal the bytes the session already holds; with 4 MiB
                    // chunks the third chunk goes at 2 × 4194304 = 8388608.
                    var cursor = new UploadSessionCursor(sessionId, (ulong)junkOffset);
                    // The false argument is close, which keeps the session open for further
                    // appends.
                    var uploadSessionAppendV2Async =  DropboxClient.Files.UploadSessionAppendV2Async(cursor, false, chunkStream);
                    // Blocks the calling thread until the append completes; a failed append
                    // surfaces from Wait as an AggregateException.
                    uploadSessionAppendV2Async.Wait();
                }
                return new DropBoxJunkMetaData { Session_Id = sessionId, Offset = junkOffset};
            }
            // Start path: the request carries no body, so the session begins with zero bytes and
            // the chunk itself is sent by the recursive append at the same junkOffset.
            request.Resource = ApiContentBaseUrl+ string.Format("/{0}/files/upload_session/start", Version);
            request.AddHeader("Content-Type", "application/octet-stream");
            request.AddParameter("Dropbox-API-Arg", JsonConvert.SerializeObject(new { close = false }), ParameterType.HttpHeader);

            var response = m_restClient.Execute<DropBoxJunkMetaData>(request);
            // A failed request or a reply without a session id yields null, and no chunk data is
            // sent in that case.
            if (response.Data == null || response.Data.Session_Id == null)
                return null;
            sessionId = response.Data.Session_Id;
            // This recursion runs once at most, since sessionId is now non-null and the append
            // branch returns directly.
            return CreateUploadChunkedFilePutRequest(chunkToTransfer, junkOffset, sessionId);
        }

        /// <summary>
        /// Returns the request without sending it; the path travels in the Dropbox-API-Arg header,
        /// not in a body.
        /// </summary>
        public override IRestRequest GetEmptyDownloadRequest(string path)
        {
            RestRequest request = new RestRequest(Method.POST);
            request.Resource = ApiContentBaseUrl + string.Format("/{0}/files/download", Version);
            request.AddParameter("Dropbox-API-Arg", JsonConvert.SerializeObject(new { path = path }), ParameterType.HttpHeader);
            return request;
        }

        /// <summary>
        /// Reads no content from the reply: a 200 status gives an empty DropBoxJunkMetaData with no
        /// session id and Offset 0, and any other status gives null.
        /// </summary>
        internal override IChunkMetaData ExecuteChunkRequest(RestRequest request)
        {
            DropBoxJunkMetaData junkResult = null;
            var response = m_restClient.GetRawDownloadResponse(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                junkResult = new DropBoxJunkMetaData();
            }
            return junkResult;
        }

        /// <summary>
        /// uploadedAmount must be the total bytes sent in the session. With overrideFile the commit
        /// overwrites a file of the same path; without it, such a file is a conflict.
        /// </summary>
        internal override IFile SaveUploadedChunkFile(string sessionId, string filePath, bool overrideFile, ulong uploadedAmount)
        {
            RestRequest request = new RestRequest(Method.POST);
            request.Resource = ApiContentBaseUrl + string.Format("/{0}/files/upload_session/finish", Version);
            request.AddHeader("Content-Type", "application/octet-stream");
            // The header holds JSON such as
            // {"cursor":{"session_id":"abc","offset":12},"commit":{"path":"/a.txt","mode":"add",...}};
            // autorename=false makes a name clash fail instead of picking a new name.
            request.AddHeader("Dropbox-API-Arg", JsonConvert.SerializeObject(new
            {
                cursor = new
                {
                    session_id = sessionId,
                    offset = uploadedAmount
                },
                commit = new { path = filePath, mode = overrideFile ? "overwrite" : "add", autorename = false, mute = false }
            }));

            var response = m_restClient.Execute<DropBoxMetaData>(request);
            return new File(this, response.Data);
        }
         
        /// <summary>
        /// Returns null when the listing fails; Name comes from the listing's metadata, while Path
        /// keeps the argument as given, so "/" stays "/".
        /// </summary>
        internal override IFolder GetFolder(string path)
        {
            var metaData = ListFolder(path);
            if (metaData == null)
                return null;

            var folder  = new Folder(this) { Name = metaData.Name, Path = path };
            return folder;
        }

        /// <summary>
        /// Checks locally for a token first, then confirms it with a get_current_account call; a
        /// null reply or an empty account id counts as not authenticated.
        /// </summary>
        public override bool IsAuthenticated()
        {
            if (string.IsNullOrEmpty(Token))
                return false;

            var metaData = GetAccountData();
            return metaData != null && !string.IsNullOrEmpty(metaData.Id);
        }
        
        public override IFileTransfer Download(string sourceDirectory, string targetDirectory, IFileTransferFilter filter)
        {
            return GetDownloadFileTransfer(filter, m_restClient,sourceDirectory ,targetDirectory ,"path");
        }

        public override bool DeleteFile(IFile file)
        {
            return DeleteFile(file.Path);
        }

        /// <summary>
        /// POSTs with no body and returns response.Data as it is, which is null when nothing was
        /// deserialized.
        /// </summary>
        public override IAccountMetaData GetAccountData()
        {
            IRestRequest request = new RestRequest(Method.POST);
            request.Resource = ApiBaseUrl + string.Format("/{0}/users/get_current_account", Version);
            var response = m_restClient.Execute<DropBoxAccountMetaData>(request);
            return response.Data;
        }

        /// <summary>
        /// Folders are removed through the same delete_v2 route as files, by path.
        /// </summary>
        public override bool DeleteFolder(IFolder folder)
        {
            return DeleteFile(folder.Path);
        }

        public override bool DeleteFolder(string path)
        {
            return DeleteFile(path);
        }

        public override bool DeleteFile(string path)
        {
            // The API names the root with an empty string, so "/" is mapped to ""; other paths
            // pass through unchanged.
            if (path.Equals("/"))
                path = "";

            RestRequest request = new RestRequest(Method.POST);
            request.Resource = ApiBaseUrl + string.Format("/{0}/files/delete_v2", Version);
            request.RequestFormat = RestSharp.DataFormat.Json;
            // RPC endpoint, so the path goes in a JSON body, e.g. {"path":"/a.txt"}.
            request.AddBody(new { path = path });
            var response = m_restClient.Execute<DropBoxMetaData>(request);
            var responseMetaData = response.Data;
            // True only when a reply was deserialized and its Is_Deleted flag is set.
            return responseMetaData != null && responseMetaData.Is_Deleted;
        }

        public override List<IFolder> GetFolders(string path)
        {
            List<IFolder> folders = new List<IFolder>();
            // A failed listing leaves the list empty rather than returning null; only entries
            // flagged Is_Dir become folders.
            var folderMetaData = ListFolder(path);
            if (folderMetaData != null)
            {
                IEnumerable<DropBoxMetaData> dirs = folderMetaData.Contents.Where(item => item.Is_Dir);
                foreach (var directory in dirs)
                {
                    folders.Add(new Folder(this) { Name = directory.Name, Path = directory.Path });
                }
            }
            return folders;
        }
 
        /// <summary>
        /// Returns the listing as DropBoxMetaData, or null for any status other than 200.
        /// </summary>
        private DropBoxMetaData ListFolder(string path)
        {
            if (path.Equals("/"))
                path = "";

            RestRequest request = new RestRequest(Method.POST);
            request.Resource = ApiBaseUrl + string.Format("/{0}/files/list_folder", Version);
            request.RequestFormat = RestSharp.DataFormat.Json;
            request.AddBody(new { path = path });
            var response = m_restClient.Execute(request);
             var data = JsonConvert.DeserializeObject<DropBoxMetaData>(response.Content);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }
            return data;
        }

        public override List<IFile> GetFiles(string path)
        {
            var folderMetaData = ListFolder(path);

            List<IFile> files = new List<IFile>();
            // An empty list stands for both a failed listing and a deleted item.
            if (folderMetaData == null || folderMetaData.Is_Deleted)
                return files;

            // Metadata that is not a directory is returned as the single file; otherwise the
            // entries that are neither directories nor deleted become files.
            if (!folderMetaData.Is_Dir && !folderMetaData.Is_Deleted)
                files.Add(new File(this, folderMetaData));
            else
            {
                IEnumerable<DropBoxMetaData> fileMetaDataList = folderMetaData.Contents.Where(item => !item.Is_Dir && !item.Is_Deleted);
                foreach (var fileMetaData in fileMetaDataList)
                {
                    files.Add(new File(this, fileMetaData));
                }
            }
            return files;
        }

        #region Static
        /// <summary>
        /// Returns the one shared client, creating it on first access and storing it in m_instance
        /// for later calls.
        /// </summary>
        public static ICloudStorageClient Instance
        {
            get
            {
                ICloudStorageClient result = m_instance ?? new DropBoxStorageClient();
                m_instance = result;
                return result;
            }
        }

        private static ICloudStorageClient m_instance;
        #endregion
    }
}
