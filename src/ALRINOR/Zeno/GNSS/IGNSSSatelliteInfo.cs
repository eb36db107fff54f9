namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Provides information about a satellite.
    /// </summary>
    internal interface IGNSSSatelliteInfo
    {
        /// <summary>
        /// Gets/Sets the satellite number.
        /// </summary>
        int SatelliteNr
        {
            // Satellite numbers are only unique together with Type, because each system numbers
            // its satellites on its own.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the signal to noise ratio.
        /// </summary>
        int SignalNoiseRatio
        {
            // All values here are whole numbers, so fractional degrees are lost.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the azimuth.
        /// </summary>
        int Azimuth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the elevation.
        /// </summary>
        int Elevation
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the satellite system.
        /// </summary>
        GNSSSystem Type
        {
            // This is read only, because a satellite's system never changes.
            get;
        }
    }
}
