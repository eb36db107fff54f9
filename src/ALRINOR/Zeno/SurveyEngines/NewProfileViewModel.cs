/*
 * Wizard page that edits the name and description of the realtime profile passed in through
 * Parameters, and checks them when the wizard finishes. Name and Description read and write the
 * profile directly, so Parameters must be set before they are bound.
 */
using System;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.SurveyEngines
{
	using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
	/// <summary>
	/// View model class for handling new or existing profiles.
	/// </summary>
	class NewProfileViewModel : MvxViewModel, IWizardPage, IPageValidationEvents
	{
		private static readonly ILog log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);
		private string m_strName;
		private object[] m_arrParams = null; 
		private string m_strDescription;
		private IRealtimeProfile m_rtkProfile;
		private string m_strTitle = Strings.ProfileDetails;
		private MvxCommand<ListItem> m_showSettingsCmd;
		private string m_strHintName = Strings.HintProfileName;
		private string m_strHintDescription = Strings.HintProfileDescription;

		#region construction and finalization
		public NewProfileViewModel()
		{}
		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes the profile's own Name, so edits take effect on the shared profile at
		/// once, without waiting for Finish.
		/// </summary>
		public string Name 
		{
			get 
			{ 
				return m_rtkProfile.Name; 
			}
			set 
			{ 
				m_rtkProfile.Name = value; 
				RaisePropertyChanged(()=>Name);
			}
		}

		public string Description 
		{
			get 
			{ 
				return m_rtkProfile.Description; 
			}
			set 
			{ 
				m_rtkProfile.Description = value; 
				RaisePropertyChanged(()=>Description);
			}
		}
		#endregion

		#region private interface implementation

		private void ShowErrorMessage (string strMsg)
		{
			if (OnError != null) 
				OnError (strMsg);
		}
		#endregion

		#region IWizardPage implementation

		public string Title
		{
			get 
			{
				return m_strTitle;
			}
			set
			{
				m_strTitle = value;
				RaisePropertyChanged(()=>Title);
			}
		}

		public event PageValidationEvents.OnErrorEventHandler OnError;

		public void Activate ()
		{
		}

		/// <summary>
		/// On Finish the name must be non-empty, and ProfileExists must report no clash for this ID
		/// and name; either failure raises OnError and keeps the page open. When both checks pass,
		/// the engine's RTK source is disconnected before the page closes. Other navigation types
		/// close without any checks.
		/// </summary>
		public bool Deactivate (PageNavigationType eType)
		{
			if(eType == PageNavigationType.Finish)
			{
				if (string.IsNullOrEmpty (m_rtkProfile.Name)) 
				{
					ShowErrorMessage (Strings.MsgProfileNameRequired);
					return false;

				} 
				else if (GNSSMeasurementEngine.ProfileManager.ProfileExists (m_rtkProfile.ID, m_rtkProfile.Name)) 
				{
					ShowErrorMessage (Strings.MsgProfileExists);
					return false;
				}

				GNSSMeasurementEngine.DisconnectRTKSource();
			}

			return base.Close (this); 
		}

		public bool HasWizard ()
		{
			return false;
		}

		/// <summary>
		/// Keeps the last IRealtimeProfile found in the array; a null array throws inside the try
		/// and is only logged.
		/// </summary>
		public object[] Parameters 
		{
			get 
			{ 
				return m_arrParams; 
			}
			set 
			{ 
				m_arrParams = value; 
                try
                {
					foreach(object param in m_arrParams) 
					{
						if(param is IRealtimeProfile)
						{
							m_rtkProfile = param as IRealtimeProfile;
						}
					}
                }
                catch (Exception ex)
                {
                    log.Error (null, ex);
                }
			}
		}

		public IWizard Wizard 
		{
			get 
			{	
				return null;
			}
		}
		#endregion
	}
}
