/*
 * Groups the writable settings of a GNSS device inside the assembly: cut-off angle, realtime
 * correction device, channel configuration and sky-view obstruction level.
 */
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal interface IGNSSDeviceConfiguration
    {
        double CutOffAngle { get; set; }

        IRealtimeDevice RealtimeDevice { get; set; }

        GNSSChannelConfig ChannelConfiguration { get; set; }

        SkyViewObstruction SkyViewConfiguration { get; set; }
    }
}
