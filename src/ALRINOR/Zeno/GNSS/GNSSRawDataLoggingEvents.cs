namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Events that may be fired by <see cref="IGNSSRawDataLogging"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    internal abstract class GNSSRawDataLoggingEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnLoggingStarted event.
        /// </summary>
        public delegate void OnLoggingStartedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnLoggingStopped event.
        /// </summary>
        public delegate void OnLoggingStoppedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPointOccupationStarted event.
        /// </summary>
        public delegate void OnPointOccupationStartedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPointOccupationStopped event.
        /// </summary>
        public delegate void OnPointOccupationStoppedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPointOccupationAborted event.
        /// </summary>
        public delegate void OnPointOccupationAbortedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnEstimatedPositionAccuracyChanged event.
        /// </summary>
        public delegate void OnEstimatedPositionAccuracyChangedEventHandler(double NewAccuracy);

        #endregion
    }
}
