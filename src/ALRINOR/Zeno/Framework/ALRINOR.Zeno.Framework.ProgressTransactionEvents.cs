namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Define progress transaction event handler delegates
    /// </summary>
    public abstract class ProgressTransactionEvents
    {
        #region Public Progress Transaction Event Handler Delegates
        /// <summary>
        /// Handlers receive the current progress as a single float.
        /// </summary>
        public delegate void OnProgressChangedEventHandler(float f);
        #endregion
    };


}
