/*
 * Common base for device view models that connect through a virtual port. Subclasses provide the
 * name, port, image, connection flag and settings command. The base derives a status text from
 * these, and Description repeats it.
 */
using System.Windows;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Windows.Input;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Base class for all connectable models.
    /// </summary>
    public abstract class ConnectableDeviceViewModelBase : MvxNotifyPropertyChanged
    {
        #region Fields
        protected String m_strName;
        protected IVirtualPort m_port;
        protected Boolean m_bIsConnected;
        #endregion

        #region Properties
        public abstract string Name { get; set; }

        public abstract IVirtualPort Port { get; set; }

        public abstract string Image { get; }

        public abstract bool IsConnected { get; set; }

        public string ConnectionStatus
        {
            get
            {
                if (IsConnected)
                    return Strings.Connected;
                // This is reached only when not connected. The waiting text, formatted with Name,
                // needs an open Bluetooth port set up for incoming connections, and every other
                // case reads as not connected. In BluetoothAntenna, reading Port here creates the
                // port if it does not exist yet.
                if (Port is IBluetoothPort && Port.IsOpen && ((IBluetoothPort)Port).ConnectionType == BluetoothConnectionType.Incoming)
                    return String.Format(Strings.WaitingForConnect, Name);
                else
                    return Strings.NotConnected;
            }
        }
        
        public string Description => ConnectionStatus;

        /// <summary>
        /// Visibility of settings button
        /// </summary>
        public abstract bool IsSettingsButtonVisible { get; }

        /// <summary>
        /// Executes show settings command.
        /// </summary>
        public abstract ICommand ShowSettingsCommand { get; }
        #endregion
    }
}
