using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Implemented by <see cref="IGNSSRawDataLogging"/> implementations.
    /// </summary>
    internal interface IGNSSRawDataLoggingEvents
    {
        /// <summary>
        /// Fires when the receiver has started logging GNSS data.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnLoggingStartedEventHandler OnLoggingStarted;

        /// <summary>
        /// Fires when the receiver has stopped logging GNSS data.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnLoggingStoppedEventHandler OnLoggingStopped;

        /// <summary>
        /// Fires when the receiver has started point occupation.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationStarted;

        /// <summary>
        /// Fires when the receiver has stopped point occupation.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationStopped;

        /// <summary>
        /// Fires when the receiver has aborted logging.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationAborted;

        /// <summary>
        /// Fires when the accuracy of the position determined by logging has changed.
        /// </summary>
        event GNSSRawDataLoggingEvents.OnEstimatedPositionAccuracyChangedEventHandler OnEstimatedPositionAccuracyChanged;
    }
}
