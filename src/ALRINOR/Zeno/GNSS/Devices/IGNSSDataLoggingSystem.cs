namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Provides characteristics and functions of a GNSS logging system.
    /// </summary>
    public interface IGNSSDataLoggingSystem
    {
        /// <summary>
        /// Gets/Sets the logging rate in iterations per seconds.
        /// </summary>
        double LoggingRate
        {
            // Unlike the raw data logging rates, which are in seconds, this rate is in iterations
            // per second.
            get;
            set;
        }

        /// <summary>
        /// Returns the list of message formats supported by this instrument.
        /// </summary>
        GNSSMessageFormat[] SupportedMessageFormats
        {
            get;
        }

        /// <summary>
        /// Gets or Sets the currently used message format.
        /// </summary>
        GNSSMessageFormat CurrentMessageFormat
        {
            // The value should be one of the SupportedMessageFormats.
            get;
            set;
        }

        /// <summary>
        /// Returns a boolean whether any GNSS logging is going on.
        /// </summary>
        /// <returns>Returns a boolean.</returns>
        bool IsLogging();

        /// <summary>
        /// Switches on GNSS logging.
        /// </summary>
        void StartLogging();

        /// <summary>
        /// Switches off GNSS logging.
        /// </summary>
        void StopLogging();
    }
}
