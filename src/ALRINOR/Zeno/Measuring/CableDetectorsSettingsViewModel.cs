/*
 * Builds a two-row settings list for the cable detector measurement system. One row shows the
 * assigned device and its connection state, and the other toggles automatic position measurement.
 * UpdateUI refreshes both rows from the system when the view starts, on device manager
 * notifications whose cookie equals the system id, and on the device's connect and disconnect
 * events. Tapping a row opens either the device search or a position offset dialog, and an OK
 * result from that dialog is written to the device model and saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.Ports;
using System.Linq;
using ALRINOR.Zeno.SurveyEngines;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;

namespace ALRINOR.Zeno.Measuring
{
	public class CableDetectorsSettingsViewModel : MvxViewModel
	{
		private MvxSubscriptionToken m_Token;
		private IMvxMessenger m_Messenger;
		private IMeasurementSystem m_CurrentSystem;
		/// <summary>
		/// Row for the assigned device; its button opens the capabilities view and is made visible
		/// once a device is set.
		/// </summary>
		private SelectableListViewItem m_DeviceItem;
		private ActivatableListViewItem m_MeasurePosition;
		private MeasurementDevicePositionOffsetsDialogViewModel m_PosOffsetsDialog;

		public CableDetectorsSettingsViewModel(IMvxMessenger messenger)
		{
			m_Messenger = messenger;
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			try
			{
				// SingleOrDefault yields null when no system has this name and throws when several
				// do; with null, UpdateUI throws at its device check and the exception is only
				// logged.
				m_CurrentSystem = MeasurementSystems.Instance.SupportedSystems.SingleOrDefault<IMeasurementSystem>(s => s.Name == SurveyDevices.Strings.SensorCategoryCableDetectorName);
				m_DeviceItem = new SelectableListViewItem { RadioButtonVisibility = ZenoVisibility.Invisible, IsButtonVisible = false, Image = "Menu_Points_Light", ButtonClickCommand = new MvxCommand(ShowCapabilities) };

				m_Messenger.Subscribe<ChangeNotification<MeasurementDeviceManagerState>>((m) => { if (m.Cookie.Equals(m_CurrentSystem?.Id)) UpdateUI(); });
				// The token is kept in a field; OnSensorEvent refreshes only for notifications
				// whose cookie equals this system's id.
				m_Token = m_Messenger.Subscribe<ChangeNotification<MeasurementDeviceManagerState>>(OnSensorEvent);

				m_MeasurePosition = new ActivatableListViewItem { Name = Strings.MeasurePointAutoTitle, Description = Strings.MeasurePointAutoDescription, NotifyIsActiveChangedProperty = true };
				// Toggling the row writes the flag to the system and saves it at once.
				m_MeasurePosition.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(m_MeasurePosition.IsActive)) { m_CurrentSystem.MeasurePosition = m_MeasurePosition.IsActive; m_CurrentSystem.Save(); } };
				Items = new ObservableCollection<SelectableListViewItem> { m_DeviceItem, m_MeasurePosition };

				// Items is a plain auto-property with no change notification of its own, so the
				// view is told explicitly after it is assigned.
				this.RaisePropertyChanged(() => Items);
				UpdateUI();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void UpdateUI()
		{
			// Defaults are set first, so a missing device, or one that is neither connected nor
			// listening, shows as not connected.
			m_DeviceItem.Name = Strings.Device;
			m_DeviceItem.Description = Strings.NotConnected;
			if ((m_CurrentSystem.Device != null))
			{
				m_DeviceItem.IsButtonVisible = true;
				var btPort = m_CurrentSystem.Device.Port as IBluetoothPort;
				// A connected device wins; otherwise an open Bluetooth port in incoming mode means
				// the device is expected to connect to this side, which is shown as waiting.
				if (m_CurrentSystem.Device.IsConnected())
				{
					m_DeviceItem.Description = String.Format(Strings.ConnectedTo, m_CurrentSystem.Device.Name);
				}
				else if ((btPort != null) && m_CurrentSystem.Device.Port.IsOpen && (btPort.ConnectionType == BluetoothConnectionType.Incoming))
				{
					m_DeviceItem.Description = String.Format(Strings.WaitingForConnect, m_CurrentSystem.Device.Name);
				}

				var eventedDevice = m_CurrentSystem.Device as IMeasurementDeviceEvents;
				if (eventedDevice != null)
				{
					// Removing before adding keeps one handler per event, however often UpdateUI
					// runs.
					eventedDevice.OnConnected -= UpdateUI;
					eventedDevice.OnConnected += UpdateUI;
					eventedDevice.OnDisconnected -= UpdateUI;
					eventedDevice.OnDisconnected += UpdateUI;
				}
			}
			// The toggle mirrors the stored flag, so a value changed elsewhere shows up here.
			m_MeasurePosition.IsActive = m_CurrentSystem.MeasurePosition;

			this.RaisePropertyChanged(() => Items);
		}

		private void OnSensorEvent(ChangeNotification<MeasurementDeviceManagerState> message)
		{
			if (!message.Cookie.Equals(m_CurrentSystem.Id))
				return;

			UpdateUI();
		}

		/// <summary>
		/// Only an OK result applies the offsets, and only when the device model supports offsets;
		/// the system is saved so they persist.
		/// </summary>
		private void PosOffsetsDialog_OnClosed(DialogViewResult result)
		{
			try
			{
				if (result == DialogViewResult.OK)
				{
					var mdo = m_CurrentSystem?.Device?.Model as IMeasurementDeviceOffsets;
					if (mdo != null)
					{
						mdo.SetPositionOffsets(m_PosOffsetsDialog.OffsetAlong, m_PosOffsetsDialog.OffsetRight);
						m_CurrentSystem.Save();
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void ShowCapabilities()
		{
			try
			{
				// The system id is passed as a string under the MeasurementSystem key.
				ShowViewModel<MeasurementDeviceCapabilitiesViewModel>(new MvxBundle(new Dictionary<string, string> { { "MeasurementSystem", m_CurrentSystem.Id.ToString() } }));
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// A new command is created on each read; its parameter is the tapped row.
		/// </summary>
		public ICommand ShowSettings { get { return new MvxCommand<SelectableListViewItem>(DoShowSettings); } }
		private void DoShowSettings(SelectableListViewItem item)
		{
			try
			{
				// Rows are told apart by reference identity.
				if (item == m_DeviceItem)
				{
					// The search view model finds the system by comparing this string with each
					// system's Id.ToString().
					ShowViewModel<MeasurementDeviceSearchViewModel>(new MvxBundle(new Dictionary<string, string> { { "MeasurementSystem", m_CurrentSystem.Id.ToString() } }));
				}
				else if (item == m_MeasurePosition)
				{
					// The dialog is built once and reused, so the OnClosed handler is attached
					// only once.
					if (m_PosOffsetsDialog == null)
					{
						m_PosOffsetsDialog = new MeasurementDevicePositionOffsetsDialogViewModel();
						m_PosOffsetsDialog.Title = Strings.TitlePositionOffsets;
						m_PosOffsetsDialog.OnClosed += PosOffsetsDialog_OnClosed;
					}
					var mdo = m_CurrentSystem?.Device?.Model as IMeasurementDeviceOffsets;

					// The dialog fields are refreshed from the current device model each time
					// before it opens.
					m_PosOffsetsDialog.OffsetAlong = mdo.OffsetAlong;
					m_PosOffsetsDialog.OffsetRight = mdo.OffsetRight;
					((IMvxViewModel)null).ShowDialogViewModel(m_PosOffsetsDialog);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		public ObservableCollection<SelectableListViewItem> Items { get; set; }

		/// <summary>
		/// The logger is named after the declaring type.
		/// </summary>
		private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
