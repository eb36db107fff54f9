/*
 * Each device event code carries, through its attribute, a text token, TCP as its transport and
 * its event-args type. Invalid is -1 and has no attribute.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal enum DistoEventCodes
    {
        [DistoCommandInfo("EvLev", CommandProtocol.Tcp, typeof(DistoLevelStatusEventArgs))]
        LevelStatus,
        [DistoCommandInfo("EvMp", CommandProtocol.Tcp, typeof(DistoEventMeasurePolarEventArgs))]
        MeasurePolar,
        [DistoCommandInfo("EvMpi", CommandProtocol.Tcp, typeof(DistoEventMeasurePolarImageEventArgs))]
        MeasurePolarImage,
        Invalid = -1
    }
}
