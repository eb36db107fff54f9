/*
 * Records raw GNSS receiver output during a survey into a measurement database file, a raw binary
 * message file, or both, depending on a flag value. A caller assigns a device and a storage name
 * and then calls StartLogging, which opens the storage, writes its opening records and subscribes
 * to the device's binary-message and accuracy events; StopLogging reverses these steps. The caller
 * can start, stop or abort point occupations, which write interval and point records around the
 * stored observations. OnNewBinaryMessage sends each incoming message to the raw file, to the
 * database, or into a running estimate of position accuracy. Shared fields hold the logging state,
 * the open interval and the accuracy thresholds, and the thresholds are reloaded from the device's
 * antenna type whenever the device is assigned, connects or logging stops.
 */
using System;
using System.IO;

using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.SpatialReferences;
using System.Reflection;
using ALRINOR.Zeno.Data;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// One object serves three interfaces: the logging controls, the events raised from them, and
    /// job metadata that is copied into the database only when a new file is set up.
    /// </summary>
    internal class GNSSDataLogger : IGNSSRawDataLogging, IGNSSRawDataLoggingEvents, IGNSSJobInfo
    {
        /// <summary>
        /// SupportedMessageFormats returns this same array instance, which holds a single entry.
        /// </summary>
        private static GNSSMessageFormat[] s_arrSupportedMessageFormats = new GNSSMessageFormat[1] { GNSSMessageFormat.Novatel };
        /// <summary>
        /// CurrentLoggingFormat can combine both formats as flags; SupportedLoggingFormats returns
        /// this same array instance.
        /// </summary>
        private static GNSSLoggingFormat[] s_arrSupportedLoggingFormats = new GNSSLoggingFormat[] { GNSSLoggingFormat.AlrinorMeasurementDatabase, GNSSLoggingFormat.Novatel };
        /// <summary>
        /// SetupStorage writes the job fields into the job record only when it finds a new
        /// database, so changing them later does not alter an existing file.
        /// </summary>
        private string m_strJobName = "GNSS Survey";
        private string m_strJobDescription = "GNSS Survey";
        private string m_strJobCreator = "Example Surveying Ltd";
        private string m_strJobAgency = "Mobile GIS";
        /// <summary>
        /// The PseudoRangeDOP branch compares these thresholds with GNSSTime.TimeSpan results and
        /// divides those results by 60000 to get minutes, so the thresholds act as milliseconds.
        /// SetInitialValuesForEstimatedPositionAccuracy overwrites these four fields for each
        /// antenna or device profile.
        /// </summary>
        private uint m_ulMinTimeCode = 5000;
        private uint m_ulMinTimePhase = 600000;
        /// <summary>
        /// Before enough tracking time has passed, the code value caps the estimate; once tracking
        /// has lasted long enough, the phase value is used.
        /// </summary>
        private double m_dPosAccuracyCode = 0.5;
        private double m_dPosAccuracyPhase = 0.05;
        /// <summary>
        /// Holds the latest accuracy reported by the positioning system through
        /// OnPositionAccuracyChanged. It is NaN until the first report, and while it is NaN the
        /// capped estimate also stays NaN.
        /// </summary>
        private double m_dPosAccuracy = double.NaN;
        /// <summary>
        /// Backing value of EstimatedPositionAccuracy. StopLogging resets it to NaN directly, so
        /// the next assignment of a number counts as a change.
        /// </summary>
        private double m_dEstimatedPosAccuracy = double.NaN;

        /// <summary>
        /// Time of the first observation received in the current point occupation. Reset marks it
        /// invalid, and the PseudoRangeDOP accuracy estimate runs only while it is valid.
        /// </summary>
        private GNSSTime m_PointOccupyStartTime;
        /// <summary>
        /// Only the kinematic rate is read below, as the number of seconds between stored
        /// observations after a point is finished; the static rate is stored and returned but not
        /// used here.
        /// </summary>
        private double m_dLoggingRateStatic = 1.0;
        private double m_dLoggingRateKinematic = 5.0;
        /// <summary>
        /// StartLogging sets this flag and StopLogging clears it; IsLogging combines it with the
        /// device logging system's own state.
        /// </summary>
        private bool m_bLoggingStarted = false;
        /// <summary>
        /// True between an interval start record and its end record; only StoreIntervalRecord
        /// changes it.
        /// </summary>
        private bool m_bIntervalStarted = false;
        /// <summary>
        /// Once set, tracking is treated as having reached the phase level: the PseudoRangeDOP
        /// estimation stops and StopPointOccupation leaves the estimate unchanged.
        /// </summary>
        private bool m_bContinousTracking = false;
        /// <summary>
        /// A pending request to open a new interval at the time of the next converted observation
        /// record. It is set after an interval ends and consumed in OnNewBinaryMessage.
        /// </summary>
        private bool m_bStoreIntervalRecord = false;
        /// <summary>
        /// Base file name; OpenStorage appends the database extension (unless the name already ends
        /// with it) and the raw message extension.
        /// </summary>
        private string m_strStorageName;
        /// <summary>
        /// In Static, observation messages are dropped; in PointOccupation they are stored and
        /// flagged; in PointFinished they are stored but thinned to the kinematic rate.
        /// </summary>
        private GNSSObservationLoggingState m_eLoggingState = GNSSObservationLoggingState.Static;
        private GNSSLoggingFormat m_LogFormat = GNSSLoggingFormat.AlrinorMeasurementDatabase;
        private MdbDataStorage m_DataStorage = null;
        private System.IO.FileStream m_NovatelFileStream = null;
        private IGNSSDevice m_GNSSDevice = null;
        /// <summary>
        /// m_LastStoredObsTime is the time of the last observation actually written and drives
        /// kinematic thinning. m_LastReceivedObsTime is the last one converted, whether written or
        /// not, and stamps interval end records.
        /// </summary>
        private GNSSTime m_LastStoredObsTime;
        private GNSSTime m_LastReceivedObsTime;
        /// <summary>
        /// The Device setter assigns this only when the device also implements
        /// IGNSSDataLoggingSystem; while it is null, StartLogging opens no storage.
        /// </summary>
        private IGNSSDataLoggingSystem m_DataLoggingSystem;
        /// <summary>
        /// The constructor creates these delegates once, and the same instances are added to and
        /// removed from the device events.
        /// </summary>
        private SurveyDeviceEvents.OnConnectedEventHandler m_evhOnGNSSDeviceConnected;
        private SurveyDeviceEvents.OnDisconnectedEventHandler m_evhOnGNSSDeviceDisconnected;
        private GNSSDataLoggingSystemEvents.OnNewBinaryMessageEventHandler m_evhOnNewBinaryMessage;
        private GNSSDeviceEvents.OnRoverAntennaChangedEventHandler m_evhOnRoverAntennaChanged;
        private GNSSPositioningSystemEvents.OnPositionAccuracyChangedEventHandler m_evhOnPositionAccuracyChanged;
        /// <summary>
        /// Most methods log exceptions at Debug level before rethrowing them.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Supplies the software name and version that go into the system record of a new database.
        /// </summary>
        public ALRINOR.Zeno.ProductType ApplicationType { get; set; }

        /// <summary>
        /// Binds each handler to its delegate field; no events are subscribed until a device is
        /// assigned or logging starts.
        /// </summary>
        public GNSSDataLogger()
        {
            m_evhOnNewBinaryMessage = new GNSSDataLoggingSystemEvents.OnNewBinaryMessageEventHandler(OnNewBinaryMessage);
            m_evhOnGNSSDeviceConnected = new SurveyDeviceEvents.OnConnectedEventHandler(OnGNSSDeviceConnected);
            m_evhOnGNSSDeviceDisconnected = new SurveyDeviceEvents.OnDisconnectedEventHandler(OnGNSSDeviceDisconnected);
            m_evhOnRoverAntennaChanged = new GNSSDeviceEvents.OnRoverAntennaChangedEventHandler(OnRoverAntennaChanged);
            m_evhOnPositionAccuracyChanged = new GNSSPositioningSystemEvents.OnPositionAccuracyChangedEventHandler(OnPositionAccuracyChanged);
        }

        /// <summary>
        /// Detaches from the device's connection and antenna events. When a data logging system is
        /// set, it also goes through CloseStorage, which writes the survey stop record and closes
        /// the files.
        /// </summary>
        ~GNSSDataLogger()
        {
            if (m_GNSSDevice != null)
            {
                ((ISurveyDeviceEvents)m_GNSSDevice).OnConnected -=
                    m_evhOnGNSSDeviceConnected;
                ((ISurveyDeviceEvents)m_GNSSDevice).OnDisconnected -=
                    m_evhOnGNSSDeviceDisconnected;
                ((IGNSSDeviceEvents)m_GNSSDevice).OnRoverAntennaChanged -=
                    m_evhOnRoverAntennaChanged;
            }
            if (m_DataLoggingSystem != null)
            {
                CloseStorage();
            }
        }

        /// <summary>
        /// Opens the outputs selected by CurrentLoggingFormat. Each part is skipped if it is
        /// already open, so repeated calls reuse the existing database object and file stream.
        /// </summary>
        private void OpenStorage()
        {
            try
            {
                // The format is a flag set, so when both bits are set, this block and the next
                // both run.
                if ((CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) ==
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {
                    if (m_DataStorage == null)
                        m_DataStorage = new MdbDataStorage();
                    if (!m_DataStorage.IsOpen())
                    {
                        // Adds the .m00 extension unless the name already ends with it, so "job"
                        // and "job.m00" open the same file; a null storage name throws here.
                        m_DataStorage.Open(m_strStorageName.EndsWith(".m00") ?
                            m_strStorageName : m_strStorageName + ".m00");
                    }
                }
                if ((CurrentLoggingFormat & GNSSLoggingFormat.Novatel) ==
                    GNSSLoggingFormat.Novatel)
                {
                    if (m_NovatelFileStream == null)
                    {
                        // The raw file always gets .nov appended, and OpenOrCreate keeps any
                        // existing content.
                        m_NovatelFileStream = System.IO.File.Open(m_strStorageName + ".nov",
                            System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                        // Seeking to the end makes new messages append after data from earlier
                        // sessions instead of overwriting it.
                        m_NovatelFileStream.Seek(0, System.IO.SeekOrigin.End);
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged and rethrown, so StartLogging sees it before subscribing
                // to any event.
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes a logging session's opening records into the database. OpenStorage must have run
        /// first, and m_GNSSDevice must implement IGNSSPositioningSystem and ISurveyDeviceInfo.
        /// </summary>
        private void SetupStorage()
        {
            try
            {
                // Skipped when OpenStorage created no database, which happens when the database
                // format bit is off.
                if (m_DataStorage != null && (CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) ==
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {

                    // The header, job and system records are written once per file; a reopened
                    // existing file gets only the per-session records that follow.
                    if (m_DataStorage.IsNew())
                    {
                        AlrinorMdbHeaderRecord src = new AlrinorMdbHeaderRecord();
                        m_DataStorage.Store(src);
                        AlrinorMdbJobRecord record2 = new AlrinorMdbJobRecord();
                        record2.strName = m_strJobName;
                        record2.strDescription = m_strJobDescription;
                        record2.strCreator = m_strJobCreator;
                        record2.strAgency = m_strJobAgency;
                        m_DataStorage.Store(record2);
                        AlrinorMdbSystemRecord record3 = new AlrinorMdbSystemRecord();
                        ISurveyDeviceInfo device = m_GNSSDevice as ISurveyDeviceInfo;
                        // The 'as' cast yields null for a device that is not ISurveyDeviceInfo,
                        // and reading Name then throws.
                        string instrumentId = device.Name;
                        // The instrument id keeps at most five characters, so an eight-character
                        // name is cut to its first five; null or empty names are stored as they
                        // are.
                        if (!string.IsNullOrEmpty(instrumentId) && (instrumentId.Length > 5))
                        {
                            instrumentId = instrumentId.Substring(0, 5);
                        }
                        record3.strInstrumentId = instrumentId;
                        record3.strSoftwareName = ApplicationType.ToString();
                        try
                        {
                            // A version of "4.2.1" gives major 4 and minor 2. A version with a
                            // single part or non-numeric parts throws, the exception is swallowed,
                            // and the record keeps its defaults.
                            string[] systemVersion = Product.Info(ApplicationType).Version.Split('.');
                            record3.bySoftwareMajorVersion = byte.Parse(systemVersion[0]);
                            record3.bySoftwareMinorVersion = byte.Parse(systemVersion[1]);
                        }
                        catch
                        {
                        }
                        // The firmware fields start at zero and stay zero if the parsing below
                        // fails or the device is neither type checked.
                        record3.unFirmwareRelease = 0;
                        record3.unFirmwareVersion = 0;
                        try
                        {
                            if (m_GNSSDevice is ISirfStarDevice)
                            {
                                // Takes five characters starting at index 6 and splits them on
                                // dots. If those characters are "2.4.1", the release becomes
                                // 4*10+1 = 41 and the version becomes 2.
                                string[] firmwareVersion = device.FirmwareVersion.Substring(6, 5).Split('.');
                                if (firmwareVersion.Length == 3)
                                {
                                    record3.unFirmwareRelease = (ushort)((ushort.Parse(firmwareVersion[1]) * 10) + ushort.Parse(firmwareVersion[2]));
                                    record3.unFirmwareVersion = ushort.Parse(firmwareVersion[0]);
                                }
                                else
                                {
                                    // When the slice does not split into three parts, fixed values
                                    // are stored and the raw firmware string is logged.
                                    record3.unFirmwareRelease = 0;
                                    record3.unFirmwareVersion = 4;
                                    log.Debug("FirmwareVersion: " + device.FirmwareVersion);
                                }
                            }
                            else
                                if (m_GNSSDevice is GNSSNovatelDevice)
                                {
                                    string versionNumber = device.FirmwareVersion;
                                    // A trailing non-digit is dropped before parsing, so "3.900A"
                                    // becomes "3.900", which is multiplied by 1000 and truncated
                                    // to 3900.
                                    if (!Char.IsNumber(versionNumber[versionNumber.Length - 1]))
                                    {
                                        log.Info("Firmware Version: " + device.FirmwareVersion);
                                        versionNumber = versionNumber.Substring(0, versionNumber.Length - 1);
                                    }
                                    double versionNumber1 = double.Parse(versionNumber) * 1000.0;
                                    record3.unFirmwareVersion = (ushort)versionNumber1;
                                }
                        }
                        catch
                        {
                        }
                        // Parsing the serial number skips its first three characters, so
                        // "ABC12345" gives 12345; the equipment number is already set even if this
                        // parse throws.
                        try
                        {
                            record3.strEquipmentNo = device.SerialNumber;
                            record3.ulSerialNrId = uint.Parse(device.SerialNumber.Substring(3));
                        }
                        catch
                        {
                        }
                        record3.bySensorType = (byte)m_GNSSDevice.SensorType;
                        m_DataStorage.Store(record3);
                    }
                    // Every session starts with a survey start record, even on an existing file,
                    // and CloseStorage writes the matching stop record.
                    AlrinorMdbSurveyRecord record4 = new AlrinorMdbSurveyRecord(SurveyRecordState.SurveyStart);
                    m_DataStorage.Store(record4);
                    // The direct cast throws if the device is not an IGNSSPositioningSystem.
                    IGNSSPositioningSystem positioningSystem = (IGNSSPositioningSystem)m_GNSSDevice;
                    AlrinorMdbAntennaTypeRecord record5 = new AlrinorMdbAntennaTypeRecord();
                    record5.strAntennaName = m_GNSSDevice.RoverAntenna.Name;
                    record5.strIGSAntennaName = m_GNSSDevice.RoverAntenna.IGSName;
                    record5.byAntennaType = (byte)m_GNSSDevice.RoverAntenna.Code;
                    // External antennas get content flag 0, and all other antennas get 1.
                    bool imported = (m_GNSSDevice.RoverAntenna.Type & GNSSAntennaType.External) ==
                        GNSSAntennaType.External;
                    record5.byAntennaContentFlag = imported ? (byte)0x00 : (byte)0x01;
                    m_DataStorage.Store(record5);
                    // The moving antenna height is the positioning system's antenna height at the
                    // time logging starts.
                    AlrinorMdbMovingAntennaHeightRecord record6 = new AlrinorMdbMovingAntennaHeightRecord
                        ((float)(m_GNSSDevice == null ? 0 : positioningSystem.AntennaHeight), true);
                    m_DataStorage.Store(record6);
                    m_DataStorage.Flush();
                    // The satellite systems are always recorded as GPS plus Glonass, whatever the
                    // device.
                    AlrinorMdbSatelliteSettingsRecord record7 = new AlrinorMdbSatelliteSettingsRecord(
                        (byte)GNSSSystemFlag.GPS | (byte)GNSSSystemFlag.Glonass);
                    m_DataStorage.Store(record7);
                    // The log rate values are fixed constants and do not follow LoggingRateStatic
                    // or LoggingRateKinematic.
                    AlrinorMdbObsLogRateRecord record8 = new AlrinorMdbObsLogRateRecord(0x3E8, 0x1388);
                    m_DataStorage.Store(record8);

                }
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Ends a session: it closes an open interval, writes the survey stop record, closes the
        /// database and then closes the raw file.
        /// </summary>
        private void CloseStorage()
        {
            try
            {
                if ((CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) ==
                    GNSSLoggingFormat.AlrinorMeasurementDatabase &&
                    m_DataStorage != null && m_DataStorage.IsOpen())
                {
                    // An open interval is closed with the last converted observation time, so the
                    // end record matches the data already stored.
                    if (m_bIntervalStarted)
                    {
                        StoreIntervalRecord(false, m_LastReceivedObsTime);
                    }
                    AlrinorMdbSurveyRecord record = new AlrinorMdbSurveyRecord(SurveyRecordState.SurveyStop);
                    m_DataStorage.Store(record);
                    m_DataStorage.Close();
                }
                if ((CurrentLoggingFormat & GNSSLoggingFormat.Novatel) ==
                    GNSSLoggingFormat.Novatel)
                {
                    if (m_NovatelFileStream != null)
                    {
                        m_NovatelFileStream.Close();
                    }
                    // Clearing the stream reference makes the next OpenStorage reopen the file.
                    m_NovatelFileStream = null;
                }

                // The database reference is dropped even when the database format is not selected,
                // so OpenStorage creates a new storage object for the next session.
                m_DataStorage = null;
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes an interval start or end record and updates m_bIntervalStarted to match. With no
        /// database open it does nothing, and the flag keeps its old value.
        /// </summary>
        private void StoreIntervalRecord(bool bStartInterval, GNSSTime ObsTime)
        {
            try
            {
                if (m_DataStorage != null)
                {
                    m_bIntervalStarted = bStartInterval;
                    AlrinorMdbIntervalRecord record1 = new AlrinorMdbIntervalRecord();
                    if (bStartInterval)
                    {
                        // A start asks the storage for a new interval id before the record is
                        // stored.
                        m_DataStorage.CreateIntervalID();
                    }
                    else
                    {
                        // End records carry bit 0x02 and records written during a point occupation
                        // carry bit 0x01, so an end written during an occupation stores 0x03.
                        record1.byIntervalFlag |= 0x02;
                    }
                    if (m_eLoggingState == GNSSObservationLoggingState.PointOccupation)
                        record1.byIntervalFlag |= 0x01;
                    record1.ObsStartOrEndTime = ObsTime;
                    m_DataStorage.Store(record1);
                    m_DataStorage.Flush();
                }
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        #region Properties
        public event GNSSRawDataLoggingEvents.OnLoggingStartedEventHandler OnLoggingStarted;
        public event GNSSRawDataLoggingEvents.OnLoggingStoppedEventHandler OnLoggingStopped;
        public event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationStarted;
        public event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationStopped;
        public event GNSSRawDataLoggingEvents.OnPointOccupationStartedEventHandler OnPointOccupationAborted;
        public event GNSSRawDataLoggingEvents.OnEstimatedPositionAccuracyChangedEventHandler OnEstimatedPositionAccuracyChanged;

        /// <summary>
        /// Can change only while IsLogging is false, because OpenStorage builds both file names
        /// from it.
        /// </summary>
        public string StorageName
        {
            set
            {
                if (IsLogging())
                {
                    throw new Exception("Storage name can not be changed while the system " +
                        "is logging data!");
                }
                m_strStorageName = value;
            }
            get { return m_strStorageName; }
        }

        /// <summary>
        /// Replacing the device is refused while logging. Otherwise the setter stops any running
        /// device logging system, checks the new device, moves the event subscriptions and reloads
        /// the accuracy thresholds.
        /// </summary>
        public IGNSSDevice Device
        {
            get { return m_GNSSDevice; }
            set
            {
                if (IsLogging())
                {
                    throw new Exception("Not possible while the system is logging data.");
                }
                // The old device's logging system can still be running while this logger's started
                // flag is false; it is stopped before being dropped.
                if (m_DataLoggingSystem != null && m_DataLoggingSystem.IsLogging())
                {
                    m_DataLoggingSystem.StopLogging();
                }
                m_DataLoggingSystem = null;
                IGNSSDevice dev = value;
                if (dev != null)
                {
                    IGNSSDataLoggingSystem dataLoggingSystem =
                        dev as IGNSSDataLoggingSystem;
                    // A device without IGNSSDataLoggingSystem is accepted, but m_DataLoggingSystem
                    // stays null, so StartLogging then opens no storage and subscribes to no
                    // messages.
                    if (dataLoggingSystem != null)
                    {
                        bool supported = false;
                        foreach (GNSSMessageFormat formate in dataLoggingSystem.SupportedMessageFormats)
                        {
                            if (formate == GNSSMessageFormat.Novatel)
                            {
                                supported = true;
                                break;
                            }
                        }
                        // This exception leaves m_DataLoggingSystem null and keeps the previous
                        // device in place with its subscriptions.
                        if (!supported)
                        {
                            throw new
                                ArgumentException("Raw data logging in novatel format not supported!");
                        }
                    }
                    m_DataLoggingSystem = dataLoggingSystem;
                }
                // Old subscriptions are removed before new ones are added, so assigning the same
                // device twice leaves it subscribed once.
                if (m_GNSSDevice != null)
                {
                    ((ISurveyDeviceEvents)m_GNSSDevice).OnConnected -=
                        m_evhOnGNSSDeviceConnected;
                    ((ISurveyDeviceEvents)m_GNSSDevice).OnDisconnected -=
                        m_evhOnGNSSDeviceDisconnected;
                    ((IGNSSDeviceEvents)m_GNSSDevice).OnRoverAntennaChanged -=
                        m_evhOnRoverAntennaChanged;
                }
                m_GNSSDevice = dev;
                if (m_GNSSDevice != null)
                {
                    ((ISurveyDeviceEvents)m_GNSSDevice).OnConnected +=
                        m_evhOnGNSSDeviceConnected;
                    ((ISurveyDeviceEvents)m_GNSSDevice).OnDisconnected +=
                        m_evhOnGNSSDeviceDisconnected;
                    ((IGNSSDeviceEvents)m_GNSSDevice).OnRoverAntennaChanged +=
                        m_evhOnRoverAntennaChanged;
                }

                // The thresholds follow the new device's antenna; with a null device the previous
                // values remain.
                SetInitialValuesForEstimatedPositionAccuracy();
            }
        }

        public GNSSObservationLoggingState LoggingState
        {
            get { return m_eLoggingState; }
        }

        public double LoggingRateStatic
        {
            set { m_dLoggingRateStatic = value; }
            get { return m_dLoggingRateStatic; }
        }

        /// <summary>
        /// The kinematic rate is in seconds; a value of 1 or less turns off thinning in
        /// OnNewBinaryMessage.
        /// </summary>
        public double LoggingRateKinematic
        {
            set { m_dLoggingRateKinematic = value; }
            get { return m_dLoggingRateKinematic; }
        }

        /// <summary>
        /// Every assigned value is forwarded to a GNSSNovatelDevice, but the change event and the
        /// log entry happen only on a real change.
        /// </summary>
        public double EstimatedPositionAccuracy
        {
            set
            {
                double dEstimatedPosAccuracy = value;

                // The GetType() comparison matches only that exact class, not derived types.
                if (m_GNSSDevice != null && m_GNSSDevice.GetType() ==
                    typeof(GNSSNovatelDevice))
                {
                    ((GNSSNovatelDevice)m_GNSSDevice).EstimatedPositionAccuracy =
                        dEstimatedPosAccuracy;
                }

                // A change is NaN turning into a number or back, or a move of more than 0.01:
                // going from 0.50 to 0.505 raises nothing, while 0.50 to 0.52 raises the event.
                // Two NaNs count as no change because their difference is NaN.
                if (double.IsNaN(dEstimatedPosAccuracy) != double.IsNaN(m_dEstimatedPosAccuracy) ||
                    Math.Abs(m_dEstimatedPosAccuracy - dEstimatedPosAccuracy) > 0.01)
                {
                    m_dEstimatedPosAccuracy = dEstimatedPosAccuracy;
                    if (OnEstimatedPositionAccuracyChanged != null)
                    {
                        OnEstimatedPositionAccuracyChanged(dEstimatedPosAccuracy);
                    }
                    log.Info(string.Format("EstimatedAccuracy changed: {0,0:0.000}", dEstimatedPosAccuracy));
                }
            }
            get { return m_dEstimatedPosAccuracy; }
        }
        #endregion

        #region IGNSSRawDataLogging Interface methods

        public GNSSMessageFormat[] SupportedMessageFormats
        {
            get { return s_arrSupportedMessageFormats; }
        }

        public GNSSLoggingFormat[] SupportedLoggingFormats
        {
            get { return s_arrSupportedLoggingFormats; }
        }

        /// <summary>
        /// Setting any bit outside the two formats throws. Zero is accepted, and then OpenStorage
        /// opens nothing and the point occupation methods throw.
        /// </summary>
        public GNSSLoggingFormat CurrentLoggingFormat
        {
            set
            {
                if ((value & ~(GNSSLoggingFormat.AlrinorMeasurementDatabase |
                    GNSSLoggingFormat.Novatel)) != 0)
                {
                    throw new ArgumentException();
                }
                m_LogFormat = value;
            }
            get { return m_LogFormat; }
        }

        /// <summary>
        /// Returns false as soon as the device logging system has stopped on its own, even after
        /// StartLogging. Without a data logging system it reflects only the started flag.
        /// </summary>
        public bool IsLogging()
        {
            if (m_DataLoggingSystem != null && !m_DataLoggingSystem.IsLogging())
            {
                return false;
            }
            return m_bLoggingStarted;
        }

        /// <summary>
        /// Opens storage, writes the session records, subscribes to the message and accuracy events
        /// and then starts the device logging. Because subscription comes before the device's
        /// StartLogging, the first messages reach the handler with the storage already open.
        /// </summary>
        public void StartLogging()
        {
            try
            {
                // A stale started flag, left when the device stopped on its own, is cleared
                // through StopLogging, which closes the old storage before a new session opens.
                if (m_bLoggingStarted && !IsLogging())
                {
                    StopLogging();
                }
                m_bStoreIntervalRecord = false;

                if (m_DataLoggingSystem != null)
                {
                    IGNSSPositioningSystem positioningSystem =
                        m_GNSSDevice as IGNSSPositioningSystem;

                    // The first estimate is NaN while the position type is Unknown or for an
                    // ISirfStarDevice, and the code accuracy otherwise; here || binds before ?:.
                    EstimatedPositionAccuracy = positioningSystem.PositionType == GNSSSolutionType.Unknown ||
                        m_GNSSDevice is ISirfStarDevice ? double.NaN : m_dPosAccuracyCode;

                    // When the device logging system is already running, storage setup and
                    // subscription are skipped and only the flags below change.
                    if (!IsLogging())
                    {
                        OpenStorage();
                        SetupStorage();
                        ((IGNSSDataLoggingSystemEvents)m_DataLoggingSystem).OnNewBinaryMessage +=
                            m_evhOnNewBinaryMessage;
                        ((IGNSSPositioningSystemEvents)positioningSystem).OnPositionAccuracyChanged +=
                            m_evhOnPositionAccuracyChanged;
                        m_DataLoggingSystem.StartLogging();
                    }
                }
                // The flag is set even without a data logging system, so IsLogging then returns
                // true while nothing is stored.
                m_bLoggingStarted = true;
                m_eLoggingState = GNSSObservationLoggingState.Static;
                if (OnLoggingStarted != null)
                {
                    OnLoggingStarted();
                }
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// When logging has not started, only the resets at the end run.
        /// </summary>
        public void StopLogging()
        {
            try
            {
                if (m_bLoggingStarted)
                {
                    // An occupation in progress is aborted first, while the storage is still open,
                    // so its canceled point and interval end records come before the survey stop
                    // record.
                    if (m_eLoggingState == GNSSObservationLoggingState.PointOccupation)
                    {
                        AbortPointOccupation();
                    }
                    if (m_DataLoggingSystem != null)
                    {
                        ((IGNSSDataLoggingSystemEvents)m_DataLoggingSystem).OnNewBinaryMessage -=
                            m_evhOnNewBinaryMessage;
                        IGNSSPositioningSystemEvents positioningSystem =
                            m_GNSSDevice as IGNSSPositioningSystemEvents;
                        if (positioningSystem != null)
                            positioningSystem.OnPositionAccuracyChanged -=
                                m_evhOnPositionAccuracyChanged;

                        if (m_DataLoggingSystem.IsLogging())
                            m_DataLoggingSystem.StopLogging();
                        CloseStorage();
                    }
                    if (OnLoggingStopped != null)
                    {
                        OnLoggingStopped();
                    }
                }

                // These resets run whether or not logging had started, and they return the logger
                // to its static state.
                m_bLoggingStarted = false;
                m_bContinousTracking = false;
                m_bStoreIntervalRecord = false;
                // Writing the field directly skips the setter, so no change event fires and the
                // device keeps its last forwarded value.
                m_dEstimatedPosAccuracy = double.NaN;
                SetInitialValuesForEstimatedPositionAccuracy();
                m_eLoggingState = GNSSObservationLoggingState.Static;
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Starts logging if needed, ends any open interval, and arranges for the next observation
        /// to open an interval flagged as a point occupation.
        /// </summary>
        public void StartPointOccupation()
        {
            try
            {
                log.Debug("Point Occupation started");

                if (!IsLogging())
                {
                    StartLogging();
                }
                // This check runs after StartLogging, so when the format lacks the database bit,
                // logging is already running when the exception is thrown.
                if ((CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) !=
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {
                    throw new Exception("Supported for the Alrinor measurement database " +
                        "format only");
                }

                if (m_bIntervalStarted)
                {
                    StoreIntervalRecord(false, m_LastReceivedObsTime);
                }
                // OnNewBinaryMessage writes the new interval's start record at the next converted
                // observation, using that observation's time.
                m_bStoreIntervalRecord = true;
                m_eLoggingState = GNSSObservationLoggingState.PointOccupation;
                if (OnPointOccupationStarted != null)
                {
                    OnPointOccupationStarted();
                }
                ((IGNSSPositioningSystem)m_GNSSDevice).StartPointOccupation();
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes a canceled point record, closes the interval and returns to static, where
        /// observations stop being stored.
        /// </summary>
        public void AbortPointOccupation()
        {
            try
            {
                if ((CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) !=
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {
                    throw new Exception("Supported for the Alrinor measurement database " +
                        "format only");
                }

                if (m_DataStorage != null)
                {
                    AlrinorMdbCanceledPointRecord src = new AlrinorMdbCanceledPointRecord();

                    m_DataStorage.Store(src);
                    m_DataStorage.Flush();
                    StoreIntervalRecord(false, m_LastReceivedObsTime);
                }
                // The pending interval start fires only once observations are accepted again,
                // because in the static state observation messages return before conversion.
                m_bStoreIntervalRecord = true;
                m_PointOccupyStartTime.Reset();
                m_eLoggingState = GNSSObservationLoggingState.Static;
                if (OnPointOccupationAborted != null)
                {
                    OnPointOccupationAborted();
                }
                ((IGNSSPositioningSystem)m_GNSSDevice).AbortPointOccupation();
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Needs an open interval and the PointOccupation state. Without them it resets the start
        /// time, sets PointFinished and throws before assigning the out parameters.
        /// </summary>
        public void StopPointOccupation(uint ulPointNum, string strPointID,
            out IGNSSPosition Pos, out IGNSSObservation Obs)
        {
            try
            {
                if (!m_bIntervalStarted || m_eLoggingState !=
                    GNSSObservationLoggingState.PointOccupation)
                {
                    m_PointOccupyStartTime.Reset();
                    m_eLoggingState = GNSSObservationLoggingState.PointFinished;
                    throw new Exception("Static interval not started yet.");
                }
                Pos = null;
                Obs = null;

                if ((CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) !=
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {
                    throw new Exception("Supported for the Alrinor measurement database " +
                        "format only");
                }

                ((IGNSSPositioningSystem)m_GNSSDevice).StopPointOccupation(out Pos, out Obs);

                // Builds one point record from the device's final position and observation
                // summary, OR-ing a content flag bit in as each part is filled.
                AlrinorMdbPointRecord record1 = new AlrinorMdbPointRecord();

                record1.ulOccupationTime = Obs.ObsTimeStatic;
                GNSSTime.Convert(Obs.ObsStartTime, ref record1.ObsStartTime);
                record1.unPointContentFlag = (ushort)AlrinorMdbPointContent.POINT_NAME_AND_NUMBER;
                record1.ulPntNum = ulPointNum;
                record1.strPntId = strPointID;
                record1.unPointContentFlag = (ushort)(record1.unPointContentFlag |
                    (ushort)AlrinorMdbPointContent.CONFIGURED_HEIGHT);
                // The antenna height is read from the device at the moment the point is stopped.
                record1.fAntennaHeight = m_GNSSDevice == null ? 0 : (float)((IGNSSPositioningSystem)m_GNSSDevice).AntennaHeight;
                record1.unPointContentFlag = (ushort)(record1.unPointContentFlag |
                    (ushort)AlrinorMdbPointContent.CONFIGURED_TARGET_HEIGHT);
                record1.unConfidenceIndicator = (ushort)0x00;

                //Convert Pos data
                double dLat = Pos.Latitude;
                double dLon = Pos.Longitude;
                double dHeight = Pos.Height;
                // Coordinates are stored if any of the three is a number; NaN components keep the
                // record's default values.
                if (!Double.IsNaN(dLat) || !Double.IsNaN(dLon) || !Double.IsNaN(dHeight))
                {
                    if (!Double.IsNaN(dLat)) record1.dLat = dLat;
                    if (!Double.IsNaN(dLon)) record1.dLon = dLon;
                    if (!Double.IsNaN(dHeight)) record1.dHeight = dHeight;

                    // The coordinate class is one constant for Unknown or Navigated solutions and
                    // another for every other type; the subclass tells the three real-time
                    // solution types apart and is 0 otherwise.
                    switch (Pos.Type)
                    {
                        case GNSSSolutionType.Unknown:
                        case GNSSSolutionType.Navigated:
                            record1.byCoordClass = 0x28;
                            break;
                        default:
                            record1.byCoordClass = 0x23;
                            break;
                    }
                    switch (Pos.Type)
                    {
                        case GNSSSolutionType.RealTimeCode:
                            record1.byCoordSubClass = 0x01;
                            break;
                        case GNSSSolutionType.RealTimePhaseFloat:
                            record1.byCoordSubClass = 0x02;
                            break;
                        case GNSSSolutionType.RealTimePhaseFixed:
                            record1.byCoordSubClass = 0x03;
                            break;
                        default:
                            record1.byCoordSubClass = 0x00;
                            break;
                    }
                    record1.unPointContentFlag = (ushort)(record1.unPointContentFlag |
                        (ushort)AlrinorMdbPointContent.COORD);
                }

                // Pos must also implement IGNSSPositionQuality and IGNSSPositionDOP; otherwise
                // these 'as' casts yield null and the next line throws.
                IGNSSPositionQuality PosQuality = Pos as IGNSSPositionQuality;
                double dStdDevLat = PosQuality.StdDevLatitude;
                double dStdDevLon = PosQuality.StdDevLongitude;
                double dStdDevHeight = PosQuality.StdDevHeight;
                if (!double.IsNaN(dStdDevLat) || !double.IsNaN(dStdDevLon) || !double.IsNaN(dStdDevHeight))
                {
                    record1.fM0 = 1.0F;
                    record1.byQxxValidityFlag = 0x00;
                    record1.unPointContentFlag = (ushort)(record1.unPointContentFlag |
                        (ushort)AlrinorMdbPointContent.VAR_COVAR_MATRIX);

                    // Standard deviations are squared into variances in arrQ slots 0, 3 and 5,
                    // with one validity bit each; a latitude deviation of 0.02 gives 0.0004 and
                    // sets bit 0x01.
                    if (!double.IsNaN(dStdDevLat))
                    {
                        record1.arrQ[0] = (float)(dStdDevLat * dStdDevLat);
                        record1.byQxxValidityFlag |= 0x01;
                    }
                    if (!double.IsNaN(dStdDevLon))
                    {
                        record1.arrQ[3] = (float)(dStdDevLon * dStdDevLon);
                        record1.byQxxValidityFlag |= 0x02;
                    }
                    if (!double.IsNaN(dStdDevHeight))
                    {
                        record1.arrQ[5] = (float)(dStdDevHeight * dStdDevHeight);
                        record1.byQxxValidityFlag |= 0x04;
                    }
                }

                IGNSSPositionDOP PositionDOP = Pos as IGNSSPositionDOP;
                double dHDOP = PositionDOP.HDOP;
                double dVDOP = PositionDOP.VDOP;
                double dTDOP = PositionDOP.TDOP;
                // Each DOP is stored multiplied by ten and truncated, so an HDOP of 1.37 becomes
                // 13.
                if (!double.IsNaN(dHDOP) || !double.IsNaN(dVDOP) || !double.IsNaN(dTDOP))
                {
                    record1.byDOPValidityFlag = 0x00;
                    record1.unPointContentFlag = (ushort)(record1.unPointContentFlag |
                        (ushort)AlrinorMdbPointContent.DOP);
                    if (!double.IsNaN(dHDOP))
                    {
                        record1.unHDOP = (ushort)(10.0 * PositionDOP.HDOP);
                        record1.byDOPValidityFlag |= 0x01;
                    }
                    if (!double.IsNaN(dVDOP))
                    {
                        record1.unVDOP = (ushort)(10.0 * PositionDOP.VDOP);
                        record1.byDOPValidityFlag |= 0x02;
                    }
                    if (!double.IsNaN(dTDOP))
                    {
                        record1.unTDOP = (ushort)(10.0 * PositionDOP.TDOP);
                        record1.byDOPValidityFlag |= 0x04;
                    }
                }
                record1.byGNSSContentFlag = 0x00;
                // The satellite counts are read as packed bytes: the top byte gives the total, and
                // for each system present the lower bytes give per-system used counts. A used
                // count of 0x0C0A0200 yields 12 in total, 10 GPS and 2 Glonass.
                ulong ulNumUsedSatellites = (ulong)Obs.NumUsedSatellites;
                ulong ulNumVisibleSatellites = (ulong)Obs.NumVisibleSatellites;

                record1.byNumUsedSats = unchecked((byte)((ulNumUsedSatellites & 0xFF000000UL) >> 24));
                record1.byNumAvailableSats = unchecked((byte)((ulNumVisibleSatellites & 0xFF000000UL) >> 24));
                record1.unPointContentFlag =
                    (ushort)(record1.unPointContentFlag |
                    (ushort)AlrinorMdbPointContent.NUMBER_SATELLITES |
                    (ushort)(AlrinorMdbPointContent.EPHEMERIS_CORRECTION_USED |
                    (ushort)AlrinorMdbPointContent.ATMOSPHERIC_CORRECTIONS_USED));

                if ((Obs.System & GNSSSystemFlag.GPS) == GNSSSystemFlag.GPS)
                {
                    // Available counts per system are stored as zero.
                    record1.byNumAvailableGPSSats = unchecked((byte)0x00);
                    record1.byNumUsedGPSSats = unchecked((byte)((ulNumUsedSatellites & 0x00FF0000UL) >> 16));
                    record1.byGNSSContentFlag |= (byte)GNSSSystemFlag.GPS;
                }
                if ((Obs.System & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                {
                    record1.byNumAvailableGlonassSats = unchecked((byte)0x00);
                    record1.byNumUsedGlonassSats = unchecked((byte)((ulNumUsedSatellites & 0x0000FF00UL) >> 8));
                    record1.byGNSSContentFlag |= (byte)GNSSSystemFlag.Glonass;
                }

                // The point record and the interval end are written only when a database is open;
                // the state changes below happen either way.
                if (m_DataStorage != null)
                {
                    m_DataStorage.Store(record1);
                    m_DataStorage.Flush();
                    StoreIntervalRecord(false, m_LastReceivedObsTime);
                }
                // Unless continuous tracking reached the phase level, the estimate falls back to
                // the code-level cap, or to NaN for an ISirfStarDevice.
                if (!m_bContinousTracking)
                {
                    if (m_GNSSDevice is ISirfStarDevice)
                    {
                        EstimatedPositionAccuracy = double.NaN;
                    }
                    else
                    {
                        // Takes the smaller of the reported and code accuracy and passes NaN
                        // through: reported 0.8 with code 0.5 gives 0.5, reported 0.2 gives 0.2,
                        // and NaN stays NaN.
                        EstimatedPositionAccuracy = double.IsNaN(m_dPosAccuracy) || m_dPosAccuracy < m_dPosAccuracyCode ? m_dPosAccuracy : m_dPosAccuracyCode;
                    }
                }
                // The pending interval puts the observations logged after the point into a new
                // interval.
                m_bStoreIntervalRecord = true;
                m_PointOccupyStartTime.Reset();
                // In PointFinished, later observations are stored at the kinematic rate.
                m_eLoggingState = GNSSObservationLoggingState.PointFinished;
                if (OnPointOccupationStopped != null)
                {
                    OnPointOccupationStopped();
                }
            }
            catch (Exception e)
            {
                log.Debug(e);
                throw;
            }

        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles each message from the device logging system along two independent paths. Stream
        /// payloads are appended to the raw file, while parsed message objects are turned into
        /// database records or used to update the accuracy estimate. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void OnNewBinaryMessage(object objMsg)
        {
            try
            {
                if (objMsg is Stream && m_NovatelFileStream != null &&
                    (CurrentLoggingFormat & GNSSLoggingFormat.Novatel) ==
                    GNSSLoggingFormat.Novatel)
                {
                    byte[] arrMessage = null;

                    if (objMsg is MemoryStream)
                    {
                        // ToArray returns only the data written to the stream, without the
                        // unused part of the internal buffer.
                        arrMessage = ((MemoryStream)objMsg).ToArray();
                    }
                    else
                    {
                        // A stream other than a MemoryStream is read from its current position
                        // into a buffer the size of its full length, with a single Read call.
                        arrMessage = new byte[((Stream)objMsg).Length];
                        ((Stream)objMsg).Read(arrMessage, 0, arrMessage.Length);
                    }

                    //Check first if it is valid:
                    if (!NovatelBinaryMsgFormat.CheckMessage(arrMessage))
                    {
                        log.Info("Invalid Binary Message received!");
                        return;
                    }

                    m_NovatelFileStream.Write(arrMessage, 0, arrMessage.Length);
                    m_NovatelFileStream.Flush(); //we should not wait 
                    //until we have 4k of data before writing the data to file
                }
                // When both formats are on, a Stream payload also enters this block and is logged
                // as invalid in the else branch, since only parsed message objects are stored.
                if (m_DataStorage != null && m_DataStorage.IsOpen() &&
                    (CurrentLoggingFormat & GNSSLoggingFormat.AlrinorMeasurementDatabase) ==
                    GNSSLoggingFormat.AlrinorMeasurementDatabase)
                {
                    if (objMsg is NovatelMessage)
                    {
                        NovatelMessage msg = (NovatelMessage)objMsg;
                        AlrinorMdbRecord record1 = null;

                        // Ephemeris, almanac and iono messages always go on to storage.
                        // BestPosition and PseudoRangeDOP normally only update the estimate and
                        // return. Observations are stored unless the state is static, and every
                        // other type is dropped.
                        switch (msg.Type)
                        {
                            case MessageType.IonoUtc:
                            case MessageType.GPSEphemeris:
                            case MessageType.GlonassAlmanac:
                            case MessageType.GlonassEphemeris:
                            case MessageType.GalileoINAVEphemeris:
                            case MessageType.GalileoFNAVEphemeris:
                            case MessageType.BDSEphemeris:
                                break;
                            case MessageType.BestPosition:
                                // If we can't calculate the position, stop point occupation
                                NovatelBestPositionMessage novBestPosition = (NovatelBestPositionMessage)objMsg;

                                // No position type, a solution that was not computed, or fewer
                                // than 4 satellites ends tracking: the start time and estimate are
                                // cleared, and a finished point returns to static so observations
                                // stop being stored.
                                if (novBestPosition.ulPositionType == (uint)NovatelPositionType.None ||
                                    novBestPosition.ulSolutionStatus != (uint)SolutionStatus.Computed ||
                                    novBestPosition.byNumSatsUsed < 4)
                                {
                                    m_bContinousTracking = false;
                                    m_PointOccupyStartTime.Reset();
                                    EstimatedPositionAccuracy = double.NaN;
                                    if (m_eLoggingState == GNSSObservationLoggingState.PointFinished)
                                    {
                                        m_eLoggingState = GNSSObservationLoggingState.Static;
                                    }
                                }
                                else
                                {
                                    // After a good fix follows a loss, the estimate is restored to
                                    // the code-level cap, but only while logging.
                                    if (m_bLoggingStarted && double.IsNaN(EstimatedPositionAccuracy))
                                    {
                                        EstimatedPositionAccuracy = double.IsNaN(m_dPosAccuracy) || m_dPosAccuracy < m_dPosAccuracyCode ? m_dPosAccuracy : m_dPosAccuracyCode;
                                    }
                                }
                                return;
                            case MessageType.PseudoRangeDOP:
                                // Estimate the position accuracy
                                if (!m_bContinousTracking && m_PointOccupyStartTime.IsValid())
                                {
                                    NovatelPseudoRangeDOPMessage novPsrDOP =
                                        (NovatelPseudoRangeDOPMessage)objMsg;
                                    // If we track less than 4 satellites, stop point occupation
                                    if (novPsrDOP.TrackedGPSSatellites < 4)
                                    {
                                        m_bContinousTracking = false;
                                        m_PointOccupyStartTime.Reset();
                                        EstimatedPositionAccuracy = double.NaN;
                                        if (m_eLoggingState == GNSSObservationLoggingState.PointFinished)
                                        {
                                            m_eLoggingState = GNSSObservationLoggingState.Static;
                                        }
                                    }
                                    else
                                    {
                                        // Time elapsed since the occupation's first observation,
                                        // as a uint compared against millisecond thresholds.
                                        uint timeSpan = m_PointOccupyStartTime.TimeSpan
                                            (novPsrDOP.MsgHdr.MsgTime);
                                        // For dual frequency with the profile threshold of 8000,
                                        // 9000 ms of tracking already switches to the phase
                                        // accuracy of 0.03 and sets continuous tracking.
                                        if (IsAntennaDualFrequency())
                                        {
                                            if (timeSpan < m_ulMinTimePhase)
                                            {
                                                EstimatedPositionAccuracy = double.IsNaN(m_dPosAccuracy) || m_dPosAccuracy < m_dPosAccuracyCode ? m_dPosAccuracy : m_dPosAccuracyCode;
                                            }
                                            else
                                            {
                                                m_bContinousTracking = true;
                                                EstimatedPositionAccuracy = m_dPosAccuracyPhase;
                                            }
                                        }
                                        else
                                        {
                                            // Single frequency uses three bands: from 5000 below
                                            // the phase time upward, the phase accuracy applies;
                                            // up to the code time, the code cap stays; in between,
                                            // the estimate shrinks with time. With the
                                            // ISirfStarDevice values (180000 for both), every span
                                            // below 175000 falls into the second band.
                                            if (timeSpan >= m_ulMinTimePhase - 5000)
                                            {
                                                m_bContinousTracking = true;
                                                EstimatedPositionAccuracy = m_dPosAccuracyPhase;
                                            }
                                            else if (timeSpan <= m_ulMinTimeCode)
                                            {
                                                EstimatedPositionAccuracy = double.IsNaN(m_dPosAccuracy) || m_dPosAccuracy < m_dPosAccuracyCode ? m_dPosAccuracy : m_dPosAccuracyCode;
                                            }
                                            else
                                            {
                                                if (!double.IsNaN(m_dPosAccuracy))
                                                {
                                                    // For example, 150000 ms gives 2 whole minutes, so
                                                    // with an HDOP of 1.2 the estimate is
                                                    // 0.5*1.2/sqrt(3) ≈ 0.346. It is capped by the
                                                    // reported accuracy and applied only if it is below
                                                    // the current estimate, so it never rises here.
                                                    int minutes = (int)(timeSpan / 60000.0);
                                                    double dEstimatedPosAccuracy = (IsAntennaDualFrequency() ? 0.3 : 0.5) * novPsrDOP.dop.fHDOP / Math.Sqrt(minutes + 1);
                                                    if (dEstimatedPosAccuracy > m_dPosAccuracy)
                                                    {
                                                        dEstimatedPosAccuracy = m_dPosAccuracy;
                                                    }

                                                    if (dEstimatedPosAccuracy < m_dEstimatedPosAccuracy)
                                                    {
                                                        EstimatedPositionAccuracy =
                                                            dEstimatedPosAccuracy;
                                                    }
                                                }
                                                else
                                                {
                                                    // Leaving the switch here instead of returning sends
                                                    // this PseudoRangeDOP message on to the time check,
                                                    // conversion and storage below.
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                return;
                            case MessageType.Observation:
                            case MessageType.RangeCompact4:
                                // In the static state, observation messages are neither stored nor
                                // used to open an interval.
                                if (m_eLoggingState == GNSSObservationLoggingState.Static)
                                {
                                    return;
                                }
                                break;
                            default:
                                return;
                        }

                        if (msg.MsgHdr.byTimeStatus == (byte)TimeStatus.UNKNOWN)
                        {
                            //Messages with an unknown time status would be stored
                            //with an incorrect time into the database file
                            return;
                        }

                        // A message that does not convert into a record is dropped without
                        // logging.
                        if (!NovatelBinaryMsgFormat.ConvertTo(msg, out record1))
                        {
                            return;
                        }

                        // Only observation records drive interval bookkeeping and thinning; other
                        // converted records are always stored.
                        if (record1 is AlrinorMdbNewObservationRecord)
                        {
                            AlrinorMdbNewObservationRecord newObs = record1 as AlrinorMdbNewObservationRecord;
                            // The time is recorded before any thinning, so interval end records
                            // use the latest received time.
                            m_LastReceivedObsTime = newObs.ObsTime;
                            // A pending interval opens at this observation's time, and clearing
                            // the flag makes it open only once.
                            if (m_bStoreIntervalRecord)
                            {
                                StoreIntervalRecord(true, newObs.ObsTime);
                                m_bStoreIntervalRecord = false;
                            }

                            if (m_eLoggingState == GNSSObservationLoggingState.PointOccupation)
                            {
                                // The first observation of an occupation fixes its start time for
                                // the accuracy estimate.
                                if (!m_PointOccupyStartTime.IsValid())
                                {
                                    m_PointOccupyStartTime = newObs.ObsTime;
                                }
                            }
                            else if (m_eLoggingState == GNSSObservationLoggingState.PointFinished)
                            {
                                // With a kinematic rate of 5 s, an observation 3000 ms after the
                                // last stored one is skipped and one 5000 ms after it is stored;
                                // rates of 1 s or less store every observation.
                                if (m_dLoggingRateKinematic > 1 && m_LastStoredObsTime.TimeSpan
                                 (newObs.ObsTime) < m_dLoggingRateKinematic * 1000)
                                    return;
                            }

                            // Observations taken during an occupation carry bit 0x01 in their
                            // availability flag.
                            if (m_eLoggingState == GNSSObservationLoggingState.PointOccupation)
                                newObs.unDataAvailFlag |= (ushort)0x01;
                            m_LastStoredObsTime = newObs.ObsTime;
                        }
                        m_DataStorage.Store(record1);
                        m_DataStorage.Flush();
                    }
                    else
                    {
                        // Reached for any payload that is not a parsed message object, including
                        // the Stream payload handled above.
                        log.Info("Invalid Binary Message received!");
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
            }
        }

        /// <summary>
        /// Only stores the reported accuracy; it takes effect at the next estimate update.
        /// </summary>
        private void OnPositionAccuracyChanged(double dPosAccuracy)
        {
            m_dPosAccuracy = dPosAccuracy;
        }

        /// <summary>
        /// On connect, the thresholds are reloaded for the antenna. The estimate starts at NaN when
        /// there is no data logging system or the device is an ISirfStarDevice, and at the
        /// code-level cap otherwise.
        /// </summary>
        private void OnGNSSDeviceConnected()
        {
            SetInitialValuesForEstimatedPositionAccuracy();

            if (m_DataLoggingSystem == null)
            {
                EstimatedPositionAccuracy = double.NaN;
            }
            else
            {
                if (m_GNSSDevice is ISirfStarDevice)
                {
                    EstimatedPositionAccuracy = double.NaN;
                }
                else
                {
                    EstimatedPositionAccuracy = double.IsNaN(m_dPosAccuracy) || m_dPosAccuracy < m_dPosAccuracyCode ? m_dPosAccuracy : m_dPosAccuracyCode;
                }
            }
        }

        private void OnGNSSDeviceDisconnected()
        {
            EstimatedPositionAccuracy = double.NaN;
        }

        /// <summary>
        /// Restarting closes the session and opens a new one, which writes an antenna type record
        /// for the new antenna and reloads the thresholds through StopLogging. Failures are only
        /// logged, since this runs from a device event.
        /// </summary>
        private void OnRoverAntennaChanged()
        {
            try
            {
                if (IsLogging())
                {
                    StopLogging();
                    StartLogging();
                }
            }
            catch (Exception e)
            {
                log.Debug("Exception: StackTrace: " + e.StackTrace +
                    " Message: " + e.Message);
            }
        }
        #endregion

        #region IGNSSJobInfo Members
        /// <summary>
        /// Explicit interface member, so the job name is reachable only through an IGNSSJobInfo
        /// reference.
        /// </summary>
        string IGNSSJobInfo.Name
        {
            get { return m_strJobName; }
            set { m_strJobName = value; }
        }

        public string Description
        {
            get { return m_strJobDescription; }
            set { m_strJobDescription = value; }
        }

        public string Creator
        {
            get { return m_strJobCreator; }
            set { m_strJobCreator = value; }
        }
        #endregion

        #region Private Helpers

        /// <summary>
        /// Returns false if reading the device, its antenna or the antenna type throws, so a
        /// missing device counts as single frequency.
        /// </summary>
        private bool IsAntennaDualFrequency()
        {
            bool bResult = false;
            try
            {
                bResult = (m_GNSSDevice.RoverAntenna.Type & GNSSAntennaType.L2) == GNSSAntennaType.L2;
            }
            catch
            {
            }
            return bResult;
        }

        /// <summary>
        /// Checks three profiles in order: dual-frequency antennas, then ISirfStarDevice, then the
        /// defaults, so an ISirfStarDevice with an L2 antenna gets the dual-frequency values. A
        /// null device leaves the current values unchanged.
        /// </summary>
        private void SetInitialValuesForEstimatedPositionAccuracy()
        {
            if (m_GNSSDevice == null)
            {
                return;
            }

            if (IsAntennaDualFrequency())
            {
                m_ulMinTimeCode = 5000;
                m_ulMinTimePhase = 8000;
                m_dPosAccuracyCode = 0.3;
                m_dPosAccuracyPhase = 0.03;
                return;
            }

            if (m_GNSSDevice is ISirfStarDevice)
            {
                m_ulMinTimeCode = 180000;
                m_ulMinTimePhase = 180000;
                m_dPosAccuracyCode = 1.5;
                m_dPosAccuracyPhase = 1.5;
                return;
            }

            m_ulMinTimeCode = 5000;
            m_ulMinTimePhase = 600000;
            m_dPosAccuracyCode = 0.5;
            m_dPosAccuracyPhase = 0.05;
        }
        #endregion
    }
}
