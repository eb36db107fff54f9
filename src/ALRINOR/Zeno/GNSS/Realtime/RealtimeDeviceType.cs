/*
 * Modem kinds for realtime devices, numbered implicitly from GSM = 0.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RealtimeDeviceType
    {
        GSM,
        CDMA,
        InternalGSMModem
    }
}
