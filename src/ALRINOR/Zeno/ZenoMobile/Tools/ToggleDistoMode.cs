/*
 * A map tool switches a Disto measuring mode on and off. It works through a view model over the
 * Disto survey engine. Execute selects the Disto survey system, builds the view model and its map
 * graphics on first use, and then toggles it. From then on, the view model's PropertyChanged
 * events drive the map: a reference station icon, and a "snapper" line from that station to an end
 * point placed on screen by compass azimuth. GNSS measurements, long-press dragging and project
 * closing feed back into the view model. Init must run first, because State and InitTool rely on
 * m_app and m_posSettings, which it sets.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Graphics;
using Android.Widget;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using log4net;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace ALRINOR.Zeno.ZenoMobile.Tools
{
    public partial class ToggleDistoMode : ZenoTool, IToolEvents
    {

        /// <summary>
        /// Tracker handed back from a long press. It snaps a dragged station or end point to nearby
        /// map vertices and reports when the drag ends.
        /// </summary>
        public class ReferencePointTracker : IGraphicObjectTracker
        {
            private readonly ISnappingEnvironment m_snapEnvironment;

            public ReferencePointTracker(IGraphicObject obj, IMapView mapView)
            {
                Object = obj;
                // The map view must also implement ISnappingEnvironment, or this cast throws and
                // no tracker is created.
                m_snapEnvironment = (ISnappingEnvironment)mapView;
            }

            /// <summary>
            /// Copies the handler to a local first, so a subscriber removed between the null check
            /// and the call cannot cause a null invocation.
            /// </summary>
            protected virtual void OnOnTrackingStoppedEvent(IGraphicObject e)
            {
                var handler = OnTrackingStoppedEvent;
                if (handler != null) handler(this, e);
            }

            public IGraphicObject Object { get; private set; }

            public void OnObjectMoving(IPoint pt)
            {
                try
                {
                    // The snap radius is 15 scaled by display density, so it stays the same
                    // physical size on any screen. For example, at density 2.0 the radius is 30.
                    // Only vertices are considered as snap targets.
                    m_snapEnvironment.SnapObjects(pt, 15f * Android.Content.Res.Resources.System.DisplayMetrics.Density,
                        alrinorGeometryHitType.alrinorGeometryHitTypeVertex);
                }
                catch (Exception e)
                {
                    // A failed snap is only logged at debug level, so one bad calculation does not
                    // interrupt the drag.
                    log.Debug("Error while calculating new moving point:" + e.Message,e);
                }
            }

            public void OnTrackingStopped()
            {
                // Passes the tracked object to OnTrackingStoppedEvent subscribers. OnMapLongPress
                // uses this to tell the view model that the station drag has finished.
                OnOnTrackingStoppedEvent(Object);
            }

            public event EventHandler<IGraphicObject> OnTrackingStoppedEvent;
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ICompass m_compass;
        private ILicenseInfo m_licInfo;
        private PositionSettings m_posSettings;
        /// <summary>
        /// Fixed identifier passed to the base constructor to identify this tool.
        /// </summary>
        public static Guid GUID = new Guid("{6E9C8E88-6902-44FD-9682-3500460D1FF5}");
        private IZenoMobileApplication m_appZeno;
        private ToggleDistoModeViewModel m_ViewModel;
        /// <summary>
        /// Loop flag for the snapper-line thread. Clearing it lets the thread exit after its next
        /// wake-up.
        /// </summary>
        private bool m_isSnapperLineThreadRunning;
        private IMapGraphics m_mapGraphics;
        private Thread m_moveSnapperLineThread;
        private ISimpleGraphicObject m_referenceStation;
        /// <summary>
        /// Screen size in pixels, captured once in InitTool. Snapper end points and the fallback
        /// station position are placed relative to it.
        /// </summary>
        private Point m_screenDimensions;
        private ISimpleGraphicObject m_snapperEndPoint;
        /// <summary>
        /// Signalled on each LastAzimuth change to wake the snapper-line thread. As an
        /// AutoResetEvent, it releases one waiting pass per Set.
        /// </summary>
        private AutoResetEvent m_snapperLineAutoResetEvent;
        private ISimpleGraphicObject m_snapperLineContainer;
        private IProject m_project;

        public ToggleDistoMode()
            : base(GUID, Strings.ToggleDistoModeToolName, string.Empty, string.Empty, Strings.ToggleDistoModeTooltip,
                Resource.Drawable.measuremode_icon)
        {
        }
 
        public override ToolState State
        {
            // The licence is queried lazily on the first read. A handler then re-queries it and
            // re-raises the state when a ZenoMobileApp licence is added later.
            get
            {
                if (m_licInfo == null)
                {
                    m_licInfo = LicenseManager.GetInstance().QueryLicense(ProductType.ZenoMobileApp);
                    LicenseManager.GetInstance().OnLicenseAdded += delegate (ProductType eProductType)
                    {
                        if (eProductType == ProductType.ZenoMobileApp)
                        {
                            m_licInfo = LicenseManager.GetInstance().QueryLicense(ProductType.ZenoMobileApp);
                            if (OnStateChanged != null) OnStateChanged(State);
                        }
                    };
                }
                // A missing, expired or Lite licence disables the tool, whatever the mode's
                // current state.
                if (m_licInfo == null || m_licInfo.IsExpired() || m_licInfo.Edition == EditionType.Lite)
                    return ToolState.Disabled;
                // When the mode is not running, the tool can be pressed only while position
                // streaming is off. A running mode reports Pressed.
                if (m_ViewModel == null || !m_ViewModel.IsActive)
                {
                    if (!m_posSettings.Streaming.IsActive) return ToolState.Enabled;
                    return ToolState.Disabled;
                }
                return ToolState.Pressed;
            }
        }

        #region ToolEvents

        public event ToolEvents.OnStateChangedEventHandler OnStateChanged;
        public event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;

        #endregion

        public override void Init(IApplication app)
        {
            m_app = app;
            m_appZeno = (IZenoMobileApplication)app;
            m_posSettings = (PositionSettings)m_app.SystemSettings.Get(PositionSettings.Name);
            // Tracks the streaming IsActive property and pushes Disabled when streaming starts and
            // Enabled when it stops. Other property names are ignored.
            m_posSettings.Streaming.OnPropertyChanged += delegate (IProperty prop)
            {
                try
                {
                    // Compares against the name taken from the property expression rather than a
                    // literal, so a rename of IsActive keeps this check valid.
                    if (prop.Name == PropertySet.GetPropertyName<PositionSettings.StreamingSettings>(x => x.IsActive))
                    {
                        var e = OnStateChanged;
                        if (e != null)
                        {
                            OnStateChanged(((PositionSettings.StreamingSettings)prop.PropertySet).IsActive ? ToolState.Disabled :
                                ToolState.Enabled);
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            };
        }

        public override void Execute()
        {
            try
            {
                // The app's active survey system is switched to Disto before toggling. Disable
                // sets it back to null.
                m_appZeno.SurveySystem =
                    ((ISurveySystemContainer)m_app).GetSurveySystemByClsid(ALRINOR.Zeno.Disto.DistoSurveySystem.Clsid);

                // InitTool runs only when no view model exists: on the first toggle, after a
                // failed start, or after a project close.
                if (this.m_ViewModel == null)
                {
                    InitTool();
                }

                // Enable and Disable on the view model raise IsActive. The listener reacts to that
                // by showing or removing the snapper line and wiring map, GNSS and project events.
                if (this.m_ViewModel.IsActive == true)
                {
                    this.m_ViewModel.Disable();
                }
                else
                {
                    this.m_ViewModel.Enable();
                }

                if (OnStateChanged != null) OnStateChanged(State);
            }
            catch (Exception e)
            {
                // On any failure the view model is disabled and discarded, so the next Execute
                // rebuilds everything through InitTool.
                log.Error(e);
                log.Debug("error while starting disto mode - disabling it again");
                if (this.m_ViewModel != null)
                    this.m_ViewModel.Disable();
                this.m_ViewModel = null;
            }
        }
        /// <summary>
        /// Creates the view model on the first toggle, over the Disto survey system's engine and
        /// a reference station with its map images, shows the station icon and follows its
        /// changes.
        /// </summary>
        private void InitTool()
        {
            var distoEngine = (ALRINOR.Zeno.Disto.ISurveyEngineDisto)((ISurveySystemContainer)m_app).GetSurveySystemByClsid(ALRINOR.Zeno.Disto.DistoSurveySystem.Clsid).Engine;
            var referenceStation = new ToggleDistoModeController.ReferenceStation()
            {
                m_strGreenRefereneStationImage = SysUtil.GetImageFile(SurveyEngines.Resource.Drawable.disto_s910_on_map_green, "Icons/disto_s910_on_map_green.png"),
                m_strRedGnssReferenceStationImage = SysUtil.GetImageFile(SurveyEngines.Resource.Drawable.disto_s910_on_map_red_hand, "Icons/disto_s910_on_map_red_hand.png"),
                m_strRedReferenceStationImage = SysUtil.GetImageFile(SurveyEngines.Resource.Drawable.disto_s910_on_map_red, "Icons/disto_s910_on_map_red.png"),
                m_strReferenceStationImage = SysUtil.GetImageFile(SurveyEngines.Resource.Drawable.disto_s910_on_map_green_handSized, "Icons/disto_s910_on_map_green_handSized.png")
            };
            // The view model must exist before the listener is attached and before the icon reads
            // ReferenceStationImage from it.
            m_ViewModel = new ToggleDistoModeViewModel(distoEngine, referenceStation);
            m_mapGraphics = cast<IMapGraphics>.obj(m_appZeno.Map);
            m_screenDimensions = new Point(Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels, Android.Content.Res.Resources.System.DisplayMetrics.HeightPixels);
            // The listener is attached before the icon is initialised. The
            // ReferenceStationPosition change that SetReferenceStationPosition makes can then
            // update m_referenceStation.Shape.
            ListenToViewModelPropertyChangedEvents();
            InitReferenceStationIcon();
        }

        private void InitReferenceStationIcon()
        {
            // The station graphic is created once and reused across later toggles.
            if (m_referenceStation != null)
                return;

            // The offsets shift the image relative to its map point. They are set here and again
            // after the symbol is assigned.
            var imagePoint = new ImagePointSymbolClass() { Image = m_ViewModel.ReferenceStationImage, XOffset = -15, YOffset = -22 };
            m_referenceStation = new SimpleGraphicObjectClass();
            // ZIndex is int.MaxValue, so the station draws above other map graphics.
            m_referenceStation.ZIndex = int.MaxValue;
            m_referenceStation.Symbol = (ISymbol)imagePoint;
            imagePoint.XOffset = -15;
            imagePoint.YOffset = -22;

            SetReferenceStationPosition();

            // The first placement is marked invalid. It becomes valid only after a GNSS
            // measurement (GnssPointMeasured) or a manual drag (OnMapLongPress).
            m_ViewModel.IsValidReferenceStationPosition = false;
        }

        /// <summary>
        /// Builds a new end point and line every time the mode becomes active. The line starts at
        /// the station's current shape, so the station must already have a shape.
        /// </summary>
        private void InitSnapperLine(float azimuth)
        {
            var imagePoint =
                new ImagePointSymbolClass
                {
                    Image = SysUtil.GetImageFile(SurveyEngines.Resource.Drawable.target_hand_crosshair, "Icons/target_hand_crosshair.png"),
                    XOffset = -5,
                    YOffset = 15
                };

            var referenceStationEndPoint = new SimpleGraphicObjectClass();
            // The end point sits on a circle around the screen centre, with radius 0.75 of half
            // the shorter side. For example, on a 1080x1920 screen: borderProp = 540, radius =
            // 405. With azimuth 3π/2, cos ≈ 0 and sin = -1. That gives (540, 555), straight above
            // centre, because screen y grows downward.
            var borderProp = m_screenDimensions.X < m_screenDimensions.Y ? m_screenDimensions.X : m_screenDimensions.Y;
            borderProp /= 2;
            var pointX = (int)(m_screenDimensions.X / 2 + borderProp * 0.75 * Math.Cos(azimuth));
            var pointY = (int)(m_screenDimensions.Y / 2 + borderProp * 0.75 * Math.Sin(azimuth));

            // Converts the screen pixel position to map coordinates, so the end point's map
            // location depends on the current map view.
            referenceStationEndPoint.Shape = m_appZeno.Map.ToMapPoint(pointX, pointY);
            referenceStationEndPoint.Symbol = (ISymbol)imagePoint;
            m_snapperEndPoint = referenceStationEndPoint;
            m_snapperEndPoint.ZIndex = int.MaxValue;
            m_snapperLineContainer = GetLineContainer((IPoint)m_referenceStation.Shape, (IPoint)m_snapperEndPoint.Shape);
        }

        private void InitSnapperLineMoving()
        {
            m_snapperLineAutoResetEvent = new AutoResetEvent(false);
            m_isSnapperLineThreadRunning = true;
            // Each pass blocks until LastAzimuth signals the event, then moves the line to the
            // newest azimuth. Azimuth changes that arrive while a pass is running collapse into
            // one further pass.
            m_moveSnapperLineThread = new Thread(() =>
            {
                while (m_isSnapperLineThreadRunning)
                {
                    m_snapperLineAutoResetEvent.WaitOne();
                    MoveSnapperLine(m_ViewModel.LastAzimuth);
                }
            });
            m_moveSnapperLineThread.Start();
        }

        /// <summary>
        /// Undoes Enable's subscriptions, removes the snapper line from the map and stops compass
        /// updates. It also detaches from the project that Enable recorded.
        /// </summary>
        public void Disable()
        {
            m_appZeno.SurveySystem = null;

            var gnss = ((ISurveySystemContainer)m_app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid) as IGNSSSurveySystemEvents;
            if (gnss != null)
            {
                // The GNSS system is looked up again here. If it is missing or lacks the events
                // interface, nothing is unsubscribed.
                gnss.OnPointMeasured -= GnssPointMeasured;
            }
            m_appZeno.Map.OnLongPress -= OnMapLongPress;
            m_ViewModel.Disable();
            RemoveSnapperLine();
            StopSensorService();
            // Uses the project saved by Enable rather than the current one, so the OnClose handler
            // is removed from the project it was added to.
            m_project.OnClose -= ProjectClosed;
            m_project = null;
        }

        /// <summary>
        /// Called from the IsActive listener when the mode turns on. Each call adds one set of
        /// handlers, which Disable removes.
        /// </summary>
        public void Enable()
        {
            m_ViewModel.Enable();
            m_appZeno.Map.OnLongPress += OnMapLongPress;
            var gnss = ((ISurveySystemContainer)m_app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid) as IGNSSSurveySystemEvents;
            if (gnss != null)
            {
                gnss.OnPointMeasured += GnssPointMeasured;
            }
            // The current project is recorded so ProjectClosed can drop the view model when this
            // project closes.
            m_project = m_appZeno.Project;
            m_project.OnClose += ProjectClosed;
        }

        /// <summary>
        /// Reads the live position from the GNSS survey system's device. Any failure, such as a
        /// missing system or a device that is not a positioning system, is logged and gives null.
        /// </summary>
        public IGNSSPosition GetCurrentGNSSPosition()
        {
            var manager = m_app as ISurveySystemContainer;
            try
            {
                var gnssPositioningSystem =
                    (IGNSSPositioningSystem)(manager.GetSurveySystemByClsid(GNSSSurveySystem.Clsid).Engine.Device);
                var pos = gnssPositioningSystem.Position;
                return pos;
            }
            catch (Exception e)
            {
                log.Debug("error occured while loading position from gps surveysystem:" + e.Message,e);
            }
            // A null result makes SetReferenceStationPosition fall back to the screen centre.
            return null;
        }

        /// <summary>
        /// The compass is resolved from the MvvmCross container only once and reused afterwards.
        /// Its value and accuracy events feed the view model.
        /// </summary>
        public void StartSensorService()
        {
            if (m_compass == null)
            {
                m_compass = Mvx.Resolve<ICompass>();
            }
            m_compass.OnValueChanged += OnCompassValueChanged;
            m_compass.OnAccuracyChanged += OnCompassAccuracyChanged;
            // Runs an accuracy check right after subscribing, so the view model can react before
            // the first accuracy change arrives.
            m_ViewModel.CheckCompassAccuracy();
        }

        public void StopSensorService()
        {
            // Assumes StartSensorService has already set m_compass.
            m_compass.OnValueChanged -= OnCompassValueChanged;
            m_compass.OnAccuracyChanged -= OnCompassAccuracyChanged;
        }

        private void ProjectClosed()
        {
            // Discarding the view model makes the next Execute build a fresh one for whichever
            // project is open then.
            m_ViewModel.Disable();
            m_ViewModel = null;
        }

        private void AddSnapperLine()
        {
            // Each graphic is added only if the map does not already hold its id, so repeated
            // calls do not duplicate it.
            if (m_snapperLineContainer != null && !ContainsObjectId(m_snapperLineContainer.ObjId))
                m_mapGraphics.AddObject(m_snapperLineContainer);
            if (m_snapperEndPoint != null && !ContainsObjectId(m_snapperEndPoint.ObjId))
                m_mapGraphics.AddObject(m_snapperEndPoint);
        }

        #region Event Functions

        /// <summary>
        /// Shows the compass accuracy as an app notification. The update is dispatched to the main
        /// thread, and a failed update is only logged.
        /// </summary>
        private void CompassAccuracyChanged(SensorAccuracy accuracy)
        {
            INotificationManager manager = NotificationManager.GetInstance();
            var notification = new Notification
            {
                ID = 1235,
                Title = "Sensor accuracy: " + accuracy
            };

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    manager.Update(notification);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// The sensor value is treated as radians and shown in degrees. For example, a value of π/2
        /// appears as 90.
        /// </summary>
        private void CompassLogNotification(float sensorvalue, SensorAccuracy accurancy)
        {
            INotificationManager manager = NotificationManager.GetInstance();
            var notification = new Notification
            {
                ID = 1234,
                Title = "Sensor value: " + sensorvalue * 180 / Math.PI
            };

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    manager.Update(notification);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
        }

        /// <summary>
        /// A linear scan over every map graphic, comparing ObjId. The result is false when the map
        /// is empty.
        /// </summary>
        private bool ContainsObjectId(int id)
        {
            var contains = false;
            for (var i = 0; i < m_mapGraphics.NumObjects; i++)
            {
                if (m_mapGraphics.GetObject(i).ObjId == id)
                {
                    contains = true;
                    break;
                }
            }
            return contains;
        }

        /// <summary>
        /// With no symbol given, the point is drawn with a circle-style fill symbol using the given
        /// outline width. Otherwise the caller's symbol is used unchanged.
        /// </summary>
        private void DrawPoint(IPoint point, ISymbol symbol, int outlineWidth)
        {
            var obj = new SimpleGraphicObjectClass
            {
                Shape = point
            };
            if (symbol == null)
            {
                obj.Symbol = (ISymbol)new SimpleFillSymbolClass
                {
                    OutlineWidth = outlineWidth,
                    Style = alrinorFillSymbolStyle.alrinorFillSymbolStyleCircles,
                    Color = new RgbColorClass
                    {
                        Red = 0xff,
                        Green = 0xcc,
                        Blue = 0x33,
                        Alpha = 0x0
                    }
                };
            }
            else
            {
                obj.Symbol = symbol;
            }
            m_mapGraphics.AddObject(obj);
        }

        /// <summary>
        /// Builds a two-point polyline graphic from start to end, drawn above other graphics. It is
        /// used as the container that UpdateSnapperLine later reshapes.
        /// </summary>
        private ISimpleGraphicObject GetLineContainer(IPoint startPoint,
            IPoint endPoint)
        {
            var lineContainer = new SimpleGraphicObjectClass();

            var polyline = new PolylineClass();
            ((IPointCollection)polyline).AddPoint(startPoint);
            ((IPointCollection)polyline).AddPoint(endPoint);

            var symbol = new SimpleLineSymbolClass
            {
                OutlineWidth = 5,
                Width = 4,
                Color = new RgbColorClass
                {
                    Red = 0xff,
                    Green = 0xcc,
                    Blue = 0x33,
                    Alpha = 0xff
                }
            };
            lineContainer.Shape = polyline;
            lineContainer.Symbol = (ISymbol)symbol;
            lineContainer.ZIndex = int.MaxValue;
            return lineContainer;
        }

        /// <summary>
        /// GNSS measurements move the station only while the mode is active and not yet oriented.
        /// Once oriented, the station stays fixed.
        /// </summary>
        private void GnssPointMeasured(IGNSSPosition pos)
        {
            if (!m_ViewModel.IsReferenceStationOrientated && m_ViewModel.IsActive)
            {
                // The measured position is used instead of the live device position.
                // SetReferenceStationPosition clones it before adding antenna height.
                SetReferenceStationPosition(pos);
                m_ViewModel.IsValidReferenceStationPosition = true;
                NotificationManager.GetInstance().ShowShort(SurveyEngines.Strings.DistoSetupPositionChanged);
            }
        }

        private void ListenToViewModelPropertyChangedEvents()
        {
            // Central dispatcher. Each view model property name triggers the matching map or
            // service update. Names not listed here are ignored.
            m_ViewModel.PropertyChanged += (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    case "ReferenceStationImage":
                        // A null image hides the station. The graphic is removed only if it has an
                        // id and the map still holds it.
                        if (m_ViewModel.ReferenceStationImage == null)
                        {
                            if (m_referenceStation != null && m_referenceStation.ObjId > 0 &&
                                m_mapGraphics.GetObjectById(m_referenceStation.ObjId) != null)
                                m_mapGraphics.RemoveObjectById(m_referenceStation.ObjId);
                        }
                        else
                        {
                            // A non-null image shows the station again, but only once it has a
                            // shape. The symbol is then reassigned so the new image takes effect.
                            if (!ContainsObjectId(m_referenceStation.ObjId))
                            {
                                if (m_referenceStation.Shape != null)
                                    m_mapGraphics.AddObject(m_referenceStation);
                            }
                            var smb = (IImageSymbol)m_referenceStation.Symbol;
                            smb.Image = m_ViewModel.ReferenceStationImage;
                            m_referenceStation.Symbol = (ISymbol)smb;
                        }
                        break;
                    case "IsReferenceStationOrientated":
                        // Once oriented, the compass-driven line is no longer needed. While not
                        // oriented and active, the station is placed again, the line is shown at
                        // the current positions and compass updates start.
                        if (m_ViewModel.IsReferenceStationOrientated == true)
                        {
                            RemoveSnapperLine();
                            StopSensorService();
                        }
                        else if (m_ViewModel.IsActive)
                        {
                            SetReferenceStationPosition();
                            AddSnapperLine();
                            UpdateSnapperLine();
                            StartSensorService();
                        }
                        break;
                    case "ReferenceStationPosition":
                        // The line exists only while orientation is pending. It is removed and
                        // added again, then reshaped from the new station position.
                        m_referenceStation.Shape = m_ViewModel.ReferenceStationPosition;
                        if (!m_ViewModel.IsReferenceStationOrientated && m_snapperLineContainer != null)
                        {
                            {
                                RemoveSnapperLine();
                                AddSnapperLine();
                                UpdateSnapperLine();
                            }
                        }
                        break;
                    case "LastTargetMeasurement":
                        log.Debug("adding featurepoint");
                        try
                        {
                            // Each new target measurement becomes an editor position. A failure is
                            // logged and shown to the user as a long toast.
                            m_appZeno.Editor.AddPosition(m_ViewModel.LastTargetMeasurement);
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                            Toast.MakeText(m_app.ActiveView.Context,
                                String.Format("{0}\r\n{1}", Strings.MsgFailedToMeasurePoint, e.Message),ToastLength.Long).Show();
                        }
                        break;
                    case "IsActive":
                        // Wenn DistoToggle aktiv, dann sollte die Snapperline aktiviert werden
                        if (m_ViewModel.IsActive == true)
                        {
                            // Activation starts the end point at azimuth 3π/2, which is straight
                            // above the screen centre. InitSnapperLine runs before Enable.
                            InitSnapperLine((float)(3 * Math.PI / 2));
                            Enable();
                        }
                        else
                        {
                            Disable();
                        }

                        if (OnStateChanged != null)
                        {
                            OnStateChanged(State);
                        }
                        break;
                    case "LastAzimuth":
                        // Only wakes the snapper-line thread. The event is null until
                        // InitSnapperLineMoving has run, and then the signal is skipped.
                        if (m_snapperLineAutoResetEvent != null)
                            m_snapperLineAutoResetEvent.Set();
                        break;
                }
            };
        }

        /// <summary>
        /// Uses the same circle placement as InitSnapperLine but moves the existing end point. The
        /// map view is read at call time, so the end point follows the screen centre as the map
        /// pans.
        /// </summary>
        private void MoveSnapperLine(float azimuth)
        {
            var borderProp = m_screenDimensions.X < m_screenDimensions.Y ? m_screenDimensions.X : m_screenDimensions.Y;
            borderProp /= 2;
            var pointX = (int)(m_screenDimensions.X / 2 + borderProp * 0.75 * Math.Cos(azimuth));
            var pointY = (int)(m_screenDimensions.Y / 2 + borderProp * 0.75 * Math.Sin(azimuth));

            m_snapperEndPoint.Shape = m_appZeno.Map.ToMapPoint(pointX, pointY);
            UpdateSnapperLine();
        }

        /// <summary>
        /// Goes through every graphic under the press. Dragging is allowed for the station (when
        /// not oriented) and for the end point. If several match, the last one wins, and true is
        /// returned only when a tracker was created.
        /// </summary>
        private bool OnMapLongPress(float x, float y, IGraphicObjectCursor objs, out IGraphicObjectTracker tracker)
        {
            tracker = null;
            if (objs == null)
                return false;
            for (IGraphicObject obj = objs.NextObject(); obj != null; obj = objs.NextObject())
            {
                log.Debug("detected object for moving object ID:" + obj.ObjId);
                try
                {
                    // Touching the end point also hands its current location to the view model as
                    // the chosen orientation point.
                    if (m_snapperEndPoint.ObjId == obj.ObjId)
                    {
                        log.Debug("object id is snapper line setting orientation point and stopping sensor service");
                        m_ViewModel.SelectedOrientationPoint = (IPoint)m_snapperEndPoint.Shape;
                    }
                    if (m_referenceStation.ObjId == obj.ObjId && m_ViewModel.IsReferenceStationOrientated)
                    {
                        log.Debug("reference station selected, its orientated and should not be moved - tracker=null");
                        tracker = null;
                    }
                    else if (m_referenceStation.ObjId == obj.ObjId)
                    {
                        log.Debug("moving reference station");
                        tracker = new ReferencePointTracker(obj, m_appZeno.Map);
                        // A manual drag makes the position valid and clears GNSSPosition, because
                        // the station no longer comes from a measurement.
                        m_ViewModel.IsValidReferenceStationPosition = true;
                        m_ViewModel.GNSSPosition = null;
                        (tracker as ReferencePointTracker).OnTrackingStoppedEvent +=
                            (sender, o) => m_ViewModel.OnReferenceStationTrackingStopped();
                    }
                    else if (m_snapperEndPoint.ObjId == obj.ObjId)
                    {
                        log.Debug("moving orientation point");
                        tracker = new ReferencePointTracker(obj, m_appZeno.Map);
                    }
                }
                catch (Exception e)
                {
                    log.Debug("error while searching for snapping object:" + e.Message,e);
                }
            }
            log.Debug("OnLongPress");
            return tracker != null;
        }

        private void RemoveSnapperLine()
        {
            // Removes each graphic only if the map holds its id, so this is a no-op when the line
            // is already hidden.
            if (m_snapperLineContainer != null && ContainsObjectId(m_snapperLineContainer.ObjId))
                m_mapGraphics.RemoveObject(m_snapperLineContainer);
            if (m_snapperEndPoint != null && ContainsObjectId(m_snapperEndPoint.ObjId))
                m_mapGraphics.RemoveObject(m_snapperEndPoint);
        }

        private void OnCompassAccuracyChanged(SensorAccuracy accurancy)
        {
            m_ViewModel.LastAccuracy = accurancy;
        }

        private void OnCompassValueChanged(SensorAccuracy accurancy, double dValue)
        {
            // Compass readings go to the view model as floats together with their accuracy.
            m_ViewModel.AddSensorMeasurment((float)dValue, accurancy);
        }

        private void SetReferenceStationPosition(
            IGNSSPosition point = null)
        {
            // An explicit measurement wins, then the live GNSS position, then the screen centre.
            point = point ?? GetCurrentGNSSPosition();
            IPoint v2d = null;
            if (point != null)
            {
                log.Debug("position by gps");
                var manager = m_app as ISurveySystemContainer;
                var gnssPositioningSystem =
                    (IGNSSPositioningSystem)(manager.GetSurveySystemByClsid(GNSSSurveySystem.Clsid).Engine.Device);
                // Clones before adding the antenna height, so the caller's position object keeps
                // its height. For example, a height of 100 with a 1.5 antenna gives 101.5 on the
                // clone.
                point = (IGNSSPosition)(cast<IClone>.obj((IGNSSPosition)point).Clone());
                point.Height += gnssPositioningSystem.AntennaHeight;
                m_ViewModel.GNSSPosition = point;
                v2d = point.ToPoint();
                // Projects the GNSS position into the map's spatial reference, writing the result
                // into v2d.
                point.Project(alrinorPointType.alrinorPointTypeProjected, m_appZeno.Map.SpatialReference,
                    m_appZeno.Map.DatumTransformation, v2d);
            }
            else
            {
                log.Debug("position by card middle");
                // Without GNSS, the station goes to the map point under the screen centre, and
                // GNSSPosition is cleared.
                v2d = m_appZeno.Map.ToMapPoint(m_screenDimensions.X / 2, m_screenDimensions.Y / 2);
                m_ViewModel.GNSSPosition = null;
            }
            m_ViewModel.ReferenceStationPosition = v2d;
        }

        private void StopSnapperLineMoving()
        {
            // Clears the loop flag and then signals, so a thread blocked in WaitOne wakes once,
            // sees the flag and exits.
            m_isSnapperLineThreadRunning = false;
            if (m_snapperLineAutoResetEvent != null)
                m_snapperLineAutoResetEvent.Set();
        }

        private void UpdateSnapperLine()
        {
            // Builds a new polyline from the current station and end point shapes, replacing the
            // container's shape rather than changing the old one.
            var polyline = new PolylineClass();
            ((IPointCollection)polyline).AddPoint((IPoint)m_referenceStation.Shape);
            ((IPointCollection)polyline).AddPoint((IPoint)m_snapperEndPoint.Shape);
            m_snapperLineContainer.Shape = polyline;
        }
        #endregion
    }
}
