namespace ALRINOR.Zeno.GNSS {
    #region Usings
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>	
    /// GNSS specific survey engine. Is invoked using the ISurveyEngine interface.
    /// **An extended COM instance is always attached to the data range it has been invoked with. To access this extended COM instance execute:
    /// ALRINOR.Zeno.SurveyEngine.GNSS surveyEngine = (ALRINOR.Zeno.SurveyEngine.GNSS) Application.ActiveDataRange;
    /// </summary>  

    [ComVisibleAttribute(true)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("D00B654A-C0DD-4731-8AA1-7B301F5235FE")]
    public interface IGNSSSurveyEngine {
        #region Public Methods
        /// <summary>	
        /// Represents the height of the rover antenna above ground
        /// </summary>  
        double AntennaHeight { get; set; }

        /// <summary>	
        /// Represents the rover antenna to be used for the next observation
        /// </summary>  
        IGNSSAntenna RoverAntenna { get; set; }

        /// <summary>	
        /// Represents the reference antenna to be used for the next observation
        /// </summary>  
        IGNSSAntenna ReferenceAntenna { get; set; }

        /// <summary>	
        /// Opens up a dialog showing the status of the rover and reference antenna.
        /// In the first time the search is always performed even if the antenna is fixed or floating.
        /// </summary>  
        /// <returns>true if at least one antenna works fine, otherwise false.</returns>  
        bool SearchAntenna();
        #endregion
    }
}
