namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Events that may be fired by <see cref="IMeasurementSystem"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class MeasurementSystemEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnActivated event.
        /// </summary>
        /// <param name="measSys">The measurement system that has been activated.</param>
        public delegate void OnActivatedHandler(IMeasurementSystem measSys);

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnDisctivated event.
        /// </summary>
        /// <param name="measSys">The measurement system that has been deactivated.</param>
        public delegate void OnDeactivatedHandler(IMeasurementSystem measSys);

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnValuesChanged event.
        /// </summary>
        /// <param name="measSys">The measurement system whichs values have been changed.</param>
        public delegate void OnValuesChangedHandler(IMeasurementSystem measSys);

        #endregion
    }
}
