using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A wizard: its title, its pages in the order they are shown and the parameters they share
    /// </summary>
    public class Wizard : IWizard
    {
        public Wizard()
            : this("", new List<IWizardPage>())
        {
        }

        public Wizard(string strTitle, List<IWizardPage> pages)
        {
            Title = strTitle;
            Pages = pages;
        }

        public int Count
        {
            get { return Pages == null ? 0 : Pages.Count; }
        }

        public string Title { get; set; }

        public List<IWizardPage> Pages { get; protected set; }

        public object[] Parameters { get; set; }
    }
}
