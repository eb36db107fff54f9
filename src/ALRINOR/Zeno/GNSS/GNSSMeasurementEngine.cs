using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using log4net;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// The GNSS measurement engine: holds the receiver, the raw-data logger, the settings, the
	/// realtime profiles and data servers, and connects the current profile's correction source to
	/// the receiver. GNSSSurveyEngine forwards to it.
	/// </summary>
	internal static partial class GNSSMeasurementEngine
	{
		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public delegate void OnRTKConnectedEventHandler();
		public delegate void OnRTKDisconnectedEventHandler();

		public static event OnRTKConnectedEventHandler OnRTKConnected;
		public static event OnRTKDisconnectedEventHandler OnRTKDisconnected;

		private static bool m_bEngineReady;
		private static string m_strSettingsPath;
		private static IGNSSDevice m_gnssDevice;
		private static GNSSSettings m_gnssSettings;
		private static RealtimeProfileManager m_profileManager;
		private static RealtimeDataServerManager m_dataServerManager;
		private static ISurveyDeviceDriverFactory m_surveyDeviceDriverFactory;
		private static IRealtimeDevice m_rtConnectedDevice;
		private static IQualityGatesInspector m_qualityGatesInspector;
		private static CultureInfo m_currentUICulture = CultureInfo.CurrentUICulture;

		/// <summary>
		/// The folder for the engine's settings, profiles and servers; by default
		/// Alrinor Valleren/Zeno/Settings in the application's files.
		/// </summary>
		internal static string SettingsPath
		{
			get
			{
				if (m_strSettingsPath == null)
					m_strSettingsPath = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Alrinor Valleren", "Zeno", "Settings");
				return m_strSettingsPath;
			}
			set
			{
				m_strSettingsPath = value;
				m_gnssSettings = null;
				m_profileManager = null;
				m_dataServerManager = null;
			}
		}

		internal static ProductType ApplicationType { get; set; }

		/// <summary>
		/// True when the receiver drivers write a log file of the receiver's messages.
		/// </summary>
		internal static bool LogfileRequired { get; set; }

		internal static ISpatialReference SpatialReference { get; set; }

		internal static IDatumTransformation DatumTransformation { get; set; }

		/// <summary>
		/// The check of positions against the accuracy limits; the engine's own one unless another
		/// is set.
		/// </summary>
		internal static IQualityGatesInspector QualityGatesInspector
		{
			get
			{
				if (m_qualityGatesInspector == null)
					m_qualityGatesInspector = new QualityGatesInspector();
				return m_qualityGatesInspector;
			}
			set
			{
				m_qualityGatesInspector = value;
			}
		}

		internal static object StatusBar { get; set; }

		internal static CultureInfo CurrentUICulture
		{
			get { return m_currentUICulture; }
			set { m_currentUICulture = value; }
		}

		internal static IGNSSDevice Device
		{
			get
			{
				return m_gnssDevice;
			}
			set
			{
				ISurveyDeviceEvents events = m_gnssDevice as ISurveyDeviceEvents;
				if (events != null)
				{
					events.OnConnected -= Device_OnConnected;
					events.OnDisconnected -= Device_OnDisconnected;
				}
				m_gnssDevice = value;
				IGNSSDeviceConfiguration config = m_gnssDevice as IGNSSDeviceConfiguration;
				if (config != null && m_gnssSettings != null)
					config.CutOffAngle = m_gnssSettings.General.CutOffAngle;
				events = m_gnssDevice as ISurveyDeviceEvents;
				if (events != null)
				{
					events.OnConnected += Device_OnConnected;
					events.OnDisconnected += Device_OnDisconnected;
				}
				((GNSSDataLogger)DataLogger).Device = m_gnssDevice;
				GNSSSurveyEngine.GetInstance().FireOnSurveyDeviceChanged(m_gnssDevice);
			}
		}

		internal static GNSSSettings Settings
		{
			get
			{
				if (m_gnssSettings == null)
				{
					m_gnssSettings = new GNSSSettings(SettingsPath);
					try
					{
						m_gnssSettings.Load();
					}
					catch (Exception ex)
					{
						log.Error("Exception in Settings.Load().", ex);
					}
				}
				return m_gnssSettings;
			}
		}

		private static IGNSSRawDataLogging m_dataLogger;

		/// <summary>
		/// The raw-data logger of the receiver's observations, made on first use by the logger's
		/// part of the engine (GNSSMeasurementEngine.DataLogger.cs).
		/// </summary>
		internal static IGNSSRawDataLogging DataLogger
		{
			get
			{
				if (m_dataLogger == null)
					CreateDataLogger(ref m_dataLogger);
				return m_dataLogger;
			}
		}

		static partial void CreateDataLogger(ref IGNSSRawDataLogging dataLogger);

		internal static RealtimeProfileManager ProfileManager
		{
			get
			{
				if (m_profileManager == null)
				{
					m_profileManager = new RealtimeProfileManager(Path.Combine(SettingsPath, "RealtimeProfiles"));
					m_profileManager.Load();
				}
				return m_profileManager;
			}
		}

		internal static RealtimeDataServerManager RealtimeDataServerManager
		{
			get
			{
				if (m_dataServerManager == null)
				{
					m_dataServerManager = new RealtimeDataServerManager(Path.Combine(SettingsPath, "RealtimeDataServers.xml"));
					try
					{
						m_dataServerManager.Load();
					}
					catch (Exception ex)
					{
						log.Error("The realtime data servers could not be read.", ex);
					}
				}
				return m_dataServerManager;
			}
		}

		internal static ISurveyDeviceDriverFactory SurveyDeviceDriverFactory
		{
			get
			{
				if (m_surveyDeviceDriverFactory == null)
					m_surveyDeviceDriverFactory = new SurveyDeviceDriverFactory();
				return m_surveyDeviceDriverFactory;
			}
		}

		internal static ISurveyDeviceDriver GetSurveyDeviceDriver(ISurveyDevice surveyDevice)
		{
			try
			{
				ISurveyDevice2 device2 = surveyDevice as ISurveyDevice2;
				if (device2 != null)
				{
					foreach (ISurveyDeviceDriver d in SurveyDeviceDriverFactory.GetDrivers(SurveyDeviceDriverType.GNSS))
					{
						if (d.ID == device2.DriverID)
							return d;
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(null, ex);
			}
			return null;
		}

		/// <summary>
		/// Creates the settings folder, reads settings, profiles and servers. The built-in SBAS
		/// profile is made when there is no profile yet.
		/// </summary>
		internal static void Startup(IntPtr hwndParent, Int32 LCID)
		{
			log.Info("Starting GNSS MeasurementEngine...");
			if (IsEngineReady())
			{
				log.Info("GNSS MeasurementEngine is already running!");
				return;
			}
			if (!Directory.Exists(SettingsPath))
				Directory.CreateDirectory(SettingsPath);
			if (LCID != 0)
				m_currentUICulture = new CultureInfo(LCID);

			GNSSSettings settings = Settings;
			RealtimeProfileManager profiles = ProfileManager;
			if (profiles.Count == 0)
			{
				IRealtimeProfile sbas = profiles.CreateProfile();
				sbas.Name = "SBAS";
				sbas.Locked = true;
				sbas.Device = new SBASDevice();
				profiles.InsertProfile(0, sbas);
				sbas.Save();
			}
			if (profiles.CurrentProfile == null)
				profiles.CurrentProfile = profiles[0];
			// The receiver of the last used driver, else the handheld's own, is the engine's device
			// from the start; connecting it is the user's step.
			if (m_gnssDevice == null)
			{
				Guid driverId = settings.Devices.GNSSSettings.LastUsedDriverID;
				ISurveyDeviceDriver driver = SurveyDeviceDriverFactory.GetDriverByID(driverId != Guid.Empty ? driverId : AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20);
				if (driver != null)
					Device = driver.CreateDevice() as IGNSSDevice;
			}
			RealtimeDataServerManager servers = RealtimeDataServerManager;

			m_bEngineReady = true;
			log.Info("GNSS MeasurementEngine was started successfully!");
		}

		internal static void Shutdown()
		{
			try
			{
				DisconnectRTKSource();
				if (m_gnssSettings != null)
					m_gnssSettings.Save();
			}
			catch (Exception ex)
			{
				log.Error(null, ex);
			}
			m_bEngineReady = false;
		}

		internal static bool IsEngineReady()
		{
			return m_bEngineReady;
		}

		/// <summary>
		/// Connects the correction source of the current profile and hands it to the receiver,
		/// which then takes the corrections it receives.
		/// </summary>
		internal static void ConnectRTKSource()
		{
			IRealtimeProfile profile = ProfileManager.CurrentProfile;
			if (profile == null || profile.Device == null)
				throw new InvalidOperationException("There is no realtime profile to connect.");
			if (m_rtConnectedDevice != null)
				DisconnectRTKSource();

			IRealtimeDevice rtDevice = profile.Device;
			// A device left connected (the profile wizard's connection test) is disconnected
			// first, so one session runs. Disconnect drops every subscriber, so it comes before
			// the handlers below are attached.
			if (rtDevice.IsConnected())
				rtDevice.Disconnect();
			m_rtConnectedDevice = rtDevice;
			rtDevice.OnConnected += RealtimeDevice_OnConnected;
			rtDevice.OnDisconnected += RealtimeDevice_OnDisconnected;
			IGNSSDeviceConfiguration config = m_gnssDevice as IGNSSDeviceConfiguration;
			if (config != null)
				config.RealtimeDevice = rtDevice;
			rtDevice.Connect();
		}

		internal static void DisconnectRTKSource()
		{
			IRealtimeDevice rtDevice = m_rtConnectedDevice;
			if (rtDevice == null)
				return;
			try
			{
				if (rtDevice.IsConnected())
					rtDevice.Disconnect();
			}
			finally
			{
				rtDevice.OnConnected -= RealtimeDevice_OnConnected;
				rtDevice.OnDisconnected -= RealtimeDevice_OnDisconnected;
				IGNSSDeviceConfiguration config = m_gnssDevice as IGNSSDeviceConfiguration;
				if (config != null && config.RealtimeDevice == rtDevice)
					config.RealtimeDevice = null;
				m_rtConnectedDevice = null;
			}
		}

		internal static bool IsRTKSourceConnected()
		{
			return m_rtConnectedDevice != null && m_rtConnectedDevice.IsConnected();
		}

		private static void Device_OnConnected()
		{
			GNSSSurveyEngine.GetInstance().FireOnSurveyDeviceConnected();
		}

		private static void Device_OnDisconnected()
		{
			GNSSSurveyEngine.GetInstance().FireOnSurveyDeviceDisconnected();
		}

		private static void RealtimeDevice_OnConnected()
		{
			if (OnRTKConnected != null)
				OnRTKConnected();
		}

		private static void RealtimeDevice_OnDisconnected()
		{
			if (OnRTKDisconnected != null)
				OnRTKDisconnected();
		}

		/// <summary>
		/// Searches the receiver again: the current one is disconnected and connected anew.
		/// </summary>
		internal static bool SearchAntenna()
		{
			if (m_gnssDevice == null)
				return false;
			RestartAntenna();
			return m_gnssDevice.IsConnected();
		}

		internal static void RestartAntenna()
		{
			if (m_gnssDevice == null)
				return;
			if (m_gnssDevice.IsConnected())
				m_gnssDevice.Disconnect();
			m_gnssDevice.Connect();
		}

		internal static void ShowSettingsDialog(object Owner)
		{
		}

		internal static void ShowAboutDialog()
		{
		}
	}
}
