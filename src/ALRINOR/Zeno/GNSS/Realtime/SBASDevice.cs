/*
 * Acts as a realtime correction device whose corrections are the SBAS signals tracked by the
 * engine's own receiver rather than an external link. Connect switches the engine's device to SBAS
 * rover mode, registers itself there, and starts a one-second timer. On each tick the device
 * raises OnCorrectionDataReceived without data if the positioning system reports a known solution
 * with SBAS satellites tracked. Disconnect stops the timer, sets the receiver back to the RTCM v3
 * data format and clears state. It always raises OnDisconnected. The connected flag, the cached
 * positioning system and the timer are shared between these calls and the timer thread, and every
 * event invoker logs and swallows handler exceptions.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Xml.Serialization;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.GNSS.Realtime
{
    /// <summary>
    /// SBASDevice uses the SBAS corrections tracked by the connected GNSS receiver
    /// and simulates basic connection behavior as defined by IRealtimeDevice interface.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "SBASDevice", Namespace = "ALRINOR.Devices.GNSS.Realtime")]
    class SBASDevice : IRealtimeDevice, IRealtimeDeviceEvents
    {
        /// <summary>
        /// IRealtimeDevice Name property implementation.
        /// </summary>
        [XmlIgnore]
        private string m_strName = "SBAS Device";
        /// <summary>
        /// IRealtimeDevice Name property implementation.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Device Description
        /// </summary>
        [XmlIgnore]
        private string m_strDescription = null;
        /// <summary>
        /// IRealtimeDevice Description property implementation.
        /// </summary>
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        /// <summary>
        /// IRealtimeDevice.DeviceConnection property implementation.
        /// </summary>
        public IRealtimeDeviceConnection DeviceConnection
        {
            // The getter always returns null and the setter discards its value, so this device
            // never holds a device-side connection; only SourceConnection holds one.
            get { return null; }
            set { return; }
        }

        /// <summary>
        /// IRealtimeDevice.SourceConnection property implementation.
        /// </summary>
        [XmlElement(ElementName = "SourceConnection")]
        private IRealtimeSourceConnection m_rtSourceConnection = null;
        /// <summary>
        /// IRealtimeDevice.SourceConnection property implementation.
        /// </summary>
        public IRealtimeSourceConnection SourceConnection
        {
            get { return m_rtSourceConnection; }
            set {m_rtSourceConnection = value;}
        }

        //------------------------------------------------------------------------------------
        #region Constructors / Destructor
        //------------------------------------------------------------------------------------

        /// <summary>
        /// Constructor 
        /// </summary>
        public SBASDevice()
        {
            // Every new instance starts with its own SBASConnection as source; the
            // SourceConnection setter can replace it afterwards.
            m_rtSourceConnection = new SBASConnection();    
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SBASDevice()
        {
            // The finalizer does no cleanup; the timer is stopped only in Disconnect.
            return;
        }
        //------------------------------------------------------------------------------------
        #endregion Constructors / Destructor

        //------------------------------------------------------------------------------------
        #region Event handling and invocation
        //------------------------------------------------------------------------------------

        [XmlIgnore]
        private System.Timers.Timer m_Timer = null;

        /// <summary>
        /// Elapsed handler, run by the System.Timers.Timer on a pool thread about every 1000 ms
        /// between Connect and Disconnect; it reads m_PosSystem, which Disconnect sets to null.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            try
            {
                if (m_PosSystem != null)
                {
                    // An Unknown solution type means there is no position fix yet, so no
                    // correction signal is raised until the receiver reports one.
                    if (m_PosSystem.PositionType != GNSSSolutionType.Unknown)
                    {
                        // If the positioning system does not also implement
                        // IGNSSSatelliteInfoSystem, the cast gives null and the call throws, which
                        // the catch below logs on that tick.
                        if ((m_PosSystem as IGNSSSatelliteInfoSystem).QueryNumTrackedSatellites(GNSSSystem.SBAS) > 0)
                        {
                            // Null buffer and zero length: the event only signals that SBAS
                            // corrections are in use and carries no bytes. For example, with a
                            // known fix and 3 SBAS satellites tracked, it fires once per tick,
                            // about once a second.
                            InvokeOnCorrectionDataReceived(null, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so one failing tick does not stop later ticks.
                log.Error(ex);
            }
        }

        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field, so subscribers are
        /// left out of binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnConnectingEventHandler OnConnecting = null;
        /// <summary>
        /// Each invoker checks for subscribers, then calls them in one go; a handler that throws is
        /// logged, and any handlers after it in the invocation list are not called for that raise.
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

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnConnectedEventHandler OnConnected = null;
        private void InvokeOnConnected()
        {
            try
            {
                if (OnConnected != null)
                {
                    OnConnected();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnConnectionErrorEventHandler OnConnectionError = null;

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnDisconnectingEventHandler OnDisconnecting = null;
        private void InvokeOnDisconnecting()
        {
            try
            {
                if (OnDisconnecting != null)
                {
                    OnDisconnecting();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnDisconnectedEventHandler OnDisconnected = null;
        private void InvokeOnDisconnected()
        {
            try
            {
                if (OnDisconnected != null)
                {
                    OnDisconnected();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnCorrectionDataLostEventHandler OnCorrectionDataLost = null;
        private void InvokeOnCorrectionDataLost()
        {
            try
            {
                if (OnCorrectionDataLost != null)
                {
                    OnCorrectionDataLost();
                }
            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        [field: NonSerialized]
        public event RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler OnCorrectionDataReceived = null;
        private void InvokeOnCorrectionDataReceived(byte[] Data, int DataLength)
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
        //------------------------------------------------------------------------------------
        #endregion Event handling and invocation
        //------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------
        #region Operations
        //------------------------------------------------------------------------------------

        /// <summary>
        /// IRealtimeDevice.Connect method implementation.
        /// </summary>
        public virtual void Connect()
        {
            try
            {
                
                //------------------------------------------------------------------------
                InvokeOnConnecting();

                //------------------------------------------------------------------------
                m_ePosType = GNSSSolutionType.Unknown;
                // The engine's current device is read once per Connect; if it is not an
                // IGNSSPositioningSystem, m_PosSystem is null and OnTimer never raises the
                // correction event.
                IGNSSDevice Device = GNSSMeasurementEngine.Device;
                m_PosSystem = GNSSMeasurementEngine.Device as IGNSSPositioningSystem;
                // The receiver is reconfigured only when it implements both interfaces; otherwise
                // the timer still starts and the device still reports itself connected.
                if (Device is IGNSSRealtimeConfiguration
                    && Device is IGNSSDeviceConfiguration)
                {
                    IGNSSRealtimeConfiguration x = Device as IGNSSRealtimeConfiguration;
                    x.NetworkType = RTKNetworkType.None;
                    x.RealtimeDataFormat = RTKDataFormat.SBAS;
                    x.OperationMode = GNSSDeviceOperationMode.Rover;
                    // All three settings are assigned first and then applied together in one
                    // ApplyConfiguration call.
                    x.ApplyConfiguration();

                    (Device as IGNSSDeviceConfiguration).RealtimeDevice = this;
                }

                //------------------------------------------------------------------------
                m_Timer = new System.Timers.Timer();
                m_Timer.Enabled = true;
                // 1000 ms sets how often OnTimer checks for tracked SBAS satellites.
                m_Timer.Interval = 1000;
                m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                m_Timer.Start();

                // The flag is set only after configuration and timer setup succeed; if an earlier
                // step throws, OnConnecting has already fired but OnConnected is never raised.
                m_bConnected = true;
                InvokeOnConnected();
            }
            catch (System.Exception ex)
            {
                m_bConnected = false;
                log.Error(ex);
            }
        }

        /// <summary>
        /// Set by Connect and cleared by Disconnect; IsConnected reports it and Disconnect uses it
        /// to ignore repeated calls.
        /// </summary>
        [XmlIgnore]
        private bool m_bConnected = false;
        /// <summary>
        /// Cached in Connect for the timer thread; Disconnect clears it after stopping the timer,
        /// so a late tick finds null and does nothing.
        /// </summary>
        [XmlIgnore]
        private IGNSSPositioningSystem m_PosSystem = null;
        [XmlIgnore]
        private GNSSSolutionType m_ePosType;
        /// <summary>
        /// IRealtimeDevice.Disconnect method implementation.
        /// </summary>
        public virtual void Disconnect()
        {
            // A second Disconnect, or one made without a successful Connect, returns here and
            // raises no events.
            if (!m_bConnected)
            {
                return;
            }

            try
            {
                InvokeOnDisconnecting();

                //------------------------------------------------------------------------
                if (m_Timer != null)
                {
                    m_Timer.Enabled = false;
                    m_Timer.Stop();
                }
                m_Timer = null;

                m_PosSystem = null;
                m_ePosType = GNSSSolutionType.Unknown;

                //------------------------------------------------------------------------
                IGNSSRealtimeConfiguration x = GNSSMeasurementEngine.Device as IGNSSRealtimeConfiguration;
                if (x != null)
                {
                    x.NetworkType = RTKNetworkType.None;
                    // Only the network type and data format are reset; the Rover operation mode
                    // set by Connect is left as is.
                    x.RealtimeDataFormat = RTKDataFormat.RTCM_v3;
                    x.ApplyConfiguration();
                }
                

            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Runs whether or not the steps above threw: exceptions in the try are discarded
                // without logging, and the flag is always cleared and OnDisconnected always
                // raised.
                m_bConnected = false;
                InvokeOnDisconnected();
            }
        }

        #region IRealtimeSourceDevice Members

        /// <summary>
        /// True from a successful Connect until the next Disconnect.
        /// </summary>
        public bool IsConnected()
        {
            return m_bConnected;
        }

        /// <summary>
        /// One static logger, named from the declaring type via reflection, shared by all
        /// instances; it is not serialized.
        /// </summary>
        [XmlIgnore]
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        //------------------------------------------------------------------------------------
        #endregion Operations

    }
}
