/*
 * Drives a settings list for a radio RTK correction source with three rows: data format, reference
 * antenna and base station ID. Setting Profile binds the view model to the profile's
 * RadioConnection and its realtime correction settings, and fills each row's description; until
 * then the dialogs have nothing to edit. Each row's button, or the ShowSettings command given that
 * row, opens a selection dialog or the base station dialog. The dialog close handlers write the
 * choice back into the shared correction settings and refresh the row text. An Automatic antenna
 * choice is offered only for RTCM v3 message 1004; for other formats an empty antenna name is
 * replaced with the first antenna in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class RadioRTKPropertiesViewModel : MvxViewModel, IPageValidationEvents
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IRealtimeProfile m_rtProfile;
        
        /// <summary>
        /// m_radioConnection and m_rtCorrectionSet are set only by the Profile setter, and they are
        /// the objects every dialog edits in place.
        /// </summary>
        protected RadioConnection m_radioConnection;
        /// <summary>
        /// This is the Automatic antenna entry. Its null Value is how the antenna dialog's close
        /// handler recognises it and stores an empty name.
        /// </summary>
        private SelectableListViewItem m_itemRefAntAuto;
        protected SelectableListViewItem m_setDataFormat;
        protected SelectableListViewItem m_setRefAntenna;
        protected SelectableListViewItem m_setBaseStationID;
        private ISelectionDialogViewModel m_dlgRefAntenna;
        private ISelectionDialogViewModel m_dlgDataFormat;
        private RadioBaseStationViewModel m_dlgSetBaseStation;
        protected IRealtimeCorrectionSettings m_rtCorrectionSet;

        /// <summary>
        /// Both lists are built on first use and then reused. The antenna list also gains or loses
        /// the Automatic entry at index 0 as the data format changes.
        /// </summary>
        private List<SelectableListViewItem> m_lstItemsAntennas;
        private List<SelectableListViewItem> m_lstItemsDataFormat;

        /// <summary>
        /// Subclasses insert their own rows here after this constructor has added the three base
        /// rows.
        /// </summary>
        protected ObservableCollection<SelectableListViewItem> m_lstSettingsItems = new ObservableCollection<SelectableListViewItem>();

        private MvxCommand<SelectableListViewItem> m_showSettingsCmd;
        private ICommand m_cmdShowSetDataFormat;
        private ICommand m_cmdShowSetBaseStation;
        private ICommand m_cmdShowSetRefAntenna;

        public RadioRTKPropertiesViewModel()
        {
            try
            {
                m_cmdShowSetDataFormat = new MvxCommand(ShowDataFormatDialog);
                m_cmdShowSetBaseStation = new MvxCommand(ShowBaseStationDialog);
                m_cmdShowSetRefAntenna = new MvxCommand(ShowReferenceAntennaDialog);

                m_setDataFormat = new SelectableListViewItem()
                {
                    Name = Strings.RtkDataFormat,
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Gone,
                    ShowProperties = m_cmdShowSetDataFormat,
                };
                m_setRefAntenna = new SelectableListViewItem()
                {
                    Name = Strings.ReferenceAntenna,
                    Description = Strings.OptionAutomatic,
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Gone,
                    ShowProperties = m_cmdShowSetRefAntenna,
                };
                m_setBaseStationID = new SelectableListViewItem()
                {
                    Name = Strings.BaseStation,
                    Description = Strings.Any,
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Gone,
                    ShowProperties = m_cmdShowSetBaseStation,
                };

                foreach (SelectableListViewItem setting in new[] { m_setDataFormat, m_setRefAntenna, m_setBaseStationID })
                {
                    m_lstSettingsItems.Add(setting);
                }
                
                Items = m_lstSettingsItems;

                // This entry is kept outside the antenna list until the 1004 format needs it.
                m_itemRefAntAuto = new SelectableListViewItem()
                {
                    Name = Strings.OptionAutomatic,
                    Value = null
                };
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        public ObservableCollection<SelectableListViewItem> Items
        {
            get
            {
                return m_lstSettingsItems;
            }
            set
            {
                m_lstSettingsItems = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public ICommand ShowSettings
        {
            get
            {
                // The command is created once. The view passes the tapped row, which
                // ShowSettingsView matches by name.
                m_showSettingsCmd = m_showSettingsCmd ?? new MvxCommand<SelectableListViewItem>(ShowSettingsView);
                return m_showSettingsCmd;
            }
        }

        protected IRealtimeProfile Profile
        {
            get
            {
                return m_rtProfile;
            }
            set
            {
                try
                {
                    // The cast chain assumes the device's source connection is a RadioConnection.
                    // Otherwise the failure is logged and the remaining row descriptions keep
                    // their defaults.
                    m_rtProfile = value;
                    m_radioConnection = m_rtProfile.Device.SourceConnection as RadioConnection;
                    m_rtCorrectionSet = m_radioConnection.RealtimeCorrectionSettings;

                    m_setDataFormat.Description = GNSS.AppUtilities.GetRTKDataFormatListItem(this.m_rtCorrectionSet.DataFormat).Name;

                    // For message 1004 an empty antenna name means Automatic and is shown that
                    // way. For any other format an empty name is replaced with the first antenna
                    // in the list and written back into the settings, so opening this page can
                    // change them.
                    string refAnt = "";
                    if (this.m_rtCorrectionSet.DataFormat == RTKDataFormat.RTCMv3_Message_1004)
                    {
                        refAnt = string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName) ?
                            Strings.OptionAutomatic : m_rtCorrectionSet.ReferenceAntennaName;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName))
                        {
                            m_rtCorrectionSet.ReferenceAntennaName = this.ReferenceAntennaItems[0].Name;
                        }
                        refAnt = m_rtCorrectionSet.ReferenceAntennaName;
                    }
                    m_setRefAntenna.Description = refAnt;
                    SetBaseStationID();

                    // A beacon radio's data format is fixed, so its row button is hidden and
                    // ShowDataFormatDialog returns early as well.
                    if (m_rtProfile.Device is BeaconRadio)
                    {
                        m_setDataFormat.IsButtonClickable = false;
                        m_setDataFormat.IsButtonVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(null, ex);
                }
            }
        }

        private List<SelectableListViewItem> ReferenceAntennaItems
        {
            get
            {
                // Each entry is named by the antenna's display text and carries the ListItem
                // itself as its Value.
                if (m_lstItemsAntennas == null)
                {
                    m_lstItemsAntennas = new List<SelectableListViewItem>();
                    foreach (ListItem ant in GNSS.AppUtilities.GetReferenceAntennaList())
                    {
                        m_lstItemsAntennas.Add(new SelectableListViewItem() { Name = ant.DisplayText, Value = ant });
                    }
                }
                return m_lstItemsAntennas;
            }
        }

        private List<SelectableListViewItem> DataFormatItems
        {
            get
            {
                // Each entry keeps its EnumListItem as Value. The format dialog matches entries by
                // BaseValue, and the close handler converts the Value back to an RTKDataFormat.
                if (m_lstItemsDataFormat == null)
                {
                    EnumListItem[] lstDF = GNSS.AppUtilities.GetRTKDataFormatListItems();
                    m_lstItemsDataFormat = new List<SelectableListViewItem>();
                    foreach (EnumListItem lstItem in lstDF)
                    {
                        m_lstItemsDataFormat.Add(new SelectableListViewItem() { Name = lstItem.Name, Value = lstItem });
                    }
                }
                return m_lstItemsDataFormat;
            }
        }

        /// <summary>
        /// Raises OnError for the page; it does nothing when no one is subscribed.
        /// </summary>
        protected void ShowErrorMessage(string strMsg)
        {
            if (OnError != null)
            {
                OnError(strMsg);
            }
        }

        #region ICommands

        /// <summary>
        /// Rows are told apart by comparing their Name with each known row's Name. A row that
        /// matches none does nothing here, which lets an override handle its extra rows first and
        /// fall back to this method.
        /// </summary>
        protected virtual void ShowSettingsView(SelectableListViewItem settingsItem)
        {
            try
            {
                if (settingsItem.Name == m_setDataFormat.Name)
                {
                    ShowDataFormatDialog();
                    return;
                }
                
                if (settingsItem.Name == m_setRefAntenna.Name)
                {
                    ShowReferenceAntennaDialog();
                    return;
                }

                if (settingsItem.Name == m_setBaseStationID.Name)
                {
                    ShowBaseStationDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }

        }

        private void ShowDataFormatDialog()
        {
            try
            {
                if (m_rtProfile.Device is BeaconRadio)
                {
                    return;
                }

                // The dialog and its close handler are created on first use and reused, so the
                // handler is attached only once.
                if (m_dlgDataFormat == null)
                {
                    m_dlgDataFormat = new SelectionListDialogViewModel();
                    m_dlgDataFormat.OnClosed += m_lstDlgDataFormat_OnClosed;
                }

                EnumListItem selItem = GNSS.AppUtilities.GetRTKDataFormatListItem(m_rtCorrectionSet.DataFormat);
                // Single throws if no entry, or more than one, has the current format's BaseValue;
                // the exception is logged and the dialog is not shown.
                SelectableListViewItem setSelItem = DataFormatItems.Single(item => ((EnumListItem)(item.Value)).BaseValue == selItem.BaseValue);
                // IsActive marks the current format in the shared list before the list is handed
                // to the dialog.
                setSelItem.IsActive = true;

                m_dlgDataFormat.Items = DataFormatItems;
                m_dlgDataFormat.SelectedItem = setSelItem;

                m_dlgDataFormat.Title = Strings.RtkDataFormat;
                this.ShowDialogViewModel((MvxViewModel)m_dlgDataFormat);
            }
            catch (Exception ex)
            {
                log.Error(ex);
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

                // The Automatic entry is added at the top for message 1004 and removed otherwise,
                // before the current selection is looked up.
                if (this.m_rtCorrectionSet.DataFormat == RTKDataFormat.RTCMv3_Message_1004)
                {
                    if (!this.ReferenceAntennaItems.Contains(this.m_itemRefAntAuto))
                    {
                        this.ReferenceAntennaItems.Insert(0, this.m_itemRefAntAuto);
                    }
                }
                else
                {
                    if (this.ReferenceAntennaItems.Contains(this.m_itemRefAntAuto))
                    {
                        this.ReferenceAntennaItems.Remove(this.m_itemRefAntAuto);
                    }
                }

                SelectableListViewItem refAntenna = null;
                try
                {
                    // An empty name is looked up as the Automatic entry. If no entry has the name,
                    // Single throws, the error is logged and the dialog opens with no selection.
                    string name = string.IsNullOrEmpty(m_rtCorrectionSet.ReferenceAntennaName) ?
                        Strings.OptionAutomatic : m_rtCorrectionSet.ReferenceAntennaName;
                    refAntenna = this.ReferenceAntennaItems.Single(item => item.Name == name);
                    refAntenna.IsActive = true;
                }
                catch (Exception ex)
                {
                    log.Error(null, ex);
                }

                m_dlgRefAntenna.Items = ReferenceAntennaItems;
                m_dlgRefAntenna.SelectedItem = refAntenna;

                m_dlgRefAntenna.Title = Strings.ReferenceAntenna;
                this.ShowDialogViewModel((MvxViewModel)m_dlgRefAntenna);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ShowBaseStationDialog()
        {
            try
            {
                // The dialog service builds a composite dialog whose content is a
                // RadioBaseStationViewModel. On confirmation the callback only refreshes the row
                // text, because the dialog wrote the ID straight into the shared
                // m_radioConnection.
                RadioBaseStationViewModel dlgBaseStation = (Mvx.Resolve<IDialogService>().ShowDialogViewModel<CompositeDialogViewModel, RadioBaseStationViewModel>(new Action<IDialogMessage>((dm) =>
                {
                    if (dm.Confirm)
                    {
                        this.SetBaseStationID();
                    }
                }), new { Title = Strings.BaseStation }) as CompositeDialogViewModel).Content as RadioBaseStationViewModel;
            
                // Connection is assigned after the dialog is shown and copies the stored ID into
                // the dialog's checkbox and text box. This is also the connection whose data
                // format the dialog checks the ID against.
                dlgBaseStation.Connection = m_radioConnection;
                dlgBaseStation.UseUniqueBaseStation = !string.IsNullOrEmpty(m_radioConnection.BaseStationID);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void SetBaseStationID()
        {
            try
            {
                string baseId = m_radioConnection.BaseStationID;
                // An empty or null ID is displayed as Any.
                m_setBaseStationID.Description = (string.IsNullOrEmpty(baseId) ? Strings.Any : baseId);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        #endregion

        void m_lstDlgRefAntenna_OnClosed(DialogViewResult result)
        {
            try
            {
                // Only OK applies. A null Value is the Automatic entry and is stored as an empty
                // name; any other entry stores the text from its Value's ToString.
                if (result == DialogViewResult.OK)
                {
                    if (m_dlgRefAntenna.SelectedItem.Value != null)
                    {
                        this.m_rtCorrectionSet.ReferenceAntennaName = m_dlgRefAntenna.SelectedItem.Value.ToString();
                        this.m_setRefAntenna.Description = this.m_rtCorrectionSet.ReferenceAntennaName;
                    }
                    else
                    {
                        this.m_rtCorrectionSet.ReferenceAntennaName = "";
                        m_setRefAntenna.Description = Strings.OptionAutomatic;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        void m_lstDlgDataFormat_OnClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    // The selected entry's EnumListItem is converted back to the enum and saved
                    // before the antenna list is adjusted for the new format.
                    EnumListItem itemDF = (EnumListItem)(m_dlgDataFormat.SelectedItem.Value);
                    this.m_rtCorrectionSet.DataFormat = GNSS.AppUtilities.GetRTKDataFormatEnumValue(itemDF);
                    m_setDataFormat.Description = itemDF.Name;

                    if (this.m_rtCorrectionSet.DataFormat == RTKDataFormat.RTCMv3_Message_1004)
                    {
                        if (!this.ReferenceAntennaItems.Contains(this.m_itemRefAntAuto))
                        {
                            this.ReferenceAntennaItems.Insert(0, this.m_itemRefAntAuto);
                        }
                    }
                    else
                    {
                        // Example: switching from message 1004 to CMR with no antenna chosen first
                        // removes the Automatic entry, so index 0 is a real antenna whose name is
                        // then stored and shown. The removal has to come before the index lookup
                        // for this to hold.
                        if (this.ReferenceAntennaItems.Contains(this.m_itemRefAntAuto))
                        {
                            this.ReferenceAntennaItems.Remove(this.m_itemRefAntAuto);
                        }

                        if (string.IsNullOrEmpty(this.m_rtCorrectionSet.ReferenceAntennaName))
                        {
                            this.m_rtCorrectionSet.ReferenceAntennaName = this.ReferenceAntennaItems[0].Name;
                            this.m_setRefAntenna.Description = this.m_rtCorrectionSet.ReferenceAntennaName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        void m_dlgSetBaseStation_OnClosed(DialogViewResult result)
        {
            try
            {
                // Refreshes the base station row text when a base station dialog closes with OK.
                if (result == DialogViewResult.OK)
                {
                    SetBaseStationID();
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        #region IValidationEvents Members

        /// <summary>
        /// Raised by ShowErrorMessage with the text to show.
        /// </summary>
        public new event PageValidationEvents.OnErrorEventHandler OnError;

        #endregion
    }
}
