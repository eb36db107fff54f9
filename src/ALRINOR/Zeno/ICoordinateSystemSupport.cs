using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Implemented by sensors that support coordinate system settings.
    /// </summary>
    internal interface ICoordinateSystemSupport
    {
        /// <summary>
        /// Gets/Sets whether the geoid model of the sensor is used.
        /// </summary>
        bool UseSensorGeoidModel
        {
            // When this is true, heights come from the geoid model of the sensor rather than from
            // the spatial reference set below.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the spatial reference.
        /// </summary>
        ISpatialReference SpatialReference
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the datum transformation.
        /// </summary>
        IDatumTransformation DatumTransformation
        {
            // The transformation is set apart from the spatial reference, so the two can be
            // changed independently.
            get;
            set;
        }
    }
}
