/*
 * Tests the app's ports against peers the test controls: a TCP port talks to a loopback listener
 * on a randomly chosen free port, a USB port reads from an in-memory driver that hands out a few
 * bytes per call, and a Bluetooth adapter and port are written to with no link. Before reading,
 * the TCP tests poll BytesToRead in 10 ms steps for up to two seconds, so a read does not run
 * ahead of the socket. Listeners are stopped in finally blocks, so a failed assertion still frees
 * the port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.Ports;
using Xunit;

namespace ZenoMobile.Tests
{
	public class PortTests
	{
		/// <summary>A listener on a free loopback port, tried upward from a random one of the 10000 from <paramref name="from"/> on.</summary>
		static TcpListener Listen(int from = 20000)
		{
			TcpListener listener = null;
			// Starts at from plus a random offset, e.g. 20000 + 4321 = 24321, and steps up by one
			// until a port binds; the loop has no upper bound.
			for (int p = from + new Random().Next(10000); listener == null; p++)
			{
				// Start is the call that binds, so a port already in use throws here and null
				// keeps the loop going.
				try { listener = new TcpListener(IPAddress.Loopback, p); listener.Start(); }
				catch (SocketException) { listener = null; }
			}
			return listener;
		}

		[Fact]
		public void TcpPortReadsTheReceiversLinesAndWritesWhatItIsGiven()
		{
			TcpListener listener = Listen();
			try
			{
				var port = new TcpIpPort(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				port.Open();
				using (TcpClient receiver = listener.AcceptTcpClient())
				{
					NetworkStream stream = receiver.GetStream();
					byte[] lines = Encoding.ASCII.GetBytes("$GPGGA,123519,4807.038,N,01131.000,E,4,08,0.9,545.4,M,46.9,M,1,0123*73\rPART");
					stream.Write(lines, 0, lines.Length);
					// Waits up to 200 × 10 ms = 2 s for all the sent bytes to reach the port.
					for (int i = 0; i < 200 && port.BytesToRead < lines.Length; i++) Thread.Sleep(10);

					// The carriage return ends the GGA sentence, so only that sentence is returned
					// here.
					string line = port.ReadLine();
					Assert.Equal(48.1173, Assert.IsType<GGAMessage>(NMEAMessage.CreateObject(line)).Latitude, 6);
					Assert.Null(port.ReadLine());               // "PART" has no line end yet

					// bytes read into the middle of the caller's array arrive there as sent
					stream.Write(new byte[] { 7, 8, 9 }, 0, 3);
					for (int i = 0; i < 200 && port.BytesToRead < 3; i++) Thread.Sleep(10);
					byte[] into = new byte[8];
					// Only three bytes are pending, so the count is 3 rather than 6, and they fill
					// indexes 2 to 4.
					Assert.Equal(3, port.ReadBytes(into, 2, 6));
					Assert.Equal(new byte[] { 0, 0, 7, 8, 9, 0, 0, 0 }, into);

					// Offset 1 and count 2 send just the bytes 2 and 3.
					port.WriteBytes(new byte[] { 1, 2, 3, 4 }, 1, 2);
					byte[] got = new byte[4];
					// A timeout makes a missing write fail the test instead of hanging it.
					stream.ReadTimeout = 2000;
					Assert.Equal(2, stream.Read(got, 0, 4));
					Assert.Equal(new byte[] { 2, 3 }, new[] { got[0], got[1] });
				}
				port.Close();

				// a port number above 32767 is connected to as it is
				listener.Stop();
				// Starting at 40000 keeps the chosen port between 40000 and about 50000, above
				// 32767.
				listener = Listen(40000);
				port = new TcpIpPort(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				port.Open();
				using (TcpClient receiver = listener.AcceptTcpClient())
					Assert.True(port.IsOpen);
				port.Close();
			}
			finally
			{
				listener.Stop();
			}
		}
	
		// a USB driver that hands over what the receiver sent, a little at a time
		class FakeUsbDriver : ISerialDataTransfer
		{
			public byte[] Pending = new byte[0];
			public string PortName { get; set; }
			public void Init() { }
			public void Open() { }
			public void Close() { }
			public bool IsOpen() { return true; }
			public int Read(byte[] byBuffer, int nOffset, int nCount)
			{
				lock (this)
				{
					// Copies at most five bytes per call: with 70 pending and room for 1024, five
					// are copied and 65 stay pending.
					int n = Math.Min(Math.Min(nCount, 5), Pending.Length);
					Array.Copy(Pending, 0, byBuffer, nOffset, n);
					// Pending keeps only the bytes not yet handed out.
					Pending = Pending.AsSpan(n).ToArray();
					return n;
				}
			}
			public int Write(byte[] byBuffer, int nOffset, int nCount) { return nCount; }
		}

		[Fact]
		public void UsbPortReadsLinesThroughItsReceiveBufferAndTimesOut()
		{
			// The first line is not NMEA, so reading it shows that ReadLine returns any text
			// ending in a line break.
			var driver = new FakeUsbDriver { Pending = Encoding.ASCII.GetBytes("<OK\r\n$GPGST,172814.0,0.006,0.023,0.020,273.6,0.023,0.020,0.031*6A\r\n") };
			var port = new USBPort(driver);
			port.ReadTimeout = 2000;
			port.Open();
			try
			{
				Assert.Equal("<OK", port.ReadLine());
				Assert.IsType<GSTMessage>(NMEAMessage.CreateObject(port.ReadLine()));
				// A short timeout makes the reads on an empty buffer throw quickly.
				port.ReadTimeout = 50;
				Assert.Throws<TimeoutException>(() => port.ReadLine());
				Assert.Throws<TimeoutException>(() => port.ReadByte());
			}
			finally
			{
				port.Close();
			}
		}

		[Fact]
		public void BluetoothWriteWithNoLinkReportsNothingSent()
		{
			var adapter = new BluetoothDataAdapter("00:11:22:33:44:55");
			Assert.Equal(0, adapter.Write(new byte[] { 1, 2, 3 }, 0, 3));   // before Open: no output stream
			adapter.Close();

			// a port still waiting for its device writes nothing as sent into its communication log
			string logfile = System.IO.Path.GetTempFileName();
			var port = new BluetoothPort("00:11:22:33:44:55", -1, BluetoothConnectionType.Incoming) { Logfile = logfile };
			port.Open();
			port.WriteText("$PING\r\n");
			port.WriteBytes(new byte[] { 1, 2, 3 }, 0, 3);
			port.Close();
			// GetTempFileName creates the file empty, so a length of zero means nothing was
			// appended.
			Assert.Equal(0, new System.IO.FileInfo(logfile).Length);
			System.IO.File.Delete(logfile);
		}

		[Fact]
		public void TcpPortReadsManyLinesInTheOrderTheyWereSent()
		{
			TcpListener listener = Listen();
			try
			{
				var port = new TcpIpPort(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
				port.Open();
				using (TcpClient receiver = listener.AcceptTcpClient())
				{
					// 40 lines of 60 bytes: more than one 1024-byte read of the port
					var sent = new string[40];
					for (int i = 0; i < sent.Length; i++)
						sent[i] = string.Format("$GPTXT,01,01,{0:00},", i).PadRight(59, 'x');
					byte[] bytes = Encoding.ASCII.GetBytes(string.Join("\r", sent) + "\r");
					receiver.GetStream().Write(bytes, 0, bytes.Length);
					for (int i = 0; i < 200 && port.BytesToRead < bytes.Length; i++) Thread.Sleep(10);

					var read = new System.Collections.Generic.List<string>();
					// ReadLine may return null while a line is incomplete, so nulls are skipped
					// and up to 200 reads are tried.
					for (int i = 0; i < 200 && read.Count < sent.Length; i++)
					{
						string line = port.ReadLine();
						if (line != null) read.Add(line);
					}
					Assert.Equal(string.Join("\n", sent), string.Join("\n", read));
				}
				port.Close();
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
