using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.Ports;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>
	/// A NovAtel receiver played on a pseudo-terminal: the device opens the slave side as its serial
	/// node. The receiver answers each command line with "&lt;OK" and its prompt, the version and
	/// cut-off angle queries with their logs, streams the position (bestposb) and observation
	/// (rangeb) logs the device asks for at the asked rate, and sends a GPS ephemeris logged
	/// onchanged when told one is new. Everything the device sends is kept in Received. Carried
	/// east, each position log is Walk degrees further east than the one before.
	/// </summary>
	internal sealed class PtyReceiver
	{
		[DllImport("libc")] static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termp, IntPtr winp);
		[DllImport("libc")] static extern IntPtr ttyname(int fd);
		[DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")] static extern void cfmakeraw(byte[] termios);
		[DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] termios);
		[DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

		readonly int m_master, m_slave;
		readonly bool m_answers;
		readonly Dictionary<string, double> m_logs = new Dictionary<string, double>();
		public readonly List<byte> Received = new List<byte>();
		public readonly string Path;
		const double Latitude = 47.25;
		double m_longitude = 8.5;
		public double Walk;
		/// <summary>The model its version log names; its seventh character names the fastest output rate ("5": 5 Hz, "C": 100 Hz).</summary>
		public string Model = "D2LR0RCCR";

		/// <summary>A receiver that answers; with answers false it stays silent.</summary>
		public PtyReceiver(bool answers = true)
		{
			Assert.Equal(0, openpty(out m_master, out m_slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
			var termios = new byte[256];
			tcgetattr(m_slave, termios);
			cfmakeraw(termios);
			tcsetattr(m_slave, 0, termios);
			Path = Marshal.PtrToStringAnsi(ttyname(m_slave));
			m_answers = answers;
			new Thread(Listen) { IsBackground = true }.Start();
			new Thread(Stream) { IsBackground = true }.Start();
		}

		/// <summary>Points the device's USB adapter at the pty's slave and hands the device a licence, as the licence manager would.</summary>
		public void Attach(IGNSSDevice device)
		{
			((NovatelUSBAdapter)((USBPort)((ISurveyDevice)device).Port).Driver).PortName = Path;
			((IAlrinorLicense)device).SetLicense(ProductType.ZenoMobile, LicenseType.lcInstalled, Options.None, DateTime.MaxValue);
		}

		public bool HasReceived(byte[] bytes)
		{
			lock (Received)
				for (int i = 0; i + bytes.Length <= Received.Count; i++)
					if (Received.Skip(i).Take(bytes.Length).SequenceEqual(bytes))
						return true;
			return false;
		}

		void Send(byte[] bytes)
		{
			lock (m_logs)
				write(m_master, bytes, (IntPtr)bytes.Length);
		}

		void Listen()
		{
			var buffer = new byte[4096];
			var line = new StringBuilder();
			int n;
			while ((n = (int)read(m_master, buffer, (IntPtr)buffer.Length)) > 0)
			{
				lock (Received)
					Received.AddRange(buffer.Take(n));
				// a command is a line of text; binary data (corrections) in between is skipped
				for (int i = 0; i < n && m_answers; i++)
				{
					if (buffer[i] == '\n')
					{
						string command = line.ToString().Trim().ToLowerInvariant();
						line.Clear();
						if (command.Length > 0)
							Answer(command);
					}
					else if (buffer[i] == '\r' || (buffer[i] >= ' ' && buffer[i] < 127))
						line.Append((char)buffer[i]);
					else
						line.Clear();
				}
			}
		}

		void Answer(string command)
		{
			string[] words = command.Split(' ');
			lock (m_logs)
			{
				if (words[0] == "unlogall")
					m_logs.Clear();
				else if (words[0] == "unlog")
					m_logs.Remove(words.Last());
				else if (words[0] == "log" && words.Length > 3 && words[words.Length - 2] == "ontime")
					m_logs[words[words.Length - 3]] = double.Parse(words.Last(), System.Globalization.CultureInfo.InvariantCulture);
				else if (words[0] == "log" && words.Last() == "onchanged")
					m_logs[words[words.Length - 2]] = double.PositiveInfinity;
			}
			Send(Encoding.ASCII.GetBytes("<OK\r\n[USB1]"));
			if (command == "log versionb once")
				Send(Frame(37, GnssMessageTests.P(4 + 108, 1, 1u, Model, "ZENO20-0001", "ME4GIS-1.00", "OEM060600RN0000")));
			else if (command == "log ecutoffb once")
				Send(Frame(50, GnssMessageTests.P(4, 10f)));
		}

		/// <summary>A new GPS ephemeris decoded: sent when the device logs gpsephemb onchanged.</summary>
		public void NewEphemeris()
		{
			AppProcess.WaitFor(() => { lock (m_logs) return m_logs.ContainsKey("gpsephemb"); });
			Send(Frame(7, GnssMessageTests.P(224, 17u, 345600.0, 0u, 10u, 10u, 2200u, 2200u, 345600.0, 26560000.0)));
		}

		// the frame of a log with the current GPS week and milliseconds
		static byte[] Frame(ushort id, byte[] payload)
		{
			TimeSpan gps = DateTime.UtcNow.AddSeconds(18) - new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);
			return GnssMessageTests.Frame(id, payload, (ushort)(gps.Days / 7), (uint)(gps.TotalMilliseconds % (7 * 86400000.0)));
		}

		// like a receiver, a log "ontime N" goes out on each whole multiple of N seconds
		void Stream()
		{
			var last = new Dictionary<string, long>();
			while (true)
			{
				Thread.Sleep(10);
				KeyValuePair<string, double>[] logs;
				lock (m_logs)
					logs = m_logs.Where(log => !double.IsInfinity(log.Value)).ToArray();
				foreach (var log in logs)
				{
					long epoch = (long)(DateTime.UtcNow.Ticks / (log.Value * TimeSpan.TicksPerSecond));
					if (last.TryGetValue(log.Key, out long sent) && sent == epoch)
						continue;
					last[log.Key] = epoch;
					if (log.Key == "bestposb")
						Send(Frame(42, GnssMessageTests.P(72, 0u, 16u, Latitude, m_longitude += Walk, 410.0, 48.0f, 61u, 0.5f, 0.5f, 0.8f, (byte)'0', (byte)'0', (byte)'0', (byte)'0', 0f, 0f, (byte)12, (byte)10)));
					else if (log.Key == "rangeb")
						Send(Frame(43, GnssMessageTests.P(4 + 44, 1, (ushort)5, (ushort)0, 21000000.5, 0.05f, -110000000.25, 0.01f, -1200.5f, 45.5f, 100f, 0x08109C04u)));
				}
			}
		}
	}

	/// <summary>
	/// The GNSS jobs in the started app, each with a receiver of its own on a pty that the engine's
	/// receiver (the handheld's Zeno 20) is pointed at; the location service connects it.
	/// </summary>
	public class GnssJobTests
	{
		// the handheld's receiver with its GGA20 antenna, connected by the location service
		internal static PtyReceiver ConnectReceiver()
		{
			var receiver = new PtyReceiver();
			IGNSSDevice device = GNSSMeasurementEngine.Device;
			// chosen while the receiver is not connected (the licence refuses it until Attach)
			if (device.RoverAntenna == null)
				GNSSSurveyEngine.GetInstance().RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GGA20);
			receiver.Attach(device);
			AppProcess.WaitFor(() => device.IsConnected() && ((IGNSSPositioningSystem)device).Position != null);
			return receiver;
		}

		// ---- the Zeno 20 receiver connects; a failed connect leaves it disconnected

		[Fact]
		public void Zeno20ReceiverConnectsWithItsAntennaAndAFailedConnectEndsDisconnected() => AppProcess.Run(typeof(GnssJobTests), nameof(ConnectZeno20));

		public static void ConnectZeno20()
		{
			IGNSSDevice device = GNSSMeasurementEngine.Device;
			Assert.Equal(GNSSSensorType.Zeno20, device.SensorType);
			// the antennas the Zeno 20 driver offers; the GGA20 is chosen
			IGNSSAntenna[] antennas = ((IGNSSDeviceDriver)GNSSMeasurementEngine.SurveyDeviceDriverFactory.GetDriverByID(AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20)).SupportedAntennas;
			Assert.Equal(new[] { "GGA21", "GGA20", "GGA20M" }, antennas.Select(antenna => antenna.Name));
			GNSSSurveyEngine.GetInstance().RoverAntenna = antennas[1];
			// a receiver that does not answer: the connect fails and the service tries again
			var silent = new PtyReceiver(false);
			silent.Attach(device);
			AppProcess.WaitFor(() => silent.Received.Count > 0);
			AppProcess.WaitFor(() => !device.IsConnected());
			int sent = silent.Received.Count;
			AppProcess.WaitFor(() => silent.Received.Count > sent);

			PtyReceiver receiver = ConnectReceiver();
			Assert.Equal(GNSSAntennaCode.GGA20, device.RoverAntenna.Code);
			IGNSSPosition fix = ((IGNSSPositioningSystem)device).Position;
			Assert.Equal(47.25, fix.Latitude * 180 / Math.PI, 6);
		}

		// ---- raw observations logged into the open project

		[Fact]
		public void RawDataFileGrowsWhileTheReceiverLogs() => AppProcess.Run(typeof(GnssJobTests), nameof(LogRawData));

		public static void LogRawData()
		{
			var app = (IZenoMobileApplication)ZenoApp.GetInstance();
			app.Project = ((IProjectManagement)app).Projects.First();
			// the survey system starts logging into the project's raw-data folder once the receiver connects
			PtyReceiver receiver = ConnectReceiver();
			string folder = app.Project.GetPath(ProjectPathType.Observations);
			AppProcess.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.m00").Length == 1);
			var file = new FileInfo(Directory.GetFiles(folder, "*.m00").Single());
			Assert.Equal(string.Format("GNSS-{0}-{1}.m00", DateTime.Now.Year, DateTime.Now.DayOfYear), file.Name);
			long size = file.Length;
			receiver.NewEphemeris();
			AppProcess.WaitFor(() => { file.Refresh(); return file.Length > size; });
		}

		// ---- NMEA output asked faster than the receiver can give it; its output ports open while any message is logged

		/// <summary>An NMEA output port that, like a serial port, refuses to be opened twice.</summary>
		sealed class NmeaOutputPort : ALRINOR.Zeno.GNSS.NMEA.INMEALoggingPort
		{
			public bool IsOpen;
			public string PortName => "COM9";
			public string DisplayName { get; set; } = "COM9";
			public bool Active { get; set; } = true;
			public bool IsBluetoothPort { get; set; }
			public ISerialPort Settings { get; set; }
			public void Open()
			{
				if (IsOpen)
					throw new InvalidOperationException("The port is already open.");
				IsOpen = true;
			}
			public void Close() => IsOpen = false;
			public void WriteLine(string strMessage) { }
		}

		[Fact]
		public void NmeaLogAskedFasterThanTheReceiverAllowsIsLoggedAtItsShortestPeriod() => AppProcess.Run(typeof(GnssJobTests), nameof(LogGgaTooFast));

		public static void LogGgaTooFast()
		{
			// a 5 Hz receiver, asked for GGA every 0.1 s (a period kept from a faster receiver)
			var receiver = new PtyReceiver { Model = "D2LR0R5CR" };
			IGNSSDevice device = GNSSMeasurementEngine.Device;
			if (device.RoverAntenna == null)
				GNSSSurveyEngine.GetInstance().RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GGA20);
			receiver.Attach(device);
			AppProcess.WaitFor(() => device.IsConnected() && ((IGNSSPositioningSystem)device).Position != null);
			var nmea = (ALRINOR.Zeno.GNSS.NMEA.INMEAMessagingSystem)device;
			var port = new NmeaOutputPort();
			nmea.LoggingPorts = new ALRINOR.Zeno.GNSS.NMEA.INMEALoggingPort[] { port };
			nmea.SetLoggingRate(ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType.GGA, 0.1);
			nmea.StartLogging(ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType.GGA);
			string sent;
			lock (receiver.Received)
				sent = Encoding.ASCII.GetString(receiver.Received.ToArray());
			Assert.Contains("log gpggalong ontime 0.2\r\n", sent);
			Assert.True(port.IsOpen);

			// GSA logged beside it and stopped again: the port stays open for GGA; stopping all
			// closes it, and starting again (as after a reconnect) opens it again
			nmea.SetLoggingRate(ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType.GSA, 1);
			nmea.StartLogging(ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType.GSA);
			nmea.StopLogging(ALRINOR.Zeno.GNSS.NMEA.NMEAMessageType.GSA);
			Assert.True(port.IsOpen);
			nmea.StopLogging();
			Assert.False(port.IsOpen);
			nmea.StartLogging();
			Assert.True(port.IsOpen && port.Active);
		}

		/// <summary>An RTCM 3 frame around the payload, with its CRC-24Q.</summary>
		internal static byte[] Rtcm3(params byte[] payload)
		{
			var frame = new List<byte> { 0xD3, (byte)(payload.Length >> 8), (byte)payload.Length };
			frame.AddRange(payload);
			uint crc = 0;
			foreach (byte b in frame)
			{
				crc ^= (uint)b << 16;
				for (int i = 0; i < 8; i++)
					crc = (crc & 0x800000) != 0 ? ((crc << 1) ^ 0x1864CFB) & 0xFFFFFF : (crc << 1) & 0xFFFFFF;
			}
			frame.AddRange(new[] { (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
			return frame.ToArray();
		}
	}
}
