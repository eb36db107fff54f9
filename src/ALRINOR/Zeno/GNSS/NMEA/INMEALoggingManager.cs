using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.GNSS.NMEA
{
    /// <summary>
    /// A port is identified by PortName in ActivatePort and DeactivatePort.
    /// </summary>
    internal interface INMEALoggingManager
    {
        /// <summary>
        /// Returns all NMEA logging ports.
        /// </summary>
        INMEALoggingPort[] GetPorts();

        /// <summary>
        /// This method activates a NMEA logging port.
        /// </summary>
        /// <param name="PortName"> is the port name of the NMEA logging port that identifies the port to activate. </param>
        void ActivatePort(string PortName);

        /// <summary>
        /// This method deactivates a NMEA logging port.
        /// </summary>
        /// <param name="PortName"> is the port name of the logging port that identifies the port to deactivate. </param>
        void DeactivatePort(string PortName);
    }
}
