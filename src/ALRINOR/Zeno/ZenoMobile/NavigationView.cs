/*
 * Draws a live navigation map that guides the user from the current position to a target, and sets
 * three arrow images for the horizontal, vertical and height offsets. The first layout of the
 * drawing view runs Init, which creates two bitmaps and their canvases, resets the viewport state
 * and subscribes to view-model property changes. Those changes queue viewport refits on
 * m_viewPortTask and redraws on m_canvasTask. Each queued step is chained with ContinueWith, so
 * steps of one kind run one after another on background threads. Map points become pixels as
 * offsets from ViewModel.ReferencePoint, with Y negated, mapped through m_viewPortMatrix. That
 * matrix fits the extent m_rcView into m_fullViewPort.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Screen whose fields are shared between UI-thread handlers and the background redraw and
    /// viewport tasks, guarded partly by ViewModel.m_geometrySync.
    /// </summary>
    [Activity]
    public class NavigationView : ZenoActivity<NavigationViewModel>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Custom view whose OnDrawing event paints m_imageViewBitmap, the last finished frame.
        /// </summary>
        private CanvasView m_imageView;
        /// <summary>
        /// Redraw paints into m_cacheBitmap through this canvas and only then copies the result
        /// into m_imageViewBitmap, so partial drawing stays off the bitmap the view shows.
        /// </summary>
        private Canvas m_cacheCanvas;
        private Canvas m_imageViewCanvas;
        private ImageView m_verticalImage;
        private ImageView m_heightImage;
        private ImageView m_horizontalImage;
        /// <summary>
        /// Tail of the redraw chain; each RedrawTask call replaces it with a continuation, so
        /// redraws never overlap on the shared canvases.
        /// </summary>
        private Task m_canvasTask;
        /// <summary>
        /// Tail of the viewport chain, extended the same way by RefreshViewPortTask.
        /// </summary>
        private Task m_viewPortTask;
        /// <summary>
        /// RedrawArrows picks green arrows for offsets within Sigma2D and red ones otherwise, with
        /// the direction taken from the offset's sign.
        /// </summary>
        private Bitmap m_arrowGreenUp;
        private Bitmap m_arrowGreenDown;
        private Bitmap m_arrowRedUp;
        private Bitmap m_arrowRedDown;
        private Bitmap m_arrowRedLeft;
        private Bitmap m_arrowRedGroundDown;
        private Bitmap m_arrowRedGroundUp;
        private Bitmap m_arrowGreenLeft;
        private Bitmap m_arrowGreenGroundDown;
        private Bitmap m_arrowGreenGroundUp;
        private Bitmap m_arrowGreenRight;
        private Bitmap m_arrowRedRight;
        private Bitmap m_targetPin;
        private Bitmap m_bmpVertex;
        private Bitmap m_bmpActiveVertex;
        private Bitmap m_positionCircle;
        /// <summary>
        /// Small arrow drawn beside the position cursor and rotated by ViewModel.Azimuth.
        /// </summary>
        private Bitmap m_compassArrow;
        private Bitmap m_cacheBitmap;
        private Bitmap m_imageViewBitmap;
        private Paint m_perpendicularPaint;
        private Paint m_targetAreaPaint;
        private Paint m_grayPaint;
        private Paint m_linePaint;
        private Paint m_borderPaint;
        private Path m_drawingPointsPath;
        private Path m_perpendicularPath;
        /// <summary>
        /// Canvas positions reused across redraws and filled in place by ToCanvasPoint; any of them
        /// is null when its map point could not be mapped.
        /// </summary>
        private PointF m_target;
        private PointF m_current;
        private PointF m_activePosition;
        private PointF m_perpendicularCorner;
        private PointF m_cachePoint;
        /// <summary>
        /// Maps offsets from ReferencePoint into canvas pixels; InitViewPort replaces it with
        /// identity and ChangeViewPort sets it from m_rcView.
        /// </summary>
        private Matrix m_viewPortMatrix;
        private Matrix m_compassRotation;
        /// <summary>
        /// Current visible extent in offset units from ReferencePoint, with Left and Top at 0; null
        /// until the first fit after InitViewPort.
        /// </summary>
        private Rectangle m_rcView;
        /// <summary>
        /// Canvas area the extent is fitted into: the full canvas inset by 50 px on every side.
        /// </summary>
        private RectF m_fullViewPort;
        /// <summary>
        /// While true, ChangeViewPort returns at its start and a running zoom animation stops;
        /// DisplayOverview sets it to hold or cut short viewport changes.
        /// </summary>
        private bool m_abortViewPortChanging;
        /// <summary>
        /// Target and walking direction the viewport was last fitted for; a change in either forces
        /// a full refit.
        /// </summary>
        private IPoint m_LastTgtPoint;
        private bool m_bInitialized;
        /// <summary>
        /// True when the last fit clamped its distance up to MinZoomDistance; the view then stays
        /// as it is while the points remain visible.
        /// </summary>
        private bool m_bMinimumZoomReached;
        /// <summary>
        /// Distance used for the last fit; NaN after InitViewPort, which turns off the
        /// keep-current-zoom shortcut in ChangeViewPort.
        /// </summary>
        private double m_dLastDistanceToTarget;
        private NavigationViewModel.Direction m_eWalkingDirection;
        /// <summary>
        /// Radius in pixels of the last drawn Sigma2D circle; Redraw moves it 1 px per frame toward
        /// the wanted radius.
        /// </summary>
        private float m_lastStdDev2dDRadius;

        /// <summary>
        /// Loads the bitmaps and paints, and hooks drawing and layout; any exception is logged and
        /// leaves the screen partly set up.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                SetContentView(Resource.Layout.Navigation);

                m_imageView = FindViewById<CanvasView>(Resource.Id.navigationView);
                m_imageView.SetLayerType(Android.Views.LayerType.Software, null);
                // Paints a white rounded background, then the last finished frame; until Init has
                // created the frame, it asks for another draw after 1 s, so the view keeps
                // polling.
                m_imageView.OnDrawing += (sender, canvas) =>
                {
                    try
                    {
                        canvas.DrawRoundRect(new RectF(0, 0, canvas.Width, canvas.Height), 15, 15, m_borderPaint);
                        if(m_imageViewBitmap != null)
                        {
                            canvas.DrawBitmap(m_imageViewBitmap, 0, 0, null);
                        }
                        else
                        {
                            m_imageView.PostInvalidateDelayed(1000);
                        }
                    }
                    catch(System.Exception e)
                    {
                        log.Error(e);
                    }
                };

                // Cursor, pin and vertex images are kept at half their resource size, the compass
                // arrow at 20x20 and the offset arrows at 45x45; each decoded source is recycled
                // after scaling to release its pixel memory.
                var bmp = BitmapFactory.DecodeResource(Resources, ALRINOR.Zeno.SurveySystems.Resource.Raw.GNSSCursor);
                m_positionCircle = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 2, bmp.Height / 2, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Raw.target_pin);
                m_targetPin = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 2, bmp.Height / 2, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Raw.vertex);
                m_bmpVertex = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 2, bmp.Height / 2, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Raw.active_vertex);
                m_bmpActiveVertex = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 2, bmp.Height / 2, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow);
                m_compassArrow = Bitmap.CreateScaledBitmap(bmp, 20, 20, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_down);
                m_arrowGreenDown = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_up);
                m_arrowRedUp = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_down);
                m_arrowRedDown = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_left);
                m_arrowRedLeft = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_right);
                m_arrowRedRight = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_ground_down);
                m_arrowRedGroundDown = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_red_ground_up);
                m_arrowRedGroundUp = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_up);
                m_arrowGreenUp = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_down);
                m_arrowGreenDown = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_left);
                m_arrowGreenLeft = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_right);
                m_arrowGreenRight = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_ground_down);
                m_arrowGreenGroundDown = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                bmp = BitmapFactory.DecodeResource(Resources, Resource.Drawable.arrow_green_ground_up);
                m_arrowGreenGroundUp = Bitmap.CreateScaledBitmap(bmp, 45, 45, true);
                bmp.Recycle();

                m_perpendicularPaint = new Paint();
                m_perpendicularPaint.Color = Color.Red;
                m_perpendicularPaint.StrokeWidth = 4;
                m_perpendicularPaint.SetStyle(Paint.Style.Stroke);
                m_perpendicularPaint.AntiAlias = true;
                // Dashes of 10 px drawn, 5 px skipped.
                m_perpendicularPaint.SetPathEffect(new DashPathEffect(new float[] { 10, 5 }, 0));

                m_linePaint = new Paint();
                m_linePaint.Color = Color.Turquoise;
                m_linePaint.StrokeWidth = 8;
                m_linePaint.SetStyle(Paint.Style.Stroke);
                m_linePaint.AntiAlias = true;

                // Color and style are set again on every Redraw, which switches this paint between
                // fill and stroke.
                m_targetAreaPaint = new Paint();
                m_targetAreaPaint.SetStyle(Paint.Style.Fill);
                m_targetAreaPaint.AntiAlias = true;

                m_borderPaint = new Paint();
                m_borderPaint.Color = Color.White;
                m_borderPaint.SetStyle(Paint.Style.Fill);
                m_borderPaint.StrokeWidth = 4;

                m_verticalImage = FindViewById<ImageView>(Resource.Id.vertDifferenceImage);
                m_heightImage = FindViewById<ImageView>(Resource.Id.heightDifferenceImage);
                m_horizontalImage = FindViewById<ImageView>(Resource.Id.horDifferenceImage);

                m_perpendicularPath = new Path();
                m_drawingPointsPath = new Path();

                m_compassRotation = new Matrix();

                // Each output R, G and B is 0.6·R + 0.3·G + 0.6·B, with alpha kept, so the image
                // turns gray; for example pure red (255,0,0) becomes 153 in every channel.
                float[] matrix =
                {
                    0.6f, 0.3f, 0.6f, 0, 0,
                    0.6f, 0.3f, 0.6f, 0, 0,
                    0.6f, 0.3f, 0.6f, 0, 0,
                    0,    0,    0,    1, 0
                };
                m_grayPaint = new Paint();
                var filter = new ColorMatrixColorFilter(new ColorMatrix(matrix));
                m_grayPaint.SetColorFilter(filter);

                // Init acts only on the first layout, when the view has its size. Later layouts
                // just queue a redraw. This handler must create m_canvasTask, because RedrawTask
                // locks on it and would fail while it is null.
                m_imageView.LayoutChange += (sender, args) =>
                {
                    lock(this)
                    {
                        try
                        {
                            Init();
                            if(m_canvasTask == null)
                            {
                                m_canvasTask = Task.Run(() => Redraw(m_cacheCanvas));
                            }
                            else
                            {
                                lock(m_canvasTask)
                                {
                                    // ContinueWith runs after the previous redraw however that one
                                    // ended, so a redraw that throws does not stop the chain.
                                    m_canvasTask = m_canvasTask.ContinueWith(t => Redraw(m_cacheCanvas));
                                }
                            }
                        }
                        catch(System.Exception e)
                        {
                            log.Error(e);
                        }
                    }
                };
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// base.OnDestroy still runs when Release throws, because the exception is caught and
        /// logged first.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                // The model is held by the app's events: it leaves them with its page.
                ViewModel.Release();
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
            base.OnDestroy();
        }

        /// <summary>
        /// On a background thread, raises the abort flag so a running viewport change stops, and
        /// waits up to 1 s for it. It then adds the target, current and perpendicular points as one
        /// more list in DrawingPoints and queues a refit. After that refit it raises the flag again
        /// for 2 s, so queued viewport changes return at once and the view is held, and finally
        /// queues ResetViewPort.
        /// </summary>
        private void DisplayOverview()
        {
            Task.Run(() =>
            {
                m_abortViewPortChanging = true;
                m_viewPortTask.Wait(1000);
                m_abortViewPortChanging = false;
                lock(m_viewPortTask)
                {
                    ViewModel.DrawingPoints.Add(new List<IPoint>(new IPoint[] { ViewModel.Target, ViewModel.CurrentPosition, ViewModel.PerpendicularPoint }));
                    RefreshViewPortTask(ViewModel.DrawingPoints).ContinueWith(task =>
                    {
                        m_abortViewPortChanging = true;
                        Task.Delay(2000).Wait();
                        m_abortViewPortChanging = false;
                        ResetViewPort();
                    });
                }
            });
        }

        /// <summary>
        /// Queues a viewport check; ChangeViewPort itself decides whether a refit is needed.
        /// </summary>
        private void ResetViewPort()
        {
            RefreshViewPortTask(null);
        }

        /// <summary>
        /// The first call starts the chain and later calls append to it; the returned tail lets
        /// callers continue after this particular step.
        /// </summary>
        private Task RefreshViewPortTask(IEnumerable<List<IPoint>> pts)
        {
            if(m_viewPortTask == null)
            {
                return m_viewPortTask = Task.Run(() => ChangeViewPort(pts));
            }
            lock(m_viewPortTask)
            {
                return m_viewPortTask = m_viewPortTask.ContinueWith(task => ChangeViewPort(pts));
            }
        }

        /// <summary>
        /// Builds a bounding box in map coordinates where Top is the largest Y and Bottom the
        /// smallest. For example, (1,5) and (4,2) give Left 1, Right 4, Top 5, Bottom 2. An empty
        /// array leaves all four edges at NaN.
        /// </summary>
        private void ComputeExtent(IPoint[] pts, ref Rectangle rc)
        {
            rc.Left = rc.Right = rc.Top = rc.Bottom = double.NaN;
            if(pts.Length > 0)
            {
                var pt = pts[0];
                rc.Bottom = rc.Top = pt.Y;
                rc.Right = rc.Left = pt.X;
                for(int i = 1; i < pts.Length; i++)
                {
                    pt = pts[i];
                    if(pt.Y > rc.Top)
                    {
                        rc.Top = pt.Y;
                    }
                    if(pt.X < rc.Left)
                    {
                        rc.Left = pt.X;
                    }
                    if(pt.X > rc.Right)
                    {
                        rc.Right = pt.X;
                    }
                    if(pt.Y < rc.Bottom)
                    {
                        rc.Bottom = pt.Y;
                    }
                }
            }
        }

        /// <summary>
        /// A point counts as visible only strictly inside the view's pixel bounds; points on an
        /// edge, unmappable points and any exception give false. The check uses the whole view, not
        /// the 50 px inset m_fullViewPort.
        /// </summary>
        private bool IsInsideView(IPoint pt)
        {
            bool res = false;
            try
            {
                var p = ToCanvasPoint(pt, null);
                res = p != null && p.X > 0 && p.X < m_imageView.Width && p.Y > 0 && p.Y < m_imageView.Height;
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
            return res;
        }

        /// <summary>
        /// Sigma2D with a floor of 0.1: a Sigma2D of 0.05 gives 0.1, and a Sigma2D of 0.3 gives
        /// 0.3.
        /// </summary>
        private double MinZoomDistance
        {
            get
            {
                return ViewModel.Sigma2D <= 0.1 ? 0.1 : ViewModel.Sigma2D;
            }
        }

        /// <summary>
        /// Decides whether the extent must change, computes the new extent and ReferencePoint, and
        /// then either shifts the reference point or animates the zoom. It ends by setting
        /// m_viewPortMatrix and queueing a redraw. The pts argument is not read here.
        /// </summary>
        private void ChangeViewPort(IEnumerable<List<IPoint>> pts)
        {
            try
            {
                if(m_abortViewPortChanging || ViewModel.CurrentPosition == null || ViewModel.Target == null)
                {
                    return;
                }
                bool bRefresh = true;
                Rectangle rcView = null;
                double angle, dist;
                // IPoint is an interface, so != compares references: a new target object forces a
                // refit even when it has the same coordinates.
                bool bNewTarget = m_LastTgtPoint != ViewModel.Target;
                bool bNewWalkingDirection = m_eWalkingDirection != ViewModel.WalkingDirection;
                lock(ViewModel.m_geometrySync)
                {
                    if(bNewTarget || bNewWalkingDirection)
                    {
                        m_LastTgtPoint = ViewModel.Target;
                        m_eWalkingDirection = ViewModel.WalkingDirection;
                    }
                    else if(IsInsideView(ViewModel.CurrentPosition) && IsInsideView(ViewModel.PerpendicularPoint))
                    {
                        bool bTargetIsInsideView = true;
                        if(ViewModel.WalkingDirection == NavigationViewModel.Direction.ToLine)
                        {
                            dist = System.Math.Abs(ViewModel.VerticalDistance);
                        }
                        else
                        {
                            bTargetIsInsideView = IsInsideView(ViewModel.Target);
                            ViewModel.CurrentPosition.ComputeDirectionAndDistance(ViewModel.Target, out angle, out dist);
                        }
                        if(bTargetIsInsideView && !double.IsNaN(m_dLastDistanceToTarget))
                        {
                            if(m_bMinimumZoomReached || dist > (m_dLastDistanceToTarget / 2))
                            {
                                return;
                            }
                        }
                    }

                    ViewModel.CurrentPosition.ComputeDirectionAndDistance(ViewModel.Target, out angle, out dist);
                    rcView = new Rectangle();
                    // Close range: the view becomes a square 2·dist wide. ReferencePoint, its
                    // origin corner, is put at dist·√2 from the target, which is the
                    // corner-to-center distance of that square. For example, dist 3 gives a 6x6
                    // square with the reference about 4.24 from the target. Distances below
                    // MinZoomDistance are raised to it and mark the minimum zoom.
                    if(dist < 5)
                    {
                        m_bMinimumZoomReached = false;
                        if(dist < MinZoomDistance)
                        {
                            dist = MinZoomDistance;
                            m_bMinimumZoomReached = true;
                        }
                        rcView.Top = 0;
                        rcView.Left = 0;
                        rcView.Right = 2 * dist;
                        rcView.Bottom = 2 * dist;
                        m_dLastDistanceToTarget = dist;

                        ViewModel.Target.ComputePointAtDistance(-System.Math.PI / 4, dist * System.Math.Sqrt(2), ViewModel.ReferencePoint);
                    }
                    else
                    {
                        m_bMinimumZoomReached = false;
                        // In ToLine mode the zoom follows the offset across the line rather than
                        // the straight distance to the target.
                        if(ViewModel.WalkingDirection == NavigationViewModel.Direction.ToLine)
                        {
                            dist = System.Math.Abs(ViewModel.VerticalDistance);
                        }
                        if(dist < MinZoomDistance)
                        {
                            dist = MinZoomDistance;
                            m_bMinimumZoomReached = true;
                        }
                        m_dLastDistanceToTarget = dist;
                        var po = new PointClass();
                        var tgtPt = ViewModel.Target;
                        // When the offset along the line is larger than the offset across it, the
                        // target is replaced in the extent by po. po lies |VerticalDistance| from
                        // the perpendicular point toward the target, so a far target does not
                        // shrink the view. For example, with offsets 3 across and 40 along, the
                        // extent covers a point only 3 from the perpendicular point.
                        if(ViewModel.WalkingDirection == NavigationViewModel.Direction.ToLine && System.Math.Abs(ViewModel.HorizontalDistance) > System.Math.Abs(ViewModel.VerticalDistance))
                        {
                            tgtPt = po;
                            ViewModel.PerpendicularPoint.ComputeDirectionAndDistance(ViewModel.Target, out angle, out dist);
                            ViewModel.PerpendicularPoint.ComputePointAtDistance(angle, System.Math.Abs(ViewModel.VerticalDistance), tgtPt);
                        }

                        ComputeExtent(new IPoint[] { tgtPt, ViewModel.CurrentPosition, ViewModel.PerpendicularPoint }, ref rcView);

                        // ReferencePoint becomes the extent's top-left corner (Left, largest Y)
                        // and po its bottom-right corner, both in the target's spatial reference.
                        // Their offsets give the width and height, and the extent is then rebased
                        // to start at 0,0.
                        ViewModel.ReferencePoint.SetCoordinates(ViewModel.Target.Type, rcView.Left, rcView.Top, 0);
                        po.SpatialReference = ViewModel.ReferencePoint.SpatialReference = ViewModel.Target.SpatialReference;
                        po.SetCoordinates(ViewModel.Target.Type, rcView.Right, rcView.Bottom, 0);
                        double dx, dy, dz;
                        ViewModel.ReferencePoint.ComputeOffsets(po, out dx, out dy, out dz);
                        rcView.Top = 0;
                        rcView.Left = 0;
                        rcView.Right = System.Math.Abs(dx);
                        rcView.Bottom = System.Math.Abs(dy);
                        if(m_rcView != null)
                        {
                            // Zoom changes only when the new extent is larger than the current one
                            // in either dimension or under half of it in either. For example, with
                            // a current size of 10x10, a new 8x12 refreshes, 6x6 keeps the zoom
                            // and 4x6 refreshes.
                            bRefresh = rcView.Width > m_rcView.Width || rcView.Height > m_rcView.Height || 0.5 * m_rcView.Width > rcView.Width || 0.5 * m_rcView.Height > rcView.Height;
                        }
                    }
                }
                // The first fit after InitViewPort is taken as is, without animation.
                if(m_rcView == null)
                {
                    m_rcView = rcView;
                }
                else
                {
                    if(!bRefresh)
                    {
                        // Keeps the current zoom and moves ReferencePoint by half the size
                        // difference, so the smaller new content is centered in the old extent.
                        // For example, an old 10x10 and a new 6x8 give Move(-2, 1).
                        lock(ViewModel.m_geometrySync)
                        {
                            ((ITransform)ViewModel.ReferencePoint).Move(-1 * (m_rcView.Width - rcView.Width) / 2, (m_rcView.Height - rcView.Height) / 2);
                        }
                    }
                    else
                    {
                        // Animates the zoom in 40 steps, each growing Right and Bottom by 1/40 of
                        // the size difference and waiting up to 100 ms for its redraw, so the
                        // animation lasts at most about 4 s. For example, a width going from 10 to
                        // 30 grows 0.5 per step.
                        double fDx = (rcView.Width - m_rcView.Width) / 40;
                        double fDy = (rcView.Height - m_rcView.Height) / 40;
                        var rcTemp = new Rectangle(m_rcView.Left, m_rcView.Top, m_rcView.Right, m_rcView.Bottom);
                        for(int i = 0; i < 40; i++)
                        {
                            rcTemp.Right += fDx;
                            rcTemp.Bottom += fDy;
                            m_viewPortMatrix.SetRectToRect(rcTemp.GetRectF(), m_fullViewPort, Matrix.ScaleToFit.Center);
                            RedrawTask().Wait(100);
                            // When aborted mid-animation, the intermediate extent becomes m_rcView
                            // and the method returns without the final fit.
                            if(m_abortViewPortChanging)
                            {
                                m_rcView = rcTemp;
                                ViewModel.ReferencePoint.SetCoordinates(ViewModel.Target.Type, m_rcView.Left, m_rcView.Top, 0);
                                return;
                            }
                        }
                        m_rcView = rcView;
                    }
                }
                // ScaleToFit.Center scales the extent uniformly and centers it in the inset area;
                // ToCanvasPoint uses this mapping.
                m_viewPortMatrix.SetRectToRect(m_rcView.GetRectF(), m_fullViewPort, Matrix.ScaleToFit.Center);
                RedrawTask();
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Runs its body once. The bitmaps take the view's size at the first layout and are not
        /// resized later. InitViewPort must come after the canvases exist, because it reads
        /// m_cacheCanvas for its size.
        /// </summary>
        private void Init()
        {
            if(!m_bInitialized)
            {
                m_bInitialized = true;
                m_cacheBitmap = Bitmap.CreateBitmap(m_imageView.Width, m_imageView.Height, Bitmap.Config.Argb8888);
                m_imageViewBitmap = Bitmap.CreateBitmap(m_imageView.Width, m_imageView.Height, Bitmap.Config.Argb8888);
                m_cacheCanvas = new Canvas(m_cacheBitmap);
                m_imageViewCanvas = new Canvas(m_imageViewBitmap);
                InitViewPort();
                ViewModel.PropertyChanged += (sender, args) =>
                {
                    try
                    {
                        // Property names are matched as literal strings, so a renamed view-model
                        // property silently stops the matching update.
                        switch(args.PropertyName)
                        {
                            case "Target":
                                ResetViewPort();
                                RedrawTask();
                                break;
                            case "Azimuth":
                                RedrawTask();
                                break;
                            case "CurrentPosition":
                                ResetViewPort();
                                RedrawTask();
                                break;
                            case "VerticalDistance":
                            case "HorizontalDistance":
                            case "HeightDifference":
                                RedrawArrows();
                                break;
                            case "ActiveSegment":
                                ResetViewPort();
                                break;
                            case "FeatureObject":
                                if(ViewModel.LineModeEnabled)
                                {
                                    DisplayOverview();
                                }
                                else
                                {
                                    ResetViewPort();
                                }
                                break;
                            case "LineModeEnabled":
                                if(ViewModel.LineModeEnabled)
                                {
                                    DisplayOverview();
                                }
                                else
                                {
                                    ResetViewPort();
                                }
                                break;
                            case "SpatialReference":
                                InitViewPort();
                                RedrawTask();
                                break;
                        }
                    }
                    catch(System.Exception e)
                    {
                        log.Error(e);
                    }
                };
            }
        }

        /// <summary>
        /// Clears the fit state so the next ChangeViewPort does a full fit without animation:
        /// m_rcView null skips the animation, a null last target forces a refit and NaN disables
        /// the shortcut. ToCanvasPoint returns null while the new ReferencePoint's X is NaN.
        /// </summary>
        private void InitViewPort()
        {
            m_rcView = null;
            m_LastTgtPoint = null;
            m_bMinimumZoomReached = false;
            m_viewPortMatrix = new Matrix();
            m_dLastDistanceToTarget = double.NaN;
            ViewModel.ReferencePoint = new PointClass();
            m_eWalkingDirection = NavigationViewModel.Direction.Unknown;
            m_fullViewPort = new RectF(50, 50, m_cacheCanvas.Width - 50, m_cacheCanvas.Height - 50);
        }

        /// <summary>
        /// Gets the offsets of mapPoint from ReferencePoint under the geometry lock and negates dy,
        /// because map Y grows upward and canvas Y grows downward. It then maps the result through
        /// the matrix, m_viewPortMatrix by default. Offsets (2, 3) become (2, -3) before the
        /// matrix; with scale 50 and translation 50 that gives pixel (150, 200). It fills toFill
        /// when one is given and returns null when any input is missing or NaN.
        /// </summary>
        private PointF ToCanvasPoint(IPoint mapPoint, PointF toFill, Matrix matrix = null)
        {
            if(mapPoint == null || ViewModel.ReferencePoint == null || m_viewPortMatrix == null || double.IsNaN(ViewModel.ReferencePoint.X) || double.IsNaN(mapPoint.X))
            {
                return null;
            }
            toFill = toFill ?? new PointF();
            double dx, dy, dz;
            lock(ViewModel.m_geometrySync)
            {
                ViewModel.SaveComputeOffsets(ViewModel.ReferencePoint, mapPoint, out dx, out dy, out dz);
            }
            dy *= -1;
            float[] pt = { (float)dx, (float)dy };
            matrix = matrix ?? m_viewPortMatrix;
            matrix.MapPoints(pt);
            toFill.X = pt[0];
            toFill.Y = pt[1];
            return toFill;
        }

        /// <summary>
        /// Appends one Redraw to the chain. m_canvasTask must already be set, which the layout
        /// handler does.
        /// </summary>
        private Task RedrawTask()
        {
            lock(m_canvasTask)
            {
                return m_canvasTask = m_canvasTask.ContinueWith(t => Redraw(m_cacheCanvas));
            }
        }

        /// <summary>
        /// Draws the layers in this order: background, Sigma2D circle, line mode path with
        /// vertices, active vertex, dashed perpendicular path, position cursor, compass arrow and
        /// target pin. It then copies the frame to the view bitmap; PostInvalidate can be called
        /// off the UI thread.
        /// </summary>
        private void Redraw(Canvas canvas)
        {
            try
            {
                if(canvas != null)
                {
                    canvas.DrawRoundRect(new RectF(0, 0, canvas.Width, canvas.Height), 15, 15, m_borderPaint);
                    if(ViewModel.Target != null && ViewModel.CurrentPosition != null && ViewModel.ActivePosition != null && ViewModel.PerpendicularPoint != null)
                    {
                        m_activePosition = ToCanvasPoint(ViewModel.ActivePosition, m_activePosition);
                        // Without a mappable active position the method returns before the copy,
                        // so the view keeps showing its previous frame.
                        if(m_activePosition == null)
                        {
                            return;
                        }
                        m_target = ToCanvasPoint(ViewModel.Target, m_target);
                        m_current = ToCanvasPoint(ViewModel.CurrentPosition, m_current);
                        m_perpendicularCorner = ToCanvasPoint(ViewModel.PerpendicularPoint, m_perpendicularCorner);

                        if(m_current != null && m_perpendicularCorner != null && m_target != null)
                        {
                            double tolerance = ViewModel.Sigma2D;
                            m_targetAreaPaint.SetStyle(Paint.Style.Fill);
                            // The circle is green only when both the horizontal and vertical
                            // offsets are under Sigma2D. Its radius is Sigma2D with a floor of
                            // 0.02, scaled to pixels by the matrix.
                            bool bInsideSigma = System.Math.Abs(ViewModel.HorizontalDistance) < tolerance && System.Math.Abs(ViewModel.VerticalDistance) < tolerance;
                            m_targetAreaPaint.Color = bInsideSigma ? Color.Green : Color.Red;
                            m_targetAreaPaint.Alpha = 100;
                            float r = m_viewPortMatrix.MapRadius(tolerance < 0.02 ? 0.02f : (float)tolerance);
                            // When the drawn radius is more than 1 px away from the wanted one, it
                            // moves 1 px and queues another redraw. For example, going from 20 to
                            // 25 draws 21, 22, 23 and 24, and then 25 once the gap is 1.
                            if(System.Math.Abs(m_lastStdDev2dDRadius - r) > 1f)
                            {
                                var sgn = m_lastStdDev2dDRadius > r ? -1 : 1;
                                m_lastStdDev2dDRadius += sgn;
                                canvas.DrawCircle(m_target.X, m_target.Y, m_lastStdDev2dDRadius, m_targetAreaPaint);
                                m_targetAreaPaint.Color = Color.Black;
                                m_targetAreaPaint.SetStyle(Paint.Style.Stroke);
                                canvas.DrawCircle(m_target.X, m_target.Y, m_lastStdDev2dDRadius, m_targetAreaPaint);
                                RedrawTask();
                            }
                            else
                            {
                                canvas.DrawCircle(m_target.X, m_target.Y, r, m_targetAreaPaint);
                                m_targetAreaPaint.Color = Color.Black;
                                m_targetAreaPaint.SetStyle(Paint.Style.Stroke);
                                canvas.DrawCircle(m_target.X, m_target.Y, r, m_targetAreaPaint);
                                m_lastStdDev2dDRadius = r;
                            }

                            // The arrow is turned by Azimuth in degrees about its own center and
                            // placed off the cursor along (cos, sin) of Azimuth−π/2. It sits half
                            // the cursor width plus a third of the arrow width from the cursor
                            // center. With Azimuth 0 that puts it straight above the cursor,
                            // unrotated.
                            double rotation = ViewModel.Azimuth - System.Math.PI / 2;
                            m_compassRotation.SetRotate((float)(rotation * 180 / System.Math.PI) + 90, m_compassArrow.Width / 2, m_compassArrow.Height / 2);
                            m_compassRotation.PostTranslate((float)(m_current.X - m_compassArrow.Width / 2 + System.Math.Cos(rotation) * (m_positionCircle.Width / 2 + m_compassArrow.Width / 3)), (float)(m_current.Y - m_compassArrow.Height / 2 + System.Math.Sin(rotation) * (m_positionCircle.Height / 2 + m_compassArrow.Width / 3)));

                            m_drawingPointsPath.Reset();
                            // Each list in DrawingPoints becomes one subpath with a vertex bitmap
                            // at every point; polygon shapes close back to their first point.
                            // geomStart is copied because m_cachePoint is overwritten by the later
                            // vertices.
                            if(ViewModel.LineModeEnabled && ViewModel.DrawingPoints.Any())
                            {
                                m_linePaint.SetStyle(Paint.Style.Fill);

                                foreach(var geomPoints in ViewModel.DrawingPoints)
                                {
                                    m_cachePoint = ToCanvasPoint(geomPoints.First(), m_cachePoint);
                                    PointF geomStart = new PointF(m_cachePoint.X, m_cachePoint.Y);
                                    m_drawingPointsPath.MoveTo(m_cachePoint.X, m_cachePoint.Y);
                                    canvas.DrawBitmap(m_bmpVertex, m_cachePoint.X - m_bmpVertex.Width / 2, m_cachePoint.Y - m_bmpVertex.Height / 2, null);

                                    var count = geomPoints.Count();
                                    for(int i = 1; i < count; i++)
                                    {
                                        ToCanvasPoint(geomPoints[i], m_cachePoint);
                                        m_drawingPointsPath.LineTo(m_cachePoint.X, m_cachePoint.Y);
                                        canvas.DrawBitmap(m_bmpVertex, m_cachePoint.X - m_bmpVertex.Width / 2, m_cachePoint.Y - m_bmpVertex.Height / 2, null);
                                    }
                                    if(ViewModel.FeatureObject.GetShape().GeometryType == ALRINOR.Zeno.Geometry.alrinorGeometryType.alrinorGeometryPolygon)
                                    {
                                        m_drawingPointsPath.LineTo(geomStart.X, geomStart.Y);
                                        canvas.DrawBitmap(m_bmpVertex, geomStart.X - m_bmpVertex.Width / 2, geomStart.Y - m_bmpVertex.Height / 2, null);
                                    }
                                }
                                // The path is stroked after all vertex bitmaps are drawn, so the
                                // lines are drawn over them.
                                m_linePaint.SetStyle(Paint.Style.Stroke);
                                canvas.DrawPath(m_drawingPointsPath, m_linePaint);
                            }

                            canvas.DrawBitmap(m_bmpActiveVertex, m_activePosition.X - m_bmpActiveVertex.Width / 2, m_activePosition.Y - m_bmpActiveVertex.Height / 2, null);

                            m_perpendicularPath.Reset();
                            m_perpendicularPath.MoveTo(m_current.X, m_current.Y);
                            m_perpendicularPath.LineTo(m_perpendicularCorner.X, m_perpendicularCorner.Y);
                            m_perpendicularPath.LineTo(m_target.X, m_target.Y);
                            canvas.DrawPath(m_perpendicularPath, m_perpendicularPaint);

                            // Reference comparison: the gray cursor is skipped only when the
                            // target and current position are the same object.
                            if(ViewModel.Target != ViewModel.CurrentPosition)
                            {
                                canvas.DrawBitmap(m_positionCircle, m_current.X - m_positionCircle.Width / 2, m_current.Y - m_positionCircle.Height / 2, m_grayPaint);
                            }
                            canvas.DrawBitmap(m_compassArrow, m_compassRotation, m_targetAreaPaint);
                        }
                        // The pin's bottom center sits on the active position, hence the full
                        // height subtracted from Y.
                        canvas.DrawBitmap(m_targetPin, m_activePosition.X - m_targetPin.Width / 2, m_activePosition.Y - m_targetPin.Height, null);
                    }
                    m_imageViewCanvas.DrawBitmap(m_cacheBitmap, 0, 0, null);
                    m_imageView.PostInvalidate();
                }
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Sets the three offset indicators. Each is green when the absolute offset is under
        /// Sigma2D and red otherwise, and it points left, down or to the ground below for a
        /// negative offset, and right, up or to the ground above otherwise. For example, with
        /// Sigma2D 0.05, a horizontal offset of -0.03 shows green left and 0.2 shows red right. The
        /// height offset is also judged against Sigma2D.
        /// </summary>
        private void RedrawArrows()
        {
            try
            {
                if(ViewModel.Target == null || ViewModel.CurrentPosition == null)
                {
                    return;
                }
                if(System.Math.Abs(ViewModel.HorizontalDistance) < ViewModel.Sigma2D)
                {
                    m_horizontalImage.SetImageBitmap(ViewModel.HorizontalDistance < 0 ? m_arrowGreenLeft : m_arrowGreenRight);
                }
                else
                {
                    m_horizontalImage.SetImageBitmap(ViewModel.HorizontalDistance < 0 ? m_arrowRedLeft : m_arrowRedRight);
                }
                if(System.Math.Abs(ViewModel.VerticalDistance) < ViewModel.Sigma2D)
                {
                    m_verticalImage.SetImageBitmap(ViewModel.VerticalDistance < 0 ? m_arrowGreenDown : m_arrowGreenUp);
                }
                else
                {
                    m_verticalImage.SetImageBitmap(ViewModel.VerticalDistance < 0 ? m_arrowRedDown : m_arrowRedUp);
                }
                if(System.Math.Abs(ViewModel.HeightDifference) < ViewModel.Sigma2D)
                {
                    m_heightImage.SetImageBitmap(ViewModel.HeightDifference < 0 ? m_arrowGreenGroundDown : m_arrowGreenGroundUp);
                }
                else
                {
                    m_heightImage.SetImageBitmap(ViewModel.HeightDifference < 0 ? m_arrowRedGroundDown : m_arrowRedGroundUp);
                }
            }
            catch(System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Extent in double precision for map offsets. Width and Height are absolute, so they hold
        /// whether Top is above or below Bottom. GetRectF converts it to the float RectF that
        /// Matrix needs.
        /// </summary>
        class Rectangle
        {
            private RectF m_rectF;

            public Rectangle(double left, double top, double right, double bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
            public Rectangle()
            {
            }
            public double Top
            {
                get; set;
            }
            public double Left
            {
                get; set;
            }
            public double Right
            {
                get; set;
            }
            public double Bottom
            {
                get; set;
            }
            public double Width
            {
                get
                {
                    return System.Math.Abs(Right - Left);
                }
            }
            public double Height
            {
                get
                {
                    return System.Math.Abs(Bottom - Top);
                }
            }

            public RectF GetRectF()
            {
                var rectF = m_rectF ?? new RectF();
                rectF.Top = (float)Top;
                rectF.Left = (float)Left;
                rectF.Right = (float)Right;
                rectF.Bottom = (float)Bottom;
                return rectF;
            }
        }
    }
}
