using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Data shared by all pages of a wizard; Count gives the number of Pages, and Parameters are
	/// passed in by the caller.
	/// </summary>
	public interface IWizard
	{
        /// <summary>
        /// gets the number of pages in this wizard
        /// </summary>
        int Count { get; }
        /// <summary>
        /// gets or sets the title of the wizard
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// gets collection of all wizard pages
        /// </summary>
        List<IWizardPage> Pages { get; }
        /// <summary>
        /// gets or sets parameters passed to the wizard
        /// </summary>
        object[] Parameters { get; set; }
    }
}
