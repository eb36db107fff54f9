/*
 * Describes a transfer host by host name and IP address, with a flag for whether authentication is
 * required.
 */
using System.Net;

namespace ALRINOR.Zeno.CloudStorage
{
    public interface IFileTransferHost
    {
        string HostName
        {
            get;
            set;
        }

        IPAddress IpAddress
        {
            get;
            set;
        }

        bool AuthenticationNeeded
        {
            get;
            set;
        }
    }
}
