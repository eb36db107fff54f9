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
	/// The GNSS engine: RTK corrections from a caster on this machine, and the accuracy limits a
	/// measured position is checked against.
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
		public void EngineConnectsTheInternetProfileToTheCaster()
		{
			byte[] rtcm = new byte[] { 0xD3, 0x00, 0x04, 0x3E, 0xD0, 0x01, 0x02 };
			string folder = TempFolder();
			using (Caster caster = new Caster(rtcm))
			{
				GNSSMeasurementEngine.SettingsPath = folder;
				GNSSMeasurementEngine.Startup(IntPtr.Zero, 0);
				try
				{
					RealtimeProfileManager manager = GNSSMeasurementEngine.ProfileManager;
					IRealtimeProfile profile = manager.CreateProfile();
					profile.Name = "Caster";
					profile.Device = new MobilePhone();
					InternetConnection connection = new InternetConnectionActive();
					connection.Server = new RealtimeDataServer { Name = "Local", Address = "127.0.0.1", PortNumber = caster.Port, UserID = "u", Password = "p", MountpointID = "MP1" };
					profile.Device.SourceConnection = connection;
					manager.InsertProfile(0, profile);
					manager.CurrentProfile = profile;
					Assert.Equal(RealtimeProfileType.Internet, profile.Type);

					var connected = new ManualResetEventSlim();
					var received = new List<byte>();
					var gotData = new ManualResetEventSlim();
					GNSSMeasurementEngine.OnRTKConnectedEventHandler onConnected = () => connected.Set();
					GNSSMeasurementEngine.OnRTKConnected += onConnected;
					profile.Device.OnCorrectionDataReceived += (data, len) => { lock (received) { for (int i = 0; i < len; i++) received.Add(data[i]); if (received.Count >= rtcm.Length) gotData.Set(); } };
					GNSSMeasurementEngine.ConnectRTKSource();
					Assert.True(connected.Wait(5000));
					Assert.True(GNSSMeasurementEngine.IsRTKSourceConnected());
					Assert.True(gotData.Wait(5000));
					Assert.Equal(rtcm, received.ToArray());
					GNSSMeasurementEngine.OnRTKConnected -= onConnected;
					GNSSMeasurementEngine.DisconnectRTKSource();
					Assert.False(GNSSMeasurementEngine.IsRTKSourceConnected());

					// the saved profile keeps its server and mountpoint
					RealtimeProfileManager reloaded = new RealtimeProfileManager(manager.Path);
					reloaded.Load();
					InternetConnection again = (InternetConnection)reloaded.CurrentProfile.Device.SourceConnection;
					Assert.IsType<MobilePhone>(reloaded.CurrentProfile.Device);
					Assert.Equal(caster.Port, again.Server.PortNumber);
					Assert.Equal("MP1", again.Server.MountpointID);
				}
				finally
				{
					GNSSMeasurementEngine.Shutdown();
					Directory.Delete(folder, true);
				}
			}
		}

		[Fact]
		public void PositionOutsideTheAccuracyLimitsIsKeptOnlyWhenTheUserAgrees() => AppProcess.Run(typeof(EnginesTests), nameof(CheckLimitsBody));

		public static void CheckLimitsBody()
		{
			IZenoMobileApplication app = LayerJobTests.OpenProject();
			var gnss = (GNSSSurveySystem)((ISurveySystemContainer)app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid);
			var limits = ((PositionSettings)app.SystemSettings.Get(PositionSettings.Name)).Limits;
			limits.AccuracyLimit2D = 0.05;
			limits.IsActive = true;
			var checkLimits = typeof(GNSSSurveySystem).GetMethod("CheckLimits", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			Func<double, System.Threading.Tasks.Task<bool>> check = sd =>
			{
				GNSSPosition pos = new GNSSPosition();
				pos.SetStandardDeviations(sd, sd, 0.05);
				return (System.Threading.Tasks.Task<bool>)checkLimits.Invoke(gnss, new object[] { pos });
			};

			// within the limit it passes without asking
			Assert.True(check(0.02).Result);
			// beyond it the user is asked: no drops the position, yes keeps it
			var refused = check(0.5);
			LayerJobTests.Dialog<ALRINOR.Zeno.AppCore.ConfirmationDialogViewModel>().Cancel.Execute(null);
			Assert.False(refused.Result);
			var kept = check(0.5);
			LayerJobTests.Dialog<ALRINOR.Zeno.AppCore.ConfirmationDialogViewModel>().Apply.Execute(null);
			Assert.True(kept.Result);
		}
	}
}
