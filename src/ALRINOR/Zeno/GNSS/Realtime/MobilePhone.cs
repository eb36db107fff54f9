/*
 * Manages a phone-based real-time correction link for a GNSS receiver and reports its progress as
 * a task. Connect chooses a route from the configured source connection. An internet source either
 * hands off to an NTRIP client for a mountpoint, or opens a raw TCP session that sends a $GPUID
 * login line and then reads correction bytes in a loop. A dial-up source is activated through
 * Bluetooth or the internal GSM modem and reports back through event handlers. Every route feeds
 * received bytes into FireOnCorrectionDataReceivedEvent, which forwards them to subscribers and
 * finishes the task on the first block. Start and Stop share an AutoResetEvent, so a Start waits
 * up to ten seconds for a Stop that is still in progress.
 */
using log4net;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Devices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyEngines;
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;


namespace ALRINOR.Zeno.GNSS.Realtime
{
    /// <summary>
    /// Implements both the realtime-device interfaces and the task-tracker interfaces, so one
    /// instance is both the correction connection and the progress-reporting task for it.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "MobilePhone", Namespace = "ALRINOR.Devices.GNSS.Realtime")]
    class MobilePhone : IRealtimeDevice, 
                        IRealtimeDeviceEvents,
                        IMobilePhone, 
                        ITaskTracker,
                        ITaskTrackerEvents
    {

        #region Variables
        [XmlIgnore]
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The same 10000 ms value is used three ways: as the GGA timer period in the GPUID
        /// session, as the timeout passed to the NTRIP client on close, and as the longest time
        /// Start waits for a previous Stop.
        /// </summary>
        [XmlIgnore]
        private const int c_nGGAMsgInterval = 10000; //10 secs

        [XmlIgnore]
        private string m_strName = "GSM";

        [XmlIgnore]
        private string m_strDescription;

        [XmlIgnore]
        private NTRIPClient m_ntripClient;

        [XmlIgnore]
        private string[] m_arrMountpoints = null;

        /// <summary>
        /// Set from the GPUID socket result and from the NTRIP and dial-up connected callbacks. It
        /// is cleared by Disconnect or a failed Connect, and Disconnect returns early while it is
        /// false.
        /// </summary>
        [XmlIgnore]
        private bool m_bConnected = false;

        /// <summary>
        /// Polled by the GPUID receive loop, both between reads and every 10 ms while waiting for
        /// data. Disconnect sets it to true, and only the non-NTRIP branch of Connect resets it to
        /// false before starting a new session.
        /// </summary>
        [XmlIgnore]
        private bool m_bDisconnect = false;

        [XmlIgnore]
        private RealtimeDataServer m_rtServer = null;

        /// <summary>
        /// Raised by the timer callback on each tick and cleared after the receive loop sends one
        /// GGA sentence, so at most one position goes out per tick.
        /// </summary>
        [XmlIgnore]
        private bool m_bSendGGAMsg = true;

        [XmlIgnore]
        private string m_strMsg;

        /// <summary>
        /// Created signalled, so the first Start does not wait. Because it is auto-reset, a
        /// successful WaitOne in Start consumes the signal. A second Start with no Stop in between
        /// therefore waits the full timeout before it connects.
        /// </summary>
        [XmlIgnore]
        private AutoResetEvent m_waitHandleStop = new AutoResetEvent(true);

        [XmlIgnore]
        private TaskState m_State;

        /// <summary>
        /// Taken from the measurement engine on each Connect and cleared by Disconnect. While it is
        /// null, the GPUID loop treats the solution type as Unknown and sends no GGA.
        /// </summary>
        [XmlIgnore]
        private IGNSSPositioningSystem m_gnssPosSystem;

        /// <summary>
        /// Owned by the GPUID session thread: it is created after the login line is sent and
        /// disposed in that thread's finally block.
        /// </summary>
        [XmlIgnore]
        private System.Threading.Timer m_thrdTimer;

        /// <summary>
        /// Guards OnFinished so that it fires only on the first non-empty correction block after a
        /// connect. Connect and Disconnect both reset it.
        /// </summary>
        [XmlIgnore]
        private Boolean m_bFinishEventFired = false;

        /// <summary>
        /// Generated once per instance when the object is created; the ID property exposes it
        /// read-only.
        /// </summary>
        [XmlElement(ElementName = "ID")]
        private Guid m_ID = System.Guid.NewGuid();

        [XmlElement(ElementName = "PIN")]
        private string m_strPIN;

        [XmlElement(ElementName = "PUK")]
        private string m_strPUK;

        /// <summary>
        /// Set this flag to true for allowing to delete this instance
        /// </summary>
        [XmlElement(ElementName = "CanDelete")]
        private bool m_bCanDelete = false;

        /// <summary>
        /// Gets/Sets the device is read only or not and can be saved or not
        /// </summary>
        [XmlElement(ElementName = "IsReadOnly")]
        private bool m_bIsReadOnly = true;

        /// <summary>
        /// Gets/Sets the AT commands
        /// </summary>
        [XmlElement(ElementName = "ATCommands")]
        private ATCommands m_atCommands = new ATCommands();

        /// <summary>
        /// The link to the phone hardware. Connect proceeds only when it is a BluetoothConnection,
        /// an InternalGSMConnection or null.
        /// </summary>
        [XmlElement(ElementName = "DeviceConnection")]
        private IRealtimeDeviceConnection m_rtDeviceConnection;

        /// <summary>
        /// The source of corrections. Connect handles an InternetConnection or a DialUpConnection
        /// and starts nothing for any other type.
        /// </summary>
        [XmlElement(ElementName = "SourceConnection")]
        private IRealtimeSourceConnection m_rtSourceConnection;

        [XmlElement(ElementName = "DeviceType")]
        private RealtimeDeviceType m_eDeviceType;

        /// <summary>
        /// Gets/sets the communication settings
        /// </summary>
        [XmlElement(ElementName = "CommunicationSettings")]
        private ISerialPort m_comPortConnection = new ComPortConnection();
        #endregion

        #region Event Delegates
        /// <summary>
        /// These signatures are reused for the source connections' OnRealtimeDeviceConnected and
        /// OnConnectedToRTKSource events, which Connect subscribes to.
        /// </summary>
        public delegate void OnDeviceConnectedEventHandler(Boolean Success);
        public delegate void OnConnectedToRTKSourceEventHandler(Boolean Success);

        /// <summary>
        /// Raised from FireOnDeviceConnectedEvent when the internet or dial-up source reports the
        /// result of bringing up the device link.
        /// </summary>
        public event MobilePhone.OnDeviceConnectedEventHandler OnDeviceConnected;
        /// <summary>
        /// Raised with the result of reaching the correction source. It comes from the GPUID socket
        /// attempt or the NTRIP mountpoint callback, or is passed through from a dial-up source.
        /// </summary>
        public event MobilePhone.OnConnectedToRTKSourceEventHandler OnConnectedToRTKSource;
        #endregion
        
        #region Constructor
        public MobilePhone()
        {

        }
        #endregion

        #region Properties
        public RealtimeDataServer Server
        {
            get
            {
                return m_rtServer;
            }
            set
            {
                // Setting the server replaces the NTRIP client, so handlers attached to the
                // previous client do not carry over. A null value throws on the next line when its
                // members are read.
                m_rtServer = value;
                m_ntripClient = new NTRIPClient(m_rtServer.Address, m_rtServer.PortNumber, m_rtServer.UserID, m_rtServer.Password);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requires Server to have been set first, because only that setter creates the client.
        /// </summary>
        public string[] GetMountpoints()
        {
            return m_ntripClient.GetMountpoints();
        }

        /// <summary>
        /// Subscribes the one-shot connected handler, which later detaches itself. It then runs the
        /// NTRIP connect on a new thread, so Connect returns without blocking.
        /// </summary>
        private void ConnectToMountpoint()
        {
            if (m_ntripClient != null)
            {
                m_ntripClient.OnConnectedToMountpoint += new NTRIPClient.OnConnectedToMountpointEventHandler(m_ntripClient_OnConnectedToMountpoint);
            }

            Thread thd = new Thread(new ThreadStart(NtripConnectToMountpoint));
            thd.Start();
        }

        /// <summary>
        /// The credential arguments are not read here, because ConnectWithGPUID takes the user ID
        /// and password from m_rtServer. A dedicated thread runs the whole session, from socket
        /// connect to the end of the receive loop.
        /// </summary>
        private void ConnectUsingGPUID(string strUserName, string strPassword)
        {
            Thread thd = new Thread(new ThreadStart(ConnectWithGPUID));
            thd.Start();
        }

        /// <summary>
        /// Blocking fetch of the mountpoint list into m_arrMountpoints. Failures are logged and
        /// leave the field unchanged.
        /// </summary>
        private void NtripClientGetMountpoints()
        {
            try
            {
                m_arrMountpoints = m_ntripClient.GetMountpoints();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

        }

        /// <summary>
        /// Runs a plain TCP correction session. It connects to the server, reports the result,
        /// sends a $GPUID line with the server's credentials, waits 3 s and starts the GGA timer.
        /// It then reads and forwards whatever bytes arrive until a disconnect or ten seconds of
        /// silence. Any exception ends the session and is logged, and the finally block tears down
        /// the timer and the socket.
        /// </summary>
        private void ConnectWithGPUID()
        {
            // Starts true and is flipped only by the catch around the socket connect, so it
            // records whether that connect succeeded.
            Boolean bConnected = true;
            Socket sockConnection = null;
            try
            {
                //Create Socket object 
                //Connect to http host
                try
                {
                    sockConnection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    IPAddress http;

                    try
                    {
                        // A literal IP is used as it is. Otherwise the name is resolved and the
                        // first IPv4 address returned is taken. The socket is InterNetwork, so the
                        // endpoint has to be IPv4.
                        http = IPAddress.Parse(m_rtServer.Address);
                    }
                    catch
                    {
                        IPHostEntry hosts = Dns.GetHostEntry(m_rtServer.Address);
                        // Kept as the fallback when the list has no IPv4 entry. An empty list
                        // throws here and ends up in the no-connection catch below.
                        http = hosts.AddressList[0];
                        foreach (IPAddress addr in hosts.AddressList)
                        {
                            if (addr.AddressFamily == AddressFamily.InterNetwork)
                            {
                                http = addr;
                                break;
                            }
                        }
                    }
                    IPEndPoint ep = new IPEndPoint(http, m_rtServer.PortNumber);
                    sockConnection.Connect(ep);
                }
                catch
                {
                    //no connection
                    bConnected = false;
                }

                // Published before the event, so handlers see the socket result through
                // IsConnected.
                m_bConnected = bConnected;

                // Uses the same reporting as the NTRIP route: success posts two progress messages,
                // and failure marks the task aborted.
                FireOnConnectedToMountpointEvent(bConnected);

                //Post connection parameters	
                String strUserName = "";
                String strPWD = "";
                if (m_rtServer != null)
                {
                    strUserName = m_rtServer.UserID;
                    strPWD = m_rtServer.Password;
                }

                // An ASCII line made of the user ID and password separated by commas and
                // terminated by CR LF.
                String strGPUID = "$GPUID," + strUserName + "," + strPWD + "\r\n";
                byte[] msg = System.Text.Encoding.ASCII.GetBytes(strGPUID);
                sockConnection.Send(msg, msg.Length, SocketFlags.None);

                // Delays the start of the GGA timer and the first read by 3 s after the login
                // line.
                Thread.Sleep(3000);

                //start timer for sending GGA message
                TimerCallback cb = new TimerCallback(SendGGAMessage);
                // With a due time of zero the first tick is immediate, and ticks then repeat every
                // 10 s. The callback only raises m_bSendGGAMsg, so the socket is written only from
                // this thread.
                m_thrdTimer = new System.Threading.Timer(cb, null, 0, c_nGGAMsgInterval);

                while (true)
                {
                    if (m_bDisconnect)
                    {
                        break;
                    }

                    int nBytes = 0;

                    // Reads the receiver's solution type on each pass. Unknown, which includes
                    // having no positioning system, suppresses the GGA.
                    GNSSSolutionType eGNSSPositionType = (m_gnssPosSystem != null) ? m_gnssPosSystem.PositionType : GNSSSolutionType.Unknown;

                    if (m_bSendGGAMsg && eGNSSPositionType != GNSSSolutionType.Unknown)
                    {                        
                        // Converts the current position to an NMEA GGA sentence, which is sent as
                        // ASCII.
                        INMEAMessage ggaMsg = GNSSPosition.ToGGAMessage(m_gnssPosSystem.Position);
                        byte[] dataToSend = System.Text.Encoding.ASCII.GetBytes(ggaMsg.Message);
                        sockConnection.Send(dataToSend, dataToSend.Length, SocketFlags.None);

                        m_bSendGGAMsg = false;
                    }

                    int nWaitCount = 0;
                    // Polls Available every 10 ms for up to 1000 tries, about 10 s in total. For
                    // example, data arriving after 250 ms is seen on the 26th check, and nBytes
                    // then holds the pending count. Data already waiting skips the sleep entirely.
                    while (0 >= (nBytes = sockConnection.Available) && nWaitCount++ < 1000)
                    {
                        System.Threading.Thread.Sleep(10);

                        if (m_bDisconnect)
                        {
                            // Returning from inside the try still runs the finally, so the timer
                            // and socket are released here as well.
                            return;
                        }
                    }

                    // Ten seconds with nothing to read counts as lost corrections: subscribers are
                    // notified and the session ends.
                    if (nBytes <= 0)
                    {
                        InvokeOnCorrectionDataLost();

                        break;
                    }

                    // The buffer is sized to what Available reported. Receive may return fewer
                    // bytes, so the received count, not the array length, is forwarded.
                    Byte[] data = new Byte[nBytes];                    

                    Int32 nBytesReceived = sockConnection.Receive(data, nBytes, SocketFlags.None);
                    
                    FireOnCorrectionDataReceivedEvent(data, nBytesReceived);
                }
            }
            catch (Exception ex)
            {
                log.Error("Exception in MobilePhone.ConnectWithGPUID: " + ex.Message);
            }
            finally
            {
                // Disposed before the socket is closed so that no further ticks arrive. The field
                // is cleared so a later session creates its own timer.
                if (m_thrdTimer != null)
                    m_thrdTimer.Dispose();

                m_thrdTimer = null;

                if (sockConnection != null)
                {
                    try
                    {
                        // Shutdown can throw on a socket that never connected. Close still runs
                        // from the inner finally.
                        sockConnection.Shutdown(SocketShutdown.Both);
                    }
                    catch
                    {
                        //dont do anything here
                    }
                    finally
                    {
                        sockConnection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnConnectedToRTKSource and then advances the task. Success posts the connected
        /// message followed by the waiting-for-corrections message; failure marks the task aborted.
        /// An exception from an OnConnectedToRTKSource handler is logged and skips the task update.
        /// </summary>
        private void FireOnConnectedToMountpointEvent(Boolean bSuccess)
        {
            try
            {
                if (OnConnectedToRTKSource != null)
                {
                    OnConnectedToRTKSource(bSuccess);
                }

                string strMessage = (bSuccess) ? Strings.ConnectedMountPt : Strings.ConnectMountPtFailed;

                if (bSuccess)
                {
                    InvokeOnProgress(strMessage);

                    InvokeOnProgress(Strings.RTKCorrectionWaiting);
                }
                else
                {
                    InvokeOnAborted(strMessage);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

        }

        /// <summary>
        /// Runs on the thread started by ConnectToMountpoint. It forwards the NTRIP client's error,
        /// data and loss events into this device's own events, then connects to the mountpoint. On
        /// any failure it closes the internet link and logs the error.
        /// </summary>
        private void NtripConnectToMountpoint()
        {
            try
            {
                if (m_ntripClient != null)
                {
                    m_ntripClient.OnConnectionError += new RealtimeDeviceEvents.OnConnectionErrorEventHandler(m_ntripClient_OnConnectionError);
                    m_ntripClient.OnCorrectionDataReceived += new RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler(m_ntripClient_OnCorrectionDataReceived);
                    m_ntripClient.OnCorrectionDataLost += new RealtimeDeviceEvents.OnCorrectionDataLostEventHandler(m_ntripClient_OnCorrectionDataLost);

                    // Only the InternetConnection branch of Connect reaches this point. With any
                    // other source type the cast throws, and the catch below closes the link.
                    InternetConnection internetConnection = (InternetConnection)m_rtSourceConnection;
                    // A mountpoint set on the internet connection takes precedence; a null or
                    // empty one falls back to the server's MountpointID.
                    string strMountPoint = (string.IsNullOrEmpty(internetConnection.MountpointID) ? m_rtServer.MountpointID : internetConnection.MountpointID);

                    m_ntripClient.ConnectToMountpoint(strMountPoint);
                }
            }
            catch (Exception ex)
            {
                CloseInternetConnection();

                log.Error("Exception in MobilePhone.NtripConnectToMountpoint: " + ex.Message);
            }
        }

        /// <summary>
        /// Closes the NTRIP session with the given timeout and then detaches the three forwarding
        /// handlers that NtripConnectToMountpoint attached.
        /// </summary>
        private void CloseConnectionToNtripClient(Int32 nTimeOutInMilliSeconds)
        {
            if (m_ntripClient != null)
            {
                m_ntripClient.CloseConnection(nTimeOutInMilliSeconds);

                // Removing a newly created delegate works because delegate removal matches by
                // target and method, not by instance.
                m_ntripClient.OnConnectionError -= new RealtimeDeviceEvents.OnConnectionErrorEventHandler(m_ntripClient_OnConnectionError);
                m_ntripClient.OnCorrectionDataReceived -= new RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler(m_ntripClient_OnCorrectionDataReceived);
                m_ntripClient.OnCorrectionDataLost -= new RealtimeDeviceEvents.OnCorrectionDataLostEventHandler(m_ntripClient_OnCorrectionDataLost);
            }
        }

        /// <summary>
        /// Best-effort disconnect of the internet source. Any exception is swallowed, so this can
        /// be called from inside another catch.
        /// </summary>
        private void CloseInternetConnection()
        {
            try
            {
                if (m_rtSourceConnection is InternetConnection)
                {
                    ((InternetConnection)m_rtSourceConnection).Disconnect();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Common destination for correction bytes from the GPUID, NTRIP and dial-up routes. Null
        /// or zero-length blocks are dropped. The first non-empty block after a connect also
        /// finishes the task as succeeded; later blocks only forward data.
        /// </summary>
        private void FireOnCorrectionDataReceivedEvent(byte[] Data, Int32 DataLength)
        {
            if (Data != null && DataLength > 0)
            {
                InvokeOnCorrectionDataReceived(Data, DataLength);

                if (!m_bFinishEventFired)
                {
                    m_bFinishEventFired = true;
                    this.InvokeOnFinished(true, Strings.RTKCorrectionReceived);
                }
            }
        }

        /// <summary>
        /// Clears the task events and the two device-level events so that this session's
        /// subscribers are not called by the next one. The IRealtimeDeviceEvents events keep their
        /// handlers.
        /// </summary>
        private void UnregisterEvents()
        {
            OnStarted = null;
            OnStopped = null;
            OnAborted = null;
            OnResumed = null;
            OnFinished = null;
            OnProgress = null;
            OnDeviceConnected = null;
            OnConnectedToRTKSource = null;
        }

        /// <summary>
        /// Each task helper sets Message and State before raising its event, so a handler that
        /// reads them sees the new values. Handler exceptions are logged and not rethrown.
        /// </summary>
        private void InvokeOnStarted(string strMsg)
        {
            this.Message = strMsg;
            this.State = TaskState.Running;

            if (OnStarted != null)
            {
                try
                {
                    OnStarted();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void InvokeOnAborted(string strMsg)
        {
            this.Message = strMsg;
            this.State = TaskState.Aborted;

            if (OnAborted != null)
            {
                try
                {
                    OnAborted();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// State becomes Finished even when bSucceeded is false; the flag is only passed on to
        /// handlers.
        /// </summary>
        private void InvokeOnFinished(bool bSucceeded, string strMsg)
        {
            this.Message = strMsg;
            this.State = TaskState.Finished;

            if (OnFinished != null)
            {
                try
                {
                    OnFinished(bSucceeded);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Progress is reported with 0 as its value and keeps the state at Running.
        /// </summary>
        private void InvokeOnProgress(string strMsg)
        {
            this.Message = strMsg;
            this.State = TaskState.Running;

            if (OnProgress != null)
            {
                try
                {
                    OnProgress(0, strMsg);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// The device-event helpers leave task state unchanged. They only raise their event and log
        /// any handler exception.
        /// </summary>
        private void InvokeOnConnecting()
        {
            try
            {
                if (OnConnecting != null)
                {
                    OnConnecting();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnConnected()
        {
            try
            {
                if (OnConnected != null)
                {
                    OnConnected();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnConnectionError(string strMsg)
        {
            try
            {
                if (OnConnectionError != null)
                {
                    OnConnectionError(strMsg);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnDisconnecting()
        {
            try
            {
                if (OnDisconnecting != null)
                {
                    OnDisconnecting();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnDisconnected()
        {
            try
            {
                if (OnDisconnected != null)
                {
                    OnDisconnected();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnCorrectionDataReceived(Byte[] Data, Int32 DataLength)
        {
            try
            {
                if (OnCorrectionDataReceived != null)
                {
                    OnCorrectionDataReceived(Data, DataLength);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InvokeOnCorrectionDataLost()
        {
            try
            {
                if (OnCorrectionDataLost != null)
                {
                    OnCorrectionDataLost();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region Event Handling Methods
        /// <summary>
        /// One-shot callback for an NTRIP connect attempt. It records the result, raises
        /// OnConnected or OnConnectionError, and updates the task. It then detaches itself, so each
        /// ConnectToMountpoint subscription produces one call.
        /// </summary>
        void m_ntripClient_OnConnectedToMountpoint(bool Success, string strMsg)
        {
            m_bConnected = Success;

            if (m_bConnected)
            {
                InvokeOnConnected();
            }
            else
            {
                InvokeOnConnectionError(strMsg);
            }

            FireOnConnectedToMountpointEvent(Success);
            m_ntripClient.OnConnectedToMountpoint -= new NTRIPClient.OnConnectedToMountpointEventHandler(m_ntripClient_OnConnectedToMountpoint);
        }

        /// <summary>
        /// Exceptions from forwarding are swallowed so that they do not propagate back into the
        /// NTRIP client that raised the event.
        /// </summary>
        void m_ntripClient_OnCorrectionDataReceived(byte[] Data, int DataLength)
        {
            try
            {
                FireOnCorrectionDataReceivedEvent(Data, DataLength);
            }
            catch
            {
            }
        }

        void m_ntripClient_OnCorrectionDataLost()
        {
            InvokeOnCorrectionDataLost();
        }

        void m_ntripClient_OnConnectionError(string strMsg)
        {
            InvokeOnConnectionError(strMsg);
        }

        /// <summary>
        /// Runs on a timer thread and only sets a flag, leaving the socket write to the session
        /// thread.
        /// </summary>
        void SendGGAMessage(object objStateInfo)
        {
            m_bSendGGAMsg = true;
        }

        /// <summary>
        /// The internet route only reports the device link here. m_bConnected is set later by the
        /// mountpoint or GPUID result.
        /// </summary>
        void internetConnection_OnDeviceConnected(Boolean Success)
        {
            FireOnDeviceConnectedEvent(Success);
        }

        /// <summary>
        /// For dial-up, the device link result is also the connection result. It sets m_bConnected
        /// and raises the connected or error event, with an empty error message.
        /// </summary>
        void dialUpConnection_OnDeviceConnected(Boolean Success)
        {
            m_bConnected = Success;

            if (m_bConnected)
            {
                InvokeOnConnected();
            }
            else
            {
                InvokeOnConnectionError("");
            }

            FireOnDeviceConnectedEvent(Success);
        }

        /// <summary>
        /// Raises OnDeviceConnected, then posts progress on success or aborts the task on failure.
        /// Unlike the other helpers, this one does not catch an exception from an OnDeviceConnected
        /// handler.
        /// </summary>
        void FireOnDeviceConnectedEvent(Boolean Success)
        {
            if (OnDeviceConnected != null)
            {
                OnDeviceConnected(Success);
            }

            if (Success)
            {
                InvokeOnProgress(Strings.RTKDeviceConnected);
            }
            else
            {
                InvokeOnAborted(Strings.RTKDeviceConnectFailed);
            }
        }

        /// <summary>
        /// Passes the dial-up source's result straight on without changing task state.
        /// </summary>
        void dialUpConnection_OnConnectedToRTKSource(bool Success)
        {
            if (OnConnectedToRTKSource != null)
            {
                OnConnectedToRTKSource(Success);
            }
        }

        void dialUpConnection_OnCorrectionDataReceived(byte[] Data, int DataLength)
        {
            FireOnCorrectionDataReceivedEvent(Data, DataLength);
        }
        #endregion

        #region IRealtimeDeviceEvents Members

        public event RealtimeDeviceEvents.OnConnectingEventHandler OnConnecting;

        public event RealtimeDeviceEvents.OnConnectedEventHandler OnConnected;

        public event RealtimeDeviceEvents.OnConnectionErrorEventHandler OnConnectionError;

        public event RealtimeDeviceEvents.OnDisconnectingEventHandler OnDisconnecting;

        public event RealtimeDeviceEvents.OnDisconnectedEventHandler OnDisconnected;

        public event RealtimeDeviceEvents.OnCorrectionDataLostEventHandler OnCorrectionDataLost;

        public event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived;

        #endregion

        #region IRealtimeDevice Members

        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }

        public string Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                m_strDescription = value;
            }
        }

        public IRealtimeDeviceConnection DeviceConnection
        {
            get
            {
                return m_rtDeviceConnection;
            }
            set
            {
                m_rtDeviceConnection = value;
            }
        }

        public IRealtimeSourceConnection SourceConnection
        {
            get
            {
                return m_rtSourceConnection;
            }
            set
            {
                m_rtSourceConnection = value;
            }
        }

        /// <summary>
        /// Connect to device
        /// </summary>
        public virtual void Connect()
        {
            // Clears the finish guard, marks the task started and picks up the positioning system
            // before branching on connection types. The internet routes only start threads or wait
            // for callbacks, so Connect returns before the link is up, and the results arrive
            // through events.
            try
            {
                InvokeOnConnecting();

                m_bFinishEventFired = false;

                InvokeOnStarted(Strings.ConnectingRTK);

                // Null when the engine's device is not a positioning system. The GPUID loop then
                // sends no GGA.
                m_gnssPosSystem = GNSSMeasurementEngine.Device as IGNSSPositioningSystem;

                // With any other device connection type nothing is started, and the task stays
                // Running.
                if ((m_rtDeviceConnection is BluetoothConnection) ||
                    (m_rtDeviceConnection is InternalGSMConnection) || 
                    m_rtDeviceConnection == null)
                {
                    if (m_rtSourceConnection is InternetConnection)
                    {
                        // With no network, the error event fires and Connect returns. The task
                        // state stays Running, as set by InvokeOnStarted.
                        if (!SysUtil.IsNetworkAvailable())
                        {
                            InvokeOnConnectionError(Strings.MsgNoNetworkConnection);
                            return;
                        }

                        InternetConnection internetConnection = (InternetConnection)m_rtSourceConnection;

                        internetConnection.DeviceType = this.DeviceType;
                        // Removing the handler before adding it keeps a single subscription across
                        // repeated Connect calls.
                        internetConnection.OnRealtimeDeviceConnected -= new OnDeviceConnectedEventHandler(internetConnection_OnDeviceConnected);
                        internetConnection.OnRealtimeDeviceConnected += new OnDeviceConnectedEventHandler(internetConnection_OnDeviceConnected);

                        // Only a connection that is not yet active is brought up through the
                        // device link. A null device connection skips activation.
                        if (internetConnection.ConnectionType != InternetConnectionType.Active)
                        {
                            if (m_rtDeviceConnection is BluetoothConnection)
                            {
                                internetConnection.ActivateConnectionViaBluetooth((BluetoothConnection)m_rtDeviceConnection);
                            }
                            else if (m_rtDeviceConnection is InternalGSMConnection)
                            {
                                internetConnection.ActivateConnectionViaInternalModem((InternalGSMConnection)m_rtDeviceConnection);
                            }
                        }

                        // Assigning Server builds a new NTRIP client, so this must come before
                        // ConnectToMountpoint.
                        Server = internetConnection.Server;

                        InvokeOnProgress(Strings.ConnectMountPt);

                        if (Server.UseNTRIP)
                        {
                            ConnectToMountpoint();
                        }
                        else
                        {
                            // Reset before the session thread starts, so a flag left over from a
                            // previous Disconnect does not end the loop at once.
                            m_bDisconnect = false;

                            // These credentials are passed along, but the session itself reads
                            // UserID and Password from the server.
                            IRealtimeCorrectionSettings rtIPConnection = internetConnection.RealtimeCorrectionSettings;
                            string strUserName = rtIPConnection.UserID;
                            string strPassword = rtIPConnection.Password;

                            ConnectUsingGPUID(strUserName, strPassword);
                        }
                    }
                    else if (m_rtSourceConnection is DialUpConnection)
                    {
                        DialUpConnection dialUpConnection = (DialUpConnection)SourceConnection;

                        // The same remove-then-add pattern keeps exactly one subscription for each
                        // of the three dial-up events.
                        dialUpConnection.OnRealtimeDeviceConnected -= new OnDeviceConnectedEventHandler(dialUpConnection_OnDeviceConnected);
                        dialUpConnection.OnCorrectionDataReceived -= new RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler(dialUpConnection_OnCorrectionDataReceived);
                        dialUpConnection.OnConnectedToRTKSource -= new OnConnectedToRTKSourceEventHandler(dialUpConnection_OnConnectedToRTKSource);
                        dialUpConnection.OnRealtimeDeviceConnected += new OnDeviceConnectedEventHandler(dialUpConnection_OnDeviceConnected);
                        dialUpConnection.OnCorrectionDataReceived += new RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler(dialUpConnection_OnCorrectionDataReceived);
                        dialUpConnection.OnConnectedToRTKSource += new OnConnectedToRTKSourceEventHandler(dialUpConnection_OnConnectedToRTKSource);


                        if (m_rtDeviceConnection is BluetoothConnection)
                        {
                            dialUpConnection.ActivateConnectionViaBluetooth((BluetoothConnection)m_rtDeviceConnection);
                        }
                        else if (m_rtDeviceConnection is InternalGSMConnection)
                        {
                            dialUpConnection.ActivateConnectionViaInternalGSM((InternalGSMConnection)m_rtDeviceConnection);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception during setup aborts the task. It is logged at Debug level.
                m_bConnected = false;

                InvokeOnAborted(Strings.RTKFailed);

                log.Debug("Exception in MobilePhone.Connect: " + ex.Message);
            }
        }

        /// <summary>
        /// Disconnect from device
        /// </summary>
        public virtual void Disconnect()
        {
            // Does nothing unless a connected callback or the GPUID session has set m_bConnected.
            if (!m_bConnected)
            {
                return;
            }

            // Set first so the GPUID thread leaves its loop, whether it is between reads or
            // polling. That thread releases its own socket and timer.
            m_bDisconnect = true;
            // Cleared so that no further GGA sentence is built from the receiver.
            m_gnssPosSystem = null;

            m_bFinishEventFired = false;

            try
            {
                InvokeOnDisconnecting();

                if (m_rtSourceConnection is InternetConnection)
                {
                    // The GGA interval is also used as the NTRIP close timeout.
                    CloseConnectionToNtripClient(c_nGGAMsgInterval);

                    ((InternetConnection)m_rtSourceConnection).Disconnect();
                }
                else if (m_rtSourceConnection is DialUpConnection)
                {
                    ((DialUpConnection)m_rtSourceConnection).Disconnect();
                }
            }
            catch (Exception ex)
            {
                AppUtilities.LogError(log, ex);
            }
            finally
            {
                try
                {
                    m_bConnected = false;
                    InvokeOnDisconnected();
                    // Runs after OnDisconnected, so subscribers still receive that event.
                    // Afterwards, task handlers must be attached again before the next Connect.
                    UnregisterEvents();
                }
                catch (Exception excp)
                {
                    AppUtilities.LogError(log, excp);
                }
            }
        }

        public bool IsConnected()
        {
            return m_bConnected;
        }
        #endregion

        #region IMobilePhone Members

        public string PIN
        {
            get
            {
                return m_strPIN;
            }
            set
            {
                m_strPIN = value;
            }
        }

        public string PUK
        {
            get
            {
                return m_strPUK;
            }
            set
            {
                m_strPUK = value;
            }
        }

        public Guid ID
        {
            get
            {
                return m_ID;
            }
        }

        /// <summary>
        /// flag for allowing to delete the device from the list
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return m_bCanDelete;
            }
            set
            {
                m_bCanDelete = value;
            }
        }

        /// <summary>
        /// flag telling whether the device is read only and can be saved or not
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_bIsReadOnly;
            }
            set
            {
                m_bIsReadOnly = value;
            }
        }

        public ALRINOR.Zeno.Devices.ATCommands Commands
        {
            get
            {
                return m_atCommands;
            }
            set
            {
                m_atCommands = value;
            }
        }

        public ISerialPort CommunicationSettings
        {
            get
            {
                return m_comPortConnection;
            }
            set
            {
                m_comPortConnection = value;
            }
        }

        public RealtimeDeviceType DeviceType
        {
            get
            {
                return this.m_eDeviceType;
            }
            set
            {
                this.m_eDeviceType = value;
            }
        }

        #endregion

        #region ITaskTracker implementation
        /// <summary>
        /// Explicit implementation: through ITaskTracker the name is the task string, while Name on
        /// the class returns the device name.
        /// </summary>
        string ITaskTracker.Name
        {
            get
            {
                return Strings.RTKConnectionTask;
            }
        }

        public TaskState State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
            }
        }

        public string Message
        {
            get
            {
                return m_strMsg;
            }
            // Internal setter, so only code in the same assembly, including the Invoke helpers,
            // changes the message.
            internal set
            {
                m_strMsg = value;
            }
        }

        public void Start(object obj)
        {
            //wait for 10 secs (GGA interval) to ensure previous session is completed.
            m_waitHandleStop.WaitOne(c_nGGAMsgInterval, false);

            // Connect runs whether the wait succeeded or timed out.
            Connect();
        }

        public void Stop(object obj)
        {
            // Held unsignalled while disconnecting, so a concurrent Start blocks until Disconnect
            // returns or the timeout passes.
            m_waitHandleStop.Reset();

            Disconnect();

            m_waitHandleStop.Set();
        }

        public void Abort(object obj)
        {
            // Abort is not supported; callers end the task with Stop.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This and the other task events are cleared by UnregisterEvents on each Disconnect that
        /// gets past the connected check.
        /// </summary>
        public event TaskTrackerEvents.OnStartedEventHandler OnStarted;

        public event TaskTrackerEvents.OnStoppedEventHandler OnStopped;

        public event TaskTrackerEvents.OnAbortedEventHandler OnAborted;

        public event TaskTrackerEvents.OnResumedEventHandler OnResumed;

        public event TaskTrackerEvents.OnFinishedEventHandler OnFinished;

        public event TaskTrackerEvents.OnProgressEventHandler OnProgress;
        #endregion
    }
}
