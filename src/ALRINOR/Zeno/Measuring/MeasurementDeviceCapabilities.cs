/*
 * Holds a measuring device's streaming interval, triggering capability and supported readings and
 * categories. Serializes them as four named entries through ISerializable.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Runtime.Serialization;
using System.Reflection;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Formatters need [Serializable] alongside ISerializable to accept the type.
    /// </summary>
    [Serializable]
    internal class MeasurementDeviceCapabilities : IMeasurementDeviceCapabilities, ISerializable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // default ctor
        public MeasurementDeviceCapabilities()
        {
        }

        // ctor required by ISerializable
        protected MeasurementDeviceCapabilities(SerializationInfo info, StreamingContext context)
        {
            // Reads back the four entries by the same names GetObjectData writes. A missing name
            // throws SerializationException, and a collection comes back null if the stored object
            // is not the requested interface type.
            StreamingInterval = info.GetDouble("StreamingInterval");
            TriggeringCapability = (MeasurementTriggeringCapability)info.GetValue("TriggeringCapability", typeof(MeasurementTriggeringCapability));
            SupportedValues = info.GetValue("SupportedValues", typeof(IEnumerable<IReadingDefinition>)) as IEnumerable<IReadingDefinition>;
            SupportedCategories = info.GetValue("SupportedCategories", typeof(IEnumerable<IReadingCategory>)) as IEnumerable<IReadingCategory>;
        }
        
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("StreamingInterval", StreamingInterval);
            info.AddValue("TriggeringCapability", TriggeringCapability);
            // The collections are stored as whatever objects they are, so the formatter must be
            // able to serialize their concrete types and their elements.
            info.AddValue("SupportedValues", SupportedValues);
            info.AddValue("SupportedCategories", SupportedCategories);
        }

        /// <summary>
        /// Streaming interval in seconds
        /// </summary>
        public double StreamingInterval { get; set; }

        /// <summary>
        /// Triggering capabilities
        /// </summary>
        public MeasurementTriggeringCapability TriggeringCapability { get; set; }

        /// <summary>
        /// Supported measurement values
        /// </summary>
        public IEnumerable<IReadingDefinition> SupportedValues { get; set; }

        /// <summary>
        /// Supported measurement categories
        /// </summary>
        public IEnumerable<IReadingCategory> SupportedCategories { get; set; }

    }

}
