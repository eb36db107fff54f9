/*
 * Talks to an NTRIP caster over TCP in two ways: GetMountpoints opens a short blocking connection
 * and returns the mountpoint names of the source table, while ConnectToMountpoint starts a
 * background session that requests one mountpoint, checks the answer and passes the data on in
 * chunks. A failed start goes out through OnConnectedToMountpoint, later failures through
 * OnConnectionError, silence or a closed stream through OnCorrectionDataLost. CloseConnection
 * closes the shared TcpClient, which ends the session's blocking read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// NTRIP (version 1) client: reads the source table of a caster and streams the correction data
	/// of one mountpoint over TCP.
	/// </summary>
	internal class NTRIPClient
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public delegate void OnConnectedToMountpointEventHandler(bool Success, string strMsg);

		public event OnConnectedToMountpointEventHandler OnConnectedToMountpoint;
		public event RealtimeDeviceEvents.OnConnectionErrorEventHandler OnConnectionError;
		public event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived;
		public event RealtimeDeviceEvents.OnCorrectionDataLostEventHandler OnCorrectionDataLost;

		private const string c_strUserAgent = "NTRIP ZenoMobile/1.0";
		private const int c_nTimeout = 10000;

		private string m_strHost;
		private int m_nPort;
		private string m_strUser;
		private string m_strPassword;

		private TcpClient m_tcpClient;
		private Thread m_thread;
		private volatile bool m_bStop;

		public NTRIPClient(string strHost, int nPort, string strUser, string strPassword)
		{
			m_strHost = strHost;
			m_nPort = nPort;
			m_strUser = strUser;
			m_strPassword = strPassword;
		}

		/// <summary>
		/// Time without data after which the stream counts as lost.
		/// </summary>
		public int DataTimeout { get; set; } = c_nTimeout;

		/// <summary>
		/// Reads the caster's source table and returns the names of its mountpoints (STR records).
		/// </summary>
		public string[] GetMountpoints()
		{
			List<string> lstMountpoints = new List<string>();
			using (TcpClient client = new TcpClient())
			{
				client.ReceiveTimeout = c_nTimeout;
				client.SendTimeout = c_nTimeout;
				client.Connect(m_strHost, m_nPort);
				NetworkStream stream = client.GetStream();
				// An empty mountpoint makes the request GET /, which asks for the source table.
				SendRequest(stream, "");

				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string strStatus = reader.ReadLine();
				// Any other first line, or a closed stream, reaches the caller as an IOException;
				// connect and timeout failures also reach the caller.
				if (strStatus == null || !strStatus.StartsWith("SOURCETABLE 200"))
				{
					throw new IOException(string.Format("The caster did not send a source table: {0}", strStatus));
				}

				string strLine;
				while ((strLine = reader.ReadLine()) != null && !strLine.StartsWith("ENDSOURCETABLE"))
				{
					if (strLine.StartsWith("STR;"))
					{
						// For a record such as STR;MP1;... the second field, MP1, is the name;
						// duplicates are kept.
						string[] fields = strLine.Split(';');
						if (fields.Length > 1)
							lstMountpoints.Add(fields[1]);
					}
				}
			}
			return lstMountpoints.ToArray();
		}

		/// <summary>
		/// Connects to the mountpoint on a separate thread. The outcome arrives through
		/// OnConnectedToMountpoint, the data through OnCorrectionDataReceived.
		/// </summary>
		public void ConnectToMountpoint(string strMountpoint)
		{
			m_bStop = false;
			// Each call starts a new thread and replaces m_thread.
			m_thread = new Thread(() => Session(strMountpoint));
			m_thread.IsBackground = true;
			m_thread.Name = "NTRIPClient";
			m_thread.Start();
		}

		/// <summary>
		/// Closes the stream and waits up to nTimeOutInMilliSeconds for the session thread to end.
		/// </summary>
		public void CloseConnection(int nTimeOutInMilliSeconds)
		{
			m_bStop = true;
			TcpClient client = m_tcpClient;
			if (client != null)
				client.Close();
			Thread thread = m_thread;
			// Joining from the session thread itself, for example from one of its event handlers,
			// would wait on itself, so that case is skipped.
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join(nTimeOutInMilliSeconds);
			m_thread = null;
		}

		private void SendRequest(NetworkStream stream, string strMountpoint)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("GET /{0} HTTP/1.0\r\n", strMountpoint);
			sb.AppendFormat("User-Agent: {0}\r\n", c_strUserAgent);
			// Basic authorization is sent only when a user is set: user:password in ASCII,
			// base64-encoded.
			if (!string.IsNullOrEmpty(m_strUser))
			{
				string strAuth = Convert.ToBase64String(Encoding.ASCII.GetBytes(m_strUser + ":" + m_strPassword));
				sb.AppendFormat("Authorization: Basic {0}\r\n", strAuth);
			}
			sb.Append("\r\n");
			byte[] request = Encoding.ASCII.GetBytes(sb.ToString());
			stream.Write(request, 0, request.Length);
		}

		private void Session(string strMountpoint)
		{
			bool bConnected = false;
			try
			{
				m_tcpClient = new TcpClient();
				m_tcpClient.SendTimeout = c_nTimeout;
				m_tcpClient.Connect(m_strHost, m_nPort);
				NetworkStream stream = m_tcpClient.GetStream();
				SendRequest(stream, strMountpoint);

				// The answer line ends the header of an NTRIP 1 caster; an HTTP answer has more.
				string strStatus = ReadLine(stream);
				// Besides ICY 200, HTTP 200 answers of both versions are accepted; anything else
				// is reported with its status text, or an empty message when the caster closed
				// first.
				if (strStatus == null || !(strStatus.StartsWith("ICY 200") || strStatus.StartsWith("HTTP/1.1 200") || strStatus.StartsWith("HTTP/1.0 200")))
				{
					FireConnected(false, strStatus ?? "");
					return;
				}
				if (strStatus.StartsWith("HTTP"))
				{
					string strHeader;
					// The HTTP header ends at an empty line; the end of the stream stops the loop
					// too, because ReadLine then gives null.
					while (!string.IsNullOrEmpty(strHeader = ReadLine(stream))) { }
				}
				bConnected = true;
				FireConnected(true, strStatus);

				m_tcpClient.ReceiveTimeout = DataTimeout;
				byte[] buffer = new byte[4096];
				while (!m_bStop)
				{
					int nRead;
					try
					{
						nRead = stream.Read(buffer, 0, buffer.Length);
					}
					catch (IOException ex) when (ex.InnerException is SocketException && ((SocketException)ex.InnerException).SocketErrorCode == SocketError.TimedOut)
					{
						// A timed-out read means DataTimeout passed without data: the loss is
						// reported and reading goes on over the same connection.
						if (OnCorrectionDataLost != null)
							OnCorrectionDataLost();
						continue;
					}
					// Zero bytes means the caster closed the stream; it is reported as lost unless
					// CloseConnection caused it.
					if (nRead <= 0)
					{
						if (!m_bStop && OnCorrectionDataLost != null)
							OnCorrectionDataLost();
						break;
					}
					if (OnCorrectionDataReceived != null)
					{
						byte[] data = new byte[nRead];
						Array.Copy(buffer, data, nRead);
						OnCorrectionDataReceived(data, nRead);
					}
				}
			}
			catch (Exception ex)
			{
				if (m_bStop)
					return;
				log.Error("NTRIP session failed.", ex);
				// Before the answer was accepted a failure is a failed connect; afterwards it is a
				// connection error.
				if (!bConnected)
					FireConnected(false, ex.Message);
				else if (OnConnectionError != null)
					OnConnectionError(ex.Message);
			}
			finally
			{
				if (m_tcpClient != null)
					m_tcpClient.Close();
				m_tcpClient = null;
			}
		}

		private static string ReadLine(NetworkStream stream)
		{
			// Reads byte by byte rather than through a StreamReader, so no data after the header
			// is buffered away from the later stream.Read. For ICY 200 OK with CR LF it returns
			// ICY 200 OK; at the end of the stream it returns the partial text, or null if nothing
			// was read.
			StringBuilder sb = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) >= 0)
			{
				if (b == '\n')
					return sb.ToString().TrimEnd('\r');
				sb.Append((char)b);
			}
			return sb.Length > 0 ? sb.ToString() : null;
		}

		private void FireConnected(bool bSuccess, string strMsg)
		{
			if (OnConnectedToMountpoint != null)
				OnConnectedToMountpoint(bSuccess, strMsg);
		}
	}
}
