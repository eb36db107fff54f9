/*
 * Three obstruction levels for the sky-view setting; Low is the default value 0.
 */
namespace ALRINOR.Zeno.GNSS.Devices
{
    internal enum SkyViewObstruction
    {
        Low,
        Medium,
        High
    }
}
