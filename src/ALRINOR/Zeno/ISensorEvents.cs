namespace ALRINOR.Zeno {
    /// <summary>
    /// Events to get notified of sensor changes.
    /// </summary>
    public interface ISensorEvents {
        /// <summary>
        /// Value and accuracy change through separate events, so either may fire without the other.
        /// </summary>
        event SensorEvents.ValueChangedEventHandler OnValueChanged;
        event SensorEvents.AccuracyChangedEventHandler OnAccuracyChanged;
    }
}
