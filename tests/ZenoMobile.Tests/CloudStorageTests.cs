using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.DataExchange;
using Dropbox.Api;
using Xunit;
using DropBoxProvider = ALRINOR.Zeno.CloudStorage.DropBox.DropBoxStorageClient;
using File = System.IO.File;

namespace ZenoMobile.Tests
{
	public class CloudStorageTests
	{
		static string NewFolder()
		{
			var path = Path.Combine(Path.GetTempPath(), "zeno-cloud-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		static void RunToEnd(IFileTransfer transfer)
		{
			var done = new ManualResetEventSlim();
			transfer.OnTransferDone += e => done.Set();
			transfer.Start();
			Assert.True(done.Wait(20000));
		}

		[Fact]
		public void ExportIsUploadedInChunksAndDownloadedBackThroughDropbox()
		{
			string token = Guid.NewGuid().ToString("N"), remote = "/exports-" + token;
			LocalDropbox.AddAccount(token, "dbid:" + token, "Field Crew");
			// An instance of its own, as the shared one may carry another test's token meanwhile.
			var client = (ICloudStorageClient)Activator.CreateInstance(typeof(DropBoxProvider), true);
			client.Token = token;

			string export = NewFolder(), import = NewFolder();
			File.WriteAllText(Path.Combine(export, "parcels.kml"), "<kml>" + new string('x', 1200000) + "</kml>");
			File.WriteAllText(Path.Combine(export, "parcels.txt"), "not uploaded");
			var filter = new FileEndingTransferFilter(new[] { "kml", "kmz" }, "parcels");
			RunToEnd(client.Upload(export, remote, filter));

			var file = Assert.Single(client.GetFiles(remote));
			Assert.Equal("parcels", file.Name);
			Assert.Equal(".kml", file.Extension);
			Assert.Equal(1200011, file.Size);

			RunToEnd(client.Download(remote, import, filter));
			Assert.Equal(File.ReadAllText(Path.Combine(export, "parcels.kml")), File.ReadAllText(Path.Combine(import, "parcels.kml")));
		}

		[Fact]
		public void SignInPageRedirectGivesTokenOrRefusal()
		{
			var authenticator = DropBoxProvider.Instance.Authenticator;
			Assert.StartsWith("https://www.dropbox.com/oauth2/authorize?client_id=", authenticator.GetAuthorizeUrl());
			const string granted = "http://localhost/#access_token=tok-123&token_type=bearer&uid=42";
			Assert.Equal(OAuthenticationStatus.Authenticated, authenticator.GetAuthenticationStateFromUrl(granted));
			Assert.Equal("tok-123", authenticator.GetTokenFromUrl(granted));
			Assert.Equal(OAuthenticationStatus.AccessDenied, authenticator.GetAuthenticationStateFromUrl("http://localhost/#error=access_denied&error_description=x"));
			Assert.Equal(OAuthenticationStatus.InProgress, authenticator.GetAuthenticationStateFromUrl("https://www.dropbox.com/login"));
		}
	}
}
