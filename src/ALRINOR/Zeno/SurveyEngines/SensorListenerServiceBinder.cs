using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ALRINOR.Zeno.Framework;


namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Sensor listener service binder.
    /// </summary>
    public class SensorListenerServiceBinder : Binder
    {
        /// <summary>
        /// The service.
        /// </summary>
        protected Service service;

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <value>The service.</value>
        public Service Service
        {
            // This is read-only for callers. The service is set once in the constructor and
            // nothing in this class replaces it.
            get { return service; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ALRINOR.Zeno.SurveyEngines.SensorListenerServiceBinder"/> is bound.
        /// </summary>
        /// <value><c>true</c> if is bound; otherwise, <c>false</c>.</value>
        public bool IsBound { get; set;}

        /// <summary>
        /// Initializes a new instance of the <see cref="ALRINOR.Zeno.SurveyEngines.SensorListenerServiceBinder"/> class.
        /// </summary>
        /// <param name="service">Service.</param>
        public SensorListenerServiceBinder(Service service)
        {
            // The binder keeps a reference to the service, so a client holding this binder reaches
            // the service object directly through Service.
            this.service = service;
        }
    }
}
