/*
 * Lists realtime profile kinds, numbered implicitly, so a default zero value reads as Unknown.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RealtimeProfileType
    {
        Unknown,
        SBAS,
        Radio,
        DialUp,
        Internet,
        PPPUhf,
        IBSS
    }
}
