/*
 * Keeps the Disto general settings (setup type, setup configuration and instrument height) and
 * stores them as XML in a fixed-name file under the directory held in Path. Load replaces the held
 * GeneralSettings object only when the file exists and deserializes to a non-null result, while
 * Save always rewrites the file with a Root element wrapping one GeneralSettings element. Set and
 * Get map the numeric IDs 20000, 20001 and 20002 to the three values. They work on
 * DistoMeasurementEngine.Settings, not on this instance, but Set then saves this instance. Path
 * should be assigned before Load or Save, because FilePath is built from it.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.Disto
{
    [XmlType(TypeName = "DistoSettings", Namespace = "ALRINOR.Devices.Disto")]
    [Serializable]
    class DistoSettings : ISurveyEngineSettings
    {
        #region logging
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region attributes

        private const string c_strFile = "DistoSettings.xml";

        private string m_strPath;
        /// <summary>
        /// Holds DirectorySeparatorChar as a string so FilePath can insert it twice through
        /// string.Format.
        /// </summary>
        private string m_strDirSep;

        /// <summary>
        /// Starts with the defaults of GeneralSettings, and Load swaps in a whole new object rather
        /// than copying values into this one.
        /// </summary>
        private GeneralSettings m_GeneralSettings;
        #endregion


        #region contructor/destructor

        /// <summary>
        /// Leaves Path null, so FilePath formats the null as an empty string and yields
        /// "/./DistoSettings.xml" on a '/' platform.
        /// </summary>
        public DistoSettings()
        {
            var oDirSep = System.IO.Path.DirectorySeparatorChar;
            m_strDirSep = oDirSep.ToString();

            m_GeneralSettings = new GeneralSettings();
        }

        public DistoSettings(string strPath)
        {
            var oDirSep = System.IO.Path.DirectorySeparatorChar;
            m_strDirSep = oDirSep.ToString();

            m_GeneralSettings = new GeneralSettings();
            this.Path = strPath;
        }

        #endregion contructor/destructor


        #region interface to survey itf

        /// <summary>
        /// The setter does no validation, so the next Load or Save simply uses whatever directory
        /// is assigned.
        /// </summary>
        public string Path
        {
            get
            {
                return m_strPath;
            }
            set
            {
                m_strPath = value;
            }
        }

        /// <summary>
        /// Returns only the bare file name, while FilePath adds the directory and the "." segment.
        /// </summary>
        public string Filename
        {
            get
            {
               return c_strFile;
            }
        }

        /// <summary>
        /// Returns the live object, so changes made through it reach the file only on the next
        /// Save.
        /// </summary>
        public GeneralSettings General
        {
            get
            {
                return m_GeneralSettings;
            }
        }
        #endregion interface to survey itf

        /// <summary>
        /// Current settings from file
        /// If file does not exist, then nothing will changed
        /// </summary>
        public void Load()
        {
            string strPath = FilePath;
            // With no file, the current settings stay as they are and nothing is created.
            if (File.Exists(strPath) == true)
            {
                using (var oFile = File.Open(strPath, FileMode.Open, FileAccess.Read))
                {
                    using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateReader(oFile)))
                    {
                        // Read Main Element
                        Type[] typemapping = new Type[] { typeof(GeneralSettings), typeof(DistoSetupType), typeof(DistoSetupConfig) };
                        GeneralSettings oGeneralSettings = (GeneralSettings)oFormatter.Deserialize("GeneralSettings", typemapping);
                        // A null result keeps the previous settings instead of clearing them.
                        if (oGeneralSettings != null)
                        {
                            m_GeneralSettings = oGeneralSettings;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save current settings to file.
        /// Filename must be set correctly, before write setting to file
        /// Existing file will be overwritten
        /// </summary>
        public void Save()
        {
            // FileMode.Create truncates an existing file, and File.Open throws if the directory
            // does not exist.
            using (var m_file = File.Open(FilePath, FileMode.Create, FileAccess.Write))
            {
                using (XmlFormatter m_formatter = new XmlFormatter(XmlFormatter.CreateWriter(m_file)))
                {
                    var writer = m_formatter.Writer;

                    // Load looks the element up by the name "GeneralSettings", so the name written
                    // here must stay the same.
                    writer.WriteStartElement("Root");
                    m_formatter.Serialize("GeneralSettings", m_GeneralSettings);
                    writer.WriteEndElement(); // Root

                    // Flushes the writer before the formatter and the stream are disposed.
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Complete qualified Filename
        /// </summary>
        private string FilePath
        {
            get
            {
                // Uses {1} twice, so Path "/data" with "/" gives "/data/./DistoSettings.xml",
                // where "." is the current-directory segment.
                return string.Format("{0}{1}.{1}{2}", m_strPath, m_strDirSep, c_strFile);
            }
        }

        /// <summary>
        /// Save settings to XML file after setup changed
        /// </summary>
        /// <param name="nID"></param>
        /// <param name="objData"></param>
        public void Set(int nID, object objData)
        {
            // Unknown IDs fall through silently and save nothing, whereas Get throws for them.
            switch (nID)
            {
                // General settings
                case 20000:
                    {
                        // An objData that cannot be unboxed to DistoSetupType throws before Save
                        // runs, so the file stays unchanged.
                        DistoMeasurementEngine.Settings.General.SetupType = (DistoSetupType)objData;
                        this.Save();
                        break;
                    }
                // General settings
                case 20001:
                    {
                        DistoMeasurementEngine.Settings.General.SetupConfiguration = (DistoSetupConfig)objData;
                        this.Save();
                        break;
                    }
                case 20002:
                    {
                        double dHeight;
                        try
                        {
                            dHeight = Convert.ToDouble(objData);
                        }
                        catch
                        {
                            // Replaces the original FormatException or InvalidCastException with a
                            // plain Exception, so callers see only this message.
                            throw new Exception("Invalid height");
                        }

                        // No range check, so negative or zero heights are stored and saved as they
                        // are.
                        DistoMeasurementEngine.Settings.General.InstrumentHeight = dHeight;
                        this.Save();
                        break;
                    }
            }
        }

        /// <summary>
        /// Get settings
        /// </summary>
        /// <param name="nID"></param>
        /// <param name="objData"></param>
        /// <exception cref="Exception">Setting not supported</exception>
        public void Get(int nID, out object objData)
        {
            // An out parameter must be assigned on every path, including the default branch that
            // throws.
            objData = null;
            switch (nID)
            {
                // General settings
                case 20000:
                    {
                        objData = DistoMeasurementEngine.Settings.General.SetupType;
                        break;
                    }
                // General settings
                case 20001:
                    {
                        objData = DistoMeasurementEngine.Settings.General.SetupConfiguration;
                        break;
                    }
                //General settings
                case 20002:
                    {
                        // Boxes the double, so callers must unbox it as double.
                        objData = DistoMeasurementEngine.Settings.General.InstrumentHeight;
                        break;
                    }
                default:
                    {
                        throw new Exception("Setting not supported");
                    }
            }
        }


        /// <summary>
        /// General settings
        /// </summary>
        [Serializable]
        [XmlType(TypeName = "General")]
        public class GeneralSettings
        {
            /// <summary>
            /// These defaults (Tripod, Disto on the right side, height 1.2) apply until Load
            /// replaces the whole object.
            /// </summary>
            [XmlElement(ElementName = "SetupType")]
            private DistoSetupType m_eSetupType = DistoSetupType.Tripod;

            [XmlElement(ElementName = "SetupConfiguration")]
            private DistoSetupConfig m_eSetupConfiguration = DistoSetupConfig.DistoOnRightSide;

            [XmlElement(ElementName = "InstrumemtHeight")]
            private double m_dInstrumemtHeight = 1.2;

            public GeneralSettings()
            {}

            /// <summary>
            /// Disto setup type
            /// </summary>
            public DistoSetupType SetupType
            {
                get
                {
                    return m_eSetupType;
                }
                set
                {
                    m_eSetupType = value;
                }
            }

            /// <summary>
            /// Left or right side
            /// </summary>
            public DistoSetupConfig SetupConfiguration
            {
                get
                {
                    return m_eSetupConfiguration;
                }
                set
                {
                    m_eSetupConfiguration = value;
                }
            }

            /// <summary>
            /// Instrument height
            /// </summary>
            public double InstrumentHeight
            {
                get
                {
                    return m_dInstrumemtHeight;
                }
                set
                {
                    m_dInstrumemtHeight = value;
                }
            }
        }
    }
}
