/*
 * Holds eight modem command strings: dial, hang-up, escape, connect, and two init strings each for
 * GSM CSD and GPRS internet. Each is a plain get/set property over a private field. XmlSerializer
 * reads and writes the public properties, and Clone hands out an independent copy of the whole
 * set.
 */
using System;
using System.Xml.Serialization;

namespace ALRINOR.Zeno.Devices
{
    /// <summary>
    /// Modem command strings stored as XML; Clone gives each user a separate copy of the set.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "ATCommands", Namespace = "ALRINOR.Devices")]
    public class ATCommands : ICloneable
    {
        #region fields

        /// <summary>
        /// Each field backs exactly one property below, and the getter and setter pass the value
        /// through unchanged.
        /// </summary>
        [XmlElement(ElementName="Dial")]
        private string m_strDial;

        [XmlElement(ElementName="Hangup")]
        private string m_strHangup;

        [XmlElement(ElementName="Escape")]
        private string m_strEscape;

        [XmlElement(ElementName="Connect")]
        private string m_strConnect;

        [XmlElement(ElementName="GSMCSDInit1")]
        private string m_strGsmCsdInit1;

        [XmlElement(ElementName="GSMCSDInit2")]
        private string m_strGsmCsdInit2;

        [XmlElement(ElementName="GPRSInternetInit1")]
        private string m_strGprsInternetInit1;

        [XmlElement(ElementName="GPRSInternetInit2")]
        private string m_strGprsInternetInit2;
        
        #endregion

        #region constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public ATCommands()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Each command stays null until set; no value is checked or trimmed here.
        /// </summary>
        [XmlElement(ElementName="GSMCSDInit1")]
        public string GSM_CSD_Init1
        {
            get
            {
                return m_strGsmCsdInit1;
            }
            set
            {
                m_strGsmCsdInit1 = value;
            }
        }

        /// <summary>
        /// The XML element name is the property name without underscores, so documents read
        /// GSMCSDInit2 while code uses GSM_CSD_Init2. Renaming this property leaves stored XML
        /// readable only while the attribute keeps the old element name.
        /// </summary>
        [XmlElement(ElementName="GSMCSDInit2")]
        public string GSM_CSD_Init2
        {
            get
            {
                return m_strGsmCsdInit2;
            }
            set
            {
                m_strGsmCsdInit2 = value;
            }
        }

        [XmlElement(ElementName="GPRSInternetInit1")]
        public string GPRS_Internet_Init1
        {
            get
            {
                return m_strGprsInternetInit1;
            }
            set
            {
                m_strGprsInternetInit1 = value;
            }
        }

        [XmlElement(ElementName="GPRSInternetInit2")]
        public string GPRS_Internet_Init2
        {
            get
            {
                return m_strGprsInternetInit2;
            }
            set
            {
                m_strGprsInternetInit2 = value;
            }
        }

        /// <summary>
        /// With no XmlElement here, XmlSerializer uses the property name itself, Dial, as the
        /// element name. That matches the field attribute, but renaming this property, or Hangup,
        /// Escape or Connect below, changes the element written and breaks reading older XML.
        /// </summary>
        public string Dial
        {
            get
            {
                return m_strDial;
            }
            set
            {
                m_strDial = value;
            }
        }

        public string Hangup
        {
            get
            {
                return m_strHangup;
            }
            set
            {
                m_strHangup = value;
            }
        }

        public string Escape
        {
            get
            {
                return m_strEscape;
            }
            set
            {
                m_strEscape = value;
            }
        }

        public string Connect
        {
            get
            {
                return m_strConnect;
            }
            set
            {
                m_strConnect = value;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Shallow copy; all fields are immutable strings, so setting a property on the copy leaves
        /// the original unchanged.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone returns an object of the same runtime type, so callers cast the
            // result back to ATCommands before use.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
