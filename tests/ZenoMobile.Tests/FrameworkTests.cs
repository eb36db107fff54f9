using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using Xunit;
using AppResource = ALRINOR.Zeno.AppCore.Resource;
using Notification = ALRINOR.Zeno.Framework.Notification;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;

namespace ZenoMobile.Tests
{
	public class FrameworkTests
	{
		static FrameworkTests()
		{
			RegisterMvx();
		}

		/// <summary>What the app's setup registers and the view models resolve.</summary>
		internal static void RegisterMvx()
		{
			lock (typeof(Mvx))
			{
				if (MvxSingleton<IMvxMainThreadDispatcher>.Instance == null)
					new MvxAndroidViewDispatcher(new MvxAndroidViewPresenterEx());
				if (!Mvx.CanResolve<IMvxViewModelLoader>())
					Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
				if (!Mvx.CanResolve<IMvxMessenger>())
					Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
				if (!Mvx.CanResolve<INotificationManager>())
					Mvx.RegisterSingleton<INotificationManager>(NotificationManager.GetInstance());
				if (!Mvx.CanResolve<MvvmCross.Core.Views.IMvxViewsContainer>())
					Mvx.RegisterSingleton<MvvmCross.Core.Views.IMvxViewsContainer>(new MvvmCross.Core.Views.MvxViewsContainer());
			}
		}

		static string NewFolder()
		{
			var dir = Path.Combine(Path.GetTempPath(), "zeno-framework-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// ---- licences: the native library refuses every key, and the start-up gate stays closed

		[Fact]
		public void MadeUpLicenceKeyIsRefusedAndTheStartUpGateStaysClosed()
		{
			var manager = LicenseManager.GetInstance();
			Assert.False(manager.AddLicense("ZM-1234-5678-9ABC"));
			Assert.Null(manager.GetInfoFromKey("ZM-1234-5678-9ABC"));
			Assert.Null(manager.QueryLicense(ProductType.ZenoMobile));
			// MapActivity opens the licence overview when this is false
			Assert.False(ALRINOR.Zeno.AppCore.AppUtilities.IsProductValidLicensed(ProductType.Stakeout));
			Assert.False(ALRINOR.Zeno.AppCore.AppUtilities.IsProductValidLicensed(ProductType.ZenoMobile));
		}

		[Fact]
		public void LicenceFileWithKeysAddsNoneAndStillReportsTheEnd()
		{
			var controller = new LicenseFileSelectionController { ProductType = ProductType.ZenoMobile };
			IEnumerable<ILicenseAddInfo> finished = null;
			bool added = false;
			controller.OnLicensesAddFinished += list => finished = list;
			LicenseManager.GetInstance().OnLicenseAdded += product => added = true;
			controller.AddLicense("Key: AAAA-BBBB-CCCC\nKey: DDDD-EEEE-FFFF\n");
			Assert.NotNull(finished);
			Assert.Empty(finished);
			Assert.False(added);
		}

		[Fact]
		public void EveryProductHasReleaseInformationAndAddedProductsNoMaintenanceCovers()
		{
			Assert.Equal(new DateTime(2018, 2, 16), Product.Info(ProductType.ZenoMobile).ReleaseDate);
			foreach (ProductType product in Enum.GetValues(typeof(ProductType)).Cast<ProductType>().Where(p => p > ProductType.ZenoMobile))
				Assert.Equal(DateTime.MaxValue, Product.Info(product).ReleaseDate);
			Assert.Throws<IndexOutOfRangeException>(() => Product.Info(ProductType.Unknown));
		}

		// ---- notifications

		[Fact]
		public void PostedNotificationReachesTheNotificationsViewModel()
		{
			var viewModel = new NotificationManagerViewModel();
			var notification = new Notification("Storage low", "12 MB left");
			NotificationManager.GetInstance().Add(notification);
			Assert.Contains(notification, viewModel.Notifications);

			var replacement = new Notification(notification.ID, "Storage low", "8 MB left");
			NotificationManager.GetInstance().Update(replacement);
			Assert.Contains(replacement, viewModel.Notifications);
			Assert.DoesNotContain(notification, viewModel.Notifications);

			NotificationManager.GetInstance().Remove(replacement);
			Assert.DoesNotContain(replacement, viewModel.Notifications);
		}

		// ---- progress of long jobs

		[Fact]
		public void ProgressRunsThroughTheStepsOfItsSectionAndCancelReachesTheChildren()
		{
			var parent = new ProgressCancellationToken();
			var export = new ProgressCancellationToken();
			var zip = new ProgressCancellationToken();
			parent.Add(export);
			parent.Add(zip);
			export.BeginSection(4);
			export.End("Exporting", 1);
			export.End("Exporting", 2);
			Assert.Equal(75, export.Progress);
			export.WhenDone("Done");
			Assert.Equal("Exporting", export.Description);
			zip.End("ZIP completed!");
			Assert.Equal(100, zip.Progress);
			Assert.Equal(87.5f, parent.Progress);
			Assert.Throws<NotSupportedException>(() => parent.Advance(1));

			bool canceled = false;
			zip.OnCancelTask += () => canceled = true;
			parent.Cancel();
			Assert.True(canceled);
			Assert.Throws<TransactionCanceledException>(() => zip.ThrowIfCancellationRequested());
		}

		// ---- settings

		[Fact]
		public void SettingsSavedToTheirFileLoadBack()
		{
			var file = Path.Combine(NewFolder(), "Settings", "ZenoMobileSettings.cfg");
			var settings = new SystemSettingsManager { File = file };
			settings.Load();
			var limits = ((PositionSettings)settings.Get(PositionSettings.Name)).Limits;
			limits.AccuracyLimit2D = 0.05;
			limits.IsActive = true;
			((SurveySettings)settings.Get(SurveySettings.Name)).OccupationTime = 17;
			settings.Save();

			var loaded = new SystemSettingsManager { File = file };
			loaded.Load();
			var loadedLimits = ((PositionSettings)loaded.Get(PositionSettings.Name)).Limits;
			Assert.Equal(0.05, loadedLimits.AccuracyLimit2D);
			Assert.True(loadedLimits.IsActive);
			Assert.Equal(17, ((SurveySettings)loaded.Get(SurveySettings.Name)).OccupationTime);
			Assert.NotNull(loaded.Get(UnitSettings.Name));
		}

		// ---- views and their layouts

		internal sealed class TopActivity : MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity
		{
			public Android.App.Activity Activity { get; } = new Android.App.Activity();
		}

		sealed class RecordingHost : IFragmentHost
		{
			public readonly List<MvxViewModelRequest> Requests = new List<MvxViewModelRequest>();
			public bool Show(MvxViewModelRequest request) { Requests.Add(request); return true; }
		}

		[Fact]
		public void ShownViewModelReachesTheAppsPresenterWithItsParameters()
		{
			var presenter = new MvxAndroidViewPresenterEx();
			var host = new RecordingHost();
			presenter.Register(nameof(IMultiSelectionViewModel), host);
			new MvxAndroidViewDispatcher(presenter);
			Assert.True(MvxExtensions.ShowViewModel<LicenseListViewModel>(new Dictionary<string, string> { { "ProductType", "ZenoMobile" } }));
			var request = Assert.Single(host.Requests);
			Assert.Equal(typeof(LicenseListViewModel), request.ViewModelType);
			Assert.Equal("ZenoMobile", request.ParameterValues["ProductType"]);
		}

		[Fact]
		public void DialogViewModelOpensInItsDialogFragmentOverTheTopActivity()
		{
			var top = new TopActivity();
			Mvx.RegisterSingleton<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>(top);
			if (!Mvx.CanResolve<MvvmCross.Core.Views.IMvxViewsContainer>())
				Mvx.RegisterSingleton<MvvmCross.Core.Views.IMvxViewsContainer>(new MvvmCross.Core.Views.MvxViewsContainer());
			Mvx.Resolve<MvvmCross.Core.Views.IMvxViewsContainer>().Add(typeof(SelectionListDialogViewModel), typeof(SelectionListDialogView));
			var viewModel = new SelectionListDialogViewModel();
			viewModel.ShowDialogViewModel(viewModel);
			var dialog = (SelectionListDialogView)top.Activity.FragmentManager.FindFragmentByTag(nameof(SelectionListDialogView));
			Assert.Same(viewModel, dialog.ViewModel);
		}

		[Fact]
		public void LayoutsHoldTheViewsTheirCodeLooksUp()
		{
			var inflater = Android.Views.LayoutInflater.From(Android.App.Application.Context);
			foreach (var field in typeof(AppResource.Layout).GetFields().Where(f => File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", f.Name + ".xml"))))
				Assert.NotNull(inflater.Inflate((int)field.GetValue(null), null));
			var tip = inflater.Inflate(AppResource.Layout.fragment_tooltip, null);
			Assert.IsType<Android.Widget.TextView>(tip.FindViewById(AppResource.Id.txtToolTipText));
			Assert.IsType<Android.Widget.ImageView>(tip.FindViewById(AppResource.Id.imgToolTipCloseCross));
			var decimalEdit = inflater.Inflate(AppResource.Layout.validatable_edittext_decimal, null);
			Assert.IsType<EditTextDecimal>(decimalEdit.FindViewById(AppResource.Id.textToValidate));
			Assert.IsType<MvvmCross.Binding.Droid.Views.MvxListView>(inflater.Inflate(AppResource.Layout.datalist_view, null).FindViewById(AppResource.Id.lvDataSources));
			Assert.IsType<Android.Webkit.WebView>(inflater.Inflate(AppResource.Layout.web_browser_view, null).FindViewById(AppResource.Id.webbrowser));
		}

		// ---- project archives

		[Fact]
		public void ArchivedFolderUnpacksToTheSameFiles()
		{
			var dir = NewFolder();
			Directory.CreateDirectory(Path.Combine(dir, "Project", "Shapes"));
			File.WriteAllText(Path.Combine(dir, "Project", "Shapes", "a.shp"), "12345");
			File.WriteAllText(Path.Combine(dir, "Project", "project.cfg"), "name=Test");
			var token = new ProgressCancellationToken();
			new CompressionEngine(token).CompressDirectory(Path.Combine(dir, "Project"), Path.Combine(dir, "Archive", "Project"));
			Assert.True(File.Exists(Path.Combine(dir, "Archive", "Project.zip")));
			new CompressionEngine().DecompressToDirectory(Path.Combine(dir, "Archive", "Project.zip"), Path.Combine(dir, "Unpacked"));
			Assert.Equal("12345", File.ReadAllText(Path.Combine(dir, "Unpacked", "Shapes", "a.shp")));
			Assert.Equal("name=Test", File.ReadAllText(Path.Combine(dir, "Unpacked", "project.cfg")));
		}

		// ---- dialogs

		[Fact]
		public void DialogCreatedThroughTheExtensionsHandsItsResultToTheCaller()
		{
			var results = new List<DialogViewResult>();
			var dialog = MvxExtensions.ShowDialogViewModel<SelectionListDialogViewModel>(result => results.Add(result), null);
			Assert.NotNull(dialog);
			dialog.Apply.Execute(null);
			dialog.Cancel.Execute(null);
			Assert.Equal(new[] { DialogViewResult.OK, DialogViewResult.Cancel }, results);
		}
	}
}
