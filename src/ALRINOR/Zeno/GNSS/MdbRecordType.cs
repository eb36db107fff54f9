using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// The MDB record type.
    /// </summary>
    enum MdbRecordType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// MDB header.
        /// </summary>
        Header = 101,

        /// <summary>
        /// MDB job record.
        /// </summary>
        Job = 102,

        /// <summary>
        /// MDB system record.
        /// </summary>
        System = 104,

        /// <summary>
        /// MDB antenna record.
        /// </summary>
        AntennaType = 108,

        /// <summary>
        /// MDB antenna height record.
        /// </summary>
        MovingAntennaHeight = 109,

        /// <summary>
        /// MDB navigated position record.
        /// </summary>
        DateTimePos = 110,

        /// <summary>
        /// MDB initialisation record.
        /// </summary>
        Initialization = 112,

        /// <summary>
        /// MDB point record.
        /// </summary>
        Point = 113,

        /// <summary>
        /// MDB GPS ephemeris record.
        /// </summary>
        GPSEphemeris = 115,

        /// <summary>
        /// MDB satellite info record.
        /// </summary>
        SatelliteSettings = 117,

        /// <summary>
        /// MDB observation new record.
        /// </summary>
        ObservationNew = 119,

        /// <summary>
        /// MDB observation record.
        /// </summary>
        Observation = 120,

        /// <summary>
        /// MDB GPS almanac record.
        /// </summary>
        GPSAlmanac = 121,

        /// <summary>
        /// MDB ionosphere UTC record.
        /// </summary>
        IonosphereUTC = 122,

        /// <summary>
        /// MDB page 25.5 record.
        /// </summary>
        Page25_5 = 123,

        /// <summary>
        /// MDB page 25.4 record.
        /// </summary>
        Page25_4 = 124,

        /// <summary>
        /// MDB cancelled point record.
        /// </summary>
        CanceledPoint = 127,

        /// <summary>
        /// MDB observation log record.
        /// </summary>
        ObsLogRate = 128,

        /// <summary>
        /// MDB survey record.
        /// </summary>
        Survey = 130,

        /// <summary>
        /// MDB interval record.
        /// </summary>
        Interval = 131,

        /// <summary>
        /// MDB Glonass almanac record.
        /// </summary>
        GlonassAlmanac = 140,

        /// <summary>
        ///  MDB Glonass ephemeris record.
        /// </summary>
        GlonassEphemeris = 141,

        /// <summary>
        /// MDB Glonass clock info record.
        /// </summary>
        GlonassClockInfo = 142,

        /// <summary>
        /// MDB Galileo ephemeris record.
        /// </summary>
        GalileoEphemeris = 144,

        // Do not change the order of following items due to backward compatibility issue

        /// <summary>
        /// MDB BeiDou ephemeris record.
        /// </summary>
        BDSEphemeris = 148,

        /// <summary>
        /// MDB QZSS ephemeris record.
        /// </summary>
        QZSSEphemeris = 154
    }
}
