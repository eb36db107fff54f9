using System;
using ALRINOR.Zeno.Devices;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Source connection to a realtime data server over the internet. The server (and its NTRIP
	/// mountpoint) is what the MobilePhone device connects to.
	/// </summary>
	[Serializable]
	internal class InternetConnection : IRealtimeSourceConnection
	{
		private RealtimeDataServer m_rtServer;
		private string m_strMountpointID;
		private IRealtimeCorrectionSettings m_CorrectionSettings;
		private RealtimeDeviceType m_eDeviceType;
		private InternetConnectionType m_eConnectionType;

		public event MobilePhone.OnDeviceConnectedEventHandler OnRealtimeDeviceConnected;

		public InternetConnection()
		{
			m_eConnectionType = InternetConnectionType.AccessPointName;
		}

		public RealtimeDataServer Server
		{
			get { return m_rtServer; }
			set { m_rtServer = value; }
		}

		public string MountpointID
		{
			get { return m_strMountpointID; }
			set { m_strMountpointID = value; }
		}

		public IRealtimeCorrectionSettings RealtimeCorrectionSettings
		{
			get
			{
				if (m_CorrectionSettings == null)
					m_CorrectionSettings = new RealtimeCorrectionSettings();
				return m_CorrectionSettings;
			}
			set { m_CorrectionSettings = value; }
		}

		public RealtimeDeviceType DeviceType
		{
			get { return m_eDeviceType; }
			set { m_eDeviceType = value; }
		}

		public InternetConnectionType ConnectionType
		{
			get { return m_eConnectionType; }
			set { m_eConnectionType = value; }
		}

		public RealtimeSourceConnectionType Type
		{
			get { return RealtimeSourceConnectionType.Internet; }
		}

		/// <summary>
		/// The phone's data link is brought up by the phone itself; the link is reported as up.
		/// </summary>
		public void ActivateConnectionViaBluetooth(BluetoothConnection btConnection)
		{
			FireDeviceConnected(btConnection != null && btConnection.Device != null);
		}

		public void ActivateConnectionViaInternalModem(InternalGSMConnection gsmConnection)
		{
			FireDeviceConnected(gsmConnection != null && gsmConnection.IsModemON);
		}

		public void Disconnect()
		{
		}

		protected void FireDeviceConnected(bool bSuccess)
		{
			if (OnRealtimeDeviceConnected != null)
				OnRealtimeDeviceConnected(bSuccess);
		}
	}

	/// <summary>
	/// Internet connection over the link the handheld already has (its own network).
	/// </summary>
	[Serializable]
	internal class InternetConnectionActive : InternetConnection
	{
		public InternetConnectionActive()
		{
			ConnectionType = InternetConnectionType.Active;
		}
	}
}
