using System;
#if !__MonoCS__
using System.Diagnostics;
#endif
using System.IO;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;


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
        #region INovatelDevice Members

        public void Connect()
        {
            log.Debug("Connect():");
            try
            {
                try
                {
                    if (OnConnect != null)
                        OnConnect();
                }
                catch { }

                if (m_eSensorType == GNSSSensorType.Zeno20 && !IsGpsON())
                {
                    log.Debug("Try to switch on Zeno20 antenna.");
                    if (!SetPowerStatus(true))
                        throw new Exception("Failed to switch on Zeno20 antenna.");
                    System.Threading.Thread.Sleep(COMMAND_RESPONSE_TIMEOUT);
                    for (int i = 0; i < 15; i++) // periodically try to connect using normal port settings
                    {
                        try
                        {
                            if (!m_ComPort1.IsOpen)
                                m_ComPort1.Open();
                            ResetAntennaLogs();
                            log.Debug("Zeno20 antenna ready.");
                            break;
                        }
                        catch { }
                    }
                }
                if (!CheckLicense())
                {
                    throw new Exception("Not Licensed!");
                }
                if (m_ComPort1.IsOpen)
                    m_ComPort1.Close();
                if (m_ComPort2 != null && m_ComPort2.IsOpen)
                {
                    m_ComPort2.Close();
                    m_ComPort2 = null;
                }
                m_ComPort1.Open();
                m_bConnected = true;
                ResetAntennaLogs();
                m_Version = GetVersion();
                m_bModifyAccuracy = m_Version.strModel.Length > 1 && (m_Version.strModel[1] == '1' || m_Version.strModel[1] == 'S');

                GNSSAntennaCode eAntennaCode = GetAntennaCodeFromVersion(m_Version);
                if (eAntennaCode == GNSSAntennaCode.Unknown)
                {
                    throw new Exception("Unknown antenna");
                }

                log.Debug(string.Format("Trying to configure the driver: '{0}'", m_eSensorType));

                switch (m_eSensorType)
                {
                    case GNSSSensorType.GS0506:
                        {
                            m_ComPort2 = new USBPort(new NovatelUSBAdapter(USBPort.Channel.Two));
                            if (eAntennaCode != GNSSAntennaCode.GS0506)
                            {
                                throw new Exception(string.Format("Antenna {0} not supported by the GS0506 sensor", eAntennaCode));
                            }
                            if (m_RoverAntenna == null || m_RoverAntenna.Code != GNSSAntennaCode.GS0506)
                            {
                                m_RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GS0506, m_Version.strModel);
                            }
                            // get the Antenna config
                            m_eGSPEAntennaConfiguration = GetGSPEAntennaType();
                            ModifyLogfileNamePort2();
                            break;
                        }
                    case GNSSSensorType.GG02plus:
                        {
                            if (eAntennaCode != GNSSAntennaCode.GG02plus)
                            {
                                throw new Exception(string.Format("Antenna {0} not supported by the GG02plus sensor", eAntennaCode));
                            }
                            if (m_RoverAntenna == null || m_RoverAntenna.Code != GNSSAntennaCode.GG02plus)
                            {
                                m_RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GG02plus, m_Version.strModel);
                            }
                            SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                            // GG02 can be updated with Glonass firmware
                            GNSSSystemFlag satSystem = this.SupportedSatelliteSystems;
                            EnableGlonassSatellites((satSystem & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass);
                            break;
                        }
                    case GNSSSensorType.GG03:
                        {
                            if (eAntennaCode != GNSSAntennaCode.GG03)
                            {
                                throw new Exception(string.Format("Antenna {0} not supported by the GG03 sensor", eAntennaCode));
                            }
                            m_RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GG03, m_Version.strModel);
                            SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                            if ((this.SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                            {
                                EnableGlonassSatellites(true);
                            }
                            break;
                        }
                    case GNSSSensorType.GG04:
                        {
                            if (eAntennaCode != GNSSAntennaCode.GG04)
                            {
                                throw new Exception(string.Format("Antenna {0} not supported by the GG04 sensor", eAntennaCode));
                            }
                            m_RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GG04, m_Version.strModel);
                            SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                            if ((this.SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                            {
                                EnableGlonassSatellites(true);
                            }
                            break;
                        }
                    case GNSSSensorType.Zeno20:
                        {
                            if (m_RoverAntenna != null)
                            {
                                if (m_RoverAntenna.Code == GNSSAntennaCode.GGA20)
                                    eAntennaCode = GNSSAntennaCode.GGA20;
                                else if (m_RoverAntenna.Code == GNSSAntennaCode.GGA20M)
                                    eAntennaCode = GNSSAntennaCode.GGA20M;
                            }
                            if (eAntennaCode != GNSSAntennaCode.GGA21 && eAntennaCode != GNSSAntennaCode.GGA20 && eAntennaCode != GNSSAntennaCode.GGA20M)
                            {
                                throw new Exception(string.Format("Antenna {0} not supported by the Zeno20 sensor", eAntennaCode));
                            }
                            m_RoverAntenna = new GNSSAntenna(eAntennaCode, m_Version.strModel);
                            SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                            if ((this.SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                            {
                                EnableGlonassSatellites(true);
                            }
                            break;
                        }
                    case GNSSSensorType.CS25:
                        {
                            eAntennaCode = m_RoverAntenna == null ? GNSSAntennaCode.Unknown : m_RoverAntenna.Code;
                            switch (eAntennaCode)
                            {
                                case GNSSAntennaCode.GGA20:
                                case GNSSAntennaCode.GGA20M:
                                case GNSSAntennaCode.AT504GG:
                                    {
                                        m_RoverAntenna = new GNSSAntenna(eAntennaCode, m_Version.strModel);
                                        SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                                        if ((this.SupportedSatelliteSystems & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                                        {
                                            EnableGlonassSatellites(true);
                                        }
                                    }
                                    break;

                                default:
                                    {
                                        throw new Exception(string.Format("Antenna {0} not supported by the CS25GNSS sensor", eAntennaCode));

                                    }
                            };

                        }
                        break;

                    default:
                        throw new Exception("Unknown sensor");
                }
                if (m_eSensorType == GNSSSensorType.GS0506)
                {
                    m_eChannelConfiguration = GetChannelConfiguration();
                    NovatelReceiverStatusMessage msgRcvStatus = GetReceiverStatus();
                    if (msgRcvStatus != null && (msgRcvStatus.ulReceiverStatus & 32u) == 0u)
                    {
                        this.RoverAntenna = new GNSSAntenna(GNSSAntennaCode.GGA20);
                    }
                }
                try
                {
                    // force SkyView configuration for all sensors
                    SetSkyViewConfiguration();
                }
                catch (Exception ex)
                {
                    log.Error("SetSkyViewConfiguration() failed. Exception : " + ex.Message + " StackTrace : " + ex.StackTrace + " (" + this.GetType().Name + "::Connect)");
                }
                SetupDataLogs();
                NMEAMessagingSystem_OnConnect();
                GNSSDataLoggingSystem_OnConnect();
                GNSSPositioningSystem_OnConnect();
                GNSSSatelliteInfoSystem_OnConnect();
                AttachDataReceivedEvents();

                m_SystemTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnSystemTimer), null, 0, COMMAND_RESPONSE_TIMEOUT);


                try
                {
                    if (OnConnected != null)
                        OnConnected();
                }
                catch { }
            }
            catch (Exception ex)
            {
                try
                {
                    if (m_ComPort1 != null)
                        m_ComPort1.Close();
                }
                catch { }
                m_bConnected = false;
                log.Debug("GNSS device connection failed.", ex);
                throw;
            }
        }


        public void Disconnect()
        {
            log.Debug("Disconnect():");

            try
            {
                if (OnDisconnect != null)
                    OnDisconnect();
            }
            catch { }

            if (m_SystemTimer != null)
            {
                m_SystemTimer.Dispose();
            }
            m_SystemTimer = null;


            DetachDataReceivedEvents();
            SendCommand("unlogall thisport");
            System.Threading.Thread.Sleep(250);
            SendCommand("saveconfig");
            GNSSSatelliteInfoSystem_OnDisconnect();
            NMEAMessagingSystem_OnDisconnect();
            GNSSDataLoggingSystem_OnDisconnect();
            GNSSSatelliteInfoSystem_OnDisconnect();
            GNSSPositioningSystem_OnDisconnect();
            m_Version = null;
            m_strNovatelPrompt = "";
            m_bRTCMMsg2021Received = false;
            m_bReferenceAntennaInitialized = false;
            if (m_ComPort1 != null && m_ComPort1.IsOpen)
                m_ComPort1.Close();
            if (m_ComPort2 != null && m_ComPort2.IsOpen)
            {
                m_ComPort2.Close();
                m_ComPort2 = null;
            }
            m_bConnected = false;
            try
            {
                if (m_fs1 != null)
                {
                    m_fs1.Close();
                    m_fs1 = null;
                }
                if (m_bw1 != null)
                {
                    m_bw1.Close();
                    m_bw1 = null;
                }
            }
            catch { }

            try
            {
                if (OnDisconnected != null)
                    OnDisconnected();
            }
            catch { }
            if (m_eSensorType == GNSSSensorType.Zeno20)
            {
                bool bOff = SetPowerStatus(false);
                log.Debug(string.Format("Power for Zeno20 switched off: {0}", bOff));
            }
            log.Debug("::Disconnect \"GNSS device disconnected\"");
        }

        public bool IsConnected()
        {
            return m_bConnected;
        }

        public Guid DriverID
        {
            get
            {
                Guid driverID = new Guid();
                switch (m_eSensorType)
                {
                    case GNSSSensorType.GS0506: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.GS0506; break;
                    case GNSSSensorType.CS25: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.CS25; break;
                    case GNSSSensorType.GG02plus: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.GG02; break;
                    case GNSSSensorType.GG03: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.GG03; break;
                    case GNSSSensorType.GG04: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.GG04; break;
                    case GNSSSensorType.Zeno20: driverID = AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20; break;
                    default: driverID = new Guid(); break;
                }
                return driverID;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (m_Version == null)
                {
                    m_Version = GetVersion();
                }
                if (m_Version == null)
                {
                    return "";
                }
                return m_Version.strSerialNumber;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                string strFw = "x.x";
                if (m_Version == null)
                {
                    m_Version = GetVersion();
                }
                if (m_Version != null && !string.IsNullOrEmpty(m_Version.strFirmwareVersion))
                {
                    if (m_Version.strFirmwareVersion.Length == 15)
                    {
                        if (m_Version.strHardwareVersion.IndexOf("OEM615") >= 0)
                            strFw = "6.";
                        else if (m_Version.strHardwareVersion.IndexOf("OEM7") >= 0)
                            strFw = "7.";
                        else
                            strFw = "x.";
                        // avoid wrong display when having zeros as prefix, eg 6.40 instead of 6.5
                        string str2 = m_Version.strFirmwareVersion.Substring(5, 2).TrimStart(new char[] { '0' });
                        strFw += string.IsNullOrEmpty(str2) ? "0" : str2;
                        str2 = m_Version.strFirmwareVersion.Substring(7, 2).TrimStart(new char[] { '0' });
                        strFw += string.IsNullOrEmpty(str2) ? "0" : str2;
                        if (m_Version.strFirmwareVersion[9] != 'R')
                            strFw += m_Version.strFirmwareVersion[9];
                    }
                    else
                        strFw = m_Version.strFirmwareVersion;
                }
                return strFw;
            }

        }
        public GNSSSensorType SensorType
        {
            get { return m_eSensorType; }
        }

        public IGNSSAntenna RoverAntenna
        {
            get { return m_RoverAntenna; }
            set
            {
                IGNSSAntenna newAntenna = value;
                bool bConnected = IsConnected();
                if (bConnected && m_RoverAntenna != null)
                    newAntenna.Type = m_RoverAntenna.Type;
                m_RoverAntenna = newAntenna;

                if (bConnected && m_eSensorType != GNSSSensorType.GS0506)
                {
                    SetAntennaModel(AntennaModel.RoverAntenna, m_RoverAntenna);
                }

                if (OnRoverAntennaChanged != null)
                {
                    OnRoverAntennaChanged();
                }
            }
        }
        public IGNSSAntenna ReferenceAntenna
        {
            get { return m_ReferenceAntenna; }
            set
            {
                m_ReferenceAntenna = value;
                if (m_ReferenceAntenna == null)
                {
                    m_bReferenceAntennaInitialized = false;
                }
                if (IsConnected() && m_eSensorType != GNSSSensorType.GS0506)
                {
                    SetAntennaModel(AntennaModel.ReferenceAntenna, m_ReferenceAntenna);
                }
                m_bRTCMMsg2021Received = false;
                if (OnReferenceAntennaChanged != null)
                {
                    OnReferenceAntennaChanged();
                }
            }
        }
        public GNSSSystemFlag SupportedSatelliteSystems
        {
            get
            {
                GNSSSystemFlag flag = (GNSSSystemFlag)0; // unsupported
                switch (m_eSensorType)
                {
                    case GNSSSensorType.GS0506:
                        {
                            switch (AlrinorAntennaConfiguration)
                            {
                                case AlrinorAntennaConfigType.GPSOnly: flag = GNSSSystemFlag.GPS; break;
                                case AlrinorAntennaConfigType.GPSAndGlonass:
                                    flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass; break;
                            }
                        }
                        break;
                    case GNSSSensorType.GG02plus:
                        flag = CheckOption(Options.GlonassForSmartAntenna) ? (GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass) : GNSSSystemFlag.GPS;
                        break;
                    case GNSSSensorType.GG03:
                    case GNSSSensorType.CS25:
                    case GNSSSensorType.GG04:
                    case GNSSSensorType.Zeno20:
                        {
                            if (m_Version != null)
                            {
                                if (m_Version.strHardwareVersion.IndexOf("OEM615") >= 0 || m_Version.strHardwareVersion.IndexOf("OEM7") >= 0)
                                {
                                    switch (m_Version.strModel[0])
                                    {
                                        // not supported
                                        case 'E':
                                        case 'Q':
                                        case 'S':
                                            break;
                                        case 'G':
                                            flag = flag = GNSSSystemFlag.GPS;
                                            break;
                                        case 'R':
                                            flag = flag = GNSSSystemFlag.Glonass;
                                            break;
                                        case 'D':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass;
                                            break;
                                        case 'W':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Galileo;
                                            break;
                                        case 'T':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass | GNSSSystemFlag.Galileo;
                                            break;
                                        case 'P':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.BeiDou;
                                            break;
                                        case 'C':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass | GNSSSystemFlag.BeiDou;
                                            break;
                                        case 'F':
                                            flag = flag = GNSSSystemFlag.GPS | GNSSSystemFlag.Glonass | GNSSSystemFlag.Galileo | GNSSSystemFlag.BeiDou;
                                            break;
                                    }
                                }

                            }
                            break;
                        }

                }
                return flag;
            }
        }
        public void Reset()
        {
            SendCommand("freset  standard", COMMAND_RESPONSE_TIMEOUT);
            System.Threading.Thread.Sleep(15000);
            SetupDataLogs();
            NMEAMessagingSystem_Reset();
            GNSSDataLoggingSystem_Reset();
            GNSSPositioningSystem_Reset();
            GNSSSatelliteInfoSystem_Reset();
            ResetSkyViewConfiguration();
        }
        public OutputDataRate SupportedDataRate
        {
            get { return GetSupportedPositionDataRate(); }
        }

        public byte BatteryState
        {
            get { throw new Exception("Not implemented."); }
        }

        public double CutOffAngle
        {
            get { return m_dCutOffAngle; }
            set
            {
                m_dCutOffAngle = value;
                if (IsPortOpen())
                {
                    SetCutOffAngle(value);
                }
            }
        }

        public IRealtimeDevice RealtimeDevice
        {
            get { return m_RealtimeDevice; }
            set
            {
                m_bRTCMMsg2021Received = false;

                IRealtimeDevice rtkdSaved = value;
                if (m_ComPort2 == null) // Novatel does not accept correction data on first port
                {
                    if (rtkdSaved != null && !string.IsNullOrEmpty(Logfile))
                    {
                        string strFile = SysUtil.LogfilePath + c_strRawRTKFile;
                        try
                        {
                            try
                            {
                                File.Delete(strFile);
                            }
                            catch { }
                            m_fs1 = new FileStream(strFile, FileMode.Create, FileAccess.Write, FileShare.Write);
                            m_bw1 = new BinaryWriter(m_fs1);
                        }
                        catch { }
                    }
                }
                else
                {
                    if (rtkdSaved == null)
                    {
                        if (m_ComPort2.IsOpen)
                        {
                            m_ComPort2.Close();
                            m_ComPort2 = null;
                        }
                    }
                    else
                    {
                        if (!m_ComPort2.IsOpen)
                        {
                            m_ComPort2.Open();
                        }
                    }
                }

                if (m_RealtimeDevice != null)
                    m_RealtimeDevice.OnCorrectionDataReceived -= m_evhCorrectionDataReceived;
                m_RealtimeDevice = rtkdSaved;
                if (m_RealtimeDevice != null)
                    m_RealtimeDevice.OnCorrectionDataReceived += m_evhCorrectionDataReceived;
            }
        }
        public GNSSChannelConfig ChannelConfiguration
        {
            get
            {
                return m_eChannelConfiguration;
            }
            set
            {
                if (m_eSensorType == GNSSSensorType.GG02plus)
                {
                    throw new NotSupportedException();
                }
                SetChannelConfiguration(value);
            }
        }
        public SkyViewObstruction SkyViewConfiguration
        {
            get
            {
                return m_eSkyViewObs;
            }
            set
            {
                m_eSkyViewObs = value;

                if (IsPortOpen())
                {
                    SetSkyViewConfiguration();
                }
            }
        }
        public string ReferenceStationID
        {
            get { return m_strReferenceStationID; }
            set { m_strReferenceStationID = value; }
        }
        public RTKNetworkType NetworkType
        {
            get { return m_eNetworkType; }
            set { m_eNetworkType = value; }
        }
        public RTKDataFormat RealtimeDataFormat
        {
            get { return m_eRealtimeDataFormat; }
            set
            {
                m_eRealtimeDataFormat = value;
                m_bRTCMMsg2021Received = false;
            }
        }

        public GNSSDeviceOperationMode OperationMode
        {
            get { return m_eOperationMode; }
            set { m_eOperationMode = value; }
        }
        public IGNSSPosition ReferenceStationPosition
        {
            get { return m_ReferenceStationPosition; }
            set { m_ReferenceStationPosition = value; }
        }
        public void ApplyConfiguration()
        {
            if (IsPortOpen())
            {
                if (m_eSensorType != GNSSSensorType.GS0506)
                {
                    AntennaModel eModel = AntennaModel.ReferenceAntenna;
                    IGNSSAntenna antenna;
                    if (m_ReferenceAntenna == null)
                    {
                        IGNSSAntenna nullAntenna = new GNSSAntenna("GPPNULLANTENNA");
                        antenna = nullAntenna;
                    }
                    else
                    {
                        antenna = m_ReferenceAntenna;
                    }
                    SetAntennaModel(eModel, antenna);
                    SetupPhaseCenterModelling(m_eRealtimeDataFormat != RTKDataFormat.CMR);
                }
                SetupRTKMode();
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                DateTime expiryDate = new DateTime(1, 1, 1);

                try
                {
                    NovatelTerraStarInfoMessage msgRs = GetTerraStarInfo();
                    if (msgRs != null)
                    {
                        if (msgRs.ulType == 100u)
                        {
                            expiryDate = new DateTime(9999, 12, 12);
                        }
                        else
                        {
                            expiryDate = msgRs.dtServiceEndDate;
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                return expiryDate;
            }
        }


        public PrecisePointPositioningType Type
        {
            get
            {
                PrecisePointPositioningType expiryDate = 0;

                try
                {
                    NovatelTerraStarInfoMessage msgRs = GetTerraStarInfo();
                    if (msgRs != null)
                    {
                        expiryDate = msgRs.eServiceType;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                return expiryDate;
            }
        }

        public bool IsSupported()
        {
            try
            {
                if (m_Version == null)
                {
                    m_Version = GetVersion();
                }
                return (m_Version.strHardwareVersion.IndexOf("OEM7") >= 0 && (m_Version.strModel[3] == 'P' || m_Version.strModel[3] == 'R'));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }

        public bool IsSubscriptionValid()
        {
            try
            {
                if (IsSupported())
                {
                    NovatelTerraStarInfoMessage msgRs = GetTerraStarInfo();
                    return (msgRs != null && (msgRs.ulType == 1u ||
                        msgRs.ulType == 100u));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }
        #endregion

        #region IAlrinorAntennaConfiguration Members

        public bool CanConfigureAntennaType
        {
            get
            {
                if (m_Version == null)
                {
                    m_Version = GetVersion();
                }
                GNSSAntennaCode eAnt = GetAntennaCodeFromVersion(m_Version);
                return eAnt == GNSSAntennaCode.GS0506;
            }
        }

        public AlrinorAntennaConfigType AlrinorAntennaConfiguration
        {
            get
            {
                if (m_eGSPEAntennaConfiguration == AlrinorAntennaConfigType.Unknown)
                {
                    m_eGSPEAntennaConfiguration = GetGSPEAntennaType();
                }
                return m_eGSPEAntennaConfiguration;
            }
        }

        public void ConfigureAlrinorAntenna(AlrinorAntennaConfigType eType, uint ulKey1, uint ulKey2)
        {
            if (!CanConfigureAntennaType)
                return;

            AlrinorAntennaConfigType eActualType = AlrinorAntennaConfigType.Unknown;
            bool bEvent = m_evhSerialDataReceived != null;
            try
            {
                if (bEvent)
                    DetachDataReceivedEvents();

                m_ComPort1.DiscardInBuffer();

                string strCmdStr = string.Format(
                    "setatxtype {0} {1} {2} 1",
                    ulKey1,
                    ulKey2,
                    (byte)eType
                    );
                m_ComPort1.WriteLine(strCmdStr);
                log.Debug("SendCommand: setatxtype");
                System.Threading.Thread.Sleep(5000); // wait for new settings to apply

                string strResult = "";
                eActualType = eType;

                string strResp = this.ReceiveResponse(COMMAND_RESPONSE_TIMEOUT);
                if (strResp == null || strResp.Length == 0)
                    eActualType = GetGSPEAntennaType();
                else if (!CheckResponse(strResp, out strResult))
                    eActualType = AlrinorAntennaConfigType.Unknown;

                if (eActualType != eType)
                {
                    throw new NovatelDeviceException(NovatelDeviceException.Commands.SetAntennaType,
                        strCmdStr, strResult);
                }

                m_eGSPEAntennaConfiguration = eActualType;
            }
            catch (Exception ex)
            {
                log.Debug("SetGSPEAntennaType Exception:" + ex.Message);
                throw;
            }
            finally
            {
                if (bEvent)
                    AttachDataReceivedEvents();
            }
        }

        #endregion

        #region ICoordinateSystemSupport Members
        public event GNSSDeviceEvents.OnRoverAntennaChangedEventHandler OnRoverAntennaChanged;
        public event GNSSDeviceEvents.OnReferenceAntennaChangedEventHandler OnReferenceAntennaChanged;
        public bool UseSensorGeoidModel
        {
            get { return m_bUseSensorGeoidModel; }
            set
            {
                m_bUseSensorGeoidModel = value;
                SetGeoidModelType();
            }
        }
        public ISpatialReference SpatialReference
        {
            get { return m_SpatialReference; }
            set
            {
                m_SpatialReference = value;
                SetGeoidModelType();
                if (m_CrdSysWGS84 == null)
                {
                    m_CrdSysWGS84 = CoordUtil.GetGeographicCoordinateSystemForWGS84();
                }
            }
        }
        public IDatumTransformation DatumTransformation
        {
            get { return m_DatumTransformation; }
            set
            {
                m_DatumTransformation = value;
                SetGeoidModelType();
                m_eTrfHeightKind = m_DatumTransformation == null || m_DatumTransformation.HeightKind == alrinorHeightKind.alrinorHeightKindEllipsoidal
                    ? alrinorHeightKind.alrinorHeightKindEllipsoidal : alrinorHeightKind.alrinorHeightKindOrthometric;
            }
        }
        #endregion

        #region ISurveyDeviceEvents Members
        public event SurveyDeviceEvents.OnConnectEventHandler OnConnect;
        public event SurveyDeviceEvents.OnConnectedEventHandler OnConnected;
        public event SurveyDeviceEvents.OnDisconnectEventHandler OnDisconnect;
        public event SurveyDeviceEvents.OnDisconnectedEventHandler OnDisconnected;
        public event SurveyDeviceEvents.OnConnectionLostEventHandler OnConnectionLost;
        #endregion
    }
}
