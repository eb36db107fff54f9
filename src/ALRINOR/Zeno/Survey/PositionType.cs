/*
 * Position solution kinds: navigated, or real-time or post-processed with a code, phase-fixed or
 * phase-float solution.
 */
namespace ALRINOR.Zeno.Survey
{
    public enum PositionType
    {
        Unknown,
        Navigated,
        RealTimeCode,
        RealTimePhaseFixed,
        RealTimePhaseFloat,
        PostProcessedCode,
        PostProcessedPhaseFixed,
        PostProcessedPhaseFloat
    }
}
