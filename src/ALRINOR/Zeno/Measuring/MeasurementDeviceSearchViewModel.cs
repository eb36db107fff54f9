using System;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.SurveyDevices;
using System.Linq;

namespace ALRINOR.Zeno.Measuring
{
	/// <summary>
	/// Lists Bluetooth sensors for one measurement system and, when one is picked, connects it and
	/// stores it as that system's device.
	/// </summary>
	public class MeasurementDeviceSearchViewModel : SensorSearchViewModelBase, IDisposable
	{
		private MvxSubscriptionToken m_Token;
		private IMeasurementSystem m_MeasSystem;
		private IMeasurementDeviceManager m_DeviceManager;
		private MeasurementDeviceViewModel m_DeviceViewModel;

		public MeasurementDeviceSearchViewModel(INotificationManager notifications, IMvxMessenger messenger) : base(notifications)
		{
			m_DeviceManager = new MeasurementDeviceManager(messenger);
			// Weak subscription: the token must be kept in a field or the subscription can be
			// collected. Messages for other systems are filtered by cookie.
			m_Token = messenger.Subscribe<ChangeNotification<MeasurementDeviceManagerState>>(OnSensorEvent, MvxReference.Weak);
		}

		/// <summary>
		/// Releases all resource used by the <see cref="ALRINOR.Zeno.Measuring.MeasurementDeviceSearchViewModel"/> object.
		/// </summary>
		/// <remarks>
		/// Call <see cref="Dispose"/> when you are finished using the <see cref="ALRINOR.Zeno.Measuring.MeasurementDeviceSearchViewModel"/>. The
		/// <see cref="Dispose"/> method leaves the <see cref="ALRINOR.Zeno.Measuring.MeasurementDeviceSearchViewModel"/> in an unusable state. After
		/// calling <see cref="Dispose"/>, you must release all references to the
		/// <see cref="ALRINOR.Zeno.Measuring.MeasurementDeviceSearchViewModel"/> so the garbage collector can reclaim the memory that the
		/// <see cref="ALRINOR.Zeno.Measuring.MeasurementDeviceSearchViewModel"/> was occupying.
		/// </remarks>
		public void Dispose()
		{
			m_Token.Dispose();
			// Searching stops before the manager is disposed so no search outlives it.
			m_DeviceManager.StopSearch();
			m_DeviceManager.Dispose();
		}

		private void OnSensorEvent(ChangeNotification<MeasurementDeviceManagerState> message)
		{
			// Only messages whose cookie is this system's id are handled. Until InitFromBundle has
			// set m_MeasSystem, any message throws here.
			if (!message.Cookie.Equals(m_MeasSystem.Id))
				return;

			switch (message.Payload.Status)
			{
				case MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchStarted:
					IsSearching = true;
					break;
				case MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SearchDone:
					IsSearching = false;
					break;
				case MeasurementDeviceManagerState.MeasurementDeviceManagerStatus.SensorFound:
					// Sensors are keyed by Bluetooth address: a repeat find only updates the name,
					// so each device appears once in the list.
					if (!Sensors.Any(a => (a.Port as BluetoothPort).Address == (message.Payload.Sensor.Port as BluetoothPort).Address))
						Sensors.Add(message.Payload.Sensor);
					else
						Sensors.Where(a => (a.Port as BluetoothPort).Address == (message.Payload.Sensor.Port as BluetoothPort).Address).First().Name = message.Payload.Sensor.Name; 
					// Raised by hand because an in-place name change is not reported as a change
					// to the collection.
					this.RaisePropertyChanged(() => this.Sensors);
					break;
			}
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			try
			{
				// Single throws unless exactly one supported system has the id from the bundle;
				// the catch logs it and no search is started.
				m_MeasSystem = MeasurementSystems.Instance.SupportedSystems.Single<IMeasurementSystem>(s => s.Id.ToString() == parameters.Data["MeasurementSystem"].ToString());
				Title = m_MeasSystem.Name;

				m_DeviceManager.SearchSensors(m_MeasSystem);
				base.InitFromBundle(parameters);
			}
			catch (Exception ex)
			{
				log.Error(0, ex);
			}
		}

		protected override void SetSearch()
		{
			base.SetSearch();
			if (this.IsSearching)
			{
				m_DeviceManager.SearchSensors(m_MeasSystem);
			}
			else
			{
				m_DeviceManager.StopSearch();
			}
		}
		/// <summary>
		/// Bluetooth discoverability is ensured before the switch when the driver expects the
		/// sensor to start pairing and the port is a server.
		/// </summary>
		protected override void SwitchSensor(ConnectableDeviceViewModelBase toSensor)
		{
			try
			{
				MeasurementDeviceViewModel vm = toSensor as MeasurementDeviceViewModel;
				if (vm != null)
					if (vm.Driver.SensorInitiatesPairing())
						if ((toSensor.Port as BluetoothPort).ConnectionType == BluetoothConnectionType.Incoming)
							BluetoothPort.EnsureDeviceBluetoothDiscoverable();

				IsSearching = false;
				BluetoothDeviceSelected = true;
				var newDeviceViewModel = toSensor as MeasurementDeviceViewModel;
				if (newDeviceViewModel == null)
					return;

				// The previous device is disconnected first so only one device per system stays
				// connected.
				var oldDevice = m_DeviceViewModel == null ? null : m_DeviceViewModel.Device;
				if (oldDevice != null && oldDevice.IsConnected())
					oldDevice.Disconnect();

				if (m_DeviceViewModel != null)
					m_DeviceViewModel.IsConnected = false;

				m_DeviceViewModel = newDeviceViewModel;
				if (m_DeviceViewModel.Device != null && !m_DeviceViewModel.Device.IsConnected() && m_MeasSystem.IsActive())
					m_DeviceViewModel.Device.Connect();

				// Saved before the view closes so the choice persists even if nothing later
				// handles it. The chosen device makes the system active; activating a system not
				// yet active connects its device.
				m_MeasSystem.Device = m_DeviceViewModel.Device;
				m_MeasSystem.Activate();
				m_MeasSystem.Save();

				Close(this);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
