/*
 * Backs one settings row for a measurement system. Init takes the system's Id as text, looks that
 * system up among the application's supported systems, and fills Title and Subtitle from its name
 * and device connection state. Selecting the row opens MeasurementDeviceSettingsViewModel for the
 * same system, so Init must have found a system before Selected runs.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyEngines;
using MvvmCross.Core.ViewModels;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class SensorSettingsItemViewModel : ActivatableSettingsItemViewModel
    {
        //_log4net Logger
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Guid Id { get; set; }

        public void Init(string value)
        {
            try
            {                
                Guid id;
                // If the text is not a Guid, Id keeps its previous value (Guid.Empty on a fresh
                // instance), and the lookup below uses that value.
                if (Guid.TryParse(value, out id)) { Id = id; } 

                //get the measuring system for the setting id
                var zenoMobileApp = ZenoApp.GetInstance() as IZenoMobileApplication;
                // SingleOrDefault yields null when no system has this Id and throws when more than
                // one does; either case ends in the catch block below, after Title is set or
                // before it.
                m_CurrentSystem = zenoMobileApp.MeasurementSystems.SupportedSystems.SingleOrDefault(s => s.Id == this.Id);
                
                //init the view model with the system values
                base.Title = m_CurrentSystem?.Name;
                // Reset before the checks so that text left from an earlier Init is replaced; it
                // stays NotConnected unless one of the branches below applies.
                this.Subtitle = ALRINOR.Zeno.SurveyEngines.Strings.NotConnected; //*Hack* Fix for the issue of name stays from previous selection

                //update the subtitle
                if (m_CurrentSystem.Device != null)
                {                    
                    var btPort = m_CurrentSystem.Device.Port as IBluetoothPort;
                    // A connected device shows ConnectedTo. Otherwise an open incoming Bluetooth
                    // port shows WaitingForConnect, and any other state keeps NotConnected.
                    if (m_CurrentSystem.Device.IsConnected())
                    {
                        this.Subtitle = string.Format(SurveyEngines.Strings.ConnectedTo, m_CurrentSystem.Device.Name);
                    }
                    else if (btPort != null && m_CurrentSystem.Device.Port.IsOpen && btPort.ConnectionType == BluetoothConnectionType.Incoming)
                    {
                        //*Hack* For some reason the port (client) sometimes can't aquire OnConnected message from the seropod
                        this.Subtitle = string.Format(Zeno.SurveyEngines.Strings.WaitingForConnect, m_CurrentSystem.Device.Name);
                    }  
                }
            }
            catch (Exception ex)
            {
                log.Error(null,ex);
            }
        }

        protected override void Selected()
        {
            var bundleData = new Dictionary<string, string>();
            bundleData.Add(MeasurementDeviceSettingsViewModel.BundleParameters.MeasurementSystem, m_CurrentSystem.Id.ToString());
            ShowViewModel<MeasurementDeviceSettingsViewModel>(new MvxBundle(bundleData));
        }

        private IMeasurementSystem m_CurrentSystem;
    }
}
