using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ALRINOR.Zeno.Disto.Devices
{
    /// <summary>
    /// The Guid and IUnknown interface type fix this event sink's COM identity; changing either
    /// breaks existing COM clients.
    /// </summary>
    [Guid("1FF04A2E-DB08-4B02-A2C1-4BDC322E37E7")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDistoDeviceEvents
    {
        /// <summary>
        /// Event raised when the device is leveled.
        /// </summary>
        event DistoDeviceEvents.OnDeviceLeveledHandler OnDeviceLeveled;

        /// <summary>
        /// Event raised when a point has been measured.
        /// </summary>
        event DistoDeviceEvents.OnPointMeasuredHandler OnPointMeasured;

        /// <summary>
        /// Event raised when the device connection has been lost.
        /// </summary>
        event DistoDeviceEvents.OnConnectionLostHandler OnConnectionLost;
    }
}
