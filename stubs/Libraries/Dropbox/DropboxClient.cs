// Stands in for the Dropbox.Api SDK (DropboxClient, Files.UploadSessionCursor, Files.Routes.FilesUserRoutes): the upload
// session append goes to the local Dropbox service (LocalDropbox.cs), which keeps the account's files in a local folder.
using System.IO;
using System.Threading.Tasks;

namespace Dropbox.Api
{
	public class DropboxClient
	{
		public DropboxClient(string oauth2AccessToken)
		{
			Files = new Dropbox.Api.Files.Routes.FilesUserRoutes(oauth2AccessToken);
		}

		public Dropbox.Api.Files.Routes.FilesUserRoutes Files { get; private set; }
	}
}

namespace Dropbox.Api.Files
{
	public class UploadSessionCursor
	{
		public UploadSessionCursor(string sessionId, ulong offset)
		{
			SessionId = sessionId;
			Offset = offset;
		}

		public string SessionId { get; private set; }

		public ulong Offset { get; private set; }
	}
}

namespace Dropbox.Api.Files.Routes
{
	public class FilesUserRoutes
	{
		private readonly string m_accessToken;

		internal FilesUserRoutes(string accessToken)
		{
			m_accessToken = accessToken;
		}

		/// <summary>
		/// Appends body to the session at cursor.Offset, which must be the number of bytes already sent;
		/// an unknown token, session or offset faults the task.
		/// </summary>
		public Task UploadSessionAppendV2Async(UploadSessionCursor cursor, bool close, Stream body)
		{
			return Task.Run(() => LocalDropbox.Append(m_accessToken, cursor.SessionId, cursor.Offset, body));
		}
	}
}
