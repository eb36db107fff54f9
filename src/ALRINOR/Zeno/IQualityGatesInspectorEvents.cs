namespace ALRINOR.Zeno
{
    /// <summary>
    /// Implemented by <see cref="IQualityGatesInspector"/> implementations.
    /// </summary>
    internal interface IQualityGatesInspectorEvents
    {
        /// <summary>
        /// Fires when the limits exceeded state has changed.
        /// </summary>
        event QualityGatesInspectorEvents.OnLimitsExceededStateMessageEventHandler OnLimitsExceededStateChanged;
    }
}
