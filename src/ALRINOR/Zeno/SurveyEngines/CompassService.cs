/*
 * Android bound service that derives a compass heading from the accelerometer and magnetic field
 * sensors and smooths it. Binding starts a dedicated looper thread that registers both sensors.
 * Once both sensors have reported, each magnetometer reading yields a rotation matrix whose
 * azimuth is pushed into a ten-sample circular mean; the mean is published through Value and
 * OnCompassValueChanged. The nested Compass class is the client side. Adding the first listener to
 * either of its events binds to the service on a background thread and forwards the service's
 * events, and removing the last listener unsubscribes and unbinds. Unbinding stops the sensors and
 * quits the looper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.SurveyEngines
{
    [Service]
    public class CompassService : Service, ISensorEventListener
    {
        public delegate void CompassValueChangedEventHandler(SensorAccuracy Accuracy, double Value);

        public delegate void CompassAccuracyChangedEventHandler(SensorAccuracy Accuracy);

        public event CompassValueChangedEventHandler OnCompassValueChanged;

        public event CompassAccuracyChangedEventHandler OnCompassAccuracyChanged;

        /// <summary>
        /// Smoothed heading in radians from Average; NaN until the first heading has been computed.
        /// </summary>
        double m_dValue = double.NaN;
        /// <summary>
        /// Last accuracy reported for the magnetic field sensor; while it is still Unknown, the
        /// next change restarts the sensors.
        /// </summary>
        SensorAccuracy m_eAccuracy = SensorAccuracy.Unknown;
        readonly float[] m_orientation = new float[3];

        readonly float[] m_rotationMatrixR = new float[9];
        readonly float[] m_rotationMatrixI = new float[9];

        /// <summary>
        /// Window of recent azimuth samples used for smoothing; m_dSumSin and m_dSumCos hold
        /// running sums of their sines and cosines.
        /// </summary>
        Queue<float> m_filteredValues = new Queue<float>(m_filterValuesLength);

        SensorManager m_sensorManager;
        Looper m_sensorLooper;
        Sensor m_sensorAccelerometer;
        /// <summary>
        /// Despite its name, Start sets this to the magnetic field sensor.
        /// </summary>
        Sensor m_sensorOrientation;

        /// <summary>
        /// Latest raw readings per sensor; the matching flags stay false until that sensor has
        /// reported once, and no heading is computed until both flags are true.
        /// </summary>
        float[] m_lastMagnetometerMeasurment = new float[3];
        float[] m_lastAccelerometerMeasurment = new float[3];
        bool m_lastMagnetometerSet = false;
        bool m_lastAccelerometerSet = false;

        private double m_dSumSin, m_dSumCos;
        SensorEvent m_lastAccelerometerEvent;
        SensorEvent m_lastMagnetometerEvent;
        private const int m_filterValuesLength = 10;
        public CompassService()
        {
        }

        public double Value
        {
            get { return m_dValue; }
        }

        public SensorAccuracy Accuracy
        {
            get { return m_eAccuracy; }
        }
        
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);


        public class Compass : ICompass, ISensor, ISensorEvents
        {
            /// <summary>
            /// Prevents binding twice and skips unbinding when no binding was started.
            /// </summary>
            bool m_bIsStarted = false;
            CompassService m_compassService;
            SensorServiceConnection m_sensorServiceConnection;

            event SensorEvents.ValueChangedEventHandler OnValueChangedEventHandler;
            event SensorEvents.AccuracyChangedEventHandler OnAccuracyChangedEventHandler;


            /// <summary>
            /// Binding runs on its own thread. The service reference and event forwarding are set
            /// only when the connection callback fires, so until then Value returns NaN and
            /// Accuracy returns NotInitialized.
            /// </summary>
            void Start()
            {
                if (m_bIsStarted)
                    return;

                m_bIsStarted = true;
                log.Debug("Start compass service");


                Thread bindingThread = new Thread(() =>
                    {
                        try
                        {
                            // The connection is kept in a field so Stop can unbind it later.
                            m_sensorServiceConnection = new SensorServiceConnection(null);
                            m_sensorServiceConnection.OnServiceConnectedEvent += (sender, binder) =>
                                {
                                    m_compassService = (CompassService)binder.Service;
                                    m_compassService.OnCompassValueChanged += ValueChanged;                                    
                                    m_compassService.OnCompassAccuracyChanged += AccuracyChanged;
                                };

                            var serviceIntent = new Intent(Application.Context.ApplicationContext, typeof(CompassService));
                            // Binding to Service encapsulating our Binder
                            Application.Context.BindService(serviceIntent, m_sensorServiceConnection, Bind.AutoCreate);

                        }
                        catch (Exception e)
                        {
                            log.Error("error while binding service: " + e.Message, e);

                        }
                    }) { Name = "Binding Sensor Name" };
                
                bindingThread.Start();
            }

            void Stop()
            {
                if (!m_bIsStarted)
                    return;

                m_bIsStarted = false;

                log.Debug("Stop compass service");

                try
                {

                    if (m_compassService != null)
                    {
                        m_compassService.OnCompassValueChanged -= ValueChanged;
                        m_compassService.OnCompassAccuracyChanged -= AccuracyChanged;
                        m_compassService = null;
                    }
                    // Unbinds only when the connection has a binder that reports being bound.
                    if (m_sensorServiceConnection != null && m_sensorServiceConnection.Binder != null)
                    {
                        if (m_sensorServiceConnection.Binder.IsBound)
                            Application.Context.UnbindService(m_sensorServiceConnection);
                    }
                }
                catch (Exception e)
                {
                    log.Error("error while stopping sensor service" + e.Message, e);
                }
            }
            
            /// <summary>
            /// Counts handlers on both events together, so the service starts with the first
            /// listener to either event and stops only when both events are empty.
            /// </summary>
            int NumberOfListeners
            {
                get
                {
                     return (OnValueChangedEventHandler == null ? 0 : OnValueChangedEventHandler.GetInvocationList().Length) + 
                            (OnAccuracyChangedEventHandler == null ? 0 : OnAccuracyChangedEventHandler.GetInvocationList().Length);
                }
            }

            void AccuracyChanged(SensorAccuracy Accuracy)
            {
                if (OnAccuracyChangedEventHandler != null)
                {
                    OnAccuracyChangedEventHandler(Accuracy);
                }
            }

            void ValueChanged(SensorAccuracy Accuracy, double dSensorValue)
            {
                // Headings with unreliable or unknown accuracy are forwarded as NaN so listeners
                // cannot act on them; the accuracy itself is still passed on.
                if (Accuracy == SensorAccuracy.Unreliable || Accuracy == SensorAccuracy.Unknown)
                    dSensorValue = double.NaN;

                if (OnValueChangedEventHandler != null)
                {
                    OnValueChangedEventHandler(Accuracy, dSensorValue);
                }
            }

            public double Value
            {
                get 
                {
                    if (m_compassService == null)
                        return double.NaN;

                    return m_compassService.Value;
                }
            }

            public SensorAccuracy Accuracy
            {
                get 
                {
                    if (m_compassService == null)
                        return SensorAccuracy.NotInitialized;

                    return m_compassService.Accuracy;
                }
            }
            
            /// <summary>
            /// The custom accessors tie the service's lifetime to its subscribers: the first
            /// listener added starts it and the last one removed stops it.
            /// </summary>
            public event SensorEvents.ValueChangedEventHandler OnValueChanged
            {
                add
                {
                    OnValueChangedEventHandler += value;
                    if (NumberOfListeners == 1)
                        Start();
                }
                remove
                {
                    OnValueChangedEventHandler -= value;
                    if (NumberOfListeners == 0)
                        Stop();
                }
            }

            public event SensorEvents.AccuracyChangedEventHandler OnAccuracyChanged
            {
                add
                {
                    OnAccuracyChangedEventHandler += value;
                    if (NumberOfListeners == 1)
                        Start();
                }
                remove
                {
                    OnAccuracyChangedEventHandler -= value;
                    if (NumberOfListeners == 0)
                        Stop();
                }
            }
           
        }

        #region --> service methods
        /// <summary>
        /// Each bind starts the sensors and returns a binder through which the client reaches this
        /// service instance.
        /// </summary>
        public override Android.OS.IBinder OnBind(Android.Content.Intent intent)
        {
            Start();
            return new SensorListenerServiceBinder(this);
        }

        public override bool OnUnbind(Android.Content.Intent intent)
        {
            // Unbinding stops sensor delivery and ends the looper thread before the base handling
            // runs.
            Stop();
            return base.OnUnbind(intent);
        }
        #endregion

        #region --> sensor methods

        [System.Obsolete("The flags parameter is ignored. Sticky services have been replaced by JobScheduler.", false)]
        // This method is called from Android. Parameters are given directly from Android framework.
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // Sticky asks Android to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// Sensor callbacks arrive on a dedicated thread. The thread prepares a looper, registers
        /// both sensors with a handler on it, and then blocks in Looper.Loop until Unregister quits
        /// the looper.
        /// </summary>
        protected void Register()
        {
            log.Debug(System.Threading.Thread.CurrentThread.Name);

            Thread senserRegistrierungsthread = new Thread(new ThreadStart(() =>
            {
                 try
                {
                    // get instance of looper for current thread
                    Looper.Prepare();
                    // Kept so Unregister can quit this loop and let the thread end.
                    m_sensorLooper = Looper.MyLooper();
                
                    Handler handler = new Handler();
                    // register for accelerometer in current thread
                    m_sensorManager.RegisterListener(this, m_sensorAccelerometer, SensorDelay.Ui, handler);
                    m_sensorManager.RegisterListener(this, m_sensorOrientation, SensorDelay.Ui, handler);

                    // run looper
                    Looper.Loop();

                }
                 catch (Exception e)
                 {
                     log.Error(e);

                }
            }))
            { Name = "sensor reader" };
            senserRegistrierungsthread.Start();
        }

        protected void Unregister()
        {
            if (m_sensorManager != null)
            {
                m_sensorManager.UnregisterListener(this, m_sensorOrientation);
                m_sensorManager.UnregisterListener(this, m_sensorAccelerometer);
                // After the per-sensor calls, every remaining registration of this listener is
                // removed.
                m_sensorManager.UnregisterListener(this);
            }
            if (m_sensorLooper != null)
            {
                // Quitting makes Looper.Loop return on the sensor thread, which then exits.
                m_sensorLooper.Quit();
                m_sensorLooper = null;
            }
        }
        #endregion

        private void Start()
        {
            // The sensor manager and sensors are looked up on every start, because Stop clears the
            // manager.
            m_sensorManager =  Application.Context.GetSystemService(Context.SensorService) as SensorManager;
            m_sensorAccelerometer = m_sensorManager.GetDefaultSensor(SensorType.Accelerometer);
            m_sensorOrientation = m_sensorManager.GetDefaultSensor(SensorType.MagneticField);  

            
            Register();
        }

        private void Stop()
        {
            Unregister();
            m_sensorManager = null;
        }


        /// <summary>
        /// Circular mean: averaging sines and cosines before Atan2 stops angles on either side of
        /// the ±π wrap from cancelling out. For example, samples of 3.1 and -3.1 radians have a
        /// sine sum of 0 and a mean cosine of about -0.999, so the result is ±π rather than 0. The
        /// queue is never empty here, because Add always runs first.
        /// </summary>
        private double Average()
        {
            return Math.Atan2(m_dSumSin / (m_filteredValues.Count), m_dSumCos / (m_filteredValues.Count));
        }

        /// <summary>
        /// Keeps the running sums in step with the queue: a sample's sine and cosine are added when
        /// it enters and subtracted when it is dropped. From the eleventh sample on, the oldest
        /// sample leaves and the window stays at ten.
        /// </summary>
        private void Add(float fValue)
        {
            m_filteredValues.Enqueue(fValue);

            m_dSumSin += Math.Sin(fValue);
            m_dSumCos += Math.Cos(fValue);

            if (m_filteredValues.Count() > m_filterValuesLength)
            {
                float fOldvalue = m_filteredValues.Dequeue();
                m_dSumSin -= Math.Sin(fOldvalue);
                m_dSumCos -= Math.Cos(fOldvalue);
            }
        }

        /// <summary>
        /// Any status other than the four listed throws; OnSensorChanged catches this and logs it,
        /// so that reading is not published.
        /// </summary>
        private SensorAccuracy MapAccuracy(SensorStatus androidAccuracy)
        {
            switch(androidAccuracy)
            {
                case SensorStatus.AccuracyHigh:
                    return SensorAccuracy.AccuracyHigh;
                case SensorStatus.AccuracyLow:
                    return SensorAccuracy.AccuracyLow;
                case SensorStatus.AccuracyMedium:
                    return SensorAccuracy.AccuracyMedium;
                case SensorStatus.Unreliable:
                    return SensorAccuracy.Unreliable;
            }
            throw new ArgumentOutOfRangeException("androidAccuracy");
        }
        #region --> Events
        public void OnSensorChanged(SensorEvent e)
        {
            try
            {                
                if (e.Sensor == m_sensorAccelerometer)
                {
                    // The values are copied, so later events do not change the stored reading.
                    m_lastAccelerometerMeasurment = e.Values.ToArray();
                    m_lastAccelerometerEvent = e;
                    m_lastAccelerometerSet = true;
                }
                else
                if (e.Sensor == m_sensorOrientation)
                {
                    m_lastMagnetometerMeasurment = e.Values.ToArray();
                    m_lastMagnetometerEvent =  e;
                    m_lastMagnetometerSet = true;
                }

                // A heading is computed only on magnetometer events, only after both sensors have
                // reported at least once, and only when GetRotationMatrix returns true.
                if (m_lastAccelerometerSet
                  && m_lastMagnetometerSet
                  && e.Sensor == m_sensorOrientation
                  && SensorManager.GetRotationMatrix(
                       m_rotationMatrixR,
                       m_rotationMatrixI,
                       m_lastAccelerometerMeasurment,
                       m_lastMagnetometerMeasurment))
                {
                    // Element 0 of the orientation output is the azimuth in radians; it is the
                    // only component used.
                    SensorManager.GetOrientation(m_rotationMatrixR, m_orientation);

                    Add(m_orientation[0]);

                    // The published value is the window mean, not the raw azimuth of this reading.
                    m_dValue = Average();
                    if (OnCompassValueChanged != null)
                    {
                        // The lower of the two sensors' last accuracies is reported, so the
                        // heading is rated no better than its weaker input.
                        var accuracy = ((m_lastMagnetometerEvent.Accuracy < m_lastAccelerometerEvent.Accuracy) ? m_lastMagnetometerEvent.Accuracy : m_lastAccelerometerEvent.Accuracy);                        
                        OnCompassValueChanged(MapAccuracy(accuracy), m_dValue);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);


            }
        }

        public void OnAccuracyChanged(Sensor Sensor, SensorStatus eAccuracy)
        {
            try
            {
                // A direct cast is used instead of MapAccuracy, so any status value passes through
                // without throwing.
                SensorAccuracy eSensorAccuracy = (SensorAccuracy)eAccuracy;

                // Only accuracy changes from the magnetic field sensor count, and a value equal to
                // the current one is ignored.
                if (Sensor == m_sensorOrientation && m_eAccuracy != eSensorAccuracy)
                {
                    // On the first change away from Unknown, the sensors are re-registered after a
                    // 500 ms pause, and then the new accuracy is stored and raised.
                    if (m_eAccuracy == SensorAccuracy.Unknown)
                    {
                        Stop();
                        Thread.Sleep(500);
                        Start();
                    }

                    m_eAccuracy = eSensorAccuracy;
                    if (OnCompassAccuracyChanged != null)
                    {
                        OnCompassAccuracyChanged(m_eAccuracy);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);

            }

        }
        #endregion

    }
}
