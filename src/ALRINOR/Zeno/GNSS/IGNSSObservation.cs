using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Provides the characteristics of a GNSS observation.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7358539D-C55E-4445-9E59-FAB8E38A6D19")]
    [ComVisible(true)]
    public interface IGNSSObservation
    {
        /// <summary>
        /// Gets/Sets the satellite systems used.
        /// </summary>
        GNSSSystemFlag System
        {
            // This is a flags value, so for example GPS | Glonass equals 3.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the solution type.
        /// </summary>
        GNSSSolutionType Solution
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the antenna height.
        /// </summary>
        double AntennaHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the static observation time.
        /// </summary>
        uint ObsTimeStatic
        {
            // This is unsigned, so it can never be negative; zero can mean there was no static
            // observation.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the start time of the observation.
        /// </summary>
        DateTime ObsStartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the number of used satellites.
        /// </summary>
        int NumUsedSatellites
        {
            // The number of used satellites should not be more than the number of visible ones,
            // but this interface does not enforce it.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the number of visible satellites.
        /// </summary>
        int NumVisibleSatellites
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the antenna.
        /// </summary>
        IGNSSAntenna Antenna
        {
            get;
            set;
        }
    }
}
