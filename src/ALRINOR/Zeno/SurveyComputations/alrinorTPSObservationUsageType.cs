namespace ALRINOR.Zeno.SurveyComputations
{
	/// <summary>
	/// How a TPS observation is used: in the setup computation, as the orientation, or as a
	/// measured point.
	/// </summary>
	public enum alrinorTPSObservationUsageType : int
	{
		alrinorTPSObservationUsageTypeInclude = 0,
		alrinorTPSObservationUsageTypeOrientation = 1,
		alrinorTPSObsTypeMeasuredPoint = 2
	}
}
