using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>
	/// The GNSS engine's realtime parts: the NTRIP client against a caster on this machine, the RTK
	/// profiles, data servers and settings the engine keeps.
	/// </summary>
	public class EnginesTests
	{
		/// <summary>
		/// A one-connection-at-a-time NTRIP 1 caster on 127.0.0.1: "/" gives the source table, "/MP1"
		/// (user u, password p) streams the given bytes, anything else is refused.
		/// </summary>
		private sealed class Caster : IDisposable
		{
			private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
			private readonly byte[] m_data;
			public readonly List<string> Requests = new List<string>();

			public Caster(byte[] data)
			{
				m_data = data;
				m_listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

			private void Serve()
			{
				try
				{
					while (true)
					{
						using (TcpClient client = m_listener.AcceptTcpClient())
						{
							NetworkStream stream = client.GetStream();
							StreamReader reader = new StreamReader(stream, Encoding.ASCII);
							string request = reader.ReadLine(), line;
							string auth = null;
							while (!string.IsNullOrEmpty(line = reader.ReadLine()))
								if (line.StartsWith("Authorization: Basic ")) auth = Encoding.ASCII.GetString(Convert.FromBase64String(line.Substring(21)));
							lock (Requests) Requests.Add(request);
							string answer;
							if (request.StartsWith("GET / "))
								answer = "SOURCETABLE 200 OK\r\nContent-Type: text/plain\r\n\r\nCAS;caster;2101;Test\r\nSTR;MP1;Here;RTCM 3.2;;2;GPS;Net;DEU;50.0;8.0;1;0;sNTRIP;none;B;N;9600;\r\nSTR;MP2;There;RTCM 3.2;;2;GPS;Net;DEU;51.0;9.0;1;0;sNTRIP;none;B;N;9600;\r\nENDSOURCETABLE\r\n";
							else if (request.StartsWith("GET /MP1 ") && auth == "u:p")
								answer = "ICY 200 OK\r\n";
							else
								answer = "ERROR - Bad Password\r\n";
							byte[] bytes = Encoding.ASCII.GetBytes(answer);
							stream.Write(bytes, 0, bytes.Length);
							if (answer.StartsWith("ICY"))
							{
								stream.Write(m_data, 0, m_data.Length);
								Thread.Sleep(200);
							}
						}
					}
				}
				catch (Exception) { }
			}

			public void Dispose() { m_listener.Stop(); }
		}

		private static string TempFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "engines-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}

		[Fact]
		public void NtripClientReadsTheSourceTableAndStreamsAMountpoint()
		{
			byte[] rtcm = new byte[] { 0xD3, 0x00, 0x13, 0x3E, 0xD0, 0x00, 0x03 };
			using (Caster caster = new Caster(rtcm))
			{
				Assert.Equal(new[] { "MP1", "MP2" }, new NTRIPClient("127.0.0.1", caster.Port, "u", "p").GetMountpoints());

				NTRIPClient client = new NTRIPClient("127.0.0.1", caster.Port, "u", "p");
				var connected = new TaskCompletionSourceBool();
				var received = new List<byte>();
				var gotData = new ManualResetEventSlim();
				client.OnConnectedToMountpoint += (ok, msg) => connected.Set(ok);
				client.OnCorrectionDataReceived += (data, len) => { lock (received) { for (int i = 0; i < len; i++) received.Add(data[i]); if (received.Count >= rtcm.Length) gotData.Set(); } };
				client.ConnectToMountpoint("MP1");
				Assert.True(connected.Wait());
				Assert.True(gotData.Wait(5000));
				client.CloseConnection(2000);
				Assert.Equal(rtcm, received.ToArray());

				// a refused login reports the failure instead of data
				NTRIPClient wrong = new NTRIPClient("127.0.0.1", caster.Port, "u", "wrong");
				var refused = new TaskCompletionSourceBool();
				wrong.OnConnectedToMountpoint += (ok, msg) => refused.Set(ok);
				wrong.ConnectToMountpoint("MP1");
				Assert.False(refused.Wait());
				Assert.Contains("GET /MP1 HTTP/1.0", caster.Requests);
			}
		}

		[Fact]
		public void RtkProfileIsSavedAndLoadedAgainThroughTheEngine()
		{
			string folder = TempFolder();
			GNSSMeasurementEngine.SettingsPath = folder;
			GNSSMeasurementEngine.Startup(IntPtr.Zero, 0);
			try
			{
				RealtimeProfileManager manager = GNSSMeasurementEngine.ProfileManager;
				// the engine starts with its locked SBAS profile as the current one
				Assert.Equal(1, manager.Count);
				Assert.Equal(RealtimeProfileType.SBAS, manager.CurrentProfile.Type);

				IRealtimeProfile profile = manager.CreateProfile();
				profile.Name = "Base 12";
				profile.Description = "Radio profile";
				profile.Device = new BeaconRadio();
				profile.Device.SourceConnection = new RadioConnection { BaseStationID = "0012" };
				profile.Active = true;
				profile.Save();
				manager.InsertProfile(0, profile);
				manager.CurrentProfile = profile;
				Assert.True(manager.ProfileExists(Guid.NewGuid(), "base 12"));
				Assert.False(manager.ProfileExists(profile.ID, "Base 12"));

				RealtimeProfileManager reloaded = new RealtimeProfileManager(manager.Path);
				reloaded.Load();
				Assert.Equal(2, reloaded.Count);
				IRealtimeProfile again = reloaded.QueryProfile(profile.ID);
				Assert.Same(again, reloaded.CurrentProfile);
				Assert.Equal("Base 12", again.Name);
				Assert.Equal(RealtimeProfileType.Radio, again.Type);
				Assert.IsType<BeaconRadio>(again.Device);
				Assert.Equal("0012", ((RadioConnection)again.Device.SourceConnection).BaseStationID);
				Assert.False(reloaded.QueryProfile(manager[1].ID).Active);

				// a removed profile leaves no file behind
				reloaded.RemoveProfile(profile.ID);
				Assert.False(File.Exists(profile.FileName));
				Assert.Null(reloaded.CurrentProfile);
			}
			finally
			{
				GNSSMeasurementEngine.Shutdown();
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void DataServersAndSettingsOutliveTheEngine()
		{
			string folder = TempFolder();
			try
			{
				GNSSMeasurementEngine.SettingsPath = folder;
				RealtimeDataServerManager servers = GNSSMeasurementEngine.RealtimeDataServerManager;
				RealtimeDataServer server = new RealtimeDataServer { Name = "Caster", Address = "127.0.0.1", PortNumber = 2101, UserID = "u", Password = "p", MountpointID = "MP1" };
				servers.AddServer(server);
				servers.Save();
				Assert.False(servers.IsServerNameUnique("caster"));

				GNSSSettings settings = GNSSMeasurementEngine.Settings;
				settings.Set(15000, 12.5);
				settings.NMEA.GGAInterval = 5;
				settings.Save();
				Assert.Throws<ArgumentException>(() => settings.Set(1, 0));

				GNSSMeasurementEngine.SettingsPath = folder;
				Assert.Equal(server.ID, GNSSMeasurementEngine.RealtimeDataServerManager.QueryServer(server.ID).ID);
				Assert.Equal("MP1", GNSSMeasurementEngine.RealtimeDataServerManager[0].MountpointID);
				object angle;
				GNSSMeasurementEngine.Settings.Get(15000, out angle);
				Assert.Equal(12.5, angle);
				Assert.Equal(5, GNSSMeasurementEngine.Settings.NMEA.GGAInterval);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void DistoEngineTurnsAMeasurementIntoAPoint()
		{
			// tripod setup (the default) on a known point: instrument height 1.2 m + 0.018 m
			SurveyEngineDisto engine = SurveyEngineDisto.GetInstance();
			IPoint station = new PointClass();
			station.X = 1000; station.Y = 2000; station.Z = 100;
			engine.CreateSetupOnKnownPoint(station, 0.0);
			ITPSSetup setup = engine.Setup;
			Assert.Equal(engine.InstrumentHeight + 0.018, setup.InstrumentHeight, 9);

			// orientation on a point 100 m north, read at Hz 0.5
			IPoint north = new PointClass();
			north.X = 1000; north.Y = 2100; north.Z = 100;
			ITPSMeasurement orientation = new TPSMeasurementClass();
			orientation.SetObservations(0.5, Math.PI / 2, 100, alrinorTPSObservationUsageType.alrinorTPSObservationUsageTypeOrientation);
			orientation.Target.Point = north;
			setup.Measurements.Add(orientation);
			setup.ComputeOrientation();

			// a target 50 m east, horizontal
			ITPSMeasurement target = new TPSMeasurementClass();
			target.SetObservations(0.5 + Math.PI / 2, Math.PI / 2, 50, alrinorTPSObservationUsageType.alrinorTPSObservationUsageTypeInclude);
			setup.ComputeTargetPoint(target);
			IPoint point = target.Target.Point;
			Assert.Equal(1050, point.X, 6);
			Assert.Equal(2000, point.Y, 6);
			Assert.Equal(100 + setup.InstrumentHeight, point.Z, 6);
		}

		[Fact]
		public void SurveyEngineHoldsPositionsToTheAccuracyLimits()
		{
			SystemSettingsManager settings = new SystemSettingsManager();
			PositionSettings positionSettings = new PositionSettings();
			positionSettings.Limits = new PositionSettings.LimitSettings { IsActive = true, AccuracyLimit2D = 0.05 };
			settings.Set(PositionSettings.Name, positionSettings);
			IQualityGatesInspector inspector = ((IInspectQualityGates)GNSSSurveyEngine.GetInstance()).QualityGatesInspector;
			inspector.Init(settings);

			GNSSPosition pos = new GNSSPosition();
			pos.SetStandardDeviations(0.02, 0.02, 0.05);
			Assert.True(inspector.CheckLimits(pos));
			pos.SetStandardDeviations(0.05, 0.05, 0.05);
			Assert.False(inspector.CheckLimits(pos));
			// an unknown accuracy does not pass a limit, and limits that are off pass everything
			Assert.False(inspector.CheckLimits(new GNSSPosition()));
			positionSettings.Limits.IsActive = false;
			Assert.True(inspector.CheckLimits(new GNSSPosition()));
		}

		/// <summary>
		/// The app as far as a survey system reads it at start: its settings and events.
		/// </summary>
		private sealed class SurveyApp : IZenoMobileApplication, IApplicationEvents, IZenoMobileApplicationEvents
		{
			public SurveyApp()
			{
				SystemSettings.Set(SurveySettings.Name, new SurveySettings());
			}
			public ProductType Product { get { return ProductType.ZenoMobile; } }
			public Android.Views.ViewGroup ActiveView { get { return null; } }
			public ISystemSettings SystemSettings { get; } = new SystemSettingsManager();
			public IEnumerable<IToolBar> ToolBars { get { return new IToolBar[0]; } }
			public IMap Map { get { return null; } }
			public IEditor Editor { get { return null; } }
			public IProject Project { get; set; }
			public ISurveySystem SurveySystem { get; set; }
			public IMeasurementSystems MeasurementSystems { get { return null; } }
			public event ApplicationEvents.OnShutdownEventHandler OnShutdown;
			public event ApplicationEvents.OnInitializedEventHandler OnInitialized;
			public event ZenoMobileApplicationEvents.OnProjectChangedEventHandler OnProjectChanged;
			public event ZenoMobileApplicationEvents.OnSurveySystemActivatedEventHandler OnSurveySystemActivated;
			public event ZenoMobileApplicationEvents.OnSurveySystemDeactivatedEventHandler OnSurveySystemDeactivated;
		}

		[Fact]
		public void GnssSurveySystemStartsItsEngine()
		{
			string folder = TempFolder();
			GNSSMeasurementEngine.SettingsPath = folder;
			GNSSSurveySystem system = new GNSSSurveySystem();
			try
			{
				system.Startup(new SurveyApp());
				Assert.Same(GNSSSurveyEngine.GetInstance(), system.Engine);
				Assert.True(GNSSMeasurementEngine.IsEngineReady());
				// the engine came up with its built-in SBAS profile as the current one
				Assert.Equal(RealtimeProfileType.SBAS, GNSSMeasurementEngine.ProfileManager.CurrentProfile.Type);
			}
			finally
			{
				system.Shutdown();
				GNSSMeasurementEngine.Shutdown();
				Directory.Delete(folder, true);
			}
			Assert.Null(system.Engine);
		}

		[Fact]
		public void EngineStringsComeFromTheirResources()
		{
			Assert.Equal("Antenna selection success: {0}", ALRINOR.Zeno.Localization.Strings.AntennaSelectionSuccess);
			Assert.Equal("Base station", ALRINOR.Zeno.SurveyEngines.Strings.BaseStation);
			Assert.False(string.IsNullOrEmpty(ALRINOR.Zeno.SurveySystems.Strings.NoPosition));
		}

		private sealed class TaskCompletionSourceBool
		{
			private readonly ManualResetEventSlim m_event = new ManualResetEventSlim();
			private bool m_value;
			public void Set(bool value) { m_value = value; m_event.Set(); }
			public bool Wait() { Assert.True(m_event.Wait(5000), "no answer"); return m_value; }
		}
	}
}
