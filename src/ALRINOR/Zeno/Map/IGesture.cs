namespace ALRINOR.Zeno.Map
{
	/// <summary>
	/// Interface IGesture, the base of all gestures a map view dispatches
	/// </summary>
	public interface IGesture
	{
	}
}
