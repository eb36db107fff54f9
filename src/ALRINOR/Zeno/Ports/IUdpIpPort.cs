using System.Net;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// ActiveX/COM interop interface for UDP/IP port object.
    /// </summary>
    [Guid("DEF5AEFE-9137-4225-A654-0A8B56F2B9D1")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUdpIpPort : IVirtualPort2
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
