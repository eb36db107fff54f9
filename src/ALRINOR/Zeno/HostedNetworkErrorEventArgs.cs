/*
 * Wraps an exception in a hosted-network event argument, so error notices fit any handler that
 * takes the base argument type.
 */
using System;

namespace ALRINOR.Zeno
{
    public class HostedNetworkErrorEventArgs : HostedNetworkEventArgs
    {
        public Exception Exception
        {
            get;
            set;
        }

        public HostedNetworkErrorEventArgs(Exception ex)
        {
            Exception = ex;
        }
    }
}
