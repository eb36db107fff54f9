/*
 * Public four-value enum of detection confidence levels, numbered 0 to 3.
 */
namespace ALRINOR.Zeno.CharsetDetector
{
    public enum DetectionConfidence
    {
        NoAnswerYet = 0,
        BestAnswer = 1,
        SureAnswer = 2,
        NoAnswerMatch = 3,
    }
}
