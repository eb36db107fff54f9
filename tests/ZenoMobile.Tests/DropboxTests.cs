/*
 * Checks DropBoxStorageClient against a local Dropbox service. Each test registers a new account
 * there by token and writes its files straight into that account's data folder. The tests then
 * check sign-in, deletion, listing, and a paused and resumed download through the client.
 */
using System;
using System.IO;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using Dropbox.Api;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>What DropBoxStorageClient answers for an unknown token, a deleted file and a missing folder, against the local Dropbox service.</summary>
	public class DropboxTests
	{
		/// <summary>An instance of its own, as the shared one may carry another test's token meanwhile.</summary>
		private static ICloudStorageClient NewClient()
		{
			// Passing true lets Activator use a non-public constructor, giving a separate client
			// whose Token no other test touches.
			return (ICloudStorageClient)Activator.CreateInstance(typeof(DropBoxStorageClient), true);
		}

		private static string AddAccount(out string folder)
		{
			// A new GUID per call keeps accounts, tokens and data folders apart between tests.
			string id = "dbid-" + Guid.NewGuid().ToString("N");
			string token = "token-" + id;
			LocalDropbox.AddAccount(token, id, "Field Tester");
			folder = Path.Combine(LocalDropbox.DataFolder, id);
			return token;
		}

		[Fact]
		public void UnknownTokenIsNotSignedInAFileIsDeletedOnceAndAMissingFolderListsNothing()
		{
			ICloudStorageClient client = NewClient();
			client.Token = "no-such-token";
			Assert.False(client.IsAuthenticated());
			client.Token = AddAccount(out string folder);
			Directory.CreateDirectory(Path.Combine(folder, "Exports"));
			System.IO.File.WriteAllBytes(Path.Combine(folder, "Exports", "roads.kmz"), new byte[] { 1, 2, 3, 4, 5 });

			// GetFiles must list exactly the one file written, and deleting that entry must report
			// success.
			Assert.True(client.DeleteFile(Assert.Single(client.GetFiles("/Exports"))));
			Assert.False(System.IO.File.Exists(Path.Combine(folder, "Exports", "roads.kmz")));
			// A second delete of the same path reports false rather than throwing.
			Assert.False(client.DeleteFile("/Exports/roads.kmz"));
			Assert.Empty(client.GetFiles("/Missing"));
		}

		[Fact]
		public void DownloadPausedAndResumedGivesTheWholeFileOnce()
		{
			ICloudStorageClient client = NewClient();
			client.Token = AddAccount(out string folder);
			Directory.CreateDirectory(Path.Combine(folder, "Exports"));
			var content = new byte[1300000];
			for (int i = 0; i < content.Length; i++)
				content[i] = (byte)(i % 251);
			System.IO.File.WriteAllBytes(Path.Combine(folder, "Exports", "site.zip"), content);
			// This folder is not created here; the final read finds the file only if the download
			// creates it.
			string back = Path.Combine(Path.GetTempPath(), "zeno-db-" + Guid.NewGuid().ToString("N"));
			DataExchangeTests.PauseAfterTheFirstPartAndResume(client.Download("/Exports", back, new FileNameTransferFilter("site.zip")));
			Assert.Equal(content, System.IO.File.ReadAllBytes(Path.Combine(back, "site.zip")));
		}
	}
}
