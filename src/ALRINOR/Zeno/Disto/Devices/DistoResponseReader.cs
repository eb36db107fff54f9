/*
 * Polls a line source on a background thread and raises each non-empty line as a
 * DistoResponseReceivedArgs. Two delegates drive it: one reports whether data is waiting and one
 * reads a line. Start launches ReadingJob, which loops every 200 ms while m_isReading is set. Stop
 * clears the flag and waits for ReadingJob to signal that it has exited.
 */
using System;
using System.Threading;
using System.Reflection;
using log4net;
using Action = System.Action;
using System.Runtime.CompilerServices;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoResponseReceivedArgs : EventArgs
    {
        public DistoResponseReceivedArgs(string response)
        {
            this.Response = response;
        }

        public String Response { get; set; }
    }

    internal class DistoResponseReader
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public const int READING_TIMEOUT = 3000;
        public const int STOP_TIMEOUT = 3500;
        private bool m_isReading;

        private readonly ReadLineMethod m_readLine;

        private readonly DataAvailable m_IsDataAvailable;

        /// <summary>
        /// Set by ReadingJob on exit so Stop can wait for the thread; being auto-reset, each signal
        /// releases a single wait.
        /// </summary>
        private readonly AutoResetEvent m_stopSyncHandle;

        public event Action<DistoResponseReceivedArgs> OnDataReceived;

        public DistoResponseReader(ReadLineMethod readLine, DataAvailable dataAvailable)
        {
            m_stopSyncHandle = new AutoResetEvent(false);
            this.m_IsDataAvailable = dataAvailable;
            m_readLine = readLine;
        }

        public String Name { get; set; }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void Start()
        {
            log.Debug(Name + ": starting");
            // The flag is set inside this synchronized method before the thread starts, so a
            // second Start cannot launch another reader.
            if (!m_isReading)
            {
                Thread newThread = new Thread(this.ReadingJob);
                m_isReading = true;
                newThread.Start();
            }
        }

        internal void Stop()
        {
            if (m_isReading)
            {
                log.Debug(Name + "stopping");
                m_isReading = false;
                // Gives up after STOP_TIMEOUT (3500 ms) if the thread is still inside m_readLine;
                // the thread then leaves the loop once that read returns.
                if (!m_stopSyncHandle.WaitOne(STOP_TIMEOUT, false))
                {
                    log.Debug("timeout while closing connection: " + STOP_TIMEOUT);
                }
                else
                {
                    log.Debug(Name + "stopped");
                }
            }
        }



        internal void ReadingJob()
        {
            String line = "";
            var tmpCounter = 0;
            try
            {
                while (m_isReading)
                {
                    if (m_IsDataAvailable())
                    {
                        try
                        {
                            line = m_readLine();
                        }
                        catch (Exception ex)
                        {
                            log.Error(Name + ": error while reading line" + ex.Message, ex);
                            line = null;
                        }

                        if (OnDataReceived != null && !String.IsNullOrEmpty(line))
                        {
                            log.Debug(Name + ": invoking ondatareceived: " + line);
                            // Copied into a local so the closure keeps this line after the loop
                            // overwrites line.
                            String command = line;

                            // Each line gets its own thread, so slow subscribers never stall
                            // polling, but handlers may run concurrently and out of order.
                            new Thread(() =>
                            {
                                try
                                {
                                    this.OnDataReceived(new DistoResponseReceivedArgs(command));
                                }
                                catch (Exception ex1)
                                {
                                    log.Debug(ex1.Message, ex1);
                                }
                            }).Start();
                        }
                        else
                        {
                            log.Debug(Name + ": no data received to invoke ondata received");
                        }
                    }

                    // Logs a heartbeat every 10 passes, about every 2 seconds at 200 ms per sleep.
                    if (tmpCounter <= 0)
                    {
                        tmpCounter = 10;
                        log.Debug(Name + ": no data to read ManagedThreadId:" + Thread.CurrentThread.ManagedThreadId);
                    }

                    tmpCounter--;
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex2)
            {
                log.Debug(Name + ": DistoResponseReader error ex.Message", ex2);
            }
            finally
            {
                m_stopSyncHandle.Set();
                // If an exception ended the loop, the flag is still set, so Stop clears it and its
                // wait returns at once on the signal just set; after a normal exit Stop does
                // nothing.
                Stop();
            }
            log.Debug(Name + ": reading run out");
        }
    }
}
