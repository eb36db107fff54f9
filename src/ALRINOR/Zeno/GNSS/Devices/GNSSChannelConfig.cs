using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Contains several channel configuration options.
    /// </summary>
    internal enum GNSSChannelConfig
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Unknown,

        /// <summary>
        /// 14 GPS channels.
        /// </summary>
        GPS14,

        /// <summary>
        /// 13 GPS and 1 SBAS channel.
        /// </summary>
        GPS13_SBAS1,

        /// <summary>
        /// 10 GPS and 4 Glonass channels.
        /// </summary>
        GPS10_Glonass4,

        /// <summary>
        /// 8 GPS and 6 Glonass channels.
        /// </summary>
        GPS8_Glonass6,

        /// <summary>
        /// 10 GPS, 3 Glonass and 1 SBAS channel.
        /// </summary>

        GPS10_Glonass3_SBAS1,

        /// <summary>
        /// 16 GPS, 14 Glonass and 4 SBAS channels.
        /// </summary>
        GPS16_Glonass14_SBAS4,

        /// <summary>
        /// 16 GPS channels.
        /// </summary>
        GPS16,

        Low,
        Medium,
        High
    };
}
