using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Runtime.InteropServices;

using log4net;

using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.Ports;
using Device.Service;
using static ALRINOR.Zeno.Devices.Utilities;

namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Represents the NovAtel GNSS Device
    /// </summary>
    internal partial class GNSSNovatelDevice : ISurveyDevice2, ISurveyDevice, ISurveyDeviceInfo, IGNSSDevice2, IGNSSDevice, IGNSSDeviceEvents, IGNSSDeviceStatus, IAlrinorLicense, INovatelLicense, IPrecisePointPositioning, ICoordinateSystemSupport, IGNSSDeviceConfiguration, IGNSSRealtimeConfiguration, IAlrinorAntennaConfiguration, ISurveyDeviceEvents2, ISurveyDeviceEvents, IGNSSDataLoggingSystem, IGNSSDataLoggingSystemEvents, IGNSSPositioningSystem, IGNSSPositioningSystemEvents, IGNSSSatelliteInfoSystem, IGNSSSatelliteInfoSystemEvents, INMEAMessagingSystem, INMEAMessagingSystemEvents, IInspectQualityGates
    {
        #region Method-constants

        /// <summary>
        /// Bitmask 1..14
        /// </summary>
        private const ushort M1To14 = 0x8DD4;

        /// <summary>
        /// Bitmask 15..24
        /// </summary>
        private const ushort M15To24 = 0x92CF;

        /// <summary>
        /// Bitmask 25..30
        /// </summary>
        private const ushort M25To30 = 0x8010;

        /// <summary>
        /// Minimum RTCM2 word length (without parity).
        /// </summary>
        private const byte MIN_RTCM2_WORD_LEN = 2;

        /// <summary>
        /// Maximum RTCM2 word length (without parity).
        /// </summary>
        private const byte MAX_RTCM2_WORD_LEN = 33;

        /// <summary>
        /// Bits per RTCM2 word (without parity)
        /// </summary>
        private const byte BITS_PER_RTCM2_WORD = 30;

        /// <summary>
        /// RTCM2 unencoded preamble
        /// </summary>
        private const byte CIO_RTCM2_PREAMBLE = 0x66;

        /// <summary>
        /// RTCM3 encapsulation preamble.
        /// </summary>
        private const byte RTCM3_PREAMBLE = 0xD3;

        /// <summary>
        /// Maximum length of an RTCM 3 message (including preamble).
        /// </summary>
        private const int MAX_RTCM3_IN_MSG = 1600;

        /// <summary>
        /// CMR+ Deimos protocol start of text byte (STX).
        /// </summary>
        private const byte STX_BYTE = 0x02;

        /// <summary>
        /// CMR+ Deimos protocol end of text byte (ETX).
        /// </summary>
        private const byte ETX_BYTE = 0x03;

        /// <summary>
        /// CMR+ Deimos protocol message length index.
        /// </summary>
        private const byte CMR_LEN_INDEX = 0x03;

        /// <summary>
        /// CMR+ Deimos protocol message data index.
        /// </summary>
        private const byte CMR_DATA_INDEX = 0x04;

        /// <summary>
        /// CMR+ Deimos protocol message status index.
        /// </summary>
        private const byte CMR_STATUS_INDEX = 0x01;

        /// <summary>
        /// Minimum CMR+ Deimos protocol messages length.
        /// </summary>
        private const int MIN_CMR_IN_MSG = 6;

        /// <summary>
        /// Maximum CMR+ Deimos protocol messages length.
        /// NOTE: Normally the C (16) messages would have a length of [10...258], but we determined
        /// that an extended range is required to capture all packages which CAN contain such 
        /// C (16) messages, which can include messages with up to 250 byte data content.)
        /// NOTE #2: In addition, some CMR+ packages (like CMR+ BS 2) include BOTH A (0) and C (16) 
        /// messages, which can add up to 261 bytes or more. 
        /// Message-Type-specific length checks within decoder take care of details ...
        /// </summary>
        private const int MAX_CMR_IN_MSG = 261;

        /// <summary>
        /// Novatel RTCM message header size.
        /// </summary>
        private const byte MSG_HEADER_SIZE = 28;

        /// <summary>
        /// Novatel message buffer size.
        /// </summary>
        private const int MSG_BUFFER_SIZE = 8192;

        /// <summary>
        /// Novatel RTK buffer size.
        /// </summary>
        private const int RTK_BUFFER_SIZE = 4096;

        /// <summary>
        /// Novatel message queue buffer size.
        /// </summary>
        private const int MSG_QUEUE_BUFFER_SIZE = 512;

        /// <summary>
        /// Timeout in milliseconds for receiver "OK" or "ERROR" response.
        /// </summary>
        private const int COMMAND_RESPONSE_TIMEOUT = 2000;

        /// <summary>
        /// "OK" tag for successful received responses .
        /// </summary>
        private const string c_strOkTag = "<OK";

        /// <summary>
        /// "ERROR" tag for error received responses .
        /// </summary>
        private const string c_strErrorTag = "<ERROR:";
        #endregion

        #region Class-constants

        /// <summary>
        /// The raw RTK file where RTCM messages will be stored.
        /// </summary>
        private const string c_strRawRTKFile = "rtkraw.dat";

        /// <summary>
        /// NovatelDataLogs File
        /// </summary>
        private const string c_strNovatelConfigLogFile = "NovatelDataLogs.config";

        #endregion

        #region Member-variables

        /// <summary>
        /// Becomes TRUE automatically as soon as port was opened automatically
        /// </summary>
        private bool m_bPortClosedAutomatically = false;

        /// <summary>
        /// Port that is used for the RTK stream on the Novatel receiver
        /// </summary>
        private string m_strNovatelRealtimePort = "com2";

        private DateTime m_dtExpirationDate;
        private Options m_eOptions;
        private ProductType m_eProductType;
        private LicenseType m_eLicenseType;
        private System.Threading.Timer m_SystemTimer; //Only used for RTK in Mobile devices where we need to retrieve position every x seconds. 

        //Handle SerialDataReceived events
        private SerialDataReceivedEventHandler m_evhSerialDataReceived;
        private ManualResetEvent m_SerialDataReceivedSyncEvent = new ManualResetEvent(true);

        //Handle CorrectionDataReceived Events
        private RealtimeDeviceEvents.OnCorrectionDataReceivedEventHandler m_evhCorrectionDataReceived = null;
        
        private bool m_bConnected = false;
        private bool m_bModifyAccuracy = false;
        private bool m_bBetaLicenseExpired = false;
        private string m_strDirSep = Path.DirectorySeparatorChar.ToString();
        private IVirtualPort m_ComPort1, m_ComPort2;
        private IGNSSAntenna m_RoverAntenna;
        private IGNSSAntenna m_ReferenceAntenna;
        private bool m_bUseSensorGeoidModel;
        private ISpatialReference m_SpatialReference;
        private static ISpatialReference m_CrdSysWGS84;
        private IDatumTransformation m_DatumTransformation;
        private GeoidModelType m_eGeoidModelType;
        private alrinorHeightKind m_eTrfHeightKind = alrinorHeightKind.alrinorHeightKindOrthometric;

        /// Message buffers
        private byte[] m_byBuffer1 = new byte[MSG_BUFFER_SIZE];
        private byte[] m_byBuffer2 = new byte[MSG_BUFFER_SIZE];

        /// For Mobile usage, both (BaseClass & Novatel) use intermediate Buffers until all has been collected received.
        /// Then this data can get send to the receiver. So we need buffers bigger than the usual one which is just for 1 message.
        private int m_nBytesInRTKMsgBuffer = 0;
        private byte[] m_byRTKMsgBuffer = new byte[RTK_BUFFER_SIZE];
        private byte[] m_byNovatelRTKMsg = new byte[RTK_BUFFER_SIZE];

        private string m_strLogfile;
        private string m_strNovatelPrompt = null;

        private double m_dCutOffAngle;

        private string m_strReferenceStationID;
        private IGNSSPosition m_ReferenceStationPosition = null;
        private RTKNetworkType m_eNetworkType = RTKNetworkType.None;
        private RTKDataFormat m_eRealtimeDataFormat = RTKDataFormat.None;

        private GNSSDeviceOperationMode m_eOperationMode = GNSSDeviceOperationMode.LocalPositioningSystem;
        private NovatelVersionMessage m_Version;
        private IRealtimeDevice m_RealtimeDevice;
        private bool m_bRTCMMsg2021Received;
        private bool m_bReferenceAntennaInitialized;
        /// <summary>
        /// Sensor type we are trying to connect
        /// </summary>
        private GNSSSensorType m_eSensorType;

        /// <summary>
        /// Sky View Obstruction configuration
        /// </summary>
        private SkyViewObstruction m_eSkyViewObs = SkyViewObstruction.Low;


        /// <summary>
        /// GNSS channel configuration
        /// </summary>
        private GNSSChannelConfig m_eChannelConfiguration;

        /// <summary>
        /// Alrinor GSPE antenna type in use
        /// </summary>
        private AlrinorAntennaConfigType m_eGSPEAntennaConfiguration = AlrinorAntennaConfigType.Unknown;

        /// <summary>
        /// Indicates whether the CMR reception is activated.
        /// </summary>
        private bool m_bCR;

        /// <summary>
        /// Number of RTCM2 bits per character.
        /// </summary>
        private byte m_byNumOfBits = 6;

        /// <summary>
        /// Novatel Data Logging Output File
        /// </summary>
        private FileStream m_fs1 = null;

        /// <summary>
        /// Novatel Data Logging BinaryWriter
        /// </summary>
        private BinaryWriter m_bw1 = null;

        /// <summary>
        /// Service to retrieve the Log folder
        /// </summary>
        private IDeviceService m_deviceService = null;

        private bool m_bIsLogging = false;

        private double m_dObsLoggingRate=1.0;

        #endregion

        const double c_dDegToRadFactor = Math.PI / 180.0;

        #region SatInfo

        private double m_dAntennaHeight;
        private double m_dStdDevHeight = double.NaN;
        private double m_dStdDevPosition = double.NaN;
        private double m_dEstimatedPositionAccuracy = double.NaN;
        private GNSSTime m_EndTime;
        private GNSSTime m_StartTime;
        private DateTime? m_dtLastPositionMsg = null;
        private GNSSPosition m_CurrentPosition;
        private bool m_bLimitsExceeded;
        private bool m_bPositionLost;
        private bool m_bSetStartTime;
        private bool m_bCheckSystemTime = true;
        private bool m_bStartOccupyPoint;
        private bool m_bSetApproximateTime = true;
        private List<GEOCOORD> m_lstCoordinates = new List<GEOCOORD>();
        private GNSSSolutionType m_ePositionType;
        private int m_nNumVisibleSats;
        private int[] m_arrNumTrackedSats = new int[] { -1, -1, -1, -1, -1, -1 };
        private List<GNSSSystem> m_lstSatSys = new List<GNSSSystem>();
        private Dictionary<GNSSSystem, List<IGNSSSatelliteInfo>> m_dicSatInfo = new Dictionary<GNSSSystem, List<IGNSSSatelliteInfo>>();
        #endregion

        #region NMEA

        private const double c_GradToRad = Math.PI / 180.0; //Rad = Grad / 180 * Pi;

        // NMEA Message Loggin
        private bool m_bLogGGAMsg;
        private bool m_bLogLLQMsg;
        private bool m_bLogGGQMsg;
        private bool m_bLogRMEMsg;
        private List<NMEALoggingInfo> m_lstMsgLogInfo = new List<NMEALoggingInfo>();
        private IList<INMEALoggingPort> m_nmeaLoggingPorts = new List<INMEALoggingPort>();

        private IScalarReference m_UnitMeter;
        private IQualityGatesInspector m_QualityGatesInspector = null;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eSensorToBeConnected"></param>
        public GNSSNovatelDevice(GNSSSensorType eSensorToBeConnected)
        {
            Init(eSensorToBeConnected, null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eSensorToBeConnected"></param>
        /// <param name="strLogFile"></param>
        public GNSSNovatelDevice(GNSSSensorType eSensorToBeConnected, string strLogFile)
        {
            Init(eSensorToBeConnected, strLogFile);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected GNSSNovatelDevice()
        {
            Init(GNSSSensorType.Unknown, null);
        }

        ~GNSSNovatelDevice()
        {
        }

        #endregion

        #region RTCM2.1/3 & CMR/+ message processing

        /// <summary>
        /// Calculate BaseGroup profile CMR message checksum.
        /// </summary>
        /// <param name="byMsg"> Message buffer. </param>
        /// <param name="nIndex"> Message index. </param>
        /// <returns> Message checksum. </returns>
        private byte ComputeCMRChecksum(byte[] byMsg, int nIndex)
        {
            byte byChksum = 0;
            // The length byte at offset 3 counts only the data bytes, so the sum runs from the
            // status byte (offset 1) through the last data byte (offset 3 + length). The STX at
            // offset 0 is excluded. The byte sum wraps modulo 256.
            System.UInt16 unMaxIndex = (System.UInt16)(CMR_DATA_INDEX + byMsg[nIndex + CMR_LEN_INDEX]);

            // The loop starts at 1 to skip STX. With a length byte of 10, unMaxIndex is 14, so
            // bytes 1..13 are summed.
            for (System.UInt16 i = 0x1; i < unMaxIndex; i++)
            {
                byChksum += byMsg[nIndex + i];
            }
            return byChksum;
        }


        /// <summary>
        /// This method attempts to find a complete CMR message within the buffer, by locating the 
        /// beginning and end bytes described in section 2.2 of the MMS CMR Reference Manual.  If 
        /// it succeeds, then the first valid CMR message is returned. Otherwise, the output parameter 
        /// containsCMR is false, the message is NULL and the message length is 0.
        /// </summary>
        /// <param name="byRawData"> Data buffer containing the CMR message.</param>
        /// <param name="nRawDataLength"> Length of the data buffer.</param>
        /// <param name="nRawDataIndex"> Parse index marking where to begin looking for CMR messages.</param>
        /// <param name="nMsgStartIndex"> Index where the CMR header was found.</param>
        /// <param name="nMsgLength"> Length of CMR message.</param>
        private bool ContainsCMR(byte[] byRawData, int nRawDataLength, int nRawDataIndex, out int nMsgStartIndex, out int nMsgLength)
        {
            nMsgLength = 0;
            nMsgStartIndex = -1;
            try
            {
                int i;
                for (i = nRawDataIndex; i < nRawDataLength; i++)
                {
                    if (byRawData[i] == STX_BYTE)
                    {
                        //Check if there is enough data to continue
                        if (i + CMR_LEN_INDEX >= nRawDataLength)
                        {
                            break;
                        }

                        // A frame is STX, status, type, length, the data, checksum and ETX, which
                        // is 6 bytes plus the data. A length byte of 10 gives a 16-byte frame.
                        int nMsgLength1 = byRawData[i + CMR_LEN_INDEX] + MIN_CMR_IN_MSG;

                        //remove length check for flexable CMR messages
                        if ((nMsgLength1 >= 0) && (nMsgLength1 <= MAX_CMR_IN_MSG))
                        {
                            //Check if there is enough data to continue
                            if (i + nMsgLength1 > nRawDataLength)
                            {
                                break;
                            }

                            // This indexes the byte after the checksum, which should be ETX. For a
                            // length byte of 10 it is i + 15, the last byte of the 16-byte frame.
                            int nEndIdx = i + CMR_DATA_INDEX + byRawData[i + CMR_LEN_INDEX] + 1;
                            //Make sure 'stop' byte is set and the checksum matches. Some sources indicate that, in addition to Checksum, a CRC is transmitted.
                            //However during initial tests of the message stream over Serial Port with RTKLIB the CRC was not transmitted. Thus, currently not implemented.
                            if ((nEndIdx < nRawDataLength) &&
                                (byRawData[nEndIdx] == ETX_BYTE) && (byRawData[nEndIdx - 1] == ComputeCMRChecksum(byRawData, i)))
                            {
                                //Found CMR message.
                                nMsgLength = nMsgLength1;
                                // Only the first valid frame at or after nRawDataIndex is
                                // reported. The caller resumes after it to find the next one.
                                nMsgStartIndex = i;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // An exception from an index past the buffer is swallowed and treated as "no message
            // found". Partial frames end up here, or at the breaks above, and wait for more data.
            return false;
        }


        /// <summary>
        /// Crunch bits of RTCM word according to specified bitmask:
        /// Those bits crunched which are not masked and the resulting sum is stored to unSum.
        /// The NAV-UCSBB Translator stores excess bits from one call to the next. Doing so, it 
        /// carefully keeps track of the number of bits stored in the variable InBits.  
        /// On the first pass, the first 16 bits of the RTCM word are translated. The 
        /// 'word' variable is re-initialized for the next 16 bits.  After 16 
        /// bits are translated, the next instruction in the program loads 
        /// those 16 bits to the right-hand end of 'word'.
        /// </summary>
        /// <param name="unW"> </param>
        /// <param name="unSum"> </param>
        /// <param name="unBits"> </param>
        /// <param name="unTM"></param>
        private void CrunchBits(ref System.UInt16 unW, ref System.UInt16 unSum, System.UInt16 unBits, System.UInt16 unTM)
        {
            System.UInt16 i;

            // Each step handles one data bit from the top of unW. If the bit is set, the current
            // mask is XORed into unSum. The mask is then shifted right, with 1 filled in at the
            // top, so each later bit reaches one fewer parity position.
            for (i = 0; i < unBits; ++i)
            {
                if ((unW & 0x8000) != 0)
                    unSum ^= unTM;
                unTM >>= 1;
                unTM |= 0x8000;
                unW <<= 1;
            }
        }


        /// <summary>
        /// Validates new RTCM word based on previous two words and 6 parity bits.
        /// </summary>
        /// <param name="ulWord">32bit D3 code word.</param>
        private bool IsValidRTCMWord(uint ulWord)
        {
            // The 32-bit value holds the 30-bit word in bits 0..29. Bits 30 and 31 carry the last
            // two parity bits of the previous word, which decide inversion and take part in the
            // check.
            System.UInt16 uW = 0;      //Short int W is two low order bytes of D3 code
            System.UInt16 uSum = 0;       //Short int SUM accumulates bad parity...
            uW = (System.UInt16)(ulWord & 0xFFFF);  //Short int W is two low order bytes of D3 code
            // The low 16 bits are processed first: 10 data bits with the 15..24 mask, then the 6
            // received parity bits with their own mask. The high half is processed after, with the
            // 1..14 mask. This order must match the mask layout.
            CrunchBits(ref uW, ref uSum, 10, M15To24);
            CrunchBits(ref uW, ref uSum, 6, M25To30);
            uW = (System.UInt16)(ulWord >> 16);
            CrunchBits(ref uW, ref uSum, 16, M1To14);
            // The word is accepted only when every parity position in the 0x801F mask ends with no
            // mismatch.
            return (0 == (uSum & 0x801F));
        }


        /// <summary>
        /// This method attempts to find a RTCM message with valid RTCM2 words and parity bits, within the buffer, by locating the word format described 
        /// in 2.2 of "Specification for Radio Technical Commission for Maritime (RTCM) Services", CMR Input and Output, September 2, 1994. If 
        /// it succeeds, then the first valid RTCM89 message is returned. Otherwise, the output parameter containsRtcmV2 is false and the message length is 0.
        /// </summary>
        /// <param name="byRawData"> Data buffer containing the RTCM V2 message. </param>
        /// <param name="nRawDataLength"> Length of the data buffer. </param>
        /// <param name="nRawDataIndex"> Parse index marking where to begin looking for RTCM V2 messages. </param>
        /// <param name="nMsgStartIndex"> Index where the RTCM V2 header was found. </param>
        /// <param name="nMsgLength"> Length of RTCM V2 message. </param>
        /// <param name="byMsgID"> The message ID field (== RTCM message type). </param>
        private bool ContainsRtcmV2(byte[] byRawData, int nRawDataLength, int nRawDataIndex, out int nMsgStartIndex, out int nMsgLength, out byte byMsgID)
        {
            byMsgID = 0;
            nMsgLength = 0;
            nMsgStartIndex = -1;
            bool bFoundValidRTCM2Message = false;

            uint ulD3Code = 0;      //Long int D3Code is 30 bits RTCM word...
            uint ulD3Code1 = 0;

            System.UInt16 unBits = 0;
            System.UInt16 unWords = 0;
            System.UInt16 unWordCount = 2;

            try
            {
                for (int i = nRawDataIndex; i < nRawDataLength; ++i)
                {
                    // m_byNumOfBits chooses the input encoding. With 6, each byte carries 6 RTCM
                    // bits and must have 01 in its top two bits. Otherwise a full byte is
                    // consumed.
                    byte byNumOfBits = m_byNumOfBits;
                    byte byCh = byRawData[i];

                    // Strip any line feeds or CRs. 
                    if (m_bCR && (byCh == 0x0A))
                        continue;
                    if (byCh == 0x0D)
                        continue;

                    // Reset match counters if we are assuming 6-bit encoding 
                    // and we didn't find 0x40.
                    if ((byNumOfBits == 6) && ((byCh & 0xC0) != 0x40))
                    {
                        bFoundValidRTCM2Message = false;        // protect against additional hits in following "else if" conditions                        
                        continue;
                    }

                    // The bits of each character are taken least significant first and shifted
                    // into the bottom of the 30-bit window. This reverses the order of every
                    // character's bits as they enter.
                    while (byNumOfBits-- > 0)
                    {
                        ulD3Code = ulD3Code << 1;
                        if ((byCh & 1) != 0)
                        {
                            ulD3Code |= 1;
                        }
                        ++unBits;
                        byCh = (byte)(byCh >> 1);

                        if (unBits >= BITS_PER_RTCM2_WORD)
                        {
                            // This should not happen given the reset below. Clamping to 30 keeps
                            // the window test true, so the loop cannot run forever, and it forces
                            // a fresh preamble search.
                            if (unBits > BITS_PER_RTCM2_WORD)
                            {
                                bFoundValidRTCM2Message = false;
                                unBits = BITS_PER_RTCM2_WORD;         // Let's be sure not to produce an infinite loop
                            }

                            if (!bFoundValidRTCM2Message)
                            {
                                // The top 8 data bits of the window are compared with the
                                // preamble, either plain or inverted. The inverted form is needed
                                // because the data bits are complemented whenever the previous
                                // word's last parity bit was 1.
                                byte byMsgTyp = (byte)((ulD3Code >> 22) & 0xFF);

                                if (byMsgTyp == CIO_RTCM2_PREAMBLE
                                    || byMsgTyp == (CIO_RTCM2_PREAMBLE ^ 0xFF))
                                {
                                    ulD3Code1 = ulD3Code;

                                    // This tries all four values of the two carried-over parity
                                    // bits (bits 30..31) by adding 1 to bit 30 each pass. The loop
                                    // stops when the value wraps back to its start, because the
                                    // real bits from the previous word are unknown at the first
                                    // word.
                                    do
                                    {
                                        //Protect against additional following TT & EE messages !!!
                                        if (IsValidRTCMWord(ulD3Code) == true)
                                        {
                                            byMsgTyp = (byte)((ulD3Code >> 22) & 0xFF);         //Found valid preamble
                                            if ((ulD3Code & 0x40000000) != 0)
                                            {
                                                byMsgTyp ^= 0xFF;
                                            }

                                            if (byMsgTyp == CIO_RTCM2_PREAMBLE)
                                            {
                                                bFoundValidRTCM2Message = true;
                                                unWords = 0;
                                                unWordCount = MIN_RTCM2_WORD_LEN;
                                                // The 30-bit first word spans 5 six-bit characters
                                                // or 4 eight-bit bytes. The message therefore began
                                                // 4 or 3 bytes before the current one.
                                                nMsgStartIndex = (m_byNumOfBits == 6) ? i - 4 : i - 3; // we will need this for the return message
                                                // We inintialized ulD3Code to the first word. 
                                                // Save the current d3 code as a filler, as the 
                                                // current value will be overwritten by the 
                                                // next call.
                                                ulD3Code1 = ulD3Code;

                                                if ((ulD3Code1 & 0x40000000) != 0)
                                                {
                                                    // If the last parity bit of the previous word is
                                                    // set, the data bits are complemented. The word must
                                                    // be un-inverted before any field is read.
                                                    ulD3Code1 ^= 0xFFFFFFFF;    // if (ulD3Code1 & 0x40000000 == 0x40000000)
                                                }

                                                // The message type is the 6 bits just after the
                                                // 8-bit preamble, so a value of 0..63 in bits
                                                // 16..21.
                                                byMsgID = (byte)((ulD3Code1 >> 16) & 0x3F);   // Extract the 6bit RTCMV2.1 message ID [min. 0x01 max. 0x3F=63]

                                                break;
                                            }
                                        }
                                        ulD3Code += 0x40000000;
                                    }
                                    while (ulD3Code != ulD3Code1); //if ulD3Code == ulD3Code1 then all possible 30bit shiftings have already been tested   // Game over, no preamble for you.
                                }
                            }

                            if (bFoundValidRTCM2Message)
                            {
                                // The first word was already checked during the preamble search.
                                // Every later word must pass parity on its own. A false preamble,
                                // such as a repeating byte pattern, usually fails here.
                                if ((unWords > 0) && !IsValidRTCMWord(ulD3Code))   //Has to be valid parity word, otherwise we have probably found something like 0F 0F ...
                                {
                                    bFoundValidRTCM2Message = false;
                                }
                                else
                                {
                                    ulD3Code1 = ulD3Code;

                                    if ((ulD3Code1 & 0x40000000) != 0)
                                    {
                                        ulD3Code1 ^= 0xFFFFFFFF;
                                    }

                                    ++unWords;

                                    if (unWords == MIN_RTCM2_WORD_LEN)
                                    {
                                        // Only the second header word is decoded. Dropping 6
                                        // parity bits brings the frame-length field to bits 3..7
                                        // of the low byte. The 5-bit count of data words plus the
                                        // 2 header words gives the total. A field value of 10
                                        // means 12 words.
                                        ulD3Code1 >>= 6;                    // Number of words is bits 15-23.  Parity bits
                                        unWordCount = (UInt16)(((byte)(ulD3Code1 & 0xFF) >> 3) + 2);
                                        if ((unWordCount > MAX_RTCM2_WORD_LEN) || (nMsgStartIndex < 0))
                                        {
                                            bFoundValidRTCM2Message = false;
                                            unWords = 0;                        // Error, try again !!
                                        }
                                        else
                                        {
                                            // Found!!  Length = words * 30 bits/word / 6 bits/char
                                            // Length is words * 5 when using 6-bit characters 
                                            // Length is words * 4 when using 8-bit characters.
                                            nMsgLength = m_byNumOfBits == 6 ? unWordCount * 5 : unWordCount * 4;
                                            return true;
                                        }
                                    }
                                    // The window is reset for the next word. Its shifted-in bits
                                    // are kept, so the previous word's last parity bits move up
                                    // into bits 30..31.
                                    unBits = 0;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }


        /// <summary>
        /// This method will calculate the messages length out of both length bytes.
        /// !No check of the index is performed
        /// </summary>
        private int GetRTCM3MessageLength(byte by1, byte by2)
        {
            // The 10-bit payload length sits in the low 2 bits of the first byte and all of the
            // second byte. Adding 6 counts the 3 header bytes and the 3 CRC bytes. Bytes 0x00 and
            // 0x64 give a payload of 100 and a frame of 106.
            return (((by1 << 8) + by2) & 0x3FF) + 6;
        }


        /// <summary>
        /// Validate TrimBLe RTCM v3 message checksum. 
        /// Based on the psuedo code given in RTCM Standard 10403.1, Jan 24, 2007, Annex 3-1 
        /// pages 3-1-14 to 3-1-15
        /// </summary>
        /// <param name="byMsg"> Message buffer. </param>
        /// <param name="nIndex"> Message index. </param>
        /// <returns> Message checksum. </returns>
        private UInt32 ComputeRTCM3Checksum(byte[] byMsg, int nIndex)
        {
            //Compute checksum for all but the last 3 bytes.
            uint nCRC = 0;

            // The CRC covers the preamble, the length bytes and the payload, so everything except
            // the 3 trailing CRC bytes.
            System.UInt16 nMaxIndex = (ushort)(GetRTCM3MessageLength(byMsg[nIndex + 1], byMsg[nIndex + 2]) - 3);

            for (int i = 0; i < nMaxIndex; i++)
            {
                byte by = byMsg[nIndex + i];

                for (int j = 0; j < 8; j++)
                {
                    // Each message bit is shifted into the bottom of a 24-bit register. The
                    // polynomial is XORed in whenever bit 23 falls out. This is the
                    // polynomial-division form of CRC-24Q.
                    uint n = 0;
                    if ((by & 0x80) == 0x80)
                        n = 0x01;
                    if ((nCRC & 0x800000) == 0x800000)
                        n ^= 0x864CFB;
                    nCRC <<= 1;
                    nCRC ^= n;
                    by <<= 1;
                }
            }

            //Go through trailing 0's to XOR
            for (int j = 0; j < 24; j++)
            {
                if ((nCRC & 0x800000) == 0x800000)
                {
                    nCRC <<= 1; 
                    nCRC ^= 0x864CFBu;
                }
                else
                {
                    nCRC <<= 1;
                }
            }
            return nCRC & 0xFFFFFF;
        }


        /// <summary>
        /// This method attempts to check a RTCM message with valid RTCM3 message length, parity bits and 
        /// checksum from the RAW data, within the buffer. If 
        /// it succeeds, then the first valid RTCM V3 message is returned. Otherwise, the output parameter 
        /// containsRtcmV3 is false and the message length is 0.
        /// </summary>
        /// <param name="byRawData"> Data buffer containing the RTCM V3 message. </param>
        /// <param name="nRawDataLength"> Length of the data buffer. </param>
        /// <param name="nRawDataIndex"> Parse index marking where to begin looking for RTCM V3 messages. </param>
        /// <param name="nMsgStartIndex"> Index where the RTCM V3 header was found. </param>
        /// <param name="nMsgLength"> Length of RTCM V3 message. </param>
        private unsafe bool ContainsRtcmV3(byte[] byRawData, int nRawDataLength, int nRawDataIndex, out int nMsgStartIndex, out int nMsgLength)
        {
            nMsgLength = 0;
            nMsgStartIndex = -1;
            try
            {
                for (int i = nRawDataIndex; i < nRawDataLength; i++)
                {
                    if (byRawData[i] == RTCM3_PREAMBLE)
                    {
                        int nRemainingDataLength = nRawDataLength - i;
                        // This guard does not cover a preamble at the last or second-to-last byte,
                        // since both length bytes are read. The resulting index exception is
                        // caught below and ends the scan.
                        if (nRemainingDataLength < 2)
                            break;
                        int nMsgLength1 = GetRTCM3MessageLength(byRawData[i + 1], byRawData[i + 2]);
                        if (nMsgLength1 >= 0 && nMsgLength1 <= MAX_RTCM3_IN_MSG)
                        {
                            // An incomplete frame stops the scan so the caller can keep the tail
                            // and retry once more bytes arrive.
                            if (nMsgLength1 > nRemainingDataLength)
                                break;

                            // before validating the checksum initialize the reference antenna           
                            if (m_ReferenceAntenna == null && m_bReferenceAntennaInitialized == false)
                            {
                                byte[] arrMsgHdr = new byte[2];
                                Array.Copy(byRawData, i + 3, arrMsgHdr, 0, 2);
                                fixed (byte* pbyte = &arrMsgHdr[0])
                                {
                                    // The 12-bit message number is the first payload byte followed
                                    // by the high nibble of the second. Bytes 0x3E 0xF0 give 1007.
                                    ushort unMsgId = (ushort)(((*(ushort*)(pbyte) & 0xFF) << 4) | (pbyte[1] >> 4));

                                    if (unMsgId == 1007 || unMsgId == 1008)
                                    {
                                        try
                                        {
                                            // In 1007/1008 the descriptor counter is at frame
                                            // offset 6, after the 12-bit message number and 12-bit
                                            // station ID. The antenna name follows at offset 7.
                                            string strAntennaName = Encoding.ASCII.GetString(byRawData, i + 7, byRawData[i + 6]);
                                            bool bFound = false;

                                            if (!String.IsNullOrEmpty(strAntennaName))
                                            {
                                                if (strAntennaName.Length < 20)
                                                {
                                                    // Names shorter than 20 characters are padded, and
                                                    // the last 4 of the 20 are replaced with "NONE".
                                                    // This gives the 16-character name plus radome field
                                                    // used by the antenna-file lookup. Names of 20 or
                                                    // more characters are passed through unchanged.
                                                    strAntennaName = String.Format("{0,-20}", strAntennaName);
                                                    strAntennaName = strAntennaName.Substring(0, 16) + "NONE";
                                                }
                                                IGNSSAntenna aGNSSAntenna;
                                                if (AntennaFile.SearchAntennaByIGSName(strAntennaName, out aGNSSAntenna))
                                                {
                                                    bFound = true;
                                                    ReferenceAntenna = aGNSSAntenna;
                                                }
                                                else
                                                {
                                                    log.Info(string.Format("Antenna: \"{0}\" not found in antenna file", strAntennaName));
                                                }
                                            }

                                            // A name that is empty or not found still sets a
                                            // fallback antenna, so later code always has a
                                            // reference antenna once the flag is set.
                                            if (!bFound)
                                            {
                                                ReferenceAntenna = new GNSSAntenna("GPPNULLANTENNA");
                                                log.Info("Base antenna set to GPPNULLANTENNA.");
                                            }

                                            m_bReferenceAntennaInitialized = true;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }

                            //Now get 3 trailing bytes into an UInt32 pointer for comparison with the CRC computed: 
                            UInt32 unVal;
                            // The 3 trailing bytes are big-endian. They are stored reversed into a
                            // little-endian 32-bit value with the top byte zeroed, so the result
                            // can be compared directly with the 24-bit CRC.
                            fixed (byte* pbyInt = new byte[4])
                            {
                                pbyInt[3] = 0; //Do not care. 
                                pbyInt[2] = byRawData[i + nMsgLength1 - 3];
                                pbyInt[1] = byRawData[i + nMsgLength1 - 2];
                                pbyInt[0] = byRawData[i + nMsgLength1 - 1];
                                UInt32* punInt = (UInt32*)pbyInt;
                                unVal = *punInt;
                            }
                            if (unVal == ComputeRTCM3Checksum(byRawData, i))
                            {
                                nMsgLength = nMsgLength1;
                                nMsgStartIndex = i;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                log.Info(string.Format("Exception: {0}", e.Message));
            }
            return false;
        }

        /// <summary>
        /// Check if COMPort1 of the Novatel is open, independent of who has opened it.
        /// </summary>
        /// <returns></returns>
        private bool IsPortOpen()
        {
            bool bIsPortOpen = false;

            try
            {
                if (m_ComPort1 != null)
                {
                    bIsPortOpen = m_ComPort1.IsOpen;
                }
            }
            catch (Exception e)
            {
                log.Debug("IsPortOpen Exception: " + e.Message);
            }
            return bIsPortOpen;
        }

        private void ResetAntennaLogs()
        {
            // Stale input is discarded first so that the prompt read below comes from the reply to
            // this command.
            m_ComPort1.DiscardInBuffer();

            // Send the command
            m_ComPort1.WriteLine("unlogall thisport");
            log.DebugFormat("SendCommand: unlogall");

            // Determine the new Novatel device prompt.
            m_ComPort1.ReadTimeout = COMMAND_RESPONSE_TIMEOUT;
            // The reply is read up to the closing bracket of the receiver prompt. The last '['
            // marks where the prompt starts, so text echoed before it is skipped.
            string strPrompt = m_ComPort1.ReadTo("]");
            int nFindIndex = strPrompt.LastIndexOf('[');
            if (nFindIndex < 0) // Sanity check.
            {
                // A reply without '[' means the prompt could not be found. Throwing stops the
                // caller from relying on an outdated prompt value.
                throw new System.Exception();
            }
            // Record the new prompt, appending the closing brace ']' to the prompt.
            m_strNovatelPrompt = strPrompt.Substring(nFindIndex) + "]";

        }
        #endregion
    }
}
