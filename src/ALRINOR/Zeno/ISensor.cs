namespace ALRINOR.Zeno {
    /// <summary>
    /// Sensor delivering a value together with its accuracy.
    /// </summary>
    public interface ISensor {
        /// <summary>
        /// Current value of the sensor
        /// </summary>
        double Value {
            // Pair Value with Accuracy; values with accuracy at or below Unreliable should not be
            // used.
            get;
        }

        /// <summary>
        /// Accuracy of the current value
        /// </summary>
        SensorAccuracy Accuracy {
            get;
        }
    }
}
