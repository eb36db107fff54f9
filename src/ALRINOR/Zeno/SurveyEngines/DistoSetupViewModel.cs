using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
	/// <summary>
	/// One way of setting up the Disto (tripod or pole) as the setup page offers it: its text,
	/// picture and the wizard with the pages it needs.
	/// </summary>
	public class DistoSetupViewModel : MvxViewModel
	{
		public DistoSetupViewModel(DistoSetupType eSetupType, string strName, string strDescription, int nImageResourceId, bool bSelectable)
		{
			SetupType = eSetupType;
			Name = strName;
			Description = strDescription;
			ImageResourceId = nImageResourceId;
			Selectable = bSelectable;
		}

		public DistoSetupType SetupType { get; private set; }

		public string Name { get; private set; }

		public string Description { get; private set; }

		public int ImageResourceId { get; private set; }

		public bool Selectable { get; set; }

		public IWizard Wizard { get; set; }
	}
}
