/*
 * Internal three-value enum of input states, numbered 0 to 2.
 */
namespace ALRINOR.Zeno.CharsetDetector.Charsets
{
    internal enum InputState
    {
        PureASCII = 0,
        EscASCII = 1,
        Highbyte = 2,
    }
}
