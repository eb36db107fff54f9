/*
 * Declares the COM event source for a GNSS device, with separate notifications for a change of the
 * rover antenna and a change of the reference antenna.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [ComVisible(true)]
    [Guid("62065E81-77CF-444C-B7A3-1831E59C795B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGNSSDeviceEvents
    {
        event GNSSDeviceEvents.OnRoverAntennaChangedEventHandler OnRoverAntennaChanged;

        event GNSSDeviceEvents.OnReferenceAntennaChangedEventHandler OnReferenceAntennaChanged;
    }
}
