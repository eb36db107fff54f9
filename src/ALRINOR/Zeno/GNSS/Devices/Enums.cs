/*
 * Declares two COM-visible enumerations with fixed GUIDs. One lists antenna configuration kinds
 * and the other lists precise point positioning kinds, so their numeric values are part of the COM
 * contract.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [ComVisible(true)]
    [Guid("AC448BD4-D517-4FD9-A46F-876E01F7BB6C")]
    public enum AlrinorAntennaConfigType
    {
        Unknown = 0,
        /// <summary>
        /// Named antenna kinds start at 100. Any integer other than 0 or 100 to 103 has no member
        /// here.
        /// </summary>
        GPSOnly = 100,
        GPSAndGlonass = 101,

        IntegratedHalfHeightCarbonFiberRange = 102,
        IntegratedFullHeightCarbonFiberRange = 103
    }

    [ComVisible(true)]
    [Guid("1A9FAB00-9FEF-4F52-8ECB-40F0F0D8384E")]
    public enum PrecisePointPositioningType
    {
        Unknown = 0,
        TerraStarC = 1,
        TerraStarL = 2,
        HPXP = 3,
        XP = 4,

        PPPConvergence = 5,
        PPPRealtime = 6,
        PPPRefined = 7
    }
}
