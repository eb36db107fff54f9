/*
 * Tracks satellite counts and keeps the device's NMEA output in step with which message types the
 * caller wants logged. GSV sentences fill a per-system satellite list and the visible count.
 * Binary PSRDOP or BESTSATS messages fill the per-system tracked counts. A timer clears both when
 * position messages stop. StartLoggingEx and StopLoggingEx turn each NMEALoggingInfo entry into
 * device "log"/"unlog" commands, opening the output ports before the first message is logged and
 * closing them after the last one stops. GGQ and LLQ depend on GGA being logged. RMC produces
 * locally built $PGRME sentences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Linq;
using System.Globalization;
using ALRINOR.Zeno.GNSS.NMEA;
using log4net;

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal partial class GNSSNovatelDevice :
        ISurveyDevice2,
        ISurveyDevice,
        ISurveyDeviceInfo,
        IGNSSDevice2,
        IGNSSDevice,
        IGNSSDeviceEvents,
        IGNSSDeviceStatus,
        IAlrinorLicense,
        INovatelLicense,
        IPrecisePointPositioning,
        ICoordinateSystemSupport,
        IGNSSDeviceConfiguration,
        IGNSSRealtimeConfiguration,
        IAlrinorAntennaConfiguration,
        ISurveyDeviceEvents2,
        ISurveyDeviceEvents,
        IGNSSDataLoggingSystem,
        IGNSSDataLoggingSystemEvents,
        IGNSSPositioningSystem,
        IGNSSPositioningSystemEvents,
        IGNSSSatelliteInfoSystem,
        IGNSSSatelliteInfoSystemEvents,
        INMEAMessagingSystem,
        INMEAMessagingSystemEvents,
        IInspectQualityGates
    {

        #region Events

		/// <summary>
		/// Clears satellite state once position messages have gone quiet. Nothing happens until a
		/// first position message has set m_dtLastPositionMsg. The test uses the Seconds component
		/// of the gap: a gap of 3 s passes, a gap of 2 s returns. Tracked info is reset and a zero
		/// visible count is reported only if either count is currently above zero, so repeated
		/// ticks raise no repeated events.
		/// </summary>
		void GNSSSatelliteInfoSystem_OnSystemTimer(DateTime dt)
        {
            if (m_dtLastPositionMsg == null)
                return;
            if ((dt - m_dtLastPositionMsg.Value).Seconds <= 2)
                return;
            if (QueryNumTrackedSatellites(GNSSSystem.All) > 0)
            {
                GNSSSatelliteInfoSystem_Reset();
            }
            if (QueryNumVisibleSatellites(GNSSSystem.All) > 0)
            {
                // The field is cleared before the event is raised so that handlers reading the
                // count see zero.
                m_nNumVisibleSats = 0;
                if (OnVisibleSatellitesChanged != null)
                    OnVisibleSatellitesChanged(GNSSSystem.All, 0);
            }
		}

        void GNSSSatelliteInfoSystem_OnNMEAMessage(
            INMEAMessage Message)
        {
		    try
		    {
                // Only GSV sentences matter here; other NMEA messages pass through untouched.
                if (Message is IGSVMessage)
                {
                    IGSVMessage msgGSV = Message as IGSVMessage;
                    int nNumVisibleSats = msgGSV.TotalNumberOfSatsInView;
                    // OnVisibleSatellitesChanged fires only when the total in view differs from
                    // the last stored value, so each sentence of a multi-sentence GSV group does
                    // not re-raise it.
                    if (m_nNumVisibleSats != nNumVisibleSats)
				    {
                        m_nNumVisibleSats = nNumVisibleSats;
				        if (OnVisibleSatellitesChanged != null)
					        OnVisibleSatellitesChanged(GNSSSystem.All, m_nNumVisibleSats);
				    }

                    // Sentence 1 starts a new GSV cycle, so the set of systems seen in this cycle
                    // is emptied.
                    if (msgGSV.MessageNumber == 1)
				        m_lstSatSys.Clear();

                    foreach (IGNSSSatelliteInfo satInfo in msgGSV.SatelliteInfo)
                    {
                        List<IGNSSSatelliteInfo> list;
                        GNSSSatelliteInfo satInfoObj = new GNSSSatelliteInfo(
                            satInfo.SatelliteNr,
                            satInfo.Elevation,
                            satInfo.Azimuth,
                            satInfo.SignalNoiseRatio);
                        // The first satellite of a system seen in the current cycle drops that
                        // system's old list, so it is rebuilt from this cycle only. Systems
                        // missing from this cycle keep their previous list.
                        if (!m_lstSatSys.Contains(satInfoObj.Type))
                        {
                            m_lstSatSys.Add(satInfoObj.Type);
                            if (m_dicSatInfo.ContainsKey(satInfoObj.Type))
                            {
                                m_dicSatInfo.Remove(satInfoObj.Type);
                            }
                        }
                        // Creates the per-system list on demand, so a system seen for the first
                        // time gets an empty list before the satellite is appended.
                        if (!m_dicSatInfo.TryGetValue(satInfoObj.Type, out list))
                        {
                            list = new List<IGNSSSatelliteInfo>();
                            m_dicSatInfo.Add(satInfoObj.Type, list);
                        }
                        list.Add(satInfoObj);
                    }

                    // The combined snapshot is published only after the last sentence of the
                    // group, when every system's list for this cycle is complete.
                    if (OnSatellitesInfoChanged != null && msgGSV.MessageNumber == msgGSV.TotalNumberOfMessages)
                    {
                        OnSatellitesInfoChanged(GetSatellites());
                    }
                }
		    }
		    catch (Exception ex)
		    {
                // A malformed message is logged and dropped so the NMEA dispatch keeps running.
                log.Error(ex);
		    }
	    }

        void GNSSSatelliteInfoSystem_OnBinaryMessage(
            NovatelMessage Msg)
        {
            try
            {
                // iG hardware counts tracked satellites from PSRDOP only. Every other sensor type
                // counts from BESTSATS only.
                if (m_eSensorType == GNSSSensorType.HardwareiG)
                {
                    if (Msg.Type == MessageType.PseudoRangeDOP)
                    {
                        // One slot per system, indexed by the GNSSSystem value minus one. -1 marks
                        // "none counted", so a system with no PRNs reports -1 rather than 0.
                        int[] arrTracked = new int[] { -1, -1, -1, -1 };

                        NovatelPseudoRangeDOPMessage msgPSRDOP = Msg as NovatelPseudoRangeDOPMessage;
                        if (msgPSRDOP.arrTrackedPRN != null)
                        {
                            for (int i = 0; i < msgPSRDOP.arrTrackedPRN.Length; i++)
                            {
                                // PRNs that map to no known system are ignored and not counted.
                                GNSSSystem gnssSystem = GetSatelliteSystemFromPRN(msgPSRDOP.arrTrackedPRN[i]);
                                if (gnssSystem != GNSSSystem.Unknown)
                                {
                                    int nIdx = (int)gnssSystem - 1;
                                    // Example: three GPS PRNs take the GPS slot from -1 to 1, then
                                    // 2, then 3.
                                    if (arrTracked[nIdx] <= 0)
                                    {
                                        arrTracked[nIdx] = 1;       // (first visible & used satellite,
                                    }                               //  possibly without usedPRN-MASK,  
                                    else                            //  no satellite update required,  
                                    {                               //  number of visible are determined 
                                        arrTracked[nIdx] += 1;      //  by RangeMessage (channel counter)
                                    }
                                }
                            }
                        }

                        // Each slot is compared with the stored count, and the event fires per
                        // system only on change, passing the system rebuilt as (GNSSSystem)(i +
                        // 1).
                        for (int i = 0; i < arrTracked.Length; i++)
                        {
                            if (arrTracked[i] != m_arrNumTrackedSats[i])
                            {
                                m_arrNumTrackedSats[i] = arrTracked[i];
                                if (OnTrackedSatellitesChanged != null)
                                {
                                    OnTrackedSatellitesChanged((GNSSSystem)(i + 1), arrTracked[i]);
                                }
                            }
                        }
                    }
                }
                else if (Msg.Type == MessageType.BestSatellites)
                {
                    // Six slots, one per system, indexed as in the PSRDOP branch, also starting at
                    // -1.
                    int[] arrTracked = new int[] { -1, -1, -1, -1, -1, -1 };  // GNSS_systems(6)

                    NovatelBestSatellitesMessage msg = Msg as NovatelBestSatellitesMessage;
                    if (msg.arrSatInfo != null)
                    {
                        for (int i = 0; i < msg.arrSatInfo.Length; i++)
                        {
                            uint ulStatus = msg.arrSatInfo[i].ulStatus;
                            // Only the listed status values count a satellite. For QZSS (system 2)
                            // the values 0x11 and 0x08 are also accepted. Any other status skips
                            // the entry through continue.
                            switch (ulStatus)
                            {
                                case 0x00:  break;    // channel tracking state (Ok)
                                case 0x02:  break;    // space vehicle above elevation mask angle
                                case 0x10:  break;    // Code Searching (Dubious lock)
                                case 0x1A:  break;    // Satellite has ephemeris
                                default:
                                if (!(   msg.arrSatInfo[i].ulSystem == 2 // QZSS
                                      && (ulStatus == 0x11 || ulStatus == 0x08)))
                                continue;
                                break;
                            }

                            GNSSSystem gnssSystem;
                            // Maps the receiver's system code to GNSSSystem. Codes not listed here
                            // are skipped, so those satellites are never counted.
                            switch (msg.arrSatInfo[i].ulSystem)
                            {
                                case 0x00: gnssSystem = GNSSSystem.GPS; break;    // tracking GPS
                                case 0x01: gnssSystem = GNSSSystem.Glonass; break;    // tracking GLONASS
                                case 0x02: gnssSystem = GNSSSystem.QZSS; break;    // tracking QZSS
                                case 0x05: gnssSystem = GNSSSystem.SBAS; break;    // tracking SBAS (WAAS)
                                case 0x06: gnssSystem = GNSSSystem.BeiDou; break;    // tracking BEIDOU
                                default: continue;
                            }

                            int nIdx = (int)gnssSystem - 1;
                            if (arrTracked[nIdx] <= 0)
                            {
                                arrTracked[nIdx] = 1;           // (first visible satellite)
                            }
                            else
                            {
                                arrTracked[nIdx] += 1;          // (satellite counter)
                            }
                        }
                    }

                    // Same change detection as above: the stored count is updated and
                    // OnTrackedSatellitesChanged fires once for each system whose count differs.
                    for (int i = 0; i < arrTracked.Length; i++)
                    {
                        if (arrTracked[i] != m_arrNumTrackedSats[i])
                        {
                            m_arrNumTrackedSats[i] = arrTracked[i];
                            if (OnTrackedSatellitesChanged != null)
                            {
                                OnTrackedSatellitesChanged((GNSSSystem)(i + 1), arrTracked[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("Exception in GNSSSatelliteInfoSystem_OnBinaryMessage: " + e.Message);
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// A null array asks whether any entry is logging. Otherwise it asks whether any entry of
        /// one of the given types is logging. The outer loop stops at the first match. An empty
        /// list yields false.
        /// </summary>
        private bool IsLogging(NMEAMessageType[] arrMsgType)
        {
            bool bLogging = false;
            for (int i = 0; i < m_lstMsgLogInfo.Count && !bLogging; i++)
            {
                if (arrMsgType == null)
                {
                    bLogging = m_lstMsgLogInfo[i].IsLogging();
                }
                else
                {
                    for (int j = 0; j < arrMsgType.Length; j++)
                    {
                        if (m_lstMsgLogInfo[i].MessageType == arrMsgType[j])
                        {
                            bLogging = m_lstMsgLogInfo[i].IsLogging();
                        }
                    }
                }
            }

            return bLogging;
        }

        /// <summary>
        /// Builds the fixed set of ten supported message types, each as its own NMEALoggingInfo.
        /// IsLogging, StartLoggingEx and StopLoggingEx iterate this list, so it must exist before
        /// any of them runs.
        /// </summary>
        private void InitNMEAMessagingSystem()
        {
            m_lstMsgLogInfo = new List<NMEALoggingInfo>();
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GGA));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GSA));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GSV));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GLL));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GST));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.VTG));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.RMC));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.GGQ));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.ZDA));
            m_lstMsgLogInfo.Add(new NMEALoggingInfo(NMEAMessageType.LLQ));
        }

        /// <summary>
        /// Tries every active port. A port that fails to open has its error logged and is marked
        /// inactive, and the loop goes on with the remaining ports.
        /// </summary>
        private void OpenNMEALoggingPorts()
        {
            log.Debug("OpenNMEALoggingPorts");
            string strMsg = "";
            foreach (INMEALoggingPort port in m_nmeaLoggingPorts)
            {
                try
                {
                    if (port.Active)
                    {
                        log.Debug("Opening NMEA port: " + port.PortName);
                        port.Open();
                    }
                }
                catch (Exception exc)
                {
                    log.Error("Exception: Message: " + exc.Message + " StackTrace: " + exc.StackTrace);
                    strMsg += port.DisplayName + ", ";
                    port.Active = false;
                }
            }
        }

        /// <summary>
        /// Calls Close on every port in the collection, whether or not it is active.
        /// </summary>
        private void CloseNMEALoggingPorts()
        {
            log.Debug("CloseNMEALoggingPorts");
            foreach (INMEALoggingPort port in m_nmeaLoggingPorts)
            {
                port.Close();
            }
        }

        /// <summary>
        /// A message type of 0 (the check used below) starts every entry. Any other value starts
        /// only the matching entry and then leaves the loop. saveconfig is sent at the end in both
        /// cases, even if nothing matched.
        /// </summary>
        private void StartLoggingEx(NMEAMessageType eMsgType = NMEAMessageType.Unknown)
        {
            OutputDataRate eRate;

            // The receiver's position data rate is read once and used below as the floor for short
            // logging periods.
            eRate = GetSupportedPositionDataRate();
            foreach (NMEALoggingInfo loggingInfo in m_lstMsgLogInfo)
            {
                NMEALoggingInfo info = loggingInfo;
                if (eMsgType == 0 || eMsgType == info.MessageType)
                {
                    // Entries whose LoggingRate is NaN are skipped entirely and stay unlogged.
                    if (!double.IsNaN(info.LoggingRate))
                    {
                        // The output ports are opened when the first message starts logging.
                        if (!IsLogging(null))
                        {
                            // IsLogging is checked before this entry's flag is set, so the ports
                            // open only on the transition from nothing logged to something logged.
                            OpenNMEALoggingPorts();
                        }
                        info.Logging = true;
                        switch (info.MessageType)
                        {
                            case NMEAMessageType.RMC:
                                {
                                    // RMC sends no device command. Setting info to null skips the
                                    // command block, and the flag makes
                                    // NMEAMessagingSystem_OnPositionAccuracyChanged write $PGRME
                                    // sentences.
                                    info = null;
                                    m_bLogRMEMsg = true;
                                    break;
                                }
                            case NMEAMessageType.GGA:
                                {
                                    m_bLogGGAMsg = true;
                                    break;
                                }
                            case NMEAMessageType.GGQ:
                            case NMEAMessageType.LLQ:
                                {
                                    // For GGQ and LLQ the device command is issued for GGA, not
                                    // for their own type.
                                    if (info.MessageType == NMEAMessageType.GGQ)
                                    {
                                        m_bLogGGQMsg = true;
                                    }
                                    else
                                    {
                                        m_bLogLLQMsg = true;
                                    }

                                    // Log GGA equal or higher rate but not lower than rate of base position
                                    NMEALoggingInfo msgInfoGGA = m_lstMsgLogInfo[m_lstMsgLogInfo.IndexOf(new NMEALoggingInfo(NMEAMessageType.GGA))];
                                    // GGA is left alone if it is already logged with a period no
                                    // longer than the requested one. Otherwise a separate GGA info
                                    // at the requested period is logged, and the stored GGA entry
                                    // is not marked. Example: GGA at 5 and GGQ at 1 logs GGA
                                    // ontime 1, while GGA at 1 and LLQ at 5 logs nothing extra.
                                    info = msgInfoGGA.IsLogging() && msgInfoGGA.LoggingRate <= info.LoggingRate ?
                                    null :
                                    new NMEALoggingInfo(NMEAMessageType.GGA, info.LoggingRate);
                                    break;
                                }
                            case NMEAMessageType.ZDA:
                                {
                                    break;
                                }
                        }

                        if (info != null)
                        {
                            // LoggingRate is the "ontime" period in seconds. Sub-second periods
                            // are raised to one data interval. Example: 0.05 with a 10 Hz rate
                            // becomes 1 / 10 = 0.1.
                            if (info.LoggingRate < 1)
                            {
                                // some min logging rate not possible
                                // overwrite with device depended logging rate
                                double dLogRate = ConvertDataRateToHz(eRate);
                                if (info.LoggingRate < 1 / dLogRate)
                                {
                                    info.LoggingRate = 1 / dLogRate;
                                }
                            }

                            // On models and hardware whose strings do not match the three checked
                            // names, GGA latitude and longitude formats are set before GGA is
                            // logged.
                            if (info.MessageType == NMEAMessageType.GGA && !m_Version.strModel.Contains("GSPE") && !m_Version.strHardwareVersion.Contains("ME4GIS") && !m_Version.strHardwareVersion.Contains("OEM615"))
                            {
                                 SendCommand("nmeaformat gga_latitude 12.7", COMMAND_RESPONSE_TIMEOUT);
                                 SendCommand("nmeaformat gga_longitude 13.7", COMMAND_RESPONSE_TIMEOUT);
                            }
                            // InvariantCulture keeps the decimal point in the period whatever the
                            // host culture is.
                            SendCommand(String.Format(CultureInfo.InvariantCulture, "log {0} ontime {1}", info.GetCommand(m_Version), info.LoggingRate), COMMAND_RESPONSE_TIMEOUT);
							
							// SR20 also logs every message except ZDA and GGA on the usb1 and usb3
							// ports.
							if (m_eSensorType == GNSSSensorType.SR20) // duplicate message via USB
							{
								if (info.MessageType != NMEAMessageType.ZDA && info.MessageType != NMEAMessageType.GGA)
								{
									SendCommand(String.Format(CultureInfo.InvariantCulture, "log usb1 {0} ontime {1}", info.GetCommand(m_Version), info.LoggingRate), COMMAND_RESPONSE_TIMEOUT);
									SendCommand(String.Format(CultureInfo.InvariantCulture, "log usb3 {0} ontime {1}", info.GetCommand(m_Version), info.LoggingRate), COMMAND_RESPONSE_TIMEOUT);
								}
							}
						}

                        // A single requested type has been handled, so the remaining entries need
                        // not be scanned.
                        if (eMsgType != 0)
                        {
                            // start logging only one message
                            break;
                        }
                    }
                }
            }
            // Persists the logging set on the receiver after the commands above.
            SendCommand("saveconfig", COMMAND_RESPONSE_TIMEOUT);
        }
		
		/// <summary>
		/// Mirrors StartLoggingEx. A type of 0 stops all entries, any other value stops only the
		/// matching one. Each entry's Logging flag is cleared before any dependency check.
		/// </summary>
		private void StopLoggingEx(NMEAMessageType eMsgType = NMEAMessageType.Unknown)
        {
            foreach (NMEALoggingInfo loggingInfo in m_lstMsgLogInfo)
            {
                NMEALoggingInfo info = loggingInfo;
                if (eMsgType == 0 || eMsgType == info.MessageType)
                {
                    info.Logging = false;
                    switch (info.MessageType)
                    {
                    case NMEAMessageType.RMC:
                    {
                        // RMC has no device log to remove. Clearing the flag stops the $PGRME
                        // output.
                        info = null;
                        m_bLogRMEMsg = false;
                        break;
                    }
                    case NMEAMessageType.GGA:
                    {
                        m_bLogGGAMsg = false;
                        NMEAMessageType[] arrMt = new NMEAMessageType[] { NMEAMessageType.GGQ, NMEAMessageType.LLQ };
                        // GGA stays logged on the device while GGQ or LLQ is still logging, even
                        // though the GGA entry itself is now marked off.
                        if (IsLogging(arrMt))
                        {
                            info = null;    // don't unlog, GGQ and LLQ still needs GGA
                        }
                        break;
                    }
                    case NMEAMessageType.GGQ:
                    {
                        m_bLogGGQMsg = false;
                        NMEAMessageType[] arrMt = new NMEAMessageType[] { NMEAMessageType.GGA, NMEAMessageType.LLQ }; 
                        // GGA is unlogged only if neither GGA itself nor LLQ still needs it. The
                        // new info makes the unlog command target GGA.
                        info = IsLogging(arrMt) ?
                        null :                                      // don't unlog, LLQ still needs GGA
                        new NMEALoggingInfo(NMEAMessageType.GGA);   // unlog, GGQ not needed any more
                        break;
                    }
                    case NMEAMessageType.LLQ:
                    {
                        m_bLogLLQMsg = false;
                        NMEAMessageType[] arrMt = new NMEAMessageType[] { NMEAMessageType.GGA, NMEAMessageType.GGQ };
                        // Same rule as GGQ, with GGA and GGQ as the remaining consumers.
                        info = IsLogging(arrMt) ?
                        null :                                      // don't unlog, GGQ still needs GGA
                        new NMEALoggingInfo(NMEAMessageType.GGA);   // unlog, LLQ not needed any more
                        break;
                    }
                    case NMEAMessageType.ZDA:
                    {
                        break;
                    }
                    }

                    if (info != null)
                    {
                        // Unlike the other commands, this format call uses the current culture,
                        // which is harmless because no number is formatted.
                        SendCommand(string.Format("unlog {0}", info.GetCommand(m_Version)), COMMAND_RESPONSE_TIMEOUT);

						// SR20 removes the usb1 and usb3 copies added by StartLoggingEx, with the
						// same ZDA and GGA exclusions.
						if (m_eSensorType == GNSSSensorType.SR20) // duplicate message via USB
						{
							if (info.MessageType != NMEAMessageType.ZDA && info.MessageType != NMEAMessageType.GGA)
							{
								SendCommand(String.Format(CultureInfo.InvariantCulture, "unlog usb1 {0}", info.GetCommand(m_Version)), COMMAND_RESPONSE_TIMEOUT);
								SendCommand(String.Format(CultureInfo.InvariantCulture, "unlog usb3 {0}", info.GetCommand(m_Version)), COMMAND_RESPONSE_TIMEOUT);
							}
						}
					}

                    if (eMsgType != 0)
                    {
                        break;
                    }
                }
            }

            // saveconfig comes before the ports close, and it is sent even if no entry matched.
            SendCommand("saveconfig", COMMAND_RESPONSE_TIMEOUT);

            // The output ports are closed once no message is logged any more.
            if (!IsLogging(null))
            {
                // The ports close only when no entry is logging any more, which matches the
                // opening rule in StartLoggingEx.
                CloseNMEALoggingPorts();
            }
        }

		/// <summary>
		/// When anything is logging, calls the interface's StopLogging and then StartLogging. Any
		/// exception from either call is swallowed.
		/// </summary>
		void NMEAMessagingSystem_Reset()
		{
			try
			{
                if (((INMEAMessagingSystem)this).IsLogging())
				{
                    ((INMEAMessagingSystem)this).StopLogging();
                    ((INMEAMessagingSystem)this).StartLogging();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// No work is done on connect.
		/// </summary>
		void NMEAMessagingSystem_OnConnect()
        {
        }

        /// <summary>
        /// The flags are cleared locally and no unlog is sent to the receiver. Ports are then
        /// closed, and any failure is only written to the debug log.
        /// </summary>
        void NMEAMessagingSystem_OnDisconnect()
        {
            try
            {
                foreach (NMEALoggingInfo info in m_lstMsgLogInfo)
                {
                    info.Logging = false;
                }
                CloseNMEALoggingPorts();
            }
            catch (Exception ex)
            {
                log.DebugFormat("Exception Msg: {0} Stack: {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Active only while RMC logging is on and the horizontal value is a number. Builds a
        /// $PGRME sentence from the horizontal, vertical and combined errors.
        /// </summary>
        void NMEAMessagingSystem_OnPositionAccuracyChanged(double dStdDevPos, double dStdDevHeight)
        {
            try
            {
                if (!m_bLogRMEMsg || double.IsNaN(dStdDevPos))
                    return;

                if (double.IsNaN(dStdDevPos))
                    dStdDevPos = 0;

                // Sensor sends RME (Installed software), but RMC (recommended Minimum GPS) needed here.
                string strMsg = string.Format(
                new NumberFormatInfo(),
                "$PGRME,{0:0.000},M,{1:0.000},M,{2:0.000},M",
                dStdDevPos,
                dStdDevHeight,
                Math.Sqrt(dStdDevPos * dStdDevPos + dStdDevHeight * dStdDevHeight));

                // The checksum is appended in place through ref, so strMsg is the complete
                // sentence from here on.
                NMEAMessage.AddChecksum(ref strMsg);

                // Written to every port in the collection, not only active ones.
                foreach (INMEALoggingPort port in m_nmeaLoggingPorts)
                {
                    port.WriteLine(strMsg);
                }
				
				if (m_eSensorType == GNSSSensorType.SR20) // duplicate message via USB
				{
					// The line breaks are removed because the sentence is embedded in a quoted
					// send command for the receiver's USB ports.
					SendCommand(string.Format("send usb1 \"{0}\"", strMsg.Replace("\r\n", "")));
					SendCommand(string.Format("send usb3 \"{0}\"", strMsg.Replace("\r\n", "")));
				}
					
            }
            catch
            {
                // Any failure while formatting or writing is swallowed, so the accuracy event
                // always returns normally.
                return;
            }

        }

        #endregion Methods
    }
}
