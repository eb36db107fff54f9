/*
 * Exposes the device battery state as a single byte, for internal use.
 */
namespace ALRINOR.Zeno.GNSS.Devices
{
    internal interface IGNSSDeviceStatus
    {
        byte BatteryState { get; }
    }
}
