namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Implemented by <see cref="IGNSSDataLoggingSystem"/> implementations.
    /// </summary>
    public interface IGNSSDataLoggingSystemEvents
    {
        /// <summary>
        /// Fires when a new binary message has been received.
        /// </summary>
        event GNSSDataLoggingSystemEvents.OnNewBinaryMessageEventHandler OnNewBinaryMessage;
    }
}
