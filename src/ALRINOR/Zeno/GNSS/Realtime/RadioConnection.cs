using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;



namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Realtime connection class to read data from radio
	/// </summary>
	[XmlTypeAttribute( TypeName = "RadioConnection", Namespace = "ALRINOR.Devices.GNSS.Realtime" )]
	[Serializable()]
	internal class RadioConnection : IRealtimeSourceConnection
	{
		/// <summary>
		/// Gets the correction settings.
		/// </summary>
		/// <value>The correction settings.</value>
		public IRealtimeCorrectionSettings RealtimeCorrectionSettings 
		{
			// Never returns null: the first read creates default settings with RTCM 3.1 as the
			// data format, so a connection loaded without settings still has a usable format.
			get
			{
				if( m_CorrectionSettings == null )
				{
					m_CorrectionSettings = new RealtimeCorrectionSettings();
					m_CorrectionSettings.DataFormat = RTKDataFormat.RTCM_v3;
				}

				return m_CorrectionSettings;
			}

			set
			{
				// Assigning null is allowed; the next read then replaces it with fresh RTCM 3.1
				// defaults rather than returning null.
				m_CorrectionSettings = value;
			}
		}

		/// <summary>
		/// Get/set the radio device type
		/// </summary>
		public RadioDeviceType DeviceType
		{
			get
			{
				return m_enDeviceType;
			}
			set
			{
				m_enDeviceType = value;
			}
		}

		/// <summary>
		/// Get/set the base station ID
		/// </summary>
		public string BaseStationID
		{
			get
			{
				return m_strBaseStationID;
			}
			set
			{
				m_strBaseStationID = value;
			}
		}

		/// <summary>
		/// Get the connection type
		/// </summary>
		public RealtimeSourceConnectionType Type
		{
			// Fixed per class, has no setter and is not written to XML, so a saved connection
			// records no type of its own.
			get{ return RealtimeSourceConnectionType.Radio; }
		}

		[XmlElementAttribute( ElementName = "DeviceType")]
		private RadioDeviceType m_enDeviceType;

		[XmlElementAttribute( ElementName = "BaseStationID" )]
		private string m_strBaseStationID;

		/// <summary>
		/// Declared as the interface type, so the XML serializer has to be able to handle whatever
		/// concrete settings object is stored here.
		/// </summary>
		[XmlElementAttribute( ElementName = "CorrectionSettings" )]
		private IRealtimeCorrectionSettings m_CorrectionSettings;
	}

}
