namespace ALRINOR.Zeno
{
	/// <summary>
	/// An error reported by a survey device.
	/// </summary>
	public interface ISurveyException
	{
	}
}
