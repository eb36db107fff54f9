namespace ALRINOR.Zeno.GNSS.NMEA
{
    /// <summary>
    /// Events that may be fired by NMEA messaging system implementations.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    internal abstract class NMEAMessagingSystemEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the arguments that are provided along the OnNewNMEAMessage event.
        /// </summary>
        public delegate void OnNewNMEAMessageEventHandler(INMEAMessage Message);

        #endregion
    }
}
