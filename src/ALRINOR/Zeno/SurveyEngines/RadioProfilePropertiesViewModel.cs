/*
 * Extends the RTK correction settings list for the current realtime profile with two extra rows: a
 * radio device row placed first and an auto-connect row placed last. The constructor runs after
 * the base constructor has built the data format, reference antenna and base station rows. It
 * binds Profile to the current profile so those rows get their descriptions, then inserts the new
 * rows. A messenger subscription keeps the device row's description in step with the Bluetooth
 * device picked on the device list page, and the finalizer removes that subscription.
 */
using System;
using System.Windows.Input;
using Android.Bluetooth;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class RadioProfilePropertiesViewModel : RadioRTKPropertiesViewModel
    {
        private ICommand m_cmdShowDeviceProperties;
        private readonly MvxSubscriptionToken m_mvxSubToken;
        private SelectableListViewItem m_setBluetoothDevice;

        public string Title { get; private set; }

        public RadioProfilePropertiesViewModel()
        {
            try
            {
                Title = Strings.ProfileProperties;

                IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
                m_mvxSubToken = messenger.Subscribe<MvxNotificationMessage>(OnNotificationMessage);

                // Setting Profile before the new rows are inserted fills the base rows'
                // descriptions from this profile's radio connection.
                IRealtimeProfile profile = GNSS.GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                var srcConn = profile.Device.SourceConnection;
                Profile = profile;

                m_cmdShowDeviceProperties = new MvxCommand(ShowDeviceProperties);
                // The device connection is expected to be Bluetooth; its device name labels both
                // new rows.
                BluetoothConnection bthConn = profile.Device.DeviceConnection as BluetoothConnection;

                // ----- append: use radio beacon --------
                m_setBluetoothDevice = new SelectableListViewItem()
                {
                    Name = profile.Device is BeaconRadio ? Strings.RadioBeacon : Strings.Radio,
                    Description = bthConn.Device.Name,
                    IsButtonVisible = true,
                    IsButtonClickable = true,
                    RadioButtonVisibility = ZenoVisibility.Gone,
                    ShowProperties = m_cmdShowDeviceProperties,
                };

                RTKAutoConnectItem autoConnectItm = new RTKAutoConnectItem()
                {
                    Name = Strings.SBASAutoConnect,
                    Description = bthConn.Device.Name,
                    AutoConnect = profile.Auto
                };

                // The final order is device, data format, reference antenna, base station,
                // auto-connect.
                m_lstSettingsItems.Insert(0, m_setBluetoothDevice);
                m_lstSettingsItems.Add(autoConnectItm);

                // Reassigning Items raises PropertyChanged, so a view already bound to the list
                // refreshes.
                Items = m_lstSettingsItems;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        ~RadioProfilePropertiesViewModel()
        {
            try
            {
                // The token stays null if the constructor failed before subscribing, and then
                // there is nothing to remove.
                if (m_mvxSubToken != null)
                {
                    IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
                    messenger.Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
                }
            }
            catch { }
        }

        protected override void ShowSettingsView(SelectableListViewItem settingsItem)
        {
            try
            {
                // Rows are matched by display name. The device row is handled here, and every
                // other row goes to the base class.
                if (settingsItem.Name == this.m_setBluetoothDevice.Name)
                {
                    ShowDeviceProperties();
                    return;
                }

                base.ShowSettingsView(settingsItem);
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void ShowDeviceProperties()
        {
            try
            {
                ShowViewModel<GNSS.BluetoothDevicesViewModel>();
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }

        private void OnNotificationMessage(MvxNotificationMessage message)
        {
            try
            {
                // Only BluetoothDeviceSelected messages matter. Their Parameters carry the chosen
                // BluetoothDevice, whose name replaces the device row's description.
                if (message.Id == MvxNotificationMessage.MessageId.BluetoothDeviceSelected)
                {
                    BluetoothDevice btDevice = message.Parameters as BluetoothDevice;
                    this.m_setBluetoothDevice.Description = btDevice.Name;
                }
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
    }
}
