using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using Dropbox.Api;
using MvvmCross.Core.ViewModels;
using Xunit;
using static ZenoMobile.Tests.LayerJobTests;

namespace ZenoMobile.Tests
{
	/// <summary>The Dropbox jobs (M1–M3) inside the started app, against the local Dropbox service.</summary>
	public class CloudJobTests
	{
		/// <summary>A Dropbox account of the local service; its files are kept in the returned folder.</summary>
		static string AddAccount(out string token)
		{
			string id = "dbid-" + Guid.NewGuid().ToString("N");
			token = "token-" + id;
			LocalDropbox.AddAccount(token, id, "Field Crew");
			return Path.Combine(LocalDropbox.DataFolder, id);
		}

		[Fact]
		public void AccountLinkedThroughTheSignInPageIsListedAndItsRemovalClearsTheToken() => AppProcess.Run(typeof(CloudJobTests), nameof(LinkAccountBody));

		public static void LinkAccountBody()
		{
			var app = OpenProject();
			AddAccount(out string token);
			var settings = (DropBoxSettings)app.SystemSettings.Get(DropBoxSettings.Name);
			var accounts = new AccountInfoViewModel();
			accounts.Init(new MvxBundle());
			accounts.AddAccountCommand.Execute(null);
			var signIn = Screen<OauthWebbrowserViewModel>();
			Assert.StartsWith("https://www.dropbox.com/oauth2/authorize", signIn.Url);
			// the web view follows the service's redirect after the user allowed access
			signIn.Url = "http://localhost/#access_token=" + token + "&token_type=bearer&uid=42";
			new Android.App.Instrumentation().WaitForIdleSync();
			Assert.Equal(token, settings.Token);
			Assert.Equal("Field Crew", settings.AccountName);

			accounts.Refresh();
			var account = Assert.Single(accounts.AccountItems);
			// the list asks the service for the account in the background
			Assert.True(SpinWait.SpinUntil(() => account.Description.EndsWith(ALRINOR.Zeno.ZenoMobile.Strings.CloudStorageAccountConnected), 10000));
			Assert.Equal("Field Crew", account.Title);
			account.LongClickCommand.Execute(null);
			accounts.DeleteSelectedItems.Execute(null);
			Assert.Empty(accounts.AccountItems);
			Assert.True(string.IsNullOrEmpty(settings.Token));
		}
	}
}
