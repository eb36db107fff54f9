/*
 * Declares handler signatures for sensor accuracy changes and value updates; a value update passes
 * the current accuracy along with the reading.
 */
namespace ALRINOR.Zeno
{
    public abstract class SensorEvents
    {
        public delegate void AccuracyChangedEventHandler(SensorAccuracy Accuracy);

        public delegate void ValueChangedEventHandler(SensorAccuracy Accuracy, double Value);

        protected SensorEvents()
        {
        }
    }
}
