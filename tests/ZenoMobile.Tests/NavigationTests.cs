using System.Collections.Generic;
using Android.Views;
using ALRINOR.Zeno;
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

		[Fact]
		public void PinchingZoomsTheMapByTheFingersSpread() => AppProcess.Run(typeof(NavigationTests), nameof(Pinch));

		public static void Pinch()
		{
			var map = EditorJobTests.ShowMap(LayerJobTests.OpenProject());
			// two fingers spread around the same middle: once the pinch has begun (at 200 px), spreading
			// them to 300 px zooms the map in 1.5 times
			EditorJobTests.Touch(MotionEventActions.Down, 290, 400);
			EditorJobTests.Touch(MotionEventActions.PointerDown | (MotionEventActions)(1 << MotionEvent.ActionPointerIndexShift), 290, 400, 410, 400);
			EditorJobTests.Touch(MotionEventActions.Move, 250, 400, 450, 400);
			EditorJobTests.Touch(MotionEventActions.Move, 200, 400, 500, 400);
			EditorJobTests.Touch(MotionEventActions.PointerUp | (MotionEventActions)(1 << MotionEvent.ActionPointerIndexShift), 200, 400, 500, 400);
			EditorJobTests.Touch(MotionEventActions.Up, 200, 400);
			Assert.Equal(5000 / 1.5, map.Scale, 6);
		}
	}
}
