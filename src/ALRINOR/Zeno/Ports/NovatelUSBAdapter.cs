/*
 * Moves bytes over a serial device path through libc open, read, write and close, with the baud
 * rate set by a native SetBaudrate call. Open must come before Read or Write, which return 0 while
 * m_fd is not positive; Close resets the descriptor. When Logfile names a file before Open, every
 * byte read or written is appended to it behind time-stamped headers. Exceptions raised in Read,
 * Write and the log-file step of Open are caught and logged through log4net.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using log4net;

namespace ALRINOR.Zeno.Ports
{
    #region Class: NovatelUSBAdapter
    internal class NovatelUSBAdapter : ISerialDataTransfer
    {
        #region Member variables
        /// <summary>
        /// 0 before the first Open and -1 after Close; any value not above 0 counts as closed.
        /// </summary>
        private int m_fd = 0;
        private static ILog log = log4net.LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Time of the last read header written to the log; Ticks of 0 means none yet, so the first
        /// logged read always gets one.
        /// </summary>
        private System.DateTime m_dt;
        private string m_strLogFile = null;
        private string m_strPortName = "";
        private System.IO.FileStream m_CommunicationLogFile = null;

        [DllImport ("libc", EntryPoint = "open", CharSet = CharSet.Ansi)]
        private extern static int open (string path, int flags);
        [DllImport ("libc", EntryPoint = "close")]
        private extern static int close (int id);
        [DllImport("libc", EntryPoint = "read")]
        private extern static int read(int fd, IntPtr buffer, int length);
        [DllImport("libc", EntryPoint = "write")]
        private extern static int write(int fd, IntPtr buffer, int count);
        [DllImport("SystemUtilities", EntryPoint = "SetBaudrate")]
        private extern static int SetBaudrate(int fd, int nBaudrate);


        #endregion
        #region Constructors

        public NovatelUSBAdapter() :
            this (USBPort.Channel.One)
        {
        }

        /// <summary>
        /// Only Channel.One is accepted; any other channel throws.
        /// </summary>
        public NovatelUSBAdapter(USBPort.Channel chn)
        {
            if (chn != USBPort.Channel.One)
                throw new Exception("Invlaid USB channel!");
            else
                m_strPortName = "/dev/ttyO0";
        }

        public NovatelUSBAdapter(string strPortName)
        {
            m_strPortName = strPortName;
        }
        #endregion

        #region Properties 
        internal string Logfile
        {
            get { return m_strLogFile; }
            set { m_strLogFile = value; }
        }

        public string PortName
        {
            get { return m_strPortName; }
            set { m_strPortName = value; }
        }
        #endregion

        #region ISerialDataTransfer Members

        public void Init()
        {
        }

        /// <summary>
        /// A second Open on an open port does nothing. The descriptor from open is stored as
        /// returned: a failure gives -1, IsOpen stays false and the next Open tries again. The log
        /// file is opened after the port, so Logfile must be set before this call.
        /// </summary>
        public void Open()
        {
            if(IsOpen())
                return;
            m_fd = open(m_strPortName, 2); // O_RDWR
            SetBaudrate(m_fd, 115200);
            log.Debug("open");
            // added for dynamic logging
            try {
                if (!string.IsNullOrEmpty (m_strLogFile)) {
                    m_CommunicationLogFile = System.IO.File.Open (m_strLogFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    // Seeking to the end appends to an existing log instead of overwriting it from
                    // the start.
                    m_CommunicationLogFile.Seek (0, System.IO.SeekOrigin.End);
                    }
            } catch (Exception exc) {
                log.Error ("Exception: Message: " + exc.Message + " StackTrace: " + exc.StackTrace);
            }
        }

        public void Close()
        {
            // Closes the descriptor only if it counts as open. Setting it to -1 makes Read and
            // Write return 0 until the next Open.
            int n = m_fd > 0 ? close(m_fd) : 0;
            m_fd = -1;
            log.Debug(string.Format("closed. {0}", n));
            // added for dynamic logging
            if (m_CommunicationLogFile != null)
                m_CommunicationLogFile.Close ();
            m_CommunicationLogFile = null;
        }

        public bool IsOpen()
        {
            bool bOpen = m_fd > 0;
            log.Debug("Port is open: " + bOpen.ToString());
            return bOpen;
        }

        /// <summary>
        /// Pins the buffer and reads up to nCount bytes into it at nOffset, returning what read
        /// returns; an nOffset outside the buffer throws inside the try, is logged, and 0 is
        /// returned.
        /// </summary>
        public int Read(byte[] byBuffer, int nOffset, int nCount)
        {
            if (m_fd <= 0) return 0;
            int numRead = 0;
            try {
                unsafe {
                    fixed (byte* bp = &byBuffer[nOffset]) {
                        numRead = read (m_fd, (IntPtr)bp, nCount);
                    }
                }
                if (m_CommunicationLogFile != null && numRead > 0) {
                    DateTime dt = log4net.Core.DateTimeEx.Now;
                    // Ticks are 100 ns, so dividing by 10,000 × 1,000 gives seconds; a header is
                    // written when more than 0.4 s have passed since the last header, not the last
                    // read. For example reads at 0.0, 0.3 and 0.5 s get headers at 0.0 and 0.5
                    // only.
                    if (m_dt.Ticks == 0 || (dt.Ticks - m_dt.Ticks) / (10000.0 * 1000.0) > 0.4) {
                        m_dt = dt;
                        // The hh format gives a 12-hour clock with no AM/PM marker.
                        string s = string.Format ("[R:{0}]",log4net.Core.DateTimeEx.Now.ToString ("hh:mm:ss.fff"));
                        var bs = System.Text.Encoding.ASCII.GetBytes (s);
                        this.m_CommunicationLogFile.Write (bs, 0, bs.Length);
                        }
                    this.m_CommunicationLogFile.Write (byBuffer, nOffset, numRead);
                    }
            } catch (System.Exception ex) {
                log.Error (null, ex);
                }
            return numRead;
        }

        /// <summary>
        /// Returns nCount as passed, not the count write reports; every write is logged with its
        /// own header, which shows nCount twice.
        /// </summary>
        public int Write(byte[] byBuffer, int nOffset, int nCount)
        {
            if (m_fd <= 0) return 0;

            try {
                unsafe {
                    fixed (byte* bp = &byBuffer[nOffset]) {
                        write(m_fd, (IntPtr)bp, nCount);
                        }
                }
           
                if (m_CommunicationLogFile != null) {
                    string str = null;
                    str = string.Format ("[W:{0}({1}/{2})]",log4net.Core.DateTimeEx.Now.ToString ("hh:mm:ss.fff"), nCount, nCount);
                    var strBytes = System.Text.Encoding.ASCII.GetBytes (str);
                    this.m_CommunicationLogFile.Write (strBytes, 0, strBytes.Length);
                    this.m_CommunicationLogFile.Write (byBuffer, nOffset, nCount);
                    }
            } catch (System.Exception ex) {
                log.Error (null, ex);
                }
            return nCount;
        }
        #endregion
    }
    #endregion
}
