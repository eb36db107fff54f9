namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Interface ISingleTapGesture
    /// </summary>
    public interface ISingleTapGesture:IGesture
	{
        /// <summary>
        /// Called when [single tap].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        bool OnSingleTap (float x, float y);
	}
}
