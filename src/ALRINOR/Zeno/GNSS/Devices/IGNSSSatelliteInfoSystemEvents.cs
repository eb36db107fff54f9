/*
 * Internal event source for satellite changes, with separate notifications for the tracked set,
 * the visible set and the detailed satellite information.
 */
namespace ALRINOR.Zeno.GNSS.Devices
{
    internal interface IGNSSSatelliteInfoSystemEvents
    {
        event GNSSSatelliteInfoSystemEvents.OnTrackedSatellitesChangedEventHandler OnTrackedSatellitesChanged;
        event GNSSSatelliteInfoSystemEvents.OnVisibleSatellitesChangedEventHandler OnVisibleSatellitesChanged;
        event GNSSSatelliteInfoSystemEvents.OnSatellitesInfoChangedEventHandler OnSatellitesInfoChanged;
    }
}
