/*
 * Each command carries, through its attribute, a text token, its transport and its event-args
 * type. Invalid is -1 and has no attribute.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal enum DistoCommands
    {
        [DistoCommandInfo("ma", CommandProtocol.Tcp, typeof(DistoMeasureAngleEventArgs))]
        MeasureAngle,
        [DistoCommandInfo("a", CommandProtocol.Tcp, typeof(DistoCommandEventArgs))]
        Ping,
        [DistoCommandInfo("who", CommandProtocol.Udp, typeof(DistoWhoCommandEventArgs))]
        Who,
        Invalid = -1
    }
}
