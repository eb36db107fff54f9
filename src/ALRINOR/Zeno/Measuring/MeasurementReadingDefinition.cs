using System;
using System.Text;
using System.Runtime.Serialization;
using log4net;

namespace ALRINOR.Zeno.Measuring
{
    [Serializable]
    internal class MeasurementReadingDefinition : IReadingDefinition, ISerializable
    {
        private string m_strAliasName;

        // default ctor
        public MeasurementReadingDefinition()
        {
        }

        // ctor required by ISerializable
        protected MeasurementReadingDefinition(SerializationInfo info, StreamingContext context)
        {
            // A missing or mistyped entry silently ends reading at that point, and later
            // properties keep their defaults. For example, without "MeasurementType", Name and
            // AliasName are set but both flags stay false.
            try
            {
                Name = info.GetString("Name");
                AliasName = info.GetString("AliasName");
                MeasurementType = (MeasurementType)info.GetValue("MeasurementType", typeof(MeasurementType));
                UsedAsAttribute = info.GetBoolean("UsedAsAttribute");
                UsedAsMeasurement = info.GetBoolean("UsedAsMeasurement");
                MeasurementUnit = (MeasurementUnit)info.GetValue("MeasurementUnit", typeof(MeasurementUnit));
            }
            catch (System.Exception)
            { }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            // Goes through the getter, so an empty alias is written out as Name.
            info.AddValue("AliasName", AliasName);
            info.AddValue("MeasurementType", MeasurementType);
            info.AddValue("UsedAsAttribute", UsedAsAttribute);
            info.AddValue("UsedAsMeasurement", UsedAsMeasurement);
            info.AddValue("MeasurementUnit", MeasurementUnit);
        }


        /// <summary>
        /// Name of the Reading value, for example 'VERT_DIR'
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Industry consistent name, for example 'Zenith Angle'
        /// </summary>
        public string AliasName
        {
            get
            {
                // An empty alias falls back to Name and is cached. With Name "VERT_DIR" the alias
                // becomes "VERT_DIR" and keeps that value if Name changes later.
                if( string.IsNullOrEmpty( m_strAliasName ) )
                {
                    m_strAliasName = Name;
                }

                return m_strAliasName;
            }
            set
            {
                m_strAliasName = value;
            }
        }

        /// <summary>
        /// Type of the Reading value
        /// </summary>
        public MeasurementType MeasurementType { get; set; }

        /// <summary>
        /// Unit of the Reading value
        /// </summary>
        public MeasurementUnit MeasurementUnit { get; set; }

        /// <summary>
        /// Used as attribute for the category
        /// </summary>
        public bool UsedAsAttribute { get; set; }

        /// <summary>
        /// Used in the ReadingGroup
        /// </summary>
        public bool UsedAsMeasurement { get; set; }

    }

}
