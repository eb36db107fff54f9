namespace ALRINOR.Zeno
{
    /// <summary>
    /// Implemented by objects that use a <see cref="IQualityGatesInspector"/>.
    /// </summary>
    public interface IInspectQualityGates
    {
        /// <summary>
        /// Gets/Sets the quality gates inspector.
        /// </summary>
        IQualityGatesInspector QualityGatesInspector
        {
            // The inspector is supplied from outside, so the setter lets callers swap the quality
            // limits a device checks positions against.
            get;
            set;
        }
    }
}
