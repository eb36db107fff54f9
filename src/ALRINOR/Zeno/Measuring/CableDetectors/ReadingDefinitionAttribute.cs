using System;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    /// <summary>
    /// Allows details of the more complex EHD readings to be defined
    /// in terms of how they are stored in a designated reading class.
    /// </summary>
    internal class ReadingDefinitionAttribute : Attribute
    {
        /// <summary>
        /// The defined name
        /// </summary>
        private string name;

        /// <summary>
        /// The measurement type
        /// Only necessary if <see cref="PropertyUsedAsMeasurement"/> is true.
        /// </summary>
        private MeasurementType measurementType;

        /// <summary>
        /// The measurement unit
        /// Only necessary if <see cref="PropertyUsedAsMeasurement"/> is true.
        /// </summary>
        private MeasurementUnit measurementUnit;

        /// <summary>
        /// Is the property usable as a measurement?
        /// </summary>
        private bool usedAsMeasurement;

        /// <summary>
        /// Is the property usable as an attribute?
        /// </summary>
        private bool usedAsAttribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadingDefinitionAttribute"/> class.
        /// </summary>
        /// <param name="friendlyName">Name of the friendly.</param>
        public ReadingDefinitionAttribute(string friendlyName)
        {
            // The friendly name is fixed at construction and has no setter, so every reading
            // property must state its display name in the attribute itself.
            this.name = friendlyName;
        }

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        /// <value>The friendly name.</value>
        public virtual string FriendlyName
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Gets or sets the property measurement type.
        /// </summary>
        /// <value>The type of the property measurement.</value>
        public virtual MeasurementType PropertyMeasurementType
        {
            // Defaults to the enum's zero value when the attribute does not set it, as on most
            // reading properties here.
            get
            {
                return this.measurementType;
            }

            set
            {
                this.measurementType = value;
            }
        }

        /// <summary>
        /// Gets or sets the property measurement unit.
        /// </summary>
        /// <value>The property measurement unit.</value>
        public virtual MeasurementUnit PropertyMeasurementUnit
        {
            // Like the type, this stays at the enum's zero value unless named explicitly in the
            // attribute usage.
            get
            {
                return this.measurementUnit;
            }

            set
            {
                this.measurementUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is able to be
        /// used as an attribute.
        /// </summary>
        /// <value>
        ///   <c>true</c> if property used as attribute; otherwise, <c>false</c>.
        /// </value>
        public virtual bool PropertyUsedAsAttribute
        {
            // Defaults to false when not set in the attribute usage.
            get
            {
                return this.usedAsAttribute;
            }

            set
            {
                this.usedAsAttribute = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is able to be 
        /// used as a measurement.
        /// </summary>
        /// <value>
        ///   <c>true</c> if property used as measurement; otherwise, <c>false</c>.
        /// </value>
        public virtual bool PropertyUsedAsMeasurement
        {
            // Defaults to false, so a property counts as a measurement only when an attribute sets
            // this explicitly.
            get
            {
                return this.usedAsMeasurement;
            }

            set
            {
                this.usedAsMeasurement = value;
            }
        }
    }
}
