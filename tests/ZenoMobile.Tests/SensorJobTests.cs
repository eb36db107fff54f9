using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;

namespace ZenoMobile.Tests
{
	/// <summary>
	/// The sensor jobs' screens and controllers: RTK profiles, antenna settings and search, the
	/// receiver's licences, the location service and the cable locators.
	/// </summary>
	public class SensorJobTests
	{
		static SensorJobTests()
		{
			FrameworkTests.RegisterMvx();
		}

		static string TempFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		static bool WaitFor(Func<bool> condition)
		{
			bool met;
			for (int i = 0; !(met = condition()) && i < 400; i++)
				Thread.Sleep(50);
			return met;
		}

		/// <summary>Runs the action on the app's main loop, as a view's lifecycle and clicks run, and waits for it.</summary>
		static void OnMainThread(Action action)
		{
			var done = new ManualResetEventSlim();
			Exception error = null;
			new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
			Assert.True(done.Wait(30000));
			Assert.Null(error);
		}

		// ---- the screens as the user sees them

		static readonly Android.App.Instrumentation Main = new Android.App.Instrumentation();

		/// <summary>The row of a list on the screen on top (or in the dialog's view) that shows the item.</summary>
		internal static Android.Views.View Row(Func<object, bool> item, Android.Views.View root = null)
		{
			Main.WaitForIdleSync();
			return AttributeScreensTests.All<MvvmCross.Binding.Droid.Views.MvxListView>(root ?? Android.App.Activity.CurrentActivity.Window.DecorView)
				.SelectMany(list => Enumerable.Range(0, list.ChildCount).Where(i => item(list.Adapter.GetRawItem(i))).Select(list.GetChildAt)).Single();
		}

		/// <summary>The row of the item tapped, as the user taps it.</summary>
		internal static Android.Views.View TapRow(Func<object, bool> item, Android.Views.View root = null)
		{
			Android.Views.View row = Row(item, root);
			LayerScreensTests.Tap((Android.Widget.AdapterView)row.Parent, row);
			Main.WaitForIdleSync();
			return row;
		}

		internal static Func<object, bool> Named(string name) => item => (item as SelectableListViewItem)?.Name == name;

		/// <summary>The texts the view shows, but for its buttons'.</summary>
		internal static string[] Texts(Android.Views.View view) => AttributeScreensTests.All<Android.Widget.TextView>(view).Where(text => text.IsShown && !(text is Android.Widget.Button)).Select(text => text.Text).ToArray();

		/// <summary>The button showing the text, pressed.</summary>
		internal static void Press(Android.Views.View root, string text)
		{
			Main.WaitForIdleSync();
			Main.RunOnMainSync(() => AttributeScreensTests.All<Android.Widget.Button>(root).Single(button => button.Text == text && button.IsShown).PerformClick());
		}

		/// <summary>The text typed into the n-th field.</summary>
		internal static void Type(Android.Views.View root, string text, int field = 0) =>
			Main.RunOnMainSync(() => AttributeScreensTests.All<Android.Widget.EditText>(root).ElementAt(field).Text = text);

		/// <summary>
		/// An NTRIP caster on 127.0.0.1 that streams a few bytes for mountpoint MP2 and answers every other request with its source
		/// table. Given an event, it answers the first MP2 request but sends nothing until the client hangs up, and then sets it.
		/// </summary>
		static TcpListener SourceTableCaster(ManualResetEventSlim hungUp = null)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
						using (TcpClient client = listener.AcceptTcpClient())
						{
							var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
							string request = reader.ReadLine();
							while (!string.IsNullOrEmpty(reader.ReadLine())) { }
							if (hungUp != null && !hungUp.IsSet && request.StartsWith("GET /MP2 "))
							{
								byte[] ok = Encoding.ASCII.GetBytes("ICY 200 OK\r\n");
								client.GetStream().Write(ok, 0, ok.Length);
								try { while (client.GetStream().Read(new byte[64], 0, 64) > 0) { } }
								catch (IOException) { }
								hungUp.Set();
								continue;
							}
							byte[] answer = Encoding.ASCII.GetBytes(request.StartsWith("GET /MP2 ") ? "ICY 200 OK\r\nRTCM" : "SOURCETABLE 200 OK\r\n\r\nSTR;MP1;Here;RTCM 3.2;;2;GPS;Net;DEU;50.0;8.0;1;0;sNTRIP;none;B;N;9600;\r\nSTR;MP2;There;RTCM 3.2;;2;GPS;Net;DEU;51.0;9.0;1;0;sNTRIP;none;B;N;9600;\r\nENDSOURCETABLE\r\n");
							client.GetStream().Write(answer, 0, answer.Length);
						}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			return listener;
		}

		// ---- RTK correction profiles

		/// <summary>The GNSS settings, opened by a tap on their row of the drawer's settings screen.</summary>
		static GPSSettingsViewModel OpenGnssSettings()
		{
			var map = Android.App.Activity.RunningActivities.OfType<ALRINOR.Zeno.ZenoMobile.MapActivity>().Single();
			Main.RunOnMainSync(() => map.FindViewById<Android.Widget.ListView>(ALRINOR.Zeno.ZenoMobile.Resource.Id.drawerMenu).PerformItemClick(null, 8, 8));
			LayerJobTests.Screen<ALRINOR.Zeno.ZenoMobile.ZenoMobileSettingsViewModel>();
			TapRow(item => item is GPSSettingsItemViewModel);
			return LayerJobTests.Screen<GPSSettingsViewModel>();
		}

		/// <summary>The realtime-corrections screen, opened as a tap on Settings → GNSS → Realtime corrections does.</summary>
		/// <summary>
		/// Adds a profile from the profile list and waits for the wizard's name page. Next and Finish are then pressed on the
		/// wizard's own button, as the user does, after the pause a user takes: the wizard shows its first page once more
		/// 100 ms after it opens (WizardViewModel.RunWizardAsync).
		/// </summary>
		static WizardViewModel OpenProfileWizard(Android.App.Instrumentation main, out Android.Views.View page)
		{
			RTKProfilesViewModel profiles = OpenRtkProfiles();
			main.RunOnMainSync(() => profiles.AddProfile.Execute(null));
			var wizard = LayerJobTests.Screen<WizardViewModel>();
			AppProcess.WaitFor(() => wizard.CurrentWizardPage is NewProfileViewModel);
			page = Android.App.Activity.CurrentActivity.Window.DecorView;
			Thread.Sleep(1000);
			return wizard;
		}

		static RTKProfilesViewModel OpenRtkProfiles()
		{
			OpenGnssSettings();
			TapRow(item => item is RTKSettingsItemViewModel);
			return LayerJobTests.Screen<RTKProfilesViewModel>();
		}

		/// <summary>The list view of the screen or wizard page on top, with its rows laid out.</summary>
		static MvvmCross.Binding.Droid.Views.MvxListView ListOnTop(int id)
		{
			LayerScreensTests.NoErrors(Android.App.Activity.CurrentActivity.GetType().Name);
			return (MvvmCross.Binding.Droid.Views.MvxListView)Android.App.Activity.CurrentActivity.FindViewById(id);
		}

		[Fact]
		public void RtkProfileListMakesATappedProfileCurrentAndDeletesOnlyUnlockedOnes() => AppProcess.Run(typeof(SensorJobTests), nameof(RtkProfileList));

		public static void RtkProfileList()
		{
			LayerScreensTests.WatchLog();
			var main = new Android.App.Instrumentation();
			RealtimeProfileManager manager = GNSSMeasurementEngine.ProfileManager;
			IRealtimeProfile radio = manager.CreateProfile();
			radio.Name = "Base 12";
			radio.Device = new Radio();
			radio.Device.SourceConnection = new RadioConnection();
			((RadioConnection)radio.Device.SourceConnection).RealtimeCorrectionSettings.DataFormat = RTKDataFormat.CMR;
			((BluetoothConnection)radio.Device.DeviceConnection).Device = Android.Bluetooth.BluetoothAdapter.DefaultAdapter.GetRemoteDevice("00:11:22:33:44:55");
			radio.Save();
			manager.InsertProfile(0, radio);

			RTKProfilesViewModel profiles = OpenRtkProfiles();
			var list = ListOnTop(ALRINOR.Zeno.SurveyEngines.Resource.Id.lvProfiles);
			Assert.Equal(2, list.Adapter.Count);
			int sbas = Enumerable.Range(0, 2).Single(i => ((SelectableListViewItem)list.Adapter.GetRawItem(i)).IsLocked), base12 = 1 - sbas;
			main.RunOnMainSync(() => list.PerformItemClick(null, base12, base12));
			Assert.Same(radio, manager.CurrentProfile);
			Assert.True(((SelectableListViewItem)list.Adapter.GetRawItem(base12)).IsActive);

			// the current profile's properties button opens its properties: the radio row opens the Bluetooth device search,
			// the base station row a dialog that takes the station's ID, shown on the row
			Assert.Contains("Base 12", Texts(list.GetChildAt(base12)));
			var properties = AttributeScreensTests.Find<Android.Widget.ImageButton>(list.GetChildAt(base12));
			main.RunOnMainSync(() => Assert.True(properties.PerformClick()));
			LayerJobTests.Screen<RadioProfilePropertiesViewModel>();
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.Radio));
			var devices = LayerJobTests.Screen<ALRINOR.Zeno.GNSS.BluetoothDevicesViewModel>();
			Press(Android.App.Activity.CurrentActivity.Window.DecorView, ALRINOR.Zeno.SurveyEngines.Strings.Search);
			Assert.True(WaitFor(() => !devices.IsSearching));
			Press(Android.App.Activity.CurrentActivity.Window.DecorView, ALRINOR.Zeno.SurveyEngines.Strings.Cancel);
			LayerJobTests.Screen<RadioProfilePropertiesViewModel>();
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.BaseStation));
			var station = AttributeScreensTests.Dialog<RadioBaseStationView>();
			Press(station, ALRINOR.Zeno.SurveyEngines.Strings.UseUniqueBaseStation);
			Type(station, "12");
			Press(station, ALRINOR.Zeno.SurveyEngines.Strings.Ok);
			Assert.Equal("12", ((RadioConnection)radio.Device.SourceConnection).BaseStationID);
			Assert.Contains("12", Texts(Row(Named(ALRINOR.Zeno.SurveyEngines.Strings.BaseStation))));
			main.RunOnMainSync(() => Android.App.Activity.CurrentActivity.OnBackPressed());
			list = ListOnTop(ALRINOR.Zeno.SurveyEngines.Resource.Id.lvProfiles);

			// long-press on the locked SBAS profile starts no selection; on the radio profile it does, and the bar's delete asks first
			main.RunOnMainSync(() => list.PerformItemLongClick(null, sbas, sbas));
			Assert.False(profiles.SelectionStarted);
			main.RunOnMainSync(() => list.PerformItemLongClick(null, base12, base12));
			main.RunOnMainSync(() => Android.Views.ActionMode.Current.Menu.PerformIdentifierAction(1, 0));
			Assert.Equal(2, manager.Count);
			var confirm = LayerJobTests.Dialog<ConfirmationDialogViewModel>();
			main.RunOnMainSync(() => confirm.Apply.Execute(null));
			Assert.Equal(1, manager.Count);
			Assert.Equal(RealtimeProfileType.SBAS, manager[0].Type);
			AppProcess.WaitFor(() => list.Adapter.Count == 1);
		}

		[Fact]
		public void NewInternetProfileWizardSavesTheServerAndTakesAMountpointFromTheCaster() => AppProcess.Run(typeof(SensorJobTests), nameof(NewInternetProfile));

		public static void NewInternetProfile()
		{
			var main = new Android.App.Instrumentation();
			LayerScreensTests.WatchLog();
			var hungUp = new ManualResetEventSlim();
			TcpListener caster = SourceTableCaster(hungUp);
			try
			{
				// a server saved before, and one more
				foreach (string serverName in new[] { "Remote", "Local" })
				{
					var saved = new RealtimeDataServer { Name = serverName, Address = "127.0.0.1", PortNumber = ((IPEndPoint)caster.LocalEndpoint).Port, UseNTRIP = true };
					GNSSMeasurementEngine.RealtimeDataServerManager.AddServer(saved);
				}
				GNSSMeasurementEngine.RealtimeDataServerManager.Save();
				var wizard = OpenProfileWizard(main, out Android.Views.View page);
				// the name page refuses a missing name and one another profile has
				var name = (NewProfileViewModel)wizard.CurrentWizardPage;
				Press(page, wizard.NextViewText);
				Assert.Same(name, wizard.CurrentWizardPage);
				name.Name = GNSSMeasurementEngine.ProfileManager[0].Name.ToLowerInvariant();
				Press(page, wizard.NextViewText);
				Assert.Same(name, wizard.CurrentWizardPage);
				name.Name = "Caster";
				Press(page, wizard.NextViewText);
				Assert.IsType<SelectProfileTypeViewModel>(wizard.CurrentWizardPage);
				TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.InternetProfName));
				Press(page, wizard.NextViewText);

				// the saved servers, listed on their page: "Local" is picked
				Assert.IsType<NTRIPServersViewModel>(wizard.CurrentWizardPage);
				var servers = ListOnTop(ALRINOR.Zeno.SurveyEngines.Resource.Id.lvServers);
				Assert.Equal(new[] { "Remote", "Local" }, Enumerable.Range(0, servers.ChildCount).Select(i => Texts(servers.GetChildAt(i))[0]));
				TapRow(Named("Local"));
				Press(page, wizard.NextViewText);

				// the mountpoint page's button lists the caster's source table
				var mountpoints = Assert.IsType<SelectMountpointViewModel>(wizard.CurrentWizardPage);
				Press(page, wizard.NextViewText);
				Assert.Same(mountpoints, wizard.CurrentWizardPage);
				Press(page, ALRINOR.Zeno.SurveyEngines.Strings.SelectMountpoint);
				var table = LayerJobTests.Dialog<SelectionListDialogViewModel>();
				Assert.Equal(new[] { "MP1", "MP2" }, table.Items.Select(item => item.Name));
				main.RunOnMainSync(() => table.SelectItem.Execute(table.Items[1]));
				Assert.Contains("MP2", Texts(page));
				Press(page, wizard.NextViewText);
				Assert.IsType<InternetRTKDetailsViewModel>(wizard.CurrentWizardPage);
				// the correction settings page shows each setting's value
				foreach (string setting in new[] { ALRINOR.Zeno.SurveyEngines.Strings.RtkDataFormat, ALRINOR.Zeno.SurveyEngines.Strings.NetworkType, ALRINOR.Zeno.SurveyEngines.Strings.ReferenceAntenna })
					Assert.NotEmpty(Texts(Row(Named(setting)))[1]);
				// with the Automatic data format, the network type list offers Automatic once, each time it opens
				Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.OptionAutomatic, Texts(Row(Named(ALRINOR.Zeno.SurveyEngines.Strings.RtkDataFormat)))[1]);
				foreach (string type in new[] { ALRINOR.Zeno.SurveyEngines.Strings.OptionAutomatic, "VRS" })
				{
					TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.NetworkType));
					var types = LayerJobTests.Dialog<SelectionListDialogViewModel>();
					Assert.Single(types.Items, item => item.Name == ALRINOR.Zeno.SurveyEngines.Strings.OptionAutomatic);
					main.RunOnMainSync(() => types.SelectItem.Execute(types.Items.Single(item => item.Name == type)));
					Assert.Equal(type, Texts(Row(Named(ALRINOR.Zeno.SurveyEngines.Strings.NetworkType)))[1]);
				}
				// the new profile carries the picked server and the chosen mountpoint
				Assert.Equal("Caster", mountpoints.Profile.Name);
				var connection = (InternetConnection)mountpoints.Profile.Device.SourceConnection;
				Assert.Equal("MP2", connection.MountpointID);
				Assert.Equal("Local", GNSSMeasurementEngine.RealtimeDataServerManager.QueryServer(connection.Server.ID).Name);

				// the last step follows the connection until corrections arrive; cancelled while the caster sends none, the
				// connection ends at once, and declining to save keeps the wizard on its page
				Press(page, wizard.NextViewText);
				var tracker = LayerJobTests.Dialog<TaskTrackerViewModel>();
				AppProcess.WaitFor(() => tracker.Message == ALRINOR.Zeno.SurveyEngines.Strings.RTKCorrectionWaiting);
				main.RunOnMainSync(() => tracker.Cancel.Execute(null));
				AppProcess.WaitFor(() => hungUp.IsSet);
				var save = LayerJobTests.Dialog<ConfirmationDialogViewModel>();
				main.RunOnMainSync(() => save.Cancel.Execute(null));
				Assert.IsType<InternetRTKDetailsViewModel>(wizard.CurrentWizardPage);
				// then it saves the profile as the current one once corrections arrive
				Press(page, wizard.NextViewText);
				AppProcess.WaitFor(() => GNSSMeasurementEngine.ProfileManager.CurrentProfile == mountpoints.Profile);
				Assert.True(mountpoints.Profile.Active);

				// its properties: the data server row lists the servers; the picked one's button opens its fields, where
				// the user typed is saved with the server
				AppProcess.WaitFor(() => Android.App.Activity.CurrentActivity is ALRINOR.Zeno.GNSS.RTKProfilesView);
				var properties = AttributeScreensTests.Find<Android.Widget.ImageButton>(Row(item => item is SelectableListViewItem profile && profile.Name == "Caster"));
				main.RunOnMainSync(() => Assert.True(properties.PerformClick()));
				LayerJobTests.Screen<InternetProfilePropertiesViewModel>();
				Assert.Contains("Local", Texts(TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.RTKDataServer))));
				LayerJobTests.Screen<NTRIPPropertiesViewModel>();
				var edit = AttributeScreensTests.Find<Android.Widget.ImageButton>(Row(Named("Local")));
				main.RunOnMainSync(() => Assert.True(edit.PerformClick()));
				LayerJobTests.Screen<NTRIPServerPropertiesViewModel>();
				var fields = Android.App.Activity.CurrentActivity.Window.DecorView;
				Assert.Equal(new[] { "Local", "127.0.0.1" }, AttributeScreensTests.All<Android.Widget.EditText>(fields).Take(2).Select(field => field.Text));
				Assert.Contains("MP2", Texts(fields));
				Type(fields, "surveyor", 3);
				Press(fields, ALRINOR.Zeno.SurveyEngines.Strings.Ok);
				Assert.Equal("surveyor", GNSSMeasurementEngine.RealtimeDataServerManager.QueryServer(connection.Server.ID).UserID);
			}
			finally
			{
				caster.Stop();
			}
		}

		// ---- receiver options (NovAtel authorisation codes)

		[Fact]
		public void ReceiverUpgradeScreenTakesAuthCodesAndAddsNoneWithoutANovatelReceiver()
		{
			// the bundle AntennaSettingsViewModel opens the upgrade screen with for a receiver other than Viva
			var overview = new LicenseOverviewViewModel(NotificationManager.GetInstance());
			overview.Init(new MvxBundle(new Dictionary<string, string>
			{
				{ "IFileSelectionController", typeof(NovatelLicenseController).FullName },
				{ "ILicenseFileController", typeof(NovatelLicenseController).FullName },
				{ "ProductType", ProductType.ZenoMobile.ToString() },
				{ "GetLicenseOnlineEnabled", false.ToString() },
			}));
			Assert.Equal(new[] { ALRINOR.Zeno.SurveyEngines.Strings.AuthCodeEnterKeyTitle, ALRINOR.Zeno.SurveyEngines.Strings.AuthCodeBrowseFileTitle }, overview.Entries.Select(entry => entry.Title));

			var controller = new NovatelLicenseController();
			Assert.True(controller.Validate("ABC123,DEF456,GHI789,JKL012,MNO345,G2LR"));
			Assert.False(controller.Validate("ABC123,DEF456,GHI789,JKL012,MNO345"));
			Assert.False(controller.Validate("ABC123,DEF45,GHI789,JKL012,MNO345,G2LR"));

			// a .key file with two codes: nothing is written while no NovAtel receiver is connected
			string key = Path.Combine(TempFolder(), "receiver.key");
			File.WriteAllText(key, "AuthCode 1: ABC123,DEF456,GHI789,JKL012,MNO345,G2LR\nAuthCode 2: \"ZZZ999,YYY888,XXX777,WWW666,VVV555,RTK\"\n");
			var finished = new ManualResetEventSlim();
			IEnumerable<ILicenseAddInfo> added = null;
			controller.OnLicensesAddFinished += infos => added = infos;
			controller.OnFilesSelectionFinished += () => finished.Set();
			var receiver = GNSSMeasurementEngine.Device;
			GNSSMeasurementEngine.Device = null;
			try
			{
				controller.OnFilesSelected(new[] { key });
				Assert.True(finished.Wait(30000));
			}
			finally
			{
				GNSSMeasurementEngine.Device = receiver;
			}
			Assert.Empty(added);
		}

		// ---- antenna height and elevation cut-off

		[Fact]
		public void GnssSettingsStoreTheAntennaHeightAndTheCutOffAngle() => AppProcess.Run(typeof(SensorJobTests), nameof(SetHeightAndCutOff));

		public static void SetHeightAndCutOff()
		{
			var app = LayerJobTests.OpenProject();
			OpenGnssSettings();
			string height = ALRINOR.Zeno.SurveyEngines.Strings.AntennaHt, cutOff = ALRINOR.Zeno.SurveyEngines.Strings.CutOffAngle;

			// the height typed into the height row's dialog is kept and shown on the row
			TapRow(Named(height));
			var dialog = AttributeScreensTests.Dialog<AntennaHeightView>();
			Type(dialog, 1.75.ToString(System.Globalization.CultureInfo.CurrentCulture));
			Press(dialog, ALRINOR.Zeno.SurveyEngines.Strings.Ok);
			Assert.Equal(1.75, ((SurveySettings)SettingsJobTests.Reloaded(((SystemSettingsManager)app.SystemSettings).File).Get(SurveySettings.Name)).AntennaHeight, 9);
			Assert.Contains(1.75.ToString("F3", System.Globalization.CultureInfo.CurrentUICulture) + "m", Texts(Row(Named(height))));

			// the cut-off slider shows its angle; Cancel keeps the one before, OK takes it
			TapRow(Named(cutOff));
			dialog = AttributeScreensTests.Dialog<CutOffAngleView>();
			Main.RunOnMainSync(() => AttributeScreensTests.Find<Android.Widget.SeekBar>(dialog).Progress = 6);
			Assert.Contains("12°", Texts(dialog));
			Press(dialog, ALRINOR.Zeno.SurveyEngines.Strings.Cancel);
			object angle;
			GNSSMeasurementEngine.Settings.Get(15000, out angle);
			Assert.NotEqual(12.0, angle);
			TapRow(Named(cutOff));
			dialog = AttributeScreensTests.Dialog<CutOffAngleView>();
			Main.RunOnMainSync(() => AttributeScreensTests.Find<Android.Widget.SeekBar>(dialog).Progress = 6);
			Press(dialog, ALRINOR.Zeno.SurveyEngines.Strings.Ok);
			Assert.Contains("12°", Texts(Row(Named(cutOff))));
			// read back from the engine's settings file
			GNSSMeasurementEngine.SettingsPath = GNSSMeasurementEngine.SettingsPath;
			GNSSMeasurementEngine.Settings.Get(15000, out angle);
			Assert.Equal(12.0, angle);
		}

		// ---- find a GNSS antenna

		// discovery results arrive through the main loop, as on the device: the search runs in the app
		[Fact]
		public void AntennaSearchWithNothingPairedListsTheHandheldsReceiverWhichConnectsOncePicked() => AppProcess.Run(typeof(SensorJobTests), nameof(SearchAntennas));

		public static void SearchAntennas()
		{
			LayerScreensTests.WatchLog();
			// the GNSS settings' antenna row opens the search
			OpenGnssSettings();
			TapRow(item => item is AntennaSettingsItemViewModel);
			var search = LayerJobTests.Screen<AntennaSearchViewModel>();
			Assert.True(WaitFor(() => !search.IsSearching));
			// the GNSS drivers' built-in receiver, not connected (its licence refuses); nothing paired or discovered
			Func<object, bool> sensor = item => item is ConnectableDeviceViewModelBase;
			Assert.Equal(new[] { "Zeno 20", ALRINOR.Zeno.SurveyEngines.Strings.NotConnected }, Texts(Row(sensor)));

			var searchButton = AttributeScreensTests.All<Android.Widget.Button>(Android.App.Activity.CurrentActivity.Window.DecorView).Single();
			OnMainThread(() => { Assert.True(searchButton.PerformClick()); Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.Stop, searchButton.Text); });
			Assert.True(WaitFor(() => !search.IsSearching));
			Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.Search, searchButton.Text);
			Assert.Equal("Zeno 20", Texts(Row(sensor))[0]);

			// picked, it is the engine's new receiver, which the location service connects, and the search closes
			ALRINOR.Zeno.GNSS.Devices.IGNSSDevice before = GNSSMeasurementEngine.Device;
			Func<object> shown = () => ((MvvmCross.Core.Views.IMvxView)Android.App.Activity.CurrentActivity)?.ViewModel;
			TapRow(sensor);
			Assert.NotSame(before, GNSSMeasurementEngine.Device);
			Assert.True(WaitFor(() => shown() is GPSSettingsViewModel));
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			// the closed search hears no later search
			var closed = search;
			int heard = 0;
			closed.PropertyChanged += (sender, e) => heard++;

			// searched again, it is connected; its settings button opens the antenna settings, whose info row shows the receiver's
			// serial number and whose upgrade row opens the receiver's licence overview
			TapRow(item => item is AntennaSettingsItemViewModel);
			search = LayerJobTests.Screen<AntennaSearchViewModel>();
			Assert.True(WaitFor(() => !search.IsSearching));
			Assert.Equal(ALRINOR.Zeno.SurveyEngines.Strings.Connected, Texts(Row(sensor))[1]);
			Assert.Equal(0, heard);
			var settingsButton = AttributeScreensTests.Find<Android.Widget.ImageButton>(Row(sensor));
			OnMainThread(() => Assert.True(settingsButton.PerformClick()));
			Assert.True(WaitFor(() => shown() is AntennaSettingsViewModel));
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.Info));
			var info = AttributeScreensTests.Dialog<AntennaInfoView>();
			Assert.Contains("ZENO20-0001", Texts(info));
			Press(info, ALRINOR.Zeno.SurveyEngines.Strings.Ok);
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.UpgradeAntennaTitle));
			Assert.True(WaitFor(() => shown() is LicenseOverviewViewModel));
			LayerScreensTests.NoErrors(nameof(AntennaSettingsView));
		}

		// ---- the location service other apps bind to

		sealed class Connection : Java.Lang.Object, Android.Content.IServiceConnection
		{
			public readonly ManualResetEventSlim Connected = new ManualResetEventSlim();
			public Android.OS.IBinder Binder;
			public void OnServiceConnected(Android.Content.ComponentName name, Android.OS.IBinder service) { Binder = service; Connected.Set(); }
			public void OnServiceDisconnected(Android.Content.ComponentName name) { }
		}

		[Fact]
		public void LocationServiceWithoutLicenceStaysInTheBackgroundAndHandsOnTheReceiversFix() => AppProcess.Run(typeof(SensorJobTests), nameof(StartTheLocationService));

		public static void StartTheLocationService()
		{
			// the start already started the service: stop it, then start it again while the error stream,
			// where the platform stand-in reports a service going to the foreground, is read
			var context = Android.App.Application.Context;
			Assert.True(context.StopService(new Android.Content.Intent(context, typeof(AlrinorLocationService))));
			var log = new StringWriter();
			Console.SetError(TextWriter.Synchronized(log));
			var connection = new Connection();
			context.StartService(new Android.Content.Intent(context, typeof(AlrinorLocationService)));
			Assert.True(context.BindService(new Android.Content.Intent(context, typeof(AlrinorLocationService)), connection, Android.Content.Bind.AutoCreate));
			Assert.True(connection.Connected.Wait(30000));
			var service = (AlrinorLocationService.AlrinorLocationServiceStub)connection.Binder;

			// the service owns the GNSS engine; with no receiver connected the position is empty
			Assert.True(WaitFor(() => log.ToString().Contains("AntennaConnectionThread started")));
			Assert.True(GNSSMeasurementEngine.IsEngineReady());
			Com.Alrinor.Zeno.IAlrinorPosition position = null;
			Assert.True(WaitFor(() => { try { position = service.GetCurrentPosition(); return true; } catch (NullReferenceException) { return false; } }));
			Assert.Equal(0, position.GetPositionType());
			Assert.True(double.IsNaN(position.GetX()));

			// the service connects the receiver and hands its fix, in degrees, to the apps bound to it
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			position = service.GetCurrentPosition();
			Assert.Equal(6, position.GetPositionType());
			Assert.Equal(8.5, position.GetX(), 6);
			Assert.Equal(47.25, position.GetY(), 6);
			Assert.DoesNotContain("in foreground", log.ToString());

			// past the licence check that keeps it from the foreground, its notification shows the fix's solution type,
			// accuracy and satellites and the RTK buttons
			object running = typeof(AlrinorLocationService.AlrinorLocationServiceStub).GetField("m_service", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
			Android.Views.View notification = null;
			OnMainThread(() =>
			{
				foreach (string step in new[] { "SetupNotificationView", "InitializeNotificationControls" })
					typeof(AlrinorLocationService).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(running, null);
				var shown = (Android.App.Notification)typeof(AlrinorLocationService).GetField("m_ServiceNotification", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(running);
				notification = shown.ContentView.Apply(context, null);
			});
			foreach (int image in new[] { ALRINOR.Zeno.SurveyEngines.Resource.Id.ivSolutionType, ALRINOR.Zeno.SurveyEngines.Resource.Id.ivAccuracy, ALRINOR.Zeno.SurveyEngines.Resource.Id.ivSatellites, ALRINOR.Zeno.SurveyEngines.Resource.Id.btnRTK, ALRINOR.Zeno.SurveyEngines.Resource.Id.btnRTK2 })
				Assert.NotNull(notification.FindViewById<Android.Widget.ImageView>(image).Bitmap);
		}

		// ---- the external fix as the device's location

		[Fact]
		public void ExternalFixReachesTheGpsAndNetworkTestProvidersInDegrees()
		{
			var context = Android.App.Application.Context;
			var provider = new MockLocationProvider(context);
			var fix = new GNSSPosition();
			fix.SetCoordinates(GNSSSolutionType.RealTimePhaseFixed, 8.5 * Math.PI / 180, 47.25 * Math.PI / 180, 410, 0);
			fix.SetStandardDeviations(0.03, 0.04, 0.05);
			provider.PushLocation(fix);

			var locations = (Android.Locations.LocationManager)context.GetSystemService(Android.Content.Context.LocationService);
			Android.Locations.Location gps = locations.GetLastKnownLocation(Android.Locations.LocationManager.GpsProvider);
			Assert.Equal(47.25, gps.Latitude, 9);
			Assert.Equal(8.5, gps.Longitude, 9);
			Assert.Equal(410, gps.Altitude, 9);
			Assert.Equal(0.05f, gps.Accuracy, 5);
			Assert.Equal(4, gps.Extras.GetInt("postype"));
			Assert.Same(gps, locations.GetLastKnownLocation(Android.Locations.LocationManager.NetworkProvider));
			provider.Shutdown();
		}

		// ---- cable locators (in the app: discovery results arrive through the main loop, and
		// the locator settings file lands in the app's own data folder)

		[Fact]
		public void LocatorReadingRenamedAndTakenOffTheAttributesIsSavedWithTheLocator() => AppProcess.Run(typeof(SensorJobTests), nameof(ChooseLocatorReadings));

		public static void ChooseLocatorReadings()
		{
			LayerScreensTests.WatchLog();
			IMeasurementSystem locators = MeasurementSystemCableDetectors.Instance;
			locators.Device = ALRINOR.Zeno.Measuring.CableDetectors.RadiodetectionCableLocatorDeviceDriver.Instance.CreateDevice();
			// the locator settings' device row button opens the device's readings
			Main.RunOnMainSync(() => new CableDetectorsSettingsItemViewModel().SelectedCommand.Execute(null));
			var settings = LayerJobTests.Screen<CableDetectorsSettingsViewModel>();
			var readings = AttributeScreensTests.Find<Android.Widget.ImageButton>(Row(item => item == settings.Items[0]));
			Main.RunOnMainSync(() => Assert.True(readings.PerformClick()));
			var capabilities = LayerJobTests.Screen<MeasurementDeviceCapabilitiesViewModel>();
			// the frame formats are listed closed; a tap opens one and shows its readings
			Assert.Equal(3, capabilities.Items.Count);
			var ascii1 = (MeasurementDeviceCapabilityItem)capabilities.Items[0];
			TapRow(item => item == ascii1);
			// a reading with a measurement type is an attribute unless chosen otherwise
			Assert.True(AttributeScreensTests.Find<Android.Widget.RadioButton>(Row(Named("Depth"))).Checked);

			// its detail renames it and takes it off the attributes
			var detail = AttributeScreensTests.Find<Android.Widget.ImageButton>(Row(Named("Depth")));
			Main.RunOnMainSync(() => Assert.True(detail.PerformClick()));
			LayerJobTests.Screen<MeasurementValueDefinitionViewModel>();
			var screen = Android.App.Activity.CurrentActivity.Window.DecorView;
			Type(screen, "Cover");
			Press(screen, ALRINOR.Zeno.SurveyEngines.Strings.SaveAsAttribute);
			Press(screen, ALRINOR.Zeno.AppCore.Strings.Ok);
			LayerJobTests.Screen<MeasurementDeviceCapabilitiesViewModel>();
			Assert.Equal(new[] { "Depth", "Cover" }, Texts(Row(Named("Depth"))));

			// back on the settings, the automatic measuring row's dialog takes the locator's position offsets
			Main.RunOnMainSync(() => Android.App.Activity.CurrentActivity.OnBackPressed());
			LayerJobTests.Screen<CableDetectorsSettingsViewModel>();
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.MeasurePointAutoTitle));
			var offsets = AttributeScreensTests.Dialog<MeasurementDevicePositionOffsetsDialogView>();
			Type(offsets, 0.5.ToString(System.Globalization.CultureInfo.CurrentCulture), 0);
			Type(offsets, (-0.25).ToString(System.Globalization.CultureInfo.CurrentCulture), 1);
			Press(offsets, ALRINOR.Zeno.AppCore.Strings.Ok);
			LayerScreensTests.NoErrors(nameof(MeasurementDeviceCapabilitiesView));

			// the locator's settings are saved and load back with the name, the choice and the offsets
			locators.Device = null;
			locators.Load();
			IReadingDefinition loaded = locators.Device.Model.Capabilities.SupportedCategories.Single(category => category.Name == ascii1.Name).SupportedValues.Single(reading => reading.Name == "Depth");
			Assert.Equal("Cover", loaded.AliasName);
			Assert.False(loaded.UsedAsAttribute);
			Assert.Equal(0.5, ((IMeasurementDeviceOffsets)locators.Device.Model).OffsetAlong, 9);
			Assert.Equal(-0.25, ((IMeasurementDeviceOffsets)locators.Device.Model).OffsetRight, 9);
		}

		// ---- the reference station tool

		[Fact]
		public void ReferenceStationToolForwardsTheLocalCastersCorrectionsToTheReceiver() => AppProcess.Run(typeof(SensorJobTests), nameof(PressTheReferenceStationTool));

		public static void PressTheReferenceStationTool()
		{
			var app = ZenoApp.GetInstance();
			ITool tool = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.ConnectRefStation.GUID)).Single(t => t != null);
			// without a connected receiver the tool stays off and a press connects nothing
			Assert.Equal(ToolState.Disabled, tool.State);
			tool.Execute();
			Thread.Sleep(200);
			Assert.Equal(ToolState.Disabled, tool.State);
			Assert.False(GNSSMeasurementEngine.IsRTKSourceConnected());

			// the current profile takes mountpoint MP1 of a caster on 127.0.0.1 that streams RTCM 3 frames to each session
			// until it ends, counting the sessions opened and those running
			byte[] rtcm = GnssJobTests.Rtcm3(0x3E, 0xD0, 0x01, 0x02);
			var caster = new TcpListener(IPAddress.Loopback, 0);
			caster.Start();
			int opened = 0, running = 0;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = caster.AcceptTcpClient();
						Interlocked.Increment(ref opened);
						Interlocked.Increment(ref running);
						new Thread(() =>
						{
							try
							{
								var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
								Assert.StartsWith("GET /MP1 ", reader.ReadLine());
								while (!string.IsNullOrEmpty(reader.ReadLine())) { }
								byte[] ok = Encoding.ASCII.GetBytes("ICY 200 OK\r\n");
								client.GetStream().Write(ok, 0, ok.Length);
								while (true)
								{
									client.GetStream().Write(rtcm, 0, rtcm.Length);
									Thread.Sleep(200);
								}
							}
							catch (IOException) { }
							finally { client.Dispose(); Interlocked.Decrement(ref running); }
						}) { IsBackground = true }.Start();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			RealtimeProfileManager manager = GNSSMeasurementEngine.ProfileManager;
			IRealtimeProfile profile = manager.CreateProfile();
			profile.Name = "Caster";
			profile.Device = new MobilePhone();
			profile.Device.SourceConnection = new InternetConnectionActive { Server = new RealtimeDataServer { Name = "Local", Address = "127.0.0.1", PortNumber = ((IPEndPoint)caster.LocalEndpoint).Port, UserID = "u", Password = "p", MountpointID = "MP1" } };
			manager.InsertProfile(0, profile);
			manager.CurrentProfile = profile;
			// the profile wizard's connection test leaves the profile's device connected
			profile.Device.Connect();
			AppProcess.WaitFor(() => profile.Device.IsConnected() && running == 1);

			// once the receiver connects the tool is on; a press connects the profile in one session and its corrections reach the receiver's port
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			AppProcess.WaitFor(() => tool.State == ToolState.Enabled);
			tool.Execute();
			AppProcess.WaitFor(() => receiver.HasReceived(rtcm));
			Assert.Equal(ToolState.Pressed, tool.State);
			Assert.True(GNSSMeasurementEngine.IsRTKSourceConnected());
			AppProcess.WaitFor(() => opened == 2 && running == 1);
			// a second press ends it
			tool.Execute();
			AppProcess.WaitFor(() => running == 0);
			Assert.False(GNSSMeasurementEngine.IsRTKSourceConnected());

			// the profile is kept as the current one with its server and mountpoint
			var reloaded = new RealtimeProfileManager(manager.Path);
			reloaded.Load();
			Assert.IsType<MobilePhone>(reloaded.CurrentProfile.Device);
			var connection = (InternetConnection)reloaded.CurrentProfile.Device.SourceConnection;
			Assert.Equal(((IPEndPoint)caster.LocalEndpoint).Port, connection.Server.PortNumber);
			Assert.Equal("MP1", connection.Server.MountpointID);
			caster.Stop();
		}

		// ---- the location service stops its receiver connection thread

		[Fact]
		public void StoppedLocationServiceEndsItsAntennaConnectionThread() => AppProcess.Run(typeof(SensorJobTests), nameof(StopTheLocationService));

		public static void StopTheLocationService()
		{
			// the start started the service and its thread; stopping the service ends the thread
			var log = new StringWriter();
			Console.SetError(TextWriter.Synchronized(log));
			var context = Android.App.Application.Context;
			Assert.True(context.StopService(new Android.Content.Intent(context, typeof(AlrinorLocationService))));
			Assert.True(WaitFor(() => log.ToString().Contains("AntennaConnectionThread finished.")));
		}

		// ---- a correction server without NTRIP, logged into with $GPUID

		[Fact]
		public void CorrectionSessionWithoutNtripEndsOnDisconnect() => AppProcess.Run(typeof(SensorJobTests), nameof(DisconnectTheGpuidSession));

		public static void DisconnectTheGpuidSession()
		{
			// the server takes the login line, then streams RTCM 3 frames until the session ends
			byte[] rtcm = GnssJobTests.Rtcm3(0x3E, 0xD0, 0x01, 0x02);
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			string login = null;
			bool ended = false;
			new Thread(() =>
			{
				try
				{
					using (TcpClient client = server.AcceptTcpClient())
					{
						login = new StreamReader(client.GetStream(), Encoding.ASCII).ReadLine();
						while (true)
						{
							client.GetStream().Write(rtcm, 0, rtcm.Length);
							Thread.Sleep(200);
						}
					}
				}
				catch (Exception) { }
				ended = true;
			}) { IsBackground = true }.Start();
			var phone = new MobilePhone();
			phone.SourceConnection = new InternetConnectionActive { Server = new RealtimeDataServer { Name = "Local", Address = "127.0.0.1", PortNumber = ((IPEndPoint)server.LocalEndpoint).Port, UserID = "u", Password = "p", UseNTRIP = false } };
			phone.Connect();
			AppProcess.WaitFor(() => login == "$GPUID,u,p" && phone.IsConnected());
			phone.Disconnect();
			AppProcess.WaitFor(() => ended);
			Assert.False(phone.IsConnected());
			server.Stop();
		}

		[Fact]
		public void DeletingTheActiveServerInTheProfileWizardLeavesNoServerPicked() => AppProcess.Run(typeof(SensorJobTests), nameof(DeleteTheActiveServer));

		public static void DeleteTheActiveServer()
		{
			var main = new Android.App.Instrumentation();
			foreach (string serverName in new[] { "Remote", "Local" })
				GNSSMeasurementEngine.RealtimeDataServerManager.AddServer(new RealtimeDataServer { Name = serverName, Address = "127.0.0.1", PortNumber = 2101, UseNTRIP = true });
			GNSSMeasurementEngine.RealtimeDataServerManager.Save();
			var wizard = OpenProfileWizard(main, out Android.Views.View page);
			((NewProfileViewModel)wizard.CurrentWizardPage).Name = "Caster";
			Press(page, wizard.NextViewText);
			TapRow(Named(ALRINOR.Zeno.SurveyEngines.Strings.InternetProfName));
			Press(page, wizard.NextViewText);

			// the first server, active as the page opens, is long-pressed and deleted
			var servers = Assert.IsType<NTRIPServersViewModel>(wizard.CurrentWizardPage);
			Assert.Equal("Remote", servers.SelectedDataServer.Name);
			var list = ListOnTop(ALRINOR.Zeno.SurveyEngines.Resource.Id.lvServers);
			main.RunOnMainSync(() => list.PerformItemLongClick(null, 0, 0));
			main.RunOnMainSync(() => Android.Views.ActionMode.Current.Menu.PerformIdentifierAction(1, 0));
			var confirm = LayerJobTests.Dialog<ConfirmationDialogViewModel>();
			main.RunOnMainSync(() => confirm.Apply.Execute(null));
			var left = GNSSMeasurementEngine.RealtimeDataServerManager;
			Assert.Equal(new[] { "Local" }, Enumerable.Range(0, left.Count).Select(i => left[i].Name));

			// no server is picked now: Next stays on the page until one is
			Press(page, wizard.NextViewText);
			Assert.Same(servers, wizard.CurrentWizardPage);
			TapRow(Named("Local"));
			Press(page, wizard.NextViewText);
			var mountpoints = Assert.IsType<SelectMountpointViewModel>(wizard.CurrentWizardPage);
			Assert.Equal("Local", ((InternetConnection)mountpoints.Profile.Device.SourceConnection).Server.Name);
		}
	}
}
