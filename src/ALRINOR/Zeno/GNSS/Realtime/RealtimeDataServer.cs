using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Access to a RTK Network server or Support Computer that delivers 
	/// post processed GNSS data
	/// </summary>
	[XmlTypeAttribute( TypeName = "RealtimeDataServer", Namespace = "ALRINOR.Devices.GNSS.Realtime" )]
	[Serializable]
	internal class RealtimeDataServer : ICloneable
	{
		/// <summary>
		/// Get/set the data server name
		/// </summary>
		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				m_strName = value;
				// Every editable setting except Type stamps the modification time, so
				// ModificationDate reflects the last change to connection details.
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get/set the server address
		/// </summary>
		public string Address
		{
			get
			{
				return m_strAddress;
			}
			set
			{
				m_strAddress = value;
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get/set the user id (requited for NTRIP)
		/// </summary>
		public string UserID
		{
			get
			{
				return m_strUserID;
			}
			set
			{
				m_strUserID = value;
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get/set the server password (requited for NTRIP)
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
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get/set the  TCP server port
		/// </summary>
		public int PortNumber
		{
			get
			{
				return m_nPortNumber;
			}
			set
			{
				m_nPortNumber = value;
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Use NTRIP protocol to access server
		/// </summary>
		public bool UseNTRIP
		{
			get
			{
				return m_bUseNtrip;
			}
			set
			{
				m_bUseNtrip = value;
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get/set the mount point ID
		/// </summary>
		public string MountpointID
		{
			get
			{
				return m_strMountpointId;
			}
			set
			{
				m_strMountpointId = value;
				m_dtModificationDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Get the last modification date
		/// </summary>
		public DateTime ModificationDate
		{
			get
			{
				// There is no setter, so outside code cannot set this value directly; only the
				// setters above update it.
				return m_dtModificationDate;
			}
		}

		/// <summary>
		/// Get/set the data server type
		/// </summary>
		public RealtimeDataServerType Type
		{
			get
			{
				return m_eDataServerType;
			}
			set
			{
				m_eDataServerType = value;
			}
		}

		/// <summary>
		/// Identity used by Equals and GetHashCode; it is generated once per new instance and kept
		/// through XML.
		/// </summary>
		public Guid ID
		{
			get { return m_ID; }
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Equality depends only on ID, so two servers with identical settings but different IDs
		/// are not equal, and a clone equals its source.
		/// </summary>
		public override bool Equals( object obj )
		{
			if( obj == null ) return false;
			RealtimeDataServer pMountPoint = obj as RealtimeDataServer;
			if( pMountPoint == null ) return false; 
			return ID.CompareTo( pMountPoint.ID ) == 0;
		}

		public override int GetHashCode()
		{
			return m_ID.GetHashCode();
		}

		#region ICloneable Members

		public object Clone()
		{
			// The clone keeps the same ID, so it compares equal to the original and collides with
			// it in sets or dictionaries.
			return this.MemberwiseClone();
		}

		#endregion

		#region Fields

		[XmlElementAttribute( ElementName = "ID" )]
		private Guid m_ID = Guid.NewGuid();

		/// <summary>
		/// NTRIP is on by default for new servers.
		/// </summary>
		[XmlElementAttribute( ElementName = "UseNTRIP" )]
		private bool m_bUseNtrip = true;

		/// <summary>
		/// Starts at the creation time; every setter except Type moves it forward.
		/// </summary>
		[XmlElementAttribute( ElementName = "ModificationDate" )]
		protected DateTime m_dtModificationDate = DateTime.Now;

		[XmlElementAttribute( ElementName = "Type" )]
		private RealtimeDataServerType m_eDataServerType = RealtimeDataServerType.Unknown;

		[XmlElementAttribute( ElementName = "Name" )]
		private string m_strName;

		[XmlElementAttribute( ElementName = "Address" )]
		private string m_strAddress;

		[XmlElementAttribute( ElementName = "UserID" )]
		private string m_strUserID;

		[XmlElementAttribute( ElementName = "Password" )]
		private string m_strPassword;

		[XmlElementAttribute( ElementName = "PortNumber" )]
		private int m_nPortNumber;

		[XmlElementAttribute( ElementName = "MountpointID" )]
		private string m_strMountpointId;

		#endregion
	}
}
