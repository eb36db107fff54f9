/*
 * Holds the settings of one realtime correction profile and stores them as XML in the file named
 * by FileName. Load reads the file into a temporary profile and copies its fields into this one,
 * because the file name is not serialized and must stay; the stored ID then replaces the one made
 * at construction. Activate and Deactivate switch the Active flag, and Deactivate also disconnects
 * the device.
 */
using System;
using System.IO;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// A realtime correction profile: its name and the device with the connections that bring the
	/// corrections. Each profile is kept in its own XML file (FileName).
	/// </summary>
	[Serializable]
	internal class RealtimeProfile : IRealtimeProfile
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Each new instance gets a fresh ID; Load replaces it with the stored one.
		/// </summary>
		private Guid m_ID = Guid.NewGuid();
		private bool m_bAuto;
		private bool m_bActive;
		private bool m_bLocked;
		private string m_strName;
		private string m_strDescription;
		private IRealtimeDevice m_rtDevice;

		/// <summary>
		/// Not stored in the file, so it must be set through the constructor or FileName before
		/// Load or Save.
		/// </summary>
		[NonSerialized]
		private string m_strFileName;

		public RealtimeProfile()
		{
		}

		public RealtimeProfile(string strFileName)
		{
			m_strFileName = strFileName;
		}

		public Guid ID { get { return m_ID; } }
		public bool Auto { get { return m_bAuto; } set { m_bAuto = value; } }
		public bool Active { get { return m_bActive; } set { m_bActive = value; } }
		public bool Locked { get { return m_bLocked; } set { m_bLocked = value; } }
		public string Name { get { return m_strName; } set { m_strName = value; } }
		public string FileName { get { return m_strFileName; } set { m_strFileName = value; } }
		public string Description { get { return m_strDescription; } set { m_strDescription = value; } }
		public IRealtimeDevice Device { get { return m_rtDevice; } set { m_rtDevice = value; } }

		/// <summary>
		/// The kind of profile follows from the connection that brings the corrections.
		/// </summary>
		public RealtimeProfileType Type
		{
			get
			{
				// No device or no source connection gives Unknown; so does any source type not
				// listed below.
				if (m_rtDevice == null || m_rtDevice.SourceConnection == null)
					return RealtimeProfileType.Unknown;
				switch (m_rtDevice.SourceConnection.Type)
				{
					case RealtimeSourceConnectionType.Internet: return RealtimeProfileType.Internet;
					case RealtimeSourceConnectionType.DialUp: return RealtimeProfileType.DialUp;
					case RealtimeSourceConnectionType.Radio: return RealtimeProfileType.Radio;
					case RealtimeSourceConnectionType.SBAS: return RealtimeProfileType.SBAS;
				}
				return RealtimeProfileType.Unknown;
			}
		}

		public void Load()
		{
			// A missing file throws from File.Open; a file without a profile throws
			// InvalidDataException.
			using (var oFile = File.Open(m_strFileName, FileMode.Open, FileAccess.Read))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateReader(oFile)))
				{
					RealtimeProfile oProfile = (RealtimeProfile)oFormatter.Deserialize("RealtimeProfile", new Type[] { typeof(RealtimeProfile) });
					if (oProfile == null)
						throw new InvalidDataException(string.Format("{0} holds no realtime profile.", m_strFileName));
					m_ID = oProfile.m_ID;
					m_bAuto = oProfile.m_bAuto;
					m_bActive = oProfile.m_bActive;
					m_bLocked = oProfile.m_bLocked;
					m_strName = oProfile.m_strName;
					m_strDescription = oProfile.m_strDescription;
					m_rtDevice = oProfile.m_rtDevice;
				}
			}
		}

		public void Save()
		{
			string strDir = Path.GetDirectoryName(m_strFileName);
			// The folder is created when missing; a name with no folder part writes to the working
			// directory.
			if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
				Directory.CreateDirectory(strDir);
			using (var oFile = File.Open(m_strFileName, FileMode.Create, FileAccess.Write))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateWriter(oFile)))
				{
					oFormatter.Serialize("RealtimeProfile", this);
				}
			}
		}

		public void Activate()
		{
			m_bActive = true;
		}

		/// <summary>
		/// A profile that stops being the current one closes its connection.
		/// </summary>
		public void Deactivate()
		{
			m_bActive = false;
			try
			{
				// Only a connected device is disconnected, and a failure is logged, so the profile
				// still ends up inactive.
				if (m_rtDevice != null && m_rtDevice.IsConnected())
					m_rtDevice.Disconnect();
			}
			catch (Exception ex)
			{
				log.Error(null, ex);
			}
		}

		public override string ToString()
		{
			return m_strName;
		}
	}
}
