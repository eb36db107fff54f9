/*
 * Hosts each tab's content as an activity run by a LocalActivityManager, and forwards the host
 * activity's lifecycle events to that manager. Init builds the view tree (a vertical layout
 * holding the tab widget and a scroll view that wraps the tab content frame), then wires tab
 * changes, a fling detector and layout-change forwarding. AddTab<T> looks up the view type
 * registered for a view model and starts it as a new tab. OnTabChanged animates between the old
 * and new content, recomputes which tab indicators are shown, and rebuilds the list of Switch
 * views whose touches DispatchTouchEvent keeps away from the fling detector.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Support.V4.View;

namespace ALRINOR.Zeno.UIControls
{
    public class TabHostControl : TabHost, View.IOnLayoutChangeListener
    {
        public static class BundleParameters
        {
            /// <summary>
            /// Bundle key whose value becomes the tab's tag, its indicator text and an intent
            /// extra.
            /// </summary>
            public const string TITLE = "EXTRA_TITLE";
        }

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private LocalActivityManager m_activityManager = null;

        public delegate void OnLayoutChangedEventHandler(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        public event OnLayoutChangedEventHandler OnLayoutChanged;

        public event EventHandler<MotionEvent> Scroll;

        private GestureDetectorCompat m_gestureDetector;
        private GestureEventListener m_gestureEventListener;

        /// <summary>
        /// Index of the tab shown before the latest change; OnTabChanged compares it with
        /// CurrentTab to pick the animation direction.
        /// </summary>
        private int m_activeIndex;

        private float m_oldX;
        private float m_oldY;

        private bool m_inScrollDelegatingMode;

        /// <summary>
        /// Switch views in the current tree; a touch inside any of their screen bounds is not fed
        /// to the fling detector. The list stays empty until the first tab change fills it.
        /// </summary>
        private List<View> m_ignoreMotionEventViews;

        public TabHostControl(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Init();

        }
        public TabHostControl(Context context) : base(context)
        {
            Init();
        }

        public TabHostControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public View ActiveView { get; set; }

        public void Init()
        {
            // The cast requires the view's Context to be an Activity; any other context makes
            // construction throw InvalidCastException.
            m_activityManager = new LocalActivityManager((Activity)Context, true);

            var host = Context as IMvxEventSourceActivity;
            m_ignoreMotionEventViews = new List<View>();

            // Moves the manager into the created state before any tab starts an activity; the
            // handlers below repeat each later lifecycle step of the host.
            m_activityManager.DispatchCreate(null);
            if (host != null)
            {
                host.CreateCalled += (sender, args) => m_activityManager.DispatchCreate(null);
                host.PauseCalled += (sender, args) => m_activityManager.DispatchPause(false);
                host.StopCalled += (sender, args) => m_activityManager.DispatchStop();
                host.ResumeCalled += (sender, args) => m_activityManager.DispatchResume();
                host.DestroyCalled += (sender, args) => m_activityManager.DispatchDestroy(false);
            }
            else
            {
                log.Warn("cannot attatch to essential create/resume/pause events! no IMvxEventSourceActivity available");
            }

            var linear = new LinearLayout(Context);
            linear.LayoutParameters =
                new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            linear.Orientation = Android.Widget.Orientation.Vertical;
            
            var scrollView = new ScrollView(Context);
            scrollView.FillViewport = true;
            scrollView.LayoutParameters =
                new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            var tabWidget = new TabWidget(Context);
            tabWidget.LayoutParameters =
                new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            tabWidget.SetBackgroundResource(Resource.Drawable.tabhost_background);
            tabWidget.SetLayerType(LayerType.Software, null);
            // TabHost.Setup finds its widget and content frame by these framework ids, so both ids
            // must be set before Setup runs.
            tabWidget.Id = Android.Resource.Id.Tabs;
            
            var tabFrame = new FrameLayout(Context);
            tabFrame.LayoutParameters =
                new FrameLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            tabFrame.Id = Android.Resource.Id.TabContent;
            tabFrame.SetBackgroundColor(Android.Graphics.Color.White);
            // Converting 0 dip always gives 0 pixels, so the frame's bottom padding is 0.
            var dp = TypedValue.ApplyDimension(ComplexUnitType.Dip, 0, Resources.DisplayMetrics);
            tabFrame.SetPadding(0, 0, 0, (int)dp);

            AddView(linear);
            linear.AddView(tabWidget);
            scrollView.AddView(tabFrame);
            linear.AddView(scrollView);

            TabChanged += OnTabChanged;

            // Must follow the AddView calls above, because Setup looks up the Tabs and TabContent
            // children.
            Setup(m_activityManager);

            m_gestureEventListener = new GestureEventListener();
            m_gestureEventListener.Fling += (object sender, Direction args) =>
            {
                if(args == Direction.RightToLeft)
                {
                    // The pre-increment writes CurrentTab + 1 through the setter before the
                    // comparison. The ternary then assigns that value again, or TabCount if the
                    // value is larger than TabCount.
                    this.CurrentTab = (++this.CurrentTab > this.TabWidget.TabCount) ? this.TabWidget.TabCount : this.CurrentTab;
                }
                else if (args == Direction.LeftToRight)
                {
                    this.CurrentTab = (--this.CurrentTab > 0) ? this.TabWidget.TabCount : 0;
                }
            };

            m_gestureDetector = new GestureDetectorCompat(Context, m_gestureEventListener);
            this.AddOnLayoutChangeListener(this);
        }

        /// <summary>
        /// Passes the event to the fling detector only when it falls outside every ignored view.
        /// The base dispatch always runs, even after a logged exception, so child views still
        /// receive every touch.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            try
            {
                Android.Graphics.Rect rect = new Android.Graphics.Rect();
                int[] xy = new int[2];
                if (!m_ignoreMotionEventViews.Any(item =>
                {
                    item.GetGlobalVisibleRect(rect);
                    item.GetLocationOnScreen(xy);
                    // The rectangle is rebuilt from screen position and size because RawX and RawY
                    // are screen coordinates.
                    rect.Left = xy[0];
                    rect.Top = xy[1];
                    rect.Bottom = rect.Top + item.Height;
                    rect.Right = rect.Left + item.Width;
                    if (rect.Contains((int)e.RawX, (int)e.RawY))
                    {
                        return true;
                    }

                    return false;
                }))
                {
                    m_gestureDetector.OnTouchEvent(e);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// The bundle must hold a TITLE entry. Its value names the tab spec, labels the indicator,
        /// tags the indicator view and travels in the intent.
        /// </summary>
        public void AddTab<T>(IMvxBundle bundle) where T: IMvxViewModel
        {
            TabSpec tabSpec = null;

            var intent = new Intent();
            intent.SetFlags(ActivityFlags.NewTask);

            // Resolves the Android view class registered for view model T, so the intent starts
            // the matching activity.
            var clazz = Java.Lang.Class.FromType(Mvx.Resolve<IMvxViewsContainer>().GetViewType(typeof(T)));

            intent.SetClass(this.Context, clazz);
            intent.PutExtra(BundleParameters.TITLE, bundle.Data[BundleParameters.TITLE]);
            
            tabSpec = NewTabSpec(bundle.Data[BundleParameters.TITLE]);
            tabSpec.SetContent(intent);
            tabSpec.SetIndicator(bundle.Data[BundleParameters.TITLE]);

            AddTab(tabSpec);

            // AddTab has just appended an indicator, so the new one is the last child.
            var child = this.TabWidget.GetChildAt(this.TabWidget.TabCount - 1);
            child.Tag = bundle.Data[BundleParameters.TITLE];
            UpdateVisibility(child);

            var title = child.FindViewById<TextView>(Android.Resource.Id.Title);
            if (title != null)
            {
                title.SetSingleLine(true);
                title.SetAllCaps(true);
                title.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            }

            var listener = new GestureEventListener();
            GestureDetectorCompat scrollDetector = new GestureDetectorCompat(this.Context, listener);
            // Captured for each tab, so a single tap on this indicator selects its own tab.
            int tabIndex = this.TabWidget.TabCount - 1;

            listener.Scroll += (object sender, MotionEvent args) =>
            {
                if(Scroll != null)
                {
                    Scroll(sender, args);
                }
            };

            listener.SingleTapUp += (object sender, MotionEvent args) =>
            {
                this.CurrentTab = tabIndex;
            };

            // Touches on this indicator go to the tab's own detector: scroll gestures are raised
            // again through Scroll, and single taps select the tab.
            this.TabWidget.GetChildTabViewAt(tabIndex).Touch += (object sender, View.TouchEventArgs args) =>
            {
                scrollDetector.OnTouchEvent(args.Event);
            };
        }

        /// <summary>
        /// On the first change ActiveView is null, so both animations land on the new view.
        /// Example: moving from tab 1 to tab 3 gives 3 &gt; 1, so the old view slides out to the
        /// left and the new one comes in from the right.
        /// </summary>
        private void OnTabChanged(object sender, TabChangeEventArgs e)
        {
            View activityView = this.CurrentView;
            ActiveView = ActiveView ?? activityView;
            if (this.CurrentTab > m_activeIndex)
            {
                ActiveView.Animation = Animations.OutToLeftAnimation();
                activityView.Animation = Animations.InFromRightAnimation();
            }
            else
            {
                ActiveView.Animation = Animations.OutToRightAnimation();
                activityView.Animation = Animations.InFromLeftAnimation();
            }

            // Every indicator is recomputed, since which ones are shown depends on CurrentTab.
            for (int i = 0; i < TabWidget.ChildCount; ++i)
            {
                View child = TabWidget.GetChildAt(i);
                UpdateVisibility(child);
            }

            ActiveView = activityView;
            m_activeIndex = this.CurrentTab;
            ActiveView.Focusable = true;

            // The content view has changed, so the Switch list is rebuilt from the whole tree.
            this.m_ignoreMotionEventViews.Clear();
            this.FindViewsByType<Android.Widget.Switch>(this, m_ignoreMotionEventViews);
        }

        /// <summary>
        /// Shows an indicator within 1 tab of the current one, or within 2 when the current tab is
        /// the first or last. Example with 5 tabs: at tab 0, tabs 0 to 2 are visible; at tab 2,
        /// tabs 1 to 3 are visible.
        /// </summary>
        private void UpdateVisibility(View child)
        {
            int viewIndex = Math.Abs(this.CurrentTab - TabWidget.IndexOfChild(child));
            if(((this.CurrentTab == 0 || this.CurrentTab == this.TabWidget.TabCount - 1) && viewIndex <= 2) || viewIndex <= 1)
            {
                child.Visibility = ViewStates.Visible;
            }
            else
            {
                child.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Matches only the exact runtime type, so subclasses of T are skipped. The search does not
        /// go into the children of a matched view.
        /// </summary>
        private void FindViewsByType<T>(View view, List<View> outList)where T : View
        {
            if(typeof(T) == view.GetType())
            {
                outList.Add(view);
                return;
            }

            if(view is ViewGroup)
            {
                ViewGroup group = (ViewGroup)view;
                for(int i=0; i< group.ChildCount; ++i)
                {
                    this.FindViewsByType<T>(group.GetChildAt(i), outList);
                }
            }
        }

        /// <summary>
        /// Raises the layout change again through OnLayoutChanged; an exception from a handler is
        /// logged rather than thrown.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            try
            {
                if(OnLayoutChanged != null)
                {
                    OnLayoutChanged(left, top, right, bottom, oldLeft, oldTop, oldRight, oldBottom);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
