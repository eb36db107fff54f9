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
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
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
using Strings = ALRINOR.Zeno.AppCore.Strings;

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

		internal static ISystemSettings Reloaded(string file)
		{
			var settings = new SystemSettingsManager { File = file };
			settings.Load();
			return settings;
		}

		/// <summary>The started app's system settings as the next start reads them from their file.</summary>
		static ISystemSettings Reloaded()
		{
			return Reloaded(((SystemSettingsManager)ZenoApp.GetInstance().SystemSettings).File);
		}

		// ---- averaging, accuracy limits, streaming intervals

		[Fact]
		public void PositionQualityDialogsWriteTheirSettingsOnlyOnOk() => AppProcess.Run(typeof(SettingsJobTests), nameof(SetPositionQuality));

		public static void SetPositionQuality()
		{
			LayerJobTests.OpenProject();
			var position = AppShellJobTests.SettingsScreen().Categories[1].Items.ToList();
			var survey = (SurveySettings)ZenoApp.GetInstance().SystemSettings.Get(SurveySettings.Name);
			int occupation = survey.OccupationTime;

			// averaging: a period below one is refused and the dialog stays open; cancel keeps the old one
			position[1].SelectedCommand.Execute(null);
			var averaging = LayerJobTests.Dialog<AveragingDialogViewModel>();
			string error = null;
			averaging.OnValidationError += message => error = message;
			averaging.Period = 0;
			averaging.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.NotNull(error);
			averaging.Period = occupation + 4;
			averaging.AcceptCancelMenubarViewModel.Cancel.Execute(null);
			Assert.Equal(occupation, survey.OccupationTime);
			position[1].SelectedCommand.Execute(null);
			averaging = LayerJobTests.Dialog<AveragingDialogViewModel>();
			averaging.Period = occupation + 4;
			averaging.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.Equal(occupation + 4, ((SurveySettings)Reloaded().Get(SurveySettings.Name)).OccupationTime);

			// limits: switched on, the limit typed beside its unit is written on OK; clearing all three switches them off
			((ActivatableSettingsItemViewModel)position[2]).IsActive = true;
			position[2].SelectedCommand.Execute(null);
			View shown = AttributeScreensTests.Dialog<LimitsDialogView>();
			Assert.Contains("m", AttributeScreensTests.All<TextView>(shown).Select(t => t.Text));
			var main = new Android.App.Instrumentation();
			main.RunOnMainSync(() => AttributeScreensTests.Find<EditText>(shown).Text = "0.03");
			main.RunOnMainSync(() => AttributeScreensTests.All<Button>(shown).First(b => b.Text == Strings.Ok).PerformClick());
			var saved = (PositionSettings)Reloaded().Get(PositionSettings.Name);
			Assert.Equal(0.03, saved.Limits.AccuracyLimit2D);
			Assert.True(saved.Limits.IsActive);
			position[2].SelectedCommand.Execute(null);
			var limits = LayerJobTests.Dialog<LimitsDialogViewModel>();
			limits.AccuracyLimit2D = double.NaN;
			limits.AcceptCancelMenubarViewModel.Apply.Execute(null);
			Assert.False(((PositionSettings)Reloaded().Get(PositionSettings.Name)).Limits.IsActive);

			// streaming: switched on, it asks for its interval, which is saved on OK
			((ActivatableSettingsItemViewModel)position[3]).IsActive = true;
			var streaming = LayerJobTests.Dialog<StreamingDialogViewModel>();
			streaming.TimeInterval = 5;
			streaming.AcceptCancelMenubarViewModel.Apply.Execute(null);
			saved = (PositionSettings)Reloaded().Get(PositionSettings.Name);
			Assert.True(saved.Streaming.IsActive);
			Assert.Equal(5, saved.Streaming.TimeInterval);
		}

		// ---- unit of length

		[Fact]
		public void ChosenUnitOfLengthIsSetAndShown() => AppProcess.Run(typeof(SettingsJobTests), nameof(ChooseUnitOfLength));

		public static void ChooseUnitOfLength()
		{
			LayerJobTests.OpenProject();
			var entry = (UnitSettingsItemViewModel)AppShellJobTests.SettingsScreen().Categories[3].Items.First();
			var units = (UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name);
			string before = entry.Subtitle;
			entry.SelectedCommand.Execute(null);
			var dialog = LayerJobTests.Dialog<SelectionListDialogViewModel>();
			Assert.Equal(new[] { 101, 102, 103 }, dialog.Items.Select(item => (int)item.Value));
			Assert.Equal(101, (int)dialog.SelectedItem.Value);

			// Cancel keeps the unit, a tap on another one's row takes it
			var main = new Android.App.Instrumentation();
			main.RunOnMainSync(() => AttributeScreensTests.All<Button>(AttributeScreensTests.Dialog<SelectionListDialogView>()).Single(b => b.Text == "Cancel").PerformClick());
			Assert.Equal(101, units.UnitOfLength.Code);
			Assert.Equal(before, entry.Subtitle);
			entry.SelectedCommand.Execute(null);
			dialog = LayerJobTests.Dialog<SelectionListDialogViewModel>();
			ProjectScreensTests.TapRow(AttributeScreensTests.Dialog<SelectionListDialogView>(), dialog.Items[1].Name);
			Assert.Contains(dialog.Items[1].Name, entry.Subtitle);
			Assert.Equal(102, ((UnitSettings)Reloaded().Get(UnitSettings.Name)).UnitOfLength.Code);
		}

		// ---- the licence overview the start-up gate opens, and the key dialog behind it

		[Fact]
		public void TypedLicenceKeyIsRefusedAndTheGateOverviewStaysOpen() => AppProcess.Run(typeof(SettingsJobTests), nameof(TypeALicenceKey));

		public static void TypeALicenceKey()
		{
			var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			AppProcess.WaitFor(() => top.Activity is LicenseOverviewView);
			var overview = (LicenseOverviewViewModel)((LicenseOverviewView)top.Activity).ViewModel;
			Assert.False(overview.AllowBackNavigation);
			// online, key, file, and the current licence: each row its title over its description
			var main = new Android.App.Instrumentation();
			var rows = AttributeScreensTests.Find<MvxListView>(top.Activity.Window.DecorView);
			AppProcess.WaitOnMain(() => rows.ChildCount == 4);
			Func<View, string[]> texts = view => AttributeScreensTests.All<TextView>(view).Where(t => t.Visibility == ViewStates.Visible).Select(t => t.Text).ToArray();
			Assert.Equal(new[] { Strings.LicenseGetOnlineTitle, Strings.LicenseGetOnlineDescription }, texts(rows.GetChildAt(0)));
			Assert.Equal(new[] { Strings.LicenseEnterKeyTitle, Strings.LicenseBrowseFileTitle, Strings.LicenseShowTitle }, Enumerable.Range(1, 3).Select(i => texts(rows.GetChildAt(i))[0]));
			Action<int> tap = row => main.RunOnMainSync(() => AttributeScreensTests.Find<LinearLayout>(rows.GetChildAt(row)).PerformClick());

			// online: this product has none to fetch; the progress dialog says so and its one button, now OK, closes it
			tap(0);
			View progress = AttributeScreensTests.Dialog<ProgressIndicatorDialogView>();
			Button ok = null;
			AppProcess.WaitFor(() => (ok = AttributeScreensTests.All<Button>(progress).SingleOrDefault(b => b.Visibility == ViewStates.Visible)) != null);
			Assert.Equal(Strings.Ok, ok.Text);
			Assert.Contains(Strings.MyWorldUnknownError, texts(progress));
			main.RunOnMainSync(() => ok.PerformClick());
			AppProcess.WaitFor(() => !top.Activity.FragmentManager.Fragments.OfType<ProgressIndicatorDialogView>().Any(f => f.Dialog?.IsShowing == true));

			// key: the refusal shows only once a typed key is refused; the dialog stays open with it, the gate stays closed
			tap(1);
			View key = AttributeScreensTests.Dialog<LicenseKeyEditView>();
			var closed = new List<DialogViewResult>();
			LayerJobTests.Dialog<LicenseKeyEditViewModel>().OnClosed += closed.Add;
			TextView refused = AttributeScreensTests.All<TextView>(key).Single(t => t.Text == Strings.LicenseKeyValidationMessage);
			Assert.Equal(ViewStates.Gone, refused.Visibility);
			Button[] buttons = AttributeScreensTests.All<Button>(key).ToArray();
			main.RunOnMainSync(() => AttributeScreensTests.Find<EditText>(key).Text = "ZM-1234-5678-9ABC");
			main.RunOnMainSync(() => buttons[0].PerformClick());
			Assert.Equal(ViewStates.Visible, refused.Visibility);
			Assert.Empty(closed);
			Assert.False(overview.RequestedClose);
			Assert.Same(overview, ((LicenseOverviewView)top.Activity).ViewModel);
			main.RunOnMainSync(() => buttons[1].PerformClick());
			Assert.Equal(new[] { DialogViewResult.Cancel }, closed);

			// file: the licence file picked in the list of the downloads is refused too, back on the overview
			Directory.CreateDirectory(ImportTests.Downloads);
			File.WriteAllText(Path.Combine(ImportTests.Downloads, "zeno.key"), "ZM-1234-5678-9ABC");
			tap(2);
			AppProcess.WaitFor(() => top.Activity is LicenseListView);
			ProjectScreensTests.TapRow(top.Activity.Window.DecorView, "zeno");
			AppProcess.WaitFor(() => top.Activity is LicenseOverviewView);
			Assert.False(overview.RequestedClose);
			// show: no licence to show
			tap(3);
			AppProcess.WaitFor(() => top.Activity is LicenseInformationView);
			main.WaitForIdleSync();
			Assert.Equal(0, AttributeScreensTests.Find<MvxListView>(top.Activity.Window.DecorView).ChildCount);
		}

		// ---- the progress dialog's bar and circle, switched while it shows

		[Fact]
		public void ProgressDialogSwitchedToTheCircleHidesItsBar() => AppProcess.Run(typeof(SettingsJobTests), nameof(SwitchProgressIndicator));

		public static void SwitchProgressIndicator()
		{
			var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			AppProcess.WaitFor(() => top.Activity is LicenseOverviewView);
			var overview = (LicenseOverviewViewModel)((LicenseOverviewView)top.Activity).ViewModel;
			var main = new Android.App.Instrumentation();
			// shown, then switched to the circle as the web map services screen does on connecting; bar and
			// circle as views bound to them show them, read again when the dialog says they changed
			ProgressIndicatorDialogViewModel dialog = null;
			bool bar = false, circle = false;
			main.RunOnMainSync(() =>
			{
				dialog = overview.ShowProgressDialog();
				bar = dialog.IsBarVisible;
				circle = dialog.IsCircleVisible;
				dialog.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == nameof(dialog.IsBarVisible)) bar = dialog.IsBarVisible;
					if (e.PropertyName == nameof(dialog.IsCircleVisible)) circle = dialog.IsCircleVisible;
				};
			});
			Assert.True(bar);
			main.RunOnMainSync(() => dialog.Type = ProgressIndicatorDialogViewModel.IndicatorType.Circle);
			Assert.True(circle);
			Assert.False(bar);
			main.RunOnMainSync(() => dialog.Type = ProgressIndicatorDialogViewModel.IndicatorType.Bar);
			Assert.True(bar);
			Assert.False(circle);
			// the progress hidden as the licence overview hides it once the job has ended, and shown again
			main.RunOnMainSync(() => dialog.ProgressBarVisibilty = ZenoVisibility.Gone);
			Assert.False(bar);
			main.RunOnMainSync(() => { dialog.Type = ProgressIndicatorDialogViewModel.IndicatorType.Circle; dialog.ProgressBarVisibilty = ZenoVisibility.Visible; });
			Assert.True(circle);
		}

		// ---- the warnings the start registers for the daily expiry check

		[Fact]
		public void ExpiringLicenceAndMaintenancePostTheirWarnings() => AppProcess.Run(typeof(SettingsJobTests), nameof(RaiseExpiryWarnings));

		public static void RaiseExpiryWarnings()
		{
			// the daily check finds no licence here (every licence is refused), so the test raises
			// what it raises for one of its own: the licence ends in 10 days, the maintenance in 5,
			// then the maintenance has ended
			var manager = LicenseManager.GetInstance();
			Action<string, object[]> raise = (name, args) => ((Delegate)typeof(LicenseManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager)).DynamicInvoke(args);
			raise("OnLicenseExpiring", new object[] { 10 });
			raise("OnMaintenanceExpiring", new object[] { 5 });
			raise("OnMaintenanceExpired", new object[0]);

			var notifications = NotificationManager.GetInstance();
			Func<string, INotification> posted = title => Enumerable.Range(0, notifications.Count).Select(i => notifications[i]).Single(n => n.Title == title);
			Assert.Equal(string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseExpiringDescription, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(ProductType.ZenoMobile), 10), posted(ALRINOR.Zeno.AppCore.Strings.LicenseExpiringTitle).Message);
			Assert.Equal(string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseMaintenanceExpiringDescription, 5), posted(ALRINOR.Zeno.AppCore.Strings.LicenseMaintenanceExpiringTitle).Message);
			Assert.Equal(ALRINOR.Zeno.AppCore.Strings.LicenseMaintenanceExpiredDescription, posted(ALRINOR.Zeno.AppCore.Strings.LicenseMaintenanceExpiredTitle).Message);
		}

		// ---- the notifications tab and the map's quick-info line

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
			Assert.Equal("Clear", clear.Text);
			var clicked = new List<INotification>();
			var gnss = new Notification("GNSS connected", "GG04");
			gnss.NotificationClicked += clicked.Add;
			NotificationManager.GetInstance().Add(gnss);
			AppProcess.WaitFor(() => list.Adapter.Count > 0 && list.Adapter.GetRawItem(0) == gnss);
			AppProcess.WaitOnMain(() => list.ChildCount > 0 && AttributeScreensTests.All<Android.Widget.TextView>(list.GetChildAt(0)).Select(t => t.Text).SequenceEqual(new[] { "GNSS connected", "GG04" }));
			AppProcess.WaitFor(() => quickInfo.Text == "GNSS connected");

			main.RunOnMainSync(() => list.PerformItemClick(null, 0, 0));
			Assert.Equal(new INotification[] { gnss }, clicked);
			NotificationManager.GetInstance().Update(new Notification(gnss.ID, "RTK fixed", ""));
			AppProcess.WaitFor(() => quickInfo.Text == "RTK fixed");

			// a long press removes the notification, the button clears the rest; the list is counted on the
			// main loop, once the update's removal and re-insertion have both run there
			int count = 0;
			main.RunOnMainSync(() => { count = list.Adapter.Count; list.PerformItemLongClick(null, 0, 0); });
			AppProcess.WaitFor(() => list.Adapter.Count == count - 1);
			Assert.DoesNotContain(Enumerable.Range(0, list.Adapter.Count), i => ((INotification)list.Adapter.GetRawItem(i)).ID == gnss.ID);
			NotificationManager.GetInstance().Add(new Notification("Storage low", ""));
			AppProcess.WaitFor(() => list.Adapter.Count == count);
			main.RunOnMainSync(() => clear.PerformClick());
			AppProcess.WaitFor(() => list.Adapter.Count == 0);
			Assert.Equal(0, NotificationManager.GetInstance().Count);
		}

		[Fact]
		public void TruncatedSettingsFileStillGivesTheDefaultSettingSets() => AppProcess.Run(typeof(SettingsJobTests), nameof(ReadTruncatedSettings));

		public static void ReadTruncatedSettings()
		{
			// a settings file cut short, as a write interrupted by a power loss leaves it
			var app = (SystemSettingsManager)ZenoApp.GetInstance().SystemSettings;
			app.Save();
			byte[] saved = File.ReadAllBytes(app.File);
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.dat");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, saved.Take(saved.Length / 2).ToArray());
			var settings = Reloaded(file);
			Assert.IsType<UnitSettings>(settings.Get(UnitSettings.Name));
			Assert.IsType<MapSettings>(settings.Get(MapSettings.Name));
		}

		[Fact]
		public void ByteArraySettingIsReadBackAsSaved() => AppProcess.Run(typeof(SettingsJobTests), nameof(SaveByteArraySetting));

		public static void SaveByteArraySetting()
		{
			// a setting whose value is a plain byte array, beside the unit settings whose units are persisted objects
			var app = (SystemSettingsManager)ZenoApp.GetInstance().SystemSettings;
			int feet = (int)ALRINOR.Zeno.SpatialReferences.alrinorScalarReferenceType.alrinorUnitInternationalFeet;
			((UnitSettings)app.Get(UnitSettings.Name)).UnitOfLength = new ALRINOR.Zeno.SpatialReferences.ScalarReferenceFactoryClass().GetScalarReferenceByType(feet);
			byte[] key = { 7, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };
			app.Set("Key", key);
			app.Save();
			var settings = Reloaded();
			Assert.Equal(key, (byte[])settings.Get("Key"));
			Assert.Equal(feet, ((UnitSettings)settings.Get(UnitSettings.Name)).UnitOfLength.Code);
		}
	}
}
