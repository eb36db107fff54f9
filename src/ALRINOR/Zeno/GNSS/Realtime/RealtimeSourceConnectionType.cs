/*
 * Sources of correction data, numbered from Internet = 0.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RealtimeSourceConnectionType
    {
        Internet,
        DialUp,
        Radio,
        SBAS
    }
}
