/*
 * Presents a USB driver as a virtual serial port. Init binds a SerialDataBuffer to the driver and
 * forwards that buffer's DataReceived event to this port's own subscribers. BytesToRead and the
 * ReadByte, ReadLine and ReadTo methods take data from that buffer. ReadBytes and every write go
 * straight to the driver. Open must come before any read so that the buffer is started.
 */
using System;
using System.Text;

using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.Ports
{
    internal class USBPort : IVirtualPort, IVirtualPortEvents
    {
        public enum Channel
        {
            One,
            Two,
            Three
        }

        private ISerialDataTransfer m_USBDriver;
        private SerialDataBuffer m_DataBuffer = null;
        /// <summary>
        /// The delegate is kept in a field so that the finalizer can remove the same instance it
        /// added.
        /// </summary>
        private System.IO.Ports.SerialDataReceivedEventHandler m_evhDataReceived = null;
        public event System.IO.Ports.SerialDataReceivedEventHandler DataReceived = null;

        private string m_strNewLine = "\r\n";
        private byte[] m_byReadByteBuffer = new byte[8];
        private Encoding m_Encoding = Encoding.ASCII;

        public USBPort() : base()
        {
            // Both constructors run Init, so the buffer and its event subscription exist before
            // any other member is used.
            Init(null);
        }

        public USBPort(ISerialDataTransfer drvUSB) : base()
        {
            Init(drvUSB);
        }

        /// <summary>
        /// Detaches this port's handler from the buffer's DataReceived event.
        /// </summary>
        ~USBPort()
        {
            if (m_evhDataReceived != null)
            {
                m_DataBuffer.DataReceived -= m_evhDataReceived;
            }
        }

        private void Init(ISerialDataTransfer drvUSB)
        {
            m_USBDriver = drvUSB;
            // The buffer is bound to the driver given here, which is null with the parameterless
            // constructor.
            m_DataBuffer = new SerialDataBuffer(m_USBDriver);
            m_evhDataReceived = new System.IO.Ports.SerialDataReceivedEventHandler(this.DataReceivedEventHandler);
            m_DataBuffer.DataReceived += m_evhDataReceived;
        }

        /// <summary>
        /// The buffer is passed on as the sender. Unlike BluetoothPort, this handler does not catch
        /// exceptions, so an exception from a subscriber reaches the buffer that raised the event.
        /// </summary>
        private void DataReceivedEventHandler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            if (DataReceived != null)
                DataReceived(sender, e);
        }

        public ISerialDataTransfer Driver
        {
            get { return m_USBDriver; }
            set { m_USBDriver = value; }
        }

        /// <summary>
        /// Reads the driver directly, not through m_DataBuffer.
        /// </summary>
        public int ReadBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            return m_USBDriver.Read(byBuffer, nOffset, nCount);
        }

        public string PortName
        {
            get { return "USBPort"; }
            set { throw new NotImplementedException(); }
        }

        public string Logfile
        {
            // Only a NovatelUSBAdapter driver supports logging. For other drivers, get returns
            // null and set does nothing.
            get { return (m_USBDriver is NovatelUSBAdapter ? ((NovatelUSBAdapter)m_USBDriver).Logfile : null); }
            set 
            { 
                if (m_USBDriver is NovatelUSBAdapter) 
                    ((NovatelUSBAdapter)m_USBDriver).Logfile = value;
            }
        }

        public string NewLine
        {
            get { return m_strNewLine; }
            set { m_strNewLine = value; }
        }

        public Encoding Encoding
        {
            get { return m_Encoding; }
            set { m_Encoding = value; }
        }

        public int BytesToRead
        {
            // Counts only bytes already held by the buffer. Bytes taken by ReadBytes go past the
            // buffer and are never counted here.
            get { return m_DataBuffer.BytesToRead; }
        }

        public void Open()
        {
            // The driver is opened before the buffer starts, and Close reverses the order.
            m_USBDriver.Open();
            m_DataBuffer.Start();
        }

        public void Close()
        {
            m_DataBuffer.Stop();
            m_USBDriver.Close();
        }

        public bool IsOpen
        {
            // Reports only the driver's state, whether or not the buffer has been started.
            get { return m_USBDriver.IsOpen(); }
        }

        public void DiscardInBuffer()
        {
            m_DataBuffer.Clear();
        }

        public int ReadTimeout
        {
            get { return m_DataBuffer.Timeout; }
            set { m_DataBuffer.Timeout = value; }
        }

        public int ReadByte()
        {
            // Anything other than exactly one byte from the buffer is reported as a timeout.
            if (m_DataBuffer.Read(m_byReadByteBuffer, 0, 1) != 1)
            {
                throw new TimeoutException();
            }

            return m_byReadByteBuffer[0];
        }

        public string ReadLine()
        {
            return m_DataBuffer.ReadLine(m_strNewLine);
        }

        /// <summary>
        /// Uses the same buffer routine as ReadLine, with strTo as the terminator in place of
        /// NewLine.
        /// </summary>
        public string ReadTo(string strTo)
        {
            return m_DataBuffer.ReadLine(strTo);
        }

        public void WriteText(string strText)
        {
            // Going through UTF-16 to ASCII turns every non-ASCII character into '?', so "25°" is
            // sent as "25?". The Encoding property is not used.
            byte[] byTextUnicode = System.Text.Encoding.Unicode.GetBytes(strText);
            byte[] byWriteBuffer = System.Text.Encoding.Convert(
                    System.Text.Encoding.Unicode,
                    System.Text.Encoding.ASCII,
                    byTextUnicode
                );

            m_USBDriver.Write(byWriteBuffer, 0, byWriteBuffer.Length);
        }

        /// <summary>
        /// NewLine is appended before encoding, so a non-ASCII NewLine is also sent as '?'.
        /// </summary>
        public void WriteLine(string strText)
        {
            WriteText(strText + m_strNewLine);
        }

        /// <summary>
        /// Unlike BluetoothPort, these bytes are not written to any communication log by this
        /// class.
        /// </summary>
        public void WriteBytes(byte[] byBuffer, int nOffset, int nCount)
        {
            m_USBDriver.Write(byBuffer, nOffset, nCount);
        }
    }
}
