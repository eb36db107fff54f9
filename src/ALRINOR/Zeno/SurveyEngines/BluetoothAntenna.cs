/*
 * View model for an antenna reached over Bluetooth. It stores the device address and channel,
 * builds an outgoing BluetoothPort from them on the first read of Port, and keeps that instance.
 * Its image and status texts update when IsConnected changes. Address and Channel must therefore
 * be set before Port is first read, because changing them later leaves the cached port as it is
 * unless Port is assigned.
 */
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using log4net;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.SystemUtilities;
using System;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Viewmodel of a bluetooth connected Antenna
    /// </summary>
    public class BluetoothAntenna : Antenna
    {
        #region Fields
        long m_longAddress;
        /// <summary>
        /// Stays at -1 until a channel is assigned, and that value goes into the port if Port is
        /// read first.
        /// </summary>
        int m_nChannel = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Bluetooth address of device
        /// </summary>
        public long Address { get { return m_longAddress; } set { m_longAddress = value; } }

        /// <summary>
        /// Bluetooth connection channel
        /// </summary>
        public int Channel { get { return m_nChannel; } set { m_nChannel = value; } }

        /// <summary>
        /// Name of the Device as shown in the list
        /// </summary>
        public override String Name { get { return m_strName; } set { m_strName = value; } }

        /// <inheritdoc />
        public override Boolean IsConnected
        {
            get { return m_bIsConnected; }
            set
            {
                m_bIsConnected = value;
                // ConnectionStatus, Description and Image are all computed from the connection
                // flag, so bindings are told to re-read each of them.
                RaisePropertyChanged(() => ConnectionStatus);
                RaisePropertyChanged(() => Description);
                RaisePropertyChanged(() => Image);
            }
        }

        /// <inheritdoc />
        public override string Image => m_bIsConnected ? "Bluetooth_Connected" : "Bluetooth";

        /// <inheritdoc />
        public override IVirtualPort Port { get { if (m_port == null) m_port = new BluetoothPort(SysUtil.ConvertBluetoothAddressToString(Address), Channel, BluetoothConnectionType.Outgoing); return m_port; } set { m_port = value; } }

        /// <inheritdoc />
        public override ISurveyDeviceDriver Driver { get { return m_driver; } set { m_driver = value; } }
        #endregion
    }
}
