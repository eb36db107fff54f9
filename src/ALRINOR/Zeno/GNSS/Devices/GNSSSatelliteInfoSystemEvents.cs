using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Events that may be fired by GNSS satellite info system implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    internal abstract class GNSSSatelliteInfoSystemEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnSatellitesInfoChanged event.
        /// </summary>
        public delegate void OnSatellitesInfoChangedEventHandler(IEnumerable<IGNSSSatelliteInfo> Satellites);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnTrackedSatellitesChanged event.
        /// </summary>
        public delegate void OnTrackedSatellitesChangedEventHandler(GNSSSystem System, int nNumSatellites);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnVisibleSatellitesChanged event.
        /// </summary>
        public delegate void OnVisibleSatellitesChangedEventHandler(GNSSSystem System, int nNumSatellites);

        #endregion
    }
}
