namespace ALRINOR.Zeno {
	#region Usings
	#endregion	

	/// <summary>
	/// Events to get notified for all the <see cref="ISurveyStatusbar">statusbars</see>.
	/// </summary>
	public interface ISurveyStatusbarEvents {
		/// <summary>
		/// This is the managed counterpart of the method in _ISurveyStatusbarEvents.
		/// </summary>
		event SurveyStatusbarEvents.OnStatusbarClosedEventHandler OnStatusbarClosed;
	}
}
