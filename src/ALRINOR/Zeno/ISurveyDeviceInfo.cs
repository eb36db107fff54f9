using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Provides access to some characteristics of a Alrinor survey device
    /// </summary>
    [ComVisible(true)]
    [Guid("3764DD87-1633-445F-89B5-601A6B66DD0C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISurveyDeviceInfo
    {
        /// <summary>
        /// Returns the name of the Alrinor instrument
        /// </summary>
        string Name
        {
            // The firmware version is returned as a string, so compare versions with care rather
            // than by plain ordering.
            get;
        }

        /// <summary>
        /// Returns the serial number of the Alrinor instrument
        /// </summary>
        string SerialNumber
        {
            get;
        }

        /// <summary>
        /// Returns the version of the instruments firmware
        /// </summary>
        string FirmwareVersion
        {
            get;
        }
    }
}
