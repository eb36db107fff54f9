namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFeatureSelectorEvents
    /// </summary>
    public interface IFeatureSelectorEvents
    {
        /// <summary>
        /// Occurs when [on closed].
        /// </summary>
        event FeatureSelectorEvent.OnClosed OnClosed;
        /// <summary>
        /// Occurs when [on item clicked].
        /// </summary>
        event FeatureSelectorEvent.OnItemClicked OnItemClicked;
        /// <summary>
        /// Occurs when [on item changed].
        /// </summary>
        event FeatureSelectorEvent.OnItemChanged OnItemChanged;
    }
}
