namespace ALRINOR.Zeno {
	#region Usings
	using System.Runtime.InteropServices;
	#endregion	

	/// <summary>	
	/// Provides access to settings.
    /// **An extended COM instance is always attached to the data range it has been invoked with. To access this extended COM instance execute:
    /// ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX surveyEngine = (ALRINOR.Zeno.SurveyEngine.SurveyEngineXXX) Application.ActiveDataRange;
	/// </summary>  

	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("5220BA1E-B9B1-4EA9-A620-1E441D75E258")]
	public interface ISurveyEngineSettings {
		/// <summary>	
		/// Sets the value of the setting with the given ID
		/// </summary>  
		void Set(int ID, object Data);
		/// <summary>	
		/// Gets the value of the setting with the given ID
		/// </summary>  
		void Get(int ID, out object Data);
	}
}
