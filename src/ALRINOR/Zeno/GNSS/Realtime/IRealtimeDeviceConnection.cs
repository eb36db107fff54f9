/*
 * Tells how a realtime device is attached, through its connection type.
 */
using System;

namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeDeviceConnection
    {
        RealtimeDeviceConnectionType Type { get; }
    }
}
