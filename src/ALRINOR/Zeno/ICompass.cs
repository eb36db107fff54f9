namespace ALRINOR.Zeno
{
	/// <summary>
	/// The device's compass: the heading (ISensor.Value, degrees) with its accuracy, and their
	/// change events.
	/// </summary>
	public interface ICompass : ISensor, ISensorEvents
	{
	}
}
