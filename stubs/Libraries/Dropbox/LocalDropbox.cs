// Stands in for the Dropbox cloud service (its HTTP API v2 hosts api.dropboxapi.com and content.dropboxapi.com): a small
// service on this machine that keeps each account's files in a local folder, <data root>/dropbox/<account id>/, the data
// root being ZENO_DATA_ROOT (default ./zeno-data). Web requests to those hosts are answered by it (an HttpListener on
// 127.0.0.1). There is no sign-in: an account exists only once a caller adds it with its access token (AddAccount).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Dropbox.Api
{
	public static class LocalDropbox
	{
		private static readonly Dictionary<string, string[]> s_accounts = new Dictionary<string, string[]>();
		private static readonly object s_lock = new object();
		private static string s_baseUrl;

		/// <summary>Registers the service for the Dropbox hosts as soon as this assembly is used.</summary>
		[ModuleInitializer]
		internal static void Register()
		{
			WebRequest.RegisterPrefix("https://api.dropboxapi.com/", new Creator());
			WebRequest.RegisterPrefix("https://content.dropboxapi.com/", new Creator());
		}

		public static string DataFolder
		{
			get { return Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("ZENO_DATA_ROOT") ?? "zeno-data", "dropbox")); }
		}

		/// <summary>Adds an account whose requests carry accessToken; its files are kept in DataFolder/accountId.</summary>
		public static void AddAccount(string accessToken, string accountId, string displayName)
		{
			lock (s_lock)
			{
				s_accounts[accessToken] = new[] { accountId, displayName };
			}
			Directory.CreateDirectory(Path.Combine(DataFolder, accountId));
		}

		private static string[] Account(string accessToken)
		{
			lock (s_lock)
			{
				string[] account;
				return accessToken != null && s_accounts.TryGetValue(accessToken, out account) ? account : null;
			}
		}

		private static string SessionFile(string sessionId)
		{
			return Path.Combine(DataFolder, ".sessions", Path.GetFileName(sessionId));
		}

		internal static void Append(string accessToken, string sessionId, ulong offset, Stream body)
		{
			if (Account(accessToken) == null)
			{
				throw new UnauthorizedAccessException("invalid_access_token");
			}
			using (var session = new FileStream(SessionFile(sessionId), FileMode.Open, FileAccess.Write))
			{
				if ((ulong)session.Length != offset)
				{
					// Thrown as InvalidOperationException carrying the current length, where the
					// SDK faults the task with an ApiException whose error is incorrect_offset.
					throw new InvalidOperationException("incorrect_offset: " + session.Length);
				}
				session.Seek(0, SeekOrigin.End);
				body.CopyTo(session);
			}
		}

		private sealed class Creator : IWebRequestCreate
		{
			public WebRequest Create(Uri uri)
			{
				return WebRequest.Create(BaseUrl() + uri.PathAndQuery.TrimStart('/'));
			}
		}

		private static string BaseUrl()
		{
			lock (s_lock)
			{
				if (s_baseUrl == null)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					int port = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
					var listener = new HttpListener();
					listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
					listener.Start();
					new Thread(() => Serve(listener)) { IsBackground = true, Name = "LocalDropbox" }.Start();
					s_baseUrl = "http://127.0.0.1:" + port + "/";
				}
				return s_baseUrl;
			}
		}

		private static void Serve(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Handle(context);
				}
				catch (Exception ex)
				{
					Reply(context, 500, new JsonObject { ["error_summary"] = ex.Message });
				}
			}
		}

		private static void Reply(HttpListenerContext context, int status, JsonNode json)
		{
			Reply(context, status, Encoding.UTF8.GetBytes(json.ToJsonString()), "application/json");
		}

		private static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static JsonNode Error(string summary)
		{
			return new JsonObject { ["error_summary"] = summary };
		}

		private static void Handle(HttpListenerContext context)
		{
			// A request sent again carries its header again ("Bearer t, Bearer t"): the first one counts.
			string authorization = (context.Request.Headers["Authorization"] ?? "").Split(',')[0].Trim();
			string[] account = Account(authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null);
			if (account == null)
			{
				Reply(context, 401, Error("invalid_access_token/"));
				return;
			}
			string root = Path.Combine(DataFolder, account[0]);
			string body;
			using (var reader = new StreamReader(context.Request.InputStream))
			{
				body = reader.ReadToEnd();
			}
			string arg = context.Request.Headers["Dropbox-API-Arg"];
			JsonNode args = JsonNode.Parse(string.IsNullOrEmpty(arg) ? (string.IsNullOrEmpty(body) ? "{}" : body) : arg);

			switch (context.Request.Url.AbsolutePath)
			{
				case "/2/users/get_current_account":
					// Gives only the account id and display name, where the real reply also
					// carries fields such as the email address.
					Reply(context, 200, new JsonObject { ["account_id"] = account[0], ["name"] = new JsonObject { ["display_name"] = account[1] } });
					return;
				case "/2/files/upload_session/start":
					string sessionId = Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(Path.GetDirectoryName(SessionFile(sessionId)));
					// The session starts empty and any request body is ignored, while the real
					// start call takes its body as the session's first data.
					File.WriteAllBytes(SessionFile(sessionId), new byte[0]);
					Reply(context, 200, new JsonObject { ["session_id"] = sessionId });
					return;
			}

			string local;
			switch (context.Request.Url.AbsolutePath)
			{
				case "/2/files/list_folder":
					local = LocalPath(root, (string)args["path"]);
					if (local == null || !Directory.Exists(local))
					{
						Reply(context, 409, Error(local != null && File.Exists(local) ? "path/not_folder/" : "path/not_found/"));
						return;
					}
					// All entries come in one reply with an empty cursor and has_more false, where
					// the real service may split them into pages read through
					// list_folder/continue.
					Reply(context, 200, new JsonObject
					{
						["entries"] = new JsonArray(Directory.GetFileSystemEntries(local).OrderBy(e => e, StringComparer.Ordinal)
							.Select(e => (JsonNode)MetaData(root, e)).ToArray()),
						["cursor"] = "",
						["has_more"] = false
					});
					return;
				case "/2/files/download":
					local = LocalPath(root, (string)args["path"]);
					if (local == null || !File.Exists(local))
					{
						Reply(context, 409, Error("path/not_found/"));
						return;
					}
					// Only the bytes are sent, without the Dropbox-API-Result header in which the
					// real service returns the file's metadata.
					Reply(context, 200, File.ReadAllBytes(local), "application/octet-stream");
					return;
				case "/2/files/upload_session/finish":
					string session = SessionFile((string)args["cursor"]["session_id"]);
					JsonNode commit = args["commit"];
					local = LocalPath(root, (string)commit["path"]);
					if (local == null || !File.Exists(session) || new FileInfo(session).Length != (long)args["cursor"]["offset"])
					{
						Reply(context, 409, Error(local == null ? "path/malformed_path/" : "lookup_failed/incorrect_offset/"));
						return;
					}
					if (File.Exists(local) && (string)commit["mode"] == "overwrite")
					{
						File.Delete(local);
					}
					if (File.Exists(local) && !(bool)commit["autorename"])
					{
						Reply(context, 409, Error("path/conflict/file/"));
						return;
					}
					for (int n = 1; File.Exists(local); n++)
					{
						string name = Path.GetFileNameWithoutExtension((string)commit["path"]) + " (" + n + ")" + Path.GetExtension((string)commit["path"]);
						local = Path.Combine(Path.GetDirectoryName(local), name);
					}
					Directory.CreateDirectory(Path.GetDirectoryName(local));
					File.Move(session, local);
					Reply(context, 200, MetaData(root, local));
					return;
				case "/2/files/delete_v2":
					local = LocalPath(root, (string)args["path"]);
					if (local == null || local == root || !(Directory.Exists(local) || File.Exists(local)))
					{
						Reply(context, 409, Error("path_lookup/not_found/"));
						return;
					}
					JsonObject deleted = MetaData(root, local);
					if (Directory.Exists(local))
					{
						Directory.Delete(local, true);
					}
					else
					{
						File.Delete(local);
					}
					Reply(context, 200, new JsonObject { ["metadata"] = deleted });
					return;
			}
			Reply(context, 400, Error("unknown endpoint " + context.Request.Url.AbsolutePath));
		}

		/// <summary>The local file for a Dropbox path ("" or "/" is the account's root); null outside the account.</summary>
		private static string LocalPath(string root, string path)
		{
			// Paths resolve through the local file system, so letter case matters wherever it
			// matters there, while Dropbox ignores case in paths.
			string local = Path.GetFullPath(Path.Combine(root, (path ?? "").TrimStart('/')));
			return local == root || local.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? local.TrimEnd(Path.DirectorySeparatorChar) : null;
		}

		/// <summary>The metadata of a file or folder, as API v2 gives it.</summary>
		private static JsonObject MetaData(string root, string local)
		{
			string path = "/" + Path.GetRelativePath(root, local).Replace(Path.DirectorySeparatorChar, '/');
			// Lacks the id, rev, modification times and content_hash that real file metadata
			// carries.
			var metaData = new JsonObject
			{
				[".tag"] = Directory.Exists(local) ? "folder" : "file",
				["name"] = Path.GetFileName(local),
				["path_lower"] = path.ToLowerInvariant(),
				["path_display"] = path
			};
			if (!Directory.Exists(local))
			{
				metaData["size"] = new FileInfo(local).Length;
			}
			return metaData;
		}
	}
}
