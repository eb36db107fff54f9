namespace ALRINOR.Zeno {
    #region Usings
    #endregion	

    /// <summary>
    /// How to open the wizard page.
    /// </summary>
    internal enum PageOpenMode {        
        /// <summary>
        /// Edit is declared first, so its value 0 is the default.
        /// </summary>
        Edit,
        New,
    }
}
