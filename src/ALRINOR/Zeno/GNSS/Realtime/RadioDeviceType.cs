/*
 * Kinds of radio correction receiver, numbered implicitly from Radio = 0.
 */
namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal enum RadioDeviceType
    {
        Radio,
        Beacon,
        CGR10_15
    }
}
