namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Events that may be fired by GNSS positioning system implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class GNSSPositioningSystemEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnAntennaHeightChanged event.
        /// </summary>
        public delegate void OnAntennaHeightChangedEventHandler(double AntennaHeight);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnDOPValuesChanged event.
        /// </summary>
        public delegate void OnDOPValuesChangedEventHandler(IGNSSPositionDOP DOPValues);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnNewPosition event.
        /// </summary>
        public delegate void OnNewPositionEventHandler(IGNSSPosition NewPosition);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPositionAccuracyChanged event.
        /// </summary>
        public delegate void OnPositionAccuracyChangedEventHandler(double PositionAccuracy);

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPositionLost event.
        /// </summary>
        public delegate void OnPositionLostEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnPositionTypeChanged event.
        /// </summary>
        public delegate void OnPositionTypeChangedEventHandler(GNSSSolutionType PositionType);

        #endregion
    }
}
