/*
 * Singleton driver that recognises Radiodetection locators by name and creates device objects for
 * them. Init stores the measurement system statically, and it must run before devices read
 * MeasurementSystem. IsDeviceSupported accepts any name containing "RD81" and remembers it. The
 * next CreateDevice passes that remembered name to the new device's model, so these two calls are
 * expected in that order.
 */
using ALRINOR.Zeno.Ports;
using log4net;
using System;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    public class RadiodetectionCableLocatorDeviceDriver : IMeasurementDeviceDriver
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static Guid m_ID = new Guid("{10D7D34A-A11A-4BFB-B1F3-9D5538FF3E37}");
        private string portName;
        private static IMeasurementSystem m_measSystem;

        // SingleTone
        private static IMeasurementDeviceDriver s_Instance = null;

        private RadiodetectionCableLocatorDeviceDriver()
        {
        }

        public static void Init(IMeasurementSystem measSystem)
        {
            m_measSystem = measSystem;
        }

        public static IMeasurementDeviceDriver Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                return s_Instance ?? (s_Instance = new RadiodetectionCableLocatorDeviceDriver());
            }
        }

        public Guid Id
        {
            get
            {
                return m_ID;
            }
        }

        public IMeasurementSystem MeasurementSystem
        {
            get
            {
                return m_measSystem;
            }
        }

        public IMeasurementDevice CreateDevice()
        {
            // If no name has been matched yet, portName is null and the device's model gets a null
            // Name.
            return new RadiodetectionCableLocatorDevice(portName);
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
            return true;
        }

        public bool IsDeviceSupported(string strName, IVirtualPort port)
        {
            if (strName.Contains("RD81"))
            {
                portName = strName;
                return true;
            }
            return false;
        }
    }
}
