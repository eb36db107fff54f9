using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Interface IWizardPage
	/// wizards are implemented as fragment chains.
	/// i.e. each page is a fragment (as required for Android)
	/// </summary>
	public interface IWizardPage:IMvxViewModel
	{
        /// <summary>
        /// gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
		string Title{ get; set; }
        /// <summary>
        /// gets the wizard context data.
        /// </summary>
        /// <value>The wizard.</value>
		IWizard Wizard{ get; }
        /// <summary>
        /// gets or sets additional parameters specific for this page
        /// </summary>
        /// <value>The parameters.</value>
		object[] Parameters{ get; set; }
        /// <summary>
        /// activates this instance.
        /// </summary>
		void Activate();
        /// <summary>
        /// Determines whether this instance has wizard.
        /// </summary>
        /// <returns><c>true</c> if this instance has wizard; otherwise, <c>false</c>.</returns>
		bool HasWizard();
        /// <summary>
        /// deactivates the page
        /// </summary>
        /// <param name="eType">The e type.</param>
		bool Deactivate (PageNavigationType eType);
	}
}
