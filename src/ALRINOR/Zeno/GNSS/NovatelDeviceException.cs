using System;
using log4net;
using System.Reflection;



namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// NovatelDeviceException base class for all Novatel Device Errors
    /// </summary>
    public class NovatelDeviceException : AlrinorException
    {
        #region Enumerations

        /// <summary>
        /// Available Novatel commands
        /// </summary>
        public enum Commands
        {
            /// <summary>
            /// Parent command type.
            /// </summary>
            ConfigurationCommand,
            /// <summary>
            /// Set antenna type
            /// </summary>
            SetAntennaType,            
            /// <summary>
            /// Set antenna model
            /// </summary>
            SetAntennaModel,
            /// <summary>
            /// Set antenna phases center model
            /// </summary>
            SetPhaseCenterModel,
            /// <summary>
            /// Confiture channel
            /// </summary>
            SetChannelConfig,            
            /// <summary>
            /// Configure satellite system
            /// </summary>
            ConfigureSatSystem,
            /// <summary>
            /// Set authorization code
            /// </summary>
            AddAuthCode,
        };

        #endregion

        #region Fields 

        /// <summary>
        /// log4net logger
        /// </summary>
        private static readonly ILog log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Novatel command
        /// </summary>
        private string m_strCommand;

        /// <summary>
        /// Novatel response to command
        /// </summary>
        private string m_strResponse;

        /// <summary>
        /// Type of Novatel command
        /// </summary>
        private Commands m_eCommandType;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Constructor of NovatelDeviceException for derrived exception classes.
        /// </summary>
        protected NovatelDeviceException()
        {
        }

        /// <summary>
        /// Constructor of NovatelDeviceException
        /// </summary>
        /// <param name="eCommandType">Command type</param>
        /// <param name="strCommand">Command send to device</param>
        /// <param name="strResponse">Response of the device</param>
        public NovatelDeviceException(Commands eCommandType, string strCommand, string strResponse)
        {
            // Nothing is checked here: null command or response strings are kept as given, and
            // string.Format in ToString prints them as empty text.
            m_strCommand = strCommand;
            m_strResponse = strResponse;
            m_eCommandType = eCommandType;
        }

        /// <summary>
        /// Costructor of NovatelDeviceException
        /// </summary>
        /// <param name="eCommandType">Command type</param>
        /// <param name="strCommand">Command send to device</param>
        /// <param name="strResponse">Response of the device</param>
        /// <param name="innerException">Reference to inner exception</param>
        public NovatelDeviceException(Commands eCommandType, string strCommand, string strResponse, Exception innerException)
            : base("", innerException)
        {
            // The base message is passed empty because Message is overridden below and builds its
            // text from the command type alone; the inner exception still goes to the base.
            m_strCommand = strCommand;
            m_strResponse = strResponse;
            m_eCommandType = eCommandType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Command type property
        /// </summary>
        public Commands CommandType
        {
            get
            {
                return m_eCommandType;
            }
        }

        /// <summary>
        /// Is throw for this command
        /// </summary>
        public string Command
        {
            get
            {
                return m_strCommand;
            }
        }

        /// <summary>
        /// Response sent by the device
        /// </summary>
        public string Response
        {
            get
            {
                return m_strResponse;
            }
        }

        /// <summary>
        /// Exception MesSage property
        /// </summary>
        public override string Message
        {
            get
            {
                string strMessage = "";

                // Only the command type picks the text. The command sent and the device response
                // never appear in Message; ToString adds them.
                switch (m_eCommandType)
                {
                    case Commands.AddAuthCode:
                        // Each text comes from the Strings resources, not from the device
                        // response.
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotAddAuthCode;
                        break;
                    case Commands.SetAntennaType:
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotSetAntennaType;
                        break;
                    case Commands.SetAntennaModel:
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotSetAntennaModel;
                        break;
                    case Commands.SetPhaseCenterModel:
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotSetPhaseCenterModel;
                        break;
                    case Commands.SetChannelConfig:
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotSetChannelConfig;
                        break;
                    case Commands.ConfigureSatSystem:
                        strMessage = ALRINOR.Zeno.SurveyDevices.Strings.MsgCouldNotConfigureSatSystem;
                        break;
                    // Every Commands value needs its own case here. A value without one,
                    // ConfigurationCommand included, makes reading Message throw.
                    // ConfigurationCommand is also what the protected constructor leaves in the
                    // private field, so derived classes built that way need their own Message.
                    default:
                        throw new Exception("NovatelDeviceException command type unknown!");
                }

                return strMessage;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the value of the current System.Exception object to its equivalent
        /// string representation.
        /// </summary>
        /// <returns>A string representation of the current exception.</returns>
        public override string ToString()
        {
            // Output is the type name, the quoted message, command and response, then a line break
            // and the stack trace without leading spaces. Message is read here, so every command
            // type that makes Message throw makes ToString throw as well.
            return string.Format("{0}: \"{1}\" Command: \"{2}\" Response: \"{3}\"\r\nException {4}"
                                 , GetType().ToString(),
                                 Message,
                                 Command,
                                 Response,
                                 StackTrace.TrimStart(' '));
        }
        #endregion
    }

    /// <summary>
    /// NovatelDeviceInvalidAuthKeyException for an invalid Novatel authorization key
    /// </summary>
    public class NovatelDeviceInvalidAuthKeyException : AlrinorException
    {
        /// <summary>
        /// Constructor of NovatelDeviceInvalidAuthKeyException
        /// </summary>
        public NovatelDeviceInvalidAuthKeyException()
        {
        }
    }
}
