namespace ALRINOR.Zeno
{
    /// <summary>
    /// Events that may be fired by <see cref="IQualityGatesInspector"/> implementations.
    /// Derive from these events if additional events should be fired.
    /// 
    /// Derive from these events if other events should be fired too ( use virtual methods! )
    /// </summary>
    internal abstract class QualityGatesInspectorEvents
    {
        #region Events

        /// <summary>
        /// The delegate defines the list of arguments that are provided along the OnLimitsExceededStateChanged event.
        /// </summary>
        /// <param name="bLimitsExceeded">Inidcates whether a limit was exceeded.</param>
        public delegate void OnLimitsExceededStateMessageEventHandler(bool bLimitsExceeded);

        #endregion
    }
}
