namespace ALRINOR.Zeno {
	#region Usings
	using System.Runtime.InteropServices;
	#endregion	

	/// <summary>
	/// Survey engine events to be notified of survey devices changes across all the <see cref="ISurveyEngine">survey engines</see>.
	/// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("DF89F953-024B-4326-93F9-4C550C43295C")]
	public interface ISurveyEngineEvents {
		/// <summary>
		/// Called when a survey device is attached to the survey engine.
		/// </summary>
		event SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler OnSurveyDeviceConnected;
		/// <summary>
		/// Called when a survey device is disconnected from the survey engine.
		/// </summary>
		event SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler OnSurveyDeviceDisconnected;
		/// <summary>
		/// Called when the survey device attached to the survey engine changes.
		/// </summary>
		event SurveyEngineEvents.OnSurveyDeviceChangedEventHandler OnSurveyDeviceChanged;
	}
}
