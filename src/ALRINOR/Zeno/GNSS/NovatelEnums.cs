namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Position or velocity type of the receiver's BESTPOS log.
    /// </summary>
    internal enum NovatelPositionType : uint
    {
        None = 0,
        SinglePoint = 16,
        PsrDiff = 17,
        WAAS = 18,
        Propagated = 19,
        Omnistar = 20,
        L1Float = 32,
        IonoFreeFloat = 33,
        NarrowFloat = 34,
        L1Int = 48,
        WideInt = 49,
        NarrowInt = 50,
        OmnistarHP = 64,
        OmnistarXP = 65,
        CDGPS = 66,
        ExtConstrained = 67,
        PPPConverging = 68,
        PPP = 69,
        PPPBasicConverging = 77,
        PPPBasic = 78
    }

    /// <summary>
    /// Solution status of the receiver's position logs.
    /// </summary>
    internal enum SolutionStatus : uint
    {
        Computed = 0
    }

    /// <summary>
    /// Time status of the receiver's message header.
    /// </summary>
    internal enum TimeStatus : byte
    {
        UNKNOWN = 20,
        FINESTEERING = 180
    }

    /// <summary>
    /// Satellite system field (bits 16-18) of the channel tracking status.
    /// </summary>
    internal enum SatSystemType : byte
    {
        SatteliteSystemType_GPS = 0,
        SatteliteSystemType_Glonass = 1,
        SatteliteSystemType_SBAS = 2,
        SatteliteSystemType_Galileo = 3,
        SatteliteSystemType_BeiDou = 4,
        SatteliteSystemType_QZSS = 5,
        SatteliteSystemType_Other = 7
    }

    /// <summary>
    /// Content flags of the MDB point record.
    /// </summary>
    internal static class AlrinorMdbPointContent
    {
        public const ushort POINT_NAME_AND_NUMBER = 0x0001;
        public const ushort CONFIGURED_HEIGHT = 0x0002;
        public const ushort CONFIGURED_TARGET_HEIGHT = 0x0004;
        public const ushort COORD = 0x0008;
        public const ushort VAR_COVAR_MATRIX = 0x0010;
        public const ushort DOP = 0x0020;
        public const ushort NUMBER_SATELLITES = 0x0040;
        public const ushort EPHEMERIS_CORRECTION_USED = 0x0080;
        public const ushort ATMOSPHERIC_CORRECTIONS_USED = 0x0100;
    }
}
