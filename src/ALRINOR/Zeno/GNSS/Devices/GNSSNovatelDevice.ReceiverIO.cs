/*
 * Handles the serial exchange with a GNSS receiver. It sends text commands and reads their
 * replies, queries binary logs, routes unsolicited NMEA and binary messages to the positioning,
 * data-logging and satellite-info subsystems, and forwards correction data to the receiver. Every
 * synchronous query first detaches the asynchronous DataReceived handler if one is attached and
 * clears the input buffer. It then writes a command, reads a prompt-terminated text reply through
 * ReceiveResponse and/or a framed binary reply through ReceiveBinaryMessage, and reattaches the
 * handler only if it had detached it. Setters throw when a reply is rejected, while most getters
 * log the failure and return NaN, null or Unknown. Correction bytes either go straight to
 * m_ComPort2 or are buffered across calls, split into RTCM or CMR messages and wrapped in a binary
 * frame in m_byNovatelRTKMsg, whose header Init prepares.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Threading;
using ALRINOR.Zeno.Ports;
using ALRINOR;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.GNSS.NMEA;

using Android.OS;
using Device.Service;
using System.Linq;


namespace ALRINOR.Zeno.GNSS.Devices
{
    internal partial class GNSSNovatelDevice : ISurveyDevice2, IGNSSDevice2, IAlrinorLicense, INovatelLicense, IPrecisePointPositioning, ICoordinateSystemSupport, IGNSSDeviceConfiguration, IGNSSRealtimeConfiguration, IAlrinorAntennaConfiguration, IGNSSDataLoggingSystem, IGNSSPositioningSystem, IGNSSSatelliteInfoSystem, INMEAMessagingSystem, IInspectQualityGates
    {
        /// <summary>
        /// Turns receiver phase-center modelling on or off with a single text command. Unlike the
        /// getters it does not check IsPortOpen first. A rejected or missing reply becomes a
        /// NovatelDeviceException carrying both the command and the reply.
        /// </summary>
        private void SetupPhaseCenterModelling(bool bEnable)
        {
            // A non-null m_evhSerialDataReceived means the async handler is currently subscribed.
            // The flag records whether this call is the one that must detach it and later restore
            // it, so nested calls leave the subscription to the outermost caller.
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (bDetachedDataReceivedEvents)
                {
                    DetachDataReceivedEvents();
                }

                // Drops any bytes already queued so that ReceiveResponse reads the reply to this
                // command rather than output left from earlier streaming or commands.
                m_ComPort1.DiscardInBuffer();

                string strCommand;

                if (bEnable)
                {
                    strCommand = "rtkantenna arp enable";
                }
                else
                {
                    strCommand = "rtkantenna unknown disable";
                }

                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);

                string strResponse = "";

                // ReceiveResponse returns an empty string on timeout or when no '<' reply marker
                // is found, and CheckResponse decides whether the reply text counts as acceptance.
                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse))
                {
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.SetPhaseCenterModel, strCommand, strResponse);
                }
            }
            catch (System.Exception exe)
            {
                // The exception is logged and then rethrown with a bare throw, so the caller still
                // sees the original exception and stack trace while the finally block restores the
                // handler.
                log.Debug("SetupPhaseCenterModelling Exception:" + exe.Message);
                throw;
            }
            finally
            {
                // The handler is reattached only if this method detached it, so a caller that had
                // already detached it keeps control of the subscription.
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }
        }

        /// <summary>
        /// Selects a receiver channel configuration by its numeric enum value and caches it in
        /// m_eChannelConfiguration, but only once the receiver has confirmed it. Failures throw
        /// NovatelDeviceException.
        /// </summary>
        private void SetChannelConfiguration(GNSSChannelConfig eChannelConfig)
        {
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (bDetachedDataReceivedEvents)
                {
                    DetachDataReceivedEvents();
                }

                m_ComPort1.DiscardInBuffer();

                // The enum is written as its unsigned integer value, so a configuration whose enum
                // value is 3 produces the command "selectchanconfig 3".
                string strCommand = string.Format("selectchanconfig {0}", unchecked((uint)eChannelConfig));

                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);

                bool bCommandOk = false;
                string strResponse = "";
                string strBuf = ReceiveResponse(COMMAND_RESPONSE_TIMEOUT);

                // An empty reply does not count as failure. Instead the configuration is read back
                // and compared. GetChannelConfiguration runs while the handler is already detached
                // here, so its own finally does not reattach it, and this method's finally does
                // that.
                if (strBuf == null || strBuf.Length == 0)
                {
                    // selectchanconfig problem for clone
                    bCommandOk = (eChannelConfig == GetChannelConfiguration());
                }
                else
                {
                    bCommandOk = CheckResponse(strBuf, out strResponse);
                }

                if (!bCommandOk)
                {
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.SetChannelConfig, strCommand, strResponse);
                }

                // The cached value is updated only after confirmation. On any failure the
                // exception skips this line and the previous cached configuration stays in place.
                m_eChannelConfiguration = eChannelConfig;
            }
            catch (System.Exception exe)
            {
                log.Debug("SetChannelConfiguration Exception:" + exe.Message);
                throw;
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }
        }

        /// <summary>
        /// Switches all GLONASS channels between automatic assignment and idle with one command,
        /// throwing NovatelDeviceException if the reply is not accepted.
        /// </summary>
        private void EnableGlonassSatellites(bool bEnable)
        {
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (bDetachedDataReceivedEvents)
                {
                    DetachDataReceivedEvents();
                }

                m_ComPort1.DiscardInBuffer();

                // true gives "assignall glonass auto" and false gives "assignall glonass idle".
                string strCommand = string.Format("assignall glonass {0}", bEnable ? "auto" : "idle");
                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);

                string strResponse = "";

                if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse))
                {
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.ConfigureSatSystem, strCommand, strResponse);
                }
            }
            catch (System.Exception exe)
            {
                log.Debug("EnableGlonassSatellites Exception:" + exe.Message);
                throw;
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }
        }

        /// <summary>
        /// Reads the elevation cut-off angle for GPS or GLONASS from a one-shot binary log. It
        /// returns NaN when the port is closed, the system is unsupported, the read times out or
        /// the reply cannot be parsed or cast, because every exception is caught and only logged
        /// here.
        /// </summary>
        private double GetCutOffAngle(GNSSSystem eSystem)
        {
            double dCutOffAngle = double.NaN;
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                // When the port is closed no command is sent and the handler is not detached, so
                // the finally has nothing to undo beyond the flag check.
                if (IsPortOpen())
                {
                    if (bDetachedDataReceivedEvents)
                    {
                        DetachDataReceivedEvents();
                    }

                    m_ComPort1.DiscardInBuffer();

                    byte[] byBuf;
                    string strLogType;
                    if (eSystem == GNSSSystem.GPS)
                    {
                        strLogType = "ecutoffb";
                    }
                    else if (eSystem == GNSSSystem.Glonass)
                    {
                        strLogType = "gloecutoffb";
                    }
                    else
                    {
                        // This exception is caught by the catch below, so callers asking for
                        // another system simply get NaN rather than an exception.
                        throw new NotSupportedException();
                    }

                    m_ComPort1.WriteLine("log " + strLogType + " once");
                    log.Debug("SendCommand: log " + strLogType);
                    // No text acknowledgement is read first. The binary reader skips everything
                    // until a matching header and message ID arrive, and it waits four times the
                    // usual command timeout.
                    ReceiveBinaryMessage(m_ComPort1, 50, COMMAND_RESPONSE_TIMEOUT * 4, out byBuf);

                    NovatelMessage _Message;
                    NovatelBinaryMsgFormat.Read(byBuf, out _Message);
                    // If the parsed message is of another type the cast throws, and the catch
                    // turns that into a NaN result.
                    dCutOffAngle = ((NovatelCutOffAngleMessage)_Message).fCutOffAngle;
                }
            }
            catch (System.Exception exe)
            {
                log.Debug("GetCutoffAngle Exception:" + exe.Message);
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }

            return dCutOffAngle;
        }

        /// <summary>
        /// Requests a single binary info log and returns it parsed, or null when the port is closed
        /// or any step fails. Failures are logged at error level instead of debug.
        /// </summary>
        private NovatelTerraStarInfoMessage GetTerraStarInfo()
        {
            NovatelTerraStarInfoMessage TerraStarInfo = null;
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (IsPortOpen())
                {
                    if (bDetachedDataReceivedEvents)
                    {
                        DetachDataReceivedEvents();
                    }

                    m_ComPort1.DiscardInBuffer();

                    m_ComPort1.WriteLine("log terrastarinfob once");

                    byte[] byBuf;
                    // The reply is read directly as binary without first consuming a text
                    // acknowledgement, and the reader discards bytes until the expected header and
                    // ID are found.
                    ReceiveBinaryMessage(m_ComPort1, 1719, COMMAND_RESPONSE_TIMEOUT, out byBuf);

                    NovatelMessage _Message;
                    NovatelBinaryMsgFormat.Read(byBuf, out _Message);
                    TerraStarInfo = (NovatelTerraStarInfoMessage)_Message;
                }
            }
            catch (System.Exception exe)
            {
                log.Error(exe);
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }

            return TerraStarInfo;
        }

        /// <summary>
        /// Queries the active channel configuration through a one-shot binary log. It returns
        /// GNSSChannelConfig.Unknown when the port is closed, the text acknowledgement is rejected,
        /// or reading and parsing fail.
        /// </summary>
        private GNSSChannelConfig GetChannelConfiguration()
        {
            GNSSChannelConfig eChannelConfig = GNSSChannelConfig.Unknown;
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (IsPortOpen())
                {
                    if (bDetachedDataReceivedEvents)
                    {
                        DetachDataReceivedEvents();
                    }

                    m_ComPort1.DiscardInBuffer();

                    m_ComPort1.WriteLine("log chanconfiglistb once");
                    log.Debug("SendCommand: chanconfiglistb");

                    string strResponse;
                    // The text acknowledgement must be accepted before the binary reply is read.
                    // On rejection the early return still passes through finally, so the handler
                    // is reattached.
                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse))
                    {
                        return eChannelConfig;
                    }
                    byte[] byBuf;
                    ReceiveBinaryMessage(m_ComPort1, 1148, COMMAND_RESPONSE_TIMEOUT, out byBuf);

                    NovatelMessage _Message;
                    NovatelBinaryMsgFormat.Read(byBuf, out _Message);
                    // The raw configuration byte is cast straight to the enum, so a value with no
                    // named member passes through as an unnamed enum value rather than Unknown.
                    eChannelConfig = (GNSSChannelConfig)((NovatelChannelConfigMessage)_Message).byConfigurationType;
                }
            }
            catch (System.Exception exe)
            {
                log.Debug("GetChannelConfiguration Exception:" + exe.Message);
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }

            return eChannelConfig;
        }

        /// <summary>
        /// Asks the receiver for its antenna type log and maps the raw byte to an antenna
        /// configuration, returning Unknown for a closed port, a rejected acknowledgement, any
        /// failure or any unmapped code.
        /// </summary>
        private AlrinorAntennaConfigType GetGSPEAntennaType()
        {
            AlrinorAntennaConfigType eAlrinorAntennaType = AlrinorAntennaConfigType.Unknown;
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (IsPortOpen())
                {
                    if (bDetachedDataReceivedEvents)
                    {
                        DetachDataReceivedEvents();
                    }

                    m_ComPort1.DiscardInBuffer();

                    m_ComPort1.WriteLine("log atxtypeb once");
                    log.Debug("SendCommand: atxtypeb");

                    string strResponse;
                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse))
                    {
                        return eAlrinorAntennaType;
                    }

                    byte[] byBuf;
                    ReceiveBinaryMessage(m_ComPort1, 1147, COMMAND_RESPONSE_TIMEOUT, out byBuf);
                    NovatelMessage _Message;
                    NovatelBinaryMsgFormat.Read(byBuf, out _Message);
                    int nAntennaType = (int)((NovatelAntennaTypeMessage)_Message).byAntennaType;
                    // Only codes 100 and 101 are mapped, to GPSOnly and GPSAndGlonass
                    // respectively. Every other byte value falls to Unknown.
                    switch (nAntennaType)
                    {
                        case 100:
                            eAlrinorAntennaType = AlrinorAntennaConfigType.GPSOnly;
                            break;
                        case 101:
                            eAlrinorAntennaType = AlrinorAntennaConfigType.GPSAndGlonass;
                            break;
                        default:
                            eAlrinorAntennaType = AlrinorAntennaConfigType.Unknown;
                            break;
                    }
                }
            }
            catch (System.Exception exe)
            {
                log.Debug("GetAntennaType Exception:" + exe.Message);
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }

            return eAlrinorAntennaType;
        }

        /// <summary>
        /// Maps an output rate enum to frequency in hertz. Rates slower than once a second come out
        /// as fractions, so EveryFiveSeconds gives 0.2 Hz, a 5-second period.
        /// </summary>
        private double ConvertDataRateToHz(OutputDataRate eDataRate)
        {
            double dRateHz = 1.0;
            switch (eDataRate)
            {
                case OutputDataRate.HundertPerSecond:
                    dRateHz = 100.0;
                    break;
                case OutputDataRate.FiftyPerSecond:
                    dRateHz = 50.0;
                    break;
                case OutputDataRate.TwentyPerSecond:
                    dRateHz = 20.0;
                    break;
                case OutputDataRate.TenPerSecond:
                    dRateHz = 10.0;
                    break;
                case OutputDataRate.FivePerSecond:
                    dRateHz = 5.0;
                    break;
                case OutputDataRate.TwoPerSecond:
                    dRateHz = 2.0;
                    break;
                case OutputDataRate.OnePerSecond:
                    dRateHz = 1.0;
                    break;
                case OutputDataRate.EveryFiveSeconds:
                    dRateHz = 0.2;
                    break;
                case OutputDataRate.EveryTenSeconds:
                    dRateHz = 0.1;
                    break;
                case OutputDataRate.EveryTwentySeconds:
                    dRateHz = 0.05;
                    break;
                case OutputDataRate.EveryFiftySeconds:
                    dRateHz = 0.02;
                    break;
                case OutputDataRate.EveryHundredSeconds:
                    dRateHz = 0.01;
                    break;
                // Any enum value without a case keeps the initial 1.0 Hz.
                default:
                    break;
            }
            return dRateHz;
        }

        /// <summary>
        /// FieldPC sensors are fixed at 5 Hz. Otherwise the seventh character of the model name
        /// selects the rate. A missing version, a shorter model name or an unlisted character gives
        /// 1 Hz.
        /// </summary>
        private OutputDataRate GetSupportedPositionDataRate()
        {
            if (m_eSensorType == GNSSSensorType.NovatelFieldPC)
            {
                return OutputDataRate.FivePerSecond;
            }

            OutputDataRate eMinDataRate = OutputDataRate.OnePerSecond;

            // strModel is read without a null check, so a non-null m_Version must carry a non-null
            // model string. The length test keeps index 6 in range.
            if (m_Version != null && m_Version.strModel.Length >= 7)
            {
                switch (m_Version.strModel[6])
                {
                    case '1':
                        eMinDataRate = OutputDataRate.OnePerSecond;
                        break;
                    case '5':
                        eMinDataRate = OutputDataRate.FivePerSecond;
                        break;
                    case 'X':
                        eMinDataRate = OutputDataRate.TenPerSecond;
                        break;
                    case 'T':
                        eMinDataRate = OutputDataRate.TwentyPerSecond;
                        break;
                    case 'F':
                        eMinDataRate = OutputDataRate.FiftyPerSecond;
                        break;
                    case 'C':
                        eMinDataRate = OutputDataRate.HundertPerSecond;
                        break;
                    default:
                        eMinDataRate = OutputDataRate.OnePerSecond;
                        break;
                }
            }

            return eMinDataRate;
        }

        /// <summary>
        /// Reads the receiver's version record from a one-shot binary log. It returns null when the
        /// port is closed, the acknowledgement is rejected, an exception occurs or the parsed
        /// message is not a version message.
        /// </summary>
        internal NovatelVersionMessage GetVersion()
        {
            NovatelVersionMessage Version = null;
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            try
            {
                if (IsPortOpen())
                {
                    if (bDetachedDataReceivedEvents)
                    {
                        DetachDataReceivedEvents();
                    }

                    m_ComPort1.DiscardInBuffer();

                    m_ComPort1.WriteLine("log versionb once");
                    log.Debug("SendCommand: versionb");

                    string strResponse;
                    if (!CheckResponse(ReceiveResponse(COMMAND_RESPONSE_TIMEOUT), out strResponse))
                    {
                        return null;
                    }

                    byte[] byBuf;
                    ReceiveBinaryMessage(m_ComPort1, 37, COMMAND_RESPONSE_TIMEOUT, out byBuf);
                    NovatelMessage _Message;
                    NovatelBinaryMsgFormat.Read(byBuf, out _Message);
                    // The as cast yields null instead of throwing when the parsed message is of a
                    // different type.
                    Version = _Message as NovatelVersionMessage;
                }
            }
            catch (System.Exception exe)
            {
                log.Debug("GetVersion Exception:" + exe.Message);
            }
            finally
            {
                if (bDetachedDataReceivedEvents)
                {
                    AttachDataReceivedEvents();
                }
            }

            return Version;
        }



        /// <summary>
        /// Collects the authorization codes reported by the receiver. It first stops all logging on
        /// this port so that streamed output does not mix with the reply, then requests the codes
        /// in ASCII and reads one further line, which holds the quoted codes. Parsing errors from
        /// that read are logged and leave the buffer as last assigned.
        /// </summary>
        private string[] GetAllAuthCodes()
        {
            bool bDetachedDataReceivedEvents = m_evhSerialDataReceived != null;
            if (bDetachedDataReceivedEvents)
            {
                DetachDataReceivedEvents();
            }

            //send unlogall this port
            SendCommand("unlogall thisport", COMMAND_RESPONSE_TIMEOUT);

            string strBuf = "";
            try
            {
                // The first SendCommand result is only logged. The ReadLine that follows, with the
                // command timeout applied, fetches the line that is actually parsed for codes.
                strBuf = SendCommand("log authcodesa", COMMAND_RESPONSE_TIMEOUT);
                log.Debug(strBuf);
                m_ComPort1.ReadTimeout = COMMAND_RESPONSE_TIMEOUT;
                strBuf = m_ComPort1.ReadLine();
                log.Debug("authcodes response length: " + (strBuf == null ? 0 : strBuf.Length));
            }
            catch (System.Exception exe)
            {
                log.Error(exe);
            }
            List<string> lstKeys = new List<string>();
            // Each match is a double-quoted run of uppercase letters, digits and commas.
            // match.Value still includes both quote characters at this point.
            Regex regex = new Regex("\"([A-Z0-9,]*)\"", RegexOptions.CultureInvariant);
            log.Debug("#########  MATCHES #######");

            foreach (Match match in regex.Matches(strBuf))
            {
                // Because the quotes are counted, the 44-character threshold keeps only codes of
                // at least 42 characters. Shorter quoted fields are only logged, and the kept
                // value has its quotes trimmed.
                if (match.Value.Length >= 44)
                {
                    lstKeys.Add(match.Value.Trim('"'));
                }
                log.Debug("authkey length: " + match.Value.Length);
            }

            // The handler is restored here, after parsing, and only if this method detached it.
            if (bDetachedDataReceivedEvents)
            {
                AttachDataReceivedEvents();
            }

            return lstKeys.ToArray();
        }


        /// <summary>
        /// Derives an antenna code from the version record. The model-name test for "GSPE" takes
        /// priority over the hardware-version tests. "OEM615" and "OEM7" hardware yield a code only
        /// for the specific sensor types listed, and any other sensor type or a null Version stays
        /// Unknown.
        /// </summary>
        private GNSSAntennaCode GetAntennaCodeFromVersion(NovatelVersionMessage Version)
        {
            GNSSAntennaCode eAntennaCodeFromVersion = GNSSAntennaCode.Unknown;

            if (Version != null)
            {
                if (Version.strModel.IndexOf("GSPE") >= 0)
                {
                    eAntennaCodeFromVersion = GNSSAntennaCode.MNA1_GSPE;
                }
                else if (Version.strHardwareVersion.IndexOf("ME4GIS") >= 0)
                {
                    eAntennaCodeFromVersion = GNSSAntennaCode.ME4GIS_Internal;
                }
                else if (Version.strHardwareVersion.IndexOf("OEM615") >= 0)
                {
                    // For this hardware string the result depends on m_eSensorType as set in Init.
                    // A sensor type not matched by these three branches leaves the code Unknown.
                    if (m_eSensorType == GNSSSensorType.NovatelReceiver_VeriposExtended)
                    {
                        eAntennaCodeFromVersion = GNSSAntennaCode.Receiver_VeriposExtended;
                    }
                    else if (m_eSensorType == GNSSSensorType.NovatelReceiver_VeripostRTK)
                    {
                        eAntennaCodeFromVersion = GNSSAntennaCode.Receiver_VeripostRTK;
                    }
                    else if (m_eSensorType == GNSSSensorType.NovatelReceiver_VeripostRTK9)
                    {
                        eAntennaCodeFromVersion = GNSSAntennaCode.AlrinorReceiver_VeripostRTK9;
                    }
                }
                else if (Version.strHardwareVersion.IndexOf("OEM7") >= 0)
                {
                    if (m_eSensorType == GNSSSensorType.NovatelReceiver_VeripostJ23D)
                    {
                        eAntennaCodeFromVersion = GNSSAntennaCode.Receiver_VeripostJ23D;
                    }
                }
                else
                {
                    eAntennaCodeFromVersion = GNSSAntennaCode.Unknown;
                }
            }
            return eAntennaCodeFromVersion;
        }

        /// <summary>
        /// Entry point for each unsolicited NMEA sentence. Messages are dropped once
        /// m_bBetaLicenseExpired is set, and every exception is swallowed so a bad sentence cannot
        /// escape the caller.
        /// </summary>
        private void OnNMEAMessage(string strMsg)
        {
            try
            {
                if (m_bBetaLicenseExpired)
                {
                    return;
                }

                INMEAMessage _Message;
                // The messaging subsystem parses the sentence and hands back the parsed message,
                // which is then passed to the satellite-info subsystem.
                NMEAMessagingSystem_OnNMEAMessage(strMsg, out _Message);
                GNSSSatelliteInfoSystem_OnNMEAMessage(_Message);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Entry point for each unsolicited binary message. It drops the message when the beta
        /// license has expired or the frame does not parse, applies antenna switching for the
        /// FieldPC sensor type, and then hands the parsed message to the positioning, data-logging
        /// and satellite-info subsystems in that order.
        /// </summary>
        private void OnBinaryMessage(byte[] byMsgBuffer)
        {
            try
            {
                if (m_bBetaLicenseExpired)
                {
                    return;
                }

                NovatelMessage _Message;
                if (!NovatelBinaryMsgFormat.Read(byMsgBuffer, out _Message))
                {
                    return;
                }

                MessageType eMsgType = _Message.Type;
                // For the FieldPC sensor type only, a receiver status event on status word 1, bit
                // 5 switches RoverAntenna. Event type 0 selects MNA0_GPSIMU and any other event
                // type selects MNA1_GSPE.
                if (eMsgType == MessageType.ReceiverStatusEvent && m_eSensorType == GNSSSensorType.NovatelFieldPC)
                {
                    NovatelReceiverStatusEventMessage AntMessage = (NovatelReceiverStatusEventMessage)_Message;
                    if ((AntMessage.ulStatusWord == 1u) && (AntMessage.ulBitPosition == 5u))
                    {
                        if (AntMessage.ulEventType == 0u)
                        {
                            this.RoverAntenna = new GNSSAntenna(GNSSAntennaCode.MNA0_GPSIMU);
                        }
                        else
                        {
                            this.RoverAntenna = new GNSSAntenna(GNSSAntennaCode.MNA1_GSPE);
                        }
                    }
                }

                GNSSPositioningSystem_OnBinaryMessage(_Message);
                GNSSDataLoggingSystem_OnBinaryMessage(_Message);
                GNSSSatelliteInfoSystem_OnBinaryMessage(_Message);
            }
            catch (System.Exception exe)
            {
                // Exceptions from parsing or from any subsystem handler are logged with their
                // stack trace and not rethrown, so one faulty message does not affect later ones.
                log.DebugFormat("OnBinaryMessage exception: {0}\r\nStackTrace: {1}", exe.Message, exe.StackTrace);
            }
        }

        /// <summary>
        /// Prepares the device for use. It stores the sensor type and log file, initializes NMEA
        /// messaging, builds the fixed header of the outgoing correction frame and caches the
        /// correction-data delegate. It then looks up the platform device service. Service lookup
        /// failures are logged and do not stop initialization.
        /// </summary>
        void Init(GNSSSensorType eSensorToBeConnected, string strLogFile)
        {
            this.m_eSensorType = eSensorToBeConnected;
            Logfile = strLogFile;

            InitNMEAMessagingSystem();

            // The outgoing frame starts with s_byHeaderBin. Byte 3 is set to 28, the header
            // length, which is also the offset where SendRTKMessage places the payload.
            s_byHeaderBin.CopyTo(m_byNovatelRTKMsg, 0);
            m_byNovatelRTKMsg[3] = (byte)28;
            m_byNovatelRTKMsg[7] = (byte)0x40;//Now, we only support data received by virtual serial port

            m_evhCorrectionDataReceived = OnCorrectionDataReceived;

            // Initialize iBlaze.
            try
            {
                // The service lookup runs only when SystemInfo reports the matching platform. If
                // GetService returns null, m_deviceService is left unassigned.
                if (ALRINOR.Zeno.SystemInfo.IsZeno20())
                {
                    IBinder service = ServiceManager.GetService("DeviceService");

                    if (service != null)
                    {
                        m_deviceService = DeviceServiceStub.AsInterface(service);
                    }
                    else
                    {
                        log.Debug("Device is not a Zeno20.");
                    }
                }
            }
            catch (System.Exception exeIBlazeFailed)
            {
                log.Error(null, exeIBlazeFailed);
            }
        }

        /// <summary>
        /// Looks for one complete correction message starting at nRawDataIndex. It tries RTCM v3,
        /// then RTCM v2, then CMR, and the first format that matches wins. byMsgID is filled only
        /// by the RTCM v2 check. Any exception yields false with the default outputs.
        /// </summary>
        private bool SearchRTKMessage(byte[] byRawData, int nRawDataLength, int nRawDataIndex, out int nMsgStartIndex, out int nMsgLength, out RTKDataFormat eDataFormat, out byte byMsgID)
        {
            byMsgID = 0x00;
            nMsgLength = 0;
            nMsgStartIndex = -1;
            eDataFormat = RTKDataFormat.None;
            try
            {
                if (ContainsRtcmV3(byRawData, nRawDataLength, nRawDataIndex, out nMsgStartIndex, out nMsgLength))
                {
                    eDataFormat = RTKDataFormat.RTCM_v3;
                }
                else if (ContainsRtcmV2(byRawData, nRawDataLength, nRawDataIndex, out nMsgStartIndex, out nMsgLength, out byMsgID))
                {
                    eDataFormat = RTKDataFormat.RTCM_1_2_v2;
                }
                else if (ContainsCMR(byRawData, nRawDataLength, nRawDataIndex, out nMsgStartIndex, out nMsgLength))
                {
                    eDataFormat = RTKDataFormat.CMR;
                }

                if (eDataFormat != RTKDataFormat.None)
                {
                    // A match is accepted only if it lies fully inside the valid data. For
                    // example, a start of 90 with length 20 in 100 valid bytes would end at 110,
                    // so it is rejected as None.
                    if (nMsgStartIndex < 0 || nMsgLength < 0 || (nMsgStartIndex + nMsgLength) > nRawDataLength)
                    {
                        eDataFormat = RTKDataFormat.None;
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return eDataFormat != RTKDataFormat.None;
        }

        /// <summary>
        /// Wraps one raw correction message in a binary frame in m_byNovatelRTKMsg and writes it to
        /// m_ComPort1. The frame is the 28-byte header, then the payload, then a 4-byte CRC. The
        /// shared buffer is overwritten on each call.
        /// </summary>
        private unsafe void SendRTKMessage(byte[] byRawData, int Index, int nLength, RTKDataFormat eDataFormat)
        {
            // Out-of-range indexes, a payload too long for the 16-bit length field, or a frame
            // that would not fit in m_byNovatelRTKMsg are logged and dropped without writing
            // anything.
            if (byRawData == null || Index < 0 || nLength < 0 || nLength > ushort.MaxValue ||
                Index + nLength > byRawData.Length || 28 + nLength + sizeof(uint) > m_byNovatelRTKMsg.Length)
            {
                log.Debug(string.Format("RTK message length out of range: {0}", nLength));
                return;
            }

            // The payload length goes into bytes 8 and 9 through a pointer write, which uses the
            // machine's native byte order.
            fixed (byte* pbyPtrLength = &m_byNovatelRTKMsg[8])
            {
                *((ushort*)pbyPtrLength) = (ushort)nLength;
            }

            ushort unMsgID = 0;
            if (eDataFormat == RTKDataFormat.CMR || eDataFormat == RTKDataFormat.OMNISTAR)
            {
                unMsgID = 103;//Cmr message
            }
            else if (eDataFormat == RTKDataFormat.RTCM_v3)
            {
                unMsgID = 776;//RTCMV3 Message
            }
            else if (eDataFormat == RTKDataFormat.RTCM_1_2_v2 || eDataFormat == RTKDataFormat.RtcmV2Sz || eDataFormat == RTKDataFormat.RTCM_18_19_v2 || eDataFormat == RTKDataFormat.RtcmV23)
            {
                unMsgID = 108;//RTCMV2 Message
            }
            else
            {
                // Formats with no frame ID mapping are dropped here, after the length field has
                // already been written but before anything is sent.
                return;
            }

            fixed (byte* pbyPtrMsgType = &m_byNovatelRTKMsg[4])
            {
                *((ushort*)pbyPtrMsgType) = unMsgID; //Message Id
            }

            // The payload starts at offset 28, directly after the header whose length Init wrote
            // into byte 3.
            for (int i = 0; i < nLength; i++)
            {
                m_byNovatelRTKMsg[28 + i] = byRawData[i + Index]; //RTK Payload
            }

            byte[] byCrc32 = new byte[4];

            // For a 50-byte RTCM v3 message, the CRC is computed over the first 78 bytes and
            // stored at bytes 78 to 81, and 82 bytes are written to the port.
            int nMsgLength = 28 + nLength;

            fixed (byte* pbyPtr = &byCrc32[0])
            {
                *((uint*)pbyPtr) = (uint)CRC32.ComputeCRCValue(m_byNovatelRTKMsg, nMsgLength); //CRC
                for (int i = 0; i < sizeof(uint); i++)
                {
                    m_byNovatelRTKMsg[nMsgLength + i] = *(pbyPtr + i);
                }
            }
            m_ComPort1.WriteBytes(m_byNovatelRTKMsg, 0, nMsgLength + sizeof(uint));
        }

        /// <summary>
        /// Reacts to a lost Bluetooth link only when m_ComPort1 is a Bluetooth port whose numeric
        /// address matches the reported address. In that case it disconnects first and then raises
        /// OnConnectionLost, if anything is subscribed.
        /// </summary>
        private void OnBluetoothConnectionLost(string strName, string strAddress)
        {
            IBluetoothPort blt = m_ComPort1 as IBluetoothPort;
            if (blt != null && blt.Address == SysUtil.ConvertBluetoothAddressToLong(strAddress))
            {
                Disconnect();
                if (OnConnectionLost != null)
                {
                    OnConnectionLost();
                }
            }
        }

        /// <summary>
        /// Receives correction data. With a second port open, the raw bytes are copied straight to
        /// it. Otherwise the bytes are split into messages and each is framed for m_ComPort1, with
        /// partial trailing bytes kept in m_byRTKMsgBuffer until the next call. Exceptions are
        /// logged at info level and not rethrown.
        /// </summary>
        private void OnCorrectionDataReceived(byte[] Data, int DataLength)
        {
            try
            {
                if (Data != null)
                {
                    if (m_ComPort2 == null)
                    {
                        if (m_ComPort1 == null || m_ComPort1.IsOpen == false)
                        {
                            return;
                        }

                        // When m_bw1 is set, every incoming chunk is written to it in full before
                        // any parsing.
                        if (m_bw1 != null)
                        {
                            m_bw1.Write(Data, 0, DataLength);
                        }

                        byte[] byDataBufferPointer = null;
                        int nTotalBytes = m_nBytesInRTKMsgBuffer + DataLength;
                        int nSearchStartIndex = 0;
                        int nDataBufferPointerLength;

                        // Overflow counts how far leftover plus new bytes would reach past
                        // RTK_BUFFER_SIZE. A total exactly equal to the size also counts, as 0
                        // overflow bytes but not as "below" the size.
                        int nOverflowBytes = nTotalBytes < RTK_BUFFER_SIZE ? 0 : nTotalBytes - RTK_BUFFER_SIZE;

                        // With no leftover, or when the combined data would overflow, the search
                        // runs directly on the incoming array and any leftover bytes are
                        // discarded. Otherwise the new bytes are appended after the leftover and
                        // the search runs on m_byRTKMsgBuffer.
                        if (m_nBytesInRTKMsgBuffer == 0 || nOverflowBytes > 0)
                        {
                            byDataBufferPointer = Data;
                            nDataBufferPointerLength = DataLength;

                            if (nOverflowBytes > 0)
                            {
                                log.Debug(string.Format("Overflow: {0}/{1}", nTotalBytes, nDataBufferPointerLength));
                            }
                        }
                        else
                        {
                            // Copy new data into buffer.
                            Array.Copy(Data, 0, m_byRTKMsgBuffer, m_nBytesInRTKMsgBuffer, DataLength);

                            byDataBufferPointer = m_byRTKMsgBuffer;
                            nDataBufferPointerLength = m_nBytesInRTKMsgBuffer + DataLength;
                        }

                        int nMsgStartIndex;
                        int nMsgLength;

                        // reset buffer count so if anything fails to fit in the previous buffer, then we dont want any old stuff left
                        m_nBytesInRTKMsgBuffer = 0;

                        // If there is something that couldn't fit in one buffer, then loop back again
                        do
                        {
                            byte byMsgID = 0x00;
                            RTKDataFormat eDataFormat;
                            if (SearchRTKMessage(byDataBufferPointer, nDataBufferPointerLength, nSearchStartIndex, out nMsgStartIndex, out nMsgLength, out eDataFormat, out byMsgID))
                            {
                                bool bDiscard = false;
                                // RTCM v2 filtering keeps state across calls. Until a type 20 or
                                // 21 message has been seen, every v2 message is forwarded. Once
                                // one has been seen, types 23 and 24 are dropped.
                                if (eDataFormat == RTKDataFormat.RTCM_1_2_v2)
                                {
                                    if (m_bRTCMMsg2021Received == false)
                                    {
                                        m_bRTCMMsg2021Received = (byMsgID == 20 || byMsgID == 21);
                                    }
                                    else
                                    {
                                        bDiscard = (byMsgID == 23 || byMsgID == 24);
                                    }
                                }

                                if (!bDiscard)
                                {
                                    SendRTKMessage(byDataBufferPointer, nMsgStartIndex, nMsgLength, eDataFormat);
                                }

                                // The search resumes just after the message, so a 300-byte chunk
                                // with a 200-byte message at offset 0 continues searching at 200.
                                nSearchStartIndex = nMsgStartIndex + nMsgLength; //Find next msg
                            }
                            else //No msg found in this part  of stream
                            {
                                // The unparsed tail from nSearchStartIndex to the end becomes the
                                // new leftover. In the example above, the 100 bytes from 200 to
                                // 299 are kept.
                                m_nBytesInRTKMsgBuffer = nDataBufferPointerLength - nSearchStartIndex;
                                // When nothing was found from the start of m_byRTKMsgBuffer
                                // itself, its contents already sit at index 0, so the leftover
                                // count is kept and no copy is needed.
                                if (nSearchStartIndex == 0 && byDataBufferPointer == m_byRTKMsgBuffer)
                                {
                                    break;
                                }
                                // If the tail is longer than the buffer, only its last
                                // m_byRTKMsgBuffer.Length bytes are kept and the older bytes are
                                // dropped.
                                if (m_nBytesInRTKMsgBuffer > m_byRTKMsgBuffer.Length)
                                {
                                    nSearchStartIndex += m_nBytesInRTKMsgBuffer - m_byRTKMsgBuffer.Length;
                                    m_nBytesInRTKMsgBuffer = m_byRTKMsgBuffer.Length;
                                }
                                for (int i = 0; i < m_nBytesInRTKMsgBuffer; i++)
                                {
                                    m_byRTKMsgBuffer[i] = byDataBufferPointer[i + nSearchStartIndex];
                                }

                                break;
                            }

                        } while (nSearchStartIndex < nDataBufferPointerLength);
                    }
                    else
                    {
                        // With a second port, data is passed through unparsed and only while that
                        // port is open. Closed-port data is silently dropped.
                        if (m_ComPort2.IsOpen)
                        {
                            m_ComPort2.WriteBytes(Data, 0, DataLength);
                        }
                    }
                }
            }
            catch (System.Exception exe)
            {
                log.Info("Exception: " + exe.Message + exe.StackTrace);
            }
        }

        /// <summary>
        /// Subscribes OnSerialDataReceived to m_ComPort1 only when no handler is recorded, so
        /// repeated calls cannot subscribe it twice. It signals m_SerialDataReceivedSyncEvent
        /// before subscribing. Exceptions, including a failed cast of m_ComPort1, are swallowed.
        /// </summary>
        private void AttachDataReceivedEvents()
        {
            try
            {
                //Need to reattached all the events that were detached
                if (m_evhSerialDataReceived == null)
                {
                    m_SerialDataReceivedSyncEvent.Set();
                    m_evhSerialDataReceived = OnSerialDataReceived;
                    ((IVirtualPortEvents)m_ComPort1).DataReceived += m_evhSerialDataReceived;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Clears m_SerialDataReceivedSyncEvent before unsubscribing and then nulls the field, so
        /// m_evhSerialDataReceived serves as the attached flag that every query tests.
        /// </summary>
        private void DetachDataReceivedEvents()
        {
            //Need to detach Device events as the msg is this method are async and only return when received or not recevied within COMMAND_RESPONSE_TIMEOUT
            //If the Device events are not detached they will keep trying to read from serial port simultaneously and cause problems
            try
            {
                if (m_evhSerialDataReceived != null)
                {
                    m_SerialDataReceivedSyncEvent.Reset();
                    ((IVirtualPortEvents)m_ComPort1).DataReceived -= m_evhSerialDataReceived;
                    m_evhSerialDataReceived = null;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reads one text reply ending in the receiver's prompt and returns it from the last '&lt;'
        /// onward, including the appended prompt. It returns an empty string on timeout or when no
        /// '&lt;' is present. The port read timeout is temporarily set to nTimeout and restored
        /// afterwards.
        /// </summary>
        private string ReceiveResponse(int nTimeout)
        {
            string strPolledResponse = "";
            int nOldReadTimeout = m_ComPort1.ReadTimeout;
            if (nOldReadTimeout != nTimeout)
            {
                m_ComPort1.ReadTimeout = nTimeout;
            }
            try
            {
                // The first successful read learns the prompt. Reading up to "]" and taking the
                // text from the last '[' turns "<OK\r\n[COM1" into the prompt "[COM1]" and the
                // reply "<OK\r\n". Later reads stop at that learned prompt.
                if (string.IsNullOrEmpty(m_strNovatelPrompt))
                {
                    strPolledResponse = m_ComPort1.ReadTo("]");

                    int nIndex = strPolledResponse.LastIndexOf('[');
                    if (nIndex >= 0)
                    {
                        m_strNovatelPrompt = strPolledResponse.Substring(nIndex) + "]";
                    }

                    strPolledResponse = strPolledResponse.Substring(0, nIndex);

                }
                else
                {
                    strPolledResponse = m_ComPort1.ReadTo(m_strNovatelPrompt);
                }

                // The prompt is appended back because ReadTo consumes the delimiter without
                // returning it, so the returned reply ends with the prompt.
                strPolledResponse = strPolledResponse + m_strNovatelPrompt;
            }
            catch (System.Exception exe)
            {
                log.Debug("ReceiveResponse: " + exe.Message);
            }
            finally
            {
                if (nOldReadTimeout != nTimeout)
                {
                    m_ComPort1.ReadTimeout = nOldReadTimeout;
                }
            }

            if (strPolledResponse.Length == 0)
            {
                log.Debug("ReceiveResponse: Timeout");
            }
            else
            {
                // Text before the last '<', such as echoed command characters, is discarded.
                // Trailing characters from s_arrNewLine are then trimmed.
                int nIndex = strPolledResponse.LastIndexOf('<');
                if (nIndex < 0)
                {
                    log.Debug("ReceiveResponse < not read: " + strPolledResponse);
                    strPolledResponse = "";
                }
                else
                {
                    strPolledResponse = strPolledResponse.Substring(nIndex, strPolledResponse.Length - nIndex);
                    strPolledResponse = strPolledResponse.TrimEnd(s_arrNewLine);
                }
                log.Debug("ReceiveResponse: " + strPolledResponse);
            }

            return strPolledResponse;
        }

        /// <summary>
        /// Reads bytes from Port until it has a complete binary frame with the requested message
        /// ID, then returns a copy in byBuf. It throws TimeoutException when nTimeout milliseconds
        /// pass, and throws a plain Exception when the frame is incomplete or has the wrong ID.
        /// Bytes are assembled in the shared m_byBuffer2.
        /// </summary>
        private unsafe void ReceiveBinaryMessage(IVirtualPort Port, ushort unMsgID, int nTimeout, out byte[] byBuf)
        {
            int nReadPos = 0;
            bool bTimedOut = false;

            ushort unMessageLength;

            ushort unMsgID_Actual = 0;

            // The starting target is one byte past the sync pattern, so the loop keeps reading
            // after a header match until the real length is known from bytes 3, 8 and 9.
            unMessageLength = (ushort)(s_byHeaderBin.Length + 1);

            try
            {
                long nStartTime = ALRINOR.SystemUtilities.SysUtil.GetTickCount();
                while ((nReadPos < unMessageLength) && !bTimedOut)
                {

                    byte byChar = 0x00;
                    bool isReadSuccess = false;

                    try
                    {
                        // A failed byte read is logged and the loop continues, so repeated
                        // failures end only when the elapsed-time check reports a timeout.
                        byChar = (byte)Port.ReadByte();
                        isReadSuccess = true;
                    }
                    catch (System.Exception e)
                    {
                        log.Debug(e.Message, e);
                    }

                    // Elapsed time is measured from the first read, with 1 ms added. If the tick
                    // counter wrapped, Int32.MaxValue is used as the wrap point. For example, a
                    // start of 1000 and a tick of 1499 gives 500 ms, which times out a 500 ms
                    // limit.
                    long nEndTime = ALRINOR.SystemUtilities.SysUtil.GetTickCount() + 1;
                    long nElapsedMillisecs;
                    if (nEndTime >= nStartTime)
                    {
                        nElapsedMillisecs = nEndTime - nStartTime;
                    }
                    else
                    {
                        nElapsedMillisecs = (nEndTime + (System.Int32.MaxValue - nStartTime));
                    }

                    if (nElapsedMillisecs >= nTimeout)
                    {
                        bTimedOut = true;
                        continue;
                    }
                    if (isReadSuccess)
                    {
                        // During the sync-pattern match each byte must equal the pattern byte at
                        // the same position. A mismatch restarts the match at position 0 without
                        // testing the current byte as a new start.
                        if (nReadPos++ < s_byHeaderBin.Length) //Header Search
                        {
                            if (byChar != s_byHeaderBin[nReadPos - 1])
                            {
                                nReadPos = 0;
                            }
                            else if (nReadPos >= s_byHeaderBin.Length)
                            {
                                for (int i = 0; i < s_byHeaderBin.Length; i++)
                                {
                                    m_byBuffer2[i] = s_byHeaderBin[i];
                                }
                            }
                        }
                        else //Header already found or stray \n were read
                        {
                            m_byBuffer2[nReadPos - 1] = byChar;

                            // Byte index 3 holds the header length, the same slot Init fills with
                            // 28 for outgoing frames. It replaces the provisional target length.
                            if (nReadPos == 4)
                            {
                                unMessageLength = byChar;//header length
                            }

                            else if (nReadPos == 6)
                            {
                                // Bytes 4 and 5 are read as the message ID in native byte order. A
                                // different ID restarts the sync search while leaving the target
                                // length as already set.
                                fixed (byte* pbyMsgID = &m_byBuffer2[4])
                                {
                                    unMsgID_Actual = *(ushort*)pbyMsgID;
                                }

                                if (unMsgID != unMsgID_Actual)
                                {
                                    nReadPos = 0;
                                }
                            }
                            else if (nReadPos == 10)
                            {
                                // The payload length from bytes 8 and 9 is added to the header
                                // length, and 4 more bytes are added for the CRC. A 28-byte header
                                // with a 100-byte payload gives a target of 132 bytes.
                                fixed (byte* pbyMsgLen = &m_byBuffer2[8])
                                {
                                    unMessageLength += *(ushort*)pbyMsgLen;
                                }

                                unMessageLength = (ushort)(unMessageLength + sizeof(int));

                                // A target longer than m_byBuffer2 or shorter than the bytes
                                // already read is rejected, and the search restarts with the
                                // provisional length.
                                if (unMessageLength > m_byBuffer2.Length || unMessageLength < nReadPos)
                                {
                                    nReadPos = 0;
                                    unMessageLength = (ushort)(s_byHeaderBin.Length + 1);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                log.Debug(e.Message, e);
                log.Debug("Port.ReadTimeout: " + Port.ReadTimeout);
            }

            byBuf = null;
            // byBuf is set to null before either throw, so callers catching the exception never
            // see a partially filled buffer.
            if (bTimedOut)
            {
                log.Debug("ReceiveBinaryMessage timed out");

                throw new TimeoutException();
            }

            // This catches a loop that ended without timing out but with a short frame or an ID
            // that does not match.
            if (nReadPos != unMessageLength || unMsgID != unMsgID_Actual)
            {
                throw new System.Exception();
            }

            // The frame is copied out of the shared m_byBuffer2, so a later read does not alter
            // the returned array.
            byBuf = new byte[unMessageLength];
            Array.Copy(m_byBuffer2, byBuf, unMessageLength);
        }
    }
}
