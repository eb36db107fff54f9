/*
 * Drives a distance-device session for a survey setup: the wireless hotspot, device search and
 * connection, and the handling of incoming TPS readings. HandleMeasurement uses the first accepted
 * reading to build the setup from the ReferenceStation and orient it, and computes target points
 * from later readings. IsReferenceStationOrientated is shared state, and setting it also tells
 * m_distoEngine to complete or restart its setup. Disable undoes the hotspot, connection and
 * search, and stops the hotspot only when m_wifiStartingState is ApStarted.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyComputations;
using log4net;

namespace ALRINOR.Zeno.SurveyEngines
{
    internal class ToggleDistoModeController
    {
        /// <summary>
        /// Results of HandleMeasurement, telling the caller which branch handled the reading.
        /// </summary>
        internal enum MeasurmentInfo
        {
            NoOrientationTarget,
            ReferenceStationNotPositionedCorrectly,
            AddedOrientation,
            AddedMeasurement,
            ErrorNoAnglesMeasured,
            Error,
            DuplicateMeasurment
        }

        /// <summary>
        /// How EnableWirelessConnection found or left the wireless link; only ApStarted makes
        /// Disable stop the hotspot.
        /// </summary>
        internal enum WifiMode
        {
            ApStarted,
            ApAlreadyStarted,
            ConnectedToNetwork,
        }

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Data for the instrument's standing point: orientation flag, image names, a known IPoint
        /// or a GNSS position with its azimuth, and m_isValid, which HandleMeasurement requires
        /// before orienting.
        /// </summary>
        internal class ReferenceStation
        {
            public bool m_bIsOrientated;
            public string m_strGreenRefereneStationImage;
            public string m_strRedGnssReferenceStationImage;
            public string m_strRedReferenceStationImage;
            public string m_strReferenceStationImage;
            public IPoint m_position;
            public IGNSSPosition m_gnssPosition;
            public bool m_isValid; // checks if ReferenceStation is positioned correctly
            public float m_gnssAzimuth;
        }

        private readonly HostedNetworkProviderBase m_hostedNetworkProvider;
        internal ISurveyEngineDisto m_distoEngine;
        internal ReferenceStation m_referenceStation;

        private bool m_isSearching;

        public ToggleDistoModeController(ISurveyEngineDisto distoEngine, ReferenceStation referenceStation)
        {
            m_hostedNetworkProvider = new HostedNetworkProvider();

            m_distoEngine = distoEngine;
            m_referenceStation = referenceStation;
        }

        /// <summary>
        /// Azimuth passed to CreateSetupOnKnownPoint when the reference station has no GNSS
        /// position.
        /// </summary>
        public float LastAzimuth { get; set; }

        public string HostedNetworkSSID
        {
            get { return this.m_hostedNetworkProvider.HostedNetworkSSID; }
            set { this.m_hostedNetworkProvider.HostedNetworkSSID = value; }
        }

        /// <summary>
        /// Every set, even to the current value, calls into m_distoEngine: true marks the setup
        /// completed and false starts a new one.
        /// </summary>
        public bool IsReferenceStationOrientated
        {
            get
            {
                return this.m_referenceStation.m_bIsOrientated;
            }

            set
            {
                this.m_referenceStation.m_bIsOrientated = value;

                // in viewmodel we can call this method
                if (value)
                {
                    m_distoEngine.SetupCompleted();
                }
                else // to restart the whole setup we have to call this method!
                {
                    m_distoEngine.SetupCreate();
                }
            }
        }

        /// <summary>
        /// Holds ApStarted, the enum's first member, until EnableWirelessConnection assigns it, so
        /// a Disable call before that stops the hotspot.
        /// </summary>
        private WifiMode m_wifiStartingState;

        /// <summary>
        /// Previous included reading, used by HandleMeasurement to drop an exact repeat.
        /// </summary>
        public ITPSMeasurement LastTPSMeasurement { get; set; }

        public IPoint LastTargetMeasurement { get; set; }

        public IPoint SelectedOrientationPoint { get; set; }

        /// <summary>
        /// These events forward add and remove to the hosted network provider, so handlers are
        /// stored there rather than on this controller.
        /// </summary>
        public event HostedNetworkEvents.EventHandler OnClientConnected
        {
            add { m_hostedNetworkProvider.OnClientConnected += value; }
            remove { m_hostedNetworkProvider.OnClientConnected -= value; }
        }

        public event HostedNetworkEvents.EventHandler OnClientDisconnected
        {
            add { m_hostedNetworkProvider.OnClientDisconnected += value; }
            remove { m_hostedNetworkProvider.OnClientDisconnected -= value; }
        }

        public event HostedNetworkEvents.EventHandler OnConnectionError
        {
            add { m_hostedNetworkProvider.OnConnectionError += value; }
            remove { m_hostedNetworkProvider.OnConnectionError -= value; }
        }

        public event HostedNetworkEvents.EventHandler OnConnectionStarted
        {
            add { m_hostedNetworkProvider.OnConnectionStarted += value; }
            remove { m_hostedNetworkProvider.OnConnectionStarted -= value; }
        }

        public event HostedNetworkEvents.EventHandler OnConnectionStopped
        {
            add { m_hostedNetworkProvider.OnConnectionStopped += value; }
            remove { m_hostedNetworkProvider.OnConnectionStopped -= value; }
        }

        public event SurveyEngineDistoEvents.OnSearchCompletedEventHandler OnSearchCompleted;

        /// <summary>
        /// Tears down in order: the hotspot, only if this controller started it; then the device
        /// disconnect; then the search unsubscription and stop. It also resets m_isSearching so
        /// SearchForDisto can start again.
        /// </summary>
        public void Disable()
        {
            if (m_wifiStartingState == WifiMode.ApStarted) // only in case the app switched it on!
            {
                log.Debug("OnDisconnected: switiching off hotspot");
                m_hostedNetworkProvider.Stop();

            }

            var surveyEngineDisto = m_distoEngine as ISurveyEngine;
            if (surveyEngineDisto != null)
            {
                if (surveyEngineDisto.Device != null)
                {
                    log.Debug("disconnecting device");
                    surveyEngineDisto.Device.Disconnect();
                }
            }

            // Unsubscribing mirrors SearchForDisto, so the result of a pending search no longer
            // reaches SearchComplete.
            var surveyEngine = m_distoEngine as ISurveyEngineDistoEvents;
            if (surveyEngine != null)
            {
                surveyEngine.OnSearchCompleted -= SearchComplete;
                m_distoEngine.StopSearch();
            }

            m_isSearching = false;

            if (m_distoEngine != null)
            {
                m_distoEngine.StopSearch();
            }
        }

        public string GetCurrentNetwork()
        {
            return m_hostedNetworkProvider.GetCurrentNetwork();
        }

        /// <summary>
        /// Rejects readings with a NaN angle or distance, then branches on orientation state.
        /// Unoriented: it needs SelectedOrientationPoint and a valid station, builds the setup from
        /// GNSS or the known point, and adds the reading as orientation. Oriented: it drops an
        /// exact repeat of the last reading, otherwise it computes a target point with prism height
        /// 0. Any uncaught exception is logged and returns Error.
        /// </summary>
        public MeasurmentInfo HandleMeasurement(ITPSMeasurement tpsMeas, byte[] bytes)
        {
            log.Debug(string.Format("onpointmeasured: hz:{0} v:{1} dist:{2}", tpsMeas.Hz, tpsMeas.V, tpsMeas.Distance));

            try
            {
                // Checking all three values here also keeps NaN out of the duplicate comparison
                // below, where NaN would never compare equal.
                if (double.IsNaN(tpsMeas.Hz) || double.IsNaN(tpsMeas.V) || double.IsNaN(tpsMeas.Distance))
                {
                    log.Debug(string.Format("cannot create an orientation or measurment without angles HZ:{0} V:{1} Ditance:{2}", tpsMeas.Hz, tpsMeas.V, tpsMeas.Distance));
                    return MeasurmentInfo.ErrorNoAnglesMeasured;
                }

                if (IsReferenceStationOrientated == false)
                {
                    // added as orientation 
                    if (SelectedOrientationPoint == null)
                    {
                        return MeasurmentInfo.NoOrientationTarget;
                    }

                    if (m_referenceStation.m_isValid == false)
                    {
                        // RS is NOT positioned correctly
                        return MeasurmentInfo.ReferenceStationNotPositionedCorrectly;
                    }

                    try
                    {
                        // FIRST create the reference station (it is stable)
                        log.Debug("setting up position");
                        // A GNSS position takes precedence and is used with m_gnssAzimuth; the
                        // known point is used with LastAzimuth only when no GNSS position is set.
                        if (m_referenceStation.m_gnssPosition != null)
                        {
                            log.Debug("based on gps");
                            m_distoEngine.CreateSetupOnGPSPosition(m_referenceStation.m_gnssPosition, m_referenceStation.m_gnssAzimuth);
                        }
                        else
                        {
                            log.Debug("based on known point");
                            m_distoEngine.CreateSetupOnKnownPoint(m_referenceStation.m_position, LastAzimuth);
                        }
                    }
                    catch (Exception err)
                    {
                        log.Error("error while orientating" + err.Message, err);
                        return MeasurmentInfo.Error;
                    }

                    try
                    {
                        // A projected coordinate system on the station position marks the
                        // orientation point as a control point; a missing or different reference
                        // makes it a construction point.
                        if (m_referenceStation.m_position.SpatialReference != null && m_referenceStation.m_position.SpatialReference.TryCast<IProjectedCoordinateSystem>())
                        {
                            SelectedOrientationPoint.Type = alrinorPointType.alrinorPointTypeControl;
                        }
                        else
                        {
                            SelectedOrientationPoint.Type = alrinorPointType.alrinorPointTypeConstruction;
                        }


                        tpsMeas.Target.Point = SelectedOrientationPoint;

                        // The reading is added below only when the setup's measurement list is
                        // empty; otherwise nothing is added, the flag is left as is, and
                        // AddedOrientation is still returned.
                        tpsMeas.Usage = alrinorTPSObservationUsageType.alrinorTPSObservationUsageTypeOrientation;

                        // now add orientation
                        if (m_distoEngine.Setup.Measurements.NumMeasurements <= 0) // check if first (straight after setup we have none!) ?
                        {
                            log.Debug("adding orientation point");
                            m_distoEngine.Setup.Measurements.Add(tpsMeas);
                            m_distoEngine.Setup.ComputeOrientation();
                            // Setting the flag calls SetupCompleted, so the next reading takes the
                            // measurement branch.
                            IsReferenceStationOrientated = true;
                        }
                    }
                    catch (Exception err)
                    {
                        log.Debug("exception occured while computeorientation" + err.Message, err);
                        return MeasurmentInfo.Error;
                    }

                    return MeasurmentInfo.AddedOrientation;
                }
                else
                {
                    if (LastTPSMeasurement != null)
                    {
                        // Uses exact equality on all three values; for example, a reading of Hz
                        // 1.2, V 1.5, distance 10.0 right after an identical one returns
                        // DuplicateMeasurment without replacing LastTPSMeasurement.
                        if (LastTPSMeasurement.Distance == tpsMeas.Distance &&
                            LastTPSMeasurement.Hz == tpsMeas.Hz &&
                            LastTPSMeasurement.V == tpsMeas.V)
                        {
                            return MeasurmentInfo.DuplicateMeasurment;
                        }
                    }

                    LastTPSMeasurement = tpsMeas;

                    log.Debug("adding a new measurment");
                    // this is some distance measurement - we do NOT need to save it, shold we? - this is just to show a location at least.
                    tpsMeas.Usage = alrinorTPSObservationUsageType.alrinorTPSObservationUsageTypeInclude;
                    ((ITPSTarget)tpsMeas.Target).PrismHeight = 0;

                    // Runs on the oriented setup before LastTargetMeasurement is read from
                    // tpsMeas.Target, so that value reflects this computation.
                    m_distoEngine.Setup.ComputeTargetPoint(tpsMeas);

                    log.Debug(string.Format("debug measurment: hz:{0} v:{1} dist:{2}", tpsMeas.Hz, tpsMeas.V, tpsMeas.Distance));
                    try
                    {
                        LastTargetMeasurement = tpsMeas.Target.Point;
                    }
                    catch (Exception err)
                    {
                        log.Error("cannot draw feature, ONLY FOR DEBUG " + err.Message, err);
                    }

                    return MeasurmentInfo.AddedMeasurement;
                }
            }
            catch (Exception err)
            {
                log.Debug(err.Message, err);
            }

            return MeasurmentInfo.Error;
        }

        /// <summary>
        /// The flag is set before the engine cast, and only SearchComplete or Disable clear it, so
        /// repeat calls during a search are logged and ignored.
        /// </summary>
        public void SearchForDisto()
        {
            if (!m_isSearching)
            {
                m_isSearching = true;
                log.Debug("start searching for distos");

                var surveyEngine = this.m_distoEngine as ISurveyEngineDistoEvents;
                if (surveyEngine != null)
                {
                    // SearchComplete removes this subscription itself, so each search subscribes
                    // once.
                    surveyEngine.OnSearchCompleted += SearchComplete;
                    m_distoEngine.StartSearch();
                }
            }
            else
            {
                log.Debug("already searching for distos");
            }
        }

        /// <summary>
        /// Assigns the device to the engine before connecting; if the cast, the assignment or
        /// Connect throws, the device is disconnected and that error is not rethrown.
        /// </summary>
        public void ConnectDevice(IDistoDevice device)
        {
            try
            {
                ((ISurveyEngine)m_distoEngine).Device = (ISurveyDevice)device;
                ((ISurveyDevice)device).Connect();
            }
            catch (Exception)
            {
                log.Debug("was not able to connect");
                ((ISurveyDevice)device).Disconnect();
            }
        }

        /// <summary>
        /// connected means wifi hotspot is on
        /// </summary>
        /// <returns></returns>
        internal WifiMode EnableWirelessConnection()
        {
            var providerEnabled = m_hostedNetworkProvider.IsProviderEnabled();
            var isWifiConnected = m_hostedNetworkProvider.IsWifiConnected();

            // An enabled provider takes precedence over an existing Wi-Fi connection, so when both
            // are true the result is ApAlreadyStarted. Each branch records the mode for Disable in
            // the same expression that returns it.
            if (providerEnabled)
            {
                return m_wifiStartingState = WifiMode.ApAlreadyStarted;
            }
            else if (isWifiConnected)
            {
                return m_wifiStartingState = WifiMode.ConnectedToNetwork;
            }
            else
            {
                // now activate it
                log.Debug("wifi usecase 1/2 - new network/ap required");
                // Stops any previous network before configuring an open network with no key and
                // starting it.
                m_hostedNetworkProvider.Stop();
                m_hostedNetworkProvider.SetEncryption(EncryptionAlgorithm.Open, null);
                m_hostedNetworkProvider.Start();

                return m_wifiStartingState = WifiMode.ApStarted;
            }
        }

        /// <summary>
        /// Clears the search flag first. The empty-result notification and the forwarding happen
        /// only when OnSearchCompleted has a subscriber, and the engine subscription is removed
        /// either way.
        /// </summary>
        private void SearchComplete(List<IDistoDevice> devices)
        {
            log.Debug("search complete");
            m_isSearching = false;

            if (OnSearchCompleted != null)
            {
                if (devices.Count == 0)
                {
                    NotificationManager.GetInstance().Add(new Notification(Strings.DistoSearchCompleteNoDevicefound, ""));
                }

                OnSearchCompleted(devices);
            }

            var surveyEngine = this.m_distoEngine as ISurveyEngineDistoEvents;
            if (surveyEngine != null)
            {
                surveyEngine.OnSearchCompleted -= SearchComplete;
            }
        }

        public bool UseExistingSetup()
        {
            // True only when a setup exists, the engine reports it completed and the station is
            // oriented; a null setup short-circuits before the other calls.
            return m_distoEngine.Setup != null && m_distoEngine.IsSetupCompleted() && IsReferenceStationOrientated;
        }
    }
}
