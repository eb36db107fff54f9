using System.Collections.Generic;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;

namespace ZenoMobile.Tests
{
	public class NavigationTests
	{
		// the services the app's setup registers (the messenger plugin, the view-model loader)
		static void EnsureServices()
		{
			lock (typeof(NavigationTests))
			{
				if (!Mvx.CanResolve<IMvxMessenger>())
					Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
				if (!Mvx.CanResolve<IMvxViewModelLoader>())
					Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
			}
		}

		[Fact]
		public void CompositeDialogOkSendsItsContentToTheLatestCallbackOnly()
		{
			EnsureServices();
			var service = Mvx.IocConstruct<DialogService>();
			IDialogMessage earlier = null, latest = null;
			service.ShowDialogViewModel<CompositeDialogViewModel, WebViewModel>(m => earlier = m, new MvxBundle());
			var bundle = new MvxBundle(new Dictionary<string, string> { { "title", "Help" }, { "url", "file:///Help/Index.html" } });
			service.ShowDialogViewModel<CompositeDialogViewModel, WebViewModel>(m => latest = m, bundle);

			// the dialog's view loads its view model from the request: Init(title), then the content from ContentType
			var dialog = (CompositeDialogViewModel)Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(CompositeDialogViewModel), bundle, null, MvxRequestedBy.Unknown), null);
			Assert.Equal("Help", dialog.Title);
			dialog.OkCommand.Execute(null);

			Assert.Null(earlier);
			Assert.True(latest.Confirm);
			var content = Assert.IsType<WebViewModel>(latest.PayLoad);
			Assert.Equal("file:///Help/Index.html", content.Url);
			Assert.Equal("Help", content.Title);
		}
	}
}
