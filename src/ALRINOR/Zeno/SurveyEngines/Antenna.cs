/*
 * Abstract base for antenna view models. It adds a device-driver slot to the connectable-device
 * base and shows the settings button only while connected. Its settings command opens the antenna
 * settings view model with no parameters, and each read of ShowSettingsCommand builds a new
 * command.
 */
using System.Windows;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Ports;
using log4net;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Base class for antenna models.
    /// </summary>
    public abstract class Antenna : ConnectableDeviceViewModelBase
    {
        #region Fields
        protected ISurveyDeviceDriver m_driver;
        #endregion

        #region Properties
        /// <summary>
        /// The associated Device driver
        /// </summary>
        public abstract ISurveyDeviceDriver Driver { get; set; }

        /// <inheritdoc />
        public override bool IsSettingsButtonVisible => IsConnected;
        
        /// <inheritdoc />
        public override ICommand ShowSettingsCommand => new MvxCommand(() => MvxExtensions.ShowViewModel<AntennaSettingsViewModel>(null));
        #endregion
    }
}
