using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;
using Notification = ALRINOR.Zeno.Framework.Notification;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;

namespace ZenoMobile.Tests
{
	/// <summary>
	/// Settings dialogs (position quality, units), the licence screens behind the closed gate and the
	/// notifications list, each through its own view model as the settings screen opens it.
	/// </summary>
	public class SettingsJobTests
	{
		static SettingsJobTests()
		{
			FrameworkTests.RegisterMvx();
		}

		/// <summary>The app as the settings dialogs read it: its system settings, kept in a file.</summary>
		internal sealed class SettingsApp : IApplication
		{
			public SettingsApp(string file)
			{
				var settings = new SystemSettingsManager { File = file };
				settings.Load();
				SystemSettings = settings;
			}
			public Action ProductRead;
			public ProductType Product { get { ProductRead?.Invoke(); return ProductType.ZenoMobile; } }
			public Android.Views.ViewGroup ActiveView { get { return null; } }
			public ISystemSettings SystemSettings { get; }
			public IEnumerable<IToolBar> ToolBars { get { return new IToolBar[0]; } }
		}

		internal static string SettingsFile()
		{
			return Path.Combine(Path.GetTempPath(), "zeno-settings-" + Guid.NewGuid().ToString("N"), "ZenoMobileSettings.cfg");
		}

		internal static ISystemSettings Reloaded(string file)
		{
			var settings = new SystemSettingsManager { File = file };
			settings.Load();
			return settings;
		}

		/// <summary>The dialog fragment the view model was shown in over a fresh top activity.</summary>
		static FrameworkTests.TopActivity ShowDialogsOverNewActivity(Type viewModel, Type view)
		{
			var top = new FrameworkTests.TopActivity();
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(top);
			Mvx.Resolve<IMvxViewsContainer>().Add(viewModel, view);
			return top;
		}

		// ---- K2: averaging, accuracy limits, streaming intervals

		[Fact]
		public void PositionQualityDialogsWriteTheirSettingsOnlyOnOk()
		{
			string file = SettingsFile();
			var app = new SettingsApp(file);
			ZenoApp.Register(app);
			var survey = (SurveySettings)app.SystemSettings.Get(SurveySettings.Name);
			var position = (PositionSettings)app.SystemSettings.Get(PositionSettings.Name);
			int occupation = survey.OccupationTime;

			// averaging: a period below one is refused and the dialog stays open
			var averaging = new AveragingDialogViewModel();
			var closed = new List<DialogViewResult>();
			string error = null;
			averaging.OnClosed += closed.Add;
			averaging.OnValidationError += message => error = message;
			averaging.Period = 0;
			averaging.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.NotNull(error);
			Assert.Empty(closed);
			averaging.Period = occupation + 4;
			averaging.AcceptCancelMenubarViewModel.Cancel.Execute(null);
			Assert.Equal(occupation, survey.OccupationTime);
			averaging.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(occupation + 4, survey.OccupationTime);
			Assert.Equal(new[] { DialogViewResult.Cancel, DialogViewResult.OK }, closed);

			// limits: written on OK; clearing all three switches the limits off
			var limits = new LimitsDialogViewModel { AccuracyLimit2D = 0.03 };
			limits.AcceptCancelMenubarViewModel.Cancel.Execute(null);
			Assert.True(double.IsNaN(position.Limits.AccuracyLimit2D));
			position.Limits.IsActive = true;
			limits.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(0.03, position.Limits.AccuracyLimit2D);
			Assert.True(position.Limits.IsActive);
			limits.AccuracyLimit2D = double.NaN;
			limits.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.False(position.Limits.IsActive);

			// streaming: the interval is written on OK; the settings entry switched on saves to the file
			var streaming = new StreamingDialogViewModel { TimeInterval = 5 };
			streaming.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(5, position.Streaming.TimeInterval);
			var entry = new StreamingSettingsItemViewModel(Mvx.Resolve<IMvxMessenger>());
			Assert.Equal(ALRINOR.Zeno.ZenoMobile.Strings.StreamingIntervalTime, entry.Subtitle);
			entry.IsActive = true;
			var saved = (PositionSettings)Reloaded(file).Get(PositionSettings.Name);
			Assert.True(saved.Streaming.IsActive);
			Assert.Equal(5, saved.Streaming.TimeInterval);
		}

		// ---- K3: unit of length

		[Fact]
		public void ChosenUnitOfLengthIsSetAndShown()
		{
			string file = SettingsFile();
			var app = new SettingsApp(file);
			ZenoApp.Register(app);
			var units = (UnitSettings)app.SystemSettings.Get(UnitSettings.Name);
			FrameworkTests.TopActivity top = ShowDialogsOverNewActivity(typeof(SelectionListDialogViewModel), typeof(SelectionListDialogView));
			var entry = new UnitSettingsItemViewModel();
			string before = entry.Subtitle;
			entry.SelectedCommand.Execute(null);
			var dialog = (SelectionListDialogViewModel)((SelectionListDialogView)top.Activity.FragmentManager.FindFragmentByTag(nameof(SelectionListDialogView))).ViewModel;
			Assert.Equal(new[] { 101, 102, 103 }, dialog.Items.Select(item => (int)item.Value));
			Assert.Equal(101, (int)dialog.SelectedItem.Value);

			dialog.SelectedItem = dialog.Items[1];
			dialog.Cancel.Execute(null);
			Assert.Equal(101, units.UnitOfLength.Code);
			Assert.Equal(before, entry.Subtitle);
			dialog.Apply.Execute(null);
			Assert.Equal(102, units.UnitOfLength.Code);
			Assert.Contains(dialog.Items[1].Name, entry.Subtitle);
			Assert.Equal(102, ((UnitSettings)Reloaded(file).Get(UnitSettings.Name)).UnitOfLength.Code);
		}

		// ---- L1: the licence overview the start-up gate opens, and the key dialog behind it

		[Fact]
		public void TypedLicenceKeyIsRefusedAndTheGateOverviewStaysOpen()
		{
			ZenoApp.Register(new SettingsApp(SettingsFile()));
			FrameworkTests.TopActivity top = ShowDialogsOverNewActivity(typeof(LicenseKeyEditViewModel), typeof(LicenseKeyEditView));
			// the bundle MapActivity opens the overview with when the product is not licensed
			var overview = new LicenseOverviewViewModel(NotificationManager.GetInstance());
			overview.Init(new MvxBundle(new Dictionary<string, string>
			{
				{ "LicensedViewModel", typeof(ProjectManagementViewModel).FullName },
				{ "AllowBackNavigation", false.ToString() },
				{ "IFileSelectionController", typeof(LicenseFileSelectionController).FullName },
				{ "ILicenseFileController", typeof(LicenseFileSelectionController).FullName },
				{ "ProductType", ProductType.Stakeout.ToString() },
				{ "IUpdateManager", typeof(MyWorldUpdateManager).FullName },
			}));
			Assert.False(overview.AllowBackNavigation);
			// online, key, file, and the current licence
			Assert.Equal(4, overview.Entries.Count);

			overview.Entries[1].ClickCommand.Execute(null);
			var keyEdit = (LicenseKeyEditViewModel)((LicenseKeyEditView)top.Activity.FragmentManager.FindFragmentByTag(nameof(LicenseKeyEditView))).ViewModel;
			var closed = new List<DialogViewResult>();
			keyEdit.OnClosed += closed.Add;
			keyEdit.LicenseKey = "ZM-1234-5678-9ABC";
			keyEdit.OkCancelMenubarViewModel.Apply.Execute(null);
			Assert.False(keyEdit.IsValid);
			Assert.Empty(closed);
			Assert.False(overview.RequestedClose);
			keyEdit.OkCancelMenubarViewModel.Cancel.Execute(null);
			Assert.Equal(new[] { DialogViewResult.Cancel }, closed);
		}

		// ---- L2: the expiry job finds no licence and warns of nothing

		[Fact]
		public void ExpiryJobWithoutLicenceRaisesNoWarning()
		{
			var read = new ManualResetEventSlim();
			ZenoApp.Register(new SettingsApp(SettingsFile()) { ProductRead = () => read.Set() });
			var manager = (LicenseManager)LicenseManager.GetInstance();
			int warnings = 0;
			manager.OnLicenseExpired += () => Interlocked.Increment(ref warnings);
			manager.OnLicenseExpiring += days => Interlocked.Increment(ref warnings);
			manager.OnMaintenanceExpired += () => Interlocked.Increment(ref warnings);
			manager.OnMaintenanceExpiring += days => Interlocked.Increment(ref warnings);
			typeof(LicenseManager).GetMethod("StartLicenseExpireJob", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
			Assert.True(read.Wait(30000));
			Thread.Sleep(300);
			Assert.Equal(0, warnings);
		}

		// ---- N1: the notifications tab and the map's quick-info line

		[Fact]
		public void NotificationTapRunsItsActionClearEmptiesTheListAndQuickInfoShowsTheNewest() => AppProcess.Run(typeof(SettingsJobTests), nameof(NotificationsTab));

		public static void NotificationsTab()
		{
			LayerScreensTests.WatchLog();
			var main = new Android.App.Instrumentation();
			MapActivity map = Android.App.Activity.RunningActivities.OfType<MapActivity>().Single();
			// the map's first tab and its quick-info line
			var tabs = map.FindViewById<ALRINOR.Zeno.UIControls.TabHostControl>(ALRINOR.Zeno.ZenoMobile.Resource.Id.ContextSpecificView);
			main.RunOnMainSync(() => tabs.CurrentTab = 0);
			var list = AttributeScreensTests.Find<MvvmCross.Binding.Droid.Views.MvxListView>(tabs.CurrentView);
			var clear = AttributeScreensTests.Find<Android.Widget.Button>(tabs.CurrentView);
			var quickInfo = map.FindViewById<Android.Widget.TextView>(ALRINOR.Zeno.ZenoMobile.Resource.Id.txtvQuickInfo);
			LayerScreensTests.NoErrors("NotificationManagerView");
			var clicked = new List<INotification>();
			var gnss = new Notification("GNSS connected", "GG04");
			gnss.NotificationClicked += clicked.Add;
			NotificationManager.GetInstance().Add(gnss);
			AppProcess.WaitFor(() => list.Adapter.Count > 0 && list.Adapter.GetRawItem(0) == gnss);
			AppProcess.WaitFor(() => list.ChildCount > 0 && AttributeScreensTests.All<Android.Widget.TextView>(list.GetChildAt(0)).Select(t => t.Text).SequenceEqual(new[] { "GNSS connected", "GG04" }));
			AppProcess.WaitFor(() => quickInfo.Text == "GNSS connected");

			main.RunOnMainSync(() => list.PerformItemClick(null, 0, 0));
			Assert.Equal(new INotification[] { gnss }, clicked);
			NotificationManager.GetInstance().Update(new Notification(gnss.ID, "RTK fixed", ""));
			AppProcess.WaitFor(() => quickInfo.Text == "RTK fixed");

			// a long press removes the notification, the button clears the rest
			int count = list.Adapter.Count;
			main.RunOnMainSync(() => list.PerformItemLongClick(null, 0, 0));
			AppProcess.WaitFor(() => list.Adapter.Count == count - 1);
			Assert.DoesNotContain(Enumerable.Range(0, list.Adapter.Count), i => ((INotification)list.Adapter.GetRawItem(i)).ID == gnss.ID);
			NotificationManager.GetInstance().Add(new Notification("Storage low", ""));
			AppProcess.WaitFor(() => list.Adapter.Count == count);
			main.RunOnMainSync(() => clear.PerformClick());
			AppProcess.WaitFor(() => list.Adapter.Count == 0);
			Assert.Equal(0, NotificationManager.GetInstance().Count);
		}
	}
}
