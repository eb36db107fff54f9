namespace ALRINOR.Zeno.SurveyEngines
{
    using ALRINOR.Zeno.GNSS;
    using ALRINOR.Zeno.Framework;

    #region imports
    using System;
    using System.Windows.Input;
    using System.Reflection;
    using log4net;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using MvvmCross.Plugins.Messenger;
    using System.Runtime.CompilerServices;
    #endregion imports

    /// <summary>
    /// A viewModel with an antenna information.
    /// </summary>
    internal class AntennaInfoViewModel : MvxViewModel, IDialogViewModel
    {
        #region members
        /// <summary>The Log utility for debug and exception handling.</summary>
        private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>The title of the dialog window.</summary>
        private string m_strTitle = Strings.Info;

        /// <summary>The message to be shown in the dialog window.</summary>
        private string m_strMsg = Strings.Info;

        //// MvxCommand for Ok Button, Cancel Button
        private MvxCommand m_cmdOkBtnClicked;
        private MvxCommand m_cmdCancelBtnClicked;

        /// <summary>The name of the antenna</summary>
        private string m_strName;

        /// <summary>The type of the antenna</summary>
        private string m_strType;

        /// <summary>The firmware of the antenna</summary>
        private string m_strFirmware;

        /// <summary>The serial number of the antenna</summary>
        private string m_strSerialNumber;

        /// <summary>The configuration of the antenna.</summary>
        private string m_strConfiguration;

        /// <summary>The end date of the PPP validity</summary>
        private string m_strSubscriptionEnd;

        /// <summary>The type of PPP service.</summary>
        private GNSS.Devices.PrecisePointPositioningType m_pppServiceType;

        /// <summary>True if the connected device supports PPP.</summary>
        private bool m_bIsPPPAvailable;
        #endregion members

        public event DialogEvents.OnClosedEventHandler OnClosed;
        public event PageValidationEvents.OnErrorEventHandler OnError;

        public AntennaInfoViewModel()
            : base()
        {
            // Any exception while reading the device is logged and swallowed, so fields not yet
            // assigned stay null and the dialog still opens with whatever was filled in so far.
            try
            {
                var gnssDev = GNSSMeasurementEngine.Device;
                m_strName = gnssDev.Name;
                // Serial number and firmware default to the unknown text and are only replaced
                // when the device also implements ISurveyDeviceInfo.
                m_strSerialNumber = Strings.InfoUnknown;
                m_strFirmware = Strings.InfoUnknown;

                var info = gnssDev as ISurveyDeviceInfo;
                if (info != null)
                {
                    m_strSerialNumber = info.SerialNumber;
                    m_strFirmware = info.FirmwareVersion;
                }

                var antenna = gnssDev.RoverAntenna;
                var config = gnssDev as GNSS.Devices.IGNSSDeviceConfiguration;

                // Stays the unknown text when the device does not expose IGNSSDeviceConfiguration.
                m_strConfiguration = Strings.InfoUnknown;
                if (config != null)
                {
                    // A channel configuration of None means the receiver reports no explicit
                    // channel setup, so the text falls back to the satellite systems the device
                    // supports.
                    if (config.ChannelConfiguration != GNSS.Devices.GNSSChannelConfig.Unknown)
                    {
                       m_strConfiguration = GNSS.AppUtilities.GetChannelConfigDisplayText(config.ChannelConfiguration);
                    }
                    else 
                    {
                        m_strConfiguration = GNSS.AppUtilities.GetAntennaTypeDisplayText(gnssDev.SupportedSatelliteSystems);
                    }
                }

                var type = antenna.Type;

                m_strType = Strings.InfoUnknown;
                // Each test is true only when every bit of the antenna type lies inside that mask,
                // so the narrowest matching class wins; a combination fitting none of the masks
                // keeps the unknown text.
                if ((type & GNSSAntennaType.L1) == type)
                {
                    m_strType = Strings.SingleFrequency;
                }
                else if ((type & GNSSAntennaType.L1L2) == type)
                {
                    m_strType = Strings.DualFrequency;
                }
                else if ((type & GNSSAntennaType.All) == type)
                {
                    m_strType = Strings.MultiFrequency;
                }

                // PPP fields are filled only for a device that implements IPrecisePointPositioning
                // and reports support; otherwise m_bIsPPPAvailable stays false and all PPP
                // bindings show empty or not-available text.
                var ppp = GNSSMeasurementEngine.Device as GNSS.Devices.IPrecisePointPositioning;
                if ((ppp != null) && (ppp.IsSupported()))
                {
                    m_bIsPPPAvailable = true;
                    m_pppServiceType = ppp.Type;
                    // This branch is entered only after IsSupported() returned true, so the expiry
                    // date is what gets shown.
                    if (!ppp.IsSupported())
                    {
                        m_strSubscriptionEnd = Strings.NotAvailable;
                    }
                    else
                    {
                        // ToShortDateString formats with the current culture, so the displayed
                        // date order follows the device locale.
                        m_strSubscriptionEnd = ppp.ExpiryDate.ToShortDateString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with a null message so only the exception is recorded.
                AntennaInfoViewModel.log.Error(null, ex);
            }
        }
 
        //// UI Binding

        /// <summary>Gets the Name string constant.</summary>
        public string Name { get { return Strings.Name; } }

        /// <summary>Gets the Name item.value string constant.</summary>
        public string NameValue { get { return m_strName; } }

        /// <summary>Gets the Type string constant.</summary>
        public string Type { get { return Strings.Type; } }

        /// <summary>Gets the Type item.value string constant.</summary>
        public string TypeValue { get { return m_strType; } }

        /// <summary>Gets the Firmware string constant.</summary>
        public string Firmware { get { return Strings.Firmware; } }

        /// <summary>Gets the Firmware item.value string constant.</summary>
        public string FirmwareValue { get { return m_strFirmware; } }

        /// <summary>Gets the Serial Number string constant.</summary>
        public string SerialNumber { get { return Strings.SerialNumber; } }

        /// <summary>Gets the Serial Number item.value string constant.</summary>
        public string SerialNumberValue { get { return m_strSerialNumber; } }

        /// <summary>Gets the Configuration string constant.</summary>
        public string Configuration { get { return Strings.Configuration; } }

        /// <summary>Gets the Configuration item.value string constant.</summary>
        public string ConfigurationValue { get { return m_strConfiguration; } }

        /// <summary>Gets the Service string constant.</summary>
        public string ServiceType
        {
            get
            {
                // Without PPP the label itself carries the not-available text and the value beside
                // it is empty, leaving a single readable entry in the dialog.
                if (!m_bIsPPPAvailable)
                {
                    return Strings.NotAvailable;
                }

                return Strings.ServiceType;
            }
        }

        /// <summary>Gets the name of the PPP service.</summary>
        public string ServiceTypeValue
        {
            get
            {
                if (!m_bIsPPPAvailable)
                {
                    return string.Empty;
                }

                return ALRINOR.Zeno.GNSS.AppUtilities.ConvertPPPTypeToString(m_pppServiceType);
            }
        }

        public bool IsPPPSupported
        {
            get { return m_bIsPPPAvailable; }
        }

        /// <summary>Gets the Subscription End string constant.</summary>
        public string SubscriptionEnd
        {
            get
            {
                if (!m_bIsPPPAvailable)
                {
                    return string.Empty;
                }

                return Strings.SubscriptionEnd;
            }
        }

        /// <summary>Gets the Subscription valid date.</summary>
        public string SubscriptionValidValue
        {
            get
            {
                if (!m_bIsPPPAvailable)
                {
                    return string.Empty;
                }

                return this.m_strSubscriptionEnd;
            }
        }
        
        /// <summary>Gets the OK string constant.</summary>
        public string OKButtonText { get { return Strings.Ok; } }

        /// <summary>Ok Button Clicked Event Handler.</summary>
        private void OnOkButtonClicked()
        {     
            // A failing OnClosed handler is logged but does not stop the dialog from closing.
            try
            {
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.OK);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // Runs after the handler so listeners see the result before the view model is closed.
            Close(this);
        }

        /// <summary>Cancel Button Clicked Event Handler.</summary>
        private void OnCancelButtonClicked()
        {
            // Fire a Closed Event with DialogViewResult.Cancel result
            try
            {
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // Closes even when a handler threw, so the dialog never stays open after Cancel.
            Close(this);
        }
        
        //// UI Binding

        /// <summary>Gets or sets the dialog's Title string content.</summary>
        public string Title
        {
            get
            {
                return this.m_strTitle;
            }

            set
            {
                this.m_strTitle = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        /// <summary>Gets or sets the dialog's message string content.</summary>
        public string Message
        {
            get
            {
                return this.m_strMsg;
            }

            set
            {
                m_strMsg = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }

        /// <summary>Gets the Apply (OK) Button Command view/model binder.</summary>
        public ICommand Apply
        {
            get
            {
                // Created once on first binding and reused, so every bound view gets the same
                // command instance.
                this.m_cmdOkBtnClicked = this.m_cmdOkBtnClicked ?? new MvxCommand(this.OnOkButtonClicked);
                return this.m_cmdOkBtnClicked;
            }
        }

        /// <summary>Gets the Close(Cancel) Button Command view/model binder.</summary>
        public ICommand Cancel
        {
            get
            {
                this.m_cmdCancelBtnClicked = this.m_cmdCancelBtnClicked ?? new MvxCommand(this.OnCancelButtonClicked);
                return this.m_cmdCancelBtnClicked;
            }
        }
    }
}
