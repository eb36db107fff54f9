/*
 * Lists RTK network kinds, numbered implicitly from SingleBase at zero, with None last.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RTKNetworkType
    {
        SingleBase,
        Nearest,
        MAX,
        IMAX,
        VRS,
        FKP,
        Auto,

        None
    }
}
