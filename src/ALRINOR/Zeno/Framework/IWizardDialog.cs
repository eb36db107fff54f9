using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// IWizardDialog interface
    /// </summary>
    public interface IWizardDialog : IMvxViewModel
    {
        /// <summary>
        /// gets wizard data
        /// </summary>
        IWizard Wizard { get; set; }
        /// <summary>
        /// gets the command to go the next wizard page
        /// </summary>
        IMvxCommand GoToNext { get; }
        /// <summary>
        /// gets the command to go to the previous wizard page
        /// </summary>
        IMvxCommand GoToPrevious { get; }
        /// <summary>
        /// gets the command to finish the wizard
        /// </summary>
        IMvxCommand Finish { get; }
        /// <summary>
        /// Gets the cancel.
        /// </summary>
        /// <value>The cancel.</value>
        IMvxCommand Cancel { get; }
        /// <summary>
        /// gets the command to run the wizard workflow
        /// </summary>
        IMvxCommand Run { get; }
    }
}
