/*
 * Turns each NMEA sentence from the receiver into a parsed message. GGA, GSA and GST messages are
 * rewritten to reflect the limits-exceeded state, the chosen geoid model, the datum transformation
 * and the current position estimate. Each result goes to the logging ports and to OnNewNMEAMessage
 * subscribers, and a GIS4000 sensor also gets it back through "send usb1/usb3" commands. Each GGA
 * can also yield extra GGQ and LLQ sentences. The rest of the code exposes NMEA logging settings
 * as NMEALoggingInfo entries in m_lstMsgLogInfo. Start, stop and state queries are handed to
 * StartLoggingEx, StopLoggingEx and IsLogging.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


using ALRINOR.Zeno.SurveyDevices;

using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.NMEA;

using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

using ALRINOR.Zeno.Utilities;

using log4net;


namespace ALRINOR.Zeno.GNSS.Devices
{
    internal partial class GNSSNovatelDevice : ISurveyDevice2, ISurveyDevice, ISurveyDeviceInfo, IGNSSDevice2, IGNSSDevice, IGNSSDeviceEvents, IGNSSDeviceStatus,
        IAlrinorLicense, INovatelLicense, IPrecisePointPositioning, ICoordinateSystemSupport, IGNSSDeviceConfiguration, IGNSSRealtimeConfiguration,
        IAlrinorAntennaConfiguration, ISurveyDeviceEvents2, ISurveyDeviceEvents, IGNSSDataLoggingSystem, IGNSSDataLoggingSystemEvents,
        IGNSSPositioningSystem, IGNSSPositioningSystemEvents, IGNSSSatelliteInfoSystem, IGNSSSatelliteInfoSystemEvents,
        INMEAMessagingSystem, INMEAMessagingSystemEvents, IInspectQualityGates
    {
        /// <summary>
        /// Says where orthometric heights come from; Custom and File make the GGA handler project
        /// the position and rewrite the GGA height and undulation.
        /// </summary>
        private enum GeoidModelType
        {
            GeoidModelNone = 0,     // No Geoid model
            GeoidModelSensor = 1,   // Internal sensor Geoid model
            GeoidModelCustom = 2,   // Geoid model coefficients
            GeoidModelFile = 3,     // Use SpatialReference object Geoid model
        }

        private static char[] s_arrNewLine = new char[] { '\r', '\n' };

        private static string s_strHeaderNMEA = "$G";
        private static byte[] s_byHeaderBin = new byte[] { 0xaa, 0x44, 0x12 };

        public enum AntennaModel { RoverAntenna, ReferenceAntenna }

        /// <summary>
        /// This is the Bluetooth Serial Port Profile service class UUID.
        /// </summary>
        private static readonly Guid s_guidSerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // scalar code of the unit meter
        private const int c_nScalarCodeMeter = 101;

        #region Reference position data
        /// <summary>
        /// A geographic position with a standard deviation for each axis; latitude is in degrees,
        /// as the field comment says.
        /// </summary>
        private struct GEOCOORD
        {
            public double dLatitude;    // degree
            public double dLongitude;
            public double dHeight;
            public double dStdDevLatitude;
            public double dStdDevLongitude;
            public double dStdDevHeight;

            public GEOCOORD(double dLat, double dLong, double dHgt,
                            double dStdDevLat, double dStdDevLong, double dStdDevHgt)
            {
                dLatitude = dLat;
                dLongitude = dLong;
                dHeight = dHgt;
                dStdDevLatitude = dStdDevLat;
                dStdDevLongitude = dStdDevLong;
                dStdDevHeight = dStdDevHgt;
            }
        }
        #endregion
        #region NMEA messaging
        /// <summary>
        /// Holds room for exactly one supported format.
        /// </summary>
        private static GNSSMessageFormat[] s_SupportedMessageFormats = new GNSSMessageFormat[1];

        /// <summary>
        /// Raised with the parsed message for every forwarded sentence, and again for each GGQ or
        /// LLQ message derived from a GGA.
        /// </summary>
        public event NMEAMessagingSystemEvents.OnNewNMEAMessageEventHandler OnNewNMEAMessage;

        /// <summary>
        /// Parses strMsg, adjusts the message, then forwards it. The outer catch swallows every
        /// exception, so a failure anywhere drops the sentence without logging it. msgNMEA stays
        /// null when parsing fails or throws.
        /// </summary>
        private void NMEAMessagingSystem_OnNMEAMessage(string strMsg, out INMEAMessage msgNMEA)
        {
            msgNMEA = null;

            try
            {
                // A null result means the text was not a recognised sentence, so nothing is logged
                // or raised for it.
                msgNMEA = NMEAMessage.CreateObject(strMsg);
                if (msgNMEA == null)
                    return;

                // Runs before the type switch, so every message type carries an invalid position
                // while limits are exceeded.
                if (m_bLimitsExceeded)
                    ((NMEAMessage)msgNMEA).InvalidatePosition();
                LLQMessage msgLLQ = null;
                double dHgt = Double.NaN;

                switch (msgNMEA.MessageType)
                {
                    // bProvidingModify decides whether strMsg is replaced by the text regenerated
                    // from the modified message fields.
                    case NMEAMessageType.GGA:
                        // indicator if we have a limits exceed here, but with providing
                        // modified position (RTK rejection)
                        bool bProvidingModify = false;

                        GGAMessage msgGGA = msgNMEA as GGAMessage;
                        if (m_bLimitsExceeded)
                        {
                            bProvidingModify = true;
                            msgGGA.InvalidatePosition();
                            // With limits exceeded, the LLQ is copied from the invalidated GGA and
                            // no projection is done.
                            if (m_bLogLLQMsg)
                                msgLLQ = new LLQMessage(msgGGA);
                        }
                        else
                        {
                            try
                            {
                                // Adds the undulation to the GGA height to get an ellipsoidal
                                // height. Example: Height 400.0 and undulation 48.5 give dHgt
                                // 448.5. A NaN undulation leaves the height as reported.
                                dHgt = Double.IsNaN(msgGGA.GeoidUndulation)
                                           ? msgGGA.Height
                                           : msgGGA.Height + msgGGA.GeoidUndulation;

                                // A PSRKlobuchar solution forces the regenerated text to be
                                // forwarded, even if no projection changes the message.
                                if (msgGGA.PositionSolution == NMEAPosSolutionType.PSRKlobuchar)
                                    bProvidingModify = true;

                                // Projects only when an output needs it: LLQ always does; GGA only
                                // with a Custom or File geoid; GGQ with those geoids or a datum
                                // transformation.
                                if (m_bLogLLQMsg ||
                                    (m_bLogGGAMsg &&
                                     (m_eGeoidModelType == GeoidModelType.GeoidModelCustom ||
                                      m_eGeoidModelType == GeoidModelType.GeoidModelFile)) ||
                                    (m_bLogGGQMsg &&
                                     (m_eGeoidModelType == GeoidModelType.GeoidModelCustom ||
                                      m_eGeoidModelType == GeoidModelType.GeoidModelFile ||
                                      m_DatumTransformation != null)))
                                {
                                    if (m_SpatialReference == null)
                                    {
                                        // The debug note is left out when GGQ logging is on and no
                                        // geoid model is set.
                                        if (!(m_bLogGGQMsg && m_eGeoidModelType == GeoidModelType.GeoidModelNone))
                                        {
                                            log.Debug("GGA/GGQ or LLQ message could not be modified because there is no SpatialReference set.");
                                        }
                                    }
                                    else
                                    {
                                        double[] arrResult = new double[3];
                                        // The input is ordered longitude, latitude, height,
                                        // matching the x, y, z order handed to Project.
                                        double[] arrPointIn = { msgGGA.Longitude, msgGGA.Latitude, dHgt };
                                        // temporary workaround to fix problem with scaling in TransformationPipeline
                                        if (Double.IsNaN(arrPointIn[0]) || Double.IsNaN(arrPointIn[1]))
                                        {
                                            throw new Exception("no position");
                                        }

                                        alrinorPointType eProjPointType = m_bLogLLQMsg ? alrinorPointType.alrinorPointTypeProjected : alrinorPointType.alrinorPointTypeProjected;
                                        // Asks for an orthometric height when the target height
                                        // kind is orthometric or the geoid is Custom or File;
                                        // otherwise asks for an ellipsoidal one.
                                        eProjPointType |=
                                            m_eTrfHeightKind == alrinorHeightKind.alrinorHeightKindOrthometric
                                            || m_eGeoidModelType == GeoidModelType.GeoidModelCustom
                                            || m_eGeoidModelType == GeoidModelType.GeoidModelFile
                                                ? alrinorPointType.alrinorPointTypeOrthometricHeight
                                                : alrinorPointType.alrinorPointTypeEllipsoidalHeight;

                                        // Fills arrResult by transforming the WGS84 geographic
                                        // ellipsoidal point into m_SpatialReference, applying
                                        // m_DatumTransformation when one is set.
                                        m_CrdSysWGS84.Project(alrinorPointType.alrinorPointTypeGeographicEllipsoidal,
                                                                 eProjPointType,
                                                                 m_SpatialReference, m_DatumTransformation,
                                                                 arrPointIn, arrResult);

                                        if (m_bLogLLQMsg)
                                        {
                                            msgLLQ = new LLQMessage(msgGGA);

                                            IScalarReference pUnitZ = m_SpatialReference.ZUnit;
                                            IScalarReference pUnitXY = m_SpatialReference.XYUnit;

                                            // Only axes whose unit is not meter go through Convert
                                            // with the meter unit. m_UnitMeter is created on first
                                            // need and reused after that.
                                            if (pUnitXY.Code != c_nScalarCodeMeter || pUnitZ.Code != c_nScalarCodeMeter)
                                            {
                                                if (m_UnitMeter == null)
                                                {
                                                    IScalarReferenceFactory f = new ScalarReferenceFactoryClass();
                                                    m_UnitMeter = f.GetScalarReferenceByType(c_nScalarCodeMeter);
                                                }

                                                if (pUnitXY.Code != c_nScalarCodeMeter)
                                                {
                                                    arrResult[0] = pUnitXY.Convert(arrResult[0], m_UnitMeter);
                                                    arrResult[1] = pUnitXY.Convert(arrResult[1], m_UnitMeter);
                                                }

                                                if (pUnitZ.Code != c_nScalarCodeMeter)
                                                {
                                                    arrResult[2] = pUnitZ.Convert(arrResult[2], m_UnitMeter);
                                                }
                                            }

                                            // With the sensor geoid, the projected height is
                                            // replaced by the GGA Height field.
                                            if (m_eGeoidModelType == GeoidModelType.GeoidModelSensor)
                                            {
                                                // Height is in ellipsoidal height -> same as in GGA message
                                                arrResult[2] = msgGGA.Height;
                                            }

                                            msgLLQ.SetCoordinates(ref arrResult);
                                        }

                                        // Rewrites the GGA height with the projected height, and
                                        // the undulation with the difference from dHgt. Example:
                                        // dHgt 448.5 and projected 400.2 give undulation 48.3.
                                        if (m_eTrfHeightKind == alrinorHeightKind.alrinorHeightKindOrthometric
                                            || m_eGeoidModelType == GeoidModelType.GeoidModelCustom
                                            || m_eGeoidModelType == GeoidModelType.GeoidModelFile)
                                        {
                                            bProvidingModify = true;
                                            msgGGA.Height = arrResult[2];
                                            msgGGA.GeoidUndulation = dHgt - arrResult[2];
                                        }
                                        else if (m_eGeoidModelType == GeoidModelType.GeoidModelNone)
                                        {
                                            // With no geoid model, dHgt takes the projected
                                            // height, which GGQ uses later.
                                            dHgt = arrResult[2];
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any projection failure, including the thrown "no position",
                                // still produces an LLQ, but its position is invalidated.
                                if (m_bLogLLQMsg)
                                {
                                    msgLLQ = new LLQMessage(msgGGA);
                                    msgLLQ.InvalidatePosition();
                                }
                                log.Debug("Failed to project the WGS84 coordinates. Possible reason: interpolation on geoid model and/or CSCS model failed.");
                            }
                        }
                        if (bProvidingModify)
                            strMsg = msgNMEA.Message;

                        // The GIS4000 gets the sentence echoed to usb1 and usb3. CRLF is stripped
                        // so the quoted text stays one command line.
                        if (m_eSensorType == GNSSSensorType.GNSSSensorType_GIS4000)
                        {
                            SendCommand(
                                String.Format("send usb1 \"{0}\"", strMsg.Replace("\r\n", "")));
                            SendCommand(
                                String.Format("send usb3 \"{0}\"", strMsg.Replace("\r\n", "")));
                        }

                        break;

                    case NMEAMessageType.GSA:
                        // position invalid ->  no-fix
                        if (m_bLimitsExceeded)
                        {
                            // While limits are exceeded, the fix type is set to NotAvailable and
                            // the regenerated text is forwarded.
                            GSAMessage msgGSA = msgNMEA as GSAMessage;
                            if (msgGSA != null)
                            {
                                msgGSA.PosFixType = NMEAPosFixType.NotAvailable;
                                strMsg = msgNMEA.Message;
                            }
                        }
                        break;

                    case NMEAMessageType.GST:
                        GSTMessage msgGST = msgNMEA as GSTMessage;
                        // Overwrites the receiver's GST deviations with those of the current
                        // position estimate; left untouched when there is none.
                        if (msgGST != null && m_CurrentPosition != null)
                        {
                            msgGST.StdDevLat = m_CurrentPosition.StdDevLatitude;
                            msgGST.StdDevLon = m_CurrentPosition.StdDevLongitude;
                            msgGST.StdDevHeight = m_CurrentPosition.StdDevHeight;
                            strMsg = msgNMEA.Message;

                            if (m_eSensorType == GNSSSensorType.GNSSSensorType_GIS4000)
                            {
                                SendCommand(
                                    String.Format("send usb1 \"{0}\"", strMsg.Replace("\r\n", "")));
                                SendCommand(
                                    String.Format("send usb3 \"{0}\"", strMsg.Replace("\r\n", "")));
                            }
                        }
                        break;

                }

                // GGA sentences are forwarded only when GGA logging is enabled; every other type
                // is always forwarded. Ports get the text, possibly rewritten, before subscribers
                // get the parsed object.
                if (m_bLogGGAMsg || msgNMEA.MessageType != NMEAMessageType.GGA)
                {
                    foreach (INMEALoggingPort port in m_nmeaLoggingPorts)
                        port.WriteLine(strMsg);

                    if (OnNewNMEAMessage != null)
                        OnNewNMEAMessage(msgNMEA);
                }

                // GGQ and LLQ are derived even when the GGA itself is not forwarded.
                if (msgNMEA.MessageType == NMEAMessageType.GGA)
                {
                    GGQMessage msgGGQ = null;
                    if (m_bLogGGQMsg)
                    {
                        // GGQ is built from the GGA after the changes above. With limits exceeded
                        // it keeps the invalid content and gets no 3D deviation.
                        msgGGQ = new GGQMessage(msgNMEA as GGAMessage);

                        if (!m_bLimitsExceeded)
                        {
                            if (m_CurrentPosition != null)
                                msgGGQ.StdDev3D = m_CurrentPosition.StdDevPos3D;
                            // dHgt is here either the ellipsoidal height from the GGA, or the
                            // projected height set during projection.
                            if (m_eGeoidModelType == GeoidModelType.GeoidModelNone)
                                msgGGQ.Height = dHgt;
                        }
                    }

                    // LLQ gets the 3D deviation even when limits are exceeded, as long as a
                    // current position exists.
                    if (msgLLQ != null && m_CurrentPosition != null)
                        msgLLQ.StdDev3D = m_CurrentPosition.StdDevPos3D;

                    // GGQ is always written before LLQ; the device echo and the event below keep
                    // the same order.
                    foreach (INMEALoggingPort port in m_nmeaLoggingPorts)
                    {
                        if (msgGGQ != null)
                            port.WriteLine(msgGGQ.Message);
                        if (msgLLQ != null)
                            port.WriteLine(msgLLQ.Message);
                    }

                    if (m_eSensorType == GNSSSensorType.GNSSSensorType_GIS4000)
                    {
                        if (msgGGQ != null)
                        {
                            string strTmp = msgGGQ.Message.Replace("\r\n", "");
                            SendCommand(String.Format("send usb1 \"{0}\"", strTmp));
                            SendCommand(String.Format("send usb3 \"{0}\"", strTmp));
                        }

                        if (msgLLQ != null)
                        {
                            string strTmp = msgLLQ.Message.Replace("\r\n", "");
                            SendCommand(String.Format("send usb1 \"{0}\"", strTmp));
                            SendCommand(String.Format("send usb3 \"{0}\"", strTmp));
                        }
                    }

                    if (OnNewNMEAMessage != null)
                    {
                        if (msgGGQ != null)
                            OnNewNMEAMessage(msgGGQ);
                        if (msgLLQ != null)
                            OnNewNMEAMessage(msgLLQ);
                    }
                }
            }
            catch (Exception)
            {
                // message invalid
            }
        }

        /// Logging info for a message
        private class NMEALoggingInfo : INMEALoggingInfo, IComparable
        {
            #region Contructors
            /// <summary>
            /// Leaves the logging rate at NaN, which means no rate is set.
            /// </summary>
            public NMEALoggingInfo(NMEAMessageType Type)
            {
                m_NMEAMessageType = Type;
            }

            public NMEALoggingInfo(NMEAMessageType Type, double dRate)
            {
                m_dLoggingRate = dRate;
                m_NMEAMessageType = Type;
            }

            /// <summary>
            /// Only the class itself can create an entry without a message type.
            /// </summary>
            private NMEALoggingInfo()
            {
            }
            #endregion

            #region Public members
            public bool Logging
            {
                get { return m_bIsLogging; }
                set { m_bIsLogging = value; }
            }

            /// <summary>
            /// Maps the message type to the receiver's log name. Types not listed get an empty
            /// string.
            /// </summary>
            public string GetCommand(NovatelVersionMessage msgVersion)
            {
                // for GSE FW version we have to add long on position
                string strCmd = "";
                switch (m_NMEAMessageType)
                {
                    case NMEAMessageType.GGA:
                        // GGA uses "gpggalong" when the model contains "GSPE" or the hardware
                        // version contains "ME4GIS" or "OEM615"; otherwise it uses "gpgga".
                        strCmd = (msgVersion.strModel.IndexOf("GSPE") < 0) &&
                                 (msgVersion.strHardwareVersion.IndexOf("ME4GIS") < 0) &&
                                 (msgVersion.strHardwareVersion.IndexOf("OEM615") < 0)
                                     ? "gpgga"
                                     : "gpggalong";
                        break;
                    case NMEAMessageType.GLL:
                        strCmd = "gpgll";
                        break;
                    case NMEAMessageType.GSA:
                        strCmd = "gpgsa";
                        break;
                    case NMEAMessageType.GSV:
                        strCmd = "gpgsv";
                        break;
                    case NMEAMessageType.RMC:
                        strCmd = "gprmc";
                        break;
                    case NMEAMessageType.VTG:
                        strCmd = "gpvtg";
                        break;
                    case NMEAMessageType.GST:
                        strCmd = "gpgst";
                        break;
                    default:
                        break;
                }
                return strCmd;
            }

            /// <summary>
            /// Two entries are equal when their message types match. CompareTo casts obj, so any
            /// other type, or null, throws instead of returning false.
            /// </summary>
            public override bool Equals(object obj)
            {
                return CompareTo(obj) == 0;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            #endregion

            #region INMEALoggingInfo Members

            public bool IsLogging()
            {
                return m_bIsLogging;
            }

            /// <summary>
            /// NaN stands for no rate; SetLoggingRate does not restart logging for it.
            /// </summary>
            public double LoggingRate
            {
                get { return m_dLoggingRate; }
                set { m_dLoggingRate = value; }
            }

            public NMEAMessageType MessageType
            {
                get { return m_NMEAMessageType; }
                set { m_NMEAMessageType = value; }
            }

            #endregion

            #region IComparable Members

            /// <summary>
            /// Orders entries by the numeric value of their message type enum; rate and logging
            /// state are ignored.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (m_NMEAMessageType < ((NMEALoggingInfo)obj).m_NMEAMessageType)
                    return -1;
                else if (m_NMEAMessageType > ((NMEALoggingInfo)obj).m_NMEAMessageType)
                    return 1;

                return 0;
            }

            #endregion

            #region Private members
            private bool m_bIsLogging;
            private double m_dLoggingRate = double.NaN;
            private NMEAMessageType m_NMEAMessageType;
            #endregion
        }

        /// <summary>
        /// The getter returns a fresh array, or null when there are no ports, so callers cannot
        /// change the internal list through it.
        /// </summary>
        INMEALoggingPort[] INMEAMessagingSystem.LoggingPorts
        {
            get
            {
                // always return a non-dynamic copy as array, null otherwise
                INMEALoggingPort[] arrPorts = null;
                int nCount = (m_nmeaLoggingPorts == null) ? 0 : m_nmeaLoggingPorts.Count;
                if (nCount > 0)
                {
                    arrPorts = new INMEALoggingPort[nCount];
                    for (int i = 0; i < nCount; ++i)
                    {
                        arrPorts[i] = m_nmeaLoggingPorts[i];
                    }
                }
                return arrPorts;
            }
            set
            {
                INMEALoggingPort[] arrPorts = value;
                // Replaces the whole list with a copy of the given array; later changes to that
                // array are not seen. A null value throws at Length.
                m_nmeaLoggingPorts = new List<INMEALoggingPort>();
                for (int i = 0; i < arrPorts.Length; ++i)
                {
                    m_nmeaLoggingPorts.Add(arrPorts[i]);
                }
            }
        }

        bool INMEAMessagingSystem.IsLogging()
        {
            // Passes null instead of a list of message types.
            return IsLogging(null);
        }

        bool INMEAMessagingSystem.IsLogging(NMEAMessageType eMsgType)
        {
            // Wraps the single type in a one-element array for the shared IsLogging overload.
            NMEAMessageType[] types = { eMsgType };
            return IsLogging(types);
        }

        void INMEAMessagingSystem.StopLogging()
        {
            StopLoggingEx();
        }

        void INMEAMessagingSystem.StopLogging(NMEAMessageType eMsgType)
        {
            StopLoggingEx(eMsgType);
        }

        void INMEAMessagingSystem.StartLogging()
        {
            StartLoggingEx();
        }

        void INMEAMessagingSystem.StartLogging(NMEAMessageType eMsgType)
        {
            StartLoggingEx(eMsgType);
        }

        /// <summary>
        /// Acts on the first entry for MsgType only when the rate changes. If it was logging,
        /// logging is stopped, the rate stored, and logging restarted unless the new rate is NaN.
        /// Example: GGA logging at 1.0, set to 0.5, gives stop, store, start. Set to NaN, it stays
        /// stopped. An unlisted type changes nothing.
        /// </summary>
        void INMEAMessagingSystem.SetLoggingRate(NMEAMessageType MsgType, double Rate)
        {
            foreach(NMEALoggingInfo i in m_lstMsgLogInfo)
            {
                if (MsgType == i.MessageType && i.LoggingRate != Rate)
                {
                    bool bIsLogging = i.IsLogging();
                    if (bIsLogging)
                        ((INMEAMessagingSystem)this).StopLogging(MsgType);

                    i.LoggingRate = Rate;

                    // NaN never equals itself, so setting NaN when the rate is already NaN still
                    // stops logging.
                    if (bIsLogging && !double.IsNaN(Rate))
                        ((INMEAMessagingSystem)this).StartLogging(MsgType);

                    break;
                }
            }

        }

        /// <summary>
        /// Returns the first entry for the type, or null when the type is not listed.
        /// </summary>
        INMEALoggingInfo INMEAMessagingSystem.GetLoggingInfo(NMEAMessageType MsgType)
        {
            INMEALoggingInfo li = null;
            foreach(NMEALoggingInfo i in m_lstMsgLogInfo)
            {
                if (MsgType == i.MessageType)
                {
                    li = i;
                    break;
                }
            }

            return li;
        }

        IEnumerable<INMEALoggingInfo> INMEAMessagingSystem.GetLoggingInfo()
        {
            // The returned list is new, but it holds the same entry objects, so changes made
            // through them change the device state.
            return m_lstMsgLogInfo.ConvertAll<INMEALoggingInfo>(ConvertToINMEALoggingInfo);
        }

        private INMEALoggingInfo ConvertToINMEALoggingInfo(NMEALoggingInfo li)
        {
            return li;
        }

        #endregion
        #region IQualityGates

        /// <summary>
        /// A plain field accessor; the inspector is stored and returned unchanged.
        /// </summary>
        public IQualityGatesInspector QualityGatesInspector
        {
            get
            {
                return m_QualityGatesInspector;
            }
            set
            {
                m_QualityGatesInspector = value;
            }
        }


        #endregion
    }
}
