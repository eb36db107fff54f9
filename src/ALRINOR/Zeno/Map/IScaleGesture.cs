namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Interface IScaleGesture
    /// </summary>
    public interface IScaleGesture:IGesture
	{
        /// <summary>
        /// Called when [scale].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="dScale">The d scale.</param>
        bool OnScale (float x, float y, float dScale);
        /// <summary>
        /// Called when [scale end].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="dScale">The d scale.</param>
        bool OnScaleEnd (float x, float y, float dScale);
        /// <summary>
        /// Called when [scale begin].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        bool OnScaleBegin (float x, float y);
	}
}
