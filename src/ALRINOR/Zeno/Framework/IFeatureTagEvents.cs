namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IFeatureTagEvents
    /// </summary>
    public interface IFeatureTagEvents
    {
        /// <summary>
        /// Occurs when [on closed].
        /// </summary>
        event FeatureTagEvents.OnClosed OnClosed;
        /// <summary>
        /// Occurs when [on clicked].
        /// </summary>
        event FeatureTagEvents.OnClicked OnClicked;
        /// <summary>
        /// Occurs when [on add item].
        /// </summary>
        event FeatureTagEvents.OnAddItem OnAddItem;
        /// <summary>
        /// Occurs when [on remove item].
        /// </summary>
        event FeatureTagEvents.OnRemoveItem OnRemoveItem;
    }
}
