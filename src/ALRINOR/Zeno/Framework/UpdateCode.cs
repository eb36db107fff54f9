/*
 * Update targets numbered from 0: three products with four platform variants each, then three
 * standalone entries.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum UpdateCode
    {
        ZenoField_W7,
        ZenoField_WEmbedded,
        ZenoField_CE,
        ZenoField_Android,

        ZenoConnect_W7,
        ZenoConnect_WEmbedded,
        ZenoConnect_CE,
        ZenoConnect_Android,

        ZenoMobile_W7,
        ZenoMobile_WEmbedded,
        ZenoMobile_CE,
        ZenoMobile_Android,
        StakeoutApp,
        ZenoConnectFirmware,
        kGNSS
    }
}
