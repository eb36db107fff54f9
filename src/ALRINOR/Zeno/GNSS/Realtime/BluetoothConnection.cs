using System;
using Android.Bluetooth;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Device connection over Bluetooth: the paired device that carries the corrections (a radio or
	/// a phone). The address is what is stored; the device is looked up again after loading.
	/// </summary>
	[Serializable]
	internal class BluetoothConnection : IRealtimeDeviceConnection
	{
		private string m_strAddress;

		[NonSerialized]
		private BluetoothDevice m_btDevice;

		public BluetoothDevice Device
		{
			get
			{
				if (m_btDevice == null && !string.IsNullOrEmpty(m_strAddress) && BluetoothAdapter.DefaultAdapter != null)
					m_btDevice = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(m_strAddress);
				return m_btDevice;
			}
			set
			{
				m_btDevice = value;
				m_strAddress = (value != null) ? value.Address : null;
			}
		}

		public RealtimeDeviceConnectionType Type
		{
			get { return RealtimeDeviceConnectionType.Bluetooth; }
		}
	}
}
