using System.Net;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// ActiveX/COM interop interface for TCP/IP port object.
    /// </summary>
    [Guid("E0882FD2-1AAE-4e67-A53D-DEA9E2C88F8A")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITcpIpPort : IVirtualPort2
    {
        /// <summary>
        /// Gets or sets the IP address
        /// </summary>
        IPAddress IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the port number
        /// </summary>
        int PortNumber { get; set; }
    }
}
