/*
 * Configures the receiver by writing text commands to a virtual serial port and checking each
 * reply. SetupRTKMode turns the current settings into a strict write-then-read sequence of
 * receiver commands: operation mode, correction format, station ID, position, network type and PPP
 * subscription. SetCutOffAngle, SetPDPFilter and SetAntennaModel do the same for the elevation
 * mask, the filter mode and the antenna offsets and variations. GetReceiverStatus queries one
 * binary status log. Each of these exchange methods detaches the data-received handlers while it
 * uses the port and reattaches them in finally, whatever the outcome. SetPort swaps the port and
 * moves the Bluetooth connection-lost subscription along with it, and SetGeoidModelType chooses
 * the geoid source from a flag and the spatial reference.
 */
#region

using System;
using System.Collections.Generic;
using ALRINOR.Zeno.GNSS.Realtime;

#endregion

namespace ALRINOR.Zeno.GNSS.Devices
{
    internal partial class GNSSNovatelDevice : ISurveyDevice2, IGNSSDevice2
    {
        /// <summary>
        /// Sends the realtime-correction setup for the current operation mode. Every command write
        /// is followed by exactly one ReceiveResponse read, so replies stay paired with their
        /// commands. Adding a write without a read would shift every later check onto the wrong
        /// reply. A reply counts as failed only when CheckResponse rejects it and the reply text is
        /// non-empty, so an empty reply is let through.
        /// </summary>
        private void SetupRTKMode()
        {
            // The flag is taken before the try so that the finally block reattaches handlers only
            // when handlers were present at the start.
            var bDetachDataReceivedEvents = (m_evhSerialDataReceived != null);
            try
            {
                // Because && binds tighter than ||, this rejects a reference station without a
                // position, or a station ID longer than five characters in either mode. For
                // example, ID "123456" fails here before anything is written to the port.
                if (m_eOperationMode == GNSSDeviceOperationMode.Reference && m_ReferenceStationPosition == null
                    || m_strReferenceStationID != null && m_strReferenceStationID.Length > 5)
                {
                    throw new Exception("Invalid argument");
                }

                // Handlers stay detached for the whole exchange, and the input buffer is cleared
                // so that stale bytes are not read as the first reply.
                if (bDetachDataReceivedEvents) DetachDataReceivedEvents();
                m_ComPort1.DiscardInBuffer();

                // iNumSatellites is used below only as the upper bound for a numeric reference
                // station ID, and 0 means no range check. rtkprovider is the name written into the
                // interfacemode and rtksource commands.
                int iNumSatellites = 0;
                string rtkprovider = "none";
                switch (m_eRealtimeDataFormat)
                {
                    case RTKDataFormat.SBAS:
                        rtkprovider = "sbas";
                        break;
                    case RTKDataFormat.IMAXi27:
                    case RTKDataFormat.CMR:
                    case RTKDataFormat.CMRself:
                        iNumSatellites = 31;
                        rtkprovider = "cmr";
                        break;
                    case RTKDataFormat.RTCM_1_2_v2:
                    case RTKDataFormat.RTCM_18_19_v2:
                    case RTKDataFormat.RTCM_20_21_v2:
                    case RTKDataFormat.RTCM_9_2_v2:
                        iNumSatellites = 1023;
                        rtkprovider = "rtcm";
                        break;
                    case RTKDataFormat.RTCM_v3:
                        iNumSatellites = 4095;
                        rtkprovider = "rtcmv3";
                        break;
                    case RTKDataFormat.Any:
                        rtkprovider = "auto";
                        break;
                    // SBAS38Bit keeps provider "none" and bound 0; the later steps test for it by
                    // name rather than relying on rtkprovider.
                    case RTKDataFormat.SBAS38Bit:
                        break;
                    // An unlisted format fails here, before any command reaches the receiver.
                    default:
                        throw new Exception("RTKDataFormat not supported!");
                }

                switch (m_eOperationMode)
                {
                    case GNSSDeviceOperationMode.Rover:
                        {
                            string strResponse = "";
                            // OEM615 sensors get the interface mode, RTK source and
                            // pseudorange-differential source set explicitly. Every other sensor
                            // type takes the else path, which sets a network type plus sources
                            // instead.
                            if (m_eSensorType == GNSSSensorType.OEM615)
                            {
                                string refid = "any";
                                // The ID is range-checked only for formats with a nonzero bound;
                                // for Any and SBAS, refid stays "any". Example: CMR with ID "40"
                                // exceeds 31 and throws "Invalid reference id 0 <= ID <= 31". A
                                // non-numeric ID fails Convert.ToInt32 and is caught and rethrown
                                // with the same message.
                                if (iNumSatellites > 0 && !string.IsNullOrEmpty(m_strReferenceStationID))
                                {
                                    try
                                    {
                                        int id = Convert.ToInt32(m_strReferenceStationID);
                                        if (id < 0 || id > iNumSatellites)
                                            throw new Exception();
                                    }
                                    catch
                                    {
                                        throw new Exception(string.Format("Invalid reference id 0 <= ID <= {0}",
                                                                          iNumSatellites));
                                    }

                                    refid = m_strReferenceStationID;
                                }

                                // For both SBAS formats the realtime port's incoming correction
                                // mode is turned off. Other formats set it to receive rtkprovider;
                                // for example, RTCM v3 writes "interfacemode <port> rtcmv3 none
                                // on".
                                if (m_eRealtimeDataFormat == RTKDataFormat.SBAS38Bit ||
                                    m_eRealtimeDataFormat == RTKDataFormat.SBAS)
                                {
                                    m_ComPort1.WriteLine(string.Format("interfacemode {0} none none off",
                                                                        m_strNovatelRealtimePort));
                                }
                                else
                                {
                                    m_ComPort1.WriteLine(string.Format("interfacemode {0} {1} none on",
                                                                       m_strNovatelRealtimePort, rtkprovider));
                                }
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set interfacemode: " + strResponse);
                                }

                                // SBAS formats clear the RTK source. Otherwise the RTK source uses
                                // refid, or "auto any" when no station ID is set.
                                if (m_eRealtimeDataFormat == RTKDataFormat.SBAS ||
                                    m_eRealtimeDataFormat == RTKDataFormat.SBAS38Bit)
                                {
                                    m_ComPort1.WriteLine("rtksource none");
                                }
                                else
                                {
                                    // Example: format Any with ID "5". The bound is 0, so refid
                                    // stays "any", and the command becomes "rtksource auto any"
                                    // even though an ID was given.
                                    if (string.IsNullOrEmpty(m_strReferenceStationID))
                                        m_ComPort1.WriteLine("rtksource auto any");
                                    else
                                        m_ComPort1.WriteLine(string.Format("rtksource {0} {1}",
                                                                            rtkprovider, refid));
                                }
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtksource: " + strResponse);
                                }

                                // The pseudorange source is none for SBAS38Bit and sbas for SBAS.
                                // RTCM types 1/2 and 9/2 use "rtcm". Every other format, including
                                // CMR, Any and RTCM v3, uses "rtk". The last two cases carry
                                // refid.
                                if (m_eRealtimeDataFormat == RTKDataFormat.SBAS38Bit)
                                {
                                    m_ComPort1.WriteLine("psrdiffsource none");
                                }
                                else if (m_eRealtimeDataFormat == RTKDataFormat.SBAS)
                                {
                                    m_ComPort1.WriteLine("psrdiffsource sbas");
                                }
                                else if (m_eRealtimeDataFormat == RTKDataFormat.RTCM_1_2_v2 || m_eRealtimeDataFormat == RTKDataFormat.RTCM_9_2_v2)
                                {
                                    m_ComPort1.WriteLine(string.Format("psrdiffsource {0} {1}",
                                                                        "rtcm", refid));
                                }
                                else
                                {
                                    m_ComPort1.WriteLine(string.Format("psrdiffsource {0} {1}",
                                                                        "rtk", refid));
                                }
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set psrdiffsource: " + strResponse);
                                }
                            }
                            else
                            {
                                // Network types not matched below keep "auto", which is sent as
                                // "rtknetwork auto".
                                string strRTKNetworkType = "auto";

                                switch (m_eNetworkType)
                                {
                                    case RTKNetworkType.FKP:
                                        strRTKNetworkType = "fkp";
                                        break;
                                    case RTKNetworkType.IMAX:
                                        strRTKNetworkType = "imax";
                                        break;
                                    case RTKNetworkType.MAX:
                                        strRTKNetworkType = "max";
                                        break;
                                    case RTKNetworkType.VRS:
                                        strRTKNetworkType = "vrs";
                                        break;
                                }

                                m_ComPort1.WriteLine("rtknetwork " + strRTKNetworkType);
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtknetwork type: " + strResponse);
                                }
                            
                                // Both SBAS formats and an empty ID give "rtksource auto any". A
                                // non-empty ID is sent unchanged with rtkprovider, because the
                                // numeric range check above runs only on the OEM615 path.
                                if (m_eRealtimeDataFormat == RTKDataFormat.SBAS38Bit ||
                                    m_eRealtimeDataFormat == RTKDataFormat.SBAS)
                                {
                                    m_ComPort1.WriteLine("rtksource auto any");
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(m_strReferenceStationID))
                                        m_ComPort1.WriteLine("rtksource auto any");
                                    else
                                        m_ComPort1.WriteLine(string.Format("rtksource {0} {1}",
                                                                            rtkprovider, m_strReferenceStationID));
                                }
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtksource: " + strResponse);
                                }

                                // A pseudorange source is sent here only when an ID is set and
                                // only for RTCM 1/2 or 9/2. All other formats leave it as the
                                // receiver already has it.
                                if (!string.IsNullOrEmpty(m_strReferenceStationID))
                                {
                                    if (m_eRealtimeDataFormat == RTKDataFormat.RTCM_1_2_v2 || m_eRealtimeDataFormat == RTKDataFormat.RTCM_9_2_v2)
                                    {
                                        m_ComPort1.WriteLine(string.Format("psrdiffsource {0} {1}",
                                                                       "rtcm", m_strReferenceStationID));
                                        if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                            && !string.IsNullOrEmpty(strResponse))
                                        {
                                            throw new Exception("Could not set psrdiffsource: " + strResponse);
                                        }
                                    }
                                }
                            }

                            // This block runs for OEM615 and other sensors alike. Whether PPP
                            // commands are sent depends only on IsSubscriptionValid's result.
                            bool hasPPP = IsSubscriptionValid();
                            // Without PPP, the reply to sbascontrol enable is read by the check
                            // after this if/else. With PPP, PPPConvergence and unknown types leave
                            // the pppsource reply to that same check. PPPRealtime and PPPRefined
                            // read the pppsource reply here and leave the pppconvergedcriteria
                            // reply to that check.
                            if (m_eRealtimeDataFormat == RTKDataFormat.Any || 
                                m_eRealtimeDataFormat == RTKDataFormat.SBAS)
                            {
                                if (!hasPPP)
                                    m_ComPort1.WriteLine("sbascontrol enable auto 0 zerototwo");
                                else
                                {
                                    m_ComPort1.WriteLine("pppsource auto");

                                    switch (Type)
                                    {
                                        // default shares the PPPConvergence path, so an
                                        // unrecognized Type sends pppsource auto with no
                                        // convergence criterion.
                                        default:
                                        case PrecisePointPositioningType.PPPConvergence:
                                            break;
                                        case PrecisePointPositioningType.PPPRealtime:
                                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                                && !string.IsNullOrEmpty(strResponse))
                                            {
                                                throw new Exception("Could not set pppsource: " + strResponse);
                                            }
                                            // PPPRealtime sets a horizontal standard deviation
                                            // threshold of 0.15, while PPPRefined below sets 0.60.
                                            m_ComPort1.WriteLine("pppconvergedcriteria horizontal_stddev 0.15");
                                            break;
                                        case PrecisePointPositioningType.PPPRefined:
                                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                                && !string.IsNullOrEmpty(strResponse))
                                            {
                                                throw new Exception("Could not set pppsource: " + strResponse);
                                            }
                                            m_ComPort1.WriteLine("pppconvergedcriteria horizontal_stddev 0.60");
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // For all other formats SBAS is disabled. With PPP, the
                                // sbascontrol reply is read right here, and pppsource none becomes
                                // the command whose reply the following check reads, still
                                // reported under the sbascontrol message.
                                m_ComPort1.WriteLine("sbascontrol disable auto 0 none");
                                if (hasPPP)
                                {
                                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                        && !string.IsNullOrEmpty(strResponse))
                                    {
                                        throw new Exception("Could not set sbascontrol: " + strResponse);
                                    }
                                    m_ComPort1.WriteLine("pppsource none");
                                }
                            }
                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                && !string.IsNullOrEmpty(strResponse))
                            {
                                throw new Exception("Could not set sbascontrol: " + strResponse);
                            }
                            // SBAS38Bit skips both timeout commands. Every other format gets
                            // dgpstimeout 60 and rtktimeout 15, each with its reply checked.
                            if (m_eRealtimeDataFormat != RTKDataFormat.SBAS38Bit)
                            {
                                m_ComPort1.WriteLine("dgpstimeout 60");
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set dgpstimeout: " + strResponse);
                                }

                                m_ComPort1.WriteLine("rtktimeout 15");
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtktimeout: " + strResponse);
                                }
                            }
                            break;
                        }
                    case GNSSDeviceOperationMode.Reference:
                        {
                            string strResponse = "";

                            // A reference station cannot transmit SBAS or Any. SBAS38Bit switches
                            // off the incoming interface, both correction sources and SBAS, then
                            // returns early; the finally block still reattaches the handlers.
                            if (m_eRealtimeDataFormat == RTKDataFormat.SBAS
                                || m_eRealtimeDataFormat == RTKDataFormat.Any)
                                throw new Exception("RTK format not supported to be transmitted from a reference station");
                            else if (m_eRealtimeDataFormat == RTKDataFormat.SBAS38Bit)
                            {
                                m_ComPort1.WriteLine(string.Format("interfacemode {0} none none off",
                                                                m_strNovatelRealtimePort));
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set interfacemode: " + strResponse);
                                }

                                m_ComPort1.WriteLine("rtksource none");
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtksource: " + strResponse);
                                }

                                m_ComPort1.WriteLine("psrdiffsource none");
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set psrdiffsource: " + strResponse);
                                }

                                m_ComPort1.WriteLine("sbascontrol disable auto 0 none");
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set sbascontrol: " + strResponse);
                                }
                                return;
                            }

                            // Every other format opens the realtime port in rtkprovider's format,
                            // then fixes the station position, then starts the correction log, in
                            // that order.
                            m_ComPort1.WriteLine(string.Format("interfacemode {0} {1} none on",
                                                                m_strNovatelRealtimePort, rtkprovider));
                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                && !string.IsNullOrEmpty(strResponse))
                            {
                                throw new Exception("Could not set interfacemode: " + strResponse);
                            }

                            // A fresh NumberFormatInfo is culture-independent, so latitude 47.5 is
                            // written "47.5" and not "47,5". The position is non-null here because
                            // the check at the top rejects Reference mode without one.
                            string strCommand = string.Format(new System.Globalization.NumberFormatInfo(),
                                                               "fix position {0} {1} {2}",
                                                               m_ReferenceStationPosition.Latitude,
                                                               m_ReferenceStationPosition.Longitude,
                                                               m_ReferenceStationPosition.Height);
                            m_ComPort1.WriteLine(strCommand);
                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                && !string.IsNullOrEmpty(strResponse))
                            {
                                throw new Exception("Could not set fix position: " + strResponse);
                            }

                            string rtkstreamMsgName = null;
                            // Each supported format maps to one log message name. CMR formats and
                            // IMAXi27 have no entry and throw here, after interfacemode and fix
                            // position have already been accepted.
                            switch (m_eRealtimeDataFormat)
                            {
                                case RTKDataFormat.RTCM_1_2_v2:
                                    rtkstreamMsgName = "rtcm1";
                                    break;
                                case RTKDataFormat.RTCM_18_19_v2:
                                    rtkstreamMsgName = "rtcm1819";
                                    break;
                                case RTKDataFormat.RTCM_20_21_v2:
                                    rtkstreamMsgName = "rtcm2021";
                                    break;
                                case RTKDataFormat.RTCM_9_2_v2:
                                    rtkstreamMsgName = "rtcm9";
                                    break;
                                case RTKDataFormat.RTCM_v3:
                                    rtkstreamMsgName = "rtcm3";
                                    break;
                                default:
                                    throw new Exception("RTKDataFormat not supported!");
                            }

                            if (rtkstreamMsgName != null)
                            {
                                // Example: RTCM v3 produces "log <port> rtcm3 ontime 1".
                                strCommand = string.Format("log {0} {1} ontime 1",
                                                                m_strNovatelRealtimePort, rtkstreamMsgName);
                                m_ComPort1.WriteLine(strCommand);
                                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse)
                                    && !string.IsNullOrEmpty(strResponse))
                                {
                                    throw new Exception("Could not set rtk stream: " + strResponse);
                                }

                                m_ComPort1.WriteLine("saveconfig");
                            }
                            break;
                        }
                    // Any mode other than Rover or Reference throws only after the format has been
                    // validated; no command has been sent yet at that point.
                    default:
                        throw new Exception("Device operation mode not supported!");
                }
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack; the finally block
                // still restores the handlers.
                log.Debug("SetupRTKMode Exception:" + ex.Message);
                throw;
            }
            finally
            {
                if (bDetachDataReceivedEvents) AttachDataReceivedEvents();
            }
        }

        /// <summary>
        /// Moves the connection-lost subscription from the old port to the new one, so
        /// OnBluetoothConnectionLost only hears from the current port. Setting the same Bluetooth
        /// port again leaves one subscription, not two. Ports that do not implement
        /// IBluetoothPortEvents are assigned without any subscription.
        /// </summary>
        private void SetPort(ALRINOR.Zeno.Ports.IVirtualPort vp)
        {
            if (m_ComPort1 is ALRINOR.Zeno.Ports.IBluetoothPortEvents)
                ((ALRINOR.Zeno.Ports.IBluetoothPortEvents)m_ComPort1).OnConnectionLost -= OnBluetoothConnectionLost;

            m_ComPort1 = vp;
            if (m_ComPort1 is ALRINOR.Zeno.Ports.IBluetoothPortEvents)
                ((ALRINOR.Zeno.Ports.IBluetoothPortEvents)m_ComPort1).OnConnectionLost += OnBluetoothConnectionLost;
        }

        /// <summary>
        /// Resolves the geoid source. The sensor flag takes precedence. Otherwise, a spatial
        /// reference whose datum has a geoid gives File for the model type and Custom for the
        /// offset type. Every other case, including no spatial reference or another geoid type,
        /// stays None.
        /// </summary>
        private void SetGeoidModelType()
        {
            if (m_bUseSensorGeoidModel)
            {
                m_eGeoidModelType = GeoidModelType.GeoidModelSensor;
                return;
            }

            m_eGeoidModelType = GeoidModelType.GeoidModelNone;
            if (m_SpatialReference != null && m_SpatialReference.Datum.Geoid != null)
            {
                if (m_SpatialReference.Datum.Geoid.Type == SpatialReferences.alrinorGeoidModelType.alrinorGeoidModelTypeModel)
                    m_eGeoidModelType = GeoidModelType.GeoidModelFile;
                else if (m_SpatialReference.Datum.Geoid.Type == SpatialReferences.alrinorGeoidModelType.alrinorGeoidModelTypeOffset)
                    m_eGeoidModelType = GeoidModelType.GeoidModelCustom;
            }
            return;
        }

        /// <summary>
        /// Requests one binary receiver-status log and decodes it. Returns null when the port is
        /// closed, when the text reply is rejected, or when any step throws; the exception is
        /// logged and not rethrown. The handlers are restored in finally, even after the early
        /// return.
        /// </summary>
        private NovatelReceiverStatusMessage GetReceiverStatus()
        {
            NovatelReceiverStatusMessage tm = null;
            var bDetachDataReceivedEvents = (m_evhSerialDataReceived != null);

            try
            {
                if (IsPortOpen())
                {
                    if (bDetachDataReceivedEvents) DetachDataReceivedEvents();
                    m_ComPort1.DiscardInBuffer();

                    m_ComPort1.WriteLine("log rxstatusb once");
                    log.Debug("SendCommand: log rxstatusb once");
                    string message;
                    // Unlike in SetupRTKMode, a rejected reply ends the query here whether its
                    // text is empty or not.
                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out message))
                        return null;

                    Byte[] data;
                    // The binary log is read only after the text acknowledgement has been
                    // consumed, so data holds the bytes that follow it.
                    ReceiveBinaryMessage(m_ComPort1, 93, COMMAND_RESPONSE_TIMEOUT, out data);
                
                    NovatelMessage msgHeader;
                    NovatelBinaryMsgFormat.Read(data, out msgHeader);
                    // The decoded message must be a NovatelReceiverStatusMessage. Any other type
                    // throws InvalidCastException, which the catch turns into a null result.
                    tm = (NovatelReceiverStatusMessage)msgHeader;
                }
            }
            catch (Exception ex)
            {
                log.Debug("GetReceiverStatus Exception:" + ex.Message);
            }
            finally
            {
                if (bDetachDataReceivedEvents) AttachDataReceivedEvents();
            }
            return tm;
        }

        /// <summary>
        /// Sets the elevation cutoff. The GPS command is sent only when the angle differs from
        /// GetCutOffAngle's GPS value. It is formatted to one decimal, so 15 becomes "ecutoff
        /// 15.0", and its reply is awaited with a timeout of 10000 but not checked. m_dCutOffAngle
        /// is stored only if nothing threw.
        /// </summary>
        private void SetCutOffAngle(double dCutOffAngle)
        {
            var bDetachDataReceivedEvents = (m_evhSerialDataReceived != null);
            try
            {
                if (bDetachDataReceivedEvents) DetachDataReceivedEvents();
                m_ComPort1.DiscardInBuffer();

                if (dCutOffAngle != GetCutOffAngle(GNSSSystem.GPS))
                {
                    string strCommand = string.Format(new System.Globalization.NumberFormatInfo(),
                                                      "ecutoff {0:0.0}", dCutOffAngle);
                    m_ComPort1.WriteLine(strCommand);
                    log.Debug("SendCommand: " + strCommand);
                    ReceiveResponse(10000);
                }

                // The masked value equals Glonass only when that bit is set in
                // SupportedSatelliteSystems. For non-OEM615 sensors with GLONASS, gloecutoff is
                // sent every time, even when unchanged, and its reply is not checked.
                if (m_eSensorType != GNSSSensorType.OEM615 &&
                    (this.SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                {
                    string strCommand = string.Format(new System.Globalization.NumberFormatInfo(),
                                                      "gloecutoff {0:0.0}", dCutOffAngle);
                    m_ComPort1.WriteLine(strCommand);
                    log.Debug("SendCommand: " + strCommand);
                    ReceiveResponse(COMMAND_RESPONSE_TIMEOUT);
                }

                m_dCutOffAngle = dCutOffAngle;
            }
            catch (Exception ex)
            {
                log.Debug("SetCutOffAngle Exception:" + ex.Message);
                throw;
            }
            finally
            {
                if (bDetachDataReceivedEvents) AttachDataReceivedEvents();
            }
        }

        /// <summary>
        /// Sends pdpfilter enable or disable, then always sends "pdpmode normal auto". Both replies
        /// are read to keep the port in step, but neither is checked, so a rejection does not
        /// raise.
        /// </summary>
        private void SetPDPFilter(bool bEnable)
        {
            var bDetachDataReceivedEvents = (m_evhSerialDataReceived != null);
            try
            {
                if (bDetachDataReceivedEvents) DetachDataReceivedEvents();
                m_ComPort1.DiscardInBuffer();

                string strCommand = bEnable ? "pdpfilter enable" : "pdpfilter disable";
                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);
                ReceiveResponse(COMMAND_RESPONSE_TIMEOUT);

                strCommand = "pdpmode normal auto";
                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);
                ReceiveResponse(COMMAND_RESPONSE_TIMEOUT);
            }
            catch (Exception ex)
            {
                log.Debug("SetPDPFilter Exception:" + ex.Message);
                throw;
            }
            finally
            {
                if (bDetachDataReceivedEvents) AttachDataReceivedEvents();
            }
        }

        /// <summary>
        /// Sends the phase-center offsets and variations for the rover or the base antenna. The
        /// hardware version string chooses the command set: OEM615 gets one long command, OEM7 a
        /// series of shorter ones, and any other hardware gets nothing. Offsets come from
        /// GetOffsets as e, n, u and are sent in north, east, up order, each multiplied by 1000.
        /// Every rejected reply throws NovatelDeviceException carrying the command and the reply.
        /// </summary>
        private void SetAntennaModel(AntennaModel eAntModel, IGNSSAntenna Antenna)
        {
            var bDetachDataReceivedEvents = (m_evhSerialDataReceived != null);
            try
            {
                if (bDetachDataReceivedEvents) DetachDataReceivedEvents();
                m_ComPort1.DiscardInBuffer();

                if (m_Version.strHardwareVersion.IndexOf("OEM615") >= 0)
                {
                    // The rover uses antennamodel and the base uses baseantennamodel. With no
                    // antenna, the command clears the model, for example "antennamodel none none 0
                    // none".
                    string strCommand = eAntModel == AntennaModel.RoverAntenna ? "antennamodel" : "baseantennamodel";
                    if (Antenna == null)
                    {
                        strCommand = string.Format("{0} none none 0 none", strCommand);
                    }
                    else
                    {
                        int index = -1;
                        string strName = Antenna.IGSName;
                        // The name is the IGS name, then Name, then "none". Leading spaces are
                        // trimmed and everything from the first space on is dropped, so "  ABC123
                        // XYZ" becomes "ABC123".
                        if (string.IsNullOrEmpty(strName))
                            strName = Antenna.Name;
                        if (string.IsNullOrEmpty(strName))
                            strName = "none";
                        strName = strName.TrimStart(' ');
                        if ((index = strName.IndexOf(' ')) > 0)
                        {
                            strName = strName.Substring(0, index);
                        }

                        IGNSSAntennaOffsets aoffset;
                        Antenna.GetOffsets(GNSSAntennaType.L1, out aoffset);
                        double e1, n1, u1;
                        aoffset.GetOffsets(out e1, out n1, out u1);
                        Antenna.GetOffsets(GNSSAntennaType.L2, out aoffset);
                        double e2, n2, u2;
                        aoffset.GetOffsets(out e2, out n2, out u2);

                        List<double> pcvl1 = null;
                        List<double> pcvl2 = null;
                        // The antenna must implement IGNSSAntenna2, or this cast throws and the
                        // whole call fails. Variations are used only when they are
                        // azimuth-elevation dependent; otherwise both lists stay null and zeros
                        // are sent.
                        var pcv = ((IGNSSAntenna2)Antenna).PhaseCenterVariations;
                        if (pcv != null && pcv.Type == GNSSPhaseCenterVariationType.AzimuthElevationDependent)
                        {
                            IGNSSAzimuthElevationDependentPCV aedepcv = (IGNSSAzimuthElevationDependentPCV)pcv;
                            aedepcv.GetNGSStandardCorrections(GNSSAntennaType.L1, out pcvl1);
                            aedepcv.GetNGSStandardCorrections(GNSSAntennaType.L2, out pcvl2);
                        }

                        // Layout: prefix, name, "none 0 user", L1 north, east, up, 19 L1 variation
                        // values, L2 north, east, up, then 19 L2 values. For example, an L1 north
                        // offset of 0.0615 is written as 61.5. A variation list that is present
                        // must hold at least 19 entries, since indexes 0 to 18 are read.
                        strCommand = string.Format(new System.Globalization.NumberFormatInfo(),
                                                   "{0} {1} none 0 user {2:0.0} {3:0.0} {4:0.0}",
                                                   strCommand, strName, n1 * 1000.0d, e1 * 1000.0d, u1 * 1000.0d);
                        if (pcvl1 == null)
                        {
                            for (index = 0; index < 19; index++)
                                strCommand = strCommand + " 0.0";
                        }
                        else
                        {
                            for (index = 0; index < 19; index++)
                                strCommand = strCommand + string.Format(
                                    new System.Globalization.NumberFormatInfo(), " {0:0.0}", pcvl1[index]);
                        }

                        strCommand = strCommand + string.Format(
                            new System.Globalization.NumberFormatInfo(), " {0:0.0} {1:0.0} {2:0.0}",
                            n2 * 1000.0d, e2 * 1000.0d, u2 * 1000.0d);

                        if (pcvl2 == null)
                        {
                            for (index = 0; index < 19; index++)
                                strCommand = strCommand + " 0.0";
                        }
                        else
                        {
                            for (index = 0; index < 19; index++)
                                strCommand = strCommand + string.Format(
                                    new System.Globalization.NumberFormatInfo(), " {0:0.0}", pcvl2[index]);
                        }
                    }

                    m_ComPort1.WriteLine(strCommand);
                    log.Debug("SendCommand: " + strCommand);
                    string messageResponse = "";
                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                    {
                        throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                            strCommand, messageResponse);
                    }
                    
                    // For the internal OEM615 rover, the antenna code sets GpsAntennaOperation to
                    // 1 or 2, and other codes leave it unchanged. Any exception here is only
                    // logged, so it does not undo or fail the model command already accepted.
                    if (m_eSensorType == GNSSSensorType.OEM615Internal && eAntModel == AntennaModel.RoverAntenna &&
                        m_deviceService != null)
                    {
                        try
                        {
                            if (Antenna.Code == GNSSAntennaCode.NOV702GG)
                                m_deviceService.GpsAntennaOperation = 1;
                            else if (Antenna.Code == GNSSAntennaCode.NOV702 || Antenna.Code == GNSSAntennaCode.NOV702GGL1)
                                m_deviceService.GpsAntennaOperation = 2;
                        }
                        catch(Exception ex2)
                        {
                            log.Error(ex2);
                        }
                    }
                }
                else if (m_Version.strHardwareVersion.IndexOf("OEM7") >= 0)
                {
                    // When IsSupported returns true, the L-band beam assignment is sent first,
                    // before any antenna command.
                    if (IsSupported())
                    {
                        string strCommand = "assignlbandbeam auto";
                        m_ComPort1.WriteLine(strCommand);
                        log.Debug("SendCommand: " + strCommand);
                        string messageResponse;
                        if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                        {
                            throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                strCommand, messageResponse);
                        }
                    }


                    // With no antenna, only the antenna type is cleared, and no offsets or
                    // variations are sent.
                    if (Antenna == null)
                    {
                        string strCommand = eAntModel == AntennaModel.RoverAntenna ?
                                            "thisantennatype none" : "baseantennatype none";
                        m_ComPort1.WriteLine(strCommand);
                        log.Debug("SendCommand: " + strCommand);
                        string messageResponse;
                        if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                        {
                            throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                strCommand, messageResponse);
                        }
                    }
                    else
                    {
                        // antenna pco
                        IGNSSAntennaOffsets aoff;
                        Antenna.GetOffsets(GNSSAntennaType.L1, out aoff);
                        double E, N, U;
                        aoff.GetOffsets(out E, out N, out U);
                        Antenna.GetOffsets(GNSSAntennaType.L2, out aoff);
                        double l2E, l2N, l2U;
                        aoff.GetOffsets(out l2E, out l2N, out l2U);

                        // Offsets are sent one frequency per command. For example, rover L1
                        // becomes "thisantennapco gpsl1" followed by north, east and up, each
                        // times 1000 with one decimal. L2 follows only after L1 is accepted.
                        string strPrefix = eAntModel == AntennaModel.RoverAntenna ?
                                            "thisantennapco" : "baseantennapco";

                        string strCommand = string.Format(
                                new System.Globalization.NumberFormatInfo(),
                                "{0} gpsl1 {1:0.0} {2:0.0} {3:0.0}",
                                strPrefix, N * 1000.0d, E * 1000.0d, U * 1000.0d);

                        m_ComPort1.WriteLine(strCommand);
                        log.Debug("SendCommand: " + strCommand);
                        string messageResponse;
                        if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                        {
                            throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                strCommand, messageResponse);
                        }

                        strCommand = string.Format(
                                new System.Globalization.NumberFormatInfo(),
                                "{0} gpsl2 {1:0.0} {2:0.0} {3:0.0}",
                                strPrefix, l2N * 1000.0d, l2E * 1000.0d, l2U * 1000.0d);
                        m_ComPort1.WriteLine(strCommand);
                        log.Debug("SendCommand: " + strCommand);
                        if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                        {
                            throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                strCommand, messageResponse);
                        }

                        // antenna pcv/ngs std
                        List<double> l1 = null;
                        List<double> l2 = null;
                        var pcv = ((IGNSSAntenna2)Antenna).PhaseCenterVariations;
                        // Variation commands are sent only for azimuth-elevation dependent
                        // variations, L1 before L2. Each is padded with 19 zeros when its list
                        // comes back null. The L2 list is fetched only after the L1 command has
                        // been accepted.
                        if (pcv != null && pcv.Type == GNSSPhaseCenterVariationType.AzimuthElevationDependent)
                        {
                            IGNSSAzimuthElevationDependentPCV aedepcv = (IGNSSAzimuthElevationDependentPCV)pcv;
                            aedepcv.GetNGSStandardCorrections(GNSSAntennaType.L1, out l1);
                            strCommand = eAntModel == AntennaModel.RoverAntenna ?
                                               "thisantennapcv" : "baseantennapcv";
                            strCommand = strCommand + " gpsl1";
                            if (l1 == null)
                            {
                                for (int i = 0; i < 19; i++)
                                    strCommand = strCommand + " 0.0";
                            }
                            else
                            {
                                for (int i = 0; i < 19; i++)
                                    strCommand = strCommand + string.Format(
                                        new System.Globalization.NumberFormatInfo(),
                                        " {0:0.0}", l1[i]);
                            }

                            m_ComPort1.WriteLine(strCommand);
                            log.Debug("SendCommand: " + strCommand);
                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                            {
                                throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                    strCommand, messageResponse);
                            }

                            aedepcv.GetNGSStandardCorrections(GNSSAntennaType.L2, out l2);
                            strCommand = eAntModel == AntennaModel.RoverAntenna ?
                                               "thisantennapcv" : "baseantennapcv";
                            strCommand = strCommand + " gpsl2";
                            if (l2 == null)
                            {
                                for (int i = 0; i < 19; i++)
                                    strCommand = strCommand + " 0.0";
                            }
                            else
                            {
                                for (int i = 0; i < 19; i++)
                                    strCommand = strCommand + string.Format(
                                        new System.Globalization.NumberFormatInfo(),
                                        " {0:0.0}", l2[i]);
                            }
                            m_ComPort1.WriteLine(strCommand);
                            log.Debug("SendCommand: " + strCommand);
                            if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out messageResponse))
                            {
                                throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaModel,
                                                                    strCommand, messageResponse);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs the failure with its exception and rethrows it; the finally block then
                // reattaches the handlers.
                log.Debug("Failed to set antenna model.", ex);
                throw;
            }
            finally
            {
                if (bDetachDataReceivedEvents) AttachDataReceivedEvents();
            }

        }
    }
}
