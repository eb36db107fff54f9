using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Define event handler delegates
    /// </summary>
    public abstract class PageValidationEvents
    {
        #region Public Event Handler Delegates
        /// <summary>
        /// Handlers receive the validation error text.
        /// </summary>
        public delegate void OnErrorEventHandler(String Message);
        #endregion
    };


}
