/*
 * Returns tracked and visible satellite counts for a chosen GNSS system, and lists satellite
 * details as an enumerable sequence.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal interface IGNSSSatelliteInfoSystem
    {
        int QueryNumTrackedSatellites(GNSSSystem System);

        int QueryNumVisibleSatellites(GNSSSystem System);

        IEnumerable<IGNSSSatelliteInfo> GetSatellites();
    }
}
