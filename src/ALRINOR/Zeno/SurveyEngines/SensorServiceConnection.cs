using System;
using Android.Content;
using Android.OS;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Service connection.
    /// </summary>
    public class SensorServiceConnection : Java.Lang.Object, IServiceConnection
    {
        /// <summary>
        /// Gets the binder.
        /// </summary>
        /// <value>The binder.</value>
        public SensorListenerServiceBinder Binder { get; private set; }

        /// <summary>
        /// On service connected event.
        /// </summary>
        public event EventHandler<SensorListenerServiceBinder> OnServiceConnectedEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ALRINOR.Zeno.SurveyEngines.SensorServiceConnection"/> class.
        /// </summary>
        /// <param name="binder">Binder.</param>
        public SensorServiceConnection(SensorListenerServiceBinder binder)
        {
            // A null binder leaves Binder unset. OnServiceConnected can supply one later, so the
            // connection can be built before the service is bound.
            if (binder != null)
            {
                Binder = binder;
            }
        }

        /// <summary>
        /// Ons the service connected.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="service">Service.</param>
        public void OnServiceConnected(Android.Content.ComponentName name, Android.OS.IBinder service)
        {
            // Only a binder of this type is taken up. Any other IBinder is ignored and leaves
            // Binder untouched, and the event is not raised.
            var stub = service as SensorListenerServiceBinder;

            if (stub != null) 
            {
                Binder = stub;
                // The flag is set before subscribers are notified, so handlers already see the
                // binder as bound.
                Binder.IsBound = true;

                if (OnServiceConnectedEvent != null) 
                {
                    OnServiceConnectedEvent (this, stub);
                }
            }
        }

        /// <summary>
        /// Ons the service disconnected.
        /// </summary>
        /// <param name="name">Name.</param>
        public void OnServiceDisconnected(Android.Content.ComponentName name)
        {
            // Only the flag is cleared here. Binder keeps the last instance it was given.
            Binder.IsBound = false;
        }
    }
}
