namespace ALRINOR.Zeno
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Client description.
    /// </summary>
    [Guid("50679233-6011-4703-B582-5B1CEE30B748")]
    public interface IClient
    {
        /// <summary>
        /// Gets or Sets the end point of this client.
        /// </summary>
        /// <value>
        /// The IpAddress.
        /// </value>
        IPAddress IpAddress { get; set; }

        /// <summary>
        /// Gets or Sets the MAC address of this client.
        /// </summary>
        /// <value>
        /// The MacAdress.
        /// </value>
        string MacAdress { get; set; }
    }
}
