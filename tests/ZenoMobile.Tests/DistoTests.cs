using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Widget;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using Xunit;

namespace ZenoMobile.Tests
{
	public class DistoTests
	{
		[Fact]
		public void MeasureAngleReplyBecomesItsEventArgs()
		{
			var args = DistoCommandCodeHelper.CreateCommandEventArgs("ma: 21:1.25 22:1.5707963267948966 23:0.01 24:-0.02 75:#0");
			var angle = Assert.IsType<DistoMeasureAngleEventArgs>(args);
			Assert.Equal(1.25, angle.HZ, 9);
			Assert.Equal(0.0, angle.V, 9);
			Assert.Equal(-0.02, angle.NI_V, 9);
			Assert.Same(EventArgs.Empty, DistoCommandCodeHelper.CreateCommandEventArgs("zz: 1:2"));
			Assert.Equal(DistoCommands.Invalid, DistoCommandCodeHelper.GetEnum("MA"));
		}

		// ---- the toolbar's Disto tool, pressed on the map as its button does (on the main thread);
		// a Disto played on loopback answers the search, the user places the station and picks the
		// orientation point on the map, and the Disto's shots go through the tool's own controller

		[Fact]
		public void DistoToolSwitchesToDistoSearchesAndSwitchesBack() => AppProcess.Run(typeof(DistoTests), nameof(PressTheDistoTool));

		public static void PressTheDistoTool()
		{
			var app = LayerJobTests.OpenProject();
			string log = Path.Combine(Android.Content.DataRoot.Path, "zenomobile.log");
			long start = new FileInfo(log).Length;
			var main = new Android.App.Instrumentation();
			ITool tool = app.ToolBars.Select(bar => bar.FindTool(ALRINOR.Zeno.ZenoMobile.Tools.ToggleDistoMode.GUID)).Single(t => t != null);
			ISurveySystem before = app.SurveySystem, disto = ((ISurveySystemContainer)app).GetSurveySystemByClsid(DistoSurveySystem.Clsid);
			EditorJobTests.ShowMap(app);
			var player = new DistoPlayer();

			// on: the Disto system, its engine started, a search that finds the Disto (its completion raised as the
			// search loop raises it; the stand-in has no wlan to broadcast on) and connects to it
			main.RunOnMainSync(tool.Execute);
			Assert.Same(disto, app.SurveySystem);
			Assert.True(DistoMeasurementEngine.IsEngineReady());
			var device = new DistoDevice { SerialNumber = "1", Port = new TcpIpPort(DistoPlayer.Address, 22222) };
			typeof(SurveyEngineDisto).GetMethod("InvokeOnSearchCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(disto.Engine, new object[] { new List<IDistoDevice> { device } });
			Assert.Same(device, disto.Engine.Device);
			var mode = (ToggleDistoModeViewModel)tool.GetType().GetField("m_ViewModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool);
			int targets = 0;
			mode.PropertyChanged += (sender, e) => targets += e.PropertyName == "LastTargetMeasurement" ? 1 : 0;

			// a shot with no orientation point is refused; so is one once the orientation line's end point is
			// picked but the station is not placed
			player.Shoot(0.5, 100);
			AppProcess.WaitFor(() => Toast.Shown.Contains(Strings.DistoNoOrientationTarget));
			var screen = Android.Content.Res.Resources.System.DisplayMetrics;
			float x = screen.WidthPixels / 2, y = screen.HeightPixels / 2;
			EditorJobTests.LongPress(x, y - Math.Min(screen.WidthPixels, screen.HeightPixels) / 2 * 0.75f);
			Assert.NotNull(mode.SelectedOrientationPoint);
			player.Shoot(0.5, 100);
			AppProcess.WaitFor(() => Toast.Shown.Contains(Strings.DistoReferenceStationNotPositioned));

			// the station dragged into place: the shot on the orientation point orients it
			EditorJobTests.LongPress(x, y, x + 100, y + 150, x + 150, y + 200);
			Assert.True(mode.IsValidReferenceStationPosition);
			player.Shoot(0.5, 100);
			AppProcess.WaitFor(() => mode.IsReferenceStationOrientated);

			// the next shot gives a target, the same shot again is refused, the next gives its target: 30 m from
			// the station at a right angle clockwise from the orientation point
			player.Shoot(0.5 + Math.PI / 2, 50);
			AppProcess.WaitFor(() => targets == 1);
			player.Shoot(0.5 + Math.PI / 2, 50);
			player.Shoot(0.5 + Math.PI / 2, 30);
			AppProcess.WaitFor(() => targets >= 2);
			var grid = CoordUtil.GetProjectedCoordinateSystem(CoordUtil.GetGeographicCoordinateSystemForWGS84(), 8.5 * Math.PI / 180, 47 * Math.PI / 180);
			IPoint Grid(IPoint point) { IPoint g = new PointClass(); point.Project(alrinorPointType.alrinorPointTypeProjected, grid, null, g); return g; }
			IPoint station = Grid(mode.ReferenceStationPosition), aim = Grid(mode.SelectedOrientationPoint), target = Grid(mode.LastTargetMeasurement);
			double east = aim.X - station.X, north = aim.Y - station.Y, length = Math.Sqrt(east * east + north * north);
			Assert.Equal(station.X + 30 * north / length, target.X, 2);
			Assert.Equal(station.Y - 30 * east / length, target.Y, 2);
			Assert.Equal(2, targets);

			// off: the system before; the only error logged is the editor refusing the targets for the licence
			main.RunOnMainSync(tool.Execute);
			Assert.Same(before, app.SurveySystem);
			main.WaitForIdleSync();
			using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				reader.BaseStream.Seek(start, SeekOrigin.Begin);
				string refused = "ERROR ALRINOR.Zeno.ZenoMobile.Editor - System.Exception: " + string.Format(ALRINOR.Zeno.AppCore.Strings.LicenseNotValidMsg, ALRINOR.Zeno.AppCore.AppUtilities.ToUiString(app.Product));
				Assert.DoesNotContain(reader.ReadToEnd().Split('\n'), line => line.Contains(" ERROR ") && !line.Contains(refused));
			}
		}
	}

	/// <summary>
	/// Plays a Disto S910 on a loopback address of its own: its command channel (TCP 22222) answers
	/// the ping ("a"), its event channel (TCP 22223) sends the polar shots it is told to make.
	/// </summary>
	internal sealed class DistoPlayer
	{
		public static readonly IPAddress Address = IPAddress.Parse("127.0.0.22");
		readonly TcpListener m_events = new TcpListener(Address, 22223);
		NetworkStream m_shots;

		public DistoPlayer()
		{
			var commands = new TcpListener(Address, 22222);
			commands.Start();
			m_events.Start();
			new Thread(() =>
			{
				NetworkStream stream = commands.AcceptTcpClient().GetStream();
				string line = "";
				for (int b; (b = stream.ReadByte()) >= 0; )
					if (b != '\r')
						line += (char)b;
					else
					{
						if (line == "a")
							stream.Write(Encoding.ASCII.GetBytes("a:\r"));
						line = "";
					}
			}) { IsBackground = true }.Start();
		}

		/// <summary>A level shot at the horizontal angle (radians) and distance (m).</summary>
		public void Shoot(double hz, double distance)
		{
			m_shots = m_shots ?? m_events.AcceptTcpClient().GetStream();
			m_shots.Write(Encoding.ASCII.GetBytes(FormattableString.Invariant($"EvMp: 21:{hz:R} 22:{Math.PI / 2:R} 23:0 24:0 31:{distance:R} 75:0\r")));
		}
	}
}
