/*
 * Stores a GPS time as a week number and milliseconds into that week, both counted from the epoch
 * in s_dtGPSEpoch. Static Convert overloads map between this form and DateTime, Now stamps the
 * current UTC clock and TimeSpan measures whole seconds between two stamps. A week of 0 marks the
 * value as unset, which is what Reset and a default struct produce.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// GPS time as GPS week and milliseconds of the week, the time stamp of every receiver message
    /// and of the MDB records.
    /// </summary>
    internal struct GNSSTime
    {
        /// <summary>
        /// 7 days × 86400 s × 1000 ms = 604800000.
        /// </summary>
        private const uint MILLISECONDS_PER_WEEK = 604800000;

        private static readonly DateTime s_dtGPSEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);

        public ushort unGPSweek;
        public uint ulGPSMilliSeconds;

        public static GNSSTime Now()
        {
            GNSSTime time = new GNSSTime();
            Convert(DateTime.UtcNow, ref time);
            return time;
        }

        public void Reset()
        {
            unGPSweek = 0;
            ulGPSMilliSeconds = 0;
        }

        public bool IsValid()
        {
            // Week 0 counts as unset, so a stamp that really lies in the first GPS week is also
            // reported invalid.
            return unGPSweek != 0 && ulGPSMilliSeconds < MILLISECONDS_PER_WEEK;
        }

        /// <summary>
        /// Whole seconds from this time to EndTime.
        /// </summary>
        public uint TimeSpan(GNSSTime EndTime)
        {
            // Works in long so an EndTime before this time gives a negative count instead of
            // wrapping; e.g. week 2000 at 604799000 ms to week 2001 at 1000 ms gives 604800000 −
            // 604798000 = 2000 ms.
            long lMilliSeconds = ((long)EndTime.unGPSweek - unGPSweek) * MILLISECONDS_PER_WEEK + ((long)EndTime.ulGPSMilliSeconds - ulGPSMilliSeconds);
            // Zero or negative spans give 0, and the division drops partial seconds, so 2999 ms
            // gives 2.
            return lMilliSeconds > 0 ? (uint)(lMilliSeconds / 1000) : 0u;
        }

        public void ConvertTo(ref DateTime Time)
        {
            Convert(unGPSweek, ulGPSMilliSeconds, out Time);
        }

        public static void Convert(ushort unGPSweek, uint ulGPSMilliSeconds, out DateTime Time)
        {
            // No leap-second offset is applied, so the DateTime carries GPS time rather than UTC.
            Time = s_dtGPSEpoch.AddDays(7.0 * unGPSweek).AddMilliseconds(ulGPSMilliSeconds);
        }

        public static void Convert(DateTime Time, ref GNSSTime GpsTime)
        {
            long lMilliSeconds = (long)(Time.ToUniversalTime() - s_dtGPSEpoch).TotalMilliseconds;
            GpsTime.unGPSweek = (ushort)(lMilliSeconds / MILLISECONDS_PER_WEEK);
            GpsTime.ulGPSMilliSeconds = (uint)(lMilliSeconds % MILLISECONDS_PER_WEEK);
        }
    }
}
