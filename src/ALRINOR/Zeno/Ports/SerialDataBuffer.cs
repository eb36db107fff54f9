using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace ALRINOR.Zeno.Ports
{
    /// <summary>
    /// Receive buffer of a port whose transfer (Bluetooth socket, USB driver) only reads what is
    /// waiting: a thread started by Start polls the transfer and queues the bytes; a second thread
    /// raises DataReceived, again while the handler takes bytes and more are queued, so a handler
    /// that reads one message at a time drains the queue and can wait for the rest of a message.
    /// Read and ReadLine wait up to Timeout milliseconds for the queued bytes.
    /// </summary>
    internal class SerialDataBuffer
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const int POLL_INTERVAL = 10;

        private ISerialDataTransfer m_Transfer;
        private Queue<byte> m_queData = new Queue<byte>();
        private object m_objLock = new object();
        private Thread m_thrReceive;
        private Thread m_thrEvents;
        private AutoResetEvent m_evtReceived = new AutoResetEvent(false);
        private volatile bool m_bRunning;
        private int m_nTimeout = SerialPort.InfiniteTimeout;

        public event SerialDataReceivedEventHandler DataReceived;

        public SerialDataBuffer(ISerialDataTransfer Transfer)
        {
            m_Transfer = Transfer;
        }

        /// <summary>
        /// Read timeout in milliseconds; SerialPort.InfiniteTimeout (-1) waits without limit.
        /// </summary>
        public int Timeout
        {
            get { return m_nTimeout; }
            set { m_nTimeout = value; }
        }

        public int BytesToRead
        {
            get { lock (m_objLock) return m_queData.Count; }
        }

        public void Start()
        {
            if (m_thrReceive != null)
                return;
            m_bRunning = true;
            m_thrReceive = new Thread(ReceiveThread);
            m_thrReceive.IsBackground = true;
            m_thrEvents = new Thread(EventThread);
            m_thrEvents.IsBackground = true;
            m_thrReceive.Start();
            m_thrEvents.Start();
        }

        /// <summary>
        /// Does not wait for the threads: the reader may be blocked in the transfer's read, and
        /// ends once that read returns.
        /// </summary>
        public void Stop()
        {
            m_bRunning = false;
            m_thrReceive = null;
            m_thrEvents = null;
        }

        public void Clear()
        {
            lock (m_objLock) m_queData.Clear();
        }

        /// <summary>
        /// Waits until data is queued (or the timeout passes) and takes up to nCount bytes.
        /// </summary>
        public int Read(byte[] byBuffer, int nOffset, int nCount)
        {
            lock (m_objLock)
            {
                if (!WaitFor(() => m_queData.Count > 0))
                    return 0;
                int nRead = 0;
                while (nRead < nCount && m_queData.Count > 0)
                    byBuffer[nOffset + nRead++] = m_queData.Dequeue();
                return nRead;
            }
        }

        /// <summary>
        /// Waits for the terminator and returns the text before it; the terminator is removed from
        /// the buffer. A timeout throws TimeoutException and leaves the data queued.
        /// </summary>
        public string ReadLine(string strTo)
        {
            byte[] arrTo = Encoding.ASCII.GetBytes(strTo);
            lock (m_objLock)
            {
                int nIndex = -1;
                if (!WaitFor(() => (nIndex = IndexOf(arrTo)) >= 0))
                    throw new TimeoutException();
                byte[] arrLine = new byte[nIndex];
                for (int i = 0; i < nIndex; i++)
                    arrLine[i] = m_queData.Dequeue();
                for (int i = 0; i < arrTo.Length; i++)
                    m_queData.Dequeue();
                return Encoding.ASCII.GetString(arrLine);
            }
        }

        private int IndexOf(byte[] arrTo)
        {
            byte[] arrData = m_queData.ToArray();
            for (int i = 0; i + arrTo.Length <= arrData.Length; i++)
            {
                int j = 0;
                while (j < arrTo.Length && arrData[i + j] == arrTo[j])
                    j++;
                if (j == arrTo.Length)
                    return i;
            }
            return -1;
        }

        // Called with m_objLock held.
        private bool WaitFor(Func<bool> fnCondition)
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(Math.Max(m_nTimeout, 0));
            while (!fnCondition())
            {
                if (m_nTimeout < 0)
                {
                    Monitor.Wait(m_objLock);
                    continue;
                }
                TimeSpan tsLeft = dtEnd - DateTime.UtcNow;
                if (tsLeft <= TimeSpan.Zero)
                    return false;
                Monitor.Wait(m_objLock, tsLeft);
            }
            return true;
        }

        private void ReceiveThread()
        {
            byte[] byBuffer = new byte[4096];
            while (m_bRunning && m_thrReceive == Thread.CurrentThread)
            {
                int nRead = 0;
                try
                {
                    nRead = m_Transfer.Read(byBuffer, 0, byBuffer.Length);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                if (nRead <= 0)
                {
                    Thread.Sleep(POLL_INTERVAL);
                    continue;
                }

                lock (m_objLock)
                {
                    for (int i = 0; i < nRead; i++)
                        m_queData.Enqueue(byBuffer[i]);
                    Monitor.PulseAll(m_objLock);
                }
                m_evtReceived.Set();
            }
        }

        private void EventThread()
        {
            while (m_bRunning && m_thrEvents == Thread.CurrentThread)
            {
                if (!m_evtReceived.WaitOne(100))
                    continue;
                int nQueued;
                do
                {
                    nQueued = BytesToRead;
                    try
                    {
                        if (DataReceived != null)
                            DataReceived(this, null);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
                while (BytesToRead > 0 && BytesToRead < nQueued);
            }
        }
    }
}
