/*
 * Transport, UDP or TCP, that the command and event attributes assign to each code.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal enum CommandProtocol
    {
        Udp,
        Tcp
    }
}
