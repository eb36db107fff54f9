/*
 * Static, process-wide engine state for a distance-measuring device: the active device, settings
 * kept under the application data folder, and a driver factory. The static constructor builds the
 * settings path. Startup then creates that directory, loads the settings and sets the ready flag,
 * and Shutdown clears the flag again. The two driver lookups search the factory's
 * measurement-device drivers, one by exact runtime type and one by driver ID. Both return null
 * when nothing matches or when any exception occurs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using log4net;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.Disto
{
    internal class DistoMeasurementEngine
    {
        private static IntPtr m_hwndParent;
        private static bool m_bEngineReady;
        private static bool m_bCfgFileExists = false;

        private static string m_strSettingsPath;

        private static IDistoDevice m_distoDevice = null;
        private static DistoSettings m_distoSettings = null;
        private static ISurveyDeviceDriverFactory m_surveyDeviceDriverFactory = null;
        private static string m_strDirSep = Path.DirectorySeparatorChar.ToString();

        private static ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Runs once, before any member of the class is first used. If it fails, the error is
        /// logged and m_strSettingsPath stays null; Startup's CreateDirectory then throws, and
        /// Startup logs and rethrows that exception.
        /// </summary>
        static DistoMeasurementEngine()
        {
            try
            {
                string strApplicationDataFolder = SysUtil.ApplicationDataFolder;
                m_bCfgFileExists = File.Exists(string.Format("{0}Alrinor Valleren{1}AlrinorSurveyEngines.log.config",
                    strApplicationDataFolder, m_strDirSep));
                // Example: with folder "/data/files" and separator "/", the path becomes
                // "/data/files/./Alrinor Valleren/Zeno/Settings".
                m_strSettingsPath = string.Format("{0}{1}.{1}Alrinor Valleren{1}Zeno{1}Settings", strApplicationDataFolder, m_strDirSep);
            }
            catch(Exception ex)
            {
                log.Error("Failed to initialize MeasurementEngine.", ex);
            }
        }

        /// <summary>
        /// Compares each driver's runtime type with t for exact equality, so a subclass of t does
        /// not match. Exceptions from the factory are swallowed and give null.
        /// </summary>
        internal static ISurveyDeviceDriver GetSurveyDeviceDriver(Type t)
        {
            ISurveyDeviceDriver driver = null;
            try
            {
                var listDrivers = SurveyDeviceDriverFactory.GetDrivers(SurveyDeviceDriverType.MeasurementDevice);
                // A non-matching driver is reset to null, so the loop stops at the first match and
                // a null result means no driver matched.
                for (int i = 0; i < listDrivers.Count && driver == null; i++)
                {
                    driver = listDrivers[i];
                    if (driver.GetType() != t) driver = null;
                }
            }
            catch (Exception) { }
            return driver;
        }
        /// <summary>
        /// Only a device implementing ISurveyDevice2 carries a DriverID to match on. A null device,
        /// or any other kind of device, yields null without asking the factory.
        /// </summary>
        internal static ISurveyDeviceDriver GetSurveyDeviceDriver(ISurveyDevice surveyDevice)
        {
            ISurveyDeviceDriver driver = null;
            try
            {
                ISurveyDevice2 device2 = surveyDevice as ISurveyDevice2;
                if (device2 != null)
                {
                    var listDrivers = SurveyDeviceDriverFactory.GetDrivers(SurveyDeviceDriverType.MeasurementDevice);
                    for (int i = 0; i < listDrivers.Count && driver == null; i++)
                    {
                        driver = listDrivers[i];
                        if (driver.ID != device2.DriverID) driver = null;
                    }
                }
            }
            catch (Exception)
            {
            }

            return driver;
        }

        /// <summary>
        /// The factory is created on the first read and the same instance is reused for every later
        /// lookup.
        /// </summary>
        internal static ISurveyDeviceDriverFactory SurveyDeviceDriverFactory
        {
            get
            {
                if (m_surveyDeviceDriverFactory == null)
                    m_surveyDeviceDriverFactory = new SurveyDeviceDriverFactory();
                return m_surveyDeviceDriverFactory;
            }
        }

        /// <summary>
        /// Reading the property builds a DistoSettings for m_strSettingsPath if none is held, but
        /// does not load it; Startup calls Load. Assigning null makes the next read build a fresh
        /// instance.
        /// </summary>
        internal static DistoSettings Settings
        {
            get
            {
                if (m_distoSettings == null)
                    m_distoSettings = new DistoSettings(m_strSettingsPath);
                return m_distoSettings;
            }
            set
            {
                m_distoSettings = value;
            }
        }

        /// <summary>
        /// Steps run in this order: ready check, store the parent window, ensure the settings
        /// directory exists, then load settings. A failure in Settings.Load is only logged, and the
        /// engine still becomes ready. Any other failure is logged and rethrown, leaving the ready
        /// flag false.
        /// </summary>
        internal static void Startup(IntPtr hwndParent, Int32 LCID)
        {
            try
            {
                log.Info("Starting Disto MeasurementEngine...");
                // A repeated call returns here, so its hwndParent is not stored.
                if (IsEngineReady())
                {
                    log.Info("Disto MeasurementEngine is already running!");
                    return;
                }
                IsLicensed();
                m_hwndParent = hwndParent;

                if (!Directory.Exists(m_strSettingsPath))
                { //If it doesn't exist, create it in appdata folder
                    Directory.CreateDirectory(m_strSettingsPath);
                }
                try
                {
                    Settings.Load();
                }
                catch (Exception ex)
                {
                    log.Error("Exception in Settings.Load()." + ex.ToString());
                }
                m_bEngineReady = true;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
                throw;
            }
            log.Info("Disto MeasurementEngine was started successfully!");
        }

        internal static bool IsLicensed()
        {
            return true;
        }
        internal static bool IsEngineReady()
        {
            return m_bEngineReady;
        }

        internal static IDistoDevice Device
        {
            get
            {
                return m_distoDevice;
            }
            set
            {
                m_distoDevice = value;
            }
        }

        internal static void ShowSettingsDialog(object Owner)
        {
        }

        /// <summary>
        /// Only the ready flag is cleared. The device, settings and factory objects stay, and a
        /// later Startup reloads into the same settings instance.
        /// </summary>
        internal static void Shutdown()
        {
            m_bEngineReady = false;
        }

        internal static void ActivateDevice( IntPtr hwnd)
        {
        }

        internal static void ShowSetupWizard(IntPtr hwnd)
        {
        }

        internal static void ShowSetupInfoDialog(IntPtr hwnd)
        {
        }
    }
}
