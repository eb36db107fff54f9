/*
 * Represents one device in the sensor search list, carrying its driver, device object, name and
 * port. The search view model reads the driver, device and port when the user picks an entry, and
 * it clears the previous entry's IsConnected flag.
 */
using System;
using System.Windows.Input;

using log4net;
using MvvmCross.Core.ViewModels;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno.Measuring
{
	public class MeasurementDeviceViewModel : ConnectableDeviceViewModelBase
	{
		public IMeasurementDeviceDriver Driver { get; set; }
		public IMeasurementDevice Device { get; set; }
		public override string Name { get; set; }
		public override IVirtualPort Port { get; set; }
		/// <summary>
		/// The icon follows the connection flag.
		/// </summary>
		public override string Image { get { return m_bIsConnected ? "Bluetooth_Connected" : "Bluetooth"; } }
		public override bool IsConnected
		{
			get
			{
				return m_bIsConnected;
			}
			set
			{
				// Raising change for every property keeps Image, which is derived from the flag,
				// in step with it.
				m_bIsConnected = value;
				RaiseAllPropertiesChanged();
			}
		}

		/// <summary>
		/// The settings button stays hidden even though a command is provided.
		/// </summary>
		public override bool IsSettingsButtonVisible { get { return false; } }

		/// <summary>
		/// A new command is created on each read; it opens the capabilities view for the device's
		/// measurement system by id, and any exception, such as one from an unset Device, is
		/// logged.
		/// </summary>
		public override ICommand ShowSettingsCommand => new MvxCommand(() =>
			                                            {
				                                            try
				                                            {
					                                            MvxExtensions.ShowViewModel<MeasurementDeviceCapabilitiesViewModel>(new MvvmCross.Core.ViewModels.MvxBundle(new System.Collections.Generic.Dictionary<string, string>
							            {
								            { "MeasurementSystem", Device.MeasurementSystem.Id.ToString() }
							            }));
				                                            }
				                                            catch (Exception ex)
				                                            {
					                                            log.Error(ex);
				                                            }
			                                            });

		private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
