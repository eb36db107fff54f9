namespace ALRINOR.Zeno.GNSS.NMEA
{
    /// <summary>
    /// Mapping from GPS positione oult position qualifier to NMEA position type
    /// Highest precision -> lowest precision
    /// PrecisePositionFix
    /// RTKFixedSolution
    /// RTKFloatingSolution
    /// DifferntialGPSFix
    /// WAASSolution
    /// GPSFix
    /// Estimated
    /// NoFix
    /// </summary>
    internal enum NMEAPosSolutionType
    {
        /// <summary>
        /// The numeric order does not follow precision. For example, RTKFloatingSolution is 6 but
        /// ranks below RTKFixedSolution, which is 5. Do not compare these values as a precision
        /// order.
        /// </summary>
        Unknown = 0,
        NoFix = 1,
        GPSFix = 2,
        DifferentialGPSFix = 3,
        PrecisePositionFix = 4,
        RTKFixedSolution = 5,
        RTKFloatingSolution = 6,
        Estimated = 7,
        ManualInput = 8,
        SimualtorMode = 9,
        WAASSolution = 10,

        RTKRoverSolution = 11,

        PSRKlobuchar = 12
    }
}
