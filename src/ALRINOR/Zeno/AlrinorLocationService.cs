/*
 * Runs an Android service, both started and bound, that keeps a GNSS survey receiver connected,
 * mirrors its state in a custom foreground notification, and passes positions, NMEA sentences and
 * satellite data to remote clients over binder interfaces. OnStartCommand calls StartService,
 * which starts the survey engine, hooks realtime-profile events, may enter the foreground and
 * launches a background thread. That thread connects or disconnects the receiver to follow the
 * system location setting; OnDestroy undoes this through StopService and the StopThread event.
 * Device, correction and profile events update shared state (satellite counts, RTK flags, lazily
 * created bitmaps), redraw through the Update* methods and then re-post with
 * UpdateNotificationView. Clients bind through OnBind, get an AlrinorLocationServiceStub and
 * register listeners that the event methods iterate, while NotificationEventHandler turns the
 * notification's button broadcasts into RTK toggles or a settings launch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using SkiaSharp;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.NMEA;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyEngines;

namespace ALRINOR.Zeno
{
    /// <summary>
    /// Runs both as a started service (OnStartCommand returns Sticky) and as a bound one (OnBind).
    /// Most of the state below is touched by the main thread, by the antenna connection thread, by
    /// the notification timer's thread and by whatever thread raises the device events.
    /// </summary>
    [Service(Name="com.alrinor.zeno.LocationService")]
    public class AlrinorLocationService : Service
    {
        /// <summary>
        /// Result object returned across the binder. Error code 0 means success and any other value
        /// means failure. The default constructor gives success with an empty message, and every
        /// failure built in this document uses -1 with the exception message.
        /// </summary>
        public class AlrinorResultStub : Com.Alrinor.Zeno.IAlrinorResultStub
        {
            public override bool HasFailed()
            {
                // Any non-zero code counts as failure; HasSucceeded is its exact negation, so the
                // two can never disagree.
                return (m_nErrorCode != 0);
            }

            public override bool HasSucceeded()
            {
                return (m_nErrorCode == 0);
            }

            public override int GetErrorCode()
            {
                return m_nErrorCode;
            }

            public override String GetErrorMessage()
            {
                return m_strErrorMsg;
            }

            public AlrinorResultStub(int nErrorCode = 0, string strMsg = "")
            {
                m_nErrorCode = nErrorCode;
                m_strErrorMsg = strMsg;
            }

            private int m_nErrorCode;
            private string m_strErrorMsg;
        }

        /// <summary>
        /// Carries one position across the binder. X is longitude and Y is latitude, both in
        /// degrees, and Z is the height. It also holds a bit-flag position type and the 2D and
        /// height standard deviations. The setters let the receiving side overwrite any field
        /// afterwards.
        /// </summary>
        public class AlrinorPositionStub : Com.Alrinor.Zeno.IAlrinorPositionStub
        {
            /// <summary>
            /// The type flags combine bitwise: one coordinate kind (4, 8 or 16) is OR-ed with one
            /// height kind (1 or 2), and 0 means no position.
            /// </summary>
            private static int Unknown = 0;
            private static int OrthometricHeight = 1;
            private static int EllipsoidalHeight = 2;
            private static int Geographic = 4;
            private static int Cartesian = 8;
            private static int Projected = 16;

            /// <summary>
            /// Example: GeographicEllipsoidal = 4 | 2 = 6 and ProjectedOrthometric = 16 | 1 = 17.
            /// </summary>
            private static int CartesianEllipsoidal = Cartesian | EllipsoidalHeight;
            private static int CartesianOrthometric = Cartesian | OrthometricHeight;
            private static int GeographicEllipsoidal = Geographic | EllipsoidalHeight;
            private static int GeographicOrthometric = Geographic | OrthometricHeight;
            private static int ProjectedEllipsoidal = Projected | EllipsoidalHeight;
            private static int ProjectedOrthometric = Projected | OrthometricHeight;

            public AlrinorPositionStub(IGNSSPosition pos)
            {
                // A null position gives an all-NaN stub of type Unknown (0), so a client can tell
                // a missing fix from a real coordinate.
                if (pos == null)
                {
                    m_dX = Double.NaN;
                    m_dY = Double.NaN;
                    m_dZ = Double.NaN;
                    m_nPosType = Unknown;
                    m_dPosAccuracy = Double.NaN;
                    m_dHeightAccuracy = Double.NaN;
                    return;
                }

                // Device angles are in radians, so a longitude of 0.2 rad becomes about 11.46
                // degrees. The height is copied unchanged; unlike the OnPositionChanged event sent
                // to service handlers, it does not include the antenna height.
                m_dX = g_dRad2Degree * pos.Longitude;
                m_dY = g_dRad2Degree * pos.Latitude;
                m_dZ = pos.Height;
                m_nPosType = GeographicEllipsoidal;
                // Both casts need the position object to implement IGNSSPositionQuality. If it
                // does not, an InvalidCastException leaves the constructor.
                m_dPosAccuracy = ((IGNSSPositionQuality)pos).StdDevPos2D;
                m_dHeightAccuracy = ((IGNSSPositionQuality)pos).StdDevHeight;
            }

            public override double GetX()
            {
                return m_dX;
            }

            public override void SetX(double dX)
            {
                m_dX = dX;
            }

            public override double GetY()
            {
                return m_dY;
            }

            public override void SetY(double dY)
            {
                m_dY = dY;
            }

            public override double GetZ()
            {
                return m_dZ;
            }

            public override void SetZ(double dZ)
            {
                m_dZ = dZ;
            }

            public override int GetPositionType()
            {
                return m_nPosType;
            }

            public override void SetPositionType(int nPosType)
            {
                m_nPosType = nPosType;
            }

            public override double GetPositionAccuracy()
            {
                return m_dPosAccuracy;
            }

            public override void SetPositionAccuracy(double dAccuracy)
            {
                m_dPosAccuracy = dAccuracy;
            }

            public override double GetHeightAccuracy()
            {
                return m_dHeightAccuracy;
            }

            public override void SetHeightAccuracy(double dAccuracy)
            {
                m_dHeightAccuracy = dAccuracy;
            }

            public override void SetCoordinates(double dX, double dY, double dZ)
            {
                m_dX = dX;
                m_dY = dY;
                m_dZ = dZ;
            }

            /// <summary>
            /// These initial values match the null-position case; both constructor paths assign all
            /// six fields anyway.
            /// </summary>
            private double m_dX = Double.NaN;
            private double m_dY = Double.NaN;
            private double m_dZ = Double.NaN;
            private int m_nPosType = Unknown;
            private double m_dPosAccuracy = Double.NaN;
            private double m_dHeightAccuracy = Double.NaN;

            /// <summary>
            /// Factor that turns radians into degrees, about 57.2958.
            /// </summary>
            private static double g_dRad2Degree = 180.0 / Math.PI;
        }

        /// <summary>
        /// Exposes a GNSSDataLogger to binder clients. Each call is wrapped so that an exception
        /// becomes AlrinorResultStub(-1, message) instead of crossing the binder.
        /// GetNewRawDataLogger creates a new instance on every call, so each caller works with its
        /// own logger.
        /// </summary>
        public class AlrinorRawDataLoggerStub : Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerStub
        {
            public AlrinorRawDataLoggerStub(AlrinorLocationService service)
            {
                m_service = service;
                // The logger is bound to the service's current survey device at construction. A
                // non-null device that is not an IGNSSDevice makes this cast throw.
                m_gnssDataLogger = new GNSSDataLogger
                {
                    ApplicationType = ZenoApp.GetInstance().Product,
                    Device = (IGNSSDevice)m_service.SurveyDevice
                };
            }

            public override string GetStorageName()
            {
                return m_gnssDataLogger.StorageName;
            }

            public override Com.Alrinor.Zeno.IAlrinorResult SetStorageName(string strStorage)
            {
                try
                {
                    // The setter may reject a name by throwing; that exception is what becomes the
                    // -1 result.
                    m_gnssDataLogger.StorageName = strStorage;
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "SetStorageName: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            public override bool IsLogging()
            {
                return (m_gnssDataLogger.IsLogging());
            }

            public override Com.Alrinor.Zeno.IAlrinorResult StartLogging()
            {
                try
                {
                    // Reads SurveyDevice again before every start, because the service may have
                    // switched devices since this stub was created.
                    m_gnssDataLogger.Device = (IGNSSDevice)m_service.SurveyDevice;
                    m_gnssDataLogger.StartLogging();
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "StopLogging: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            public override Com.Alrinor.Zeno.IAlrinorResult StopLogging()
            {
                try
                {
                    m_gnssDataLogger.StopLogging();
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "StopLogging: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            public override Com.Alrinor.Zeno.IAlrinorResult StartPointOccupation()
            {
                try
                {
                    m_gnssDataLogger.StartPointOccupation();
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "StartPointOccupation: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            public override Com.Alrinor.Zeno.IAlrinorResult AbortPointOccupation()
            {
                try
                {
                    m_gnssDataLogger.AbortPointOccupation();
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "AbortPointOccupation: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            public override Com.Alrinor.Zeno.IAlrinorResult StopPointOccupation(string strPointID)
            {
                try
                {
                    IGNSSPosition pos;
                    IGNSSObservation Observation;
                    // Passes 0 as the first argument and discards the position and observation
                    // that come back; the client only learns whether the call succeeded.
                    m_gnssDataLogger.StopPointOccupation(0, strPointID, out pos, out Observation);
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "StopPointOccupation: Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                    return new AlrinorResultStub(-1, e.Message);
                }

                return new AlrinorResultStub();
            }

            AlrinorLocationService m_service;
            GNSSDataLogger m_gnssDataLogger;
        }

        /// <summary>
        /// Binder object returned from OnBind. It forwards every call to the owning service,
        /// reaching the listener collections and the survey device through m_service.
        /// </summary>
        public class AlrinorLocationServiceStub : Com.Alrinor.Zeno.IAlrinorLocationServiceStub
        {
            public AlrinorLocationServiceStub(AlrinorLocationService service)
            {
                m_service = service;
            }
            
            /// <summary>
            /// Reports licensed in every case, without consulting the service's own static
            /// IsLicensed check.
            /// </summary>
            public override bool IsLicensed()
            {
                return true;
            }

            public override int AddServiceEventListener(IBinder binder)
            {
                // -1 means failure. Real tokens start at 1, so a client can tell the two apart.
                if (m_service == null)
                    return -1;

                return m_service.AddServiceEventListener(binder);
            }

            public override bool RemoveServiceEventListener(int token, IBinder binder)
            {
                if (m_service == null)
                    return false;

                return m_service.RemoveServiceEventListener(token, binder);
            }

            public override Com.Alrinor.Zeno.IAlrinorPosition GetCurrentPosition()
            {
                // Uses the survey device's current position, and a null position becomes an
                // all-NaN stub. If no device is set, or the device is not an
                // IGNSSPositioningSystem, this access throws and the exception reaches the binder
                // caller.
                IGNSSPosition pos = (m_service.SurveyDevice as IGNSSPositioningSystem).Position;
                return new AlrinorPositionStub(pos);
            }

            public override Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLogger GetNewRawDataLogger()
            {
                // Builds a fresh logger stub on each call, bound to the device that is current at
                // that moment.
                return new AlrinorRawDataLoggerStub(m_service);
            }

            public override bool RemoveNmeaMessageListener(Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener)
            {
                return m_service.RemoveNmeaMessageListener(listener);
            }

            public override bool RemovePositionListener(Com.Alrinor.Zeno.IAlrinorPositionListener listener)
            {
                return m_service.RemovePositionListener(listener);
            }

            public override bool RemoveSatelliteSystemListener(Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener)
            {
                return m_service.RemoveSatelliteSystemListener(listener);
            }

            public override bool AddNmeaMessageListener(Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener)
            {
                return m_service.AddNmeaMessageListener(listener);
            }

            public override bool AddPositionListener(Com.Alrinor.Zeno.IAlrinorPositionListener listener)
            {
                return m_service.AddPositionListener(listener);
            }

            public override bool AddSatelliteSystemListener(Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener)
            {
                return m_service.AddSatelliteSystemListener(listener);
            }

            private AlrinorLocationService m_service;
        }

        /// <summary>
        /// Receives the broadcasts sent by the notification's RTK and settings buttons, which
        /// SetupNotificationView wires and OnCreate registers, and acts on the service.
        /// </summary>
        private class NotificationEventHandler : BroadcastReceiver
        {
            public NotificationEventHandler(AlrinorLocationService service)
            {
                m_service = service;
            }

            public override void OnReceive(Android.Content.Context context, Intent intent)
            {
                try
                {
                    switch (intent.Action)
                    {
                        case ActionShowGNSSAntennaSettings:
                            // Asks the system to close open system dialogs, which collapses the
                            // notification shade before the settings screen appears.
                            m_service.SendBroadcast(new Intent("android.intent.action.CLOSE_SYSTEM_DIALOGS"));

                            // The activity is addressed by class name inside the receiving
                            // context's package. NewTask is required to start an activity from a
                            // non-activity context.
                            String className = "alrinor.zeno.zenoconnect.ZenoConnectSettingsActivity";
                            String packageName = context.PackageName;
                            Intent newIntent = new Intent();
                            newIntent.SetComponent(new ComponentName(packageName, className));
                            newIntent.SetFlags(ActivityFlags.NewTask);
                            m_service.StartActivity(newIntent);
                            break;
                        case ActionConnectDisconnectRTK:
                            // The RTK toggle does nothing while the receiver is not connected. If
                            // SurveyEngine or its Device is null, this throws and the exception is
                            // only logged.
                            if (m_service.SurveyEngine.Device.IsConnected())
                            {
                                // Shows the intermediate 50 state on the RTK bars right away,
                                // before Connect or Disconnect returns; the realtime device events
                                // then set the final state.
                                m_service.IRealTimeDeviceEvents_OnConnecting();
                                IGNSSRealtimeCorrections rtsys = (IGNSSRealtimeCorrections)m_service.SurveyEngine;
                                if (rtsys.IsConnected())
                                {
                                    rtsys.Disconnect();
                                }
                                else
                                {
                                    rtsys.Connect();
                                }
                            }
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any failure here is logged, and the broadcast is otherwise dropped.
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                }
            }

            private AlrinorLocationService m_service;
        }

        /// <summary>
        /// ID 1 is the ongoing foreground notification. ID 2 is the separate notification that
        /// ShowNotification posts for connection errors; a successful receiver connect cancels it.
        /// </summary>
        private const int m_nServiceNotificationID1 = 1;
        private const int m_nServiceNotificationID2 = 2;
        private const double m_dRadToDegree = 180.0 / Math.PI;

        /// <summary>
        /// These actions are used both in the button PendingIntents and in the receiver's
        /// IntentFilter, so the two must match exactly.
        /// </summary>
        private const string ActionConnectDisconnectRTK = "alrinor.zeno.action.CONNECT_DISCONNECT_RTK";
        private const string ActionShowGNSSAntennaSettings = "alrinor.zeno.action.SHOW_GNSS_ANTENNA_SETTINGS";

        /// <summary>
        /// Per-satellite arrays that OnSatellitesInfoChanged reuses between calls and passes as
        /// they are to listeners. They are reallocated only when the satellite count changes.
        /// </summary>
        private int[] m_arrPrn;
        /// <summary>
        /// Tracked-satellite counts indexed by (int)GNSSSystem - 1, with the last slot,
        /// (int)GNSSSystem.All - 1, holding the total. The array is null whenever there is no valid
        /// satellite data, and UpdateSatellites then shows dashes.
        /// </summary>
        private int[] m_arrNumSats;
        private float[] m_arrSnr;
        private float[] m_arrAzimuth;
        private float[] m_arrElevation;

        /// <summary>
        /// The notification bitmaps are created on first draw and attached to the RemoteViews once;
        /// later updates redraw them in place. RTK1 and RTK2 back the two RTK buttons.
        /// </summary>
        private Bitmap m_bmpRTK1;
        private Bitmap m_bmpRTK2;
        private Bitmap m_bmpPosType;
        private Bitmap m_bmpAccuracy;
        private Bitmap m_bmpSatellites;

        private Paint m_paintRTK;
        private Paint m_paintPosType;
        private Paint m_paintAccuracy;
        private Canvas m_canvasRTK1;
        private Canvas m_canvasRTK2;
        private Canvas m_canvasPosType;
        private Canvas m_canvasAccuracy;
        /// <summary>
        /// Selects which entry of m_lstSupportedSatelliteSystems the second satellite line shows.
        /// The timer cycles it, and a disconnect sets it to -1.
        /// </summary>
        private int m_nIndexOfSatSysToDisplay;
        private List<GNSSSystem> m_lstSupportedSatelliteSystems;
        private UnitSettings m_UnitSettings;

        /// <summary>
        /// One-shot flag: while it is set, the next position starts an RTK connect and clears it.
        /// The current profile's Auto setting sets it again on start, on device connect and on
        /// profile change.
        /// </summary>
        private bool m_bAutoConnectRTK;
        /// <summary>
        /// True only while StartForeground is in effect. Almost every notification redraw checks
        /// this flag first.
        /// </summary>
        private bool m_bStartedInForeground;
        /// <summary>
        /// Both flags are per RTK connection: whether any correction data arrived, and whether the
        /// data-lost notice was already shown. Connect and disconnect reset both.
        /// </summary>
        private bool m_bCorrectionDataReceived;
        private bool m_bCorrectionDataLostMsgShown;

        private ZenoPowerManager m_ZenoPowerMgr;
        private LocationStateManager m_LocationStateMgr;
        private Android.App.Notification m_ServiceNotification;
        private RemoteViews m_ServiceNotificationView;
        private Android.App.Notification.Builder m_NotificationBuilder;
        /// <summary>
        /// Fires every 5 s while a receiver is connected in the foreground. It rotates the
        /// displayed satellite system and re-posts the notification.
        /// </summary>
        private System.Timers.Timer m_ServiceNotificationTimer;

        private IRealtimeProfile m_rtProfile;
        private string m_strDeviceName;
        /// <summary>
        /// Indexes into m_arrEvents. StopThread is 0, and WaitAny reports the lowest signalled
        /// index, so a stop request wins when both are set.
        /// </summary>
        private enum SyncEvent
        {
            StopThread,
            ResumeThread
        }
        /// <summary>
        /// Auto-reset events that wake AntennaConnectionThread. StartService creates them, so they
        /// are null before the first start command.
        /// </summary>
        AutoResetEvent[] m_arrEvents;

        private ISurveyEngine m_SurveyEngine;
        private ISurveyDevice m_SurveyDevice;
        private Thread m_AntennaConnectionThread;
        private NotificationEventHandler m_notificationEventHandler;
        MockLocationProvider m_mockLocationProvider;

        /// <summary>
        /// Next token to hand out. It starts at 1 and only increases, so a removed token is never
        /// reused.
        /// </summary>
        private int m_nServiceEventToken = 1;
        /// <summary>
        /// Remote event handlers keyed by the token that AddServiceEventListener returned. The
        /// dictionary is created on the first registration.
        /// </summary>
        private Dictionary<int, Com.Alrinor.Zeno.IAlrinorLocationServiceEvents> m_dicServiceEventHandlers;
        /// <summary>
        /// Each list is created on its first registration and stays null until then; every dispatch
        /// loop checks for null first.
        /// </summary>
        private List<Com.Alrinor.Zeno.Gnss.INmeaMessageListener> m_lstNmeaMsgListeners;
        private List<Com.Alrinor.Zeno.IAlrinorPositionListener> m_lstPositionListeners;
        private List<Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener> m_lstSatSystemListeners;

        public AlrinorLocationService()
        {
        }

        #region Properties
        public ISurveyEngine SurveyEngine => m_SurveyEngine;
        public ISurveyDevice SurveyDevice => m_SurveyDevice;
        #endregion

        /// <summary>
        /// Entry point for a location provider being switched on. It enters the foreground only
        /// when ProductType.SurveyPro is licensed, then wakes the antenna thread so it can connect
        /// the receiver.
        /// </summary>
        public void OnLocationProviderEnabled()
        {
            try
            {
                if (IsLicensed(ProductType.SurveyPro))
                {
                    SetupNotificationView();
                    InitializeNotificationControls();

                    // Set after InitializeNotificationControls, so it overrides any solution-type
                    // icon chosen while drawing the initial state.
                    m_ServiceNotification.Icon = Resource.Drawable.zeno_white_small;
                    StartForeground(m_nServiceNotificationID1, m_ServiceNotification);
                    m_bStartedInForeground = true;
                }

                // Wakes the antenna thread so it reassesses the connection now that location is
                // enabled.
                m_arrEvents[(int)SyncEvent.ResumeThread].Set();
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Handles a location provider being switched off. It drops the satellite counts, runs the
        /// position-lost path, leaves the foreground along with its notification, and wakes the
        /// antenna thread, which then disconnects the receiver.
        /// </summary>
        public void OnLocationProviderDisabled()
        {
            try
            {
                m_arrNumSats = null;
                // Must run before StopForeground: the UI part of this handler redraws only while
                // still in the foreground, and its listener part tells clients that the position
                // is gone.
                IGNSSPositioningSystemEvents_OnPositionLost();

                if (m_bStartedInForeground)
                {
                    // Passing true also removes the ongoing notification.
                    StopForeground(true);
                    m_bStartedInForeground = false;
                }

                m_arrEvents[(int)SyncEvent.ResumeThread].Set();
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a display name and a type label from the current realtime profile's source
        /// connection: the server name for a network source, the base station ID for radio, and for
        /// SBAS the PPP type when the device has a valid PPP subscription. An empty name falls back
        /// to the type label. Other connection types leave both strings empty. m_rtProfile must be
        /// set.
        /// </summary>
        private void GetNameForCorrectionSource(out string strName, out string strTypeName)
        {
            strName = "";
            strTypeName = "";
            IRealtimeSourceConnection rtSource = m_rtProfile.Device.SourceConnection;
            if (rtSource is InternetConnection)
            {
                strTypeName = Strings.NfRTKSourceNetwork;
                strName = (rtSource as InternetConnection).Server.Name;
                if (string.IsNullOrEmpty(strName))
                {
                    strName = strTypeName;
                }
            }
            else if (rtSource is RadioConnection)
            {
                strTypeName = Strings.NfRTKSourceSingleBaseStation;
                strName = (rtSource as RadioConnection).BaseStationID;
                if (string.IsNullOrEmpty(strName))
                {
                    strName = strTypeName;
                }
            }
            else if (rtSource is SBASConnection)
            {
                // For SBAS, the survey device is checked for PPP support, not the profile.
                IPrecisePointPositioning pppSource = m_SurveyDevice as IPrecisePointPositioning;
                if ((pppSource != null) && pppSource.IsSubscriptionValid())
                {
                    strTypeName = strName = GNSS.AppUtilities.ConvertPPPTypeToString(pppSource.Type);
                }
                else
                {
                    strTypeName = strName = "SBAS";
                }
            }
        }

        /// <summary>
        /// Returns true outright for the ProductType.SurveyPro application on a device where
        /// SystemInfo.IsZeno20() is false, whatever eProduct asks for. Otherwise it asks
        /// LicenseManager: an existing license counts while it has not expired, and a missing
        /// license or any exception gives false.
        /// </summary>
        private static bool IsLicensed(ProductType eProduct)
        {
            bool bRes = false;
            try
            {
                if ((ZenoApp.GetInstance().Product == ProductType.SurveyPro) && !SystemInfo.IsZeno20())
                {
                    bRes = true;
                }
                else
                {
                    ILicenseInfo licenseInfo = LicenseManager.GetInstance().QueryLicense(eProduct);
                    if (licenseInfo != null)
                    {
                        bRes = !licenseInfo.IsExpired();
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, "AlrinorLocationManager", "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Converts with the system display density and truncates toward zero. For example, at
        /// density 1.5 px2dp(100) = 66, and dp2px(15) gives 22.
        /// </summary>
        private int px2dp(int px)
        {
            return (int)(px / Resources.System.DisplayMetrics.Density);
        }

        private int dp2px(int dp)
        {
            return (int)(dp * Resources.System.DisplayMetrics.Density);
        }

        /// <summary>
        /// Wraps the binder in the events interface and stores it under the next token, so the
        /// first two registrations get 1 and 2. The same binder can be registered again under a new
        /// token.
        /// </summary>
        private int AddServiceEventListener(IBinder binder)
        {
            if (m_dicServiceEventHandlers == null)
                m_dicServiceEventHandlers = new Dictionary<int, Com.Alrinor.Zeno.IAlrinorLocationServiceEvents>();

            m_dicServiceEventHandlers.Add(m_nServiceEventToken, Com.Alrinor.Zeno.IAlrinorLocationServiceEventsStub.AsInterface(binder));
            return m_nServiceEventToken++;
        }

        /// <summary>
        /// Duplicates are not checked, so a listener added twice gets every message twice and needs
        /// two removals. The same holds for the two methods below.
        /// </summary>
        private bool AddNmeaMessageListener(Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener)
        {
            if (m_lstNmeaMsgListeners == null)
                m_lstNmeaMsgListeners = new List<Com.Alrinor.Zeno.Gnss.INmeaMessageListener>();

            m_lstNmeaMsgListeners.Add(listener);
            return true;
        }

        private bool AddPositionListener(Com.Alrinor.Zeno.IAlrinorPositionListener listener)
        {
            if (m_lstPositionListeners == null)
                m_lstPositionListeners = new List<Com.Alrinor.Zeno.IAlrinorPositionListener>();

            m_lstPositionListeners.Add(listener);
            return true;
        }

        private bool AddSatelliteSystemListener(Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener)
        {
            if (m_lstSatSystemListeners == null)
                m_lstSatSystemListeners = new List<Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener>();

            m_lstSatSystemListeners.Add(listener);
            return true;
        }

        /// <summary>
        /// Fetches UnitSettings from the system settings on first use and subscribes to its changes
        /// once. A change of UnitOfLength while in the foreground redraws the accuracy image in the
        /// new unit. The cast assumes the settings entry is a UnitSettings.
        /// </summary>
        private UnitSettings DistanceUnit
        {
            get
            {
                if (m_UnitSettings == null)
                {
                    m_UnitSettings = (UnitSettings)((IPropertySet)ZenoApp.GetInstance().SystemSettings).Get(UnitSettings.Name);
                    m_UnitSettings.OnPropertyChanged += (prop) =>
                    {
                        try
                        {
                            if (m_bStartedInForeground)
                            {
                                string strName = prop.Name;
                                // Only a UnitOfLength change with a non-null value matters; other
                                // unit properties are ignored.
                                if ((strName == PropertySet.GetPropertyName<UnitSettings>(x => x.UnitOfLength)) &&
                                    (prop.Value != null))
                                {
                                    IGNSSPositioningSystem positioning = m_SurveyDevice as IGNSSPositioningSystem;
                                    if (positioning != null)
                                    {
                                        UpdatePositionAccuracy(positioning.StdDevPosition);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    };
                }

                return m_UnitSettings;
            }
        }

        /// <summary>
        /// Draws the status bar of an RTK button straight into the given bitmap's pixels through a
        /// SkiaSharp surface. The bar sits at 82.5% of the height and runs from 15 dp inside each
        /// edge; at density 2 the size is 120 px and the bar spans x 30 to 90 at y 99. Returns a
        /// scaled copy, or null after logging a failure.
        /// </summary>
        private Bitmap DrawLineToRTKBitmap(Bitmap bmp, SKColor color)
        {
            try
            {
                int nSize = dp2px(60);
                SKPaint paintRTKLine = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    StrokeWidth = 6.5f,
                    IsAntialias = true,
                    StrokeCap = SKStrokeCap.Round,
                    Color = color
                };

                // The row stride is nSize * 4 because Rgba8888 uses four bytes per pixel. The
                // surface assumes the bitmap is exactly nSize by nSize, which is how
                // UpdateRTKImage creates it.
                using (SKSurface surface = SKSurface.Create(nSize, nSize, SKColorType.Rgba8888, SKAlphaType.Premul, bmp.LockPixels(), nSize * 4))
                {
                    surface.Canvas.DrawLine(dp2px(15), nSize * 0.825f, nSize - dp2px(15), nSize * 0.825f, paintRTKLine);
                }

                // Unlocked only after the surface is disposed, so drawing has finished before
                // Android uses the pixels again.
                bmp.UnlockPixels();

                bmp = Bitmap.CreateScaledBitmap(bmp, nSize, nSize, true);
                return bmp;
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Does its setup only on the first call, guarded by m_SurveyEngine being null, since
        /// OnStartCommand can arrive repeatedly. The order matters: engine and profile hooks first,
        /// then the optional foreground, then the events, and only then the thread that waits on
        /// them.
        /// </summary>
        private void StartService()
        {
            try
            {
                if (m_SurveyEngine == null)
                {
                    m_SurveyEngine = GNSSSurveyEngine.GetInstance();
                    (m_SurveyEngine as ISurveyEngineEvents).OnSurveyDeviceChanged += ISurveyEngineEvents_OnSurveyDeviceChanged;
                    m_SurveyEngine.Startup();

                    // Hooks the current profile's device events and takes its Auto flag, so the
                    // first position after connecting can start RTK.
                    IRealtimeProfile current = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
                    ConnectRealtimeDeviceEvents(current);
                    m_bAutoConnectRTK = ((current != null) && current.Auto);
                    GNSSMeasurementEngine.ProfileManager.OnCurrentProfileChanged += new RealtimeProfileManagerEvents.OnCurrentProfileChangedEventHandler(RealtimeProfileManager_OnCurrentProfileChanged);

                    // The foreground notification appears only when location is on and SurveyPro
                    // is licensed. Otherwise the service runs without it, and all notification
                    // drawing is skipped.
                    if (SystemInfo.IsLocationEnabled() && IsLicensed(ProductType.SurveyPro))
                    {
                        SetupNotificationView();
                        InitializeNotificationControls();
                        StartForeground(m_nServiceNotificationID1, m_ServiceNotification);
                        m_bStartedInForeground = true;
                    }

                    // The order follows SyncEvent: [0] is StopThread and [1] is ResumeThread, and
                    // both start unset.
                    m_arrEvents = new AutoResetEvent[]
                    {
                        new AutoResetEvent(false),
                        new AutoResetEvent(false)
                    };

                    // This thread is not marked as a background thread and ends only when
                    // StopThread is signalled.
                    m_AntennaConnectionThread = new Thread(AntennaConnectionThread);
                    m_AntennaConnectionThread.Start();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Unhooks every handler from the device, the realtime profile, the engine and the profile
        /// manager. It then shuts the engine down and clears both references, which also lets a
        /// later StartService set everything up again. The antenna thread is left running;
        /// OnDestroy signals StopThread after this call.
        /// </summary>
        private void StopService()
        {
            try
            {
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "ALRINOR.Zeno.AlrinorLocationService stopped.");
                if (m_SurveyEngine != null)
                {
                    if (m_SurveyDevice is ISurveyDeviceEvents)
                    {
                        (m_SurveyDevice as ISurveyDeviceEvents).OnConnected -= ISurveyDeviceEvents_OnSurveyDeviceConnected;
                        (m_SurveyDevice as ISurveyDeviceEvents).OnDisconnected -= ISurveyDeviceEvents_OnSurveyDeviceDisconnected;
                    }

                    if (m_SurveyDevice is ISurveyDeviceEvents2)
                    {
                        (m_SurveyDevice as ISurveyDeviceEvents2).OnConnectionLost -= ISurveyDeviceEvents_OnSurveyDeviceConnectionLost;
                    }

                    DisconnectSurveyDeviceEvents(m_SurveyDevice);
                    DisconnectRealtimeDeviceEvents();

                    (m_SurveyEngine as ISurveyEngineEvents).OnSurveyDeviceChanged -= ISurveyEngineEvents_OnSurveyDeviceChanged;
                    GNSSMeasurementEngine.ProfileManager.OnCurrentProfileChanged -= RealtimeProfileManager_OnCurrentProfileChanged;
                    m_SurveyEngine.Shutdown();
                    m_SurveyEngine = null;
                    m_SurveyDevice = null;
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Posts or replaces the secondary notification (ID 2) with a title, a text and an activity
        /// to open on tap. It does nothing unless the service is in the foreground. The builder is
        /// created once and reused, so each call overwrites the previous content.
        /// </summary>
        private void ShowNotification(string strTitle, string strMsg, Intent notificationIntent)
        {
            if (m_bStartedInForeground)
            {
                if (m_NotificationBuilder == null)
                {
                    m_NotificationBuilder = new Android.App.Notification.Builder(Android.App.Application.Context);
                    m_NotificationBuilder.SetAutoCancel(true);
                    m_NotificationBuilder.SetSmallIcon(ALRINOR.Zeno.SurveyEngines.Resource.Drawable.zeno_white_small);
                }

                // NewTask is needed because the activity is started from a service context.
                // ClearTop and ReorderToFront bring an existing instance of the target forward
                // instead of stacking a new one.
                notificationIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ReorderToFront | ActivityFlags.NewTask);

                m_NotificationBuilder.SetContentIntent(PendingIntent.GetActivity(this, 0, notificationIntent, 0));
                // SetShowWhen exists only from API 17 (JellyBeanMr1), so older versions skip it.
                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.JellyBeanMr1)
                {
                    m_NotificationBuilder.SetShowWhen(false);
                }
                m_NotificationBuilder.SetContentText(strMsg);
                m_NotificationBuilder.SetContentTitle(strTitle);
                m_NotificationBuilder.SetTicker(new Java.Lang.StringBuilder(strMsg));

                Android.App.NotificationManager notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                notificationManager.Notify(m_nServiceNotificationID2, m_NotificationBuilder.Notification);
            }
        }

        /// <summary>
        /// Draws the initial "no data" state into the notification: no solution type, no accuracy,
        /// and the current satellite counts. The RTK icon is drawn only when the measurement engine
        /// is ready and a profile is selected. SetupNotificationView must run first, because the
        /// Update methods attach their bitmaps to m_ServiceNotificationView.
        /// </summary>
        private void InitializeNotificationControls()
        {
            // Initialize some UI elements
            UpdatePositionType(GNSSSolutionType.Unknown);
            UpdatePositionAccuracy(Double.NaN);
            UpdateSatellites();

            if (GNSSMeasurementEngine.IsEngineReady() && (GNSSMeasurementEngine.ProfileManager.CurrentProfile != null))
            {
                UpdateRTKImage(GNSSMeasurementEngine.ProfileManager.CurrentProfile.Type);
            }
        }

        /// <summary>
        /// Builds the notification, its RemoteViews and the refresh timer once; later calls find
        /// m_ServiceNotification set and return. The timer is created here but not started;
        /// OnSurveyDeviceConnected starts it.
        /// </summary>
        private void SetupNotificationView()
        {
            if (m_ServiceNotification == null)
            {
                m_ServiceNotificationView = new RemoteViews(PackageName, Resource.Layout.location_service_notification);
                {
                    // Both RTK buttons send the same connect/disconnect broadcast, which
                    // NotificationEventHandler handles.
                    m_ServiceNotificationView.SetOnClickPendingIntent(Resource.Id.btnRTK, PendingIntent.GetBroadcast(this, 0, new Intent(ActionConnectDisconnectRTK), 0));
                    m_ServiceNotificationView.SetOnClickPendingIntent(Resource.Id.btnRTK2, PendingIntent.GetBroadcast(this, 0, new Intent(ActionConnectDisconnectRTK), 0));
                    m_ServiceNotificationView.SetOnClickPendingIntent(Resource.Id.btnSettings, PendingIntent.GetBroadcast(this, 0, new Intent(ActionShowGNSSAntennaSettings), 0));

                    m_ServiceNotification = new Android.App.Notification(Resource.Drawable.zeno_white_small, "Zeno Location Service");
                    // OngoingEvent and NoClear keep the user from swiping the service notification
                    // away.
                    m_ServiceNotification.Flags = NotificationFlags.OngoingEvent | NotificationFlags.NoClear | NotificationFlags.HighPriority;
                    m_ServiceNotification.ContentView = m_ServiceNotificationView;

                    m_ServiceNotificationTimer = new System.Timers.Timer(5000);
                    m_ServiceNotificationTimer.Elapsed += ServiceNotificationTimerElapsed;
                }
            }
        }

        /// <summary>
        /// Background loop that keeps the receiver connection in line with the system location
        /// setting: it connects while location is enabled and disconnects while it is disabled. It
        /// then blocks on m_arrEvents until ResumeThread wakes it or StopThread ends it. While
        /// connecting keeps failing, it wakes itself every 2 s to retry.
        /// </summary>
        private void AntennaConnectionThread()
        {
            Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "AntennaConnectionThread started.");
            try
            {
                // Takes the engine's device once when the thread starts; later device switches
                // arrive through ISurveyEngineEvents_OnSurveyDeviceChanged.
                m_SurveyDevice = m_SurveyEngine.Device;
                bool bConnected = false;
                bool bLocationEnabled = false;
                // Allows one connection-error notice per run of failures. It is set again once the
                // receiver is connected or location is off.
                bool bShowConnectionErrorOnce = true;
                while (true)
                {
                    if (m_SurveyDevice != null)
                    {
                        try
                        {
                            try
                            {
                                bConnected = m_SurveyDevice.IsConnected();
                                bLocationEnabled = SystemInfo.IsLocationEnabled();

                                // Connection events are unhooked during the attempt, so that a
                                // connect or disconnect done here is handled only by the direct
                                // OnSurveyDeviceConnected or OnSurveyDeviceDisconnected calls
                                // below, not a second time through the event handlers. The finally
                                // block hooks them again, and unhooking first also stops each pass
                                // from adding a duplicate subscription.
                                if (m_SurveyDevice is ISurveyDeviceEvents)
                                {
                                    (m_SurveyDevice as ISurveyDeviceEvents).OnConnected -= ISurveyDeviceEvents_OnSurveyDeviceConnected;
                                    (m_SurveyDevice as ISurveyDeviceEvents).OnDisconnected -= ISurveyDeviceEvents_OnSurveyDeviceDisconnected;
                                }

                                if (m_SurveyDevice is ISurveyDeviceEvents2)
                                {
                                    (m_SurveyDevice as ISurveyDeviceEvents2).OnConnectionLost -= ISurveyDeviceEvents_OnSurveyDeviceConnectionLost;
                                }

                                if (bLocationEnabled)
                                {
                                    if (!bConnected)
                                    {
                                        // Attempt an initial connect to the receiver
                                        if (m_SurveyDevice.Port is BluetoothPort)
                                        {
                                            // While Bluetooth discovery is running, connecting
                                            // waits: the thread sleeps 2 s and loops without
                                            // waiting on the events. The finally block still hooks
                                            // the handlers again.
                                            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
                                            if ((adapter != null) && adapter.IsDiscovering)
                                            {
                                                Thread.Sleep(2000);
                                                continue;
                                            }
                                        }

                                        // Connect may throw. The catch below handles that case and
                                        // shows the error notification.
                                        m_SurveyDevice.Connect();
                                        if (m_SurveyDevice.IsConnected())
                                        {
                                            bConnected = true;
                                            OnSurveyDeviceConnected();
                                        }
                                    }
                                }
                                else
                                {
                                    if (bConnected)
                                    {
                                        // Attempt to disconnect from the receiver
                                        try
                                        {
                                            (m_SurveyDevice as INMEAMessagingSystem).StopLogging();
                                        }
                                        catch
                                        {
                                        }
                                        // Disconnect comes after the attempt to stop NMEA logging
                                        // above, whose errors are swallowed so that a failure
                                        // there cannot keep the receiver connected.
                                        m_SurveyDevice.Disconnect();
                                        if (!m_SurveyDevice.IsConnected())
                                        {
                                            bConnected = false;
                                            OnSurveyDeviceDisconnected();
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);

                                // Reports the failure once. An Android notification appears only
                                // in the foreground, and tapping it opens AntennaSearchView with
                                // AutoClose; a framework notification is always added.
                                if (bShowConnectionErrorOnce)
                                {
                                    if (m_bStartedInForeground)
                                    {
                                        // Falls back to the sensor type when no device name was
                                        // recorded by an earlier successful connect.
                                        String strMessage = String.Format(Strings.NfAntennaConnectionErrorMsg,
                                                                          string.IsNullOrEmpty(m_strDeviceName) ? ((IGNSSDevice)m_SurveyDevice).SensorType.ToString() : m_strDeviceName);

                                        Intent notificationIntent = new Intent(this, typeof(ALRINOR.Zeno.SurveyEngines.AntennaSearchView));
                                        notificationIntent.PutExtra("AutoClose", true);
                                        ShowNotification(Strings.NfAntennaConnectionErrorTitle, strMessage, notificationIntent);
                                    }

                                    bShowConnectionErrorOnce = false;
                                    Framework.NotificationManager.GetInstance().Add(new AntennaConnectionFailedNotification(m_SurveyEngine));
                                }
                            }
                        }
                        finally
                        {
                            if (m_SurveyDevice is ISurveyDeviceEvents)
                            {
                                (m_SurveyDevice as ISurveyDeviceEvents).OnConnected += ISurveyDeviceEvents_OnSurveyDeviceConnected;
                                (m_SurveyDevice as ISurveyDeviceEvents).OnDisconnected += ISurveyDeviceEvents_OnSurveyDeviceDisconnected;
                            }

                            if (m_SurveyDevice is ISurveyDeviceEvents2)
                            {
                                (m_SurveyDevice as ISurveyDeviceEvents2).OnConnectionLost += ISurveyDeviceEvents_OnSurveyDeviceConnectionLost;
                            }
                        }

                        // With location on and still no connection, it waits 2 s and then sets
                        // ResumeThread, so the WaitAny below returns at once and the loop tries
                        // again. A receiver that is switched off is thus retried about every 2 s
                        // plus the time the connect attempt takes.
                        if (bLocationEnabled && !bConnected)
                        {
                            Thread.Sleep(2000);
                            m_arrEvents[(int)SyncEvent.ResumeThread].Set();
                        }
                        else
                        {
                            bShowConnectionErrorOnce = true;
                        }
                    }

                    // Blocks until an event is set. When both are set, WaitAny reports the lower
                    // index, so StopThread wins over a pending resume.
                    if (WaitHandle.WaitAny(m_arrEvents) == (int)SyncEvent.StopThread)
                    {
                        break;
                    }
                }
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "AntennaConnectionThread finished.");
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// The binder argument is not used; removal goes by token only. True is returned whenever
        /// the dictionary exists, even for a token that was never issued.
        /// </summary>
        private bool RemoveServiceEventListener(int token, IBinder binder)
        {
            Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "RemoveServiceEventListener called.");
            if (m_dicServiceEventHandlers != null)
            {
                try
                {
                    m_dicServiceEventHandlers.Remove(token);
                    Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "ServiceEventListener removed.");
                    return true;
                }
                catch (Exception e)
                {
                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                }
            }

            Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "Failed to remove ServiceEventListener");
            return false;
        }

        private bool RemoveNmeaMessageListener(Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener)
        {
            try
            {
                // Matches by the underlying binder rather than by the wrapper reference, since the
                // object passed in for removal need not be the one that was added. An unmatched
                // listener gives index -1, RemoveAt throws and the catch returns false; a list
                // that was never created fails the same way. Only the first match is removed.
                m_lstNmeaMsgListeners.RemoveAt(
                    m_lstNmeaMsgListeners.FindIndex(x => x.AsBinder().Equals(listener.AsBinder())));

                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "NmeaMessageListener removed");
                return true;
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name,
                    "Failed to remove NmeaMessageListener Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return false;
        }

        private bool RemovePositionListener(Com.Alrinor.Zeno.IAlrinorPositionListener listener)
        {
            try
            {
                // Uses the same binder matching and the same failure path as
                // RemoveNmeaMessageListener.
                m_lstPositionListeners.RemoveAt(
                    m_lstPositionListeners.FindIndex(x => x.AsBinder().Equals(listener.AsBinder())));

                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "PositionListener removed");
                return true;
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name,
                    "Failed to remove PositionMessageListener Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return false;
        }

        private bool RemoveSatelliteSystemListener(Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener)
        {
            try
            {
                // Uses the same binder matching and the same failure path as
                // RemoveNmeaMessageListener.
                m_lstSatSystemListeners.RemoveAt(
                    m_lstSatSystemListeners.FindIndex(x => x.AsBinder().Equals(listener.AsBinder())));

                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "SatelliteSystemListener removed");
                return true;
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name,
                    "Failed to remove SatelliteSystemListener Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Renders two text lines into the satellite bitmap. The first is "Σ:" with the total
        /// tracked count; the second is the letter of the system selected by
        /// m_nIndexOfSatSysToDisplay with that system's count. Counts of zero or less show as "-".
        /// Nothing is drawn while location is disabled.
        /// </summary>
        private void UpdateSatellites()
        {
            try
            {
                if (SystemInfo.IsLocationEnabled())
                {
                    int nSize = dp2px(64);

                    // The total defaults to "- ". The per-system count becomes "- " only when
                    // counts exist, so with m_arrNumSats null the second line is blank.
                    String strNumTracked_TotalText = "- ";
                    String strNumTracked_SatSysText = "";

                    String strSatSysText = "";

                    if (m_arrNumSats != null)
                    {
                        strNumTracked_SatSysText = "- ";

                        // Get total num of sats
                        if (m_arrNumSats[(int)GNSSSystem.All - 1] > 0)
                        {
                            // "{0,2}" right-aligns to width 2, so 7 becomes " 7" and 12 stays
                            // "12", which keeps the text width stable.
                            strNumTracked_TotalText = String.Format("{0,2}", m_arrNumSats[(int)GNSSSystem.All - 1]);
                        }

                        // Get num of sats for active system
                        if (m_lstSupportedSatelliteSystems != null && m_nIndexOfSatSysToDisplay >= 0 && m_nIndexOfSatSysToDisplay < m_lstSupportedSatelliteSystems.Count)
                        {
                            GNSSSystem system = m_lstSupportedSatelliteSystems[m_nIndexOfSatSysToDisplay];
                            strSatSysText = String.Format("{0}:", GNSS.AppUtilities.GetSatelliteSystemCharacter(system));
                            // System values start at 1, hence the -1; a system with value 2 reads
                            // m_arrNumSats[1].
                            if (m_arrNumSats[(int)system - 1] > 0)
                            {
                                strNumTracked_SatSysText = String.Format("{0,2}", m_arrNumSats[(int)system - 1]);
                            }
                        }
                    }

                    // Create the bitmap
                    if (m_bmpSatellites == null)
                    {
                        m_bmpSatellites = Bitmap.CreateBitmap(nSize, nSize, Bitmap.Config.Argb8888);
                        // The bitmap is attached to the RemoteViews only once, when it is created;
                        // later calls draw into the same pixels.
                        m_ServiceNotificationView.SetImageViewBitmap(Resource.Id.ivSatellites, m_bmpSatellites);
                    }

                    // Skia draws straight into the locked Android bitmap; a stride of nSize * 4
                    // matches the four bytes per pixel of Argb8888.
                    using (SKSurface surface = SKSurface.Create(nSize, nSize, SKColorType.Rgba8888, SKAlphaType.Premul, m_bmpSatellites.LockPixels(), nSize * 4))
                    {
                        SKCanvas canvas = surface.Canvas;
                        // Clears to transparent so old digits don't remain under the new ones.
                        canvas.Clear();

                        SKPaint paint = new SKPaint();
                        paint.Style = SKPaintStyle.Fill;

                        paint.Color = SKColors.Transparent;
                        paint.IsAntialias = true;

                        string strLine1 = "Σ:" + strNumTracked_TotalText;
                        string strLine2 = strSatSysText + strNumTracked_SatSysText;

                        SKPaint txtPaint1 = new SKPaint
                        {
                            Color = SKColors.Black,
                            IsAntialias = true,
                            TextAlign = SKTextAlign.Left,
                            Typeface = SKTypeface.FromFamilyName("Arial", SKTypefaceStyle.Bold)
                        };
                        txtPaint1.TextSize = dp2px(24);
                        SKRect satCountBounds1 = new SKRect();
                        txtPaint1.MeasureText(strLine1, ref satCountBounds1);
                        float xText1 = 10;
                        float yText1 = nSize / 4 - (satCountBounds1.MidY);

                        SKPaint txtPaint2 = new SKPaint
                        {
                            Color = SKColors.Black,
                            IsAntialias = true,
                            TextAlign = SKTextAlign.Left,
                            Typeface = SKTypeface.FromFamilyName("Arial", SKTypefaceStyle.Bold)
                        };
                        txtPaint2.TextSize = txtPaint1.TextSize;
                        SKRect satCountBounds2 = new SKRect();
                        txtPaint2.MeasureText(strLine2, ref satCountBounds2);
                        float xText2 = 10;
                        float yText2 = 0.875f * nSize;

                        canvas.DrawText(strLine1, xText1, yText1 + 2, txtPaint1);
                        canvas.DrawText(strLine2, xText2, yText2, txtPaint2);
                    }

                    m_bmpSatellites.UnlockPixels();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Re-posts the foreground notification under ID 1 so that redrawn bitmaps and icon changes
        /// reach the shade. Callers draw first and then call this. Skipped outside the foreground.
        /// </summary>
        private void UpdateNotificationView()
        {
            if (m_bStartedInForeground)
            {
                m_ServiceNotification.When = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                Android.App.NotificationManager notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                notificationManager.Notify(m_nServiceNotificationID1, m_ServiceNotification);
            }
        }

        /// <summary>
        /// Draws the accuracy text in the user's distance unit, as large as fits the bitmap width
        /// and centred. NaN leaves the bitmap cleared. The paint and canvas are created together
        /// with the bitmap on the first call.
        /// </summary>
        private void UpdatePositionAccuracy(double dPosAccuracy)
        {
            try
            {
                if (SystemInfo.IsLocationEnabled())
                {
                    int nSize = dp2px(64);

                    if (m_bmpAccuracy == null)
                    {
                        m_bmpAccuracy = Bitmap.CreateBitmap(nSize, nSize, Bitmap.Config.Argb8888);
                        m_canvasAccuracy = new Canvas(m_bmpAccuracy);
                        m_paintAccuracy = new Paint();
                        m_paintAccuracy.AntiAlias = true;
                        m_paintAccuracy.Color = Android.Graphics.Color.Black;
                        m_paintAccuracy.SetTypeface(Typeface.DefaultBold);

                        m_ServiceNotificationView.SetImageViewBitmap(Resource.Id.ivAccuracy, m_bmpAccuracy);
                    }

                    m_canvasAccuracy.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);

                    if (!Double.IsNaN(dPosAccuracy))
                    {
                        // The first use of DistanceUnit also subscribes to unit changes, so a
                        // later unit switch redraws this image.
                        string strAccuracy = DistanceUnit.ConvertDistanceToString(dPosAccuracy, true);
                        int nTextSize = 0;

                        // Grows the text size by 1 until the measured width reaches nSize, then
                        // steps back one, which leaves the last size whose width was below nSize.
                        // With nSize 128, a width of 126 at size 30 and 130 at size 31 gives size
                        // 30. The search starts again from 1 on every call.
                        do
                        {
                            m_paintAccuracy.TextSize = (nTextSize += 1);
                        } while (m_paintAccuracy.MeasureText(strAccuracy) < (nSize));

                        m_paintAccuracy.TextSize -= 1;

                        Rect bounds = new Rect();
                        m_paintAccuracy.GetTextBounds(strAccuracy, 0, strAccuracy.Length, bounds);

                        // Centres the text bounds, with x = (nSize - width) / 2 and the baseline
                        // at (nSize - height) / 2 + height. A width of 120 and a height of 30 in
                        // 128 px give x 4 and a baseline at 79.
                        m_canvasAccuracy.DrawText(strAccuracy, (nSize - bounds.Width()) / 2.0f, (nSize - bounds.Height()) / 2.0f + bounds.Height(), m_paintAccuracy);
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Draws the solution-type image and sets the matching small notification icon, then
        /// derives the RTK bar state. Fixed and float phase solutions share one image. A solution
        /// type not listed returns before drawing, leaving the bitmap cleared and the RTK bars
        /// unchanged.
        /// </summary>
        private void UpdatePositionType(GNSSSolutionType eSolType)
        {
            try
            {
                if (SystemInfo.IsLocationEnabled())
                {
                    int nSize = dp2px(64);

                    if (m_bmpPosType == null)
                    {
                        m_paintPosType = new Paint();
                        m_bmpPosType = Bitmap.CreateBitmap(nSize, nSize, Bitmap.Config.Argb8888);
                        m_canvasPosType = new Canvas(m_bmpPosType);

                        m_ServiceNotificationView.SetImageViewBitmap(Resource.Id.ivSolutionType, m_bmpPosType);
                    }

                    m_canvasPosType.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);

                    int nResId = 0;

                    switch (eSolType)
                    {
                        case GNSSSolutionType.Unknown:
                            // Unknown draws the no-position image only while a receiver is
                            // connected; otherwise nResId stays 0 and the bitmap stays empty.
                            if (m_SurveyDevice != null && m_SurveyDevice.IsConnected())
                            {
                                nResId = Resource.Drawable.gnss_solution_type_nopos_black;
                                m_ServiceNotification.Icon = Resource.Drawable.gnss_solution_type_nopos_s;
                            }
                            break;
                        case GNSSSolutionType.Navigated:
                            nResId = Resource.Drawable.gnss_solution_type_navigated_black;
                            m_ServiceNotification.Icon = Resource.Drawable.gnss_solution_type_navigated_s;
                            break;
                        case GNSSSolutionType.RealTimeCode:
                            nResId = Resource.Drawable.gnss_solution_type_code_black;
                            m_ServiceNotification.Icon = Resource.Drawable.gnss_solution_type_code_s;
                            break;
                        case GNSSSolutionType.RealTimePhaseFixed:
                        case GNSSSolutionType.RealTimePhaseFloat:
                            nResId = Resource.Drawable.gnss_solution_type_phase_black;
                            m_ServiceNotification.Icon = Resource.Drawable.gnss_solution_type_phase_s;
                            break;
                        default:
                            return;
                    }

                    if (nResId != 0)
                    {
                        Bitmap solType = Bitmap.CreateBitmap(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, nResId));
                        m_canvasPosType.DrawBitmap(solType, 0, 0, m_paintPosType);
                    }

                    // Bar state: with the profile's correction device connected, Unknown or
                    // Navigated gives 50 (only RTK2 coloured) and a code or phase solution gives
                    // 100. Without a connected profile device the state is 0.
                    if ((GNSSMeasurementEngine.ProfileManager.CurrentProfile != null) && GNSSMeasurementEngine.ProfileManager.CurrentProfile.Device.IsConnected())
                    {
                        if (eSolType == GNSSSolutionType.Unknown || eSolType == GNSSSolutionType.Navigated)
                        {
                            UpdateRTKConnectionState(50);
                        }
                        else
                        {
                            UpdateRTKConnectionState(100);
                        }
                    }
                    else
                    {
                        UpdateRTKConnectionState(0);
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Colours the bars of the two RTK buttons: at 0 both are white, at 50 only RTK2 takes the
        /// correction-flow colour, and at 100 both do. Any other value changes nothing. It returns
        /// early until UpdateRTKImage has created the bitmaps.
        /// </summary>
        private void UpdateRTKConnectionState(UInt16 unState)
        {
            try
            {
                if (m_bmpRTK1 == null)
                    return;

                Android.Graphics.Color corrDataFlowColor = Android.Graphics.Color.ParseColor("#ff40e0e0");

                if (unState == 0)
                {
                    // The returned bitmap is not needed here, because the bar has already been
                    // drawn into the passed bitmap's pixels.
                    DrawLineToRTKBitmap(m_bmpRTK1, SKColors.White);
                    DrawLineToRTKBitmap(m_bmpRTK2, SKColors.White);
                }
                else if (unState == 50)
                {
                    DrawLineToRTKBitmap(m_bmpRTK1, SKColors.White);
                    DrawLineToRTKBitmap(m_bmpRTK2, new SKColor(corrDataFlowColor.R, corrDataFlowColor.G, corrDataFlowColor.B));
                }
                else if (unState == 100)
                {
                    DrawLineToRTKBitmap(m_bmpRTK1, new SKColor(corrDataFlowColor.R, corrDataFlowColor.G, corrDataFlowColor.B));
                    DrawLineToRTKBitmap(m_bmpRTK2, new SKColor(corrDataFlowColor.R, corrDataFlowColor.G, corrDataFlowColor.B));
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Creates the two RTK button bitmaps on the first call and clears them. It then draws the
        /// icon for the profile type at 70% size, centred horizontally, and finally the bars for
        /// the engine's current RTK link state. A profile type not listed returns after clearing,
        /// leaving both buttons empty.
        /// </summary>
        private void UpdateRTKImage(RealtimeProfileType eProfileType)
        {
            try
            {
                int nSize = dp2px(60);

                if (m_bmpRTK1 == null)
                {
                    m_paintRTK = new Paint();

                    // Draws a line
                    m_paintRTK.StrokeWidth = 5;
                    m_paintRTK.SetStyle(Paint.Style.Stroke);

                    m_bmpRTK1 = Bitmap.CreateBitmap(nSize, nSize, Bitmap.Config.Argb8888);
                    m_bmpRTK2 = Bitmap.CreateBitmap(nSize, nSize, Bitmap.Config.Argb8888);

                    m_canvasRTK1 = new Canvas(m_bmpRTK1);
                    m_canvasRTK2 = new Canvas(m_bmpRTK2);

                    m_ServiceNotificationView.SetImageViewBitmap(Resource.Id.btnRTK, m_bmpRTK1);
                    m_ServiceNotificationView.SetImageViewBitmap(Resource.Id.btnRTK2, m_bmpRTK2);
                }

                m_canvasRTK1.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
                m_canvasRTK2.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);

                int nResId = 0;
                switch (eProfileType)
                {
                    case RealtimeProfileType.SBAS:
                        nResId = Resource.Drawable.gnss_rtk_sbas;
                        break;
                    case RealtimeProfileType.Radio:
                        nResId = Resource.Drawable.gnss_rtk_radio;
                        break;
                    case RealtimeProfileType.DialUp:
                        nResId = Resource.Drawable.gnss_rtk_dialup;
                        break;
                    case RealtimeProfileType.Internet:
                        nResId = Resource.Drawable.gnss_rtk_internet;
                        break;
                    default:
                        return;
                }

                // At density 2, nSize is 120 and the icon 84 px, drawn at x = (120 - 84) / 2 = 18
                // and y = 7. That leaves the lower part free for the bar at 82.5% of the height.
                int nInnerSize = (int)(nSize * 0.7);
                Bitmap icon = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, nResId), nInnerSize, nInnerSize, true);
                m_canvasRTK1.DrawBitmap(icon, (nSize - nInnerSize) / 2, (float)7, m_paintRTK);
                m_canvasRTK2.DrawBitmap(icon, (nSize - nInnerSize) / 2, (float)7, m_paintRTK);

                if (m_SurveyEngine != null)
                {
                    // Casting the engine to IGNSSRealtimeCorrections gives the current link state:
                    // connected shows 100, otherwise 0.
                    UpdateRTKConnectionState(((IGNSSRealtimeCorrections)m_SurveyEngine).IsConnected() ? (UInt16)100 : (UInt16)0);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Shared handling after the receiver connects, whether the antenna thread, a device change
        /// or a connect event found it. It records the device name and hooks position and satellite
        /// events. With SurveyProGNSS it posts a framework notice, and with SurveyPro it starts
        /// NMEA logging; in the foreground it also seeds the satellite counts and refreshes the
        /// notification. Last, it re-arms RTK auto-connect from the current profile.
        /// </summary>
        private void OnSurveyDeviceConnected()
        {
            // The name falls back to the sensor type. The stored value is reused later in
            // connection-error messages.
            m_strDeviceName = m_SurveyDevice.Name;
            if (string.IsNullOrEmpty(m_strDeviceName))
            {
                m_strDeviceName = ((IGNSSDevice)m_SurveyDevice).SensorType.ToString();
            }

            ConnectSurveyDeviceEvents(m_SurveyDevice);

            // Show notification if we're running a licensed version
            if (IsLicensed(ProductType.SurveyProGNSS))
            {
                String strName = m_SurveyDevice.Name;
                if (string.IsNullOrEmpty(strName))
                {
                    strName = ((IGNSSDevice)m_SurveyDevice).SensorType.ToString();
                }

                String strMessage = String.Format(Strings.NfAntennaConnectMsg, strName);
                Framework.NotificationManager.GetInstance().Add(new Framework.Notification(Strings.NfAntennaConnectTitle, strMessage));
            }

            if (IsLicensed(ProductType.SurveyPro))
            {
                (m_SurveyDevice as INMEAMessagingSystem).StartLogging();
                (m_SurveyDevice as INMEAMessagingSystemEvents).OnNewNMEAMessage += INMEAMessagingSystemEvents_OnNewNMEAMessage;

                if (m_bStartedInForeground)
                {
                    // The array length is (int)GNSSSystem.All, so each system value from 1 to
                    // All-1 maps to index value-1 and the last slot holds the total.
                    m_arrNumSats = new int[(int)GNSSSystem.All];
                    m_nIndexOfSatSysToDisplay = 0;
                    m_lstSupportedSatelliteSystems = new List<GNSSSystem>();
                    IGNSSSatelliteInfoSystem satInfoSystem = m_SurveyDevice as IGNSSSatelliteInfoSystem;
                    GNSSSystemFlag sys = ((IGNSSDevice)m_SurveyDevice).SupportedSatelliteSystems;
                    if ((sys & GNSSSystemFlag.GPS) == GNSSSystemFlag.GPS)
                    {
                        m_lstSupportedSatelliteSystems.Add(GNSSSystem.GPS);
                        m_arrNumSats[(int)GNSSSystem.GPS - 1] = satInfoSystem.QueryNumTrackedSatellites(GNSSSystem.GPS);
                    }

                    if ((sys & GNSSSystemFlag.Glonass) == GNSSSystemFlag.Glonass)
                    {
                        m_lstSupportedSatelliteSystems.Add(GNSSSystem.Glonass);
                        m_arrNumSats[(int)GNSSSystem.Glonass - 1] = satInfoSystem.QueryNumTrackedSatellites(GNSSSystem.Glonass);
                    }

                    if ((sys & GNSSSystemFlag.Galileo) == GNSSSystemFlag.Galileo)
                    {
                        m_lstSupportedSatelliteSystems.Add(GNSSSystem.Galileo);
                        m_arrNumSats[(int)GNSSSystem.Galileo - 1] = satInfoSystem.QueryNumTrackedSatellites(GNSSSystem.Galileo);
                    }

                    if ((sys & GNSSSystemFlag.BeiDou) == GNSSSystemFlag.BeiDou)
                    {
                        m_lstSupportedSatelliteSystems.Add(GNSSSystem.BeiDou);
                        m_arrNumSats[(int)GNSSSystem.BeiDou - 1] = satInfoSystem.QueryNumTrackedSatellites(GNSSSystem.BeiDou);
                    }

                    // Add the SBAS entry at the end of the list since we don't show it
                    m_lstSupportedSatelliteSystems.Add(GNSSSystem.SBAS);
                    // SBAS is appended last, so the display cycle reaches it after the other
                    // supported systems.
                    m_arrNumSats[(int)GNSSSystem.SBAS - 1] = satInfoSystem.QueryNumTrackedSatellites(GNSSSystem.SBAS);

                    // Sums every slot except the last, which is the total itself; GPS 9, Glonass 6
                    // and SBAS 2 with the others at 0 give 17. The total slot starts at 0 in the
                    // fresh array, so nothing is counted twice.
                    for (int i = 0; i < m_arrNumSats.Length - 1; i++)
                    {
                        m_arrNumSats[(int)GNSSSystem.All - 1] += m_arrNumSats[i];
                    }

                    // The timer starts only here, so system rotation and time refreshes run only
                    // while a receiver is connected in the foreground.
                    m_ServiceNotificationTimer.Start();

                    String strMessage = String.Format(Strings.NfAntennaConnectMsg, m_strDeviceName);
                    // The ticker text is set for this one post and cleared after
                    // UpdateNotificationView, so later refreshes don't repeat it.
                    m_ServiceNotification.TickerText = new Java.Lang.StringBuffer(strMessage);

                    Android.App.NotificationManager notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
                    // Removes any connection-error notification left under ID 2.
                    notificationManager.Cancel(m_nServiceNotificationID2);

                    IGNSSPositioningSystem positioning = m_SurveyDevice as IGNSSPositioningSystem;

                    // The cast assumes the device is an IGNSSPositioningSystem; otherwise
                    // positioning is null and this line throws.
                    UpdatePositionType(positioning.PositionType);
                    UpdatePositionAccuracy(positioning.StdDevPosition);
                    UpdateSatellites();

                    UpdateNotificationView();
                    m_ServiceNotification.TickerText = null;
                }
            }

            // Auto-Connect to RTK corrections
            IRealtimeProfile rtProfile = GNSSMeasurementEngine.ProfileManager.CurrentProfile;
            // Without a current profile, the previous auto-connect flag is kept.
            if (rtProfile != null)
            {
                m_bAutoConnectRTK = rtProfile.Auto;
            }
        }

        /// <summary>
        /// Undoes OnSurveyDeviceConnected. It unhooks the position, satellite and NMEA events,
        /// posts a disconnect notice with SurveyProGNSS and stops the timer. In the foreground it
        /// also drops the satellite data so the next redraw shows dashes. It does not redraw
        /// anything itself.
        /// </summary>
        private void OnSurveyDeviceDisconnected()
        {
            DisconnectSurveyDeviceEvents(m_SurveyDevice);

            // Show notification if we're running a licensed version
            if (IsLicensed(ProductType.SurveyProGNSS))
            {
                String strName = m_SurveyDevice.Name;
                if (string.IsNullOrEmpty(strName))
                {
                    strName = ((IGNSSDevice)m_SurveyDevice).SensorType.ToString();
                }

                String strMessage = String.Format(Strings.NfAntennaDisconnectMsg, strName);
                Framework.NotificationManager.GetInstance().Add(new Framework.Notification(Strings.NfAntennaDisconnectTitle, strMessage));
            }

            (m_SurveyDevice as INMEAMessagingSystemEvents).OnNewNMEAMessage -= INMEAMessagingSystemEvents_OnNewNMEAMessage;

            // The timer exists only once SetupNotificationView has run.
            if (m_ServiceNotificationTimer != null)
            {
                m_ServiceNotificationTimer.Stop();
            }

            if (m_bStartedInForeground)
            {
                // No longer have valid data for satellites
                m_arrNumSats = null;
                m_nIndexOfSatSysToDisplay = -1;
                m_lstSupportedSatelliteSystems = null;
            }
        }

        /// <summary>
        /// Hooks six position and satellite handlers on the current m_SurveyDevice; the casts
        /// assume it implements both event interfaces. DisconnectSurveyDeviceEvents removes the
        /// same six handlers.
        /// </summary>
        private void ConnectSurveyDeviceEvents(ISurveyDevice SurveyDevice)
        {
            if (SurveyDevice != null)
            {
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnNewPosition += IGNSSPositioningSystemEvents_OnNewPosition;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionLost += IGNSSPositioningSystemEvents_OnPositionLost;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionTypeChanged += IGNSSPositioningSystemEvents_OnPositionTypeChanged;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionAccuracyChanged += IGNSSPositioningSystemEvents_OnPositionAccuracyChanged;

                (m_SurveyDevice as IGNSSSatelliteInfoSystemEvents).OnSatellitesInfoChanged += IGNSSSatelliteInfoSystemEvents_OnSatellitesInfoChanged;
                (m_SurveyDevice as IGNSSSatelliteInfoSystemEvents).OnTrackedSatellitesChanged += IGNSSSatelliteInfoSystemEvents_OnTrackedSatellitesChanged;
            }
        }

        private void DisconnectSurveyDeviceEvents(ISurveyDevice SurveyDevice)
        {
            if (SurveyDevice != null)
            {
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnNewPosition -= IGNSSPositioningSystemEvents_OnNewPosition;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionLost -= IGNSSPositioningSystemEvents_OnPositionLost;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionTypeChanged -= IGNSSPositioningSystemEvents_OnPositionTypeChanged;
                (m_SurveyDevice as IGNSSPositioningSystemEvents).OnPositionAccuracyChanged -= IGNSSPositioningSystemEvents_OnPositionAccuracyChanged;

                (m_SurveyDevice as IGNSSSatelliteInfoSystemEvents).OnSatellitesInfoChanged -= IGNSSSatelliteInfoSystemEvents_OnSatellitesInfoChanged;
                (m_SurveyDevice as IGNSSSatelliteInfoSystemEvents).OnTrackedSatellitesChanged -= IGNSSSatelliteInfoSystemEvents_OnTrackedSatellitesChanged;
            }
        }

        /// <summary>
        /// Always detaches from the previous profile's device first, so the handlers are never
        /// attached to two devices. The new profile is stored only if it has a device; otherwise
        /// m_rtProfile stays null.
        /// </summary>
        private void ConnectRealtimeDeviceEvents(IRealtimeProfile rtProfile)
        {
            DisconnectRealtimeDeviceEvents();
            if ((rtProfile != null) && (rtProfile.Device != null))
            {
                m_rtProfile = rtProfile;
                IRealtimeDeviceEvents rtSource = (IRealtimeDeviceEvents)rtProfile.Device;
                rtSource.OnConnected += IRealtimeDeviceEvents_OnConnected;
                rtSource.OnConnecting += IRealTimeDeviceEvents_OnConnecting;
                rtSource.OnDisconnected += IRealtimeDeviceEvents_OnDisconnected;
                rtSource.OnConnectionError += IRealtimeDeviceEvents_OnConnectionError;
                // The correction-data handlers are hooked only with SurveyProGNSS, and the
                // matching unhook repeats the same license check.
                if (IsLicensed(ProductType.SurveyProGNSS))
                {
                    rtSource.OnCorrectionDataLost += IRealtimeDeviceEvents_OnCorrectionDataLost;
                    rtSource.OnCorrectionDataReceived += IRealtimeDeviceEvents_OnCorrectionDataReceived;
                }
            }
        }

        private void DisconnectRealtimeDeviceEvents()
        {
            if ((m_rtProfile != null) && (m_rtProfile.Device != null))
            {
                IRealtimeDeviceEvents rtSource = (IRealtimeDeviceEvents)m_rtProfile.Device;
                rtSource.OnConnected -= IRealtimeDeviceEvents_OnConnected;
                rtSource.OnConnecting -= IRealTimeDeviceEvents_OnConnecting;
                rtSource.OnDisconnected -= IRealtimeDeviceEvents_OnDisconnected;
                rtSource.OnConnectionError -= IRealtimeDeviceEvents_OnConnectionError;
                if (IsLicensed(ProductType.SurveyProGNSS))
                {
                    rtSource.OnCorrectionDataLost -= IRealtimeDeviceEvents_OnCorrectionDataLost;
                    rtSource.OnCorrectionDataReceived -= IRealtimeDeviceEvents_OnCorrectionDataReceived;
                }
            }
            // Cleared in every case, so GetNameForCorrectionSource needs a profile with a device
            // to have been connected again first.
            m_rtProfile = null;
        }

        /// <summary>
        /// Runs on a thread-pool thread every 5 s. With more than one supported system it advances
        /// the displayed system in a cycle: with [GPS, Glonass, SBAS] the index goes 0, 1, 2, 0. It
        /// then re-posts the notification, which refreshes its time.
        /// </summary>
        private void ServiceNotificationTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    // Show next system in num tracked satellites view
                    if ((m_lstSupportedSatelliteSystems != null) && (m_lstSupportedSatelliteSystems.Count > 1))
                    {
                        m_nIndexOfSatSysToDisplay++;
                        if (m_nIndexOfSatSysToDisplay >= m_lstSupportedSatelliteSystems.Count)
                        {
                            m_nIndexOfSatSysToDisplay = 0;
                        }
                        UpdateSatellites();
                    }
                }

                // Update time on notification
                UpdateNotificationView();
            }
            catch (Exception except)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", except.Message, except.StackTrace);
            }
        }

        /// <summary>
        /// Stops the service when its task is removed; OnDestroy then does the cleanup.
        /// </summary>
        public override void OnTaskRemoved(Intent rootIntent)
        {
            try
            {
                StopSelf();
                base.OnTaskRemoved(rootIntent);
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        #region Overrides

        /// <summary>
        /// Registers three receivers on the application context: one for notification button
        /// actions, and one for location provider changes, a LocationStateManager built with this
        /// service. A third, for screen on/off, is added only where SystemInfo.IsZeno20() is true.
        /// OnDestroy unregisters the same set.
        /// </summary>
        public override void OnCreate()
        {
            try
            {
                base.OnCreate();

                // Register for Notification Events
                IntentFilter notFilter = new IntentFilter();
                m_notificationEventHandler = new NotificationEventHandler(this);

                notFilter.AddAction(ActionConnectDisconnectRTK);
                notFilter.AddAction(ActionShowGNSSAntennaSettings);
                // Registered on the application context, so the unregistering in OnDestroy uses
                // that same context.
                Android.App.Application.Context.RegisterReceiver(m_notificationEventHandler, notFilter);

                // Register for Location State Changes
                IntentFilter stateFilter = new IntentFilter();
                stateFilter.AddAction(Android.Locations.LocationManager.ProvidersChangedAction);

                m_LocationStateMgr = new LocationStateManager(this);
                Android.App.Application.Context.RegisterReceiver(m_LocationStateMgr, stateFilter);

                // Register for Screen Events
                if (SystemInfo.IsZeno20())
                {
                    IntentFilter screenFilter = new IntentFilter();
                    screenFilter.AddAction(Intent.ActionScreenOn);
                    screenFilter.AddAction(Intent.ActionScreenOff);

                    m_ZenoPowerMgr = new ZenoPowerManager();
                    Android.App.Application.Context.RegisterReceiver(m_ZenoPowerMgr, screenFilter);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Stops the engine first, then signals the antenna thread to end, unregisters the
        /// receivers and shuts down the mock location provider. The finally block resets the flags
        /// even if a step throws. The thread is signalled, not joined.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();

                StopService();

                if (m_arrEvents != null)
                {
                    // StopThread wakes WaitAny and ends the loop; a thread in the middle of an
                    // attempt finishes that pass first.
                    m_arrEvents[(int)SyncEvent.StopThread].Set();
                }

                // Unregister for Notification Events
                if (m_notificationEventHandler != null)
                {
                    Android.App.Application.Context.UnregisterReceiver(m_notificationEventHandler);
                }

                // Unregister for Location State Changes
                if (m_LocationStateMgr != null)
                {
                    Android.App.Application.Context.UnregisterReceiver(m_LocationStateMgr);
                }

                // Unregister for Screen Events
                if (SystemInfo.IsZeno20())
                {
                    if (m_ZenoPowerMgr != null)
                    {
                        Android.App.Application.Context.UnregisterReceiver(m_ZenoPowerMgr);
                    }
                }

                if (m_mockLocationProvider != null)
                {
                    m_mockLocationProvider.Shutdown();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            finally
            {
                m_bAutoConnectRTK = false;
                m_bStartedInForeground = false;
            }
        }

        /// <summary>
        /// Each bind gets a new stub wrapping this service; on failure the error is logged and null
        /// is returned.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            try
            {
                Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "AlrinorLocationService::OnBind");
                return new AlrinorLocationServiceStub(this);
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Sticky asks Android to recreate the service after it has been killed. StartService
        /// ignores repeated calls, but a new MockLocationProvider is assigned on every start
        /// command when SystemInfo.IsZeno20() is false.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Android.Util.Log.WriteLine(LogPriority.Debug, GetType().Name, "ALRINOR.Zeno.AlrinorLocationService started.");
            StartService();

            if (!SystemInfo.IsZeno20())
            {
                m_mockLocationProvider = new MockLocationProvider(this);
            }

            return StartCommandResult.Sticky;
        }

        #endregion Overrides

        #region SurveyDevice event handler
        /// <summary>
        /// A receiver that connects while location is off is disconnected at once; otherwise it is
        /// handled like any other connect.
        /// </summary>
        private void ISurveyDeviceEvents_OnSurveyDeviceConnected()
        {
            try
            {
                if (!SystemInfo.IsLocationEnabled())
                {
                    m_SurveyDevice.Disconnect();
                }
                else
                {
                    OnSurveyDeviceConnected();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        private void ISurveyDeviceEvents_OnSurveyDeviceDisconnected()
        {
            try
            {
                OnSurveyDeviceDisconnected();
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Connection loss only wakes the antenna thread, which finds the device disconnected and
        /// starts reconnecting.
        /// </summary>
        private void ISurveyDeviceEvents_OnSurveyDeviceConnectionLost()
        {
            try
            {
                m_arrEvents[(int)SyncEvent.ResumeThread].Set();
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (SurveyDevice event handler)

        #region SurveyEngine event handler
        /// <summary>
        /// Swaps devices. It unhooks the old device's connection events, adopts the new device,
        /// runs the connect handling if it is already connected, and wakes the antenna thread,
        /// which hooks the connection events for the new device in its finally block.
        /// </summary>
        private void ISurveyEngineEvents_OnSurveyDeviceChanged(ISurveyDevice NewDevice)
        {
            try
            {
                if (m_SurveyDevice is ISurveyDeviceEvents)
                {
                    (m_SurveyDevice as ISurveyDeviceEvents).OnConnected -= ISurveyDeviceEvents_OnSurveyDeviceConnected;
                    (m_SurveyDevice as ISurveyDeviceEvents).OnDisconnected -= ISurveyDeviceEvents_OnSurveyDeviceDisconnected;
                }

                if (m_SurveyDevice is ISurveyDeviceEvents2)
                {
                    (m_SurveyDevice as ISurveyDeviceEvents2).OnConnectionLost -= ISurveyDeviceEvents_OnSurveyDeviceConnectionLost;
                }

                m_SurveyDevice = NewDevice;
                if (m_SurveyDevice != null && m_SurveyDevice.IsConnected())
                {
                    // Runs the connect handling now, since the antenna thread only connects
                    // devices that are not already connected.
                    OnSurveyDeviceConnected();
                }
                m_arrEvents[(int)SyncEvent.ResumeThread].Set();
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (SurveyEngine event handler)

        #region INMEAMessagingSystem event handler
        /// <summary>
        /// Forwards each NMEA sentence first to the service event handlers and then to the NMEA
        /// listeners. Every recipient has its own try block, so one failing client doesn't stop the
        /// others.
        /// </summary>
        private void INMEAMessagingSystemEvents_OnNewNMEAMessage(INMEAMessage NMEA)
        {
            // Send Position Info to registered Listeners
            try
            {
                if (m_dicServiceEventHandlers != null)
                {
                    foreach (KeyValuePair<int, Com.Alrinor.Zeno.IAlrinorLocationServiceEvents> handler in m_dicServiceEventHandlers)
                    {
                        try
                        {
                            string message = NMEA.Message;
                            // A sentence with the combined "GN" talker ID reaches these handlers
                            // with talker ID "GP": the message object itself is changed and its
                            // text read again. Because the shared object changes, the listener
                            // loop below also gets the rewritten text once any handler ran, and
                            // later handlers in this loop see "GP" and skip the rewrite.
                            if (message.StartsWith("$GN"))
                            {
                                (NMEA as ALRINOR.Zeno.GNSS.NMEA.NMEAMessage).TalkerID = "GP";
                                message = NMEA.Message;
                            }

                            handler.Value.OnNMEAMessage(message);
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", ex.Message, ex.StackTrace);
            }

            try
            {
                if (m_lstNmeaMsgListeners != null)
                {
                    string message = NMEA.Message;
                    foreach (Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener in m_lstNmeaMsgListeners)
                    {
                        try
                        {
                            listener.OnNMEAMessage(message);
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (INMEAMessagingSystem event handler)

        #region IGNSSPositioningSystem event handler

        /// <summary>
        /// Sends a new fix to the event handlers in degrees with the antenna height added, starts
        /// one RTK auto-connect if it is armed, and pushes the fix to the mock location provider.
        /// It then sends position stubs to the listeners. The two parts are guarded separately, so
        /// a failure in the first doesn't skip the listener loop.
        /// </summary>
        private void IGNSSPositioningSystemEvents_OnNewPosition(ALRINOR.Zeno.GNSS.IGNSSPosition pos)
        {
            // Send Location to external devices
            try
            {
                if (m_dicServiceEventHandlers != null)
                {
                    // Handlers receive the height plus the antenna height, so 312.40 m + 1.80 m
                    // gives 314.20 m. The listener stubs below carry pos.Height alone. The sum is
                    // computed once for all handlers.
                    double dHeight = pos.Height + (m_SurveyDevice as IGNSSPositioningSystem).AntennaHeight;
                    foreach (KeyValuePair<int, Com.Alrinor.Zeno.IAlrinorLocationServiceEvents> handler in m_dicServiceEventHandlers)
                    {
                        try
                        {
                            // Latitude comes before longitude, both in degrees; two zeros and the
                            // 2D standard deviation as a float fill the remaining parameters.
                            handler.Value.OnPositionChanged(
                                pos.Latitude * m_dRadToDegree, pos.Longitude * m_dRadToDegree,
                                dHeight,
                                0, 0, (float)((IGNSSPositionQuality)pos).StdDevPos2D);
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }

                if (m_bAutoConnectRTK)
                {
                    // Connecting runs on a separate task so that this event handler does not wait
                    // for it. The flag is cleared right after the task starts, so later fixes
                    // start no further attempts until something re-arms it.
                    new System.Threading.Tasks.Task(() =>
                    {
                        try
                        {
                            IGNSSRealtimeCorrections rtsys = (IGNSSRealtimeCorrections)m_SurveyEngine;
                            if (!rtsys.IsConnected())
                            {
                                rtsys.Connect();
                            }
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }).Start();
                    m_bAutoConnectRTK = false;
                }

                if (m_mockLocationProvider != null)
                {
                    // Every fix also goes to the mock location provider when one exists, which is
                    // when SystemInfo.IsZeno20() was false at start.
                    m_mockLocationProvider.PushLocation(pos);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }

            // Send Position Info to registered Listeners
            try
            {
                if (m_lstPositionListeners != null)
                {
                    foreach (Com.Alrinor.Zeno.IAlrinorPositionListener listener in m_lstPositionListeners)
                    {
                        try
                        {
                            // Builds a new stub per listener for every fix; its height excludes
                            // the antenna height.
                            listener.OnPositionChanged((Com.Alrinor.Zeno.IAlrinorPosition)new AlrinorPositionStub(pos));
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// While in the foreground, redraws the notification in its no-position state, then calls
        /// OnPositionLost on each position listener. OnLocationProviderDisabled also uses this
        /// method.
        /// </summary>
        private void IGNSSPositioningSystemEvents_OnPositionLost()
        {
            // Update notification ui
            try
            {
                if (m_bStartedInForeground)
                {
                    // Unknown clears the solution image when no receiver is connected, and NaN
                    // clears the accuracy image.
                    UpdatePositionType(GNSSSolutionType.Unknown);
                    UpdatePositionAccuracy(Double.NaN);
                    UpdateSatellites();

                    UpdateNotificationView();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }

            // Send Position Info to registered Listeners
            try
            {
                if (m_lstPositionListeners != null)
                {
                    foreach (Com.Alrinor.Zeno.IAlrinorPositionListener listener in m_lstPositionListeners)
                    {
                        try
                        {
                            listener.OnPositionLost();
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        private void IGNSSPositioningSystemEvents_OnPositionTypeChanged(GNSSSolutionType PositionType)
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    UpdatePositionType(PositionType);

                    UpdateNotificationView();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        private void IGNSSPositioningSystemEvents_OnPositionAccuracyChanged(double PositionAccuracy)
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    UpdatePositionAccuracy(PositionAccuracy);

                    UpdateNotificationView();
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (IGNSSPositioningSystem event handler)

        #region IGNSSSatelliteInfoSystem event handler
        /// <summary>
        /// Copies the satellite list into the four parallel arrays and sends them to the event
        /// handlers and the satellite listeners. It is skipped entirely when neither collection
        /// exists. Any exception outside the per-recipient blocks is swallowed without logging.
        /// </summary>
        private void IGNSSSatelliteInfoSystemEvents_OnSatellitesInfoChanged(IEnumerable<IGNSSSatelliteInfo> Satellites)
        {
            try
            {
                if ((m_dicServiceEventHandlers != null) || (m_lstSatSystemListeners != null))
                {
                    int i = 0;
                    // Satellites is enumerated twice, once for Count and once in the foreach; both
                    // passes must yield the same items for index i to stay in range.
                    int nCount = Satellites.Count();
                    // With an unchanged count the arrays are reused, so recipients get the same
                    // array objects on each call, overwritten in place.
                    if ((m_arrPrn == null) || (m_arrPrn.Count() != nCount))
                    {
                        m_arrPrn = new int[nCount];
                        m_arrSnr = new float[nCount];
                        m_arrAzimuth = new float[nCount];
                        m_arrElevation = new float[nCount];
                    }

                    foreach (IGNSSSatelliteInfo sat in Satellites)
                    {
                        // Prn
                        m_arrPrn[i] = sat.SatelliteNr;
                        m_arrSnr[i] = sat.SignalNoiseRatio;
                        m_arrAzimuth[i] = sat.Azimuth;
                        m_arrElevation[i] = sat.Elevation;
                        i++;
                    }

                    if (m_dicServiceEventHandlers != null)
                    {
                        foreach (KeyValuePair<int, Com.Alrinor.Zeno.IAlrinorLocationServiceEvents> handler in m_dicServiceEventHandlers)
                        {
                            try
                            {
                                handler.Value.OnSatellitesChanged(nCount, m_arrPrn, m_arrSnr, m_arrElevation, m_arrAzimuth, Int32.MaxValue, Int32.MaxValue, Int32.MaxValue);
                            }
                            catch (Exception e)
                            {
                                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                            }
                        }
                    }

                    if (m_lstSatSystemListeners != null)
                    {
                        try
                        {
                            foreach (Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener in m_lstSatSystemListeners)
                            {
                                try
                                {
                                    listener.OnSatellitesChanged(nCount, m_arrPrn, m_arrSnr, m_arrElevation, m_arrAzimuth);
                                }
                                catch (Exception e)
                                {
                                    Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
                        }
                    }
                }
            }
            catch
            {
                // Don't worry
            }
        }

        /// <summary>
        /// Updates one system's count and the total, then redraws. Only system values from 1 to
        /// All-1 are accepted, so the total slot can never be written as a system. The total is the
        /// sum of the positive counts only; [9, 6, -1, 0, 2] gives 17.
        /// </summary>
        private void IGNSSSatelliteInfoSystemEvents_OnTrackedSatellitesChanged(ALRINOR.Zeno.GNSS.GNSSSystem System, int nNumSatellites)
        {
            try
            {
                if (m_bStartedInForeground && (m_arrNumSats != null))
                {
                    int sys = (int)System;
                    if (sys > 0 && sys <= (int)GNSSSystem.All - 1)
                    {
                        m_arrNumSats[sys - 1] = nNumSatellites;
                        m_arrNumSats[(int)GNSSSystem.All - 1] = m_arrNumSats.Take(m_arrNumSats.Length - 1).Where(x => x > 0).Sum();
                        UpdateSatellites();
                        UpdateNotificationView();
                    }
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (IGNSSSatelliteInfoSystem event handler)

        #region RealtimeProfileManager event handler
        /// <summary>
        /// On a profile switch, redraws the RTK icon with the bars reset to 0, re-arms auto-connect
        /// from the new profile and moves the realtime device handlers over to it.
        /// </summary>
        private void RealtimeProfileManager_OnCurrentProfileChanged(IRealtimeProfile Profile)
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    UpdateRTKImage(Profile.Type);
                    UpdateRTKConnectionState(0);
                    UpdateNotificationView();
                }

                // Set whether or not the service is in the foreground.
                m_bAutoConnectRTK = Profile.Auto;
                ConnectRealtimeDeviceEvents(Profile);
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }
        #endregion (RealtimeProfileManager event handler)

        #region IRealtimeProfileEvents event handler
        /// <summary>
        /// When the correction link comes up, the bars show 50 until a corrected fix moves them to
        /// 100 through UpdatePositionType. The per-connection correction flags reset here.
        /// </summary>
        private void IRealtimeDeviceEvents_OnConnected()
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    UpdateRTKConnectionState(50);
                    UpdateNotificationView();
                }

                m_bCorrectionDataReceived = false;
                m_bCorrectionDataLostMsgShown = false;

                if (IsLicensed(ProductType.SurveyProGNSS))
                {
                    string strName; string strTypeName;
                    GetNameForCorrectionSource(out strName, out strTypeName);

                    string strTitle = String.Format(Strings.NfRTKConnectTitle, strTypeName);
                    string strMessage = String.Format(Strings.NfRTKConnectMsg, strName);
                    Framework.NotificationManager.GetInstance().Add(new Framework.Notification(strTitle, strMessage));
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Has no foreground check, since UpdateRTKConnectionState itself returns while the bitmaps
        /// are missing. The notification's RTK button also calls it directly.
        /// </summary>
        private void IRealTimeDeviceEvents_OnConnecting()
        {
            UpdateRTKConnectionState(50);
        }

        /// <summary>
        /// The framework notice uses strMsg when it is given and a generic message otherwise. The
        /// Android notification passes strMsg as it is, and ShowNotification posts it only in the
        /// foreground, whatever the license check here allows.
        /// </summary>
        private void IRealtimeDeviceEvents_OnConnectionError(string strMsg)
        {
            try
            {
                if (IsLicensed(ProductType.SurveyProGNSS))
                {
                    string strName; string strTypeName;
                    GetNameForCorrectionSource(out strName, out strTypeName);

                    string strTitle = String.Format(Strings.NfRTKConnectionErrorTitle, strTypeName);
                    string strMessage = string.IsNullOrEmpty(strMsg) ? String.Format(Strings.NfRTKConnectionErrorMsg, strName) : strMsg;
                    Framework.NotificationManager.GetInstance().Add(new Framework.Notification(strTitle, strMessage));
                }

                if (m_bStartedInForeground || IsLicensed(ProductType.SurveyPro))
                {
                    ShowNotification(Strings.NfNoRealtimeCorrectionsTitle, strMsg, new Intent(this, typeof(ALRINOR.Zeno.GNSS.RTKProfilesView)));
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        private void IRealtimeDeviceEvents_OnDisconnected()
        {
            try
            {
                if (m_bStartedInForeground)
                {
                    UpdateRTKConnectionState(0);
                    UpdateNotificationView();
                }

                m_bCorrectionDataReceived = false;
                m_bCorrectionDataLostMsgShown = false;

                if (IsLicensed(ProductType.SurveyProGNSS))
                {
                    string strName; string strTypeName;
                    GetNameForCorrectionSource(out strName, out strTypeName);

                    string strTitle = String.Format(Strings.NfRTKDisconnectTitle, strTypeName);
                    string strMessage = String.Format(Strings.NfRTKDisconnectMsg, strName);
                    Framework.NotificationManager.GetInstance().Add(new Framework.Notification(strTitle, strMessage));
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        private void IRealtimeDeviceEvents_OnCorrectionDataLost()
        {
            try
            {
                // Add a notification only on the first lost of data of one connect/disconnect period! Clear flag in IRealtimeDeviceEvents_OnConnected and IRealtimeDeviceEvents_OnDisconnected
                if (!m_bCorrectionDataLostMsgShown)
                {
                    m_bCorrectionDataLostMsgShown = true;
                    // The text depends on history: if data had arrived on this connection it has
                    // stopped, and otherwise none was ever received.
                    string strMessage = m_bCorrectionDataReceived ? Strings.NfRTKStoppedReceivingCorrectionsMsg : Strings.NfRTKNoCorrectionsReceivedMsg;
                    Framework.NotificationManager.GetInstance().Add(new Framework.Notification(Strings.NfRTKGPSCorrectionsTitle, strMessage));
                }

                // The bars drop to 50 on every loss, whether or not the notice was shown.
                UpdateRTKConnectionState(50);
            }
            catch (Exception e)
            {
                Android.Util.Log.WriteLine(LogPriority.Error, GetType().Name, "Msg: {0} Stack: {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Any received data re-arms the lost-data notice, so a later gap is reported again.
        /// </summary>
        private void IRealtimeDeviceEvents_OnCorrectionDataReceived(byte[] Data, int DataLength)
        {
            m_bCorrectionDataReceived = true;
            m_bCorrectionDataLostMsgShown = false;
        }

        #endregion (IRealtimeProfileEvents event handler)
    }
}
