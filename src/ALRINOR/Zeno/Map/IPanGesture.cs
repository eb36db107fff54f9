namespace ALRINOR.Zeno.Map
{
	/// <summary>
	/// Interface IPanGesture
	/// </summary>
	public interface IPanGesture:IGesture
	{
		/// <summary>
		/// Called when [pan].
		/// </summary>
		/// <param name="deltaX">The delta x.</param>
		/// <param name="deltaY">The delta y.</param>
		bool OnPan (float deltaX, float deltaY);
	}
}
