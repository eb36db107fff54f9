/*
 * Tests of the app shell. Most facts hand a static body to AppProcess.Run, so it runs inside a
 * started app in a process of its own. The body drives screens, keys and touches through
 * Instrumentation on the main loop and uses WaitFor for what the app does on its own threads.
 * Start runs the host on a given data folder until its installs are recorded, and one test calls
 * it twice on the same folder. The update tests point the update manager at a loopback
 * HttpListener through LocalUpdates and check both what was asked and what came back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Droid.FullFragging.Views;
using Xunit;
using static ZenoMobile.Tests.AppProcess;
using Resource = ALRINOR.Zeno.ZenoMobile.Resource;
using Strings = ALRINOR.Zeno.ZenoMobile.Strings;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;

namespace ZenoMobile.Tests
{
	public class AppShellJobTests
	{
		/// <summary>
		/// Cast on each read, so a body always gets the application singleton of the process it
		/// runs in.
		/// </summary>
		static IZenoMobileApplication App => (IZenoMobileApplication)ZenoApp.GetInstance();

		/// <summary>
		/// SingleOrDefault gives null once no MapActivity runs, and RecreateMapScreen relies on
		/// that to know the old screen is gone; it throws if two run at once.
		/// </summary>
		static MapActivity MapScreen => Activity.RunningActivities.OfType<MapActivity>().SingleOrDefault();

		/// <summary>
		/// Longitude comes first, then latitude, so Geographic(8.5, 47.0) is the point whose
		/// Position.X later assertions compare with 8.5.
		/// </summary>
		static IPoint Geographic(double lon, double lat)
		{
			var pt = new PointClass();
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, lon, lat);
			return pt;
		}

		[Fact]
		public void RecreatedMapScreenReopensTheActiveProjectWhereItWas() => AppProcess.Run(typeof(AppShellJobTests), nameof(RecreateMapScreen));

		/// <summary>
		/// Gives the old map screen a position, scale, rotation and tab, finishes it, starts a new
		/// MapActivity, and checks that each of these and the project's layers come back.
		/// </summary>
		public static void RecreateMapScreen()
		{
			// past the licence gate: open the default project as the project list does
			App.Project = ((IProjectManagement)App).Projects.First();
			// the map screen on top, as the user sees it before the activity is recreated
			var instrumentation = new Instrumentation();
			// The map screen is captured first; finishing the current activity, the licence
			// overview the start settled on, should bring this same instance back on top.
			MapActivity old = MapScreen;
			instrumentation.RunOnMainSync(() => Activity.CurrentActivity.Finish());
			WaitFor(() => Activity.CurrentActivity == old);
			// Position, rotation and tab are set in one main-loop run just before Finish, so they
			// are what the screen holds as it goes.
			instrumentation.RunOnMainSync(() =>
			{
				((IMapView)App.Map).SetPositionEx(Geographic(8.5, 47.0), 5000, 0);
				((IMapView)App.Map).SetRotation(30, 0);
				old.FindViewById<TabHostControl>(Resource.Id.ContextSpecificView).CurrentTab = 1;
				old.Finish();
			});
			// Waiting until no MapActivity runs makes sure the screen found afterwards is a new
			// instance, not the finishing one.
			WaitFor(() => MapScreen == null);
			// NewTask is needed because the activity is started from the application context, not
			// from an activity.
			instrumentation.RunOnMainSync(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(MapActivity)).AddFlags(ActivityFlags.NewTask)));
			WaitFor(() => MapScreen != null && App.Map != null);
			// Lets the main loop finish the new screen's start and layout before any state is
			// read.
			instrumentation.WaitForIdleSync();
			Assert.True(App.Project.IsOpen());
			var map = (IMapView)App.Map;
			// The third argument compares doubles to six decimal places, so 5000 must come back
			// exactly to that precision.
			Assert.Equal(5000, map.Scale, 6);
			Assert.Equal(30, map.Rotation, 6);
			Assert.Equal(8.5, map.Position.X, 6);
			Assert.Equal(App.Project.Layers.Count(), App.Map.NumLayers);
			Assert.Equal(1, MapScreen.FindViewById<TabHostControl>(Resource.Id.ContextSpecificView).CurrentTab);
		}

		/// <summary>
		/// The product version the start writes next to each install key in the preferences.
		/// </summary>
		static string Version => ALRINOR.Zeno.Product.Info(ProductType.ZenoMobile).Version;

		/// <summary>The app's preferences file as the start left it (empty while it is being written).</summary>
		static string Preferences(string data)
		{
			// An unreadable file yields "", which never holds an install line, so the waiting
			// condition simply tries again.
			try { return File.ReadAllText(Path.Combine(data, "shared_prefs", "com.alrinor.zenomobile_preferences.prefs")); }
			catch (IOException) { return ""; }
		}

		// the start as the host runs it, on the given data folder, until it settles
		/// <summary>Runs the host's start on the data folder and returns what it printed.</summary>
		internal static string Start(string data)
		{
			// Standard input is redirected so the host can be told to stop by closing it once the
			// installs are seen.
			var start = new ProcessStartInfo("dotnet", "host.dll") { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.Environment["ZENO_DATA_ROOT"] = data;
			string zeno = Path.Combine(data, "Alrinor Geosystems", "Zeno");
			using (Process host = Process.Start(start))
			{
				// the catalogues and the geoid install on threads of their own; the start ends once they are there
				// and the help and catalogues are recorded as installed for this version
				WaitFor(() => File.Exists(Path.Combine(zeno, "Coordinate Systems", "CrdSys.xml")) && File.Exists(Path.Combine(zeno, "Datum Transformations", "DatumTransformations.xml"))
					&& File.Exists(Path.Combine(data, "files", "WGS84_WorldWide_10m_EGM2008.gem")) && new[] { "app.HelpFileVersion", "app.CrdSysFileVersion" }.All(key => Preferences(data).Split('\n').Contains($"{key}\ts\t{Version}")));
				host.StandardInput.Close();
				// The output is read to its end before WaitForExit, so a full pipe cannot hold the
				// host up while the test waits on it.
				string output = host.StandardOutput.ReadToEnd();
				Assert.True(host.WaitForExit(60000));
				return output;
			}
		}

		[Fact]
		public void SecondStartKeepsTheInstalledContentAndTheUsersCoordinateSystems()
		{
			// The first start fills a new data folder; its installed help, cache folder,
			// catalogues and geoid are checked before a second start on the same folder.
			string data = Directory.CreateTempSubdirectory().FullName, zeno = Path.Combine(data, "Alrinor Geosystems", "Zeno");
			string help = Path.Combine(zeno, "Help"), crdSys = Path.Combine(zeno, "Coordinate Systems", "CrdSys.xml");
			Start(data);
			Assert.True(File.Exists(Path.Combine(help, "Index.html")));
			Assert.True(Directory.Exists(Path.Combine(zeno, "Map", "Cache")));
			Assert.True(File.Exists(crdSys));
			Assert.True(File.Exists(Path.Combine(zeno, "Datum Transformations", "DatumTransformations.xml")));
			Assert.True(File.Exists(Path.Combine(data, "files", "WGS84_WorldWide_10m_EGM2008.gem")));

			// the user's own systems stay through an update, which installs the catalogues again, and a
			// page of their own through the next start
			File.AppendAllText(crdSys, "<!-- mine -->");
			File.WriteAllText(Path.Combine(help, "Notes.html"), "mine");
			string prefs = Path.Combine(data, "shared_prefs", "com.alrinor.zenomobile_preferences.prefs");
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace($"app.CrdSysFileVersion\ts\t{Version}", "app.CrdSysFileVersion\ts\t0.9.0.0"));
			Start(data);
			// The user's appended comment must still end the catalogue file after that reinstall,
			// and their own help page must remain.
			Assert.EndsWith("<!-- mine -->", File.ReadAllText(crdSys));
			Assert.True(File.Exists(Path.Combine(help, "Notes.html")));
			// Deleted only when every assertion passed, so a failed run leaves the folder to look
			// at.
			Directory.Delete(data, true);
		}

		[Fact]
		public void CardProjectsComeAndGoWithTheCard() => AppProcess.Run(typeof(AppShellJobTests), nameof(WatchTheCard));

		public static void WatchTheCard()
		{
			var projects = (IProjectManagement)App;
			// The card is a folder under the data root; moving it to a sibling with ".out"
			// appended and back makes it disappear and reappear.
			string card = Path.Combine(DataRoot.Path, "extSdCard"), away = card + ".out";
			Directory.CreateDirectory(card);
			// The project is made on ExternSD with the first project's spatial reference, and
			// opened so unmounting must also close it.
			IProject onCard = projects.CreateProject("Card", StorageType.ExternSD, projects.Projects.First().SpatialReference, null);
			App.Project = onCard;

			Directory.Move(card, away);
			// The unmount broadcast comes after the move, so the app finds the folder already gone
			// when it reacts.
			Application.Context.SendBroadcast(new Intent(Intent.ActionMediaUnmounted));
			// the card's project leaves the list and, being the open one, is closed
			WaitFor(() => projects.SearchProject("Card", StorageType.ExternSD) == null && !onCard.IsOpen() && App.Project == null);
			// The same notification id first carries the unmounted title and, after remounting,
			// the mounted one.
			Assert.Equal(Strings.ExternalStorageUnmounted, NotificationManager.GetInstance().Find(10008).Title);
			// With no project left open, the app falls back to the project list screen.
			WaitFor(() => (Activity.CurrentActivity as MvxActivity)?.DataContext is ProjectManagementViewModel);

			Directory.Move(away, card);
			Application.Context.SendBroadcast(new Intent(Intent.ActionMediaMounted));
			WaitFor(() => projects.SearchProject("Card", StorageType.ExternSD) != null);
			Assert.Equal(Strings.ExternalStorageMounted, NotificationManager.GetInstance().Find(10008).Title);
		}

		// points the update check and the download at a server on this machine
		class LocalUpdates : MyWorldUpdateManager
		{
			public static string Url { set { UPDATE_URL = value + "updtst"; DOC_URL = value + "docurl"; } }
		}

		/// <summary>An update server on 127.0.0.1: the check gets Reply, document 8 the release notes, another document the package's bytes.</summary>
		sealed class UpdateServer : IDisposable
		{
			readonly HttpListener m_server = new HttpListener();
			/// <summary>
			/// Each request's path and query, written by the serving task and read by tests, always
			/// under a lock on the list.
			/// </summary>
			public readonly List<string> Requests = new List<string>();
			public string Reply;
			public const string Notes = "<p>Faster maps</p>";
			/// <summary>
			/// 300000 bytes counting 0 to 255 over and over, so a download that is cut short or
			/// reordered fails the byte comparison.
			/// </summary>
			public readonly byte[] Package = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();

			public UpdateServer()
			{
				// Port 0 lets the system pick a free port; the listener is stopped and that port
				// handed to HttpListener.
				var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				port.Start();
				string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
				port.Stop();
				m_server.Prefixes.Add(url);
				m_server.Start();
				LocalUpdates.Url = url;
				// Serves one request at a time on a pool thread: record it, pick the body, answer,
				// close.
				System.Threading.Tasks.Task.Run(() =>
				{
					while (m_server.IsListening)
					{
						HttpListenerContext context = m_server.GetContext();
						lock (Requests)
							Requests.Add(context.Request.Url.PathAndQuery);
						// Any path but /docurl gets Reply; /docurl?d=8 gets Notes; any other
						// document, such as d=7, gets Package.
						byte[] body = context.Request.Url.AbsolutePath != "/docurl" ? System.Text.Encoding.UTF8.GetBytes(Reply)
							: context.Request.QueryString["d"] == "8" ? System.Text.Encoding.UTF8.GetBytes(Notes) : Package;
						// The length goes out with the headers, before the body is written.
						context.Response.ContentLength64 = body.Length;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				});
			}

			/// <summary>
			/// A substring match on the recorded path and query, taken under the same lock the
			/// serving task writes under.
			/// </summary>
			public bool Asked(string part) { lock (Requests) return Requests.Any(r => r.Contains(part)); }

			/// <summary>
			/// Once closed, no one answers on the port, which is what the no-connection check after
			/// a using block expects.
			/// </summary>
			public void Dispose() { m_server.Close(); }
		}

		[Fact]
		public void NewerReleaseIsFoundDownloadedAndHandedToTheInstaller() => AppProcess.Run(typeof(AppShellJobTests), nameof(UpdateTheApp));

		public static void UpdateTheApp()
		{
			string version = ALRINOR.Zeno.Product.Info(ProductType.ZenoMobile).Version;
			// Only the first part is raised by one, so a version of "2.3.1" gives "3.3.1".
			string newer = string.Join(".", version.Split('.').Select((part, i) => i == 0 ? (int.Parse(part) + 1).ToString() : part));
			// DOCID 7 and NOTESID 8 match the server's routing: the notes come from d=8 and the
			// package from d=7.
			using (var server = new UpdateServer { Reply = $"<RESPONSE><VERSION>{newer}</VERSION><STATUS>0</STATUS><DOCID>7</DOCID><NOTESID>8</NOTESID></RESPONSE>" })
			{
				var log = new StringWriter();
				TextWriter err = Console.Error;
				// The view intent the app asks for is written to standard error, so it is captured
				// here and the original writer is restored in finally.
				Console.SetError(log);
				try
				{
					// the monitoring ZenoMobileApp.LoadSystemSettings starts on a Zeno 20
					var manager = new MyWorldUpdateManager { ComponentName = UpdateCode.ZenoMobile_Android, CurrentVersion = version, EquipmentNumber = "4711" };
					IUpdateInfo offered = null;
					manager.UpdateAvailable += info => offered = info;
					manager.RegisterEvents();
					manager.StartUpdateMonitoring();
					WaitFor(() => offered != null);
					// The check must name the component code and the current version in its query.
					Assert.True(server.Asked($"c=UPDZM_AD&v={version}&"));
					Assert.Equal(newer, offered.Version);

					// the notification (posted only with a licence, refused here) is posted with the click its handler sets and
					// tapped as the notification list does: its content intent starts NotificationActionActivity, which runs the click
					string apk = ALRINOR.Zeno.AppCore.AppUtilities.GetDownloadFolder() + "Zeno Mobile.apk";
					var main = new Instrumentation();
					// Each call posts a fresh notification with the click, sends its content
					// intent, waits for the dialog, checks the loading text, loads the notes from
					// the server and returns the dialog's visible buttons; it is needed twice
					// because Cancel closes the dialog.
					Func<Button[]> click = () =>
					{
						WebViewDialogViewModel notes = null;
						var builder = new Android.App.Notification.Builder(Application.Context).SetContentText(ALRINOR.Zeno.AppCore.Strings.UpdateNotificationMessage);
						ALRINOR.Zeno.AppCore.AppUtilities.SetOnClickListener(builder, () =>
						{
							notes = new WebViewDialogViewModel { Html = ALRINOR.Zeno.AppCore.Strings.UpdateLoadingReleaseNotes };
							notes.AcceptCancelMenubarViewModel.IsOkVisible = true;
							notes.AcceptCancelMenubarViewModel.IsCancelVisible = true;
							notes.AcceptCancelMenubarViewModel.AcceptButtonText = ALRINOR.Zeno.AppCore.Strings.UpdateInstall;
							notes.OnClosed += result => { if (result == DialogViewResult.OK) manager.StartDownloadingUpdateFile(apk); };
							MvxExtensions.ShowDialogViewModel(null, notes);
						});
						Android.App.NotificationManager.FromContext(Application.Context).Notify(10011, builder.Notification);
						builder.Notification.ContentIntent.Send();
						View dialog = AttributeScreensTests.Dialog<MvxDialogFragment>();
						WebView page = AttributeScreensTests.All<WebView>(dialog).Single();
						Assert.Equal(ALRINOR.Zeno.AppCore.Strings.UpdateLoadingReleaseNotes, page.Data);
						// GetReleaseNotes asks the server for d=8, and the page must then show
						// exactly Notes.
						notes.Html = manager.GetReleaseNotes();
						WaitFor(() => page.Data == UpdateServer.Notes);
						return AttributeScreensTests.All<Button>(dialog).Where(b => b.Visibility == ViewStates.Visible).ToArray();
					};
					Button[] buttons = click();
					Assert.Equal(new[] { "Install", "Cancel" }, buttons.Select(b => b.Text));
					// Cancel closes it without asking the server anything, Install downloads the package
					int asked = server.Requests.Count;
					main.RunOnMainSync(() => buttons[1].PerformClick());
					WaitFor(() => !Activity.CurrentActivity.FragmentManager.Fragments.OfType<MvxDialogFragment>().Any());
					Assert.Equal(asked, server.Requests.Count);
					buttons = click();
					// The log length before Install, so the "10011: " check only reads what was
					// written after the press.
					int pressed = log.ToString().Length;
					main.RunOnMainSync(() => buttons[0].PerformClick());
					// The view intent names the downloaded file, whose bytes must then equal
					// Package one for one.
					WaitFor(() => log.ToString().Contains(Intent.ActionView + " file://" + apk));
					Assert.True(server.Asked("d=7"));
					Assert.Equal(server.Package, File.ReadAllBytes(apk));
					Assert.Contains("10011: ", log.ToString().Substring(pressed));
				}
				finally
				{
					Console.SetError(err);
				}
			}
		}

		[Fact]
		public void UpdateIsNotOfferedForTheSameOrAnOlderOrAWithheldRelease()
		{
			// Initialised from a bundle with version 2.3.1 instead of through monitoring.
			var manager = new MyWorldUpdateManager();
			manager.Init(new MvxBundle(new Dictionary<string, string> { { MyWorldUpdateManagerBase.BundleParameters.ApplicationVersion, "2.3.1" },
				{ MyWorldUpdateManagerBase.BundleParameters.ComponentName, UpdateCode.ZenoMobile_Android.ToString() } }));
			using (var server = new UpdateServer())
			{
				// Swaps the server's reply before each check, so each call is judged on its own
				// version and status.
				Func<string, int, bool> offered = (version, status) =>
				{
					server.Reply = $"<RESPONSE><VERSION>{version}</VERSION><STATUS>{status}</STATUS><DOCID>7</DOCID></RESPONSE>";
					return manager.IsUpdateAvailable();
				};
				Assert.False(offered("2.3.1", 0));
				Assert.False(offered("2.3.0", 0));
				// A newer version with status 1 is still not offered.
				Assert.False(offered("2.4.0", 1));
			}
			// Outside the using block the server is closed, so the check throws instead of
			// returning false.
			Assert.Throws<MyWorldUpdateManagerBase.MyWorldNoConnectionException>(() => manager.IsUpdateAvailable());
		}

		[Fact]
		public void KeysZoomTheMapAndTheMeasureKeyWithoutAFixReportsIt() => AppProcess.Run(typeof(AppShellJobTests), nameof(PressKeys));

		/// <summary>
		/// Each DpadUp halves the scale and each DpadDown doubles it: 5000 becomes 2500, then 5000,
		/// then 10000.
		/// </summary>
		public static void PressKeys()
		{
			App.Project = ((IProjectManagement)App).Projects.First();
			var instrumentation = new Instrumentation();
			var map = (IMapView)App.Map;
			instrumentation.RunOnMainSync(() => map.SetPositionEx(Geographic(8.5, 47.0), 5000, 0));
			instrumentation.RunOnMainSync(() => MapScreen.OnKeyUp(Android.Views.Keycode.DpadUp, new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, Android.Views.Keycode.DpadUp)));
			Assert.Equal(2500, map.Scale, 6);
			instrumentation.RunOnMainSync(() => MapScreen.OnKeyUp(Android.Views.Keycode.DpadDown, new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, Android.Views.Keycode.DpadDown)));
			instrumentation.RunOnMainSync(() => MapScreen.OnKeyUp(Android.Views.Keycode.DpadDown, new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, Android.Views.Keycode.DpadDown)));
			Assert.Equal(10000, map.Scale, 6);

			// the device's measure key (code 0, scan code 217) with no fix: the failure is shown
			var measure = new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, Android.Views.Keycode.Unknown) { ScanCode = 217 };
			// OnKeyUp must report the key as handled before the toast with the no-position text is
			// awaited.
			instrumentation.RunOnMainSync(() => Assert.True(MapScreen.OnKeyUp(Android.Views.Keycode.Unknown, measure)));
			WaitFor(() => Android.Widget.Toast.Shown.Any(text => text.Contains(ALRINOR.Zeno.SurveySystems.Strings.NoPosition)));
		}

		[Fact]
		public void DraggingPansTheMapAndTheNorthArrowTurnsItBack() => AppProcess.Run(typeof(AppShellJobTests), nameof(TouchTheMap));

		public static void TouchTheMap()
		{
			App.Project = ((IProjectManagement)App).Projects.First();
			var instrumentation = new Instrumentation();
			// The concrete view is needed here because touch events are fed to it directly.
			var map = (MapView)App.Map;
			instrumentation.RunOnMainSync(() => map.SetPositionEx(Geographic(8.5, 47.0), 5000, 0));
			// A single-pointer event at y 300; down at x 400 and up at 500 make a 100-pixel drag
			// to the right.
			Func<MotionEventActions, float, MotionEvent> touch = (action, x) => MotionEvent.Obtain(0, 0, action, x, 300, 0);
			instrumentation.RunOnMainSync(() =>
			{
				map.OnTouchEvent(touch(MotionEventActions.Down, 400));
				map.OnTouchEvent(touch(MotionEventActions.Move, 500));
				map.OnTouchEvent(touch(MotionEventActions.Up, 500));
			});
			// the map follows the finger: a drag to the right brings the west into view, at the same scale
			Assert.True(map.Position.X < 8.5);
			Assert.Equal(47.0, map.Position.Y, 6);
			Assert.Equal(5000, map.Scale, 6);

			instrumentation.RunOnMainSync(() => map.SetRotation(30, 0));
			instrumentation.RunOnMainSync(() => MapScreen.FindViewById(Resource.Id.northArrow).PerformClick());
			// The rotation is awaited until within 1e-9 of zero rather than read right after the
			// click.
			WaitFor(() => Math.Abs(map.Rotation) < 1e-9);
		}

		[Fact]
		public void CentringOnTheGnssPositionMovesTheMapToTheReceiversFix() => AppProcess.Run(typeof(AppShellJobTests), nameof(CentreOnGnss));

		public static void CentreOnGnss()
		{
			App.Project = ((IProjectManagement)App).Projects.First();
			var map = (IMapView)App.Map;
			new Instrumentation().RunOnMainSync(() => map.SetPositionEx(Geographic(8.5, 47.0), 50000, 0));
			// the receiver refuses to connect without a licence: the tool is off and finds no fix
			ITool centre = App.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.CenterMapOnGPS.GUID)).Single(tool => tool != null);
			Assert.Equal(ToolState.Disabled, centre.State);
			// Executing the disabled tool must leave the scale and position untouched.
			centre.Execute();
			Assert.Equal(50000, map.Scale, 6);
			Assert.Equal(8.5, map.Position.X, 6);

			// with the receiver's fix the map zooms in to 1:25000 and centres on it
			PtyReceiver receiver = GnssJobTests.ConnectReceiver();
			Assert.Equal(ToolState.Enabled, centre.State);
			new Instrumentation().RunOnMainSync(centre.Execute);
			// The receiver's fix puts the centre at latitude 47.25, while longitude stays 8.5 and
			// the scale becomes 25000.
			WaitFor(() => Math.Abs(map.Position.Y - 47.25) < 1e-6);
			Assert.Equal(8.5, map.Position.X, 6);
			Assert.Equal(25000, map.Scale, 6);
		}

		[Fact]
		public void HelpFromTheDrawerAndTheHelpKeyOpensTheInstalledHelpPage() => AppProcess.Run(typeof(AppShellJobTests), nameof(OpenHelp));

		public static void OpenHelp()
		{
			// The help is installed on a thread of its own, so its page is awaited first.
			string installed = Path.Combine(ALRINOR.Zeno.ZenoMobile.AppUtilities.GetHelpFolder(), "Index.html");
			WaitFor(() => File.Exists(installed));
			// the drawer's "Help", then the device's help key (131)
			foreach (Action open in new Action[] {
				() => MapScreen.FindViewById<Android.Widget.ListView>(Resource.Id.drawerMenu).PerformItemClick(null, 9, 9),
				() => MapScreen.OnKeyUp((Keycode)131, new KeyEvent(KeyEventActions.Up, (Keycode)131)) })
			{
				// no browser here: the page it asks to view is read from the log
				var log = new StringWriter();
				TextWriter err = Console.Error;
				Console.SetError(log);
				try
				{
					new Instrumentation().RunOnMainSync(open);
					WaitFor(() => log.ToString().Contains(Intent.ActionView + " file:"));
				}
				finally
				{
					Console.SetError(err);
				}
				// The URL is the text after the view action name up to the end of that log line.
				string url = log.ToString().Split(Intent.ActionView + " ")[1].Split('\n')[0].Trim();
				// /mnt/sdcard/ is the app's data folder on the device
				const string sdcard = "/mnt/sdcard/";
				string path = Android.Net.Uri.Parse(url).Path;
				Assert.StartsWith(sdcard, path);
				// The device prefix is replaced by the app's data folder, so
				// "/mnt/sdcard/a/b.html" becomes that folder's "a/b.html", which must be the
				// installed page.
				Assert.Equal(Path.GetFullPath(installed), Path.GetFullPath(Path.Combine(ALRINOR.SystemUtilities.SysUtil.ApplicationDataFolder, path.Substring(sdcard.Length))));
			}
		}

		[Fact]
		public void SettingsScreenListsItsGroupsWithoutTheLicensedSensorExtras() => AppProcess.Run(typeof(AppShellJobTests), nameof(OpenSettings));

		/// <summary>The settings screen as the drawer's "Settings" entry opens it.</summary>
		internal static ZenoMobileSettingsViewModel SettingsScreen()
		{
			// The drawer item at position and id 8 opens the settings screen; the help entry is 9.
			new Instrumentation().RunOnMainSync(() => MapScreen.FindViewById<Android.Widget.ListView>(Resource.Id.drawerMenu).PerformItemClick(null, 8, 8));
			WaitFor(() => (Activity.CurrentActivity as MvxActivity)?.DataContext is ZenoMobileSettingsViewModel);
			return (ZenoMobileSettingsViewModel)((MvxActivity)Activity.CurrentActivity).DataContext;
		}

		public static void OpenSettings()
		{
			var settings = SettingsScreen();

			Assert.Equal(new[] { Strings.SettingCatSensor, Strings.SettingCatPosition, Strings.SettingCatAccount, ALRINOR.Zeno.SurveyEngines.Strings.SettingCatSystem },
				settings.Categories.Select(group => group.Name));
			// The item view-model types of one group, in the order the screen holds them.
			Func<int, Type[]> items = group => settings.Categories[group].Items.Select(item => item.GetType()).ToArray();
			// no ZenoMobile Gps licence: the GNSS receiver only, no cable detectors or other sensors
			Assert.Equal(new[] { typeof(ALRINOR.Zeno.SurveyEngines.GPSSettingsItemViewModel) }, items(0));
			Assert.Equal(new[] { typeof(PositionSettingsItemViewModel), typeof(AveragingSettingsItemViewModel), typeof(LimitsSettingsItemViewModel), typeof(StreamingSettingsItemViewModel) }, items(1));
			Assert.Equal(new[] { typeof(DropboxAccountSettingsItemViewModel) }, items(2));
			Assert.Equal(new[] { typeof(UnitSettingsItemViewModel), typeof(ZenoMobileLicenseSettingsItemViewModel) }, items(3));
		}

		[Fact]
		public void NewerReleaseIsOfferedWhenItsVersionHasMoreParts()
		{
			var manager = new MyWorldUpdateManager();
			// Version "2.3" has fewer parts than the offered "2.3.1", which must still count as
			// newer.
			manager.Init(new MvxBundle(new Dictionary<string, string> { { MyWorldUpdateManagerBase.BundleParameters.ApplicationVersion, "2.3" },
				{ MyWorldUpdateManagerBase.BundleParameters.ComponentName, UpdateCode.ZenoMobile_Android.ToString() } }));
			using (new UpdateServer { Reply = "<RESPONSE><VERSION>2.3.1</VERSION><STATUS>0</STATUS><DOCID>7</DOCID></RESPONSE>" })
				Assert.True(manager.IsUpdateAvailable());
		}

		[Fact]
		public void EachNotificationTapRunsItsOwnAction() => AppProcess.Run(typeof(AppShellJobTests), nameof(TapNotifications));

		public static void TapNotifications()
		{
			// two notifications posted, the first tapped, then a third posted: the second still runs its own action
			var ran = new List<string>();
			// Each builder gets its own click through SetOnClickListener, which appends the name
			// to ran under a lock shared with the waits.
			Func<string, Android.App.Notification.Builder> post = name =>
			{
				var builder = new Android.App.Notification.Builder(Application.Context).SetContentText(name);
				ALRINOR.Zeno.AppCore.AppUtilities.SetOnClickListener(builder, () => { lock (ran) ran.Add(name); });
				return builder;
			};
			var gnss = post("GNSS connected");
			var update = post("Update available");
			gnss.Notification.ContentIntent.Send();
			WaitFor(() => { lock (ran) return ran.Count == 1; });
			// Posting a third notification after a tap must not change which action the second
			// one's intent runs.
			post("Storage low");
			update.Notification.ContentIntent.Send();
			WaitFor(() => { lock (ran) return ran.Count == 2; });
			// The order proves each tap ran its own action, first the tapped GNSS one, then the
			// update one.
			Assert.Equal(new[] { "GNSS connected", "Update available" }, ran);
		}
	}
}
