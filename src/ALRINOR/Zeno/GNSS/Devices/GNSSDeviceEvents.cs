namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Events that may be fired by <see cref="IGNSSDevice"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class GNSSDeviceEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnRoverAntennaChanged event.
        /// </summary>
        public delegate void OnRoverAntennaChangedEventHandler();

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnReferenceAntennaChanged event.
        /// </summary>
        public delegate void OnReferenceAntennaChangedEventHandler();

        #endregion
    }
}
