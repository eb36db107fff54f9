/*
 * Defines the handler signature that hosted-network event handlers must match; the abstract class
 * only scopes that delegate.
 */
using System;

namespace ALRINOR.Zeno
{
    public abstract class HostedNetworkEvents
    {
        public delegate void EventHandler(HostedNetworkEventArgs args);

        protected HostedNetworkEvents()
        {
        }
    }
}
