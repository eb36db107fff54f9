namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Events that may be fired by <see cref="IGNSSDataLoggingSystem"/> implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    public abstract class GNSSDataLoggingSystemEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnNewBinaryMessage event.
        /// </summary>
        public delegate void OnNewBinaryMessageEventHandler(object objMsg);

        #endregion
    }
}
