/*
 * Supplies the single driver object for the Dynatel 3M cable locator. Instance creates it on first
 * use, and Init stores the measurement system shared by every device; devices read it back through
 * the driver when they save updated capabilities. The driver creates devices, reports a fixed Id,
 * and declares that the sensor is not built in and starts neither pairing nor connection.
 */
using System;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    public class Dynatel3MCableLocatorDeviceDriver : IMeasurementDeviceDriver
    {
        #region Members
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static Guid m_ID = new Guid("{E69036FE-0084-4E57-9C12-C225D1671527}");
        private string portName;

        /// <summary>
        /// Static and null until Init is called, so MeasurementSystem returns null before then.
        /// </summary>
        private static IMeasurementSystem m_measSystem;
        private static IMeasurementDeviceDriver s_Instance;
        #endregion

        #region Singleton
        private Dynatel3MCableLocatorDeviceDriver()
        { }

        public static void Init(IMeasurementSystem measSystem)
        {
            m_measSystem = measSystem;
        }

        public static IMeasurementDeviceDriver Instance
        {
            get
            {
                return s_Instance ?? (s_Instance = new Dynatel3MCableLocatorDeviceDriver());
            }
        }

        #endregion

        public Guid Id { get { return m_ID; } }

        public IMeasurementSystem MeasurementSystem { get { return m_measSystem; } }

        /// <summary>
        /// Passes portName to the device constructor, which stores it as the device's name.
        /// </summary>
        public virtual IMeasurementDevice CreateDevice()
        {
            return new Dynatel3MCableLocatorDevice(portName);
        }

        public bool HasBuiltInSensor()
        {
            return false;
        }

        public bool SensorInitiatesPairing()
        {
            return false;
        }

        public bool SensorInitiatesConnection()
        {
            return false;
        }

        /// <summary>
        /// Accepts any name and port.
        /// </summary>
        public virtual bool IsDeviceSupported(string strName, Ports.IVirtualPort port)
        {
            return true;
        }
    }
}
