namespace ALRINOR.Zeno {
    using ALRINOR.Zeno.SurveyDevices;

    /// <summary>	
    /// Embedded control to a parent window. Used to display device specific information and options on the parent window.  
    /// </summary>  

    internal interface ISurveyStatusbarControl {
        #region Public Methods
        /// <summary>	
        /// Returns or sets the associated <see cref="SurveyDevices.ISurveyDevice" />
        /// </summary>  
        ISurveyDevice Device { get; set; }
        #endregion
    }
}
