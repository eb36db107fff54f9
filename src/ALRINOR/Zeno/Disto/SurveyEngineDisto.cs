using System;
using System.Collections.Generic;
using System.Net;
using Java.Net;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.SurveyComputations;

namespace ALRINOR.Zeno.Disto
{
    /// \class ALRINOR.Zeno.Disto.SurveyEngineDisto
    /// <summary>
    /// Disto survey engine itf class
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("ALRINOR.Zeno.Disto.SurveyEngineDisto")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("95949246-54AF-4235-A5F4-8D3FBDA8D481")]
    public sealed class SurveyEngineDisto : ISurveyEngine2, ISurveyEngineDisto, ISurveyEngineDistoEvents, ISurveyEngineDistoUI
    {
        #region logging
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region CONSTANTS

        //Measured point is for the x-direction: distance between the DISTO and the Antenna of the first setup
        // (A DISTO measurement will be added to this setup O-point)
        private const double XOFFSET_DISTO_ON_POLE = 0.15;

        //Measured point is for the y-direction: distance between the DISTO and the Antenna of the first setup
        // (A DISTO measurement will be added to this setup O-point)
        private const double YOFFSET_DISTO_ON_POLE = 0.05;

        //Measured point is for the x-direction distance between the Antenna of the first setup
        // (A DISTO measurement without console will be subtracted the setup O-Point)
        private const double XOFFSET_ANTENNA_ON_POLE = 0.15;

        //Measured point is for the y-direction: distance between the Antenna of the first setup
        // (A DISTO measurement without console will be subtracted the setup O-Point)
        private const double YOFFSET_ANTENNA_ON_POLE = 0.05;

        //Measured point is for the z-direction: distance between the Antenna of the first setup
        // (A DISTO measurement without console will be subtracted by setup O-Point)
        private const double ZOFFSET_ANTENNA_ON_POLE = 0.00; //m

        //Measured point is for the z-direction(deiquals the distance from the ground): where the Antenna of the first setup
        // (A DISTO measurement without console will be subtracted by setup O-Point)
        private const double ZOFFSET_INSTRUMENT_HEIGHT = 0.018;

        //Measured point is for the x-direction: distance between the DISTO and the Antenna of the first setup
        // (A DISTO measurement will be added to this setup O-point)
        private const double XOFFSET_ANTENNA_ON_TRIPOD = 0.160686;

        //Measured point is for the Y-direction: distance between the DISTO and the Antenna of the first setup
        // (A DISTO measurement will be added to this setup O-point)
        private const double YOFFSET_ANTENNA_ON_TRIPOD = 0.006690;

        //Measured point is for the z-direction: distance between the Antenna of the first setup
        // (A DISTO measurements without console can be subtracted by setup O-point)
        private const double ZOFFSET_ANTENNA_ON_TRIPOD = -0.12525999999999998;

        /// <summary>
        /// Time in milliseconds that the search loop waits for replies after each Whoareyou
        /// broadcast. It is also roughly how long StopSearch takes to end a running loop.
        /// </summary>
        private const int DISTO_SEARCHING_TIMEOUT = 2000;
        /// <summary>
        /// ConnectUdp makes up to 5 attempts to find a wlan IPv4 address and sleeps 1000 ms after
        /// each failed one, so it waits at most about 5 s before giving up.
        /// </summary>
        private const int NETWORKINTERFACE_LOADING_TIMEOUT = 1000;
        private const int NETWORKINTERFACE_LOADING_REPEATS = 5;
        #endregion

        #region Attributes

        //TPS Setup
        private ITPSSetup m_tpsSetup;
        /// <summary>
        /// False after a setup is created, and true only after SetupCompleted. IsSetupCompleted
        /// reports it.
        /// </summary>
        private bool m_bSetupCompleted;

        // Survey project information 
        private ISpatialReference m_spatialRef;
        private IDatumTransformation m_datumTrf;

        // singleton instance
        private static SurveyEngineDisto m_SurveyEngine;

        //Disto Response Reader
        private DistoResponseReader m_udpReader;

        //Virtual port instance (UDPPort) to Disto measurement devices
        private IUdpIpPort m_udpPort;

        // Handle disto commands
        private DistoCommandSubscription m_distoSubscriptions;

        /// <summary>
        /// Set by StartSearch. Cleared by StopSearch, by a failed connect, or by the loop after the
        /// first round that found devices. The loop exits once it is false.
        /// </summary>
        private Boolean m_bDistoSearchRunning;

        //AutoResetEvent Synchronizes access to the thread results
        private System.Threading.AutoResetEvent m_stopSearchingThreadSyncEvent;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public SurveyEngineDisto()
        {
            // Starts signalled so the first StartSearch passes WaitOne. Each search loop sets it
            // again in its finally block, so a new search thread starts only after the previous
            // one has ended.
            m_stopSearchingThreadSyncEvent = new System.Threading.AutoResetEvent(true);

            m_udpReader = new DistoResponseReader(() =>
            {
                //Reading Data
                try
                {
                    // The line is read before the address check, so a dropped message is still
                    // consumed. The message is discarded whenever the port's IPAddress equals one
                    // of this host's addresses.
                    var message = m_udpPort.ReadLine();
                    //check own address
                    //workaround because receiving its own messages
                    foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                        if (ip.Equals(m_udpPort.IPAddress))
                            return null;

                    return message;
                }
                catch (Exception ex)
                {
                    // Read errors are logged and reported as no message, which keeps the reader
                    // running.
                    log.Error(ex.Message, ex);
                }
                return null;
            }, () =>
            {
                try
                {
                    // Reports no data while the port is null or closed, so the reader idles
                    // between searches. Errors count as no data.
                    return m_udpPort != null && m_udpPort.IsOpen && m_udpPort.BytesToRead > 0;
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message, ex);
                    return false;
                }
            });
            m_udpReader.Name = "Udp Reader";

            m_distoSubscriptions = new DistoCommandSubscription();
        }

        /// <summary>
        /// Lazily creates the shared instance. CreateSetupOnGPSPosition reads the spatial reference
        /// of the instance it is called on.
        /// </summary>
        public static SurveyEngineDisto GetInstance()
        {
            if (m_SurveyEngine == null)
                m_SurveyEngine = new SurveyEngineDisto();

            return m_SurveyEngine;
        }

        private void ConnectUdp()
        {

            IPAddress broadcastIp = null;

            // Stops at the first wlan interface with an IPv4 address. Only interfaces whose name
            // contains "wlan" are considered.
            for (int i = 0; i < NETWORKINTERFACE_LOADING_REPEATS && broadcastIp == null; i++)
            {

                //filter those network interfaces according to
                //http://developer.android.com/intl/zh-tw/reference/java/net/NetworkInterface.html#getNetworkInterfaces()
                Java.Util.IEnumeration en = Java.Net.NetworkInterface.NetworkInterfaces;
                while (en.HasMoreElements && broadcastIp == null)
                {

                    var ni = en.NextElement() as Java.Net.NetworkInterface;
                    Console.WriteLine("Interface: " + ni);

                    if (ni.Name.Contains("wlan"))
                    {
                        var ips = ni.InetAddresses;
                        while (ips.HasMoreElements)
                        {

                            // The cast yields null for IPv6 addresses, which are skipped.
                            var tmp = ips.NextElement() as Java.Net.Inet4Address;

                            if (tmp != null)
                            {
                                log.Debug("found ip4 address" + tmp);

                                var addr = tmp.GetAddress();
                                addr[3] = 255;
                                broadcastIp = new System.Net.IPAddress(addr);
                                break;
                            }
                        }
                    }
                }

                // Sleeps only when nothing was found, so a successful attempt returns immediately.
                if (broadcastIp == null)
                {
                    log.Debug("no network interface found waiting for:" + NETWORKINTERFACE_LOADING_TIMEOUT);
                    //Sitel usb driver takes some time to load. But if the network driver is loaded, then the driver for tcp/ip communication must have been loaded also
                    System.Threading.Thread.Sleep(NETWORKINTERFACE_LOADING_TIMEOUT);
                }
            }


            try
            {
                log.Debug("ip for broadcast will be" + broadcastIp);
                // Port 22222 is used both for the UDP broadcast and as the TCP port of each found
                // device.
                m_udpPort = new UdpIpPort(broadcastIp, 22222);
                m_udpPort.Open();

                m_udpReader.Start();
                m_udpReader.OnDataReceived += m_distoSubscriptions.CommandReaderDataReceived;
            }
            catch (Exception ex)
            {
                log.Debug("cannot connect udp: " + ex.Message, ex);
                // Releases whatever was opened before rethrowing, so the caller sees the failure
                // with no reader left running.
                DisconnectUdp();

                throw;
            }
        }

        private void DisconnectUdp()
        {
            // Tolerates a partial connect. Removing a handler that was never added has no effect,
            // and the port is closed only if it exists.
            if (m_udpReader != null)
            {
                m_udpReader.OnDataReceived -= m_distoSubscriptions.CommandReaderDataReceived;
                m_udpReader.Stop();
            }

            if (m_udpPort != null)
                m_udpPort.Close();
            m_udpPort = null;

            if (m_udpPort != null)
                m_udpPort.Close();
        }

        private void DeviceFound(DistoCommandEventArgs args, List<IDistoDevice> devices)
        {
            // Only Whoareyou replies are handled. Devices are deduplicated by serial number, so
            // repeated replies across rounds add nothing.
            var who = args as DistoWhoCommandEventArgs;
            if (who == null)
                return;


            //New found disto is stored in the vector
            foreach (var d in devices)
                if (d.SerialNumber == who.SerialNumber)
                    return;//Device already in the list

            // Each device gets a TCP port at the IP address taken from its reply.
            var device = new DistoDevice
            {
                SerialNumber = who.SerialNumber,
                FirmwareVersion = who.SoftwareVersion,
                Port = new TcpIpPort(who.IpAddress, 22222)
            };

            // The device is listed even when OnNewDeviceFound is not raised. The event fires only
            // while a search is running.
            devices.Add(device);

            //If new Disto was found & Disto is searched & Event handler exist then call event
            if (OnNewDeviceFound != null && m_bDistoSearchRunning)
                InvokeOnNewDeviceFound(device);
        }


        /// <summary>
        /// Successively broadcasting Search-byte command to network and checking of reply
        /// Loop stops when Stop Search is called.
        /// In this loop, none disto commands can be sent. (e.g SemdKeysToCn().  m_bSearchRunning is blocking other DISTO commands
        /// Search until stop search is called
        /// </summary>
        public void DistoSearchLoop()
        {
            // Runs on the thread created by StartSearch.
            try
            {
                try
                {
                    ConnectUdp();
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message, ex);
                    // Clearing the flag makes the while condition false before the now null
                    // m_udpPort is touched. The loop is therefore skipped, and the cleanup below
                    // still runs.
                    m_bDistoSearchRunning = false;

                    InvokeOnSearchCompleted(new List<IDistoDevice>());
                }

                //New found disto will be stored in the vector
                var devices = new List<IDistoDevice>(10);

                // temp subscription
                Action<DistoCommandEventArgs> subscription = args => DeviceFound(args, devices);

                // Registered only for this search and removed after the loop with the same
                // delegate instance.
                m_distoSubscriptions.AddSubscription(DistoCommands.Who, subscription);

                while (m_bDistoSearchRunning && m_udpPort.IsOpen)
                {
                    try
                    {
                        // One broadcast per round, then a 2000 ms wait while DeviceFound collects
                        // replies.
                        DistoDevice.Send(DistoCommands.Who, m_udpPort);

                        System.Threading.Thread.Sleep(DISTO_SEARCHING_TIMEOUT);

                        //Inform AutoWorkflow
                        if (m_bDistoSearchRunning && OnSearchCompleted != null)
                        {
                            // The search ends itself after the first round that found at least one
                            // device, but only if OnSearchCompleted has a subscriber. Without one
                            // it runs until StopSearch.
                            if (devices.Count > 0)
                            {
                                m_bDistoSearchRunning = false;
                                InvokeOnSearchCompleted(devices);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors in one round are logged, and the loop continues.
                        log.Error(e.Message, e);
                    }
                }
                m_distoSubscriptions.RemoveSubscription(DistoCommands.Who, subscription);
                DisconnectUdp();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                // Always signals, so the next StartSearch can proceed even after an exception.
                m_stopSearchingThreadSyncEvent.Set();
            }
        }

        /// <summary>
        /// Replaces the current setup and clears the completed flag. Only the Pole setup type gets
        /// setup offsets; for Tripod they stay zero. Exceptions are logged and swallowed.
        /// </summary>
        private void CreateSetupOnKnownPoint(IPoint KnownPoint, double dInstrumentHeight, double dAziOfZeno)
        {
            try
            {
                var dOffsetX = 0.0;
                var dOffsetY = 0.0;
                var dOffsetZ = 0.0;

                m_bSetupCompleted = false;

                m_tpsSetup = new TPSSetupClass();
                m_tpsSetup.Point = KnownPoint;
                m_tpsSetup.InstrumentHeight = dInstrumentHeight;

                if (SetupType == DistoSetupType.Pole)
                {
                    // Rotates the fixed offset by the azimuth in radians. At 0 the offset is
                    // (0.15, 0.05); at π/2 it is (0.05, -0.15).
                    dOffsetX = XOFFSET_DISTO_ON_POLE * Math.Cos(dAziOfZeno) + YOFFSET_DISTO_ON_POLE * Math.Sin(dAziOfZeno);
                    dOffsetY = -XOFFSET_DISTO_ON_POLE * Math.Sin(dAziOfZeno) + YOFFSET_DISTO_ON_POLE * Math.Cos(dAziOfZeno);

                    //Offset - means minus the offset
                    ((ITPSSetupOffsets)m_tpsSetup).SetOffsets(-dOffsetX, -dOffsetY, -dOffsetZ);
                }

            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void RegisterSurveyEvents(ISurveyDevice device)
        {
            var ievents = device as ISurveyDeviceEvents;
            if (ievents != null)
            {
                ievents.OnConnected += InvokeOnSurveyDeviceConnected;
                ievents.OnDisconnected += InvokeOnSurveyDeviceDisconnected;
            }

            var events = device as IDistoDeviceEvents;
            if (events != null)
            {
                events.OnPointMeasured += InvokeOnPointMeasured;
            }
        }

        private void UnRegisterSurveyEvents(ISurveyDevice device)
        {
            var ievents = device as ISurveyDeviceEvents;
            if (ievents != null)
            {
                ievents.OnConnected -= InvokeOnSurveyDeviceConnected;
                ievents.OnDisconnected -= InvokeOnSurveyDeviceDisconnected;
            }

            var events = device as IDistoDeviceEvents;
            if (events != null)
            {
                events.OnPointMeasured -= InvokeOnPointMeasured;
            }
        }

        #region ISurveyEngine2 Members

        /// <summary>
        /// Gets/Sets the active survey device.
        /// </summary>
        public ISurveyDevice Device
        {
            get
            {
                return DistoMeasurementEngine.Device;
            }
            set
            {
                // Reassigning the current device does nothing and raises no event.
                if (DistoMeasurementEngine.Device == value)
                    return;

                // Unregistering the old device before registering the new one keeps each device's
                // events attached at most once.
                if (DistoMeasurementEngine.Device != null)
                    UnRegisterSurveyEvents(DistoMeasurementEngine.Device);

                // A value that is not an IDistoDevice is stored as null, yet OnSurveyDeviceChanged
                // still receives the original value.
                DistoMeasurementEngine.Device = value as IDistoDevice;

                if (DistoMeasurementEngine.Device != null)
                    RegisterSurveyEvents(DistoMeasurementEngine.Device);

                //inform
                InvokeOnSurveyDeviceChanged(value);
            }
        }

        /// <summary>
        /// Startup the DISTO engine
        /// </summary>
        public void Startup()
        {
            DistoMeasurementEngine.Startup(IntPtr.Zero, 0);
        }

        /// <summary>
        /// Shutdown the DISTO engine
        /// </summary>
        public void Shutdown()
        {
            DistoMeasurementEngine.Shutdown();
        }

        /// <summary>
        /// Gets the currently active spatial reference.
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get
            {
                return m_spatialRef;
            }
            internal set
            {
                m_spatialRef = value;
            }
        }

        /// <summary>
        /// Gets the currently active datum transformation.
        /// </summary>
        /// <value>
        /// If not setup for datum transformation <c>null</c> is returned.
        /// </value>
        public IDatumTransformation DatumTransformation
        {
            get
            {
                return m_datumTrf;
            }
            internal set
            {
                m_datumTrf = value;
            }
        }

        #endregion


        #region ISurveyEngine Members
        /// <summary>
        /// Change the spatial reference system for projection.
        /// </summary>
        /// <param name="spatialRef">New spatial reference system. Could be <c>null</c>.</param>
        /// <param name="datumTrf">New datum transformation. Could be <c>null</c>.</param>
        public void ChangeSpatialReference(ISpatialReference spatialRef, IDatumTransformation datumTrf)
        {
            this.SpatialReference = spatialRef;
            this.DatumTransformation = datumTrf;
        }

        /// <summary>
        /// Gets/Sets the default locale used by the survey engine.
        /// </summary>
        public int LCID
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the statusbar control.
        /// </summary>
        /// <value>
        /// The interface to the statusbar control.
        /// </value>
        public ISurveyStatusbar Statusbar
        {
            get 
            {
                throw new NotSupportedException(); 
            }
        }

        /// <summary>
        /// Shows a dialog with informations about the survey engine 
        /// </summary>
        /// <param name="hwnd">Handle to parent window.</param>
        public void ShowAboutDialog(IntPtr hwnd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shows a dialog for survey engine preferences.
        /// </summary>
        /// <param name="hwnd">Handle to parent window.</param>
        public void ShowSettingsDialog(IntPtr hwnd)
        {
            DistoMeasurementEngine.ShowSettingsDialog(null);
        }

        #endregion

        #region ISurveyEngineDisto Members

        public ITPSSetup Setup
        {
            get
            {
                return m_tpsSetup;
            }
            set
            {
                m_tpsSetup = value;
            }
        }



        /// <summary>
        /// Gets/Sets the currently active instrument height
        /// </summary>
        public double InstrumentHeight
        {
            get
            {
                return DistoMeasurementEngine.Settings.General.InstrumentHeight;
            }
            set
            {
                DistoMeasurementEngine.Settings.General.InstrumentHeight = value;
            }
        }

        /// <summary>
        /// Gets the current setup type on how the DISTO is used
        /// </summary>
        public DistoSetupType SetupType
        {
            get
            {
                return DistoMeasurementEngine.Settings.General.SetupType;
            }
            set
            {
                DistoMeasurementEngine.Settings.General.SetupType = value;
            }
        }

        /// <summary>
        /// Gets the current setup configuration how the DISTO is mounted
        /// </summary>
        public DistoSetupConfig SetupConfiguration
        {
            get
            {
                return DistoMeasurementEngine.Settings.General.SetupConfiguration;
            }
            set
            {
                DistoMeasurementEngine.Settings.General.SetupConfiguration = value;
            }
        }

        /// <summary>
        /// Start the DISTO search (UDP)
        /// </summary>
        public void StartSearch()
        {
            if (m_bDistoSearchRunning == true)
                return;//already started

            // Blocks until the previous search thread has signalled the event, e.g. for up to one
            // 2000 ms round after StopSearch. WaitOne also resets the event until the new loop
            // ends.
            if (m_stopSearchingThreadSyncEvent.WaitOne())
            {
                m_bDistoSearchRunning = true;
                System.Threading.Thread thread = new System.Threading.Thread(DistoSearchLoop);
                thread.Start();
            }
        }

        /// <summary>
        /// Stop the searching.
        /// </summary>
        public void StopSearch()
        {
            // Only clears the flag. The loop notices after its current wait and then disconnects
            // UDP.
            m_bDistoSearchRunning = false;
        }

        /// <summary>
        /// Function is called from external after the setup is modified(saved)
        /// Informs a autoworkflow application, when the setup has completed
        /// </summary>
        public void SetupCompleted()
        {
            m_bSetupCompleted = true;
            InvokeOnSetupCompleted();
        }

        /// <summary>
        /// Function is called from external when the setup is created
        /// Using for informing a autoworkflow application, when an setup is created
        /// </summary>
        public void SetupCreate()
        {
            m_bSetupCompleted = false;
            InvokeOnCreatingNewSetup();
        }

        /// <summary>
        /// if setup is completed open slot is empty  
        /// used by the autoworkflow application
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsSetupCompleted()
        {
            return m_bSetupCompleted;
        }

        /// <summary>
        /// Setup on a known point with instrument height for GRN is altitude with azimuth of zero direction 
        /// </summary>
        public void CreateSetupOnKnownPoint(IPoint KnownPoint, double dAziOfZeno)
        {
            // Adds the fixed 0.018 to the configured height, so the default 1.2 becomes 1.218.
            CreateSetupOnKnownPoint(KnownPoint, InstrumentHeight + ZOFFSET_INSTRUMENT_HEIGHT, dAziOfZeno);
        }


        /// <summary>
        /// Setup on any gps point but gps already fixed 
        /// </summary>
        public void CreateSetupOnGPSPosition(IGNSSPosition ZenoPosition, double dAziOfZeno)
        {
            // Moves the antenna position by the offset of the setup type in metric coordinates,
            // then creates the setup there with height 0 because Z is corrected directly. An
            // exception before the setup call is logged and leaves the current setup unchanged.
            try
            {
                //Position update is done

                //Calculate Offset per setup
                double dOffsetX = 0.0;
                double dOffsetY = 0.0;
                double dOffsetZ = 0.0;


                IPoint ZenoPoint;
                ISpatialReference spatialRef;
                IDatumTransformation datumTrf;

                switch (SetupType)
                {
                    case DistoSetupType.Pole:
                        {
                            dOffsetZ = 0.0;
                            // At azimuth 0 this gives X 0.15 and Y 0.05. With the DISTO on the
                            // right side, X becomes -0.15.
                            dOffsetX = XOFFSET_ANTENNA_ON_POLE * Math.Cos(dAziOfZeno) + YOFFSET_ANTENNA_ON_POLE * Math.Sin(dAziOfZeno);
                            dOffsetY = -XOFFSET_ANTENNA_ON_POLE * Math.Sin(dAziOfZeno) + YOFFSET_ANTENNA_ON_POLE * Math.Cos(dAziOfZeno);

                            //Positive X-Direction is the left side where the Disto is located 
                            if (SetupConfiguration == DistoSetupConfig.DistoOnRightSide)
                                dOffsetX *= -1.0;//DISTO is on the right side  of pole, offsetX must be negative

                            break;
                        }
                    case DistoSetupType.Tripod:
                        {
                            dOffsetZ = ZOFFSET_ANTENNA_ON_TRIPOD;
                            // At azimuth 0 the offset is X 0.160686, Y 0.006690 and Z -0.12526, so
                            // subtracting it raises the point by 0.12526.
                            dOffsetX = XOFFSET_ANTENNA_ON_TRIPOD * Math.Cos(dAziOfZeno) + YOFFSET_ANTENNA_ON_TRIPOD * Math.Sin(dAziOfZeno);
                            dOffsetY = -XOFFSET_ANTENNA_ON_TRIPOD * Math.Sin(dAziOfZeno) + YOFFSET_ANTENNA_ON_TRIPOD * Math.Cos(dAziOfZeno);
                            break;
                        }

                    default:
                        // Any other setup type ends here, and the exception is caught below.
                        throw new NotSupportedException();
                }

                // project to current selected spatial reference
                ZenoPoint = ZenoPosition.ToPoint(null);

                // Read from this instance.
                spatialRef = this.SpatialReference;
                datumTrf = this.DatumTransformation;

                // project to geographic coordinate system
                if (trycast<IGeographicCoordinateSystem>.obj(spatialRef))
                {
                    // Metre offsets cannot be subtracted from degrees, so a UTM zone is built on
                    // WGS84 for this position and the datum transformation is dropped.
                    datumTrf = null;
                    // create on the fly a UTM zone
                    spatialRef = CoordUtil.GetProjectedCoordinateSystem(
                        CoordUtil.GetGeographicCoordinateSystemForWGS84(),
                        ZenoPosition.Longitude, ZenoPosition.Latitude);
                }
                ZenoPoint.Project(alrinorPointType.alrinorPointTypeGeographic, spatialRef, datumTrf, null);


                // Subtracted in the projected system, so the offsets are in metres.
                ZenoPoint.X -= dOffsetX;
                ZenoPoint.Y -= dOffsetY;
                ZenoPoint.Z -= dOffsetZ;

                // A reference comparison. It is true only when a temporary UTM zone was created
                // above, and the point is then projected back into the project reference.
                if (spatialRef != this.SpatialReference)
                {
                    // project back to survey project
                    ZenoPoint.Project(alrinorPointType.alrinorPointTypeGeographic,
                        this.SpatialReference, this.DatumTransformation, null);
                }

                // Call Setup on known point
                this.CreateSetupOnKnownPoint(ZenoPoint, 0.0, dAziOfZeno);

            }
            catch (System.Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region ISurveyEngineDistoUI Members

        /// <summary>
        /// Shows a dialog for choosing DISTO device from a list
        /// </summary>
        public void ActivateDevice(IntPtr hwnd)
        {
            DistoMeasurementEngine.ActivateDevice(hwnd);
        }

        /// <summary>
        /// Start setup wizard
        /// </summary>
        public void ShowSetupWizard(IntPtr hwnd)
        {
            DistoMeasurementEngine.ShowSetupWizard(hwnd);
        }

        /// <summary>
        /// Show information about instrument height on the Zeno w 
        /// </summary>
        public void ShowSetupInfoDialog(IntPtr hwnd)
        {
            DistoMeasurementEngine.ShowSetupInfoDialog(hwnd);
        }

        #endregion

        /// <summary>
        /// Sets the definitive coordinates for the measured horizontal distance
        /// </summary>
        public void SetSelectedPoint(double dX, double dY, double dZ)
        {
            throw new NotSupportedException();
        }

        #region events

        /// <summary>
        /// This event is fired when a survey device has been connected to the survey engine.
        /// </summary>
        public event SurveyEngineEvents.OnSurveyDeviceConnectedEventHandler OnSurveyDeviceConnected;

        /// <summary>
        /// This event is fired when a survey device has been disconnected from the survey engine.
        /// </summary>
        public event SurveyEngineEvents.OnSurveyDeviceDisconnectedEventHandler OnSurveyDeviceDisconnected;

        /// <summary>
        /// This event is fired when the survey device instance within the survey engine has changed.
        /// </summary>
        /// <param name="NewDevice">New device instance</param>
        public event SurveyEngineEvents.OnSurveyDeviceChangedEventHandler OnSurveyDeviceChanged;

        /// <summary>
        /// Each invoke helper logs a subscriber's exception instead of passing it on. A failing
        /// handler therefore cannot stop the search loop or the device that raised the event.
        /// </summary>
        private void InvokeOnSurveyDeviceConnected()
        {
            if (OnSurveyDeviceConnected != null)
            {
                try
                {
                    OnSurveyDeviceConnected();
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
        private void InvokeOnSurveyDeviceDisconnected()
        {
            if (OnSurveyDeviceDisconnected != null)
            {
                try
                {
                    OnSurveyDeviceDisconnected();
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
        private void InvokeOnSurveyDeviceChanged(ISurveyDevice NewDevice)
        {
            if (OnSurveyDeviceChanged != null)
            {
                try
                {
                    OnSurveyDeviceChanged(NewDevice);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }


        #region ISurveyEngineDistoEvents


        /// <summary>
        /// This event is fired when the search process has completed
        /// </summary>
        public event SurveyEngineDistoEvents.OnSearchCompletedEventHandler OnSearchCompleted;

        /// <summary>
        /// This event is fired when the search process found a new device
        /// </summary>
        public event SurveyEngineDistoEvents.OnNewDeviceFoundEventHandler OnNewDeviceFound;

        /// <summary>
        /// This event is fired when the setup process has completed
        /// </summary>
        public event SurveyEngineDistoEvents.OnSetupCompletedEventHandler OnSetupCompleted;

        /// <summary>
        /// This event is fired when the setup process has begins
        /// </summary>
        public event SurveyEngineDistoEvents.OnSetupCreateEventHandler OnCreatingNewSetup;

        /// <summary>
        /// This event is fired when a new point has been measured from DISTO
        /// </summary>
        public event SurveyEngineDistoEvents.OnPointMeasuredEventHandler OnPointMeasured;


        private void InvokeOnSearchCompleted(List<IDistoDevice> lstDevices)
        {
            if (OnSearchCompleted != null)
            {
                try
                {
                    OnSearchCompleted(lstDevices);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void InvokeOnNewDeviceFound(IDistoDevice device)
        {
            if (OnNewDeviceFound != null)
            {
                try
                {
                    OnNewDeviceFound(device);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void InvokeOnSetupCompleted()
        {
            if (OnSetupCompleted != null)
            {
                try
                {
                    OnSetupCompleted();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void InvokeOnCreatingNewSetup()
        {
            if (OnCreatingNewSetup != null)
            {
                try
                {
                    OnCreatingNewSetup();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void InvokeOnPointMeasured(double dHz, double dV, double dDist, byte[] bmpImage)
        {
            if (OnPointMeasured != null)
            {
                try
                {
                    // The measurement is built only when there is a subscriber, and it is marked
                    // as a measured point.
                    ITPSMeasurement tpsMeas = new TPSMeasurementClass();
                    tpsMeas.SetObservations(dHz, dV, dDist, alrinorTPSObservationUsageType.alrinorTPSObsTypeMeasuredPoint);

                    OnPointMeasured(tpsMeas, bmpImage);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        #endregion
        #endregion events
    }
}
