/*
 * Presents a Bluetooth link as a serial-port-like object offering byte, line and text reads,
 * writes, timeouts and connection events. Open builds a fresh BluetoothDataAdapter from the stored
 * address, channel and connection type, and opens it. It then optionally opens an append log file
 * and wraps the adapter in a SerialDataBuffer, which it starts so that incoming bytes collect
 * there. Reads go through that buffer, while writes go straight to the adapter. Events from the
 * adapter and the buffer are re-raised through the port's own events, with handlers moved whenever
 * either object is replaced. Only address, channel and connection type are serialized.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

using log4net;
using log4net.Core;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.Ports
{
    // BT Port class
    [Serializable]
    public class BluetoothPort : IVirtualPort2, IVirtualPort, IVirtualPortEvents, IBluetoothPort, IBluetoothPortEvents, IDisposable, ISerializable
    {
        /// <summary>
        /// Capacity of the received-byte log chunk; LogReceivedByte flushes the chunk once it holds
        /// this many bytes.
        /// </summary>
        const int c_nReceivedBufferSize = 2048;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private int     m_nBluetoothChannel = -1;
        private byte[]  m_byWriteBuffer = null;
        /// <summary>
        /// Received bytes waiting to be written to the log as one chunk; m_nReceivedBufferSize
        /// counts how many are filled.
        /// </summary>
        private byte[]  m_byReceived = new byte[c_nReceivedBufferSize];

        private string  m_strNewLine  = "\r\n";
        private string  m_strLogFile = null;
        /// <summary>
        /// Reused scratch buffer, so ReadByte does not allocate on each call.
        /// </summary>
        private byte[]  m_byReadByteBuffer = new byte[8];
        private Encoding m_encoding = Encoding.ASCII;

        /// <summary>
        /// Tick count of the last logged received byte, used to spot a gap that starts a new log
        /// chunk.
        /// </summary>
        private long    m_lLastByteReceived = 0;
        private int     m_nReceivedBufferSize = 0;
        /// <summary>
        /// The Address setter keeps this numeric form in step with m_strBluetoothAddress, and the
        /// string form is what gets passed to BluetoothDataAdapter.
        /// </summary>
        private long    m_lBluetoothAddress = 0;
        private string  m_strBluetoothAddress = null;
        
        private DateTime   m_dtFirstByteReceived = DateTime.MinValue;
        private FileStream m_CommunicationLogFile = null;
        private SerialDataBuffer m_serialDataBuff = null;
        private BluetoothDataAdapter m_btDataAdapter = null;
        private BluetoothConnectionType m_eConnectionType = BluetoothConnectionType.Outgoing;

        #region Events

        public event System.IO.Ports.SerialDataReceivedEventHandler DataReceived;
        public event BluetoothPortEvents.OnConnectedEventHandler OnConnected;
        public event BluetoothPortEvents.OnDisconnectedEventHandler OnDisconnected;
        public event BluetoothPortEvents.OnConnectionLostEventHandler OnConnectionLost;

        #endregion

        public BluetoothPort() : base()
        {
        }

        public BluetoothPort(long lAddress, int nChannel = -1, BluetoothConnectionType eConnectionType = BluetoothConnectionType.Outgoing) : this()
        {
            this.Address = lAddress;
            this.Channel = nChannel;
            m_eConnectionType = eConnectionType;
        }

        /// <summary>
        /// The text address is converted to its numeric form, and the Address setter then derives
        /// the string form again from that number.
        /// </summary>
        public BluetoothPort(string strAddress, int nChannel = -1, BluetoothConnectionType eConnectionType = BluetoothConnectionType.Outgoing) : this()
        {
            this.Channel = nChannel;
            m_eConnectionType = eConnectionType;
            this.Address = SysUtil.ConvertBluetoothAddressToLong(strAddress);
        }

		/// <summary>
		/// Entries are matched by name and unknown names are skipped. Missing entries keep the
		/// defaults: address 0, channel -1 and Outgoing. The Address setter does not throw here,
		/// because no adapter exists yet and IsOpen is therefore false.
		/// </summary>
		protected BluetoothPort(SerializationInfo info, StreamingContext context) : this()
		{
			SerializationInfoEnumerator serializeEnum = info.GetEnumerator();
			while (serializeEnum.MoveNext())
			{
				SerializationEntry entry = serializeEnum.Current;
				if (entry.Name == "Address")
                    Address = (long)entry.Value;
                else if (entry.Name == "Channel")
                    Channel = (int)entry.Value;
                else if (entry.Name == "ConnectionType")
                    m_eConnectionType = (BluetoothConnectionType)entry.Value;
			}
		}

        ~BluetoothPort()
        {
            Close();
        }

        /// <summary>
        /// Detaches the handler from the previous buffer before attaching it to the new one, so
        /// only the current buffer raises DataReceived. Removal with a fresh delegate works because
        /// delegates compare equal by target and method.
        /// </summary>
        private void SetSerialDataBuffer(SerialDataBuffer dataBuffer)
        {
            if (m_serialDataBuff != null)
            {
                m_serialDataBuff.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(InvokeDataReceived);
            }

            m_serialDataBuff = dataBuffer;

            if (m_serialDataBuff != null)
            {
                m_serialDataBuff.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(InvokeDataReceived);
            }
        }

        /// <summary>
        /// Moves the connected, disconnected and lost handlers from the old adapter to the new one,
        /// so events from a replaced adapter no longer reach this port.
        /// </summary>
        private void SetBluetoothAdapter(BluetoothDataAdapter btAdapter)
        {
            if (m_btDataAdapter != null)
            {
                m_btDataAdapter.OnConnected -= new BluetoothPortEvents.OnConnectedEventHandler(InvokeOnConnected);
                m_btDataAdapter.OnDisconnected -= new BluetoothPortEvents.OnDisconnectedEventHandler(InvokeOnDisconnected);
                m_btDataAdapter.OnConnectionLost -= new BluetoothPortEvents.OnConnectionLostEventHandler(InvokeOnConnectionLost);
            }

            m_btDataAdapter = btAdapter;

            if (m_btDataAdapter != null)
            {
                m_btDataAdapter.OnConnected += new BluetoothPortEvents.OnConnectedEventHandler(InvokeOnConnected);
                m_btDataAdapter.OnDisconnected += new BluetoothPortEvents.OnDisconnectedEventHandler(InvokeOnDisconnected);
                m_btDataAdapter.OnConnectionLost += new BluetoothPortEvents.OnConnectionLostEventHandler(InvokeOnConnectionLost);
            }
        }

        private void InvokeOnConnected(string strName, string strAddress)
        {
            try
            {
                if (OnConnected != null)
                    OnConnected.Invoke(strName, strAddress);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnDisconnected(string strName, string strAddress)
        {
            try
            {
                if (OnDisconnected != null)
                    OnDisconnected.Invoke(strName, strAddress);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnConnectionLost(string strName, string strAddress)
        {
            try
            {
                if (OnConnectionLost != null)
                    OnConnectionLost.Invoke(strName, strAddress);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Exceptions thrown by DataReceived subscribers are swallowed without logging.
        /// </summary>
        private void InvokeDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                if (DataReceived != null)
                    DataReceived.Invoke(sender, e); 
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pending received bytes are flushed to the log first, so the log stays in time order. A
        /// 5-byte write at 14:03:07.250 then logs "[W:02:03:07.250(5/5)]" followed by the raw
        /// bytes; "hh" is the 12-hour clock. Nothing is logged for a count of 0, which is what a
        /// failed adapter write returns.
        /// </summary>
        private void LogTransmittedData(DateTime dt, byte[] byBuffer, int nOffset, int nCount)
        {
            try
            {
                if (m_CommunicationLogFile != null && nCount > 0)
                {
                    // Flush any received bytes to the log file if writing data 
                    if (m_nReceivedBufferSize > 0)
                    {
                        LogReceivedData(m_dtFirstByteReceived, ref m_byReceived, 0, m_nReceivedBufferSize);
                        m_nReceivedBufferSize = 0;
                    }

                    string strTimestamp = string.Format("[W:{0}({1}/{2})]", dt.ToString("hh:mm:ss.fff"), nCount, nCount);
                    byte[] byTimestamp = System.Text.Encoding.ASCII.GetBytes(strTimestamp);

                    m_CommunicationLogFile.Write(byTimestamp, 0, byTimestamp.Length);
                    m_CommunicationLogFile.Write(byBuffer, nOffset, nCount);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Collects received bytes into chunks. The current chunk is flushed when it is full or
        /// when more than 10 ticks have passed since the previous byte. For bytes arriving at ticks
        /// 100, 105 and 120, the first two share a chunk, and the third starts a new one because
        /// 120 - 105 = 15. A new chunk's timestamp is taken from its first byte.
        /// </summary>
        private void LogReceivedByte(byte by)
        {
            try
            {
                if (m_CommunicationLogFile != null)
                {
                    long lTicks = SysUtil.GetTickCount();

                    if (m_nReceivedBufferSize == c_nReceivedBufferSize || Math.Abs(lTicks - m_lLastByteReceived) > 10)
                    {
                        // Passing m_byReceived itself makes the reference check in LogReceivedData
                        // skip its own pending-flush branch, so the chunk is not written twice.
                        LogReceivedData(m_dtFirstByteReceived, ref m_byReceived, 0, m_nReceivedBufferSize);
                        m_nReceivedBufferSize = 0;
                    }

                    if (m_nReceivedBufferSize == 0)
                    {
                        m_dtFirstByteReceived = DateTimeEx.Now;
                    }

                    m_lLastByteReceived = lTicks;
                    m_byReceived[m_nReceivedBufferSize] = by;
                    m_nReceivedBufferSize++;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Writes an "[R:hh:mm:ss.fff]" header and then the data. When called with a buffer other
        /// than m_byReceived, pending chunk bytes are written between the header and the data.
        /// </summary>
        private void LogReceivedData(DateTime dt, ref byte[] byBuffer, int nOffset, int nCount)
        {
            try
            {
                if (m_CommunicationLogFile != null && nCount > 0)
                {
                    string strTimestamp = string.Format("[R:{0}]", dt.ToString("hh:mm:ss.fff"));
                    byte[] byTimestamp = System.Text.Encoding.ASCII.GetBytes(strTimestamp);

                    // Write the timestamp
                    m_CommunicationLogFile.Write(byTimestamp, 0, byTimestamp.Length);

                    // Flush any received bytes to the log file
                    if (m_nReceivedBufferSize > 0 && byBuffer != m_byReceived)
                    {
                        m_CommunicationLogFile.Write(m_byReceived, 0, m_nReceivedBufferSize);
                        m_nReceivedBufferSize = 0;
                    }

                    // Write the data
                    m_CommunicationLogFile.Write(byBuffer, nOffset, nCount);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates and wires an adapter on first use, so the adapter's disconnect receiver is
        /// registered from this point.
        /// </summary>
        public bool IsBonded()
        {
            if (m_btDataAdapter == null)
                SetBluetoothAdapter(new BluetoothDataAdapter(m_strBluetoothAddress, this.Channel, m_eConnectionType));

            return m_btDataAdapter != null && m_btDataAdapter.IsBonded();
        }

        public string PortName
        {
            get { return "BluetoothPort"; }
            set { throw new NotImplementedException(); }
        }

        public string Logfile
        {
            get { return m_strLogFile; }
            set { m_strLogFile = value; }
        }

        public string NewLine
        {
            get { return m_strNewLine; }
            set { m_strNewLine = value; }
        }

        public Encoding Encoding
        {
            get { return m_encoding; }
            set { m_encoding = value; }
        }

        /// <summary>
        /// THIS PROPERTY IS NOT IN USE - RETURNS 0
        /// </summary>
        public int BytesToRead
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns early when already open. Failures from the adapter's Open propagate before the
        /// log file and data buffer are set up, leaving the adapter wired but no buffer started.
        /// </summary>
        public void Open()
        {
            if (IsOpen) return;

            // Release any adapter, data buffer or log file left from an earlier attempt.
            Close();

            SetBluetoothAdapter(new BluetoothDataAdapter(m_strBluetoothAddress, this.Channel, m_eConnectionType));

            log.Debug("Opening BluetoothPort: " + m_strBluetoothAddress);

            // Open BT connection
            m_btDataAdapter.Open();

            // Open log file if required
            try
            {
                if (!string.IsNullOrEmpty(m_strLogFile))
                {
                    // Failures opening the log file are swallowed, which leaves logging off
                    // because the file stays null; seeking to the end appends to an existing log.
                    m_CommunicationLogFile = File.Open(m_strLogFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    m_CommunicationLogFile.Seek(0, System.IO.SeekOrigin.End);
                }
            }
            catch
            {
            }

            // Attach to data adapter
            SetSerialDataBuffer(new SerialDataBuffer(m_btDataAdapter));

            // Start reading data from the device
            m_serialDataBuff.Start();
        }

        /// <summary>
        /// The buffer is stopped before the adapter closes, so nothing reads from a closing link.
        /// The adapter's Close raises OnDisconnected before the handlers are detached, so the
        /// port's own OnDisconnected still fires. Every member is null-checked, so repeated calls
        /// are harmless.
        /// </summary>
        public void Close()
        {
            // Stop the data buffer
            if (m_serialDataBuff != null)
            {
                m_serialDataBuff.Stop();
                m_serialDataBuff.Clear();
                m_serialDataBuff.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(InvokeDataReceived);
                m_serialDataBuff = null;
            }

            // Close BT connection
            if (m_btDataAdapter != null)
            {
                m_btDataAdapter.Close();

                // Clean-up the data adapter and un-register the event handlers
                m_btDataAdapter.OnConnected -= new BluetoothPortEvents.OnConnectedEventHandler(InvokeOnConnected);
                m_btDataAdapter.OnDisconnected -= new BluetoothPortEvents.OnDisconnectedEventHandler(InvokeOnDisconnected);
                m_btDataAdapter.OnConnectionLost -= new BluetoothPortEvents.OnConnectionLostEventHandler(InvokeOnConnectionLost);
                m_btDataAdapter = null; 
            }

            // Close log file
            if (m_CommunicationLogFile != null)
            {
                m_CommunicationLogFile.Flush();
                m_CommunicationLogFile.Close();
                m_CommunicationLogFile = null;
            }
        }

        /// <summary>
        /// For an incoming link, this is already true while the adapter is still waiting for the
        /// peer.
        /// </summary>
        public bool IsOpen
        {
            get 
            {
                if (m_btDataAdapter == null) return false;

                return (bool)m_btDataAdapter.IsOpen();
            }
        }

        /// <summary>
        /// Uses the data buffer without a null check, so it is valid only between Open and Close;
        /// the same holds for ReadTimeout and the read methods.
        /// </summary>
        public void DiscardInBuffer()
        {
            m_serialDataBuff.Clear();
        }

        public int ReadTimeout
        {
            get 
            { 
                return m_serialDataBuff.Timeout; 
            }
            set 
            { 
                m_serialDataBuff.Timeout = value; 
            }
        }

        /// <summary>
        /// Read a single byte from the incoming data
        /// </summary>
        public int ReadByte()
        {
            // Throws TimeoutException whenever the buffer does not yield exactly one byte.
            if (m_serialDataBuff.Read(m_byReadByteBuffer, 0, 1) != 1)
            {
                throw new TimeoutException();
            }

            byte by = m_byReadByteBuffer[0];

            if (m_CommunicationLogFile != null)
            {
                this.LogReceivedByte(by);
            }

            return by;
        }

        /// <summary>
        /// Read a line from the serial port
        /// </summary>
        /// <returns>Line of text read from the port</returns>
        public string ReadLine()
        {
            // The NewLine property is the terminator here; ReadTo passes a caller-chosen
            // terminator to the same buffer call.
            return m_serialDataBuff.ReadLine(m_strNewLine);
        }

        /// <summary>
        /// Read to a string terminator character
        /// </summary>
        /// <param name="strTo">Terminator character in string format</param>
        /// <returns>String read from port, includes terminator charcter in the string</returns>
        public string ReadTo(string strTo)
        {
            return m_serialDataBuff.ReadLine(strTo);
        }

        /// <summary>
        /// Writes a text string the serial port
        /// </summary>
        /// <param name="strText">String to be written, no newline appended</param>
        public void WriteText(string strText)
        {
            // Text is encoded as ASCII here. The log records the count the adapter reports, so a
            // failed write logs nothing.
            byte[] byBuff = System.Text.Encoding.ASCII.GetBytes(strText);
            int nWriteCount = m_btDataAdapter.Write(byBuff, 0, byBuff.Length);

            if (m_CommunicationLogFile != null)
            {
                this.LogTransmittedData(DateTimeEx.Now, byBuff, 0, nWriteCount);
            }
        }

        /// <summary>
        /// Writes a text string to the serial port, newline appended
        /// </summary>
        /// <param name="strText">String to be written to the port</param>
        public void WriteLine(string strText)
        {
            WriteText(strText + m_strNewLine);
        }

        /// <summary>
        /// Writes a sequence of bytes to the serial port
        /// </summary>
        /// <param name="byBuffer">byte[] buffer</param>
        /// <param name="nOffset">Index into buffer to start writing bytes</param>
        /// <param name="nCount">Number of bytes to write</param>
        public void WriteBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            int nWriteCount = m_btDataAdapter.Write(byBuffer, nOffset, nCount);

            if (m_CommunicationLogFile != null)
            {
                this.LogTransmittedData(DateTimeEx.Now, byBuffer, nOffset, nWriteCount);
            }
        }

        public static void EnsureDeviceBluetoothDiscoverable()
        {
            BluetoothDataAdapter.EnsureDeviceBluetoothDiscoverable();
        }
        
        /// <summary>
        /// Always -1, and assignments are ignored.
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Sends the byte as a one-element array through WriteBytes, so it is logged like any other
        /// write.
        /// </summary>
        public void WriteByte(byte by)
        {
            if (m_byWriteBuffer == null)
                m_byWriteBuffer = new byte[8];

            m_byWriteBuffer[0] = by;

            WriteBytes(new byte[1] { by }, 0, 1);
        }

        public void DiscardOutBuffer()
        {
        }

        public int ReadBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            return m_serialDataBuff.Read(byBuffer, nOffset, nCount);
        }

        public long Address
        {
            get 
            {
                return m_lBluetoothAddress; 
            }
            set
            {
                // The address cannot change while the port is open; the new string form takes
                // effect at the next Open or IsBonded.
                if (this.IsOpen) throw new Exception("Address not set, because port is open.");

                m_lBluetoothAddress = value;
                m_strBluetoothAddress = SysUtil.ConvertBluetoothAddressToString(m_lBluetoothAddress);
            }
        }

        public int Channel
        {
            get
            {
                return m_nBluetoothChannel; 
            }
            set
            {
                m_nBluetoothChannel = value;
            }
        }

        public IntPtr Handle
        {
            // Needs an adapter with a connected device; it reads the handle of that device.
            get { return m_btDataAdapter.Device.Handle; }
            set { throw new NotSupportedException(); }
        }

        public BluetoothConnectionType ConnectionType
        {
            get { return m_eConnectionType; }
        }

        public string ConnertAddressToString()
        {
            return SysUtil.ConvertBluetoothAddressToString(this.Address);
        }

        #region IDisposable Members

        /// <summary>
        /// Follows the same steps as Close: stop and clear the buffer, close the adapter, close the
        /// log file, then detach the adapter handlers. Any exception is swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_serialDataBuff != null)
                {
                    m_serialDataBuff.Stop();
                    m_serialDataBuff.Clear();
                    m_serialDataBuff.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(InvokeDataReceived);
                }

                if (m_btDataAdapter != null)
                {
                    m_btDataAdapter.Close();
                }

                m_serialDataBuff = null;

                if (m_CommunicationLogFile != null)
                {
                    m_CommunicationLogFile.Flush();
                    m_CommunicationLogFile.Close();
                    m_CommunicationLogFile = null;
                }

                m_btDataAdapter.OnConnected -= new BluetoothPortEvents.OnConnectedEventHandler(InvokeOnConnected);
                m_btDataAdapter.OnDisconnected -= new BluetoothPortEvents.OnDisconnectedEventHandler(InvokeOnDisconnected);
                m_btDataAdapter.OnConnectionLost -= new BluetoothPortEvents.OnConnectionLostEventHandler(InvokeOnConnectionLost);
                m_btDataAdapter = null;
            }
            catch
            {
            }
        }

        #endregion

        #region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            // The three names written here are the ones the deserialization constructor reads
            // back; log file, newline and encoding are not persisted.
            info.AddValue("Address", m_lBluetoothAddress);
            info.AddValue("Channel", m_nBluetoothChannel);
            info.AddValue("ConnectionType", m_eConnectionType);
		}

        #endregion
    }
}
