/*
 * Stop bit settings. None is 0, so One is 1, Two is 2 and OnePointFive is 3.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    [ComVisible(true)]
    [Guid("EA87B9CA-F8B6-4F86-8F4D-ACB953C8D7BE")]
    public enum SerialPortStopBits
    {
        None,
        One,
        Two,
        OnePointFive
    }
}
