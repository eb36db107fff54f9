namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// NewPosition is zero, the default.
    /// </summary>
    public enum PositionUsageType
    {
        NewPosition,

        ResetPosition,

        VerifyPosition,

        ImprovePosition,

        ApplyStream,

        ApplyAmb,

        AssistDigitize,

        ByBluetooth,

        StakeOutPosition,

        eUsageGIS
    }
}
