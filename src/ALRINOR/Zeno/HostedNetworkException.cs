/*
 * Defines an exception type for hosted-network failures, created without a message or an inner
 * exception.
 */
using System;

namespace ALRINOR.Zeno
{
    public class HostedNetworkException : Exception
    {
        public HostedNetworkException()
        {
        }
    }
}
