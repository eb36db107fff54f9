namespace ALRINOR.Zeno.Map
{
	/// <summary>
	/// Interface IGestures
	/// </summary>
	public interface IGestures
	{
		/// <summary>
		/// Adds the specified gesture.
		/// </summary>
		/// <param name="Gesture">The gesture.</param>
		void Add (IGesture Gesture);
		/// <summary>
		/// Removes the specified gesture.
		/// </summary>
		/// <param name="Gesture">The gesture.</param>
		void Remove (IGesture Gesture);
	}
}
