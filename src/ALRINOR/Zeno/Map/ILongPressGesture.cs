namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Interface ILongPressGesture
    /// </summary>
    public interface ILongPressGesture:IGesture
	{
        /// <summary>
        /// Called when [long press].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        bool OnLongPress (float x, float y);
	}
}
