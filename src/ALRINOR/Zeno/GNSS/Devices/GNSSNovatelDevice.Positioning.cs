/*
 * Implements the positioning, raw-data logging, satellite-count and authorization-code parts of a
 * receiver driver that sends text commands through SendCommand and reacts to decoded binary
 * messages. Incoming messages reach the *_OnBinaryMessage handlers. There, BestPosition messages
 * become a GNSSPosition with scaled standard deviations and a solution type, and PseudoRangeDOP
 * messages update its DOP values; a system timer drops the position after two seconds without a
 * position message. Point occupation runs as StartPointOccupation, then fixes collected per
 * message, then StopPointOccupation, which averages them into a position and an observation. The
 * *_Reset, *_OnConnect and *_OnDisconnect methods clear shared state such as m_CurrentPosition,
 * the occupation list and the tracked-satellite counts, and raise the matching events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.ComponentModel;
using ALRINOR.SystemUtilities;
using log4net;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal partial class GNSSNovatelDevice :
        ISurveyDevice2, 
        IGNSSDevice2,
        IGNSSDataLoggingSystem,
        IGNSSPositioningSystem,
        IGNSSSatelliteInfoSystem,
        INovatelLicense,
        NMEA.INMEAMessagingSystem,
        IPrecisePointPositioning,
        IInspectQualityGates
    {
        #region IAlrinorLicense
        /// <summary>
        /// Sends the code as an AUTH ADD command and reconnects to the receiver. It then reads the
        /// version again to see whether the model was accepted. It returns normally only when the
        /// reply contains c_strOkTag and the new model string does not mention an invalid authcode;
        /// every other outcome throws. Progress goes to progressToken, or to a fresh
        /// ProgressCancellationToken when none is given.
        /// </summary>
        public void AddAuthCode(string authCode, IProgressTransaction progressToken)
        {
            // Codes already on the receiver are captured first, so the fallback below can find the
            // code that matches the model in use before the change.
            var oldAuthKeys = GetAllAuthCodes();
            // The serial data-received handler is detached while commands are exchanged, and the
            // finally block reattaches it only if it was attached on entry.
            bool restoreEventListenerOnexit = m_evhSerialDataReceived != null;

            if (restoreEventListenerOnexit)
            {
                DetachDataReceivedEvents();
            }

            progressToken = progressToken ?? new ProgressCancellationToken();
            progressToken.Report(0);
            // Starts a background task that reports 0 to 99 every 200 ms, about 20 seconds in
            // total, and then -1. It is not awaited, so it only keeps the progress indicator
            // moving during the long waits below; the fallback path starts it again.
            var fnQuickProgress = new System.Action(() =>
            {
                var progressReport = Task.Run(() =>
                {
                    for (int n = 0; n < 100; ++n)
                    {
                        progressToken.Report(n);
                        Task.Delay(200).Wait();
                    }
                    progressToken.Report(-1);
                });
            });
            fnQuickProgress();

            if (!IsConnected())
            {
                throw new NovatelDeviceException(NovatelDeviceException.Commands.AddAuthCode, string.Empty, string.Empty);
            }

            try
            {
                
                // Stopping the antenna logs beforehand is best effort: a failure is only logged,
                // and the code is still sent.
                ResetAntennaLogs();
            }
            catch(Exception e)
            {
                log.Debug("error unlogging antenna " + e.Message);
            }

            string strRetMsg = "";
            progressToken.Description =  Strings.AddAuthCodeProgressSettingKey;
            try
            {
                string CmdText = "AUTH ADD " + authCode;

                // The model reported before the change is the reference for the fallback when the
                // new code turns out invalid.
                var initialModel = GetVersion();
                // send command
                strRetMsg = SendCommand(CmdText, COMMAND_RESPONSE_TIMEOUT);
                // An empty or null reply, for example when nothing arrives within
                // COMMAND_RESPONSE_TIMEOUT, is treated as a failed command.
                if (string.IsNullOrEmpty(strRetMsg))
                {
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.AddAuthCode, CmdText, strRetMsg);
                }

                // check if answer is <OK
                if (strRetMsg.IndexOf(c_strOkTag, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // Disconnect, a 10 s pause, Connect and another 10 s pause come before the
                    // version is queried again. A failure while reconnecting is logged and
                    // rethrown.
                    try
                    {
                        progressToken.Description = Strings.AddAuthCodeProgressLoadConfig;
                        Disconnect();
                        Thread.Sleep(10000);
                        Connect();
                        Thread.Sleep(10000);
                    }
                    catch (Exception exforbd)
                    {
                        log.Debug("error while reconnect to receiver " + exforbd.Message);
                        throw;
                    }

                    log.Debug("reconnected sending online");
                    log.Debug(" is connected:" + (IsConnected() && IsPortOpen()).ToString());

                    log.Debug("checking new version");
                    progressToken.Description = Strings.AddAuthCodeProgressValidateCode;
                    var versionmessage = GetVersion();
                    
                    if (versionmessage == null)
                    {
                        throw new Exception("no response");
                    }
                    // A rejected code is detected by the text "Invalid authcode" appearing in the
                    // model string reported after the reconnect.
                    if (versionmessage.strModel.IndexOf("Invalid authcode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        log.Debug("new model contains invalid authcode fallback to last model:");
                        log.Debug(initialModel.strModel);

                        progressToken.Description = Strings.AddAuthCodeProgressLoadingFallback;
                        fnQuickProgress();
                        //try to find right upgrade key and aply first
                        var newModels = GetAllAuthCodes();


                        // Picks the first previous code whose text contains the initial model
                        // name. If the receiver still holds that code, the model is just selected
                        // again; otherwise the code is re-added with a new AUTH ADD.
                        String sameModelAuthKey = oldAuthKeys.FirstOrDefault(item => item.IndexOf(initialModel.strModel, StringComparison.CurrentCultureIgnoreCase) >= 0);
                        if (newModels.Contains(sameModelAuthKey))
                        {
                            //call set model
                            SetAntennaModel(initialModel.strModel);
                        }
                        else
                        {
                            CmdText = "AUTH ADD " + sameModelAuthKey;
                            // send command
                            strRetMsg = SendCommand(CmdText, COMMAND_RESPONSE_TIMEOUT);
                            log.Debug(strRetMsg);
                        }

                        // Reconnects so the restored state is loaded, then reports the rejection
                        // to the caller as NovatelDeviceInvalidAuthKeyException.
                        Disconnect();
                        Thread.Sleep(10000);
                        Connect();
                        throw new NovatelDeviceInvalidAuthKeyException();
                    }
                }
                else    // check if answer is <ERROR
                {
                    // Any reply without c_strOkTag, whether an invalid-field error or anything
                    // else, ends in NovatelDeviceException carrying the command and the reply
                    // text.
                    if (strRetMsg.IndexOf("<ERROR:Invalid", StringComparison.CurrentCultureIgnoreCase) >= 0 || strRetMsg.IndexOf("<ERROR:Message missing field", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        throw new NovatelDeviceException(NovatelDeviceException.Commands.AddAuthCode, CmdText, strRetMsg);
                    }
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.AddAuthCode, CmdText, strRetMsg);
                }
            }
            catch(Exception e)
            {
                // Every failure inside the try is logged with its exception and rethrown
                // unchanged.
                log.Debug(e.Message, e);
                throw;
            }
            finally
            {
                if(restoreEventListenerOnexit)
                {
                    AttachDataReceivedEvents();
                }
            }
            // Reached only on success, so 100 is reported after the listener is back in place.
            progressToken.Report(100);
        }
        #endregion

        #region IGNSSDataLoggingSystem

        /// <summary>
        /// Raised for every binary message passed to GNSSDataLoggingSystem_OnBinaryMessage, whether
        /// or not logging is active.
        /// </summary>
        public event GNSSDataLoggingSystemEvents.OnNewBinaryMessageEventHandler OnNewBinaryMessage;

        /// <summary>
        /// Observation interval put into the rangeb ontime command by StartLogging. A change takes
        /// effect at the next StartLogging, for example through GNSSDataLoggingSystem_Reset.
        /// </summary>
        double IGNSSDataLoggingSystem.LoggingRate
        {
            get
            {
                return m_dObsLoggingRate;
            }
            set
            {
                m_dObsLoggingRate = value;
            }
        }

        public GNSSMessageFormat[] SupportedMessageFormats
        {
            get { return s_SupportedMessageFormats; }
        }

        public GNSSMessageFormat CurrentMessageFormat
        {
            get { return GNSSMessageFormat.Novatel; }
            // Only the Novatel format is accepted; any other value throws ArgumentException and
            // nothing changes.
            set { if (value != GNSSMessageFormat.Novatel) throw new ArgumentException(); }
        }
        bool IGNSSDataLoggingSystem.IsLogging()
        {
            return m_bIsLogging;
        }
        /// <summary>
        /// Calling this while already logging does nothing. Glonass almanac and ephemeris are
        /// requested only when SupportedSatelliteSystems includes Glonass. Each ephemeris or
        /// almanac log is requested once for the current data and onchanged for later updates.
        /// </summary>
        void IGNSSDataLoggingSystem.StartLogging()
        {
            if (((IGNSSDataLoggingSystem)this).IsLogging())
            {
                return;
            }
            if (!IsConnected())
            {
                throw new Exception("Antenna not connected");
            }

            if ((SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
            {
                SendCommand("log gloalmanacb once", 25);
                SendCommand("log gloalmanacb onchanged", 25);
                SendCommand("log gloephemerisb once", 25);
                SendCommand("log gloephemerisb onchanged", 25);

            }
            SendCommand("log ionutcb once", 25);
            SendCommand("log ionutcb onchanged", 25);
            SendCommand("log gpsephemb once", 25);
            SendCommand("log gpsephemb onchanged", 25);


            if (m_RoverAntenna.Code == GNSSAntennaCode.AX1201)
            {
                try
                {
                    Convert.ToDouble(FirmwareVersion);
                }
                catch(Exception e)
                {
                    log.Error(e);
                }
            }
            // The rate is formatted with the invariant culture, so the command always uses a
            // decimal point. For example, 0.5 gives "log rangeb ontime 0.5" even under a locale
            // with comma decimals.
            SendCommand("log rangeb ontime " + m_dObsLoggingRate.ToString(CultureInfo.InvariantCulture), 25);
            SendCommand("saveconfig");
            // m_bIsLogging becomes true only after all commands were sent; if a SendCommand
            // throws, the flag stays false.
            m_bIsLogging = true;
        }
        /// <summary>
        /// Unlogs the same groups. The Glonass logs are removed only when the antenna configuration
        /// is GPSAndGlonass.
        /// </summary>
        void IGNSSDataLoggingSystem.StopLogging()
        {
            if (!((IGNSSDataLoggingSystem)this).IsLogging())
            {
                return;
            }
            SendCommand("unlog ionutcb", 25);
            SendCommand("unlog gpsephemb", 25);
            if (m_eGSPEAntennaConfiguration == AlrinorAntennaConfigType.GPSAndGlonass)
            {
                SendCommand("unlog gloalmanacb", 25);
                SendCommand("unlog gloephemerisb", 25);
            }
            SendCommand("unlog rangeb", 25);
            SendCommand("saveconfig");
            m_bIsLogging = false;
        }
        /// <summary>
        /// Restarts logging so the receiver gets the log commands again with the current rate.
        /// Errors are swallowed, so a reset never throws.
        /// </summary>
        private void GNSSDataLoggingSystem_Reset()
        {
            try
            {
                if (((IGNSSDataLoggingSystem)this).IsLogging())
                {
                    ((IGNSSDataLoggingSystem)this).StopLogging();
                    ((IGNSSDataLoggingSystem)this).StartLogging();
                }
            }
            catch { }
        }
        private void GNSSDataLoggingSystem_OnConnect()
        {
        }
        private void GNSSDataLoggingSystem_OnDisconnect()
        {
        }
        /// <summary>
        /// Forwards the message to subscribers; an exception from a handler is logged and not
        /// passed back to the message pipeline.
        /// </summary>
        private void GNSSDataLoggingSystem_OnBinaryMessage(NovatelMessage Msg)
        {
            try
            {
                if (OnNewBinaryMessage != null)
                {
                    OnNewBinaryMessage(Msg);
                }
            }
            catch(Exception e)
            {
                log.Error(e);
            }
        }
        #endregion

        #region IGNSSPositioningSystem

        public event GNSSPositioningSystemEvents.OnNewPositionEventHandler OnNewPosition;
        public event GNSSPositioningSystemEvents.OnPositionLostEventHandler OnPositionLost;
        public event GNSSPositioningSystemEvents.OnDOPValuesChangedEventHandler OnDOPValuesChanged;
        public event GNSSPositioningSystemEvents.OnPositionTypeChangedEventHandler OnPositionTypeChanged;
        public event GNSSPositioningSystemEvents.OnAntennaHeightChangedEventHandler OnAntennaHeightChanged;
        public event GNSSPositioningSystemEvents.OnPositionAccuracyChangedEventHandler OnPositionAccuracyChanged;

        public double StdDevHeight 
        { 
            get
            {
                return m_dStdDevHeight; 
            }
            set
            {
                m_dStdDevHeight = value;
            }
        }
        /// <summary>
        /// The setter always reports accuracy to the NMEA side first: while logging it passes
        /// m_dEstimatedPositionAccuracy with 0 height, otherwise the new value with the current
        /// height deviation. The stored value and the event change only when the value moves
        /// between NaN and a number, or by more than 0.005. Example: stored 0.012 and new 0.015
        /// differ by 0.003, so no event fires and 0.012 stays stored. NaN to NaN gives no event
        /// because the difference is NaN.
        /// </summary>
        public double StdDevPosition
        {
            get
            {
                return m_dStdDevPosition;
            }
            set
            {
                double dStdDevPosition = value;

                // don't bother updating accuracy requirements if a correction source is present
                if (((IGNSSDataLoggingSystem)this).IsLogging()) // message logging is on as indicator for active correction source
                {
                    this.NMEAMessagingSystem_OnPositionAccuracyChanged(m_dEstimatedPositionAccuracy, 0.0);
                }
                else
                {
                    this.NMEAMessagingSystem_OnPositionAccuracyChanged(dStdDevPosition, m_dStdDevHeight);
                }

                if((double.IsNaN(dStdDevPosition) && !double.IsNaN(m_dStdDevPosition)) || 
                   (!double.IsNaN(dStdDevPosition) && double.IsNaN(m_dStdDevPosition)) ||
                   (Math.Abs(m_dStdDevPosition - dStdDevPosition) > 0.005))    // filter redundant events
                {
                    m_dStdDevPosition = dStdDevPosition;
                    if (OnPositionAccuracyChanged != null)
                    {
                        OnPositionAccuracyChanged(dStdDevPosition);
                    }
                }
            }
        }
       /// <summary>
       /// Last valid fix, or null when none is available. Later BestPosition messages update the
       /// same object in place.
       /// </summary>
       public IGNSSPosition Position
        {
            get
            {
                return m_CurrentPosition;
            }
        }
        public GNSSSolutionType PositionType
        {
            get
            {
                return m_ePositionType;
            }
            set
            {
                GNSSSolutionType newType = value;
                // OnPositionTypeChanged fires only when the type actually differs, so repeated
                // messages of one type stay silent.
                if (newType != m_ePositionType)
                {
                    m_ePositionType = newType;
                    if (OnPositionTypeChanged != null)
                    {
                        OnPositionTypeChanged(m_ePositionType);
                    }
                }
            }
        }
        public double AntennaHeight
        {
            get
            {
                return m_dAntennaHeight;
            }
            // The event fires on every assignment, even with an unchanged value. The height is
            // subtracted from the height of each later BestPosition fix.
            set
            {
                m_dAntennaHeight = value;
                if (OnAntennaHeightChanged != null)
                {
                    OnAntennaHeightChanged(m_dAntennaHeight);
                }
            }
        }

        /// <summary>
        /// Clears earlier samples and lets ManageStaticIntervalTime take the next matching message
        /// time as the start time. From then on, BestPosition fixes are collected into
        /// m_lstCoordinates.
        /// </summary>
        public void StartPointOccupation()
        {
            m_bSetStartTime = true;
            m_lstCoordinates.Clear();
            m_bStartOccupyPoint = true;
        }

        /// <summary>
        /// Drops the collected samples without producing a result; start and end times are left as
        /// they are.
        /// </summary>
        public void AbortPointOccupation()
        {
            m_lstCoordinates.Clear();
            m_bStartOccupyPoint = false;
        }

        /// <summary>
        /// Returns null for both outputs when no occupation is running or no fix was collected.
        /// Otherwise latitude, longitude, height and their standard deviations are plain arithmetic
        /// means of the samples, with coordinates in radians as the BestPosition handler stored
        /// them. The time is the last message time, and the static duration runs from m_StartTime
        /// to m_EndTime.
        /// </summary>
        public void StopPointOccupation(out IGNSSPosition Pos, out IGNSSObservation Obs)
        {
            Pos = null;
            Obs = null;
            if (!m_bStartOccupyPoint)
            {
                return;
            }

            int nNumCoords = m_lstCoordinates.Count;
            if (nNumCoords == 0)
            {
                return; // no valid position available
            }

            GEOCOORD stCoordSum = new GEOCOORD();
            foreach (var stCoord in m_lstCoordinates)
            {
                stCoordSum.dLatitude += stCoord.dLatitude;
                stCoordSum.dLongitude += stCoord.dLongitude;
                stCoordSum.dHeight += stCoord.dHeight;
                stCoordSum.dStdDevLatitude += stCoord.dStdDevLatitude;
                stCoordSum.dStdDevLongitude += stCoord.dStdDevLongitude;
                stCoordSum.dStdDevHeight += stCoord.dStdDevHeight;
            }
            DateTime dtEndTime, dtStartTime;
            GNSSTime.Convert(m_EndTime.unGPSweek, m_EndTime.ulGPSMilliSeconds, out dtEndTime);
            GNSSTime.Convert(m_StartTime.unGPSweek, m_StartTime.ulGPSMilliSeconds, out dtStartTime);

            Pos = new GNSSPosition();
            Pos.Time = dtEndTime;
            Pos.Type = PositionType;
            Pos.Latitude = stCoordSum.dLatitude / nNumCoords;
            Pos.Longitude = stCoordSum.dLongitude / nNumCoords;
            Pos.Height = stCoordSum.dHeight / nNumCoords;
            IGNSSPositionQuality q = Pos as IGNSSPositionQuality;
            q.StdDevLatitude = stCoordSum.dStdDevLatitude / nNumCoords;
            q.StdDevLongitude = stCoordSum.dStdDevLongitude / nNumCoords;
            q.StdDevHeight = stCoordSum.dStdDevHeight / nNumCoords;
            Obs = new GNSSObservation();
            Obs.Solution = PositionType;
            Obs.AntennaHeight = AntennaHeight;
            Obs.Antenna = RoverAntenna;
            Obs.ObsStartTime = dtStartTime;
            Obs.ObsTimeStatic = m_StartTime.TimeSpan(m_EndTime);
            int nNumGPSTrackedSats = QueryNumTrackedSatellites(GNSSSystem.GPS);
            int nNumGLONASSTrackedSats = QueryNumTrackedSatellites(GNSSSystem.Glonass);
            int nTotNumUsedSats = nNumGPSTrackedSats + nNumGLONASSTrackedSats;
            // Packs the counts into bytes: the total in the top byte, GPS in the next, Glonass in
            // the third, and zero in the low byte. Example: 9 GPS and 6 Glonass give (15 << 24) |
            // (9 << 16) | (6 << 8). Visible satellites use the top byte only.
            Obs.NumUsedSatellites = (nTotNumUsedSats << 24) | (nNumGPSTrackedSats << 16) | (nNumGLONASSTrackedSats << 8);
            Obs.NumVisibleSatellites = QueryNumVisibleSatellites(GNSSSystem.All) << 24;
            // Any tracked Glonass satellite marks the observation as Multi; otherwise it is GPS.
            if (nNumGLONASSTrackedSats == 0)
            {
                Obs.System = GNSSSystemFlag.GPS;
            }
            else
            {
                Obs.System = GNSSSystemFlag.Multi;
            }

            // DOP values are copied to both outputs from the current fix only when one exists;
            // otherwise they keep their defaults.
            if (m_CurrentPosition != null)
            {
                IGNSSPositionDOP q1 = Pos as IGNSSPositionDOP;
                IGNSSPositionDOP q2 = Obs as IGNSSPositionDOP;
                q2.HDOP = q1.HDOP = m_CurrentPosition.HDOP;
                q2.TDOP = q1.TDOP = m_CurrentPosition.TDOP;
                q2.VDOP = q1.VDOP = m_CurrentPosition.VDOP;
                q2.PDOP = q1.PDOP = m_CurrentPosition.PDOP;
                q2.GDOP = q1.GDOP = m_CurrentPosition.GDOP;
            }

            // Ends the occupation so later fixes are no longer collected.
            m_lstCoordinates.Clear();
            m_bStartOccupyPoint = false;

        }

        public void MeasurePoint(int lNumObsToAverage, out IGNSSPosition Pos, out IGNSSObservation Obs)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Write-only. The StdDevPosition setter reads it as the accuracy to report while logging
        /// is on.
        /// </summary>
        public double EstimatedPositionAccuracy
        {
            set { m_dEstimatedPositionAccuracy = value; }
        }


        /// <summary>
        /// Returns the positioning state to "no fix": times, current position, occupation and
        /// flags. Going through the StdDevPosition and PositionType setters raises their change
        /// events when the old values differed. OnPositionLost is raised here regardless of
        /// m_bPositionLost, and any exception is swallowed.
        /// </summary>
        private void GNSSPositioningSystem_Reset()
        {
            try
            {
                m_EndTime.Reset();
                m_StartTime.Reset();
                m_CurrentPosition = null;
                m_bCheckSystemTime = true;
                m_bStartOccupyPoint = false;
                m_bSetApproximateTime = true;
                m_bPositionLost = false;
                m_bSetStartTime = false;
                m_lstCoordinates.Clear();
                StdDevHeight = double.NaN;
                StdDevPosition = double.NaN;
                PositionType = GNSSSolutionType.Unknown;
                if (OnPositionLost != null)
                {
                    OnPositionLost();
                }
            }
            catch { }
        }
        /// <summary>
        /// Both connect and disconnect start from this cleared state.
        /// </summary>
        private void GNSSPositioningSystem_OnConnect()
        {
            try
            {
                GNSSPositioningSystem_Reset();
            }
            catch { }
        }
        private void GNSSPositioningSystem_OnDisconnect()
        {
            try
            {
                GNSSPositioningSystem_Reset();
            }
            catch { }
        }

        /// <summary>
        /// Only a FINESTEERING time status in the message header sets m_bSetApproximateTime; other
        /// statuses leave it unchanged, and exceptions are ignored.
        /// </summary>
        private void CheckSystemTime(NovatelMessage Msg)
        {
            try
            {
                
                // check time status to control wheter system time has to be updated
                if (Msg.MsgHdr.byTimeStatus != (byte)TimeStatus.UNKNOWN
                  && Msg.MsgHdr.byTimeStatus == (byte)TimeStatus.FINESTEERING)
                {
                    m_bSetApproximateTime = true;


                    if (m_bCheckSystemTime)
                    {
                        DateTime dtGNSSTime;
                        GNSSTime.Convert(Msg.MsgHdr.MsgTime.unGPSweek, Msg.MsgHdr.MsgTime.ulGPSMilliSeconds, out dtGNSSTime);

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// With logging on, the start and end times follow range observation messages; with logging
        /// off, they follow BestPosition messages. Only one message kind drives the interval at a
        /// time, and nothing happens outside an occupation.
        /// </summary>
        private void ManageStaticIntervalTime(NovatelMessage Msg)
        {
            // Solo setta il tempo iniziale e finale sul clock della ricevitrice se il punto è in occupazione
            if (m_bStartOccupyPoint && (
                (m_bIsLogging && (Msg.Type == MessageType.Observation || Msg.Type == MessageType.RangeCompact4)) || // Range
                (!m_bIsLogging && Msg.Type == MessageType.BestPosition)))   // Position
            {
                if (m_bSetStartTime)    // il tempo iniziale viene risettato per ogni punto
                {
                    m_StartTime = Msg.MsgHdr.MsgTime;

                }
                // Cleared after the first matching message, so later messages only move the end
                // time. For example, messages at 10.0 s, 11.0 s and 12.0 s give start 10.0 s and
                // end 12.0 s.
                m_bSetStartTime = false;
                m_EndTime = Msg.MsgHdr.MsgTime;

            }
        }

        /// <summary>
        /// Compares the timer time with the DateTime.Now stamp taken on each BestPosition message.
        /// After more than 2 s the fix is dropped. OnPositionLost is raised only if m_bPositionLost
        /// was not yet set, and the flag stays set until a valid BestPosition clears it.
        /// </summary>
        private void GNSSPositioningSystem_OnSystemTimer(DateTime dt)
        {
            try
            {
                // Set Position to invalid after 2 Sec without having received a new Position
                if (m_CurrentPosition != null && m_dtLastPositionMsg.HasValue)
                {
                    TimeSpan ts = dt - m_dtLastPositionMsg.Value;
                    if (ts.TotalSeconds > 2)
                    {
                        m_CurrentPosition = null;
                        m_dStdDevHeight = double.NaN;
                        StdDevPosition = double.NaN;
                        PositionType = GNSSSolutionType.Unknown;
                        if (OnPositionLost != null && !m_bPositionLost)
                        {
                            OnPositionLost();
                        }
                        m_bPositionLost = true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Info("Exception in GNSSPositioningSystem_OnSystemTimer: " + ex.Message);
            }

        }

        /// <summary>
        /// Runs for each decoded message. Quality gates are checked against the fix held before
        /// this message is processed, and the result goes into m_bLimitsExceeded. When
        /// m_bBetaLicenseExpired is set, the method returns before occupation timing and position
        /// handling. All exceptions are swallowed, so one bad message does not stop the stream.
        /// </summary>
        private void GNSSPositioningSystem_OnBinaryMessage(NovatelMessage Msg)
        {
            try
            {
                CheckSystemTime(Msg);
                if (m_QualityGatesInspector != null)
                {
                    m_bLimitsExceeded = !m_QualityGatesInspector.CheckQualityGates(this.m_CurrentPosition);
                }
                // Beta license check
                if (m_bBetaLicenseExpired)
                {
                    return;
                }
                ManageStaticIntervalTime(Msg);

                switch (Msg.Type)
                {
                    case MessageType.BestPosition:
                        {
                            double dStdDevPosition = double.NaN;

                            // Stamped on every BestPosition, valid or not, so the system timer
                            // measures how long no position message arrived, not how long the fix
                            // was lost.
                            m_dtLastPositionMsg = DateTime.Now;
                            GNSSSolutionType newPositionType = GNSSSolutionType.Unknown;
                            NovatelBestPositionMessage msg = (NovatelBestPositionMessage)Msg;

                            if (!SysUtil.IsZeno20())
                            {
                                SendCommand("");	// Dummy Command to check if Receiver is really online
                            }
                            // A position type of None, or any solution status other than Computed,
                            // counts as no fix. The satellite counts are reset only if a typed
                            // position was held before, and OnPositionLost is raised only on the
                            // change into the lost state.
                            if (msg.ulPositionType == (uint)NovatelPositionType.None || msg.ulSolutionStatus != (uint)SolutionStatus.Computed)
                            {
                                m_CurrentPosition = null;
                                m_dStdDevHeight = double.NaN;
                                if (PositionType != GNSSSolutionType.Unknown)
                                {
                                    GNSSSatelliteInfoSystem_Reset();
                                }
                                if (OnPositionLost != null && !m_bPositionLost)
                                {
                                    OnPositionLost();
                                }
                                m_bPositionLost = true;

                                log.Debug("No position available");
                            }
                            else
                            {
                                m_bPositionLost = false;
                                // The work continues on variances, so the scale factors and the
                                // minimum below combine by plain multiplication and sums.
                                double VarianceStdDevLat = msg.fStdDevLat * msg.fStdDevLat;
                                double VarianceStdDevLong = msg.fStdDevLong * msg.fStdDevLong;
                                double VarianceStdDevHeight = msg.fStdDevHeight * msg.fStdDevHeight;


                                // An existing fix object is reused and updated in place, so anyone
                                // holding m_CurrentPosition sees the new values.
                                GNSSPosition newPosition = m_CurrentPosition == null ? new GNSSPosition() : m_CurrentPosition;
                                double dStdDevLat, dStdDevLong;
                                double dHeight;
                                DateTime dt;


                                // Scale factors per solution type: SinglePoint and Propagated get
                                // 1.0, or 1.2 with a GAX1202 antenna; WAAS gets 0.8; types in the
                                // numeric range L1Int to NarrowInt get 1.0; all others get 0.3.
                                // The factor is squared because it is applied to variances, so
                                // each standard deviation scales by the factor itself.
                                if (m_bModifyAccuracy)
                                {
                                    const double MIN_ACCURACY_LATLON = (double)0.4; // Minimum std dev position accuracy for lat lon allowed always on GS
                                    // apply factor to increase receiver accuracy if receiver is not in proper fixed positi on mode
                                    double dFactorAccuracyNov = (double)1; // factor increase accuracy
                                    if (msg.ulPositionType == (uint)NovatelPositionType.SinglePoint || msg.ulPositionType == (uint)NovatelPositionType.Propagated)//=16/19
                                    {
                                        dFactorAccuracyNov = m_RoverAntenna.Code == GNSSAntennaCode.GAX1202 ? (double)1.2 : (double)1.0;
                                    }
                                    else if (msg.ulPositionType == (uint)NovatelPositionType.WAAS)
                                    {
                                        dFactorAccuracyNov = (double)0.8;
                                    }
                                    else if (!(msg.ulPositionType >= (uint)NovatelPositionType.L1Int && msg.ulPositionType <= (uint)NovatelPositionType.NarrowInt))
                                    {
                                        dFactorAccuracyNov = (double)0.3;
                                    }
     
                                    // Adapt to achieve overlapping of range and position point
                                    dFactorAccuracyNov = dFactorAccuracyNov * dFactorAccuracyNov;

                                    VarianceStdDevLat *= dFactorAccuracyNov;
                                    VarianceStdDevLong *= dFactorAccuracyNov;
                                    VarianceStdDevHeight *= dFactorAccuracyNov;


                                    // Guarantee minimum accuracy (0.4)^2
                                    // Avoid snapping perpendicular to the baseline
                                    double MIN_ACCURACY_VARIANCE = MIN_ACCURACY_LATLON * MIN_ACCURACY_LATLON;

                                    // If the horizontal variance sum is below 0.16 (0.4 squared)
                                    // and not zero, both components are scaled so the sum becomes
                                    // exactly 0.16. Example: deviations of 0.1 and 0.1 give
                                    // variances 0.01 + 0.01 = 0.02, so the factor is 8. Each
                                    // variance becomes 0.08, the horizontal deviation becomes 0.4,
                                    // and each component about 0.283. A zero sum is left alone,
                                    // which avoids dividing by zero.
                                    if ((VarianceStdDevLat + VarianceStdDevLong) < MIN_ACCURACY_VARIANCE && (VarianceStdDevLat + VarianceStdDevLong) != 0)
                                    {
                                        dFactorAccuracyNov = MIN_ACCURACY_VARIANCE / (VarianceStdDevLat + VarianceStdDevLong);
                                        VarianceStdDevLat *= dFactorAccuracyNov;
                                        VarianceStdDevLong *= dFactorAccuracyNov;
                                    }
                                    

                                    // Height gets the same floor on its own: a nonzero variance
                                    // below 0.16 becomes 0.16, which is a deviation of 0.4.
                                    if (VarianceStdDevHeight < MIN_ACCURACY_VARIANCE && VarianceStdDevHeight != 0)
                                    {
                                        VarianceStdDevHeight *= MIN_ACCURACY_VARIANCE / VarianceStdDevHeight;
                                    }
                                }

                                dStdDevLat = Math.Sqrt(VarianceStdDevLat);
                                dStdDevLong = Math.Sqrt(VarianceStdDevLong);
                                // The horizontal deviation is the root of the summed variances;
                                // for example, 0.3 and 0.4 give 0.5.
                                dStdDevPosition = Math.Sqrt(VarianceStdDevLat + VarianceStdDevLong); 
                                m_dStdDevHeight = Math.Sqrt(VarianceStdDevHeight);

                                newPositionType = GNSSSolutionType.Unknown;
                                // Maps the receiver position type to a solution class. Converging
                                // PPP counts as Navigated and converged PPP as fixed, while CDGPS,
                                // ExtConstrained and unlisted codes give Unknown even though the
                                // fix is kept.
                                switch (msg.ulPositionType)
                                {
                                    case (uint)NovatelPositionType.SinglePoint:
                                    case (uint)NovatelPositionType.Propagated:
                                        newPositionType = GNSSSolutionType.Navigated;
                                        break;

                                    case (uint)NovatelPositionType.PsrDiff:
                                    case (uint)NovatelPositionType.WAAS:
                                    case (uint)NovatelPositionType.Omnistar:
                                    case (uint)NovatelPositionType.OmnistarHP:
                                    case (uint)NovatelPositionType.OmnistarXP:
                                        newPositionType = GNSSSolutionType.RealTimeCode;
                                        break;

                                    case (uint)NovatelPositionType.L1Float:
                                    case (uint)NovatelPositionType.IonoFreeFloat:
                                    case (uint)NovatelPositionType.NarrowFloat:
                                        newPositionType = GNSSSolutionType.RealTimePhaseFloat;
                                        break;

                                    case (uint)NovatelPositionType.L1Int:
                                    case (uint)NovatelPositionType.WideInt:
                                    case (uint)NovatelPositionType.NarrowInt:
                                        newPositionType = GNSSSolutionType.RealTimePhaseFixed;
                                        break;

                                    case (uint)NovatelPositionType.PPPConverging:
                                    case (uint)NovatelPositionType.PPPBasicConverging:
                                        newPositionType = GNSSSolutionType.Navigated;
                                        
                                        log.Debug("PPP position converging");
                                        break;

                                    case (uint)NovatelPositionType.PPP:
                                    case (uint)NovatelPositionType.PPPBasic:
                                        newPositionType = GNSSSolutionType.RealTimePhaseFixed;
                                        log.Debug("PPP position converged");
                                        break;

                                    case (uint)NovatelPositionType.CDGPS:
                                    case (uint)NovatelPositionType.ExtConstrained:
                                    default:
                                        newPositionType = GNSSSolutionType.Unknown;
                                        break;
                                }

                                // Reported height plus undulation, minus the antenna height set
                                // through AntennaHeight. Example: 250.0 + 47.5 - 1.8 = 295.7.
                                dHeight = msg.dHeight + msg.fUndulation - m_dAntennaHeight;

                                // Converts the message fields themselves to radians, so everything
                                // after this, including the log line below, sees radians.
                                msg.dLat *= GlobalConstants.DegreesToRadiansFactor;
                                msg.dLong *= GlobalConstants.DegreesToRadiansFactor;

                                // Longitude comes before latitude in the argument order, for both
                                // the deviations and the coordinates.
                                newPosition.SetStandardDeviations(dStdDevLong, dStdDevLat, m_dStdDevHeight);
                                newPosition.SetCoordinates(newPositionType, msg.dLong, msg.dLat, dHeight, msg.fUndulation);
                                GNSSTime.Convert(msg.MsgHdr.MsgTime.unGPSweek, msg.MsgHdr.MsgTime.ulGPSMilliSeconds, out dt);
                                newPosition.Time = dt;
                                newPosition.ReferenceStationId = msg.strRefStationId;
                                newPosition.NumberOfUsedSatellites = msg.byNumSatsUsed;
                                newPosition.NumberOfTrackedSatellites = msg.byNumSatsTracked;
                                newPosition.AgeOfDifferentialCorrections = msg.fDifferentialAge;

                                // Samples are stored only during an occupation, with the radian
                                // coordinates and the scaled deviations that StopPointOccupation
                                // averages.
                                if (m_bStartOccupyPoint)
                                {
                                    m_lstCoordinates.Add(new GEOCOORD(msg.dLat, msg.dLong, dHeight, dStdDevLat, dStdDevLong, m_dStdDevHeight));
                                }

                                // Subscribers are called before m_CurrentPosition is assigned. On
                                // the first fix after a loss, they get the new object while the
                                // Position property still returns null.
                                if (OnNewPosition != null)
                                {
                                    OnNewPosition(newPosition);
                                }

                                m_CurrentPosition = newPosition;
                                log.DebugFormat("Position: type: {0} lat: {1} lon: {2} hgt: {3:0.000} StdDevPos: {4:0.000} StdDevHgt: {5:0.000} StdDevNov ({6:0.000} / {7:0.000} / {8:0.000})",
                                                msg.ulPositionType, msg.dLat, msg.dLong, msg.dHeight , dStdDevPosition, m_dStdDevHeight, msg.fStdDevLat , msg.fStdDevLong, msg.fStdDevHeight);
                            }

                            // Applied in both branches, so a lost fix sets type Unknown and
                            // position deviation NaN through the setters, which raise their
                            // events.
                            PositionType = newPositionType;
                            StdDevPosition = dStdDevPosition; 
                            break;
                        }

                    case MessageType.PseudoRangeDOP:
                        {
                            // DOP values are applied only to an existing fix; with no fix the
                            // message is dropped.
                            if (m_CurrentPosition != null)
                            {
                                bool bDOPValuesChanged = false;
                                NovatelPseudoRangeDOPMessage msg = (NovatelPseudoRangeDOPMessage)Msg;

                                if (OnDOPValuesChanged != null)
                                {
                                    // Change is judged on HDOP, VDOP and TDOP only, and only
                                    // checked when someone listens. PDOP and GDOP are stored, but
                                    // a change in them alone never triggers the event.
                                    bDOPValuesChanged = (m_CurrentPosition.HDOP != msg.dop.fHDOP) ||
                                                        (m_CurrentPosition.VDOP != msg.dop.fVDOP) ||
                                                        (m_CurrentPosition.TDOP != msg.dop.fTDOP);
                                }

                                m_CurrentPosition.SetDOPValues(msg.dop.fHDOP, msg.dop.fVDOP, msg.dop.fTDOP, msg.dop.fPDOP, msg.dop.fGDOP);

                                if (bDOPValuesChanged && OnDOPValuesChanged != null)
                                {
                                    OnDOPValuesChanged(m_CurrentPosition);
                                }
                            }
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IGNSSSatelliteInfoParameters
        public event GNSSSatelliteInfoSystemEvents.OnTrackedSatellitesChangedEventHandler OnTrackedSatellitesChanged;
        public event GNSSSatelliteInfoSystemEvents.OnVisibleSatellitesChangedEventHandler OnVisibleSatellitesChanged;
        public event GNSSSatelliteInfoSystemEvents.OnSatellitesInfoChangedEventHandler OnSatellitesInfoChanged;

        /// <summary>
        /// m_arrNumTrackedSats is indexed by system value minus one, and negative entries mean
        /// unknown (the reset writes -1). A single system returns 0 when unknown; All sums only the
        /// positive entries. Example: entries 8, -1, 3 give 11 for All and 0 for the second system.
        /// </summary>
        public int QueryNumTrackedSatellites(GNSSSystem System)
        {
            if (System == GNSSSystem.All)
            {
                // Compute total Number of Satellites
                int nTotNumTrackedSats = 0;
                foreach (int curNum in m_arrNumTrackedSats)
                {
                    if (curNum > 0)
                    {
                        nTotNumTrackedSats += curNum;
                    }
                }
                return nTotNumTrackedSats;
            }

            int nSingleNum = (int)m_arrNumTrackedSats[(int)System - 1];

            if (nSingleNum < 0)
            {
                nSingleNum = 0;
            }
            return nSingleNum;
        }

        /// <summary>
        /// Only the overall count is kept; asking for one system throws.
        /// </summary>
        public int QueryNumVisibleSatellites(GNSSSystem System)
        {
            if (System == GNSSSystem.All)
            {
                return m_nNumVisibleSats;
            }
            throw new Exception("Not yet supported");
        }

        /// <summary>
        /// Flattens the per-key satellite lists into a new list. If enumeration fails, the error is
        /// logged and the satellites gathered so far are returned.
        /// </summary>
        public IEnumerable<IGNSSSatelliteInfo> GetSatellites()
        {
            List<IGNSSSatelliteInfo> lstSat = null;

            try
            {
                lstSat = new List<IGNSSSatelliteInfo>();

                foreach (var s in m_dicSatInfo)
                {
                    foreach (var sat in s.Value)
                    {
                        lstSat.Add(sat);
                    }
                }

                return lstSat;
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return lstSat;
        }

        /// <summary>
        /// PRN ranges: 1–32 GPS, 38–61 Glonass, 120–138 SBAS. Anything else, including 0 and 33–37,
        /// is Unknown.
        /// </summary>
        private GNSSSystem GetSatelliteSystemFromPRN(uint ulPRN)
        {
            GNSSSystem eGNSSSystem;
            if (ulPRN >= 1 && ulPRN <= 32)
            {
                eGNSSSystem = GNSSSystem.GPS;
            }
            else if (ulPRN >= 38 && ulPRN <= 61)
            {
                eGNSSSystem = GNSSSystem.Glonass;
            }
            else if (ulPRN >= 120 && ulPRN <= 138)
            {
                eGNSSSystem = GNSSSystem.SBAS;
            }
            else
            {
                eGNSSSystem = GNSSSystem.Unknown;
            }
            return eGNSSSystem;
        }
        /// <summary>
        /// Sets every entry of m_arrNumTrackedSats to -1 and raises OnTrackedSatellitesChanged with
        /// index + 1 as the system, matching the indexing in QueryNumTrackedSatellites.
        /// </summary>
        private void GNSSSatelliteInfoSystem_Reset()
        {
            try
            {
                for (int Index = 0; Index < m_arrNumTrackedSats.Length; Index++)
                {
                    m_arrNumTrackedSats[Index] = -1;
                    if (OnTrackedSatellitesChanged != null)
                    {
                        OnTrackedSatellitesChanged((GNSSSystem)(Index + 1), m_arrNumTrackedSats[Index]);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        private void GNSSSatelliteInfoSystem_OnConnect()
        {
            try
            {
                GNSSSatelliteInfoSystem_Reset();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        /// <summary>
        /// After the reset, both satellite events are raised with -1 for each system value from GPS
        /// to BeiDou, so listeners show every system as not available.
        /// </summary>
        private void GNSSSatelliteInfoSystem_OnDisconnect()
        {
            try
            {
                GNSSSatelliteInfoSystem_Reset();
                if (OnTrackedSatellitesChanged != null)
                {
                    // Update all Systems to n/a
                    for (int Index = (int)GNSSSystem.GPS; Index <= (int)GNSSSystem.BeiDou; Index++)
                    {
                        OnTrackedSatellitesChanged((GNSSSystem)Index, -1);
                    }
                }
                if (OnVisibleSatellitesChanged != null)
                {
                    // Update all Systems to n/a
                    for (int Index = (int)GNSSSystem.GPS; Index <= (int)GNSSSystem.BeiDou; Index++)
                    {
                        OnVisibleSatellitesChanged((GNSSSystem)Index, -1);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
        #endregion
    }
}
