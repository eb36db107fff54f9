/*
 * Public three-value enum of probing states, numbered 0 to 2.
 */
namespace ALRINOR.Zeno.CharsetDetector.Charsets
{
    public enum ProbingState
    {
        Detecting = 0,
        FoundIt = 1,
        NotMe = 2,
    }
}
