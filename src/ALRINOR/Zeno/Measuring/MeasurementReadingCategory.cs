using System;
using System.Collections.Generic;
using log4net;
using System.Diagnostics.CodeAnalysis;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// There is no ISerializable here, so default field serialization applies and the runtime type
    /// of SupportedValues must be serializable.
    /// </summary>
    [Serializable]
    internal class MeasurementReadingCategory : IReadingCategory
    {


        /// <summary>
        /// Name of the category, for example 'GPS/GNSS'
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reading values supported by this category
        /// </summary>
        public IEnumerable<IReadingDefinition> SupportedValues { get; set; }
    }
}
