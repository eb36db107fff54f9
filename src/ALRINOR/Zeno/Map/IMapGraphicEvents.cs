namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Interface IMapGraphicEvents
    /// </summary>
    public interface IMapGraphicEvents
    {
        /// <summary>
        /// Occurs when [on single tap].
        /// </summary>
        event MapGraphicEvents.OnSingleTapEventHandler OnSingleTap;

        /// <summary>
        /// Occurs when [on double tap].
        /// </summary>
        event MapGraphicEvents.OnDoubleTapEventHandler OnDoubleTap;

        /// <summary>
        /// Occurs when [on long press].
        /// </summary>
        event MapGraphicEvents.OnLongPressEventHandler OnLongPress;
    }
}
