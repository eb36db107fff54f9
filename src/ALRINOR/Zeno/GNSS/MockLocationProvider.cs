/*
 * Publishes externally computed GNSS positions to Android as mock locations. The constructor
 * registers and enables test providers under both the GPS and the network provider names.
 * PushLocation converts each position from radians to degrees, copies height, accuracy and
 * receiver details into a Location with an extras bundle, and sets it on both providers. Shutdown
 * removes both providers again. Construction must succeed before pushes have any effect, and each
 * public step logs and swallows its own exceptions instead of throwing.
 */
using Android.Content;
using System;
using System.Reflection;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.App;
using Android.Runtime;

using Android.Hardware;
using log4net;

namespace ALRINOR.Zeno.GNSS
{
    public class MockLocationProvider
    {
        private Context m_ctx;
        private LocationManager m_LocationManager;
        /// <summary>
        /// Name of the main test provider. Init, PushLocation and Shutdown use it alongside the
        /// fixed network provider name, so changing it changes which provider apps receive the
        /// fixes on.
        /// </summary>
        private String m_strProviderName = LocationManager.GpsProvider;

        /// <summary>
        /// Multiplier from radians to degrees, about 57.2958; a latitude of 0.8 rad becomes about
        /// 45.84°.
        /// </summary>
        private const double m_dRadToDegree = (180.0 / Math.PI);

        /// <summary>
        /// Unix epoch in UTC, the zero point for CurrentTimeMillis.
        /// </summary>
        private static DateTime m_dtJan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Failures inside Init are only logged, so the object is always created; if registering
        /// the test providers throws, later pushes fail in their own catch and are logged as well.
        /// </summary>
        public MockLocationProvider(Context ctx)
        {
            m_ctx = ctx;
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void Init()
        {
            // A provider must be added before it can be enabled, given a status or fed locations,
            // so the calls below keep this order. The seven flags passed to AddTestProvider are,
            // in Android's order: requires network, satellite and cell, has monetary cost, and
            // supports altitude, speed and bearing.
            m_LocationManager = (LocationManager)m_ctx.GetSystemService(Context.LocationService);
            // Add the LocationProvider
            m_LocationManager.AddTestProvider(m_strProviderName, false, false, false, false, true, true, true,
                   Power.Low, SensorStatus.AccuracyHigh);
            m_LocationManager.SetTestProviderEnabled(m_strProviderName, true);
            // The status timestamp is milliseconds since 1970 in UTC, taken from
            // CurrentTimeMillis.
            m_LocationManager.SetTestProviderStatus(m_strProviderName, Availability.Available, null, CurrentTimeMillis(DateTime.Now));

            // Add the LocationNetworkProvider - Some Apps also need this provider, otherwise they would not work
            m_LocationManager.AddTestProvider( LocationManager.NetworkProvider, false, false, false, false, true, true, true,
                   Power.Low, SensorStatus.AccuracyHigh);
            m_LocationManager.SetTestProviderEnabled(LocationManager.NetworkProvider, true);
            m_LocationManager.SetTestProviderStatus(LocationManager.NetworkProvider, Availability.Available, null, (long)CurrentTimeMillis(DateTime.Now));
        }

        /// <summary>
        /// A pushed position has to implement IGNSSPositionInfo and IGNSSPositionQuality, because
        /// the casts below throw otherwise; the catch then logs the error and nothing is sent. DOP
        /// values are added only when the position also implements IGNSSPositionDOP.
        /// </summary>
        public void PushLocation(IGNSSPosition pos)
        {
            try
            {
                Location loc;

                IGNSSPositionInfo posInfo = (IGNSSPositionInfo)pos;

                // Pass the new location to the Mock Location Provider
                loc = new MyLocation(m_strProviderName);
                // Latitude and longitude arrive in radians and are converted to degrees; height is
                // copied unchanged, and speed and bearing are set to zero.
                loc.Latitude = pos.Latitude * m_dRadToDegree;
                loc.Provider = m_strProviderName;
                loc.Longitude = pos.Longitude * m_dRadToDegree;
                loc.Altitude = pos.Height;
                loc.Speed = 0;
                loc.Bearing = 0;
                // call here instead of the MyLocation.setTime
                loc.Time = CurrentTimeMillis(DateTime.Now);
                // Android's accuracy field takes the 2D position standard deviation, narrowed to
                // float.
                loc.Accuracy = (float)((IGNSSPositionQuality)pos).StdDevPos2D;
                try
                {
                    // If this property can't be set, the fix is still pushed without it.
                    loc.ElapsedRealtimeNanos = SystemClock.ElapsedRealtimeNanos();
                }
                catch (Exception)
                {
                }

                // Define a bundle to eventually communicate RTK/heading
                Bundle extras = new Bundle();
                extras.PutInt("usedsatellites", posInfo.NumberOfUsedSatellites);
                extras.PutInt("trackedsatellites", posInfo.NumberOfTrackedSatellites);
                extras.PutString("refstation", posInfo.ReferenceStationId);
                extras.PutDouble("diffcorrectionage", posInfo.AgeOfDifferentialCorrections);

                // Solution types not listed here keep 0; for example, RealTimePhaseFixed is sent
                // as 4 and RealTimeCode as 5.
                int postype = 0;  // position type from GPSFix
                switch (pos.Type)
                {
                    case GNSSSolutionType.Navigated:
                        postype = 1;
                        break;
                    case GNSSSolutionType.RealTimePhaseFloat:
                        postype = 2;
                        break;
                    case GNSSSolutionType.RealTimePhaseFixed:
                        postype = 4;
                        break;
                    case GNSSSolutionType.RealTimeCode:
                        postype = 5;
                        break;
                }
                extras.PutInt("postype", postype);
                // Only available with DOP-capable position
                IGNSSPositionDOP dopPos = pos as IGNSSPositionDOP;
                if (dopPos != null)
                {
                    extras.PutDouble("pdop", dopPos.PDOP);
                    extras.PutDouble("gdop", dopPos.GDOP);
                    extras.PutDouble("hdop", dopPos.HDOP);
                    extras.PutDouble("vdop", dopPos.VDOP);
                    extras.PutDouble("tdop", dopPos.TDOP);
                }

                // Only available with quality capable position
                IGNSSPositionQuality quality = pos as IGNSSPositionQuality;
                if (quality != null)
                {
                    extras.PutDouble("hrms", quality.StdDevPos2D);
                    extras.PutDouble("vrms", quality.StdDevHeight);
                }

                // Supply bundle with additional info
                loc.Extras = extras;

                // The same Location object goes to both test providers, matching the two
                // registered in Init.
                m_LocationManager.SetTestProviderLocation(m_strProviderName, loc);
                m_LocationManager.SetTestProviderLocation(LocationManager.NetworkProvider, loc);
            }
            catch ( Exception ex )
            {
                log.Error( ex );
            }
        }

        public void Shutdown()
        {
            try
            {
                // Removes both providers added in Init; if the manager was never obtained or a
                // provider is already gone, the exception is only logged.
                m_LocationManager.RemoveTestProvider(m_strProviderName);
                m_LocationManager.RemoveTestProvider(LocationManager.NetworkProvider);
            }
            catch ( Exception ex )
            {
                log.Error( ex );
            }
        }

        /// <summary>
        /// The result is milliseconds since the Unix epoch, taken from DateTime.UtcNow; for
        /// example, 1.5 s after the epoch gives 1500.
        /// </summary>
        public static long CurrentTimeMillis(DateTime d)
        {
            return (long)((System.DateTime.UtcNow - m_dtJan1st1970).TotalMilliseconds);
        }

        /// <summary>
        /// Location subclass that exposes the base constructors and adds a JNI call to the Java
        /// makeComplete method.
        /// </summary>
        public class MyLocation : Location
        {
            /// <summary>
            /// Constructor used by the Xamarin binding to wrap an existing Java object from its JNI
            /// handle.
            /// </summary>
            protected MyLocation(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public MyLocation(Location l)
                : base(l)
            {
            }

            public MyLocation(String provider) : base(provider)
            {
            }

            public void MakeComplete()
            {
                // Pendant von Location.makeComplete().
                // Description from site: https://developer.android.com/reference/android/location/Location.html#makeComplete()
                try
                {
                    // Below JellyBean nothing is called; failures in the lookup or the call are
                    // only logged at debug level.
                    if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                    {
                        // jni.GetMethodID alternative
                        IntPtr m_jcid = JNIEnv.FindClass( "android/location/Location" );
                        // Looks up the no-argument void method by its JNI signature "()V" and
                        // invokes it on this object's Java handle.
                        IntPtr m_jmid = JNIEnv.GetMethodID(m_jcid, "makeComplete", "()V");

                        JNIEnv.CallVoidMethod(this.Handle, m_jmid);
                    }
                }
                catch ( Exception exc )
                {
                    MockLocationProvider.log.Debug( exc );
                }
            }
        }

        public static bool IsMockLocationSettingEnabled(Context context)
        {
            string mockLocation = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.MockLocation);
            // Only the exact string "0" counts as disabled; null, "1" or any other value returns
            // true.
            return ("0".Equals(mockLocation)) ? false : true;
        }
    }
}
