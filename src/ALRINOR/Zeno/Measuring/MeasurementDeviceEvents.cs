namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Events that may be fired by <see cref="IMeasurementDevice"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class MeasurementDeviceEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnConnected event.
        /// </summary>
        public delegate void OnConnectedHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnDisconnected event.
        /// </summary>
        public delegate void OnDisconnectedHandler();

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnValueChanged event.
        /// </summary>
        /// <param name="oldValue">The old reading value.</param>
        /// <param name="newValue">The new reading value.</param>
        public delegate void OnValueChangedHandler(IReadingDefinition oldValue, IReadingDefinition newValue);

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnValuesChanged event.
        /// </summary>
        public delegate void OnValuesChangedHandler();

        #endregion
    }
}
