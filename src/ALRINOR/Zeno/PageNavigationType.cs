namespace ALRINOR.Zeno {
    #region Usings
    #endregion	

    /// <summary>
    /// How to navigate between the wizard pages.
    /// </summary>
    internal enum PageNavigationType {
        /// <summary>
        /// Back is declared first, so its value 0 is the default.
        /// </summary>
        Back,
        Next,
        Cancel,
    }
}
