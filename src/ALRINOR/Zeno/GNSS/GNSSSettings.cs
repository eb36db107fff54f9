/*
 * Holds three groups of engine settings (general, device and NMEA output intervals) and stores
 * them together as one XML file in a folder given at construction. Load reads that file if it
 * exists and replaces a group only when the formatter returns an object for it, so a group missing
 * from the file keeps its defaults. Save creates the folder if needed and overwrites the file with
 * a Root element that wraps the three groups, using the same element names Load looks for. Set and
 * Get reach only the cut-off angle by numeric ID and throw ArgumentException for any other ID. The
 * group objects are handed out by reference, so callers change them in place and must call Save to
 * keep the changes.
 */
using System;
using System.IO;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Settings of the GNSS measurement engine, kept in GNSSSettings.xml in the engine's settings
	/// folder. Set/Get reach single values by ID (15000: the cut-off angle in degrees).
	/// </summary>
	[Serializable]
	internal class GNSSSettings : ISurveyEngineSettings
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string c_strFile = "GNSSSettings.xml";
		internal const int c_nCutOffAngleID = 15000;

		/// <summary>
		/// Folder of the settings file; it need not exist until Save creates it.
		/// </summary>
		private string m_strPath;
		private GeneralSettings m_GeneralSettings = new GeneralSettings();
		private DeviceSettings m_DeviceSettings = new DeviceSettings();
		private NMEASettings m_NMEASettings = new NMEASettings();

		public GNSSSettings(string strPath)
		{
			m_strPath = strPath;
		}

		public GeneralSettings General { get { return m_GeneralSettings; } }
		public DeviceSettings Devices { get { return m_DeviceSettings; } }
		public NMEASettings NMEA { get { return m_NMEASettings; } }

		private string FilePath
		{
			get { return Path.Combine(m_strPath, c_strFile); }
		}

		public void Load()
		{
			// A missing file is not an error: every group keeps the values it was constructed
			// with.
			if (!File.Exists(FilePath))
				return;
			using (var oFile = File.Open(FilePath, FileMode.Open, FileAccess.Read))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateReader(oFile)))
				{
					// The same mapping goes to every Deserialize call and includes
					// GNSSDeviceSettings, the type of the object nested inside DeviceSettings.
					Type[] typemapping = new Type[] { typeof(GeneralSettings), typeof(DeviceSettings), typeof(GNSSDeviceSettings), typeof(NMEASettings) };
					GeneralSettings oGeneral = (GeneralSettings)oFormatter.Deserialize("GeneralSettings", typemapping);
					// A null result leaves the current group in place, so partly written files
					// still load the groups they contain.
					if (oGeneral != null)
						m_GeneralSettings = oGeneral;
					DeviceSettings oDevices = (DeviceSettings)oFormatter.Deserialize("DeviceSettings", typemapping);
					if (oDevices != null)
						m_DeviceSettings = oDevices;
					NMEASettings oNMEA = (NMEASettings)oFormatter.Deserialize("NMEASettings", typemapping);
					if (oNMEA != null)
						m_NMEASettings = oNMEA;
				}
			}
		}

		public void Save()
		{
			if (!Directory.Exists(m_strPath))
				Directory.CreateDirectory(m_strPath);
			// FileMode.Create truncates an existing file, so the three groups written below
			// replace all previous content.
			using (var oFile = File.Open(FilePath, FileMode.Create, FileAccess.Write))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateWriter(oFile)))
				{
					var writer = oFormatter.Writer;
					// The single Root element keeps the three sibling groups inside one
					// well-formed XML document.
					writer.WriteStartElement("Root");
					oFormatter.Serialize("GeneralSettings", m_GeneralSettings);
					oFormatter.Serialize("DeviceSettings", m_DeviceSettings);
					oFormatter.Serialize("NMEASettings", m_NMEASettings);
					writer.WriteEndElement();
					// Flushes buffered XML into the file stream before the formatter and the file
					// are disposed.
					writer.Flush();
				}
			}
		}

		/// <summary>
		/// The cut-off angle also goes to the connected receiver.
		/// </summary>
		public void Set(int nID, object objData)
		{
			switch (nID)
			{
				case c_nCutOffAngleID:
					m_GeneralSettings.CutOffAngle = Convert.ToDouble(objData);
					// When no device is connected or it lacks IGNSSDeviceConfiguration, the cast
					// gives null and only the stored value changes.
					IGNSSDeviceConfiguration config = GNSSMeasurementEngine.Device as IGNSSDeviceConfiguration;
					if (config != null)
						config.CutOffAngle = m_GeneralSettings.CutOffAngle;
					break;
				default:
					throw new ArgumentException(string.Format("Unknown setting {0}", nID));
			}
		}

		public void Get(int nID, out object objData)
		{
			switch (nID)
			{
				case c_nCutOffAngleID:
					// Returns the angle as a boxed double, whatever type Set was given.
					objData = m_GeneralSettings.CutOffAngle;
					break;
				default:
					throw new ArgumentException(string.Format("Unknown setting {0}", nID));
			}
		}

		[Serializable]
		public class GeneralSettings
		{
			public bool LogRawData { get; set; }
			/// <summary>
			/// Default of 10 degrees applies until Load or Set replaces it.
			/// </summary>
			public double CutOffAngle { get; set; } = 10.0;
		}

		[Serializable]
		public class DeviceSettings
		{
			/// <summary>
			/// Always present and read-only from outside, so callers change the device settings
			/// through this one instance.
			/// </summary>
			private GNSSDeviceSettings m_GNSSSettings = new GNSSDeviceSettings();

			public GNSSDeviceSettings GNSSSettings { get { return m_GNSSSettings; } }
		}

		[Serializable]
		public class GNSSDeviceSettings
		{
			public GNSSAntennaCode LastUsedAntenna { get; set; } = GNSSAntennaCode.Unknown;
			public Guid LastUsedDriverID { get; set; }
		}

		/// <summary>
		/// Output interval in seconds per NMEA message (0: off), named after NMEAMessageType.
		/// </summary>
		[Serializable]
		public class NMEASettings
		{
			/// <summary>
			/// Every interval starts at 0, which switches that sentence off until a value is set or
			/// loaded.
			/// </summary>
			public double GGAInterval { get; set; }
			public double GLLInterval { get; set; }
			public double GSAInterval { get; set; }
			public double GSVInterval { get; set; }
			public double RMCInterval { get; set; }
			public double VTGInterval { get; set; }
			public double RMEInterval { get; set; }
			public double GGQInterval { get; set; }
			public double GSTInterval { get; set; }
			public double LLQInterval { get; set; }
			public double ZDAInterval { get; set; }
		}
	}
}
