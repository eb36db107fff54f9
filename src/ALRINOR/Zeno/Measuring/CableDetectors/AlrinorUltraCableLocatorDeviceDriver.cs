/*
 * Supplies the one shared driver for the cable locator: it recognizes devices by name, creates
 * device objects and exposes the measurement system stored by Init. IsDeviceSupported must match a
 * name before CreateDevice is called, since the name it stores becomes the new device's name.
 */
using System;
using ALRINOR.Zeno.Ports;
using log4net;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    public class AlrinorUltraCableLocatorDeviceDriver : IMeasurementDeviceDriver
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static Guid m_ID = new Guid("{651E3136-3666-45CC-BF31-EA7D9D9F46AF}");
        private static IMeasurementSystem m_measSystem;
        private static IMeasurementDeviceDriver s_Instance;

        private string portName;

        private AlrinorUltraCableLocatorDeviceDriver()
        {
        }

        public static void Init(IMeasurementSystem measSystem)
        {
            m_measSystem = measSystem;
        }

        /// <summary>
        /// Created lazily on first access and then shared by every device.
        /// </summary>
        public static IMeasurementDeviceDriver Instance { get { return s_Instance ?? (s_Instance = new AlrinorUltraCableLocatorDeviceDriver()); } }

        public Guid Id { get { return m_ID; } }

        public IMeasurementSystem MeasurementSystem { get { return m_measSystem; } }

        public virtual IMeasurementDevice CreateDevice()
        {
            return new AlrinorUltraCableLocatorDevice(portName);
        }

        public bool HasBuiltInSensor()
        {
            return false;
        }

        public bool SensorInitiatesPairing()
        {
            return true;
        }

        public bool SensorInitiatesConnection()
        {
            return true;
        }

        public virtual bool IsDeviceSupported(string strName, IVirtualPort port)
        {
            if (strName.Contains("MFLRX"))
            {
                // Stored on the shared instance, so CreateDevice uses the last matched name, and
                // passes null if nothing has matched yet.
                portName = strName;
                return true;
            }

            return false;
        }
    }
}
