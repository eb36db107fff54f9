/*
 * Delegate type for a parameterless method that returns a string.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal delegate string ReadLineMethod();
}
