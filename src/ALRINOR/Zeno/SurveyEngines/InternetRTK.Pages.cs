/*
 * Edits the RTK correction settings of an internet realtime profile on a wizard page: data format,
 * network type and reference antenna. The base view model builds three settings rows, and each row
 * opens a reusable selection dialog. Each dialog's close handler writes the chosen value into the
 * correction settings object taken from the profile's internet connection, then refreshes that
 * row's description. The data format governs the other two lists: only the Any format keeps the
 * Automatic entries, and switching away from it replaces automatic network type and antenna values
 * with concrete ones. The derived details page saves the profile on Finish after running a status
 * dialog, and asks for confirmation if that dialog is cancelled.
 */
#region Namespace Declarations

using System;
using System.Linq;

using Android.App;
using Android.Widget;
using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
// Used Strings namespace
using ALRINOR.Zeno.GNSS.Realtime;
// Used IRealtimeProfile, IRealtimeCorrectionSettings, RTKDataFormat, RTKNetworkType
using ALRINOR.Zeno.AppCore;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using Android.Util;

#endregion

namespace ALRINOR.Zeno.SurveyEngines
{
	using PageNavigationType = ALRINOR.Zeno.Framework.PageNavigationType;
	// *************************************************************************************************
	// Class: InternetRTKPropertiesViewModel
	// *************************************************************************************************
	internal class InternetRTKPropertiesViewModel : MvxViewModel, IPageValidationEvents
	{
		#region Private Members

        /// <summary>
        /// One logger shared by every instance, named after the declaring type, which reflection
        /// finds when the type is initialised.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing collection for Items; it stays empty on a Zeno smart net rover, because the
        /// constructor adds no rows there.
        /// </summary>
        protected ObservableCollection<SelectableListViewItem> m_lstSettingsItems = new ObservableCollection<SelectableListViewItem>();

		private IRealtimeProfile m_rtProfile;
		protected SelectableListViewItem m_setDataFormat;
		protected SelectableListViewItem m_setRefAntenna;
		protected SelectableListViewItem m_setNetworkType;
		/// <summary>
		/// Correction settings of the current profile's internet connection; every dialog reads it
		/// and every close handler writes to it, so Profile must be set before any dialog opens.
		/// </summary>
		protected IRealtimeCorrectionSettings m_rtCorrectionSet;

		/// <summary>
		/// Option lists built lazily by the properties below and then cached. The Automatic rows
		/// are inserted into and removed from these same lists, so the changes persist between
		/// dialog openings.
		/// </summary>
		private List<SelectableListViewItem> m_lstItemsAntennas;
		private List<SelectableListViewItem> m_lstItemsDataFormat;
		private List<SelectableListViewItem> m_lstItemsNetworkType;

        private MvxCommand<SelectableListViewItem> m_showSettingsCmd;

		/// <summary>
		/// Shared Automatic entries. The antenna one has a null Value, which the antenna close
		/// handler reads as automatic. The network type one wraps RTKNetworkType.Auto, so the
		/// BaseValue lookup and the enum conversion work on it like any other row.
		/// </summary>
		private SelectableListViewItem m_itemRefAntAuto;
		private SelectableListViewItem m_itemNetTypeAuto;

		/// <summary>
		/// Each dialog is created on first use and reused afterwards, so its OnClosed handler is
		/// subscribed only once.
		/// </summary>
		private ISelectionDialogViewModel m_dlgDataFormat;
		private ISelectionDialogViewModel m_dlgNetworkType;
		private ISelectionDialogViewModel m_dlgRefAntenna;

		private ICommand m_cmdShowSetDataFormat;
		private ICommand m_cmdShowSetNetworkType;
		private ICommand m_cmdShowSetRefAntenna;

		#endregion

		#region Constructors
        
		/// <summary>
		/// Builds the three settings rows, each bound to the command that opens its dialog, and the
		/// two Automatic entries; an exception is logged and leaves whatever was built before it.
		/// </summary>
		public InternetRTKPropertiesViewModel()
		{
			try
			{
                m_cmdShowSetDataFormat = new MvxCommand(ShowDataFormatDialog);
                m_cmdShowSetNetworkType = new MvxCommand(ShowNetworkTypeDialog);
                m_cmdShowSetRefAntenna = new MvxCommand(ShowReferenceAntennaDialog);
				
                m_setDataFormat = new SelectableListViewItem()
                {
                    Name = Strings.RtkDataFormat,
                    Image = "Menu_Points_Light",
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ShowProperties = m_cmdShowSetDataFormat
                };
       
                m_setNetworkType = new SelectableListViewItem()
                {
                    Name = Strings.NetworkType,
                    Image = "Menu_Points_Light",
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ShowProperties = m_cmdShowSetNetworkType
                };

                m_setRefAntenna = new SelectableListViewItem()
                {
                    Name = Strings.ReferenceAntenna,
                    Image = "Menu_Points_Light",
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Invisible,
                    ShowProperties = m_cmdShowSetRefAntenna
                };

				// create common used list items

				m_itemRefAntAuto = new SelectableListViewItem()
				{
					Name = Strings.OptionAutomatic,
					Value = null
				};
                 
				m_itemNetTypeAuto = new SelectableListViewItem()
				{
					Name = Strings.OptionAutomatic,
                    Image = "Menu_Points_Light",
					Value = new EnumListItem((int)RTKNetworkType.Auto, Strings.OptionAutomatic)
				};

                // add items to collection

                //Hide settings for ZSNR
				if (!SystemInfo.IsZenoSmartNetRover())
				{
					SelectableListViewItem[] arrItems = new SelectableListViewItem[] { m_setDataFormat, m_setNetworkType, m_setRefAntenna };
					foreach (var item in arrItems)
					{
						m_lstSettingsItems.Add(item);
					}
				}

				// Assigning through the property raises PropertyChanged for bindings even though
				// the collection is the same instance.
				Items = m_lstSettingsItems;
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		#endregion

		#region Properties

		public ObservableCollection<SelectableListViewItem> Items
		{
			get { return m_lstSettingsItems; }
			set { m_lstSettingsItems = value; RaisePropertyChanged(() => Items); }
		}

		public ICommand ShowSettings
		{
			get
			{
				// Created on first read and reused; the tapped item passed as the parameter is
				// routed by ShowSettingsView.
				m_showSettingsCmd = m_showSettingsCmd ?? new MvxCommand<SelectableListViewItem>(ShowSettingsView);
				return m_showSettingsCmd;
			}
		}

		/// <summary>
		/// Setting a profile pulls the correction settings from its device's source connection and
		/// fills the three row descriptions; an empty antenna name is shown as Automatic.
		/// </summary>
		protected IRealtimeProfile Profile
		{
			get { return m_rtProfile; }
			set
			{
				try
				{
					m_rtProfile = value;

					// If the source connection is not an InternetConnection, conn is null and the
					// next line throws; the catch logs it and the descriptions keep their previous
					// text.
					var conn = m_rtProfile.Device.SourceConnection as InternetConnection;
					m_rtCorrectionSet = conn.RealtimeCorrectionSettings;

                    m_setDataFormat.Description = GNSS.AppUtilities.GetRTKDataFormatListItem(m_rtCorrectionSet.DataFormat).Name;
                    m_setNetworkType.Description = GNSS.AppUtilities.GetRTKNetworkTypeListItem(m_rtCorrectionSet.NetworkType).Name;
					m_setRefAntenna.Description = string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName) ? Strings.OptionAutomatic : m_rtCorrectionSet.ReferenceAntennaName;

				}
				catch (Exception ex)
				{
                    log.Error(null, ex);
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Dispatches a tapped row to its dialog by comparing names rather than references, so any
		/// item carrying the same Name opens the same dialog; an unmatched name does nothing.
		/// </summary>
		protected virtual void ShowSettingsView(SelectableListViewItem settingsItem)
		{
			try
			{
                if (settingsItem.Name == m_setDataFormat.Name)
                {
                    ShowDataFormatDialog();
                }
                else if (settingsItem.Name == m_setNetworkType.Name)
                {
                    ShowNetworkTypeDialog();
                }
                else if (settingsItem.Name == m_setRefAntenna.Name)
                {
                    ShowReferenceAntennaDialog();
				}
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
            }
		}

		/// <summary>
		/// Wraps each data format EnumListItem in a row whose Value keeps the enum item, so the
		/// close handler can cast it back.
		/// </summary>
		private List<SelectableListViewItem> DataFormatItems
		{
			get
			{
				if (m_lstItemsDataFormat == null)
				{
					EnumListItem[] items = GNSS.AppUtilities.GetRTKDataFormatListItems();
					m_lstItemsDataFormat = new List<SelectableListViewItem>();
					foreach (EnumListItem item in items)
					{
						m_lstItemsDataFormat.Add(new SelectableListViewItem() { Name = item.Name, Value = item });
					}
				}

				return m_lstItemsDataFormat;
			}
		}

		private List<SelectableListViewItem> NetworkTypeItems
		{
			get
			{
				if (m_lstItemsNetworkType == null)
				{
					EnumListItem[] items = GNSS.AppUtilities.GetRTKNetworkTypeListItems();
					m_lstItemsNetworkType = new List<SelectableListViewItem>();
					foreach (EnumListItem item in items)
					{
						m_lstItemsNetworkType.Add(new SelectableListViewItem() { Name = item.Name, Value = item });
					}
				}

				return m_lstItemsNetworkType;
			}
		}

		/// <summary>
		/// Antenna rows are named by DisplayText, which is what ShowReferenceAntennaDialog matches
		/// against the stored antenna name.
		/// </summary>
		private List<SelectableListViewItem> ReferenceAntennaItems
		{
			get
			{
				if (m_lstItemsAntennas == null)
				{
					m_lstItemsAntennas = new List<SelectableListViewItem>();
					ListItem[] items = GNSS.AppUtilities.GetReferenceAntennaList();
					foreach (ListItem item in items)
					{
						m_lstItemsAntennas.Add(new SelectableListViewItem() { Name = item.DisplayText, Value = item });
					}
				}

				return m_lstItemsAntennas;
			}
		}

		private void ShowDataFormatDialog()
		{
			try
			{
				if (m_dlgDataFormat == null)
				{
					m_dlgDataFormat = new SelectionListDialogViewModel();

					m_dlgDataFormat.OnClosed += m_lstDlgDataFormat_OnClosed;
				}

                // Single needs exactly one row with the current format's BaseValue; if none or
                // several match, it throws, the outer catch logs it and the dialog is not shown.
                EnumListItem selectedItem = GNSS.AppUtilities.GetRTKDataFormatListItem(m_rtCorrectionSet.DataFormat);
				SelectableListViewItem slItem = DataFormatItems.Single(item => ((EnumListItem)item.Value).BaseValue == selectedItem.BaseValue);
				slItem.IsActive = true;

                m_dlgDataFormat.Items = DataFormatItems;
                m_dlgDataFormat.SelectedItem = slItem;
				m_dlgDataFormat.Title = Strings.RtkDataFormat;

				this.ShowDialogViewModel((MvxViewModel)m_dlgDataFormat);
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		private void ShowNetworkTypeDialog()
		{
			try
			{
				if (m_dlgNetworkType == null)
				{
					m_dlgNetworkType = new SelectionListDialogViewModel();

					m_dlgNetworkType.OnClosed += m_lstDlgNetworkType_OnClosed;
				}

				// The Automatic network type is offered only while the data format is Any. The
				// cached list is edited in place, so it follows the current format each time the
				// dialog opens.
				if (m_rtCorrectionSet.DataFormat == RTKDataFormat.Any)
				{
					if (!NetworkTypeItems.Contains(m_itemNetTypeAuto))
						NetworkTypeItems.Insert(0, m_itemNetTypeAuto);
				}
				else if (NetworkTypeItems.Contains(m_itemNetTypeAuto))
				{
					NetworkTypeItems.Remove(m_itemNetTypeAuto);
				}

				// If the format is not Any but the stored type is still Auto, the Automatic row
				// was just removed and Single throws, so no dialog opens; the data format close
				// handler switches Auto to SingleBase to avoid this state.
				EnumListItem selectedItem = GNSS.AppUtilities.GetRTKNetworkTypeListItem(m_rtCorrectionSet.NetworkType);
				SelectableListViewItem slItem = NetworkTypeItems.Single(item => ((EnumListItem)item.Value).BaseValue == selectedItem.BaseValue);
				slItem.IsActive = true;

                m_dlgNetworkType.Items = NetworkTypeItems;
                m_dlgNetworkType.SelectedItem = slItem;
				m_dlgNetworkType.Title = Strings.NetworkType;

				this.ShowDialogViewModel((MvxViewModel)m_dlgNetworkType);
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		private void ShowReferenceAntennaDialog()
		{
			try
			{
				if (m_dlgRefAntenna == null)
				{
					m_dlgRefAntenna = new SelectionListDialogViewModel();

					m_dlgRefAntenna.OnClosed += m_lstDlgRefAntenna_OnClosed;
				}

				if (m_rtCorrectionSet.DataFormat == RTKDataFormat.Any)
				{
					if (!ReferenceAntennaItems.Contains(m_itemRefAntAuto))
						ReferenceAntennaItems.Insert(0, m_itemRefAntAuto);
				}
				else if (ReferenceAntennaItems.Contains(m_itemRefAntAuto))
				{
					ReferenceAntennaItems.Remove(m_itemRefAntAuto);
				}

				// Unlike the other dialogs, a failed lookup is caught here, so the dialog still
				// opens with no selected item.
				SelectableListViewItem slItem = null;
				try
				{
					// An empty stored name stands for Automatic: for example, "" becomes
					// Strings.OptionAutomatic and matches m_itemRefAntAuto by name, which is in
					// the list only when the format is Any.
					string strName = string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName) ? Strings.OptionAutomatic : m_rtCorrectionSet.ReferenceAntennaName;
					slItem = ReferenceAntennaItems.Single(item => item.Name == strName);
					slItem.IsActive = true;
				}
				catch (Exception ex)
				{
                    log.Error(null, ex);
				}

				m_dlgRefAntenna.Items = ReferenceAntennaItems;
				m_dlgRefAntenna.SelectedItem = slItem;
				m_dlgRefAntenna.Title = Strings.ReferenceAntenna;

				this.ShowDialogViewModel((MvxViewModel)m_dlgRefAntenna);
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		/// <summary>
		/// Only OK changes anything. A null Value means the Automatic row was picked, and that
		/// choice is stored as an empty name.
		/// </summary>
		private void m_lstDlgRefAntenna_OnClosed(DialogViewResult result)
		{
			try
			{
				if (result == DialogViewResult.OK)
				{
					if (m_dlgRefAntenna.SelectedItem.Value != null)
					{
						// The stored name is the ToString of the chosen row's Value, and the row
						// description shows that same string.
						m_rtCorrectionSet.ReferenceAntennaName = m_dlgRefAntenna.SelectedItem.Value.ToString();
						m_setRefAntenna.Description = m_rtCorrectionSet.ReferenceAntennaName;
					}
					else
					{
						m_rtCorrectionSet.ReferenceAntennaName = "";
						m_setRefAntenna.Description = Strings.OptionAutomatic;
					}
				}
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		private void m_lstDlgNetworkType_OnClosed(DialogViewResult result)
		{
			try
			{
				if (result == DialogViewResult.OK)
				{
					// Value is cast back to EnumListItem and converted to the enum, so every row
					// in this list must carry an EnumListItem, including the Automatic one.
					EnumListItem item = (EnumListItem)m_dlgNetworkType.SelectedItem.Value;
                    m_rtCorrectionSet.NetworkType = GNSS.AppUtilities.GetRTKNetworkTypeEnumValue(item);
					m_setNetworkType.Description = item.Name;
				}
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		/// <summary>
		/// After storing the new format, keeps the other two settings in step with it. With Any,
		/// the Automatic rows are offered again; with any other format, they are removed and
		/// automatic values are replaced.
		/// </summary>
		private void m_lstDlgDataFormat_OnClosed(DialogViewResult result)
		{
			try
			{
				if (result == DialogViewResult.OK)
				{
					EnumListItem item = (EnumListItem)m_dlgDataFormat.SelectedItem.Value;
                    m_rtCorrectionSet.DataFormat = GNSS.AppUtilities.GetRTKDataFormatEnumValue(item);
                    m_setDataFormat.Description = GNSS.AppUtilities.GetRTKDataFormatListItem(m_rtCorrectionSet.DataFormat).Name;
					if (m_rtCorrectionSet.DataFormat == RTKDataFormat.Any)
					{
						if (!NetworkTypeItems.Contains(m_itemNetTypeAuto))
							NetworkTypeItems.Insert(0, m_itemNetTypeAuto);

						if (!ReferenceAntennaItems.Contains(m_itemRefAntAuto))
							ReferenceAntennaItems.Insert(0, m_itemRefAntAuto);
					}
					else
					{
						if (NetworkTypeItems.Contains(m_itemNetTypeAuto))
							NetworkTypeItems.Remove(m_itemNetTypeAuto);

						// Auto is kept only with the Any format, so here it falls back to
						// SingleBase and the row text is refreshed to match.
						if (m_rtCorrectionSet.NetworkType == RTKNetworkType.Auto)
						{
							m_rtCorrectionSet.NetworkType = RTKNetworkType.SingleBase;
							m_setNetworkType.Description = GNSS.AppUtilities.GetRTKNetworkTypeListItem(m_rtCorrectionSet.NetworkType).Name;
						}

						if (ReferenceAntennaItems.Contains(m_itemRefAntAuto))
							ReferenceAntennaItems.Remove(m_itemRefAntAuto);

						// An empty antenna name (automatic) is replaced by the first antenna in
						// the list. This must run after the Automatic row is removed, otherwise
						// index 0 could be that row itself. An empty list makes the index throw,
						// which is logged.
						if (string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName))
						{
							m_rtCorrectionSet.ReferenceAntennaName = ReferenceAntennaItems[0].Name;
							m_setRefAntenna.Description = m_rtCorrectionSet.ReferenceAntennaName;
						}
					}
				}
			}
			catch (Exception ex)
			{
                log.Error(null, ex);
			}
		}

		#endregion

		#region Interface Implementations

		#region IPageValidationEvents

		/// <summary>
		/// Raises OnError only when it has subscribers; with none, the message is dropped.
		/// </summary>
		protected void ShowErrorMessage(string strMsg)
		{
			if (OnError != null)
				OnError(strMsg);
		}

		public event PageValidationEvents.OnErrorEventHandler OnError;
		#endregion

		#endregion
    }

	// *************************************************************************************************
	// Class: InternetRTKDetailsViewModel
	// *************************************************************************************************
    class InternetRTKDetailsViewModel : InternetRTKPropertiesViewModel, IWizardPage
    {
        #region Members

        /// <summary>
        /// Page title; the property setter raises PropertyChanged so bound views update.
        /// </summary>
        private string m_strTitle = Strings.RTKCorrectionDetails;	
        private object[] m_arrParams;
        /// <summary>
        /// True while Finish must first show the status dialog. Activate sets it, closing that
        /// dialog clears it, and declining to save sets it again.
        /// </summary>
        private bool m_bShowStatusPage;
        /// <summary>
        /// Wizard dialog picked out of Parameters; its Finish command runs once this page has
        /// saved.
        /// </summary>
        private IWizardDialog m_wizDlg;

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Runs when the task tracker dialog closes. Clearing the flag first makes the next
        /// Deactivate(Finish) save instead of showing the tracker again; on Cancel, the user is
        /// asked whether to save anyway.
        /// </summary>
        private void vmStatusIndicator_OnClosed(DialogViewResult result)
        {
            try
            {
                m_bShowStatusPage = false;
                if (result == DialogViewResult.Cancel)
                {
                    ConfirmationDialogViewModel vmDlg = new ConfirmationDialogViewModel();
                    vmDlg.Title = Strings.SaveProfile;
                    vmDlg.Message = Strings.RTKFailSaveProfile;
                    vmDlg.OnClosed += DlgConfirmSave_OnClosed;
                    this.ShowDialogViewModel(vmDlg);
                }
                else
                {
                    // Deactivate & finish here to save Profile save
                    if (this.Deactivate(PageNavigationType.Finish))
                        m_wizDlg.Finish.Execute();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        /// <summary>
        /// OK saves through Deactivate and finishes the wizard; any other answer sets the flag
        /// again, so the next Finish runs the status dialog once more.
        /// </summary>
        private void DlgConfirmSave_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    if (this.Deactivate(PageNavigationType.Finish))
                        m_wizDlg.Finish.Execute();
                }
                else
                {
                    m_bShowStatusPage = true;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        #endregion

        #region Properties

        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; RaisePropertyChanged(() => Title); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Called when the page becomes current; sets the flag so the next Finish shows the status
        /// dialog.
        /// </summary>
        public void Activate()
        {
            m_bShowStatusPage = true;
        }

        /// <summary>
        /// Only Finish is handled; other navigation types return true. The first Finish shows the
        /// tracker and returns false to keep the page open. When the tracker closes,
        /// Deactivate(Finish) is called again with the flag clear, and this time it saves.
        /// </summary>
        public bool Deactivate(PageNavigationType eType)
        {
            try
            {
                if (eType == PageNavigationType.Finish)
                {
                    if (m_bShowStatusPage)
                    {
                        // Profile.Device is cast to ITaskTracker for the status dialog, which
                        // closes itself when the task finishes.
                        var dlgTaskTracker = new TaskTrackerViewModel(Profile.Device as ITaskTracker);
                        dlgTaskTracker.AutoCloseOnFinish = true;
                        dlgTaskTracker.OnClosed += vmStatusIndicator_OnClosed;
                        this.ShowDialogViewModel(dlgTaskTracker);
                        return false;
                    }
                    else
                    {
                        // A profile without a description gets the default internet profile name
                        // before it is saved.
                        if (string.IsNullOrEmpty(Profile.Description))
                            Profile.Description = Strings.InternetProfile;                       

                        Profile.Active = true;
                        Profile.Save();

                        // add/update the profile in the ProfileManager
                        RealtimeProfileManager mgr = GNSSMeasurementEngine.ProfileManager;
                        // A profile not yet known to the manager is inserted at index 0; in both
                        // cases it then becomes the current profile.
                        if (mgr.QueryProfile(Profile.ID) == null)
                            mgr.InsertProfile(0, Profile);
                        mgr.CurrentProfile = Profile;

                        //SEND MESSAGE THAT TH EPROFILE HAS BEEN SAVED, SO WE CAN UPDATE PAGES I.E. RTK_DEVICE_PROPERTIES_PAGE
                        var messenger = Mvx.Resolve<IMvxMessenger>();
                        // Notifies other pages, such as the device properties page, that the set
                        // of realtime profiles changed.
                        messenger.Publish(new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.RealtimeProfilesCountChanged));

                        // Whether navigation proceeds is whatever closing this view model returns.
                        return base.Close(this);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
                return false;
            }
            // Not reached when an exception is logged, so a failed save keeps the page open.
            return true;
        }

        /// <summary>
        /// The page has no wizard of its own, which matches Wizard returning null.
        /// </summary>
        public bool HasWizard()
        {
            return false;
        }

        #endregion

        #region Interface Implementation

        #region IViewModel

        /// <summary>
        /// The setter scans the parameters by type, so a wizard dialog and a realtime profile can
        /// come in any order, and a later match replaces an earlier one. A profile goes through the
        /// Profile setter, which loads the correction settings. A null array throws in the loop,
        /// and the catch logs it.
        /// </summary>
        public object[] Parameters
        {
            get { return m_arrParams; }
            set
            {
                m_arrParams = value;
                try
                {
                    foreach (var item in m_arrParams)
                    {
                        if (item is IWizardDialog)
                            m_wizDlg = item as IWizardDialog;

                        if (item is IRealtimeProfile)
                            Profile = item as IRealtimeProfile;
                    }                    
                }
                catch (Exception ex)
                {
                    log.Error(null, ex);
                }
            }
        }
        #endregion

        #region IWizardPage

        /// <summary>
        /// Returns null, matching HasWizard returning false.
        /// </summary>
        public IWizard Wizard
        {
            get { return null; }
        }

        #endregion

        #endregion
    }
}
