/*
 * Tells where correction data comes from, through its source connection type.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeSourceConnection
    {
        RealtimeSourceConnectionType Type { get; }
    }
}
