/*
 * Delegate type for a parameterless method that returns a bool.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal delegate bool DataAvailable();
}
