namespace ALRINOR.Zeno {
    #region Usings
    using System;
    using System.Runtime.InteropServices;
    #endregion	

    /// <summary>
    /// Provides access to the user interface of the survey engine.
    /// There is only one user interface for all surveys engines available at a time. 
    /// **An extended COM instance is always attached to the data range it has been invoked with. To access this extended COM instance execute:
    /// ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX surveyEngine = (ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX) Application.ActiveDataRange;
    /// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("A57DDB15-F98E-4643-A134-975F22C227B7")]
	public interface ISurveyEngineUI {
		/// <summary>	
		/// Device language identifier
		/// </summary>  
		int LCID {
			// LCID is a Windows language identifier.
			get;
			set;
		}

		/// <summary>	
		/// Used to open the about box of the survey engine
		/// </summary>  
		void ShowAboutDialog(IntPtr hwnd);
		/// <summary>	
		/// Used to open the settings dialog of the survey engine
		/// </summary>  
		void ShowSettingsDialog(IntPtr hwnd);
        /// <summary>
        /// Gets the statusbar associated with the survey engine
        /// </summary>
	    ISurveyStatusbar Statusbar { get; }
	}
}
