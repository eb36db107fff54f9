/*
 * Ping outcomes. Success is 0, so an unset value reads as Success.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    public enum DistoPingResult
    {
        Success,
        Timeout,
        NoProtocolResponse,
        Unknown
    }
}
