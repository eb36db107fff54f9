namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Describes the type of message.
    /// </summary>
    internal enum MessageType
    {

        /// <summary>
        /// Message type is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// GPS Ephemeris information.
        /// </summary>
        GPSEphemeris = 7,

        /// <summary>
        /// Ionosphere and UTC information.
        /// </summary>
        IonoUtc = 8,

        /// <summary>
        /// Version Information.
        /// </summary>
        Version = 37,

        /// <summary>
        /// Best Computed Position.
        /// </summary>
        BestPosition = 42,

        /// <summary>
        /// Raw Observation.
        /// </summary>
        Observation = 43,

        /// <summary>
        /// GPS Cut-Off Angle.
        /// </summary>
        CutOffAngleGPS = 50,

        /// <summary>
        /// Status of receiver.
        /// </summary>
        ReceiverStatus = 93,

        /// <summary>
        /// Event of Receiver Status.
        /// </summary>
        ReceiverStatusEvent = 94,

        /// <summary>
        /// Contains Information about quality of account of Satellite geometry.
        /// </summary>
        PseudoRangeDOP = 174,

        /// <summary>
        /// GLONASS Almanac.
        /// </summary>
        GlonassAlmanac = 718,

        /// <summary>
        /// GLONASS Ephemeris.
        /// </summary>
        GlonassEphemeris = 723,

        /// <summary>
        /// GLONASS Cut-Off Angle.
        /// </summary>
        CutOffAngleGlonass = 735,

        /// <summary>
        /// Antenna Type.
        /// </summary>
        AntennaType = 1147,

        /// <summary>
        /// Channel Configuration.
        /// </summary>
        ChannelConfiguration = 1148,

        /// <summary>
        /// Best Range information.
        /// </summary>
        BestSatellites = 1194,

        /// <summary>
        /// Galileo INAV-Ephemeris information.
        /// </summary>
        GalileoINAVEphemeris = 1309,

        /// <summary>
        /// Galileo FNAV-Ephemeris information.
        /// </summary>
        GalileoFNAVEphemeris = 1310,

        /// <summary>
        /// QZSS Ephemeris.
        /// </summary>
        QZSSEphemeris = 1336,

        /// <summary>
        /// BeiDou Ephemeris information.
        /// </summary>
        BDSEphemeris = 1696,

        /// <summary>
        /// TerraStarInfo information.
        /// </summary>
        TerraStarInfo = 1719,

        /// <summary>
        /// Compact Satellite Measurements with channel Tracking status.
        /// </summary>
        RangeCompact4 = 2050
    }
}
