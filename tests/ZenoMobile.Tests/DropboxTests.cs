using System;
using System.IO;
using System.Linq;
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.CloudStorage.DropBox;
using Dropbox.Api;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>The Dropbox jobs through DropBoxStorageClient, against the local Dropbox service.</summary>
	public class DropboxTests
	{
		/// <summary>An instance of its own, as the shared one may carry another test's token meanwhile.</summary>
		private static ICloudStorageClient NewClient()
		{
			return (ICloudStorageClient)Activator.CreateInstance(typeof(DropBoxStorageClient), true);
		}

		private static string AddAccount(out string folder)
		{
			string id = "dbid-" + Guid.NewGuid().ToString("N");
			string token = "token-" + id;
			LocalDropbox.AddAccount(token, id, "Field Tester");
			folder = Path.Combine(LocalDropbox.DataFolder, id);
			return token;
		}

		[Fact]
		public void LinkedAccountIsSignedInOnlyWithItsToken()
		{
			ICloudStorageClient client = NewClient();
			client.Token = "no-such-token";
			Assert.False(client.IsAuthenticated());

			client.Token = AddAccount(out _);
			Assert.True(client.IsAuthenticated());
			Assert.Equal("Field Tester", client.GetAccountData().Name);
		}

		[Fact]
		public void BrowsingListsTheSubfoldersAndDeleteRemovesAFile()
		{
			ICloudStorageClient client = NewClient();
			client.Token = AddAccount(out string folder);
			Directory.CreateDirectory(Path.Combine(folder, "Exports", "Old"));
			System.IO.File.WriteAllBytes(Path.Combine(folder, "Exports", "roads.kmz"), new byte[] { 1, 2, 3, 4, 5 });

			Assert.Equal(new[] { "Exports" }, client.GetFolders("/").Select(f => f.Name));
			Assert.Equal(new[] { "Old" }, client.GetFolders("/Exports").Select(f => f.Name));
			var file = Assert.Single(client.GetFiles("/Exports"));
			Assert.Equal("/Exports/roads.kmz", file.Path);

			Assert.True(client.DeleteFile(file));
			Assert.False(System.IO.File.Exists(Path.Combine(folder, "Exports", "roads.kmz")));
			Assert.False(client.DeleteFile("/Exports/roads.kmz"));
			Assert.Empty(client.GetFiles("/Missing"));
		}
	}
}
