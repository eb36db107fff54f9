/*
 * Connection lifecycle events of a hosted network; all five use HostedNetworkEvents.EventHandler,
 * so a subscriber tells them apart only by which event it attaches to.
 */
namespace ALRINOR.Zeno {
    #region Usings
    using System;
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>
    /// Events of the hosted network provider of the survey engine.
    /// </summary>
    [GuidAttribute("689103db-5dec-4940-91c6-c7d8636f99d6")]
    public interface IHostedNetworkEvents {
        event HostedNetworkEvents.EventHandler OnClientConnected;
        event HostedNetworkEvents.EventHandler OnClientDisconnected;
        event HostedNetworkEvents.EventHandler OnConnectionStarted;
        event HostedNetworkEvents.EventHandler OnConnectionError;
        event HostedNetworkEvents.EventHandler OnConnectionStopped;
    }
}
