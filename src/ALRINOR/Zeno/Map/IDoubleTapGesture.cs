namespace ALRINOR.Zeno.Map
{
	/// <summary>
	/// Interface IDoubleTapGesture
	/// </summary>
	public interface IDoubleTapGesture:IGesture
	{
		/// <summary>
		/// Called when [double tap].
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		bool OnDoubleTap (float x, float y);
	}
}
