namespace ALRINOR.Zeno
{
	/// <summary>
	/// Marks the survey device drivers that configure their devices themselves (the GNSS antenna
	/// drivers).
	/// </summary>
	internal interface ISurveyDeviceDriverEx
	{
	}
}
