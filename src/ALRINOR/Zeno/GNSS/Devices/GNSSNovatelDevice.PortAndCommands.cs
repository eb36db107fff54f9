namespace ALRINOR.Zeno.GNSS.Devices
{
#if ANDROID
using Device.Service;
using log4net;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.Linq;
    partial class GNSSNovatelDevice : ISurveyDevice2, IPrecisePointPositioning
    {
        #region Public properties

        /// <summary>
        /// Display name of the connected receiver including its supported position data rate
        /// </summary>
        public string Name
        {
            get
            {
                string name = "";

                if (m_Version == null)
                {
                    m_Version = GetVersion();
                }

                if (m_Version != null)
                {
                    if (m_Version.strHardwareVersion.IndexOf("GSPE1") >= 0)
                    {
                        name = "GS05/06";
                    }
                    else if (m_Version.strHardwareVersion.IndexOf("ME4GIS") >= 0)
                    {
                        name = "GG02 plus";
                    }
                    else if (m_Version.strHardwareVersion.IndexOf("OEM615") >= 0)
                    {
                        if (m_eSensorType == GNSSSensorType.GG03)
                        {
                            name = "GG03";
                        }
                        else if (m_eSensorType == GNSSSensorType.CS25)
                        {
                            name = "CS25";
                        }
                        else if (m_eSensorType == GNSSSensorType.Zeno20)
                        {
                            name = "Zeno 20";
                        }
                    }
                    else if (m_Version.strHardwareVersion.IndexOf("OEM7") >= 0)
                    {
                        if (m_eSensorType == GNSSSensorType.GG05)
                        {
                            if (Port is IBluetoothPort && ((IBluetoothPort)Port).Channel > 0)
                            {
                                name = "GG04 plus";
                            }
                            else
                            {
                                name = "GG04";
                            }
                        }
                    }
                    else
                    {
                        name = "";
                    }
                }
                if (!string.IsNullOrEmpty(name))
                {
                    switch (GetSupportedPositionDataRate())
                    {
                        case OutputDataRate.HundertPerSecond:
                            name = name + " 100Hz";
                            break;
                        case OutputDataRate.FiftyPerSecond:
                            name = name + " 50Hz";
                            break;
                        case OutputDataRate.TwentyPerSecond:
                            name = name + " 20Hz";
                            break;
                        case OutputDataRate.TenPerSecond:
                            name = name + " 10Hz";
                            break;
                        case OutputDataRate.FivePerSecond:
                            name = name + " 5Hz";
                            break;
                        default:
                            break;
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// IVirtualPort if the physical device is suited
        /// </summary>
        public IVirtualPort Port
        {
            get
            {
                return m_ComPort1;
            }
            set
            {
                if (m_ComPort1 != null && m_ComPort1.IsOpen)
                {
                    m_ComPort1.Close();
                }
                m_Version = null;
                m_strNovatelPrompt = "";
                SetPort(value);
                if (m_ComPort1 != null)
                {
                    m_ComPort1.NewLine = "\r\n";
                    m_ComPort1.Encoding = Encoding.ASCII;
                    if (string.IsNullOrEmpty(m_ComPort1.Logfile) && !string.IsNullOrEmpty(m_strLogfile))
                    {
                        int nIdx;
                        string strFilename = m_strLogfile;

                        string strServicePort = m_ComPort1 is ISerialPort ? ((ISerialPort)m_ComPort1).PortName : m_ComPort1.PortName;
                        if (string.IsNullOrEmpty(strServicePort))
                        {
                            strServicePort = "p1";
                        }
                        else
                        {
                            nIdx = strServicePort.EndsWith(":") ? 1 : 0; // Allow for name ending in colon
                            strServicePort = string.Format("{0}", strServicePort.Substring(0, strServicePort.Length - nIdx)).ToLower();
                        }
                        nIdx = strFilename.LastIndexOf('.');
                        if (nIdx > 0)
                        {
                            m_ComPort1.Logfile = strFilename.Insert(nIdx, string.Format(".{0}", strServicePort));
                        }
                        else
                        {
                            m_ComPort1.Logfile = strFilename + string.Format(".{0}.log", strServicePort);
                        }
                    }
                }
            }
        }
        #endregion // Public properties

        #region Private methods
        /// <summary>
        /// Set sky view configuration
        /// </summary>
        private void SetSkyViewConfiguration()
        {
            try
            {
                double dCutOffAngle = CutOffAngle;

                if (m_eSensorType == GNSSSensorType.GG04)
                {
                    // Change channel configuration dependend on sky view
                    GNSSChannelConfig eNewChannelConfig = ChannelConfiguration;

                    if (this.AlrinorAntennaConfiguration == AlrinorAntennaConfigType.IntegratedHalfHeightCarbonFiberRange)
                    {
                        switch (m_eSkyViewObs)
                        {
                            case SkyViewObstruction.Low:
                                eNewChannelConfig = GNSSChannelConfig.Low;
                                dCutOffAngle = 5.0;
                                break;
                            case SkyViewObstruction.Medium:
                                eNewChannelConfig = GNSSChannelConfig.Low;
                                dCutOffAngle = 10.0;
                                break;
                            case SkyViewObstruction.High:
                                eNewChannelConfig = GNSSChannelConfig.Low;
                                dCutOffAngle = 12;
                                break;
                        }
                    }
                    else if (this.AlrinorAntennaConfiguration == AlrinorAntennaConfigType.IntegratedFullHeightCarbonFiberRange)
                    {
                        switch (m_eSkyViewObs)
                        {
                            case SkyViewObstruction.Low:
                                eNewChannelConfig = GNSSChannelConfig.Medium;
                                dCutOffAngle = 5.0;
                                break;
                            case SkyViewObstruction.Medium:
                                eNewChannelConfig = GNSSChannelConfig.High;
                                dCutOffAngle = 10.0;
                                break;
                            case SkyViewObstruction.High:
                                eNewChannelConfig = GNSSChannelConfig.Low;
                                dCutOffAngle = 12;
                                break;
                        }
                    }
                    if (eNewChannelConfig != m_eChannelConfiguration)
                    {
                        SetChannelConfiguration(eNewChannelConfig);
                    }
                }

                // Change cut off angle dependend on sky view
                SetCutOffAngle(dCutOffAngle);

                if (m_eSensorType == GNSSSensorType.GG04)
                {
                    SetPDPFilter(m_eSkyViewObs == SkyViewObstruction.Low || m_eSkyViewObs == SkyViewObstruction.Medium);
                }
                else if (m_RoverAntenna != null && m_RoverAntenna.Type == GNSSAntennaType.Interference_Fail)
                {
                    SetPDPFilter(true);
                }
            }
            catch
            {
                ResetSkyViewConfiguration();
                throw;
            }
        }

        private void ResetSkyViewConfiguration()
        {
            if (m_eSensorType == GNSSSensorType.GG04)
            {
                double dDefCutOffAngle = CutOffAngle;
                GNSSChannelConfig eDefChannelConfig = ChannelConfiguration;

                // Derive the sky view status from the current channel configuration and cut off angle
                if (AlrinorAntennaConfiguration == AlrinorAntennaConfigType.IntegratedHalfHeightCarbonFiberRange)
                {
                    if (eDefChannelConfig == GNSSChannelConfig.Low && dDefCutOffAngle == 5.0)
                    {
                        m_eSkyViewObs = SkyViewObstruction.Low;
                    }
                    else if (eDefChannelConfig == GNSSChannelConfig.Low && dDefCutOffAngle == 10.0)
                    {
                        m_eSkyViewObs = SkyViewObstruction.Medium;
                    }
                    else if (eDefChannelConfig == GNSSChannelConfig.Low && dDefCutOffAngle == 12)
                    {
                        m_eSkyViewObs = SkyViewObstruction.High;
                    }
                }
                else if (AlrinorAntennaConfiguration == AlrinorAntennaConfigType.IntegratedFullHeightCarbonFiberRange)
                {
                    if (eDefChannelConfig == GNSSChannelConfig.Medium && dDefCutOffAngle == 5.0)
                    {
                        m_eSkyViewObs = SkyViewObstruction.Low;
                    }
                    else if (eDefChannelConfig == GNSSChannelConfig.High && dDefCutOffAngle == 10.0)
                    {
                        m_eSkyViewObs = SkyViewObstruction.Medium;
                    }
                    else if (eDefChannelConfig == GNSSChannelConfig.Low && dDefCutOffAngle == 12)
                    {
                        m_eSkyViewObs = SkyViewObstruction.High;
                    }

                }
            }
        }

        /// <summary>
        /// Derive the log file name of the second port from the log file of the first port
        /// </summary>
        private void ModifyLogfileNamePort2()
        {
            string strFilename = Logfile;
            if (string.IsNullOrEmpty(strFilename))
            {
                return;
            }
            if (m_ComPort2 != null)
            {
                string strServicePort = null;
                strServicePort = m_ComPort2 is ISerialPort ? ((ISerialPort)m_ComPort2).PortName : m_ComPort2.PortName;
                if (string.IsNullOrEmpty(strServicePort))
                {
                    strServicePort = "p2";
                }
                else
                {
                    int nIdx = strServicePort.EndsWith(":") ? 1 : 0; // Allow for name ending in colon
                    strServicePort = string.Format("{0}", strServicePort.Substring(0, strServicePort.Length - nIdx)).ToLower();
                }
                int nIndex = strFilename.LastIndexOf('\\');
                if (nIndex >= 0)
                {
                    int nIdx = strFilename.Substring(nIndex).IndexOf(".");
                    if (nIdx >= 0)
                    {
                        strFilename = strFilename.Substring(0, nIndex + nIdx);
                    }
                }
                m_ComPort2.Logfile = strFilename + string.Format(".{0}.log", strServicePort);
            }
        }

        private string Logfile
        {
            get
            {
                if (m_ComPort1 != null)
                {
                    return m_ComPort1.Logfile;
                }
                return m_strLogfile;
            }
            set
            {
                m_strLogfile = value;
                if (m_ComPort1 != null && !string.IsNullOrEmpty(m_strLogfile))
                {
                    m_ComPort1.Logfile = m_strLogfile;
                }
            }
        }

        private void SetAntennaModel(string modelName)
        {
            string strCommand = "MODEL " + modelName;
            string strResponse = SendCommand(strCommand, 500);
            if (string.IsNullOrEmpty(strResponse))
            {
                throw new Exception("no response");
            }
            if (strResponse.IndexOf(c_strOkTag, StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new Exception("error while setting model");
            }
        }

        private bool IsGpsON()
        {
            bool bIsOn = true;
            if (m_eSensorType == GNSSSensorType.Zeno20)
            {
                try
                {
                    if (m_deviceService != null)
                    {
                        bIsOn = string.Compare(m_deviceService.GpsPower, "enabled", true) == 0;
                    }
                }
                catch (Exception ex)
                {
                    bIsOn = false;
                    log.Error(null, ex);
                }
            }
            return bIsOn;
        }

        private bool SetPowerStatus(bool bSwitchON)
        {
            bool bSuccess = true;
            if (m_eSensorType == GNSSSensorType.Zeno20)
            {
                bSuccess = false;
                try
                {
                    if (m_deviceService != null)
                    {
                        log.Debug("GpsPower: " + m_deviceService.GpsPower);
                        log.Debug("Set GPS Power ON: " + bSwitchON.ToString());
                        m_deviceService.SetGpsPower(bSwitchON);
                        bSuccess = true;
                        log.Debug("GpsPower: " + m_deviceService.GpsPower);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
            return bSuccess;
        }

        private void OnSystemTimer(object state)
        {
            try
            {
                DateTime dtNow = DateTime.Now;
                GNSSPositioningSystem_OnSystemTimer(dtNow);
                GNSSSatelliteInfoSystem_OnSystemTimer(dtNow);
            }
            catch { }
        }

        private bool CanProceed()
        {
            return m_SerialDataReceivedSyncEvent == null || m_SerialDataReceivedSyncEvent.WaitOne(0, false);
        }

        private void OnSerialDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int nCount = 0;
                int nHeaderIdx = 0;
                bool bTimedOut = false;
                bool bBinary = false;
                bool bNMEA = false;
                long lStart = SysUtil.GetTickCount();
                int nBinHeaderLength = s_byHeaderBin.Length;
                int nNMEAHeaderLength = s_strHeaderNMEA.Length;

                // Synchronize on the header of a binary or a NMEA message
                while (!bTimedOut)
                {
                    byte byData = 0;
                    bool bRead = false;
                    try
                    {
                        if (!CanProceed())
                        {
                            return;
                        }
                        byData = (byte)m_ComPort1.ReadByte();
                        bRead = true;
                    }
                    catch (Exception) { }

                    long lNow = SysUtil.GetTickCount() + 1;
                    long lElapsed = lNow >= lStart ? lNow - lStart : lNow + (int.MaxValue - lStart);
                    if (lElapsed >= 1000)
                    {
                        bTimedOut = true;
                    }
                    else if (bRead)
                    {
                        if (nHeaderIdx == 0)
                        {
                            if (byData == s_byHeaderBin[0])
                            {
                                bBinary = true;
                                nHeaderIdx++;
                            }
                            else if (byData == s_strHeaderNMEA[0])
                            {
                                bNMEA = true;
                                nHeaderIdx++;
                            }
                        }
                        else if ((bBinary && byData == s_byHeaderBin[nHeaderIdx]) || (bNMEA && byData == s_strHeaderNMEA[nHeaderIdx]))
                        {
                            nHeaderIdx++;
                            if ((bBinary && nHeaderIdx >= nBinHeaderLength) || (bNMEA && nHeaderIdx >= nNMEAHeaderLength))
                            {
                                break;
                            }
                        }
                        else
                        {
                            bBinary = false;
                            bNMEA = false;
                            nHeaderIdx = 0;
                        }
                        m_byBuffer1[nCount++] = byData;
                    }
                }

                if (bTimedOut)
                {
                    log.Error("binary message retrieval timed out: (" + GetType().Name + "::OnSerialDataReceived)");
                    return;
                }
                if (!CanProceed())
                {
                    return;
                }

                if (bNMEA)
                {
                    OnNMEAMessage(s_strHeaderNMEA + m_ComPort1.ReadLine());
                }
                else if (bBinary)
                {
                    for (nCount = 0; nCount < s_byHeaderBin.Length; nCount++)
                    {
                        m_byBuffer1[nCount] = s_byHeaderBin[nCount];
                    }

                    // The byte following the sync bytes holds the header length
                    byte byData = (byte)m_ComPort1.ReadByte();
                    m_byBuffer1[nCount++] = byData;
                    bTimedOut = false;
                    ushort wMsgLength = byData;
                    lStart = SysUtil.GetTickCount();

                    while (!bTimedOut && nCount < wMsgLength && nCount < MSG_BUFFER_SIZE)
                    {
                        bool bRead = false;
                        try
                        {
                            if (!CanProceed())
                            {
                                return;
                            }
                            byData = (byte)m_ComPort1.ReadByte();
                            bRead = true;
                        }
                        catch (Exception) { }

                        long lNow = SysUtil.GetTickCount() + 1;
                        long lElapsed = lNow >= lStart ? lNow - lStart : lNow + (int.MaxValue - lStart);
                        if (lElapsed >= 1000)
                        {
                            bTimedOut = true;
                        }
                        else if (bRead)
                        {
                            m_byBuffer1[nCount++] = byData;
                            if (nCount == 10)
                            {
                                // Add the message length from the header and the CRC
                                wMsgLength += BitConverter.ToUInt16(m_byBuffer1, 8);
                                wMsgLength += 4;
                            }
                        }
                    }

                    if (wMsgLength > 0 && nCount == wMsgLength)
                    {
                        byte[] byMessage = new byte[wMsgLength];
                        Array.Copy(m_byBuffer1, byMessage, wMsgLength);
                        OnBinaryMessage(byMessage);
                    }
                    else if (bTimedOut)
                    {
                        log.Error("binary message retrieval timed out: (" + GetType().Name + "::OnSerialDataReceived)");
                    }
                    else
                    {
                        log.Error("invalid binary message received: (" + GetType().Name + "::OnSerialDataReceived)");
                    }
                }
                else
                {
                    log.Error("unkown or invalid serial data format received (" + GetType().Name + "::OnSerialDataReceived)");
                }
            }
            catch (Exception ex)
            {
                log.Error("Exception in OnSerialDataReceived: " + ex.Message);
            }
        }

        private void SetupDataLogs()
        {
            if (m_eSensorType == GNSSSensorType.GG04)
            {
                SendCommand("statusconfig set status 0x20", COMMAND_RESPONSE_TIMEOUT);
                SendCommand("statusconfig clear status 0x20", COMMAND_RESPONSE_TIMEOUT);
                SendCommand("log rxstatusb onchanged", COMMAND_RESPONSE_TIMEOUT);
            }
            else
            {
                SendCommand("log bestsatsb ontime 1", COMMAND_RESPONSE_TIMEOUT);
                SendCommand("forcegpsl2code p", COMMAND_RESPONSE_TIMEOUT);
                SendCommand("forceglol2code p", COMMAND_RESPONSE_TIMEOUT);
                SendCommand("rtktrackingcontrol auto", COMMAND_RESPONSE_TIMEOUT);

                if (m_eSensorType == GNSSSensorType.GG05)
                {
                    SendCommand("interfacemode usb1 generic novatel", COMMAND_RESPONSE_TIMEOUT);
                }
            }
            SendCommand("dynamics air", COMMAND_RESPONSE_TIMEOUT);
            SendCommand("sbascontrol disable auto 0 none", COMMAND_RESPONSE_TIMEOUT);
            SendCommand("log psrdopb ontime 1", COMMAND_RESPONSE_TIMEOUT);
            SendCommand("log bestposb ontime 1", COMMAND_RESPONSE_TIMEOUT);
            if (SupportedSatelliteSystems == GNSSSystemFlag.GPS)
            {
                SendCommand("nmeatalker gp", COMMAND_RESPONSE_TIMEOUT);
            }
            else
            {
                SendCommand("nmeatalker auto", COMMAND_RESPONSE_TIMEOUT);
            }

            try
            {
                string strCSFilename = string.Format(@"{0}Alrinor Valleren{1}Zeno{1}Logging{1}", SysUtil.ApplicationDataFolder, m_strDirSep);
                strCSFilename += GNSSNovatelDevice.c_strNovatelConfigLogFile;
                if (File.Exists(strCSFilename))
                {
                    using (StreamReader sr = new StreamReader(strCSFilename))
                    {
                        string strLine;
                        string strOutput;
                        while ((strLine = sr.ReadLine()) != null)
                        {
                            if (strLine == null || strLine.Trim().Length == 0)
                            {
                                continue;
                            }
                            CheckResponse(SendCommand(strLine, 4000), out strOutput);
                        }
                    }
                }
            }
            catch { }
            // All commands need to be sent to receiver before send save config.
            SendCommand("saveconfig", COMMAND_RESPONSE_TIMEOUT);
        }
        #endregion // Private methods

        #region Public methods

        /// <summary>
        /// Store the receiver license
        /// </summary>
        public void SetLicense(ProductType eProductType, LicenseType eLicenseType, Options eOptions, DateTime dtExpirationDate)
        {
            m_eOptions = eOptions;
            m_eProductType = eProductType;
            m_eLicenseType = eLicenseType;
            m_dtExpirationDate = dtExpirationDate;
        }

        #endregion // Public methods

        #region Port and serial events
        /// <summary>
        /// Remove all authorization codes from the receiver
        /// </summary>
        public void DeleteAuthKeys()
        {
            bool bAttached = m_evhSerialDataReceived != null;
            if (bAttached)
            {
                DetachDataReceivedEvents();
            }

            string[] allAuthCodes = GetAllAuthCodes();
            string command = "AUTH REMOVE ";

            foreach (string strCode in allAuthCodes)
            {
                string strModel = strCode.Split(',')[5];
                log.Debug("model: " + strModel);
                log.Debug("Response: " + SendCommand(command + strCode, 1000));
                Thread.Sleep(100);
            }
            if (bAttached)
            {
                AttachDataReceivedEvents();
            }
        }

        public string SendCommand(string strCommand, int nTimeout)
        {
            string strResponse = "";
            bool bEventsAttached = m_evhSerialDataReceived != null;
            try
            {
                if (bEventsAttached)
                {
                    DetachDataReceivedEvents();
                }

                m_ComPort1.DiscardInBuffer();
                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);

                strResponse = ReceiveResponse(nTimeout);
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
            }
            finally
            {
                if (bEventsAttached)
                {
                    AttachDataReceivedEvents();
                }
            }
            return strResponse;
        }

        public void SendCommand(string strCommand)
        {
            try
            {
                m_ComPort1.WriteLine(strCommand);
                log.Debug("SendCommand: " + strCommand);
            }
            catch (Exception)
            {
            }
        }

        public bool CheckResponse(string strAnswer, out string strErrorMsg)
        {
            strErrorMsg = "";
            if (strAnswer == null || strAnswer.Length == 0)
            {
                return false;
            }
            if (strAnswer.IndexOf(c_strOkTag) >= 0)
            {
                return true;
            }
            int i = strAnswer.IndexOf(c_strErrorTag);
            if (i >= 0)
            {
                strErrorMsg = strAnswer.Substring(i + c_strErrorTag.Length);
                strErrorMsg = strErrorMsg.TrimEnd(new char[] { '\r', '\n' });
            }
            return false;
        }

        /// <summary>
        /// Query the version message; the open state and read timeout of the port are restored afterwards
        /// </summary>
        /// <param name="Port"></param>
        public NovatelVersionMessage QueryVersion(IVirtualPort Port)
        {
            bool bIsOpen = false;
            NovatelVersionMessage Version = null;
            Nullable<int> dwTimeout = null;

            try
            {
                bIsOpen = Port.IsOpen;
                if (!bIsOpen)
                {
                    Port.Open();
                }

                byte[] byBinaryMsg = null;			// Binary Message

                Port.DiscardInBuffer();
                Port.WriteLine("log versionb once");

                dwTimeout = Port.ReadTimeout;
                if (dwTimeout != COMMAND_RESPONSE_TIMEOUT)
                {
                    Port.ReadTimeout = COMMAND_RESPONSE_TIMEOUT;
                }

                ReceiveBinaryMessage(Port, 37, COMMAND_RESPONSE_TIMEOUT, out byBinaryMsg);

                NovatelMessage BinaryMsg;
                NovatelBinaryMsgFormat.Read(byBinaryMsg, out BinaryMsg);
                Version = BinaryMsg as NovatelVersionMessage;
            }
            catch (Exception ex)
            {
                log.Debug("QueryVersion Exception:" + ex.Message);
            }
            finally
            {
                try
                {
                    if (dwTimeout.HasValue && dwTimeout.Value != Port.ReadTimeout)
                    {
                        Port.ReadTimeout = dwTimeout.Value;
                    }
                    if (!bIsOpen)
                    {
                        Port.Close();
                    }
                }
                catch { }
            }
            return Version;
        }

        /// <summary>
        /// Determine the antenna code of the receiver connected to the given port
        /// </summary>
        /// <param name="Port"></param>
        internal GNSSAntennaCode QueryConnectedAntenna(IVirtualPort Port)
        {
            bool bIsOpen = Port.IsOpen;
            GNSSAntennaCode eAntennaCode = GNSSAntennaCode.Unknown;

            try
            {
                if (!bIsOpen)
                {
                    Port.Open();
                }
                NovatelVersionMessage Version = QueryVersion(Port);
                eAntennaCode = GetAntennaCodeFromVersion(Version);
            }
            catch
            {
                // Only catch if there is nothing at serial port
            }
            finally
            {
                try
                {
                    if (!bIsOpen)
                    {
                        Port.Close();
                    }
                }
                catch { }
            }
            return eAntennaCode;
        }


        internal bool CheckOption(Options eOption)
        {
            return (m_eOptions & eOption) == eOption;
        }

        internal bool CheckLicense()
        {
            return m_eLicenseType == LicenseType.lcInstalled ||
                   m_eLicenseType == LicenseType.lcFeatureExpirationDate ||
                   m_eLicenseType == LicenseType.lcExpirationDate;
        }
        #endregion
    }
#endif
}
