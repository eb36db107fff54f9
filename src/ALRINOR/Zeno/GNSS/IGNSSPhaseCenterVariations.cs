using System.Collections.Generic;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Defines the type of phase center variations.
    /// </summary>
    internal enum GNSSPhaseCenterVariationType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Azimuth and elevation dependent corrections.
        /// </summary>
        AzimuthElevationDependent = 1,

        /// <summary>
        /// Spherical harmonics.
        /// </summary>
        SphericalHarmonics = 2
    }

    /// <summary>
    /// Provides the phase center variations of a GNSS antenna.
    /// </summary>
    internal interface IGNSSPhaseCenterVariations
    {
        /// <summary>
        /// Returns the type of the phase center variations.
        /// </summary>
        GNSSPhaseCenterVariationType Type
        {
            // The type tells which correction interface the object carries, and Unknown means
            // neither kind applies.
            get;
        }
    }

    /// <summary>
    /// Provides azimuth and elevation dependent phase center corrections.
    /// </summary>
    internal interface IGNSSAzimuthElevationDependentPCV
    {
        /// <summary>
        /// Gets/Sets the azimuth interval.
        /// </summary>
        short AzimuthInterval
        {
            // This is the step in azimuth between correction values, so it sets how many values
            // each row of the list holds.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the elevation interval.
        /// </summary>
        short ElevationInterval
        {
            // This is the step in elevation between correction values; together with the azimuth
            // interval it fixes the length of the correction list.
            get;
            set;
        }

        /// <summary>
        /// Sets the corrections for an antenna type.
        /// </summary>
        void SetCorrections(GNSSAntennaType Type, List<double> lstCorrections);

        /// <summary>
        /// Gets the corrections for an antenna type.
        /// </summary>
        void GetCorrections(GNSSAntennaType Type, out List<double> lstCorrections);

        /// <summary>
        /// Gets the corrections in NGS standard for an antenna type.
        /// </summary>
        void GetNGSStandardCorrections(GNSSAntennaType Type, out List<double> lstCorrections);
    }
}
