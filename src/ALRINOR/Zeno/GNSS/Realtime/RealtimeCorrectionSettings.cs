using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;



namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Settings to gain access to a server that holds correction data
	/// </summary>
	[XmlTypeAttribute( TypeName = "RealtimeCorrectionSettings", Namespace = "ALRINOR.Devices.GNSS.Realtime" )]
	[Serializable]
	internal class RealtimeCorrectionSettings : IRealtimeCorrectionSettings, ICloneable
	{
		#region ICloneable Members

		/// <summary>
		/// Create a clone of these settings
		/// </summary>
		public object Clone()
		{
			// Shallow copy; every field is a value type or an immutable string, so the clone
			// shares no mutable state with the original.
			return this.MemberwiseClone();
		}

		#endregion

		/// <summary>
		/// Get/set the network type
		/// </summary>
		public RTKNetworkType NetworkType
		{
			get
			{
				return m_eNetworkType;
			}
			set
			{
				m_eNetworkType = value;
			}
		}

		/// <summary>
		/// Get/set the flag to send user id
		/// </summary>
		public bool SendUserID
		{
			get
			{
				return m_bSendUserID;
			}
			set
			{
				m_bSendUserID = value;
			}
		}

		/// <summary>
		/// Get/set the user ID
		/// </summary>
		public string UserID
		{
			get
			{
				return m_strUserID1;
			}
			set
			{
				m_strUserID1 = value;
			}
		}

		/// <summary>
		/// Get/set the password
		/// </summary>
		public string Password
		{
			get
			{
				return m_strPassword;
			}
			set
			{
				m_strPassword = value;
			}
		}

		/// <summary>
		/// Get/set the protocol to exchange raw data
		/// </summary>
		public RTKDataFormat DataFormat
		{
			get
			{
				return m_eDataFormat;
			}
			set
			{
				m_eDataFormat = value;
			}
		}

		/// <summary>
		/// Get/set the state of auto dial function
		/// </summary>
		public bool EnableAutoDial
		{
			get
			{
				return m_bEnableAutoDial;
			}
			set
			{
				m_bEnableAutoDial = value;
			}
		}

		/// <summary>
		/// Name of the reference antenna
		/// </summary>
		public string ReferenceAntennaName
		{
			get
			{
				return m_strRefAntennaName;
			}

			set
			{
				m_strRefAntennaName = value;
			}
		}

		/// <summary>
		/// The element name "UserID1" is kept apart from the property name UserID so that saved
		/// files keep the same layout.
		/// </summary>
		[XmlElementAttribute( ElementName = "UserID1" )]
		private string m_strUserID1;

		/// <summary>
		/// The password is stored under the element name "UserID2"; renaming this element would
		/// stop existing saved files from loading the password.
		/// </summary>
		[XmlElementAttribute( ElementName = "UserID2" )]
		private string m_strPassword;

		[XmlElementAttribute( ElementName = "SendUserID" )]
		private bool m_bSendUserID;

		[XmlElementAttribute( ElementName = "EnableAutoDial" )]
		private bool m_bEnableAutoDial;

		[XmlElementAttribute( ElementName = "RTKDataFormat" )]
		private RTKDataFormat m_eDataFormat;

		[XmlElementAttribute( ElementName = "NetworkType" )]
		private RTKNetworkType m_eNetworkType;

		[XmlElementAttribute( ElementName = "ReferenceAntennaName" )]
		private string m_strRefAntennaName;
	}

}
