namespace ALRINOR.Zeno
{
    /// <summary>
    /// Checks positions against configured quality limits.
    /// </summary>
    public interface IQualityGatesInspector
    {
        /// <summary>
        /// Checks whether a position is within the configured limits.
        /// </summary>
        /// <param name="pos">The position to check.</param>
        /// <returns>Returns the result of the check.</returns>
        bool CheckLimits(ALRINOR.Zeno.GNSS.IGNSSPosition pos);

        /// <summary>
        /// Checks whether the accuracy of a position is within the configured limits.
        /// </summary>
        /// <param name="pos">The position to check.</param>
        /// <returns>Returns the result of the check.</returns>
        bool CheckAccuracyLimits(ALRINOR.Zeno.GNSS.IGNSSPosition pos);

        /// <summary>
        /// Checks the quality gates for a position.
        /// </summary>
        /// <param name="Pos">The position to check.</param>
        /// <returns>Returns the result of the check.</returns>
        bool CheckQualityGates(object Pos);

        /// <summary>
        /// Resets the inspector.
        /// </summary>
        void Reset();

        /// <summary>
        /// Initializes the inspector from the system settings.
        /// </summary>
        /// <param name="sysSettings">The system settings.</param>
        void Init(ALRINOR.Zeno.Framework.ISystemSettings sysSettings);
    }
}
