/*
 * Opens a Bluetooth socket to the chosen radio, reports the outcome through OnConnected or
 * OnConnectionError, and then reads the corrections on a background thread that raises
 * OnCorrectionDataReceived for each chunk. m_bConnected ties the reader to Disconnect: clearing it
 * before the socket closes keeps a deliberate disconnect from being reported as lost data.
 */
using System;
using System.IO;
using System.Threading;
using Android.Bluetooth;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// A radio modem reached over Bluetooth that receives the corrections of a base station and
	/// hands them on as they arrive.
	/// </summary>
	[Serializable]
	internal class Radio : IRealtimeDevice
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string c_strSerialPortServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

		/// <summary>
		/// Fixed name; BeaconRadio inherits it unchanged.
		/// </summary>
		private string m_strName = "Radio";
		private string m_strDescription;
		private IRealtimeDeviceConnection m_rtDeviceConnection;
		private IRealtimeSourceConnection m_rtSourceConnection;

		[NonSerialized]
		private BluetoothSocket m_btSocket;
		[NonSerialized]
		private volatile bool m_bConnected;

		public event RealtimeDeviceEvents.OnConnectingEventHandler OnConnecting;
		public event RealtimeDeviceEvents.OnConnectedEventHandler OnConnected;
		public event RealtimeDeviceEvents.OnConnectionErrorEventHandler OnConnectionError;
		public event RealtimeDeviceEvents.OnDisconnectingEventHandler OnDisconnecting;
		public event RealtimeDeviceEvents.OnDisconnectedEventHandler OnDisconnected;
		public event RealtimeDeviceEvents.OnCorrectionDataLostEventHandler OnCorrectionDataLost;
		public event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived;

		public Radio()
		{
			// A new radio starts with a Bluetooth connection whose device is chosen later.
			m_rtDeviceConnection = new BluetoothConnection();
		}

		public string Name
		{
			get { return m_strName; }
		}

		public string Description
		{
			get { return m_strDescription; }
			set { m_strDescription = value; }
		}

		public IRealtimeDeviceConnection DeviceConnection
		{
			get { return m_rtDeviceConnection; }
			set { m_rtDeviceConnection = value; }
		}

		public IRealtimeSourceConnection SourceConnection
		{
			get { return m_rtSourceConnection; }
			set { m_rtSourceConnection = value; }
		}

		public void Connect()
		{
			if (OnConnecting != null)
				OnConnecting();
			Stream input;
			try
			{
				// The cast fails for any other connection type; that failure, like a missing
				// device or a failed connect, reaches OnConnectionError through the catch.
				BluetoothConnection btConnection = (BluetoothConnection)m_rtDeviceConnection;
				if (btConnection.Device == null)
					throw new InvalidOperationException("No radio is chosen.");
				m_btSocket = btConnection.Device.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(c_strSerialPortServiceUuid));
				m_btSocket.Connect();
				input = m_btSocket.InputStream;
			}
			catch (Exception ex)
			{
				log.Error("The radio could not be reached.", ex);
				// Closes a socket that was created but not connected, leaving m_btSocket null
				// again.
				CloseSocket();
				if (OnConnectionError != null)
					OnConnectionError(ex.Message);
				return;
			}
			m_bConnected = true;
			if (OnConnected != null)
				OnConnected();

			// The thread gets the stream itself, so it keeps its reference even after CloseSocket
			// clears the field.
			Thread thread = new Thread(() => ReadCorrections(input));
			thread.IsBackground = true;
			thread.Start();
		}

		private void ReadCorrections(Stream input)
		{
			byte[] buffer = new byte[1024];
			try
			{
				int nRead;
				while (m_bConnected && (nRead = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					if (OnCorrectionDataReceived != null)
					{
						// Own array per chunk because buffer is reused by the next read.
						byte[] data = new byte[nRead];
						Array.Copy(buffer, data, nRead);
						OnCorrectionDataReceived(data, nRead);
					}
				}
			}
			catch (Exception ex)
			{
				log.Debug("Radio stream ended: " + ex.Message);
			}
			// Reached when the stream ends or a read fails; only while still connected is this
			// lost data, since Disconnect clears the flag first.
			if (m_bConnected && OnCorrectionDataLost != null)
				OnCorrectionDataLost();
		}

		public void Disconnect()
		{
			if (OnDisconnecting != null)
				OnDisconnecting();
			// Cleared before the socket closes so the reader's failing read does not report data
			// lost.
			m_bConnected = false;
			CloseSocket();
			if (OnDisconnected != null)
				OnDisconnected();
		}

		public bool IsConnected()
		{
			return m_bConnected;
		}

		private void CloseSocket()
		{
			if (m_btSocket != null)
			{
				try { m_btSocket.Close(); } catch (Exception) { }
				m_btSocket = null;
			}
		}
	}

	/// <summary>
	/// A beacon receiver: a radio that takes the corrections of a coastal beacon.
	/// </summary>
	[Serializable]
	internal class BeaconRadio : Radio
	{
	}
}
