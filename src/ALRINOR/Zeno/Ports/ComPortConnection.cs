/*
 * Holds the settings of a serial port connection used for GNSS realtime data and maps them to XML
 * under a fixed type name and namespace. Values that are never set default to 115200 baud, 8 data
 * bits and one stop bit, with parity and handshake at their enums' default values. Type always
 * reports a COM port connection.
 */
using System;
using System.Xml.Serialization;
using ALRINOR.Zeno.GNSS.Realtime;

namespace ALRINOR.Zeno.Ports
{
    #region ComPortConnection

    [Serializable]
    [XmlTypeAttribute( TypeName = "ComPortConnection", Namespace = "ALRINOR.Devices.GNSS.Realtime" )]
    class ComPortConnection : ISerialPort, IRealtimeDeviceConnection, ICloneable
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when
        /// deserialising.
        /// </summary>
        public ComPortConnection()
        { }

        /// <summary>
        /// Only the port name is set; all other settings keep their field defaults.
        /// </summary>
        public ComPortConnection( string PortName )
        {
            m_strPortName = PortName;
        }

        #region Properties

        /// <summary>
        /// Gets and sets the actual port name. 
        /// </summary>
        public string PortName
        {
            get { return m_strPortName; }
            set { m_strPortName = value; }
        }

        /// <summary>
        /// Gets/Sets the BaudRate.
        /// </summary>
        public int BaudRate
        {
            get { return m_nBaud; }
            set { m_nBaud = value; }
        }

        /// <summary>
        /// Gets/Sets the number of data bits.
        /// </summary>
        public int DataBits
        {
            get { return m_nDataBits; }
            set { m_nDataBits = value; }
        }

        /// <summary>
        /// Gets/Sets the Parity.
        /// </summary>
        public SerialPortParity Parity
        {
            get { return m_eParity; }
            set { m_eParity = value; }
        }

        /// <summary>
        /// Gets/Sets the number of stop bits.
        /// </summary>
        public SerialPortStopBits StopBits
        {
            get { return m_eStopBits; }
            set { m_eStopBits = value; }
        }

        /// <summary>
        /// Gets/Sets the Handshake.
        /// </summary>
        public SerialPortHandshake Handshake
        {
            get { return m_eHandshake; }
            set { m_eHandshake = value; }
        }

        #endregion


        #region Member variables

        [XmlElementAttribute( ElementName = "PortName" )]
        private string m_strPortName;

        /// <summary>
        /// Default used until BaudRate is assigned.
        /// </summary>
        [XmlElementAttribute( ElementName = "BaudRate" )]
        private int m_nBaud = 115200;

        [XmlElementAttribute( ElementName = "DataBits" )]
        private int m_nDataBits = 8;

        [XmlElementAttribute( ElementName = "Parity" )]
        private SerialPortParity m_eParity;

        [XmlElementAttribute( ElementName = "StopBits" )]
        private SerialPortStopBits m_eStopBits = SerialPortStopBits.One;

        [XmlElementAttribute( ElementName = "Handshake" )]
        private SerialPortHandshake m_eHandshake;

        #endregion
        #region IDeviceConnection Members

        /// <summary>
        /// See interface.
        /// </summary>
        public RealtimeDeviceConnectionType Type
        {
            get { return RealtimeDeviceConnectionType.ComPort; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// See interface
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field. All fields are strings or value types and
            // strings are immutable, so setting a property on the clone leaves the original
            // unchanged.
            return this.MemberwiseClone();
        }

        #endregion

    }

    #endregion
}
