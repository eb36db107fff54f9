/*
 * View model for choosing the Bluetooth device that a realtime profile's device connects through.
 * The constructor creates a BluetoothManager and subscribes to its found and finished events.
 * ScanDevices toggles a scan; each named device found becomes a SelectableListViewItem whose
 * IsActive change feeds back into SetBluetoothDevice. SetBluetoothDevice keeps at most one active
 * item and stops scanning. Ok, Validate and a derived wizard's Deactivate require an active item
 * and then call SetDevice, which writes a new BluetoothConnection into the profile and publishes
 * BluetoothDeviceSelected.
 */
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Reflection;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.SurveyEngines;

using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ALRINOR.Zeno.AppCore;

using log4net;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Defines the data context for the page for selecting a bluetooth device for communication.
    /// This page appears when Bluetooth connection to a modem is selected.
    /// </summary>
    internal class BluetoothDevicesViewModel : MvxViewModel, IPageValidationEvents, IAcceptCancelButtonViewModel
    {
        // The log used by log
        private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Private members

        /// <summary>
        /// Backing field for IsSearching; it is also read by ScanDevices to decide whether the
        /// button starts or stops a scan.
        /// </summary>
        private bool m_bIsSearching = false;

        /// <summary>The Messenger service</summary>
        private IMvxMessenger m_messenger;

        /// <summary> Holds the value for the selected device to which the application connects/disconnects.</summary>
        private BluetoothDevice m_btDevice;

        /// <summary>
        /// Created on first read of StartDiscovery and reused afterwards.
        /// </summary>
        private MvxCommand m_scanDevicesCmd;

        private MvxCommand<SelectableListViewItem> m_cmdSelBTDevice;

        /// <summary>The Realtime Profile</summary>
        private IRealtimeProfile m_rtProfile;

        /// <summary>
        /// Source of discovery events; its OnBluetoothDeviceFound and OnScanFinished handlers are
        /// attached once, in the constructor.
        /// </summary>
        private BluetoothManager m_btManager;

        #endregion Private members

        #region ViewModel properties

        public ObservableCollection<SelectableListViewItem> Devices
        {
            get
            {
                return m_lstBtDevices;
            }
            set
            {
                m_lstBtDevices = value;
                RaisePropertyChanged(() => Devices);
            }
        }

        public Boolean IsSearching
        {
            get
            {
                return m_bIsSearching;
            }
            set
            {
                m_bIsSearching = value;
                RaisePropertyChanged(() => IsSearching);
            }
        }

        /// <summary>
        /// Text for the scan button: Strings.Stop while a scan runs, Strings.Search otherwise;
        /// ScanDevices, StopScan and the scan-finished handler keep it paired with IsSearching.
        /// </summary>
        public string SearchStatus
        {
            get
            {
                return m_strStatus;
            }
            set
            {
                m_strStatus = value;
                RaisePropertyChanged(() => SearchStatus);
            }
        }
        private string m_strStatus = Strings.Search;

        public string SelectedDevice
        {
            get
            {
                // Null until an item has been selected, or when the selected item's Value is not a
                // BluetoothDevice.
                return m_btDevice != null ? m_btDevice.Name : null;
            }
        }
        #endregion

        #region Commands

        public ICommand StartDiscovery
        {
            get
            {
                this.m_scanDevicesCmd = this.m_scanDevicesCmd ?? new MvxCommand(ScanDevices);
                return this.m_scanDevicesCmd;
            }
        }

        public ICommand SelectDevice
        {
            get
            {
                // The list passes the tapped item, which SetBluetoothDevice makes the single
                // active item.
                this.m_cmdSelBTDevice = this.m_cmdSelBTDevice ?? new MvxCommand<SelectableListViewItem>(item => this.SetBluetoothDevice(item));
                return this.m_cmdSelBTDevice;
            }
        }
        #endregion Commands

        #region IAcceptCancelButton members
        public ICommand Apply
        {
            get
            {
                // Apply caches its command, unlike OkCommand below, which builds a new one on
                // every read.
                this.m_cmdOkBtnClicked = this.m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return this.m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                this.m_cmdCancelBtnClicked = this.m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return this.m_cmdCancelBtnClicked;
            }
        }

        public string AcceptButtonText
        {
            get
            {
                return m_strAcceptButtonText;
            }
            set
            {
                m_strAcceptButtonText = value;
                RaisePropertyChanged(() => AcceptButtonText);
            }
        }
        private string m_strAcceptButtonText = Strings.Ok;

        public string CancelButtonText
        {
            get
            {
                return m_strCancelButtonText;
            }
            set
            {
                m_strCancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }
        private string m_strCancelButtonText = Strings.Cancel;

        private MvxCommand m_cmdOkBtnClicked;

        private MvxCommand m_cmdCancelBtnClicked;

        #endregion

        #region Constructors

        /// <summary>
        /// Any exception is logged and construction still completes, so fields assigned after the
        /// failing step stay null.
        /// </summary>
        public BluetoothDevicesViewModel()
        {
            try
            {
                Title = "Search Device";
                m_messenger = Mvx.Resolve<IMvxMessenger>();

                m_rtProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                m_btManager = new BluetoothManager();
                m_btManager.OnBluetoothDeviceFound += new BluetoothManager.OnBluetoothDeviceFoundEventHandler(m_btManager_OnBluetoothDeviceFound);
                m_btManager.OnScanFinished += new BluetoothManager.OnScanFinishedEventHandler(m_btManager_OnScanFinished);
                m_lstBtDevices = new ObservableCollection<SelectableListViewItem>();
                // The initial scan state is read from the manager instead of being assumed false.
                IsSearching = m_btManager.IsScanning();
                SearchStatus = IsSearching ? Strings.Stop : Strings.Search;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Setting a profile whose current connection is Bluetooth with a device replaces the list
        /// with that one device and selects it. Any other profile is stored without touching the
        /// list.
        /// </summary>
        protected IRealtimeProfile Profile
        {
            get
            {
                return m_rtProfile;
            }
            set
            {
                m_rtProfile = value;
                try
                {
                    BluetoothConnection tempBT = m_rtProfile.Device.DeviceConnection as BluetoothConnection;
                    if (tempBT != null && tempBT.Device != null)
                    {
                        // Handlers are detached before Clear so the removed items can no longer
                        // trigger a selection.
                        foreach (var item in m_lstBtDevices)
                        {
                            item.PropertyChanged -= ActiveChanged;
                        }
                        m_lstBtDevices.Clear();
                        BluetoothDevice bt = tempBT.Device;
                        SelectableListViewItem item2 = new SelectableListViewItem()
                        {
                            Name = bt.Name,
                            Description = bt.Address,
                            Value = bt,
                            NotifyIsActiveChangedProperty = true
                        };
                        Devices.Add(item2);
                        item2.PropertyChanged += ActiveChanged;
                        // Also stops any running scan and records the device in m_btDevice.
                        SetBluetoothDevice(item2);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
        /// <summary>
        /// The single item whose IsActive is true, or null before any selection. OnOkButtonClicked,
        /// Validate and SetDevice depend on it.
        /// </summary>
        protected SelectableListViewItem m_activetItem;

        #endregion

        #region Delegates

        public delegate void OnConnectionStartedEventHandler();
        public OnConnectionStartedEventHandler OnConnectionStarted;

        public delegate void OnConnectionFinishedEventHandler(Boolean Successful);
       public OnConnectionFinishedEventHandler OnConnectionFinished;

        #endregion
        #region Private methods
        /// <summary>
        /// Reacts only when an item becomes active, not when one is cleared. The m_IsActiveChanging
        /// flag ignores the change events raised while SetBluetoothDevice is itself setting
        /// IsActive, so the call cannot re-enter itself without end.
        /// </summary>
        private void ActiveChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var listItem = sender as SelectableListViewItem;
            if (listItem != null && e.PropertyName == "IsActive" && listItem.IsActive == true && m_IsActiveChanging == false)
            {
                m_IsActiveChanging = true;
                this.SetBluetoothDevice(listItem);
                m_IsActiveChanging = false;
            }
        }
        private bool m_IsActiveChanging;
        /// <summary>Sets bluetooth device for communication</summary>
        protected void SetDevice()
        {
            try
            {
                BluetoothConnection btConnection = new BluetoothConnection();
                btConnection.Device = (Android.Bluetooth.BluetoothDevice)m_activetItem.Value;
                m_rtProfile.Device.DeviceConnection = btConnection;
                MvxNotificationMessage msgForward = new MvxNotificationMessage(this, MvxNotificationMessage.MessageId.BluetoothDeviceSelected);
                // Subscribers receive the chosen BluetoothDevice as the message parameters.
                msgForward.Parameters = btConnection.Device;
                m_messenger.Publish<MvxNotificationMessage>(msgForward);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// With no selection, the return inside try skips Close, so the page stays open and shows
        /// the error. With a selection, the page closes even if SetDevice failed.
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                StopScan();

                if (m_activetItem == null)
                {
                    this.ShowErrorMessage(Strings.MsgNoBTDeviceSelected);
                    return;
                }
                SetDevice();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            this.Close(this);
        }

        private void OnCancelButtonClicked()
        {
            this.Close(this);
        }

        /// <summary>
        /// Deactivating the previous item first keeps the rule that at most one item is active. For
        /// example, selecting B while A is active sets A.IsActive false, then B.IsActive true.
        /// </summary>
        private void SetBluetoothDevice(SelectableListViewItem item)
        {
            try
            {
                if (m_activetItem != null)
                {
                    m_activetItem.IsActive = false;
                }
                StopScan();
                item.IsActive = true;
                m_activetItem = item;
                m_btDevice = item.Value as BluetoothDevice;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Called by the manager when a scan ends on its own; it resets the same two properties
        /// that StopScan resets.
        /// </summary>
        private void m_btManager_OnScanFinished()
        {
            try
            {
                IsSearching = false;
                SearchStatus = Strings.Search;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private ObservableCollection<SelectableListViewItem> m_lstBtDevices;

        /// <summary>
        /// This event will be fired when the Chip discoverd by the manager
        /// </summary>
        /// <param name="Device"></param>
        private void m_btManager_OnBluetoothDeviceFound(BluetoothDevice Device)
        {
            try
            {
                // Here we will receive raw device object, so we have to build it to required format
                if (string.IsNullOrEmpty(Device.Name)) return;

                SelectableListViewItem item = new SelectableListViewItem()
                {
                    Name = Device.Name,
                    Description = Device.Address,
                    Value = Device,
                    NotifyIsActiveChangedProperty = true
                };
                // Attaching the handler lets a tap that sets IsActive select this device.
                item.PropertyChanged += ActiveChanged;
                this.Devices.Add(item);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// This function waits for a click on Scan button to kickoff the device discoovery
        /// </summary>
        /// <returns></returns>
        private void ScanDevices()
        {
            try
            {
                // The same command both starts and stops a scan, depending on the current
                // IsSearching value.
                if (!IsSearching)
                {
                    #region Controls are now updated before laucnhing the thread
                    IsSearching = true;
                    SearchStatus = Strings.Stop;

                    // The previous results are detached and cleared before the new scan, so the
                    // list holds only devices found by this scan.
                    foreach (var item in this.Devices)
                    {
                        item.PropertyChanged -= ActiveChanged;
                    }
                    this.Devices.Clear();

                    #endregion

                    m_btManager.StartScan();
                }
                else
                {
                    StopScan();
                }
            }

            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Follows the same steps as OnOkButtonClicked without closing the page. It returns false
        /// only when nothing is selected; SetDevice logs its own failures, so true is returned even
        /// if the profile was not updated.
        /// </summary>
        protected bool Validate()
        {
            try
            {
                //Cancel scanning
                StopScan();

                if (m_activetItem == null)
                {
                    ShowErrorMessage(Strings.MsgNoBTDeviceSelected);
                    return false;
                }
                SetDevice();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return true;
        }

        #endregion
        #region public methods
        /// <summary>
        /// The flags are reset before the manager is called, so the button shows Search even if
        /// StopScan on the manager throws.
        /// </summary>
        protected void StopScan()
        {
            try
            {
                IsSearching = false;
                SearchStatus = Strings.Search;
                m_btManager.StopScan();
            }

            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region IPageValidationEvents

        /// <summary>Holds the error event handler</summary>
        public event PageValidationEvents.OnErrorEventHandler OnError;

        /// <summary>
        /// Does nothing when no handler is attached to OnError.
        /// </summary>
        protected void ShowErrorMessage(string strMsg)
        {
            if (OnError != null)
            {
                OnError(strMsg);
            }
        }

        #endregion

        #region IMvxViewModel properties

        /// <summary>
        /// Set only once, in the constructor.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>The OK buton command.</summary>
        public ICommand OkCommand
        {
            get
            {
                // A new command instance is returned on every read.
                return new MvxCommand(OnOkButtonClicked);
            }
        }

        /// <summary>The cancel button command</summary>
        public ICommand CancelCommand
        {
            get
            {
                return new MvxCommand(OnCancelButtonClicked);
            }
        }

        #endregion
    }
}
