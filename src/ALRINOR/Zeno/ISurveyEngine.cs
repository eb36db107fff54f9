namespace ALRINOR.Zeno {
	#region Using Directives
	using System.Runtime.InteropServices;

	using ALRINOR.Zeno.SurveyDevices;
	#endregion Using Directives

	/// <summary>	
	/// The survey engine represents the connection to the current survey device.  
    /// There is only one survey engine available at a time. 
    /// **An extended COM instance is always attached to the data range it has been invoked with. To access this extended COM instance execute:
    /// ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX surveyEngine = (ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX) Application.ActiveDataRange;
	/// </summary>  

	[ComVisibleAttribute(true)]

	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("0D4B79E1-525B-4382-82CC-5EF06A6C504A")]
	public interface ISurveyEngine {
		/// <summary>	
		/// Represents the actual connected survey device  
		/// </summary>  
		ISurveyDevice Device {
			// Only one survey engine exists at a time, so this device is the single active
			// connection.
			get;
			// Replacing the device changes the device that every consumer of the engine sees.
			set;
		}

        /// <summary>	
        /// Used to open the device and initialize the survey engine
        /// Usually when the Zeno survey module is activated
        /// </summary>  
		void Startup();
        /// <summary>	
        /// Used to close the device and clean up the survey engine
        /// Usually when the Zeno survey module is deactivated 
        /// </summary>  
        void Shutdown();
	}
}
