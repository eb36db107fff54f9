/*
 * Purpose for which a position is captured or used, from new positions to stakeout.
 */
namespace ALRINOR.Zeno.Framework
{
    public enum PositionUsageType
    {
        NewPosition,

        ResetPosition,

        VerifyPosition,

        ImprovePosition,

        AssistDigitize,

        ByBluetooth,

        StakeOutPosition
    }
}
