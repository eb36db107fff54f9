/*
 * Physical links a realtime device can use, numbered from ComPort = 0.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RealtimeDeviceConnectionType
    {
        ComPort,
        Bluetooth,
        InternalGSM,
        USBPort
    }
}
