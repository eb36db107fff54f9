/*
 * Hosts a native map render engine in an Android OpenGL ES 2 view and turns touch input into
 * navigation, taps, long presses and object dragging. Initialize loads the native libraries and
 * installs the renderer and gesture detectors. SurfaceCreated creates the engine, and the first
 * OnDrawFrame initialises it on the GL thread, sets m_bInitialized and replays the stored
 * position, scale and rotation; most layer and view members throw before that. OnTouchEvent runs
 * pointer callbacks on background tasks, then feeds the detectors, whose listeners call the latest
 * gesture registered per interface. A long press may hand out a tracker that move events drag and
 * a pointer-up ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Json;

using log4net;

using Android.Content;
using Android.Opengl;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

using MvvmCross.Platform.Core;

using Javax.Microedition.Khronos.Opengles;

using ALRINOR.Zeno;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.ZenoMobile;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Acts as its own GLSurfaceView renderer, so OnDrawFrame and OnSurfaceChanged run on the GL
    /// thread. OnTouchEvent and the detector listeners run on the UI thread, and pointer, tap and
    /// long-press work runs on thread-pool tasks. The shared flags and the tracker are read across
    /// these threads.
    /// </summary>
    public class MapView : GLSurfaceView, GLSurfaceView.IRenderer, IMap, IMapView, IMapGraphics, IGraphicObjectContainer, IGestures, ISnappingEnvironment, IMapEvents, IMapViewEvents, IMapGraphicEvents
    {
        #region Declaration

        /// <summary>
        /// Divisor for the double-tap drag zoom. It stays 1.0 if Initialize fails before
        /// recomputing it; a 1 px drag then gives a factor of 2.0.
        /// </summary>
        private double m_dPixelsPerZoomLevel = 1.0;
        /// <summary>
        /// Scale denominator beyond which Zoom drops zoom-out requests. It equals the starting
        /// m_dScale and the test is strictly greater, so zooming out is still allowed before the
        /// first zoom refreshes m_dScale.
        /// </summary>
        private const double MAX_SCALE = 500000000.0;

        ///<summary>내부 로거</summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Mean of the horizontal and vertical dots per inch. It feeds the metres-per-pixel
        /// conversion for the scale bar and the engine's dpi option.
        /// </summary>
        double m_dpi;
        /// <summary>
        /// Last known scale denominator. Zoom refreshes it from the display and SetPositionEx
        /// stores the requested value; the first frame replays it, together with m_pos, only when a
        /// position was set.
        /// </summary>
        double m_dScale = 500000000.0f;
        /// <summary>
        /// Last requested rotation, kept so the first frame can replay it when nonzero and the
        /// north arrow can mirror it. Rotate does not change it.
        /// </summary>
        double m_dRotation;
        /// <summary>
        /// True from a down or move event until any up or pointer-up, even when other fingers
        /// remain down. The long-press task drops presses that arrive after it has gone false.
        /// </summary>
        bool m_bTouched;
        /// <summary>
        /// Set on the GL thread once the engine is initialised and cleared by Destroy. Most layer
        /// and view members throw while it is false, whereas SetRotation, SetPosition and
        /// SetPositionEx only store their arguments.
        /// </summary>
        bool m_bInitialized;
        /// <summary>
        /// Set by a double tap and cleared by the next up or pointer-up. While it is set, move
        /// events zoom instead of panning or dragging, and long presses are ignored.
        /// </summary>
        bool m_bDoubleTabbed;
        /// <summary>
        /// Auto-reset event signalled when a long-press listener claims a tracker; each signal
        /// releases one waiter and then resets itself.
        /// </summary>
        AutoResetEvent m_whndTrackingObjects = new AutoResetEvent(false);
        /// <summary>
        /// Last position passed to SetPosition or SetPositionEx, null until then; OnDrawFrame
        /// replays it after initialisation.
        /// </summary>
        IPoint m_pos;
        /// <summary>
        /// Tool type of the latest down event that no OnPointerDown subscriber consumed. It decides
        /// between the 60 dp and the 40 dp lift while dragging.
        /// </summary>
        MotionEventToolType m_eTouchType = MotionEventToolType.Finger;

        /// <summary>
        /// The same object as m_mapRenderEngine, seen through IMapDisplay; view transforms, scale
        /// and rotation go through it. Destroy sets it to null, which makes SurfaceCreated build a
        /// new engine.
        /// </summary>
        IMapDisplay m_mapDisplay;
        /// <summary>
        /// Looked up in the parent layout during SurfaceCreated. Zoom, SetScale and SetPositionEx
        /// send it metres per pixel through the main-thread dispatcher.
        /// </summary>
        IScaleBarView m_scaleBar;
        /// <summary>
        /// Looked up in the parent layout during SurfaceCreated. Its azimuth is set by SetRotation,
        /// by the rotation gesture and by its own click handler.
        /// </summary>
        INorthArrowView m_northArrow;

        /// <summary>
        /// Created in SurfaceCreated and set to null by Destroy. The graphic-object, search and
        /// snapping members use it without the m_bInitialized check that the layer and view members
        /// make.
        /// </summary>
        IMapRenderEngine m_mapRenderEngine;

        /// <summary>
        /// Latest background task for up events. Each new up task waits on the one before it, so up
        /// tasks finish in arrival order.
        /// </summary>
        Task m_tskPointerUp;
        /// <summary>
        /// Latest down task; a down that arrives while it is still running is dropped through
        /// Wait(0).
        /// </summary>
        Task m_tskPointerDown;
        /// <summary>
        /// Latest move task. A move that arrives while it is still running is dropped, and the up
        /// task waits up to 5 s for it before tracking stops.
        /// </summary>
        Task m_tskPointerMove;

        /// <summary>
        /// Guards the engine reference between Destroy, SurfaceDestroyed and OnDrawFrame.
        /// OnDrawFrame holds it for the whole frame, including engine initialisation and the
        /// OnRendererInitialized callback.
        /// </summary>
        object m_objLock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// The (Context, IAttributeSet) constructor is the one Android uses when it inflates the
        /// view from a layout.
        /// </summary>
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Initialize catches every exception, so construction itself does not throw.
            Initialize();
        }

        #endregion

        #region Native methods

        /// <summary>
        /// Bound by entry point in the native library. It is called only so that the library gets
        /// loaded, and its return value is not used.
        /// </summary>
        [DllImport("mMap", EntryPoint = "_ZN4myVR10getVersionEv")]
        public static extern int GetVersion();
        #endregion

        #region Private methods

        /// <summary>
        /// Runs once from the constructor, in this order: native libraries, display metrics, then
        /// GL configuration. GLSurfaceView accepts the EGL version and config chooser only before
        /// SetRenderer is called.
        /// </summary>
        private void Initialize()
        {
            // If either native load throws, the catch below skips everything after it, including
            // the GL setup, the detectors and the default gestures.
            try
            {
                
                // Calling into the native library first makes it load before RenderEngine, which
                // may depend on it.
                GetVersion();
                Java.Lang.JavaSystem.LoadLibrary("RenderEngine");

               
                DisplayMetrics dm = Resources.DisplayMetrics;
                // For example, an Xdpi of 400 and a Ydpi of 410 give 405. Both values are floats,
                // so the average keeps fractions.
                m_dpi = (dm.Xdpi + dm.Ydpi) / 2;

                // Twenty zoom levels per screen height; used as the divisor for the double-tap
                // drag-zoom factor.
                m_dPixelsPerZoomLevel = dm.HeightPixels / 20.0;

                // The GL and gesture setup is skipped in the layout designer. The pan and scale
                // gestures below are still registered.
                if (!IsInEditMode)
                {
                    // Lets the view take focus when it is touched, so it can receive key events
                    // while in touch mode.
                    FocusableInTouchMode = true;
                    SetEGLContextClientVersion(2);
                    // RGBA8888 with a 16-bit depth buffer and an 8-bit stencil buffer; OpenGL ES 2
                    // is set just above.
                    SetEGLConfigChooser(8, 8, 8, 8, 16, 8);
                    SetRenderer(this);
                    // Asks GLSurfaceView to keep the EGL context while paused, so GL resources the
                    // engine created can stay valid across a pause.
                    PreserveEGLContextOnPause = true;
                    // Rendering happens only on RequestRender. The engine's OnRequestRendering
                    // event, attached in SurfaceCreated, drives redraws.
                    RenderMode = Rendermode.WhenDirty;


                    // Supplies scroll, single-tap, double-tap and long-press callbacks to
                    // GestureListener, which forwards them to the map events and the registered
                    // gestures.
                    m_GestureDetector = new GestureDetector(Context, new GestureListener(this));

                    // Pinch scaling. The listener forwards the incremental factor to the active
                    // scale gesture.
                    m_ScaleGestureDetector = new ScaleGestureDetector(Context, new ScaleGestureListener(this));
                    // Custom two-pointer rotation detector. Its listener rotates the map and turns
                    // the north arrow.
                    m_RotationGestureDetector = new RotationGestureDetector(Context, new RotationGestureListener(this));
                }
                
                // These defaults sit at the bottom of their gesture stacks. A later Add of a pan
                // or scale gesture overrides them until that gesture is removed again.
                Add(new PanGesture(this));                //팬 그레스춰 통록
                Add(new ScaleGesture(this));              //스캐일 그레스춰 통록


            }
            catch (Exception ex)
            {
               
                // Errors go to the Android log rather than to log4net. The view keeps whatever was
                // set up before the throw.
                Android.Util.Log.Error("mMapSDK", ex.ToString());
            }
        }

        /// <summary>
        /// Handler for the engine's render request. GLSurfaceView.RequestRender may be called from
        /// any thread and schedules one OnDrawFrame.
        /// </summary>
        void MapView_OnRequestRendering()
        {
            RequestRender();
        }

        /// <summary>
        /// Looks up the gesture stack for an interface type. It returns null when no gesture of
        /// that type was ever added or all have been removed.
        /// </summary>
        private IGesture GetActveGesture(Type type)
        {
            List<IGesture> lstGestures;
            if (!m_dicGestures.TryGetValue(type, out lstGestures) || lstGestures.Count == 0)
            {
                return null;
            }

            // The most recently added gesture of a type wins, so Add works as push and Remove as
            // pop for overriding behaviour.
            return lstGestures.Last();
        }

        /// <summary>
        /// Returns one entry for each known gesture interface the object implements, in a fixed
        /// order; an object implementing both IPanGesture and IScaleGesture gives two entries.
        /// Rotation is not among them, so rotation goes straight from its listener to the map.
        /// </summary>
        private List<Type> GetGestureTypes(IGesture gesture)
        {
            List<Type> lstTypes = new List<Type>();

            if (gesture is IPanGesture)
            {
                lstTypes.Add(typeof(IPanGesture));
            }

            if (gesture is IScaleGesture)
            {
                lstTypes.Add(typeof(IScaleGesture));
            }

            if (gesture is ISingleTapGesture)
            {
                lstTypes.Add(typeof(ISingleTapGesture));
            }

            if (gesture is IDoubleTapGesture)
            {
                lstTypes.Add(typeof(IDoubleTapGesture));
            }

            if (gesture is ILongPressGesture)
            {
                lstTypes.Add(typeof(ILongPressGesture));
            }

            return lstTypes;
        }

        /// <summary>
        /// Calls m_mapDisplay directly rather than SetRotation, so OnExtentChanged is not raised.
        /// Any exception, including one from a null display after Destroy, is swallowed.
        /// </summary>
        private void OnNorthArrowClicked()
        {
            try
            {
                // Resets to north-up with a 500 ms animation. The arrow is set at once instead of
                // following the animation.
                m_mapDisplay.SetRotation(0, 500);
                m_northArrow.Azimuth = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cached after the first successful lookup. While it is null, the lookup is retried on
        /// every read.
        /// </summary>
        private View m_viewUpperToolbar;

        /// <summary>
        /// Pixel height of the upper toolbar while it holds at least one tool, otherwise 0.
        /// TrackObjects adds it to the top edge margin.
        /// </summary>
        private int UpperToolbarHeight
        {
            get
            {
                int height = 0;

                try
                {
                    if (m_viewUpperToolbar == null)
                    {
                        // The toolbar is found through the application's active view, not through
                        // this view's own hierarchy, so the lookup depends on the app instance and
                        // its active view.
                        m_viewUpperToolbar = ((View)((ZenoMobileApp)ZenoApp.GetInstance()).ActiveView).FindViewById(ZenoMobile.Resource.Id.upperToolbar);
                    }

                    // The upper toolbar counts as occupying space only while it holds tools. Any
                    // lookup or cast failure gives 0.
                    height = ((IToolBarCtrl)m_viewUpperToolbar).NumberOfTools > 0 ? m_viewUpperToolbar.Height : 0;
                }
                catch
                {
                }
                return height;
            }
        }

        /// <summary>
        /// Fixed at 0, so the bottom margin in TrackObjects is just the 40 px edge band.
        /// </summary>
        private int LowerToolbarHeight
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Called from move tasks while a drag is active. For example, on a 1080 px wide view with
        /// a 120 px upper toolbar, a touch at (20, 150) becomes (40, 160) and pans the map by (-10,
        /// -10) before the object moves.
        /// </summary>
        private void TrackObjects(int x, int y)
        {
            if (GraphicObjectTracker == null)
            {
                return;
            }

            int nOffsetX = 0;
            int nOffsetY = 0;

            // Near an edge (40 px margin, plus the upper toolbar height at the top) the touch
            // point is clamped and the map is panned 10 px in that direction, so dragging an
            // object to the border keeps scrolling the map.
            if (x < 40)
            {
                nOffsetX = -10;
                x = 40;
            }
            else if (x > Width - 40)
            {
                nOffsetX = 10;
                x = Width - 40;
            }

            if (y < UpperToolbarHeight + 40)
            {
                nOffsetY = -10;
                y = UpperToolbarHeight + 40;
            }
            else if (y > Height - (LowerToolbarHeight + 40))
            {
                nOffsetY = 10;
                y = Height - (LowerToolbarHeight + 40);
            }

            if (nOffsetX != 0 || nOffsetY != 0)
            {
                // Pan raises OnExtentChanged and throws when the renderer is not ready. In the
                // move task such an exception is logged, and the object is not moved for that
                // event.
                Pan(new double[] { nOffsetX, nOffsetY });
            }

            MoveTrackedObjects(x, y);
        }

        /// <summary>
        /// Converts the screen point to a map point lifted above the touch and passes it to the
        /// tracker. When the tracked object is a simple graphic with a point shape, that point is
        /// rewritten in place.
        /// </summary>
        private void MoveTrackedObjects(int x, int y)
        {
            if (GraphicObjectTracker != null)
            {
                // Sizes the lift with the system display density, not with this view's context.
                float fDensity = Android.Content.Res.Resources.System.DisplayMetrics.Density;

                // The dragged object is placed above the fingertip, 60 dp for a finger and 40 dp
                // for other tools such as a stylus, so it stays visible under the touch. At
                // density 2 that is 120 or 80 px.
                IPoint pt = ToMapPoint(x, y - (m_eTouchType == MotionEventToolType.Finger ? (int)(60 * fDensity) : (int)(40 * fDensity)));

                // The tracker is called before the projection below is applied to pt.
                GraphicObjectTracker.OnObjectMoving(pt);

                // Other kinds of object, and shapes that are not points, only receive
                // OnObjectMoving.
                ISimpleGraphicObject simpleGraphicObject = cast<ISimpleGraphicObject>.obj(GraphicObjectTracker.Object as object);

                if (simpleGraphicObject != null)
                {
                    IPoint trackedPoint = cast<IPoint>.obj(simpleGraphicObject.Shape as object);

                    if (trackedPoint != null)
                    {
                        // The new point is projected into the tracked shape's spatial reference
                        // before its coordinates are copied, since SetCoordinates takes raw values
                        // with no reference attached.
                        if (pt.SpatialReference != trackedPoint.SpatialReference)
                        {
                            // The map's datum transformation is attached before projecting.
                            // ToMapPoint above has already required an initialised renderer.
                            pt.DatumTransformation = DatumTransformation;
                            pt.Project(trackedPoint.SpatialReference, trackedPoint.DatumTransformation);
                        }

                        alrinorPointType ePointType;
                        double dX, dY, dZ;
                        // Point type, coordinates and standard deviations are copied separately.
                        // The casts to IPositionQuality expect both points to implement it.
                        pt.GetCoordinates(out dX, out dY, out dZ, out ePointType);
                        double dSdX, dSdY, dSdZ;
                        ((IPositionQuality)pt).GetStandardDeviations(out dSdX, out dSdY, out dSdZ);

                        trackedPoint.SetCoordinates(ePointType, dX, dY, dZ);
                        ((IPositionQuality)trackedPoint).SetStandardDeviations(dSdX, dSdY, dSdZ);

                        // Assigning the shape back, rather than only mutating trackedPoint, is
                        // what hands the change to the graphic object.
                        simpleGraphicObject.Shape = trackedPoint;
                    }
                }

                
            }
        }

        /// <summary>
        /// Notifies the tracker before clearing it. It runs on the pointer-up task, after any
        /// in-flight move task has finished or 5 s have passed.
        /// </summary>
        private void StopTrackingObjects()
        {
            if (GraphicObjectTracker != null)
            {
                GraphicObjectTracker.OnTrackingStopped();
                GraphicObjectTracker = null;
            }
        }

        /// <summary>
        /// Non-null only while an object is being dragged. The long-press task sets it, move tasks
        /// read it and the up task clears it, all on thread-pool threads.
        /// </summary>
        private IGraphicObjectTracker GraphicObjectTracker
        {
            get;
            set;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Clears the layers directly on the engine, so unlike RemoveAllLayers it raises no
        /// OnLayerRemoved events.
        /// </summary>
        public void Reset()
        {
            if(!m_bInitialized)
            {
                throw new System.Exception("Map renderer not initialized yet.");
            }
            m_mapRenderEngine.RemoveAllLayers();
           
        }

        /// <summary>
        /// Detaches the engine under m_objLock, so a frame in progress finishes first, then
        /// destroys it on a thread-pool task. A later SurfaceCreated sees the null display and
        /// builds a fresh engine.
        /// </summary>
        public void Destroy()
        {
            IMapRenderEngine engine;
            lock (m_objLock)
            {
                m_mapDisplay = null; 
                m_bInitialized = false;
                engine = m_mapRenderEngine;
                m_mapRenderEngine = null;
            }

            // The native engine is torn down off the calling thread. m_bInitialized is cleared
            // first so the guarded members throw instead of touching it.
            Task.Factory.StartNew(() => {
                engine.Destroy();
                // Forces a full garbage collection right after the native teardown, on the same
                // background task.
                GC.Collect();
            });

        }

        /// <summary>
        /// Screen-space hit test used by taps and long presses: it builds a box around the touch in
        /// map units and searches the graphic objects with it. It returns null on any failure,
        /// including an uninitialised renderer, instead of throwing.
        /// </summary>
        public IGraphicObjectCursor SearchObjects(float x, float y)
        {
            IGraphicObjectCursor cursor = null;

            try
            {
                ISpatialQueryFilter filter = new SpatialQueryFilterClass();
                // Half of a 50 dp search box, truncated to whole pixels. At density 3 this is 75
                // px, so the hit box is 150 px on each side. The y offsets are swapped (+ for pt1)
                // because screen Y grows downward.
                float density = (int)(50 * Android.Content.Res.Resources.System.DisplayMetrics.Density / 2);
                // Any object whose geometry intersects the box counts as a hit.
                filter.SpatialRelation = alrinorSpatialRelation.alrinorSpatialRelIntersects;


                IPoint pt1 = ToMapPoint((int)(x - density), (int)(y + density));
                IPoint pt2 = ToMapPoint((int)(x + density), (int)(y - density));

                IEnvelope env = new EnvelopeClass();

                // The two opposite corners define the envelope.
                env.SetCorners(pt1, pt2);

                filter.Geometry = env;

                // The result is a cursor over graphic objects. The long-press path rewinds it with
                // Reset before each listener.
                cursor = Search(filter, true);
            }
            catch (Exception e)
            {
            }

            return cursor;
        }
        #endregion

        #region Framework overrides

        /// <summary>
        /// Splits each event in two. Pointer callbacks and dragging run on thread-pool tasks, then
        /// the same event goes to the three detectors on the UI thread. When a down or move is
        /// dropped because the previous task is still running, the method returns false before the
        /// detectors see the event.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                switch (e.ActionMasked)
                {
                    case MotionEventActions.Up:
                    case MotionEventActions.PointerUp:
                        // Any pointer lifting clears both flags, even when other fingers stay
                        // down.
                        m_bTouched = false;
                        m_bDoubleTabbed = false;
                        // Each pointer-up task first waits for the previous one, so up events run
                        // in order and still reach the gesture detectors below. At most one move
                        // and one down task run at a time.
                        Task tskPrevUp = m_tskPointerUp;
                        // The pointer id and coordinates are copied into locals, because Android
                        // may recycle the MotionEvent once this method returns.
                        int nUpPointerId = e.GetPointerId(e.ActionIndex);
                        float fUpX = e.GetX();
                        float fUpY = e.GetY();
                        m_tskPointerUp = Task.Run(() =>
                        {
                            try
                            {
                                // Waits without a timeout for the previous up task.
                                tskPrevUp?.Wait();
                                // For a multicast event, Invoke returns the last subscriber's
                                // result. When that result is true, the up counts as handled and
                                // the drag is left running.
                                if (OnPointerUp?.Invoke(nUpPointerId, fUpX, fUpY) == true)
                                {
                                    return;
                                }

                                // Waits up to 5 s for an in-flight move task before tracking
                                // stops, so a last MoveTrackedObjects does not run against a
                                // tracker that has already been cleared.
                                m_tskPointerMove?.Wait(5000);
                                StopTrackingObjects();
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        });
                        break;

                    case MotionEventActions.Move:
                        m_bTouched = true;
                        // Wait(0) returns false while the previous move task is still running.
                        // That event is then dropped from pointer handling and from the detectors.
                        if (m_tskPointerMove?.Wait(0) == false) return false;
                        // After a double tap, vertical finger motion zooms around the view centre
                        // instead of panning or tracking. The factor is 1 plus the Y change since
                        // the last historical sample divided by the pixels-per-zoom-level value.
                        // For example, on a 2000 px tall screen (100 px per level), moving 50 px
                        // down gives a factor of 1.5.
                        if (m_bDoubleTabbed && e.HistorySize > 0)
                        {
                            // For a Move, ActionIndex is 0, so the first pointer's most recent
                            // historical sample is compared with its current Y.
                            float fHistoricalY = e.GetHistoricalY(e.ActionIndex, e.HistorySize - 1);
                            // Zoom throws before initialisation; the outer catch logs it, and the
                            // detectors still receive the event.
                            Zoom(new double[] { Width / 2.0, Height / 2.0 }, 1.0 + (e.GetY() - fHistoricalY) / m_dPixelsPerZoomLevel);
                        }
                        else
                        {
                            int nMovePointerId = e.GetPointerId(e.ActionIndex);
                            float fMoveX = e.GetX();
                            float fMoveY = e.GetY();
                            m_tskPointerMove = Task.Run(() =>
                            {
                                try
                                {
                                    // View-relative GetX and GetY are used here, as in the down,
                                    // up and tap handlers.
                                    float x = fMoveX;
                                    float y = fMoveY;

                                    // A true result means a subscriber handled the move, so no
                                    // object is dragged for it.
                                    if (OnPointerMove?.Invoke(nMovePointerId, x, y) == true)
                                    {
                                        return;
                                    }

                                    // Does nothing unless a long press has set a tracker.
                                    TrackObjects((int)x, (int)y);
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }
                            });
                        }
                        break;

                    case MotionEventActions.Down:
                    case MotionEventActions.PointerDown:
                        m_bTouched = true;
                        // The same drop rule as for moves: a down that arrives during a running
                        // down task returns false before the detectors see it.
                        if (m_tskPointerDown?.Wait(0) == false) return false;
                        int nDownPointerId = e.GetPointerId(e.ActionIndex);
                        float fDownX = e.GetX();
                        float fDownY = e.GetY();
                        MotionEventToolType eDownToolType = e.GetToolType(e.GetPointerId(e.ActionIndex));
                        m_tskPointerDown = Task.Run(() =>
                        {
                            try
                            {
                                if (OnPointerDown?.Invoke(nDownPointerId, fDownX, fDownY) == true)
                                {
                                    return;
                                }

                                // Stored only when no subscriber consumed the down, and written
                                // from the task's thread.
                                m_eTouchType = eDownToolType;

                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                        });
                        break;
                   

                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
             

            // The detectors are fed after the switch for every event not dropped above, including
            // ups whose handling runs in the background.
            if (m_GestureDetector != null)
            {
                m_GestureDetector.OnTouchEvent(e);
            }
              
            if (m_ScaleGestureDetector != null)
            {
                m_ScaleGestureDetector.OnTouchEvent(e);
            }

            if (m_RotationGestureDetector != null)
            {
                m_RotationGestureDetector.OnTouchEvent(e);
            }


            // Returning true keeps this view as the target for the rest of the touch sequence.
            return true;
        }

        /// <summary>
        /// Runs on the UI thread when the surface appears. base.SurfaceCreated is called at the
        /// end, so the engine exists before the GL thread draws its first frame.
        /// </summary>
        public override void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                // The engine is created only once and is kept across surface re-creation; together
                // with PreserveEGLContextOnPause, layers survive a pause. Destroy sets
                // m_mapDisplay to null, which makes a new engine here.
                if (m_mapDisplay == null || m_mapRenderEngine == null)
                {
                    m_mapRenderEngine = new MapRenderEngineClass();
                    m_mapDisplay = (IMapDisplay)m_mapRenderEngine;
                }


                // Both the scale bar and the north arrow are taken from the parent, which has to
                // be a RelativeLayout. A failure here jumps to the outer catch and skips the
                // north-arrow and render-request hookups.
                m_scaleBar = (Parent as RelativeLayout).FindViewById(ZenoMobile.Resource.Id.scaleBar) as IScaleBarView;
               
                try
                {
                    // US survey feet and US survey yards both select a scale bar in feet, and
                    // every other length unit gives metres. A missing setting is logged, and the
                    // bar keeps its current unit.
                    alrinorScalarReferenceType u = (alrinorScalarReferenceType)(ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name) as UnitSettings).UnitOfLength.Code;
                    Units unit;
                    if (u == alrinorScalarReferenceType.alrinorUnitUSSurveyFeet || u == alrinorScalarReferenceType.alrinorScalarReferenceTypeUSSurveyYard)
                        unit = Units.Feets;
                    else 
                        unit = Units.Meters;

                    m_scaleBar.Unit = unit;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }


                m_northArrow = (Parent as RelativeLayout).FindViewById(ZenoMobile.Resource.Id.northArrow) as INorthArrowView;
                // This subscribes again on each surface creation and is not removed in
                // SurfaceDestroyed, so repeated creations add more handlers.
                m_northArrow.OnClicked += OnNorthArrowClicked;

                // The engine asks for frames through this event because the view renders only when
                // dirty.
                m_mapRenderEngine.OnRequestRendering += MapView_OnRequestRendering;
            }
            catch(System.Exception ex)
            {

            }

            // Called last, so GLSurfaceView's own surface handling starts only after the engine
            // and its render-request handler are in place.
            base.SurfaceCreated(holder); 
        }

        /// <summary>
        /// Detaches the render-request handler under the frame lock, so no frame is mid-draw while
        /// it is removed. The engine and its layers are kept for the next SurfaceCreated.
        /// </summary>
        public override void SurfaceDestroyed(ISurfaceHolder holder)
        {
            lock (m_objLock)
            {
                 
                try
                {
                    if (m_mapRenderEngine != null)
                    {
                        m_mapRenderEngine.OnRequestRendering -= MapView_OnRequestRendering;

                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            base.SurfaceDestroyed(holder);
        }

        /// <summary>
        /// Runs on the GL thread for each requested frame. The first successful pass initialises
        /// the engine and replays the saved view state; later passes only render.
        /// </summary>
        public void OnDrawFrame(IGL10 gl)
        {
            
            // This shares m_objLock with SurfaceDestroyed, so the rendering-request handler is
            // never detached while a frame is drawing.
            lock (m_objLock)
            {
                try
                {
                   
                    // After Destroy the engine is null, and frames draw nothing.
                    if (m_mapRenderEngine == null)
                    {
                        return;
                    }

                    // The render engine is initialised lazily on the first frame, on the GL
                    // thread, where the EGL context is current. Later frames only render.
                    if (m_bInitialized)
                    {
                        m_mapRenderEngine.Render();
                    }
                    else
                    {
                        // The cache folder is created before the engine receives its path; Mkdirs
                        // does nothing if the folder already exists.
                        Java.IO.File cacheDir = new Java.IO.File(AppUtilities.GetMapCacheFolder());
                        cacheDir.Mkdirs();

                        JsonObject jsoOptions = new JsonObject();

                        try
                        {
                            jsoOptions.Add("httpUserAgent", "ZenoMobile");
                            jsoOptions.Add("cachePath", cacheDir.AbsolutePath);
                            // Matches the WhenDirty render mode: the engine asks for frames
                            // through its event instead of drawing continuously.
                            jsoOptions.Add("continuousRendering", false);
                            jsoOptions.Add("minGLVersion", 2);

                            jsoOptions.Add("flip-y", false);

                            jsoOptions.Add("dpi", m_dpi);
                        }
                        catch (Exception ex)
                        {
                            Android.Util.Log.Error("mMapSDK", ex.ToString());
                            // Returning while m_bInitialized is still false makes the next
                            // requested frame try initialisation again.
                            return;
                        }

                        // The options are passed as a JSON string. If this call throws, the outer
                        // catch logs it and m_bInitialized stays false.
                        m_mapRenderEngine.Initialize(jsoOptions.ToString());
                        // The device frame is set from the view's current Width and Height.
                        // OnSurfaceChanged also updates it, but only after m_mapDisplay exists.
                        m_mapDisplay.SetDeviceFrame(new ALRINOR.Zeno.MapRenderEngine.RECT(0, 0, Width, Height));

                        m_bInitialized = true;

                         
                        // Subscribers run after m_bInitialized is set, so calls that check that
                        // flag can be made from inside the handler.
                        if (OnRendererInitialized != null)
                        {
                            try
                            {
                                // Subscribers run on the GL thread while m_objLock is held. A
                                // failing handler is logged, and initialisation still completes.
                                OnRendererInitialized();
                            }
                            catch(Exception ex)
                            {
                                log.Error(ex);
                            }
                        }
                        

                        try
                        {
                            if (m_pos != null)
                            {
                                // SetPositionEx stores the values again and, now that the renderer
                                // is ready, moves the display with no animation. If only
                                // SetPosition was called, the scale is the initial value or the
                                // last Zoom result.
                                SetPositionEx(m_pos, m_dScale, 0);
                            }

                            if (m_dRotation != 0)
                            {
                                // SetRotation also updates the north arrow through the main-thread
                                // dispatcher.
                                SetRotation(m_dRotation, 0);
                            }
                        }
                        catch(Exception ex)
                        {
                            log.Error(ex);
                        }
                        

                        // Draws the first frame at once instead of waiting for another render
                        // request.
                        m_mapRenderEngine.Render();
                    }
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("mMapSDK", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Uses the view's Width and Height rather than the arguments, and raises no
        /// OnDeviceFrameChanged, unlike SetDeviceFrame. Before SurfaceCreated has made a display,
        /// the first frame sets the frame.
        /// </summary>
        public void OnSurfaceChanged(IGL10 gl, int width, int height)
        {
            try
            {
                if(m_mapDisplay != null)
                    m_mapDisplay.SetDeviceFrame(new ALRINOR.Zeno.MapRenderEngine.RECT(0, 0, Width, Height));
                

                
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Left empty; engine setup waits for the first OnDrawFrame.
        /// </summary>
        public void OnSurfaceCreated(IGL10 gl, Javax.Microedition.Khronos.Egl.EGLConfig config)
        {
        }
        #endregion

        #region IMap implementation

        /// <summary>
        /// The layer count as reported by the engine.
        /// </summary>
        public int NumLayers
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapRenderEngine.NumLayers;
            }
        }

        /// <summary>
        /// The index goes straight to the engine's indexer, which does any range checking.
        /// </summary>
        public ILayer GetLayer(int index)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            return m_mapRenderEngine[index];
        }

        public ISpatialReference SpatialReference
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapRenderEngine.SpatialReference;
            }
            set
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                m_mapRenderEngine.SpatialReference = value;
            }
        }

        /// <summary>
        /// MoveTrackedObjects attaches this transformation to touch points before projecting them
        /// into a tracked shape's reference.
        /// </summary>
        public IDatumTransformation DatumTransformation
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapRenderEngine.DatumTransformation;
            }
            set
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                m_mapRenderEngine.DatumTransformation = value;
            }
        }

        /// <summary>
        /// Adds through the engine first and raises OnLayerAdded only after that succeeds. A
        /// subscriber that throws is logged and does not undo the add.
        /// </summary>
        public void AddLayer(ILayer lyr)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");                
            }

            m_mapRenderEngine.AddLayer(lyr);

            if(OnLayerAdded != null)
            {
                try
                {
                    OnLayerAdded(lyr);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }            
        }

        /// <summary>
        /// Opens one feature class per file, named by the file name without its extension, so
        /// "roads.shp" opens "roads". Each one is wrapped in a shapefile layer and added through
        /// AddLayer, which raises OnLayerAdded each time. If one file fails, the layers already
        /// added stay.
        /// </summary>
        public void AddLayer(IFeatureWorkspace workspace, string[] fileNames)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            foreach (string file in fileNames)
            {
                IFeatureClass fc = workspace.OpenFeatureClass(System.IO.Path.GetFileNameWithoutExtension(file));

                IFeatureLayer fl = (IFeatureLayer)(new ShapefileLayerClass());

                fl.FeatureClass = fc;

                AddLayer(cast<ILayer>.obj(fl));
            }



        }

        /// <summary>
        /// OnLayerInserted receives the index first, then the layer.
        /// </summary>
        public void InsertLayer(int ndx, ILayer lyr)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");                
            }

            m_mapRenderEngine.InsertLayer(ndx, lyr);

            if(OnLayerInserted != null)
            {
                try
                {
                    OnLayerInserted(ndx, lyr);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }    
            }            
        }

        /// <summary>
        /// OnLayerMoved receives the target index and the layer, not the old position.
        /// </summary>
        public void MoveLayer(ILayer lyr, int nTgtIndex)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");                
            }

            m_mapRenderEngine.MoveLayer(lyr, nTgtIndex);

            if(OnLayerMoved != null)
            {
                try
                {
                    OnLayerMoved(nTgtIndex, lyr);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }    
            }            
        }

        /// <summary>
        /// OnLayerRemoved fires after the engine has removed the layer.
        /// </summary>
        public void RemoveLayer(ILayer lyr)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");                
            }

            m_mapRenderEngine.RemoveLayer(lyr);

            if(OnLayerRemoved != null)
            {
                try
                {
                    OnLayerRemoved(lyr);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }    
            }            
        }

        /// <summary>
        /// Walks from the last index down, so removing a layer never shifts one not yet visited.
        /// With three layers it removes 2, 1 and then 0, raising OnLayerRemoved each time.
        /// </summary>
        public void RemoveAllLayers()
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");                
            }


            for (int i = m_mapRenderEngine.NumLayers - 1; i >= 0; i--)
            {
                ILayer lyr = m_mapRenderEngine[i];

                m_mapRenderEngine.RemoveLayer(lyr);

                if (OnLayerRemoved != null)
                {
                    try
                    {
                        OnLayerRemoved(lyr);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
            }

        }

   
        /// <summary>
        /// Only raises OnLayerChanged; nothing is sent to the engine.
        /// </summary>
        public void LayerModified(ILayer lyr)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            if(OnLayerChanged != null)
            {
                try
                {
                    OnLayerChanged(lyr);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// The coordinate system is named by a string and checked by the engine.
        /// </summary>
        public bool IsSpatialReferenceSupported(string strCrdSysName)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            return m_mapRenderEngine.IsSpatialReferenceSupported(strCrdSysName);
        }

        /// <summary>
        /// Engine hit test around a map point with a pixel radius. Unlike the float overload, it
        /// throws before initialisation and catches nothing.
        /// </summary>
        public IObjectCursor SearchObjects(IPoint Pt, double dSearchRadiusInPixels, alrinorGeometryHitType eHitType)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            return m_mapRenderEngine.SearchObjects(Pt, dSearchRadiusInPixels, eHitType);
        }
        #endregion

        #region IMapView implementation

        /// <summary>
        /// Reads the scale from the display, which can differ from the cached m_dScale, for example
        /// after SetScale.
        /// </summary>
        public double Scale
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapDisplay.Scale;
            }
        }

        /// <summary>
        /// Reads the rotation from the display, which also reflects gesture rotations that
        /// m_dRotation does not record.
        /// </summary>
        public double Rotation
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapDisplay.Rotation;
            }
        }

        public IPoint Position
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapDisplay.Position;
            }
        }

        public IEnvelope Extent
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapDisplay.Extent;
            }
        }

        /// <summary>
        /// The screen rectangle the display renders into, as last set by the first frame,
        /// OnSurfaceChanged or SetDeviceFrame.
        /// </summary>
        public RECT DeviceFrame
        {
            get
            {
                if(!m_bInitialized)
                {
                    throw new Exception("Map renderer not initialized yet.");
                }

                return m_mapDisplay.DeviceFrame;
            }
        }
           
        /// <summary>
        /// Not supported by this view; every call throws.
        /// </summary>
        public void Dim(int lValue)
        {
            throw new NotSupportedException();  
        }

        /// <summary>
        /// The deltas are in the same screen units as GestureDetector scroll distances.
        /// OnExtentChanged is raised after the display pans.
        /// </summary>
        public void Pan(double[] arrDeltaXY)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.Pan(arrDeltaXY);

            if(OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged();
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }    
            }  
        }

        /// <summary>
        /// Zooms the display about a screen point, then refreshes m_dScale, the scale bar and
        /// subscribers.
        /// </summary>
        public void Zoom(double[] Pt, double dFactor)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            // Once the scale passes MAX_SCALE, zoom-out requests (factor ≤ 1) are ignored, while
            // zoom-in still passes.
            if((m_dScale > MAX_SCALE) && (dFactor <= 1.0))
                return;

            // Pt is the screen focus point. The pinch passes the gesture focus, and the double-tap
            // drag passes the view centre.
            m_mapDisplay.Zoom(Pt, dFactor);

            // Refreshed after each zoom, so the next call's MAX_SCALE test sees the actual scale.
            // For example, once it reads 600000000, a factor of 0.8 on the next call returns
            // early, while 1.25 still zooms.
            m_dScale = m_mapDisplay.Scale;

            // Scale is converted to ground metres per screen pixel: one pixel is 0.0254/dpi metres
            // on screen, times the scale denominator. For example, at 1:10000 and 254 dpi this
            // gives 1 m per pixel.
            double dMeterPerPixel = m_dScale * (0.0254 / m_dpi);

            // The scale bar is a view and has to be updated on the UI thread; Zoom is also reached
            // from gesture and background callbacks.
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    ((ScaleBarView)m_scaleBar).SetMeterPerPixel(dMeterPerPixel);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            if (OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged();
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Rotates around a screen point by the given delta, as the rotation gesture does. It does
        /// not touch m_dRotation or the north arrow; the gesture listener updates the arrow itself.
        /// </summary>
        public void Rotate(double[] Pt, double dRotation)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.Rotate(Pt, dRotation);

            if(OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged();
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// The scale bar is set from the requested scale at once, even when the display animates.
        /// m_dScale keeps its old value until the next Zoom or SetPositionEx.
        /// </summary>
        public void SetScale(double dScale, int nAnimationTime)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.SetScale(dScale, nAnimationTime);

            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    // For example, a scale of 5000 at 254 dpi gives 5000 × 0.0001 = 0.5 m per
                    // pixel.
                    m_scaleBar.SetMeterPerPixel(dScale * (0.0254 / m_dpi));
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            });

            if (OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged();
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        public void SetRotation(double dRotation, int nAnimationTime)
        {
            // Rotation and position are stored even before the renderer is ready. OnDrawFrame
            // replays m_pos, m_dScale and m_dRotation right after the first initialisation.
            m_dRotation = dRotation;

            // Before initialisation nothing else happens: no display change, no arrow update and
            // no OnExtentChanged.
            if(m_bInitialized)
            {
                m_mapDisplay.SetRotation(dRotation, nAnimationTime);

                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        // The field is read when the main-thread action runs, so a later
                        // SetRotation made before then wins.
                        m_northArrow.Azimuth = m_dRotation;
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex);
                    }
                });

                if (OnExtentChanged != null)
                {
                    try
                    {
                        OnExtentChanged();
                    }
                    catch(Exception ex)
                    {
                        log.Error(ex);
                    }
                    
                }
            } 
        }

        /// <summary>
        /// Stores the position only. m_dScale is kept, so the first-frame replay combines this
        /// position with the cached scale.
        /// </summary>
        public void SetPosition(IPoint pos, int nAnimationTime)
        {
            // OnExtentChanged is raised here even when the renderer is not yet initialised, unlike
            // SetPositionEx and SetRotation.
            m_pos = pos;

            if(m_bInitialized)
            {
                m_mapDisplay.SetPosition(pos, nAnimationTime);
            }

            if(OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged(); 
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Stores both values, so a call before initialisation fixes the position and scale for the
        /// first frame. Once the renderer is ready, it moves the display and updates the scale bar
        /// from the requested scale.
        /// </summary>
        public void SetPositionEx(IPoint pos, double dScale, int nAnimationTime)
        {
            m_pos = pos;
            m_dScale = dScale;

            if(m_bInitialized)
            {
                m_mapDisplay.SetPositionEx(pos, dScale, nAnimationTime);

                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        m_scaleBar.SetMeterPerPixel(dScale * (0.0254 / m_dpi));
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex);
                    }
                });

                if (OnExtentChanged != null)
                {
                    try
                    {
                        OnExtentChanged();
                    }
                    catch(Exception ex)
                    {
                        log.Error(ex);
                    }
                }
            } 
        }

        /// <summary>
        /// Fits the display to an envelope; m_dScale is not refreshed here.
        /// </summary>
        public void SetExtent(IEnvelope Extent, int nAnimationTime)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.SetExtent(Extent, nAnimationTime);

            if(OnExtentChanged != null)
            {
                try
                {
                    OnExtentChanged();
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Sets the render rectangle and raises OnDeviceFrameChanged. The first frame and
        /// OnSurfaceChanged set the frame without raising it.
        /// </summary>
        public void SetDeviceFrame(ALRINOR.Zeno.MapRenderEngine.RECT rc)
        {
           if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.SetDeviceFrame(rc);

            if(OnDeviceFrameChanged != null)
            {
                try
                {
                    OnDeviceFrameChanged(rc);
                }
                catch(Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Converts a screen pixel to a map point; TrackObjects, MoveTrackedObjects and the float
        /// SearchObjects build on it.
        /// </summary>
        public IPoint ToMapPoint(int x, int y)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            return m_mapDisplay.ToMapPoint(x, y);
        }

        /// <summary>
        /// Converts a map point to screen pixels, returned through the out parameters.
        /// </summary>
        public void FromMapPoint(IPoint mapPos, out int x, out int y)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            m_mapDisplay.FromMapPoint(mapPos, out x, out y);
        }

        /// <summary>
        /// Both distance conversions go straight to the display and need an initialised renderer.
        /// </summary>
        public double ToMapDistance(double dDeviceDistance)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }
 
            return m_mapDisplay.ToMapDistance(dDeviceDistance);
        }

        public double FromMapDistance(double dMapDistance)
        {
            if(!m_bInitialized)
            {
                throw new Exception("Map renderer not initialized yet.");
            }

            return m_mapDisplay.FromMapDistance(dMapDistance);
        }

        ///<summary>OnPointerUp시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnPointerUpEventHandler OnPointerUp;
        ///<summary>OnPointerDown시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnPointerDownEventHandler OnPointerDown;
        ///<summary>OnPointerMouve시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnPointerMoveEventHandler OnPointerMove;
        ///<summary>OnExtentChanged시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnExtentChangedEventHandler OnExtentChanged;
        ///<summary>OnDeviceFrameChanged시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnDeviceFrameChangedEventHandler OnDeviceFrameChanged;
        ///<summary>OnLayerAdded시 호출되는 이벤트</summary> 
        public event MapEvents.OnLayerAddedEventHandler OnLayerAdded;
        ///<summary>OnLayerInserted시 호출되는 이벤트</summary> 
        public event MapEvents.OnLayerInsertedEventHandler OnLayerInserted;
        ///<summary>OnLayerRemoved시 호출되는 이벤트</summary> 
        public event MapEvents.OnLayerRemovedEventHandler OnLayerRemoved;
        ///<summary>OnLayerChanged시 호출되는 이벤트</summary> 
        public event MapEvents.OnLayerChangedEventHandler OnLayerChanged;
        ///<summary>OnLayerMoved시 호출되는 이벤트</summary> 
        public event MapEvents.OnLayerMovedEventHandler OnLayerMoved;
        ///<summary>OnRendererInitialized시 호출되는 이벤트</summary> 
        public event MapViewEvents.OnRendererInitializedEventHandler OnRendererInitialized;
        #endregion

        #region IMapGraphics implementation

        /// <summary>
        /// The graphic-object members cast the engine to IGraphicObjectContainer and make no
        /// m_bInitialized check. Before SurfaceCreated and after Destroy, the engine reference is
        /// null.
        /// </summary>
        public void AddObject(IGraphicObject Obj)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).AddObject(Obj);
        }

        /// <summary>
        /// Access by position in the container; GetObjectById looks an object up by its id instead.
        /// </summary>
        public IGraphicObject GetObject(int nIndex)
        {
            return ((IGraphicObjectContainer)m_mapRenderEngine).GetObject(nIndex);
        }

        public IGraphicObject GetObjectById(int nId)
        {
            return ((IGraphicObjectContainer)m_mapRenderEngine).GetObjectById(nId);
        }

        public void InsertObject(int nIndex, IGraphicObject Obj)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).InsertObject(nIndex, Obj);
        }

        public void MoveObject(IGraphicObject Obj, int nTgtIndex)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).MoveObject(Obj, nTgtIndex);
        }

        public int NumObjects
        {
            get
            {
                return ((IGraphicObjectContainer)m_mapRenderEngine).NumObjects;
            }
        }

        public void RemoveAllObjects()
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).RemoveAllObjects();
        }

        public void RemoveObjectById(int nId)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).RemoveObjectById(nId);
        }

        public void RemoveObjectAtIndex(int nIndex)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).RemoveObjectAtIndex(nIndex);
        }

        public void RemoveObject(IGraphicObject Obj)
        {
            ((IGraphicObjectContainer)m_mapRenderEngine).RemoveObject(Obj);
        }

        /// <summary>
        /// Suspend and resume are passed straight to the engine; pairing them is left to the
        /// caller.
        /// </summary>
        public void SuspendUpdates()
        {
            m_mapRenderEngine.SuspendUpdates();
        }

        public void ResumeUpdates()
        {
            m_mapRenderEngine.ResumeUpdates();
        }

        /// <summary>
        /// Query over graphic objects. The float SearchObjects passes it an intersects envelope
        /// with recycling set to true.
        /// </summary>
        public IGraphicObjectCursor Search(IQueryFilter QueryFilter, bool bRecycling)
        {
            return m_mapRenderEngine.Search(QueryFilter, bRecycling);
        }
        #endregion

        #region IGestures implementation

        /// <summary>
        /// Maps each gesture interface type to a list used as a stack: Add pushes, Remove takes the
        /// instance out, and the last entry handles the events.
        /// </summary>
        private Dictionary<Type, List<IGesture>> m_dicGestures = new Dictionary<Type, List<IGesture>>();
        /// <summary>
        /// The detectors stay null in the layout designer or when Initialize fails early;
        /// OnTouchEvent skips any that are null.
        /// </summary>
        private GestureDetector m_GestureDetector;
        private ScaleGestureDetector m_ScaleGestureDetector;
        private RotationGestureDetector m_RotationGestureDetector;

        /// <summary>
        /// Registers the gesture under every interface it implements. Adding the same instance
        /// twice stores it twice, and each Remove call then takes out only the first copy.
        /// </summary>
        public void Add(IGesture Gesture)
        {
            List<Type> lstTypes = GetGestureTypes(Gesture);

            // A gesture that implements none of the known interfaces is rejected. One that
            // implements several is registered under each of them.
            if (lstTypes == null || lstTypes.Count == 0) throw new NotSupportedException();

            foreach (Type type in lstTypes)
            {
                List<IGesture> lstGestures;
                if (!m_dicGestures.TryGetValue(type, out lstGestures))
                {
                    lstGestures = new List<IGesture>();
                    m_dicGestures.Add(type, lstGestures);
                }

                lstGestures.Add(Gesture);
            }
        }

        /// <summary>
        /// Removes the instance from each of its interface lists wherever it sits, so removing a
        /// gesture below the top does not change which one is active.
        /// </summary>
        public void Remove(IGesture Gesture)
        {
            List<Type> lstTypes = GetGestureTypes(Gesture);

            if (lstTypes == null || lstTypes.Count == 0) throw new NotSupportedException();

            foreach (Type type in lstTypes)
            {
                // This throws KeyNotFoundException when no gesture of that type was ever added.
                m_dicGestures[type].Remove(Gesture);
            }
        }

        #region PanGesture Definition

        /// <summary>
        /// Default pan gesture: forwards scroll distances to MapView.Pan.
        /// </summary>
        public sealed class PanGesture : IPanGesture
        {
            private MapView m_MapView;

            public PanGesture(MapView mv)
            {
                m_MapView = mv;
            }

            /// <summary>
            /// The private parameterless constructor means instances can only be made with a map.
            /// </summary>
            private PanGesture()
            {
            }

            #region IPanGesture Members

            /// <summary>
            /// Returns true even if Pan failed, so OnScroll reports the scroll as handled.
            /// </summary>
            public bool OnPan(float deltaX, float deltaY)
            {
                try
                {
                    m_MapView.Pan(new double[] { deltaX, deltaY });
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return true;
            }

            #endregion
        };
        #endregion

        #region ScaleGesture Definition

        /// <summary>
        /// Default pinch zoom: forwards the detector's incremental factor to MapView.Zoom.
        /// </summary>
        public sealed class ScaleGesture : IScaleGesture
        {
           
            private MapView m_MapView;

            public ScaleGesture(MapView mv)
            {
                m_MapView = mv;
            }

            private ScaleGesture()
            {
            }

            #region IScaleGesture Members

            /// <summary>
            /// For example, a factor of 1.1 around (500, 800) zooms in by 10 % about that point.
            /// Zoom-out factors are dropped once the scale passes MAX_SCALE.
            /// </summary>
            public bool OnScale(float x, float y, float dScale)
            {
                try
                {
                    m_MapView.Zoom(new double[] { x, y }, dScale);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return true;
            }

            /// <summary>
            /// Returns true with no other effect; scaling keeps no start or end state here.
            /// </summary>
            public bool OnScaleEnd(float x, float y, float dScale)
            {
                return true;
            }

            public bool OnScaleBegin(float x, float y)
            {
                return true;
            }

            #endregion
        };
        #endregion

        #region RotationGestureDetector Definition

        /// <summary>
        /// Tracks two pointers and reports the accumulated rotation in radians, normalised to [0,
        /// 2π), with the focus at their midpoint.
        /// </summary>
        private class RotationGestureDetector
        {
            /// <summary>
            /// Base listener with no-op defaults; RotationGestureListener overrides the callbacks
            /// it needs.
            /// </summary>
            public class SimpleOnRotationGestureListener
            {
                public SimpleOnRotationGestureListener()
                { }

                /// <summary>
                /// The default result is true; the detector does not use the return value.
                /// </summary>
                public virtual bool OnRotate(RotationGestureDetector detector)
                {
                    return true;
                }

                public virtual void OnRotateBegin()
                { }

                public virtual void OnRotateEnd(RotationGestureDetector detector)
                { }
            }

            /// <summary>
            /// Marks a pointer slot as empty.
            /// </summary>
            private const int INVALID_POINTER_ID = -1;

            /// <summary>
            /// When set, the next two-pointer move takes a new baseline angle instead of rotating.
            /// </summary>
            private bool m_bFirstTouch;
            /// <summary>
            /// Becomes true on the first move that passes the start threshold; after that, small
            /// deltas rotate as well.
            /// </summary>
            private bool m_bRotationStarted;

            /// <summary>
            /// NaN means unset; Reset restores that when a pointer lifts.
            /// </summary>
            float m_fAngle = float.NaN;
            float m_fLastAngle = float.NaN;
            float m_fDeltaAngle = float.NaN;
            float[] m_arrFocusPt = new float[] { float.NaN, float.NaN };

            /// <summary>
            /// Pointer ids of the two tracked fingers; rotation is computed only while both are
            /// set.
            /// </summary>
            int m_nPtrID1 = INVALID_POINTER_ID;
            int m_nPtrID2 = INVALID_POINTER_ID;

            SimpleOnRotationGestureListener m_Listener;

            public RotationGestureDetector(Context context, SimpleOnRotationGestureListener listener)
            {
                m_Listener = listener;
            }

            /// <summary>
            /// Rotation accumulated since the gesture began, in radians within [0, 2π).
            /// </summary>
            public float Angle
            {
                get
                {
                    return m_fAngle;
                }
            }

            /// <summary>
            /// Unwrapped change from the previous accepted sample, in radians.
            /// </summary>
            public float DeltaAngle
            {
                get
                {
                    return m_fDeltaAngle;
                }
            }

            /// <summary>
            /// Midpoint of the two fingers; NaN until both are down and have moved.
            /// </summary>
            public float FocusX
            {
                get
                {
                    return m_arrFocusPt[0];
                }
            }

            public float FocusY
            {
                get
                {
                    return m_arrFocusPt[1];
                }
            }

            public virtual bool IsInProgress
            {
                get
                {
                    return m_bRotationStarted;
                }
            }

            /// <summary>
            /// Fed each MotionEvent that MapView.OnTouchEvent does not drop. It returns true, and
            /// errors are logged.
            /// </summary>
            public virtual bool OnTouchEvent(MotionEvent e)
            {
                try
                {
                    switch (e.ActionMasked)
                    {
                        case MotionEventActions.Down:
                            m_bFirstTouch = true;
                            // Index 0 is the only pointer on a Down, so its id fills the first
                            // slot.
                            m_nPtrID1 = e.GetPointerId(0);
                            break;

                        case MotionEventActions.PointerDown:
                            m_bFirstTouch = true;
                            // Each additional pointer overwrites the second slot, so a third
                            // finger takes over from the second.
                            m_nPtrID2 = e.GetPointerId(e.ActionIndex);
                            break;

                        case MotionEventActions.Move:

                            if (m_nPtrID1 != INVALID_POINTER_ID && m_nPtrID2 != INVALID_POINTER_ID)
                            {
                                float x1 = e.GetX(e.FindPointerIndex(m_nPtrID1));
                                float y1 = e.GetY(e.FindPointerIndex(m_nPtrID1));
                                float x2 = e.GetX(e.FindPointerIndex(m_nPtrID2));
                                float y2 = e.GetY(e.FindPointerIndex(m_nPtrID2));

                                // For example, fingers at (100, 200) and (300, 400) give a focus
                                // of (200, 300).
                                m_arrFocusPt[0] = (x1 + x2) / 2;
                                m_arrFocusPt[1] = (y1 + y2) / 2;

                                if (m_bFirstTouch)
                                {
                                    m_bFirstTouch = false;

                                    m_fAngle = 0;
                                    m_fDeltaAngle = 0;
                                    // Baseline for later deltas; no rotation is reported on this
                                    // event.
                                    m_fLastAngle = ComputeAngle(x1, y1, x2, y2);
                                    // OnRotateBegin fires here, and fires again each time a small
                                    // delta re-arms the first-touch branch before rotation starts.
                                    m_Listener?.OnRotateBegin();
                                }
                                else
                                {
                                    float fAngleInDegrees = ComputeAngle(x1, y1, x2, y2);

                                    // The delta is not wrapped, so crossing the 0/2π seam gives a
                                    // jump of nearly ±2π for that one event; the accumulated Angle
                                    // is folded back below, but DeltaAngle is handed to Rotate as
                                    // is.
                                    m_fDeltaAngle = fAngleInDegrees - m_fLastAngle;

                                    // Small angle changes before rotation has started re-arm the
                                    // first-touch branch so the baseline angle is taken again; a
                                    // steady two-finger hold or pinch therefore does not drift
                                    // into a rotation. The 0.075 threshold is compared against
                                    // radians, as ComputeAngle returns radians.
                                    if (!m_bRotationStarted && Math.Abs(m_fDeltaAngle) < 0.075)
                                    {
                                        m_bFirstTouch = true;
                                    }
                                    else
                                    {
                                        m_fAngle += m_fDeltaAngle;
                                        m_fLastAngle = fAngleInDegrees;

                                        // Two steps keep Angle in [0, 2π): a negative sum is
                                        // lifted by one turn, then the modulo trims anything at or
                                        // above 2π. For example -0.5 becomes 5.78, and 6.5 becomes
                                        // 0.217.
                                        if (m_fAngle < 0)
                                        {
                                            m_fAngle += 2 * (float)Math.PI;
                                        }

                                        m_fAngle = m_fAngle % ((float)Math.PI * 2);

                                        // The listener reads Angle, DeltaAngle and the focus back
                                        // from this detector.
                                        m_Listener?.OnRotate(this);

                                        m_bRotationStarted = true;
                                    }
                                }
                            }
                            break;

                        case MotionEventActions.Up:
                            // Any pointer lifting ends the rotation, and the NaN values mark angle
                            // and focus as unset until the next two-pointer move.
                            Reset();
                            m_nPtrID1 = INVALID_POINTER_ID;
                            m_Listener?.OnRotateEnd(this);
                            break;

                        // Also ends the rotation and frees the second pointer slot.
                        case MotionEventActions.PointerUp:
                            Reset();
                            m_nPtrID2 = INVALID_POINTER_ID;
                            m_Listener?.OnRotateEnd(this);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }

                return true;
            }

            /// <summary>
            /// Clears the angles, the focus and the started flag; the pointer ids and m_bFirstTouch
            /// are left to the callers.
            /// </summary>
            private void Reset()
            {
                m_fAngle = float.NaN;
                m_fLastAngle = float.NaN;
                m_fDeltaAngle = float.NaN;
                m_arrFocusPt[0] = float.NaN;
                m_arrFocusPt[1] = float.NaN;
                m_bRotationStarted = false;
            }

            /// <summary>
            /// Compute angle given a two point
            /// </summary>
            /// <returns>Radians</returns>
            private float ComputeAngle(float fX1, float fY1, float fX2, float fY2)
            {
                // Atan2 gives (-π, π]; adding 2π maps it to [0, 2π).
                double dAngle = Math.Atan2(fY2 - fY1, fX2 - fX1);

                // For example, from (0, 0) to (0, -10) Atan2 gives -π/2, which becomes 3π/2, about
                // 4.712.
                if (dAngle < 0)
                {
                    dAngle += 2 * Math.PI;
                }

                return (float)dAngle;
            }
        };
        #endregion

        #region GestureListener Definition

        /// <summary>
        /// Receives GestureDetector callbacks. Taps and long presses run on thread-pool tasks and
        /// go first to the map's tap events, then to the active gesture of that kind; scrolls go to
        /// the active pan gesture on the UI thread.
        /// </summary>
        private class GestureListener : GestureDetector.SimpleOnGestureListener
        {
            private MapView m_MapView;

            /// <summary>
            /// One task per kind of callback; a new callback is dropped while the previous one of
            /// the same kind is still running.
            /// </summary>
            Task m_tskLongPress;
            Task m_tskDoubleTap;
            Task m_tskSingleTap;

            public GestureListener(MapView mv)
            {
                m_MapView = mv;
            }

            public override bool OnDoubleTap(MotionEvent e)
            {
                // One double tap is handled at a time. The flag is set at once, before the task
                // runs, so that subsequent Move events zoom.
                if (m_tskDoubleTap?.Wait(0) == false) return false;
                m_MapView.m_bDoubleTabbed = true;
                float fX = e.GetX();
                float fY = e.GetY();
                m_tskDoubleTap = Task.Run(() =>
                {
                    try
                    {
                        // The null-conditional call skips the search entirely when there are no
                        // subscribers; otherwise each tap searches the objects under the finger
                        // and hands the cursor over. A true result stops the gesture fallback.
                        if (m_MapView.OnDoubleTap?.Invoke(fX, fY, m_MapView.SearchObjects(fX, fY)) == true)
                        {
                            return true;
                        }
                        else
                        {
                            // Fallback: the most recently added double-tap gesture, if there is
                            // one.
                            IGesture activeGesture = m_MapView.GetActveGesture(typeof(IDoubleTapGesture));
                            if (activeGesture != null && (activeGesture as IDoubleTapGesture).OnDoubleTap(fX, fY))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);

                    }
                    return false;

                });
                // false is always returned, because the handler's result is only known once the
                // background task finishes.
                return false;
            }


            /// <summary>
            /// The detector fires this only after ruling out a double tap, so a double tap does not
            /// also produce two single taps.
            /// </summary>
            public override bool OnSingleTapConfirmed(MotionEvent e)
            {
                // The same one-at-a-time rule as for double taps.
                if (m_tskSingleTap?.Wait(0) == false) return false;
                float fX = e.GetX();
                float fY = e.GetY();
                m_tskSingleTap = Task.Run(() =>
                {
                    try
                    {
                        // The same pattern as the double tap: the event first, with the hit
                        // cursor, then the active single-tap gesture.
                        if (m_MapView.OnSingleTap?.Invoke(fX, fY, m_MapView.SearchObjects(fX, fY)) == true)
                        {
                            return true;
                        }
                        else
                        {
                            IGesture activeGesture = m_MapView.GetActveGesture(typeof(ISingleTapGesture));
                            if (activeGesture != null && (activeGesture as ISingleTapGesture).OnSingleTap(fX, fY))
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);

                    }
                    return false;

                }); 

                // Returns false at once, because the handler's outcome is known only when the task
                // ends.
                return false;
              
            }

            /// <summary>
            /// A long press first lets OnLongPress subscribers claim an object for dragging. The
            /// active long-press gesture runs only when none of them claims one.
            /// </summary>
            public override void OnLongPress(MotionEvent e)
            {
                if (m_tskLongPress?.Wait(0) == false) return;
                float fX = e.GetX();
                float fY = e.GetY();
                m_tskLongPress = Task.Run(() =>
                {
                    try
                    {
                        // A long press that follows a double tap, or that fires after the finger
                        // was lifted, is ignored so that the double-tap drag-zoom and a released
                        // touch do not start object tracking.
                        if (m_MapView.m_bDoubleTabbed || !m_MapView.m_bTouched)
                        {
                            return;
                        }

                        if (m_MapView.OnLongPress != null)
                        {
                            float x = fX;
                            float y = fY;
                            // The float overload returns null on failure, so listeners may receive
                            // a null cursor.
                            IGraphicObjectCursor pCur = m_MapView.SearchObjects(x, y);
                            // The tracker is cleared so that the loop condition starts fresh for
                            // this press.
                            m_MapView.GraphicObjectTracker = null;

                            // The invocation list is taken once, so subscribers added during the
                            // loop are not called for this press.
                            Delegate[] arrInvocationList = m_MapView.OnLongPress.GetInvocationList();
                            // Listeners run in order until one of them supplies a tracker through
                            // the fourth argument. The loop stops at the first non-null tracker,
                            // so later listeners do not run for that press.
                            for (int i = 0; i < arrInvocationList.Count() && m_MapView.GraphicObjectTracker == null; i++)
                            {
                                // The tracker slot is passed in an object array so that
                                // DynamicInvoke can return an out or ref value through arrPars[3];
                                // it is read back after each call.
                                object[] arrPars = new object[] { x, y, pCur, m_MapView.GraphicObjectTracker };

                                try
                                {
                                    if (pCur != null)
                                    {
                                        // Every listener gets the same cursor, so it is rewound
                                        // before each call; otherwise a later listener would start
                                        // where the previous one stopped.
                                        pCur.Reset();
                                    }

                                    arrInvocationList[i].DynamicInvoke(arrPars);
                                }
                                catch (Exception ex)
                                {
                                    log.Error(ex);
                                }

                                // A listener that leaves the slot null lets the next one run. When
                                // a listener throws, the error is logged and the slot is still
                                // read back.
                                m_MapView.GraphicObjectTracker = (IGraphicObjectTracker)arrPars[3];
                            }

                            // When a tracker is claimed, tracking is signalled and the device
                            // vibrates for 250 ms. The method returns early, so the
                            // ILongPressGesture fallback does not run as well.
                            if (m_MapView.GraphicObjectTracker != null)
                            {
                                m_MapView.m_whndTrackingObjects.Set();
                                Vibrator vb = this.m_MapView.Context.GetSystemService(Context.VibratorService) as Vibrator;
                                if (vb != null && vb.HasVibrator)
                                {
                                    vb.Vibrate(250);
                                }
                                return;
                            }
                        }

                        // Reached when there are no OnLongPress subscribers or none of them
                        // supplied a tracker.
                        IGesture activeGesture = m_MapView.GetActveGesture(typeof(ILongPressGesture));

                        if (activeGesture != null)
                        {
                            (activeGesture as ILongPressGesture).OnLongPress(fX, fY);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }); 
            }

            /// <summary>
            /// The distances from GestureDetector are the previous position minus the current one,
            /// passed straight to Pan.
            /// </summary>
            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                try
                {
                    // Returns false when no pan gesture is registered or the active one declines.
                    IGesture activeGesture = m_MapView.GetActveGesture(typeof(IPanGesture));
                    if (activeGesture != null && (activeGesture as IPanGesture).OnPan(distanceX, distanceY))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return false;
            }
        };
        #endregion

        #region ScaleGestureListener Definition

        /// <summary>
        /// Bridges ScaleGestureDetector to the active IScaleGesture, passing the pinch focus in
        /// view pixels.
        /// </summary>
        private class ScaleGestureListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            private MapView m_MapView;

            public ScaleGestureListener(MapView mv)
            {
                m_MapView = mv;
            }

            /// <summary>
            /// Returning false tells ScaleGestureDetector that this factor was not applied, so it
            /// keeps measuring from the last accepted event.
            /// </summary>
            public override bool OnScale(ScaleGestureDetector detector)
            {
                try
                {
                    IGesture activeGesture = m_MapView.GetActveGesture(typeof(IScaleGesture));
                    // ScaleFactor is relative to the previous scale event, so each call applies an
                    // incremental zoom.
                    if (activeGesture != null
                        && (activeGesture as IScaleGesture).OnScale(detector.FocusX, detector.FocusY, detector.ScaleFactor))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return false;
            }

            /// <summary>
            /// Returning false here stops ScaleGestureDetector from starting the scale gesture, so
            /// no OnScale calls follow.
            /// </summary>
            public override bool OnScaleBegin(ScaleGestureDetector detector)
            {
                try
                {
                    IGesture activeGesture = m_MapView.GetActveGesture(typeof(IScaleGesture));
                    if (activeGesture != null
                        && (activeGesture as IScaleGesture).OnScaleBegin(detector.FocusX, detector.FocusY))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return false;
            }

            /// <summary>
            /// Notifies the active gesture; the default ScaleGesture ignores it.
            /// </summary>
            public override void OnScaleEnd(ScaleGestureDetector detector)
            {
                try
                {
                    IGesture activeGesture = m_MapView.GetActveGesture(typeof(IScaleGesture));
                    if (activeGesture != null)
                        (activeGesture as IScaleGesture).OnScaleEnd(detector.FocusX, detector.FocusY, detector.ScaleFactor);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        };
        #endregion

        #region RotationGestureListener Definition

        /// <summary>
        /// Turns detector events into map rotation and keeps the north arrow in step with the
        /// accumulated angle.
        /// </summary>
        private class RotationGestureListener : RotationGestureDetector.SimpleOnRotationGestureListener
        {
            private MapView m_MapView;

            public RotationGestureListener(MapView mv)
            {
                m_MapView = mv;
            }

            /// <summary>
            /// North-arrow azimuth in degrees at the start of the gesture.
            /// </summary>
            private float m_fRotStartAzi;
            /// <summary>
            /// Reused for every event; Rotate receives the same array with fresh focus values.
            /// </summary>
            private double[] m_Pt = new double[2];

            public override bool OnRotate(ALRINOR.Zeno.Map.MapView.RotationGestureDetector detector)
            {
                try
                {
                    m_Pt[0] = detector.FocusX;
                    m_Pt[1] = detector.FocusY;

                    // The rotation is applied around the two-finger midpoint using the unwrapped
                    // per-event delta.
                    m_MapView.Rotate(m_Pt, detector.DeltaAngle);

                    // Converts the accumulated rotation from radians to degrees and adds it to the
                    // azimuth captured at OnRotateBegin. For example, a start of 350 plus π/6
                    // (30°) gives 380, which the modulo below turns into 20.
                    float fAzimuth = m_fRotStartAzi + (detector.Angle * 360 / (2 * (float)Math.PI));

                    // Angle lies in [0, 2π), so a negative sum comes only from a negative starting
                    // azimuth; for example, -30 plus 0 gives 330.
                    if (fAzimuth < 0)
                    {
                        fAzimuth += 360;
                    }

                    m_MapView.m_northArrow.Azimuth = fAzimuth % 360;

                    return true;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return false;
            }

            /// <summary>
            /// Called each time the detector takes a baseline, which can happen several times
            /// before rotation starts; each call reads the arrow again.
            /// </summary>
            public override void OnRotateBegin()
            {
                try
                {
                    // Captures the arrow azimuth once per gesture so OnRotate can add the
                    // accumulated angle to it instead of compounding per-event deltas.
                    m_fRotStartAzi = (float)m_MapView.m_northArrow.Azimuth;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            /// <summary>
            /// Nothing happens when rotation ends, since the arrow already shows the last azimuth
            /// from OnRotate.
            /// </summary>
            public virtual void OnRotateEnd(ALRINOR.Zeno.Map.MapView.RotationGestureDetector detector)
            {
            }
        };
        #endregion
        #endregion

        #region ISnappingEnvironment implementation

        /// <summary>
        /// The snapping members cast the engine to the render engine's ISnappingEnvironment and
        /// forward each call to it, with no m_bInitialized check.
        /// </summary>
        public void Clear()
        {
            cast<ALRINOR.Zeno.MapRenderEngine.ISnappingEnvironment>.obj(m_mapRenderEngine).Clear();
        }

        /// <summary>
        /// The floating and snapped symbols are set together, and GetSymbols reads them back
        /// together.
        /// </summary>
        public void SetSymbols(ISymbol FloatingSymbol, ISymbol SnappedSymbol)
        {
            cast<ALRINOR.Zeno.MapRenderEngine.ISnappingEnvironment>.obj(m_mapRenderEngine).SetSymbols(FloatingSymbol, SnappedSymbol);
        }

        public void GetSymbols(out ISymbol FloatingSymbol, out ISymbol SnappedSymbol)
        {
            cast<ALRINOR.Zeno.MapRenderEngine.ISnappingEnvironment>.obj(m_mapRenderEngine).GetSymbols(out FloatingSymbol, out SnappedSymbol);
        }

        /// <summary>
        /// Snap search with a pixel radius around a map point, in the same form as the engine hit
        /// test in SearchObjects.
        /// </summary>
        public IObjectCursor SnapObjects(IPoint Pt, double dSnapRadiusInPixels, alrinorGeometryHitType eHitType)
        {
            return cast<ALRINOR.Zeno.MapRenderEngine.ISnappingEnvironment>.obj(m_mapRenderEngine).SnapObjects(Pt, dSnapRadiusInPixels, eHitType);
        }

        /// <summary>
        /// Raised from the single-tap task with the tap position and the hit cursor. The single-tap
        /// gesture fallback is skipped when the last subscriber's result is true.
        /// </summary>
        public event MapGraphicEvents.OnSingleTapEventHandler OnSingleTap;
        /// <summary>
        /// Raised from the double-tap task with the tap position and the hit cursor. The double-tap
        /// gesture fallback is skipped when the last subscriber's result is true.
        /// </summary>
        public event MapGraphicEvents.OnDoubleTapEventHandler OnDoubleTap;
        /// <summary>
        /// Subscribers are called one by one through DynamicInvoke, so each can supply a drag
        /// tracker through its fourth parameter.
        /// </summary>
        public event MapGraphicEvents.OnLongPressEventHandler OnLongPress;
        #endregion
    }
}
