/*
 * Connects to a reference station by a data call and reports each stage through events:
 * OnRealtimeDeviceConnected when the phone or modem is reached, OnConnectedToRTKSource when the
 * call is answered, and OnCorrectionDataReceived for each chunk read. Over Bluetooth the dialing
 * and reading run on a background thread, while the internal modem path sends one dial command and
 * waits for its answer. Disconnect sets the stop flag and closes the socket, which ends that
 * thread.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Android.Bluetooth;
using ALRINOR.Zeno.Devices;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Source connection by a data call to a reference station: the phone (over Bluetooth) or the
	/// internal modem dials the number and the call then carries the corrections.
	/// </summary>
	[Serializable]
	internal class DialUpConnection : IRealtimeSourceConnection
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string c_strSerialPortServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

		private string m_strPhoneNumber;
		private DialUpProtocol m_eProtocol;
		private IRealtimeCorrectionSettings m_CorrectionSettings;

		[NonSerialized]
		private BluetoothSocket m_btSocket;
		[NonSerialized]
		private volatile bool m_bStop;

		public event MobilePhone.OnDeviceConnectedEventHandler OnRealtimeDeviceConnected;
		public event MobilePhone.OnConnectedToRTKSourceEventHandler OnConnectedToRTKSource;
		public event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived;

		public string PhoneNumber
		{
			get { return m_strPhoneNumber; }
			set { m_strPhoneNumber = value; }
		}

		public DialUpProtocol Protocol
		{
			get { return m_eProtocol; }
			set { m_eProtocol = value; }
		}

		public IRealtimeCorrectionSettings RealtimeCorrectionSettings
		{
			get
			{
				// Created on first use, so the getter never returns null.
				if (m_CorrectionSettings == null)
					m_CorrectionSettings = new RealtimeCorrectionSettings();
				return m_CorrectionSettings;
			}
			set { m_CorrectionSettings = value; }
		}

		public RealtimeSourceConnectionType Type
		{
			get { return RealtimeSourceConnectionType.DialUp; }
		}

		/// <summary>
		/// Opens the phone's serial port service, dials and, once the call is up, reads the
		/// corrections on a separate thread.
		/// </summary>
		public void ActivateConnectionViaBluetooth(BluetoothConnection btConnection)
		{
			Stream stream;
			try
			{
				m_btSocket = btConnection.Device.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(c_strSerialPortServiceUuid));
				m_btSocket.Connect();
				stream = m_btSocket.InputStream;
			}
			catch (Exception ex)
			{
				log.Error("The phone could not be reached.", ex);
				// Disconnect drops a socket that was created but not connected, so the next
				// attempt starts with the field null.
				Disconnect();
				FireDeviceConnected(false);
				return;
			}
			// The device counts as reached before dialing; whether the call is answered is
			// reported later by the reading thread.
			FireDeviceConnected(true);
			Dial(m_btSocket.OutputStream, stream);
		}

		/// <summary>
		/// The internal modem answers only when it is switched on.
		/// </summary>
		public void ActivateConnectionViaInternalGSM(InternalGSMConnection gsmConnection)
		{
			if (!gsmConnection.IsModemON || !gsmConnection.OpenModemPort())
			{
				FireDeviceConnected(false);
				return;
			}
			FireDeviceConnected(true);
			// The answer counts as a connection only when it contains CONNECT; a null answer
			// counts as failure.
			string strAnswer = gsmConnection.SendCommand(string.Format("ATD{0}", m_strPhoneNumber), 60000);
			FireConnectedToRTKSource(strAnswer != null && strAnswer.Contains("CONNECT"));
		}

		public void Disconnect()
		{
			// Set before the socket closes so the reading thread treats the resulting exception as
			// a stop and does not log it.
			m_bStop = true;
			if (m_btSocket != null)
			{
				try { m_btSocket.Close(); } catch (Exception) { }
				m_btSocket = null;
			}
		}

		private void Dial(Stream output, Stream input)
		{
			// Cleared here so a stop left from an earlier call does not end the new session at
			// once.
			m_bStop = false;
			Thread thread = new Thread(() =>
			{
				try
				{
					byte[] cmd = Encoding.ASCII.GetBytes(string.Format("ATD{0}\r", m_strPhoneNumber));
					output.Write(cmd, 0, cmd.Length);
					StreamReader reader = new StreamReader(input, Encoding.ASCII);
					string strLine;
					// Replies are read line by line until CONNECT; NO CARRIER, BUSY or ERROR end
					// the wait early, and the end of the stream leaves strLine null, which counts
					// as no connection.
					while ((strLine = reader.ReadLine()) != null && !strLine.StartsWith("CONNECT"))
					{
						if (strLine.StartsWith("NO CARRIER") || strLine.StartsWith("BUSY") || strLine.StartsWith("ERROR"))
							break;
					}
					bool bConnected = strLine != null && strLine.StartsWith("CONNECT");
					FireConnectedToRTKSource(bConnected);
					byte[] buffer = new byte[1024];
					int nRead;
					while (bConnected && !m_bStop && (nRead = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						if (OnCorrectionDataReceived != null)
						{
							// Each chunk gets its own array because buffer is reused by the next
							// read.
							byte[] data = new byte[nRead];
							Array.Copy(buffer, data, nRead);
							OnCorrectionDataReceived(data, nRead);
						}
					}
				}
				catch (Exception ex)
				{
					if (!m_bStop)
						log.Error("The data call ended.", ex);
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private void FireDeviceConnected(bool bSuccess)
		{
			if (OnRealtimeDeviceConnected != null)
				OnRealtimeDeviceConnected(bSuccess);
		}

		private void FireConnectedToRTKSource(bool bSuccess)
		{
			if (OnConnectedToRTKSource != null)
				OnConnectedToRTKSource(bSuccess);
		}
	}
}
