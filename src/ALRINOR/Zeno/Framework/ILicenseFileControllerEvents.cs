using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface ILicenseFileControllerEvents
    /// </summary>
    public interface ILicenseFileControllerEvents
    {
        /// <summary>
        /// Occurs when [on licenses add started].
        /// </summary>
        event LicenseFileControllerEvents.OnLicenseAddStartedEventHandler OnLicensesAddStarted;
        /// <summary>
        /// Occurs when [on licenses add progress].
        /// </summary>
        event LicenseFileControllerEvents.OnLicenseAddProgressEventHandler OnLicensesAddProgress;
        /// <summary>
        /// Occurs when [on licenses add finished].
        /// </summary>
        event LicenseFileControllerEvents.OnLicenseAddFinishedEventHandler OnLicensesAddFinished;
    }
}
