/*
 * Exercises the Dropbox storage client against the local Dropbox service. Each test builds an
 * export folder under the temp path, asks its own client instance for a transfer and runs it,
 * waiting on the transfer's events with a timeout so that a stalled transfer fails the test
 * instead of hanging it. The uploaded files are read back from the local service's data folder,
 * under the account id the test registered.
 */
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
			// The handler is attached before Start so that a transfer which finishes at once still
			// sets the event.
			transfer.OnTransferDone += e => done.Set();
			transfer.Start();
			Assert.True(done.Wait(20000));
		}

		[Fact]
		public void ExportIsUploadedToDropboxInChunks()
		{
			// One fresh value serves as the token, as part of the account id and as the remote
			// folder name, so runs never share an account or a folder.
			string token = Guid.NewGuid().ToString("N"), remote = "/exports-" + token;
			LocalDropbox.AddAccount(token, "dbid:" + token, "Field Crew");
			// An instance of its own, as the shared one may carry another test's token meanwhile.
			var client = (ICloudStorageClient)Activator.CreateInstance(typeof(DropBoxProvider), true);
			client.Token = token;

			string export = NewFolder();
			// The text is 5 + 1200000 + 6 = 1200011 bytes, which is more than two chunks.
			File.WriteAllText(Path.Combine(export, "parcels.kml"), "<kml>" + new string('x', 1200000) + "</kml>");
			// This file does not match the filter's endings; the assertion below proves it is left
			// out.
			File.WriteAllText(Path.Combine(export, "parcels.txt"), "not uploaded");
			RunToEnd(client.Upload(export, remote, new FileEndingTransferFilter(new[] { "kml", "kmz" }, "parcels")));

			// three chunks (512000, 512000, 176011 bytes) make the one file again
			string uploaded = Path.Combine(LocalDropbox.DataFolder, "dbid:" + token, remote.TrimStart('/'));
			Assert.Equal(new[] { "parcels.kml" }, Directory.GetFiles(uploaded).Select(Path.GetFileName));
			Assert.Equal(File.ReadAllText(Path.Combine(export, "parcels.kml")), File.ReadAllText(Path.Combine(uploaded, "parcels.kml")));

			// exported again and uploaded to the same folder: the file there is replaced
			File.WriteAllText(Path.Combine(export, "parcels.kml"), "<kml>changed</kml>");
			RunToEnd(client.Upload(export, remote, new FileEndingTransferFilter(new[] { "kml", "kmz" }, "parcels")));
			Assert.Equal(new[] { "parcels.kml" }, Directory.GetFiles(uploaded).Select(Path.GetFileName));
			Assert.Equal("<kml>changed</kml>", File.ReadAllText(Path.Combine(uploaded, "parcels.kml")));
		}

		[Fact]
		public void UploadWhoseSessionCannotStartIsPaused()
		{
			// a token the service does not know, as an expired one: the upload session is refused
			var client = (ICloudStorageClient)Activator.CreateInstance(typeof(DropBoxProvider), true);
			client.Token = "expired-" + Guid.NewGuid().ToString("N");
			string export = NewFolder();
			File.WriteAllText(Path.Combine(export, "parcels.kml"), "<kml/>");
			var transfer = client.Upload(export, "/exports", new FileNameTransferFilter("parcels.kml"));
			var paused = new ManualResetEventSlim();
			transfer.OnTransferPaused += e => paused.Set();
			transfer.Start();
			Assert.True(paused.Wait(20000));
		}

		[Fact]
		public void SignInPageRefusedOrNotYetAnsweredGivesNoToken()
		{
			var authenticator = DropBoxProvider.Instance.Authenticator;
			// The error named in the URL fragment is what marks the sign-in as refused.
			Assert.Equal(OAuthenticationStatus.AccessDenied, authenticator.GetAuthenticationStateFromUrl("http://localhost/#error=access_denied&error_description=x"));
			// A page with neither a token nor an error in it means the sign-in is still under way.
			Assert.Equal(OAuthenticationStatus.InProgress, authenticator.GetAuthenticationStateFromUrl("https://www.dropbox.com/login"));
		}
	}
}
