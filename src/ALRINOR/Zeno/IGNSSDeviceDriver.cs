using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Implemented by drivers that load <see cref="IGNSSDevice"/> objects.
    /// </summary>
    internal interface IGNSSDeviceDriver
    {
        /// <summary>
        /// Returns all antennas supported by this driver.
        /// </summary>
        ALRINOR.Zeno.GNSS.IGNSSAntenna[] SupportedAntennas
        {
            // An empty array means the driver offers no antennas to choose from.
            get;
        }

        /// <summary>
        /// Determines whether an antenna name is valid for this GNSS driver.
        /// </summary>
        /// <param name="strName">The name to check for.</param>
        /// <returns>Returns true if the name is valid or false otherwise</returns>
        bool IsAntennaNameValid(string strName);

        /// <summary>
        /// Determines whether the antenna connected to the port is supported.
        /// </summary>
        /// <param name="vtPort">The port to check.</param>
        /// <param name="strAntennaName">Retrieves the name of the connected antenna.</param>
        /// <returns>Returns true if the connected antenna is supported or false otherwise.</returns>
        bool IsConnectedAntennaSupported(IVirtualPort vtPort, out string strAntennaName);
    }
}
