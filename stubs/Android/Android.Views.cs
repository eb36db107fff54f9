// Stand-in for the Android platform (Mono.Android): Android.Views. Views form a tree that
// FindViewById searches; LayoutInflater builds it from the app's layout XML (Resources/layout).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255, PointerIndexMask = 65280 }

	public enum MotionEventToolType { Unknown = 0, Finger = 1, Stylus = 2, Mouse = 3 }

	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

	public enum Keycode { Unknown = 0, Home = 3, Back = 4, DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, VolumeUp = 24, VolumeDown = 25, Tab = 61, Space = 62, Enter = 66, Del = 67, Menu = 82, Search = 84 }

	[Flags]
	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

	[Flags]
	public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32 }

	[Flags]
	public enum WindowManagerFlags { AllowLockWhileScreenOn = 1, DimBehind = 2, BlurBehind = 4, NotFocusable = 8, NotTouchable = 16, KeepScreenOn = 128, Fullscreen = 1024 }

	public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, IndeterminateProgress = 5, ContextMenu = 6, CustomTitle = 7, ActionBar = 8, ActionBarOverlay = 9, ActionModeOverlay = 10 }

	public enum LayerType { None = 0, Software = 1, Hardware = 2 }

	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

	[Flags]
	public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

	public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

	[Flags]
	public enum MenuPerformFlags { None = 0, PerformNoClose = 1, AlwaysPerformClose = 2 }

	public enum MetaKeyStates { None = 0 }

	public interface IViewParent : IJavaObject
	{
		IViewParent Parent { get; }
	}

	public interface ISurfaceHolder : IJavaObject { }

	public interface IMenuItemOnMenuItemClickListener : IJavaObject
	{
		bool OnMenuItemClick(IMenuItem item);
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem Add(string title);
		IMenuItem Add(int titleRes);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem Add(int groupId, int itemId, int order, int titleRes);
		ISubMenu AddSubMenu(string title);
		ISubMenu AddSubMenu(int titleRes);
		ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
		ISubMenu AddSubMenu(int groupId, int itemId, int order, int titleRes);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
		int Size();
		bool HasVisibleItems { get; }
		void RemoveItem(int id);
		void RemoveGroup(int groupId);
		void Clear();
		void SetGroupVisible(int group, bool visible);
		bool PerformIdentifierAction(int id, [GeneratedEnum] MenuPerformFlags flags);
	}

	public interface ISubMenu : IMenu
	{
		IMenuItem Item { get; }
		ISubMenu SetIcon(int iconRes);
		ISubMenu SetIcon(Drawable icon);
		ISubMenu SetHeaderTitle(string title);
		void ClearHeader();
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		int GroupId { get; }
		int Order { get; }
		string Title { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		bool IsChecked { get; }
		bool HasSubMenu { get; }
		ISubMenu SubMenu { get; }
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetIcon(Drawable icon);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetEnabled(bool enabled);
		IMenuItem SetCheckable(bool checkable);
		IMenuItem SetChecked(bool @checked);
		void SetShowAsAction([GeneratedEnum] ShowAsAction actionEnum);
		IMenuItem SetShowAsActionFlags([GeneratedEnum] ShowAsAction actionEnum);
		IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
	}

	/// <summary>Menu constants.</summary>
	public static class Menu
	{
		public const int None = 0;
		public const int First = 1;
		public const int CategoryContainer = 65536;
		public const int CategorySystem = 131072;
		public const int CategorySecondary = 196608;
		public const int CategoryAlternative = 262144;
	}

	/// <summary>A menu: its items, and the owner's handler for an item chosen.</summary>
	internal class MenuBuilder : Java.Lang.Object, IMenu
	{
		readonly Context context;
		readonly Func<IMenuItem, bool> onSelected;
		protected readonly List<MenuItemImpl> items = new List<MenuItemImpl>();

		public MenuBuilder(Context context, Func<IMenuItem, bool> onSelected) { this.context = context; this.onSelected = onSelected; }

		string Text(int res) { return context?.GetString(res); }

		public IMenuItem Add(string title) { return Add(0, 0, 0, title); }
		public IMenuItem Add(int titleRes) { return Add(0, 0, 0, Text(titleRes)); }
		public IMenuItem Add(int groupId, int itemId, int order, int titleRes) { return Add(groupId, itemId, order, Text(titleRes)); }
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItemImpl(this, groupId, itemId, order, title);
			items.Add(item);
			return item;
		}

		public ISubMenu AddSubMenu(string title) { return AddSubMenu(0, 0, 0, title); }
		public ISubMenu AddSubMenu(int titleRes) { return AddSubMenu(0, 0, 0, Text(titleRes)); }
		public ISubMenu AddSubMenu(int groupId, int itemId, int order, int titleRes) { return AddSubMenu(groupId, itemId, order, Text(titleRes)); }
		public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
		{
			var item = (MenuItemImpl)Add(groupId, itemId, order, title);
			item.Sub = new SubMenuImpl(context, onSelected, item);
			return item.Sub;
		}

		public IMenuItem FindItem(int id)
		{
			foreach (var item in items)
			{
				if (item.ItemId == id)
					return item;
				var found = item.Sub?.FindItem(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public IMenuItem GetItem(int index) { return items[index]; }
		public int Size() { return items.Count; }
		public bool HasVisibleItems { get { return items.Any(i => i.IsVisible); } }
		/// <summary>
		/// Every item with this id is removed, whereas Android's menu removes only the first item
		/// that matches.
		/// </summary>
		public void RemoveItem(int id) { items.RemoveAll(i => i.ItemId == id); }
		public void RemoveGroup(int groupId) { items.RemoveAll(i => i.GroupId == groupId); }
		public void Clear() { items.Clear(); }
		public void SetGroupVisible(int group, bool visible) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetVisible(visible); }

		/// <summary>Chooses the item: its click listener first, else the menu's owner.</summary>
		public bool PerformIdentifierAction(int id, MenuPerformFlags flags)
		{
			var item = FindItem(id);
			return item != null && Perform(item);
		}

		internal bool Perform(IMenuItem item)
		{
			if (!item.IsEnabled)
				return false;
			var listener = ((MenuItemImpl)item).Listener;
			if (listener != null && listener.OnMenuItemClick(item))
				return true;
			// The flags are ignored, and an item with a submenu only counts as handled; Android
			// would open that submenu.
			if (item.HasSubMenu)
				return true;
			return onSelected != null && onSelected(item);
		}
	}

	internal sealed class SubMenuImpl : MenuBuilder, ISubMenu
	{
		public SubMenuImpl(Context context, Func<IMenuItem, bool> onSelected, IMenuItem item) : base(context, onSelected) { Item = item; }
		public IMenuItem Item { get; }
		public ISubMenu SetIcon(int iconRes) { return this; }
		public ISubMenu SetIcon(Drawable icon) { return this; }
		public ISubMenu SetHeaderTitle(string title) { return this; }
		public void ClearHeader() { }
	}

	internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		readonly MenuBuilder menu;

		public MenuItemImpl(MenuBuilder menu, int groupId, int itemId, int order, string title)
		{
			this.menu = menu; GroupId = groupId; ItemId = itemId; Order = order; Title = title;
		}

		internal SubMenuImpl Sub;
		internal IMenuItemOnMenuItemClickListener Listener;

		public int ItemId { get; }
		public int GroupId { get; }
		public int Order { get; }
		public string Title { get; private set; }
		public Java.Lang.ICharSequence TitleFormatted { get { return Title == null ? null : new Java.Lang.String(Title); } }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public bool IsChecked { get; private set; }
		public bool HasSubMenu { get { return Sub != null; } }
		public ISubMenu SubMenu { get { return Sub; } }
		public ShowAsAction ShowAsAction { get; private set; }

		public IMenuItem SetTitle(string title) { Title = title; return this; }
		/// <summary>
		/// The string resource id is ignored and the title stays as it was, whereas Android loads
		/// that string as the new title.
		/// </summary>
		public IMenuItem SetTitle(int title) { return this; }
		public IMenuItem SetIcon(int iconRes) { return this; }
		public IMenuItem SetIcon(Drawable icon) { return this; }
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
		public IMenuItem SetCheckable(bool checkable) { return this; }
		public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
		public void SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; }
		public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) { ShowAsAction = actionEnum; return this; }
		public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { Listener = l; return this; }
		public override string ToString() { return Title; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context) { }
		/// <summary>
		/// Inflating does nothing and the menu gains no items, whereas Android adds the items that
		/// the menu resource lists.
		/// </summary>
		public void Inflate(int menuRes, IMenu menu) { }
	}

	public class ActionMode : Java.Lang.Object
	{
		readonly ICallback callback;
		bool finished;

		internal ActionMode(Context context, ICallback callback)
		{
			this.callback = callback;
			Menu = new MenuBuilder(context, item => callback.OnActionItemClicked(this, item));
		}

		public IMenu Menu { get; }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public View CustomView { get; set; }

		/// <summary>The action mode that shows (the last one started and not finished).</summary>
		public static ActionMode Current { get; private set; }

		internal ActionMode Started()
		{
			Current = this;
			callback.OnPrepareActionMode(this, Menu);
			return this;
		}

		public void Invalidate() { callback.OnPrepareActionMode(this, Menu); }

		public void Finish()
		{
			if (finished)
				return;
			finished = true;
			if (Current == this)
				Current = null;
			callback.OnDestroyActionMode(this);
		}

		public interface ICallback : IJavaObject
		{
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			void OnDestroyActionMode(ActionMode mode);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
		}
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public int ScanCode { get; set; }
		public int RepeatCount { get; set; }
	}

	public enum MotionEventButtonState { Primary = 1, Secondary = 2, Tertiary = 4 }

	[Flags]
	public enum Edge { Top = 1, Bottom = 2, Left = 4, Right = 8 }

	public enum InputSourceType { Unknown = 0, Touchscreen = 4098 }

	[Flags]
	public enum MotionEventFlags { WindowIsObscured = 1 }

	/// <summary>A touch event of one or more pointers; the action carries the index of the pointer
	/// going down or up (ActionPointerIndexShift).</summary>
	public class MotionEvent : Java.Lang.Object
	{
		public const int ActionPointerIndexShift = 8;

		readonly PointerProperties[] pointers;
		readonly PointerCoords[] coords;

		MotionEvent(long downTime, long eventTime, MotionEventActions action, PointerProperties[] pointers, PointerCoords[] coords)
		{
			DownTime = downTime; EventTime = eventTime; Action = action; this.pointers = pointers; this.coords = coords;
		}

		public static MotionEvent Obtain(long downTime, long eventTime, [GeneratedEnum] MotionEventActions action, float x, float y, [GeneratedEnum] MetaKeyStates metaState)
		{
			return new MotionEvent(downTime, eventTime, action, new[] { new PointerProperties { Id = 0, ToolType = MotionEventToolType.Finger } }, new[] { new PointerCoords { X = x, Y = y } });
		}

		public static MotionEvent Obtain(long downTime, long eventTime, [GeneratedEnum] MotionEventActions action, float x, float y, int metaState)
		{
			return Obtain(downTime, eventTime, action, x, y, MetaKeyStates.None);
		}

		public static MotionEvent Obtain(long downTime, long eventTime, [GeneratedEnum] MotionEventActions action, int pointerCount, PointerProperties[] pointerProperties, PointerCoords[] pointerCoords,
			[GeneratedEnum] MetaKeyStates metaState, [GeneratedEnum] MotionEventButtonState buttonState, float xPrecision, float yPrecision, int deviceId, [GeneratedEnum] Edge edgeFlags, [GeneratedEnum] InputSourceType source, [GeneratedEnum] MotionEventFlags flags)
		{
			return new MotionEvent(downTime, eventTime, action, pointerProperties.Take(pointerCount).ToArray(), pointerCoords.Take(pointerCount).Select(c => new PointerCoords { X = c.X, Y = c.Y }).ToArray());
		}

		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked { get { return Action & MotionEventActions.Mask; } }
		public int ActionIndex { get { return ((int)Action & (int)MotionEventActions.PointerIndexMask) >> ActionPointerIndexShift; } }
		public long DownTime { get; }
		public long EventTime { get; }
		public int PointerCount { get { return pointers.Length; } }
		/// <summary>
		/// No history is kept: HistorySize is 0, and every historical getter returns the current
		/// position whatever index it is given, instead of Android's batched earlier positions.
		/// </summary>
		public int HistorySize { get { return 0; } }
		/// <summary>
		/// RawX and RawY are the event's own coordinates, because no view offset is applied to
		/// events here; Android gives raw values in screen coordinates.
		/// </summary>
		public float RawX { get { return coords[0].X; } }
		public float RawY { get { return coords[0].Y; } }
		public float GetX() { return coords[0].X; }
		public float GetY() { return coords[0].Y; }
		/// <summary>The focus of the pointers that stay down (all but the one going up), as the gesture detectors take it; returns their count.</summary>
		internal int Focus(out float x, out float y, out int skip)
		{
			skip = ActionMasked == MotionEventActions.PointerUp ? ActionIndex : -1;
			int count = 0;
			x = y = 0;
			for (int i = 0; i < PointerCount; i++)
				if (i != skip)
				{
					x += GetX(i);
					y += GetY(i);
					count++;
				}
			x /= count;
			y /= count;
			return count;
		}

		public float GetX(int pointerIndex) { return coords[pointerIndex].X; }
		public float GetY(int pointerIndex) { return coords[pointerIndex].Y; }
		public float GetHistoricalX(int pos) { return GetX(); }
		public float GetHistoricalY(int pos) { return GetY(); }
		public float GetHistoricalX(int pointerIndex, int pos) { return GetX(pointerIndex); }
		public float GetHistoricalY(int pointerIndex, int pos) { return GetY(pointerIndex); }
		public int GetPointerId(int pointerIndex) { return pointers[pointerIndex].Id; }
		public int FindPointerIndex(int pointerId) { return Array.FindIndex(pointers, p => p.Id == pointerId); }
		public MotionEventToolType GetToolType(int pointerIndex) { return pointers[pointerIndex].ToolType; }
		public void Recycle() { }

		public class PointerProperties : Java.Lang.Object
		{
			public int Id { get; set; }
			public MotionEventToolType ToolType { get; set; }
		}

		public class PointerCoords : Java.Lang.Object
		{
			public float X { get; set; }
			public float Y { get; set; }
		}
	}

	/// <summary>The platform's standard timeouts and distances of gestures.</summary>
	public class ViewConfiguration : Java.Lang.Object
	{
		public static int LongPressTimeout { get { return 500; } }
		public static int DoubleTapTimeout { get { return 300; } }
		public static int TapTimeout { get { return 100; } }
		public static ViewConfiguration Get(Context context) { return new ViewConfiguration(); }
		public int ScaledTouchSlop { get { return (int)(8 * Resources.System.DisplayMetrics.Density); } }
		public int ScaledDoubleTapSlop { get { return (int)(100 * Resources.System.DisplayMetrics.Density); } }
	}

	public class Display : Java.Lang.Object
	{
		public int Width { get { return Resources.System.DisplayMetrics.WidthPixels; } }
		public int Height { get { return Resources.System.DisplayMetrics.HeightPixels; } }
		/// <summary>
		/// Rotation is always 0, the natural orientation.
		/// </summary>
		public int Rotation { get { return 0; } }

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			var m = Resources.System.DisplayMetrics;
			outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels;
			outMetrics.Density = m.Density; outMetrics.DensityDpi = m.DensityDpi; outMetrics.ScaledDensity = m.ScaledDensity;
			outMetrics.Xdpi = m.Xdpi; outMetrics.Ydpi = m.Ydpi;
		}

		public void GetSize(Point outSize) { outSize.X = Width; outSize.Y = Height; }
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
		public WindowManagerFlags Flags { get; set; }
		public SoftInput SoftInputMode { get; set; }
		public GravityFlags Gravity { get; set; }
		public float DimAmount { get; set; }
		public float Alpha { get; set; } = 1;
		public int X { get; set; }
		public int Y { get; set; }
	}

	/// <summary>A window: its decor view holds the content view.</summary>
	public class Window : Java.Lang.Object
	{
		readonly Context context;
		FrameLayoutHost decor;

		public Window(Context context) { this.context = context; }

		public Context Context { get { return context; } }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

		public View DecorView
		{
			get
			{
				if (decor == null)
				{
					decor = new FrameLayoutHost(context);
					decor.AddView(new FrameLayoutHost(context) { Id = Android.Resource.Id.Content });
				}
				return decor;
			}
		}

		public View CurrentFocus { get { return Find(DecorView, v => v.IsFocused); } }

		static View Find(View v, Func<View, bool> match)
		{
			if (match(v))
				return v;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
				{
					var found = Find(g.GetChildAt(i), match);
					if (found != null)
						return found;
				}
			return null;
		}

		public void SetContentView(View view)
		{
			var content = (ViewGroup)DecorView.FindViewById(Android.Resource.Id.Content);
			content.RemoveAllViews();
			if (view != null)
				content.AddView(view);
		}

		public View FindViewById(int id) { return DecorView.FindViewById(id); }

		/// <summary>The window shows: its views are laid out on the screen (or in the window's own size).</summary>
		internal void Attach()
		{
			var m = Resources.System.DisplayMetrics;
			int w = Attributes.Width > 0 ? Attributes.Width : m.WidthPixels, h = Attributes.Height > 0 ? Attributes.Height : m.HeightPixels;
			DecorView.DispatchAttach(0, 0, w, h);
		}

		internal void Detach() { decor?.DispatchDetach(); }

		/// <summary>The window is hidden or shown again: the surfaces of its surface views go and come.</summary>
		internal void SetVisible(bool visible)
		{
			if (decor != null && decor.IsAttachedToWindow)
				SetSurfaces(decor, visible);
		}

		static void SetSurfaces(View v, bool present)
		{
			if (v is SurfaceView sv)
				sv.SetSurface(present);
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					SetSurfaces(g.GetChildAt(i), present);
		}

		public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
		public void AddFlags(WindowManagerFlags flags) { Attributes.Flags |= flags; }
		public void ClearFlags(WindowManagerFlags flags) { Attributes.Flags &= ~flags; }
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask); }
		public void SetSoftInputMode(SoftInput mode) { Attributes.SoftInputMode = mode; }
		public void SetGravity(GravityFlags gravity) { Attributes.Gravity = gravity; }
		/// <summary>
		/// No feature is applied, yet every request reports success; the background and title calls
		/// below are ignored.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId) { return true; }
		public void SetBackgroundDrawable(Drawable drawable) { }
		public void SetBackgroundDrawableResource(int resId) { }
		public void SetTitle(string title) { }

		sealed class FrameLayoutHost : ViewGroup
		{
			public FrameLayoutHost(Context context) : base(context) { }
		}
	}

	public class View : Java.Lang.Object, IViewParent
	{
		static int generatedId = 0x00ffffff;

		ViewGroup.LayoutParams layoutParams;
		Animations.Animation animation;
		IOnClickListener clickListener;
		IOnKeyListener keyListener;
		readonly List<IOnLayoutChangeListener> layoutListeners = new List<IOnLayoutChangeListener>();

		public View(Context context) { Context = context; }
		/// <summary>
		/// The attribute set and style arguments are ignored, whereas Android's View reads padding,
		/// id, tag, visibility and the like from them; here LayoutInflater sets the id, tag,
		/// visibility, size and text itself.
		/// </summary>
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Context Context { get; private set; }
		public Resources Resources { get { return Context?.Resources ?? Resources.System; } }
		public int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Selected { get; set; }
		public bool Clickable { get; set; }
		public bool LongClickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool IsFocused { get; private set; }
		public bool IsShown { get { return Visibility == ViewStates.Visible && (ParentView == null || ParentView.IsShown); } }
		public bool IsInEditMode { get { return false; } }
		public int NextFocusDownId { get; set; }
		public ViewStates WindowVisibility { get { return ViewStates.Visible; } }
		public IViewParent Parent { get { return ParentView; } }
		internal ViewGroup ParentView { get; set; }
		public View RootView { get { var v = this; while (v.ParentView != null) v = v.ParentView; return v; } }
		/// <summary>
		/// Each read creates a new Handler on the main looper, even before the view is attached,
		/// whereas Android returns the attached window's handler or null.
		/// </summary>
		public Handler Handler { get { return new Handler(Looper.MainLooper); } }

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float Alpha { get; set; } = 1;
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public int MinimumWidth { get; private set; }
		public int MinimumHeight { get; private set; }
		public Drawable Background { get; set; }

		public virtual ViewGroup.LayoutParams LayoutParameters
		{
			get { return layoutParams; }
			set { layoutParams = value; RequestLayout(); }
		}

		public Animations.Animation Animation
		{
			get { return animation; }
			set { animation = value; }
		}

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		public static int GenerateViewId() { return System.Threading.Interlocked.Increment(ref generatedId); }

		public static View Inflate(Context context, int resource, ViewGroup root)
		{
			return LayoutInflater.From(context).Inflate(resource, root);
		}

		public virtual View FindViewById(int id) { return id == Id && id != -1 ? this : null; }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		/// <summary>
		/// A tag also matches when only its string form is equal, so two distinct objects with the
		/// same text match; Android matches with equals alone.
		/// </summary>
		public virtual View FindViewWithTag(Java.Lang.Object tag) { return Equals(Tag, tag) || Tag?.ToString() == tag?.ToString() && tag != null ? this : null; }
		public View FindViewWithTag(string tag) { return FindViewWithTag(new Java.Lang.String(tag)); }

		public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
		public void SetOnKeyListener(IOnKeyListener l) { keyListener = l; }
		public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) { layoutListeners.Add(listener); }
		public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) { layoutListeners.Remove(listener); }

		/// <summary>A click: the click listener and the Click handlers run.</summary>
		public virtual bool PerformClick()
		{
			// A disabled view never clicks here, whereas Android's PerformClick runs the listener
			// without checking whether the view is enabled.
			if (!Enabled)
				return false;
			bool handled = clickListener != null || Click != null;
			clickListener?.OnClick(this);
			Click?.Invoke(this, EventArgs.Empty);
			return handled;
		}

		public bool CallOnClick() { return PerformClick(); }

		public virtual bool PerformLongClick()
		{
			var args = new LongClickEventArgs(LongClick != null);
			LongClick?.Invoke(this, args);
			return args.Handled;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled)
					return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			// Any Up on an enabled, clickable view clicks it; nothing tracks the Down, the pressed
			// state or a long press, as Android does.
			if (e.Action == MotionEventActions.Up && Enabled && (Clickable || Click != null))
				return PerformClick();
			return Clickable;
		}

		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			if (keyListener != null && keyListener.OnKey(this, e.KeyCode, e))
				return true;
			if (KeyPress != null)
			{
				var args = new KeyEventArgs(true, e.KeyCode, e);
				KeyPress(this, args);
				if (args.Handled)
					return true;
			}
			return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
		}

		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) { return false; }
		public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) { return false; }

		public bool RequestFocus()
		{
			// Focus is set whether or not the view is focusable, and no other view loses focus, so
			// several views can report IsFocused at once; Window.CurrentFocus then returns the
			// first of them in tree order.
			IsFocused = true;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			return true;
		}

		public bool RequestFocus(FocusSearchDirection direction) { return RequestFocus(); }
		public bool RequestFocusFromTouch() { return RequestFocus(); }

		public void ClearFocus()
		{
			if (!IsFocused)
				return;
			IsFocused = false;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
		}

		/// <summary>
		/// Invalidation and layout requests do nothing; views are measured and placed only when
		/// they attach, through DispatchAttach.
		/// </summary>
		public void Invalidate() { }
		public void PostInvalidate() { }
		public void PostInvalidateDelayed(long delayMilliseconds) { }
		public virtual void RequestLayout() { }
		public void ForceLayout() { }

		public bool Post(Action action) { return Handler.Post(action); }
		public bool PostDelayed(Action action, long delayMillis) { return Handler.PostDelayed(action, delayMillis); }

		public void Measure(int widthMeasureSpec, int heightMeasureSpec) { OnMeasure(widthMeasureSpec, heightMeasureSpec); }

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(Math.Max(MinimumWidth, MeasureSpec.GetSize(widthMeasureSpec)), Math.Max(MinimumHeight, MeasureSpec.GetSize(heightMeasureSpec)));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

		/// <summary>Places the view; the layout-change listeners hear of a change.</summary>
		public void Layout(int l, int t, int r, int b)
		{
			int ol = Left, ot = Top, or = Right, ob = Bottom;
			Left = l; Top = t; Right = r; Bottom = b;
			bool changed = ol != l || ot != t || or != r || ob != b;
			if (changed)
				OnSizeChanged(r - l, b - t, or - ol, ob - ot);
			OnLayout(changed, l, t, r, b);
			if (changed)
			{
				foreach (var listener in layoutListeners.ToList())
					listener.OnLayoutChange(this, l, t, r, b, ol, ot, or, ob);
				LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, ol, ot, or, ob));
			}
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

		public bool IsAttachedToWindow { get; private set; }

		/// <summary>The view joins a shown window: it is measured and placed in the given bounds
		/// (its own size where its layout parameters give one) and hears OnAttachedToWindow.</summary>
		internal virtual void DispatchAttach(int left, int top, int right, int bottom)
		{
			int w = right - left, h = bottom - top;
			Measure(View.MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.AtMost), View.MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.AtMost));
			var lp = LayoutParameters;
			if (lp != null)
			{
				w = lp.Width >= 0 ? lp.Width : lp.Width == ViewGroup.LayoutParams.WrapContent && MeasuredWidth > 0 ? MeasuredWidth : w;
				h = lp.Height >= 0 ? lp.Height : lp.Height == ViewGroup.LayoutParams.WrapContent && MeasuredHeight > 0 ? MeasuredHeight : h;
			}
			bool first = !IsAttachedToWindow;
			IsAttachedToWindow = true;
			Layout(left, top, left + w, top + h);
			if (first)
				OnAttachedToWindow();
		}

		internal virtual void DispatchDetach()
		{
			if (!IsAttachedToWindow)
				return;
			IsAttachedToWindow = false;
			OnDetachedFromWindow();
		}
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnAttachedToWindow() { }
		protected virtual void OnDetachedFromWindow() { }
		protected virtual void OnFinishInflate() { }
		internal void FinishInflate() { OnFinishInflate(); }

		/// <summary>
		/// Android also draws the background before OnDraw; here the Background drawable is never
		/// drawn.
		/// </summary>
		public virtual void Draw(Canvas canvas) { OnDraw(canvas); }
		protected virtual void OnDraw(Canvas canvas) { }

		public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
		/// <summary>
		/// The resource is ignored and Background is left unchanged.
		/// </summary>
		public void SetBackgroundResource(int resid) { }
		public void SetBackgroundDrawable(Drawable d) { Background = d; }
		public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public void SetMinimumWidth(int minWidth) { MinimumWidth = minWidth; }
		public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; }
		public void SetLayerType(LayerType layerType, Paint paint) { }

		public void StartAnimation(Animations.Animation animation)
		{
			Animation = animation;
			animation?.Run();
		}

		public void ClearAnimation() { Animation = null; }

		/// <summary>
		/// Gives the whole screen, with nothing taken off for system bars, unlike Android.
		/// </summary>
		public void GetWindowVisibleDisplayFrame(Rect outRect)
		{
			var m = Resources.DisplayMetrics;
			outRect.Set(0, 0, m.WidthPixels, m.HeightPixels);
		}

		/// <summary>
		/// Nothing is clipped by parents and ancestors' visibility is not checked; the result only
		/// tells whether this view itself is Visible.
		/// </summary>
		public bool GetGlobalVisibleRect(Rect r)
		{
			int x = 0, y = 0;
			for (var v = this; v != null; v = v.ParentView) { x += v.Left; y += v.Top; }
			r.Set(x, y, x + Width, y + Height);
			return Visibility == ViewStates.Visible;
		}

		/// <summary>
		/// Adds up each ancestor's Left and Top but leaves out the translation, scale and scroll
		/// that Android's location includes; screen and window locations come out the same here.
		/// </summary>
		public void GetLocationOnScreen(int[] location)
		{
			int x = 0, y = 0;
			for (var v = this; v != null; v = v.ParentView) { x += v.Left; y += v.Top; }
			location[0] = x;
			location[1] = y;
		}

		public void GetLocationInWindow(int[] location) { GetLocationOnScreen(location); }

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, [GeneratedEnum] MeasureSpecMode mode) { return (size & 0x3fffffff) | (int)mode; }
			public static int GetSize(int measureSpec) { return measureSpec & 0x3fffffff; }
			public static MeasureSpecMode GetMode(int measureSpec) { return (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000)); }
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnKeyListener : IJavaObject
		{
			bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e);
		}

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public interface IOnLayoutChangeListener : IJavaObject
		{
			void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; }
			public KeyEvent Event { get; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				Left = left; Top = top; Right = right; Bottom = bottom; OldLeft = oldLeft; OldTop = oldTop; OldRight = oldRight; OldBottom = oldBottom;
			}
			public int Left { get; }
			public int Top { get; }
			public int Right { get; }
			public int Bottom { get; }
			public int OldLeft { get; }
			public int OldTop { get; }
			public int OldRight { get; }
			public int OldBottom { get; }
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int ChildCount { get { return children.Count; } }

		public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
		public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

		public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }
		public int IndexOfChild(View child) { return children.IndexOf(child); }

		/// <summary>The layout parameters a child added without any gets: wrap content, of the group's own kind.</summary>
		protected virtual LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }

		/// <summary>The layout parameters of the group's own kind for a child's inflated ones.</summary>
		protected internal virtual LayoutParams GenerateLayoutParams(LayoutParams p) { return p; }

		public virtual void AddView(View child) { AddView(child, -1); }
		public virtual void AddView(View child, ViewGroup.LayoutParams @params) { AddView(child, -1, @params); }
		public virtual void AddView(View child, int width, int height) { AddView(child, -1, new LayoutParams(width, height)); }
		public virtual void AddView(View child, int index, ViewGroup.LayoutParams @params) { child.LayoutParameters = @params; AddView(child, index); }

		public virtual void AddView(View child, int index)
		{
			if (child.ParentView != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (child.LayoutParameters == null)
				child.LayoutParameters = GenerateDefaultLayoutParams();
			if (index < 0 || index > children.Count)
				index = children.Count;
			children.Insert(index, child);
			child.ParentView = this;
			ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
			if (IsAttachedToWindow)
				child.DispatchAttach(0, 0, Width, Height);
		}

		public virtual void RemoveView(View view)
		{
			if (!children.Remove(view))
				return;
			view.DispatchDetach();
			view.ParentView = null;
			ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
		}

		public void RemoveViewAt(int index) { RemoveView(children[index]); }

		public virtual void RemoveAllViews()
		{
			foreach (var child in children.ToList())
				RemoveView(child);
		}

		public override View FindViewById(int id)
		{
			var self = base.FindViewById(id);
			if (self != null)
				return self;
			foreach (var child in children.ToList())
			{
				var found = child.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public override View FindViewWithTag(Java.Lang.Object tag)
		{
			var self = base.FindViewWithTag(tag);
			if (self != null)
				return self;
			foreach (var child in children.ToList())
			{
				var found = child.FindViewWithTag(tag);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Unlike Android, the group does not hit-test its children and pass touches on to them; it
		/// handles each touch as a plain view would.
		/// </summary>
		public override bool DispatchTouchEvent(MotionEvent e) { return base.DispatchTouchEvent(e); }

		/// <summary>
		/// Each child is placed at the group's top left and given the group's full size, or its own
		/// size from its layout parameters; margins, gravity and stacking are not applied, as a
		/// real layout would apply them.
		/// </summary>
		internal override void DispatchAttach(int left, int top, int right, int bottom)
		{
			base.DispatchAttach(left, top, right, bottom);
			foreach (var child in children.ToList())
				child.DispatchAttach(0, 0, Width, Height);
		}

		internal override void DispatchDetach()
		{
			foreach (var child in children.ToList())
				child.DispatchDetach();
			base.DispatchDetach();
		}

		public override void Draw(Canvas canvas)
		{
			base.Draw(canvas);
			DispatchDraw(canvas);
		}

		protected virtual void DispatchDraw(Canvas canvas)
		{
			foreach (var child in children.ToList())
				if (child.Visibility == ViewStates.Visible)
					child.Draw(canvas);
		}

		public class ChildViewAddedEventArgs : EventArgs
		{
			public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; }
			public View Parent { get; }
			public View Child { get; }
		}

		public class ChildViewRemovedEventArgs : EventArgs
		{
			public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; }
			public View Parent { get; }
			public View Child { get; }
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
			/// <summary>
			/// The attribute set is ignored and both sizes are wrap content, whereas Android reads
			/// layout_width and layout_height from it.
			/// </summary>
			public LayoutParams(Context c, IAttributeSet attrs) : this(WrapContent, WrapContent) { }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	/// <summary>Builds views from the app's layout files: Resources/layout/NAME.xml next to the
	/// program, NAME being the field of a Resource.Layout class that holds the id.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		const string AndroidNs = "http://schemas.android.com/apk/res/android";

		protected LayoutInflater(Context context) { Context = context; }

		public Context Context { get; }

		/// <summary>Asked first for each tag; a null answer leaves the view to the inflater.</summary>
		public IFactory Factory { get; set; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public virtual LayoutInflater CloneInContext(Context newContext) { return new LayoutInflater(newContext) { Factory = Factory }; }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var name = ResourceNames.NameOf("Layout", resource);
			if (name == null)
				throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is no layout");
			var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
			if (!File.Exists(path))
				path = System.IO.Path.ChangeExtension(path, ".axml");
			if (!File.Exists(path))
				throw new Resources.NotFoundException("Layout file not found: " + path);
			return Inflate(XDocument.Load(path, LoadOptions.SetLineInfo).Root, root, attachToRoot);
		}

		View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(element, root);
				return root;
			}
			var view = CreateViewFromElement(element, root != null);
			if (view is ViewGroup group)
				AddChildren(element, group);
			view.FinishInflate();
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		void AddChildren(XElement parent, ViewGroup group)
		{
			foreach (var child in parent.Elements())
			{
				switch (child.Name.LocalName)
				{
					case "include":
						var layout = (string)child.Attribute("layout");
						// Only the included file and an android:id are used, and other layout_
						// attributes on the include are ignored. A file whose root is merge throws
						// here because no root is passed, whereas Android adds that file's
						// children to the group.
						var included = Inflate(ResourceNames.IdOf("Layout", layout), null, false);
						var id = (string)child.Attribute(XName.Get("id", AndroidNs));
						if (id != null)
							included.Id = ResourceNames.IdOf("Id", id);
						group.AddView(included);
						break;
					case "requestFocus":
						group.RequestFocus();
						break;
					default:
						var view = CreateViewFromElement(child, true);
						view.LayoutParameters = group.GenerateLayoutParams(view.LayoutParameters);
						if (view is ViewGroup g)
							AddChildren(child, g);
						view.FinishInflate();
						group.AddView(view);
						break;
				}
			}
		}

		/// <summary>An element inflated into a parent must give its layout_width and layout_height, as on Android.</summary>
		View CreateViewFromElement(XElement element, bool inParent)
		{
			var attrs = new XmlAttributeSet(element);
			foreach (var size in new[] { "layout_width", "layout_height" })
				if (inParent && attrs.GetAttributeValue(AndroidNs, size) == null)
					throw new InflateException("Binary XML file line #" + ((System.Xml.IXmlLineInfo)element).LineNumber + ": You must supply a " + size + " attribute.");
			var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
			var view = Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, null, attrs);
			var id = attrs.GetAttributeValue(AndroidNs, "id");
			if (id != null)
				view.Id = ResourceNames.IdOf("Id", id);
			var tag = attrs.GetAttributeValue(AndroidNs, "tag");
			if (tag != null)
				view.Tag = new Java.Lang.String(tag);
			var visibility = attrs.GetAttributeValue(AndroidNs, "visibility");
			if (visibility == "gone")
				view.Visibility = ViewStates.Gone;
			else if (visibility == "invisible")
				view.Visibility = ViewStates.Invisible;
			// Layout parameters come only from layout_width and layout_height; margins, gravity
			// and weights given in the XML are not read.
			if (view.LayoutParameters == null)
				view.LayoutParameters = new ViewGroup.LayoutParams(LayoutSize(attrs.GetAttributeValue(AndroidNs, "layout_width")), LayoutSize(attrs.GetAttributeValue(AndroidNs, "layout_height")));
			var text = attrs.GetAttributeValue(AndroidNs, "text");
			if (text != null && view is Android.Widget.TextView tv)
				tv.Text = text.StartsWith("@string/") ? Context.Resources.GetString(ResourceNames.IdOf("String", text)) : text;
			return view;
		}

		/// <summary>A layout_width/layout_height value in pixels: match_parent, wrap_content, or a size in dp, px or sp
		/// (a resource reference or a missing value gives wrap_content).</summary>
		static int LayoutSize(string value)
		{
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			var m = value == null ? null : System.Text.RegularExpressions.Regex.Match(value, @"^(-?[0-9.]+)(dp|dip|px|sp)$");
			if (m == null || !m.Success)
				return ViewGroup.LayoutParams.WrapContent;
			float size = float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
			var unit = m.Groups[2].Value == "px" ? Android.Util.ComplexUnitType.Px : m.Groups[2].Value == "sp" ? Android.Util.ComplexUnitType.Sp : Android.Util.ComplexUnitType.Dip;
			return (int)Android.Util.TypedValue.ApplyDimension(unit, size, Android.Content.Res.Resources.System.DisplayMetrics);
		}

		/// <summary>Creates the view a tag names: Android widgets by short name, others by class name
		/// (Java package names are matched in C# casing), through their (Context, IAttributeSet) constructor.</summary>
		public View CreateView(string name, string prefix, IAttributeSet attrs)
		{
			var type = FindViewType(prefix == null ? name : prefix + name);
			if (type == null)
				throw new InflateException("Binary XML: Error inflating class " + name);
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			try
			{
				if (ctor != null)
					return (View)ctor.Invoke(new object[] { Context, attrs });
				return (View)Activator.CreateInstance(type, Context);
			}
			catch (TargetInvocationException e)
			{
				throw new InflateException("Binary XML: Error inflating class " + name + ": " + e.InnerException?.Message, e.InnerException);
			}
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static Type FindViewType(string name)
		{
			lock (types)
			{
				if (types.TryGetValue(name, out var cached))
					return cached;
				Type found = null;
				var candidates = new List<string>();
				if (!name.Contains('.'))
					candidates.AddRange(new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name, "Android.Opengl." + name });
				else
				{
					candidates.Add(name);
					var parts = name.Split('.');
					candidates.Add(string.Join(".", parts.Select(p => p.Length == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1))));
				}
				foreach (var candidate in candidates)
				{
					foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
					{
						found = a.GetType(candidate, false);
						if (found != null && typeof(View).IsAssignableFrom(found))
							break;
						found = null;
					}
					if (found != null)
						break;
				}
				if (found == null)
				{
					// the last part alone, in any loaded assembly (a layout may name a view by a Java package)
					var shortName = name.Substring(name.LastIndexOf('.') + 1);
					found = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
						.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.FirstOrDefault(t => t.Name == shortName && typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
				}
				types[name] = found;
				return found;
			}
		}

		public interface IFactory : IJavaObject
		{
			View OnCreateView(string name, Context context, IAttributeSet attrs);
		}
	}

	public class InflateException : Exception
	{
		public InflateException(string message) : base(message) { }
		public InflateException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>The attributes of one layout element.</summary>
	internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly List<XAttribute> attributes;

		public XmlAttributeSet(XElement element) { attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

		public int AttributeCount { get { return attributes.Count; } }
		public string GetAttributeName(int index) { return attributes[index].Name.LocalName; }
		public string GetAttributeNamespace(int index) { return attributes[index].Name.NamespaceName; }
		public string GetAttributeValue(int index) { return attributes[index].Value; }

		/// <summary>
		/// If no attribute of that name exists in the given namespace, one of that name in any
		/// namespace is used, so a value without the android prefix is still found; Android's
		/// lookup matches the namespace exactly.
		/// </summary>
		public string GetAttributeValue(string @namespace, string name)
		{
			var a = attributes.FirstOrDefault(x => x.Name.LocalName == name && (string.IsNullOrEmpty(@namespace) || x.Name.NamespaceName == @namespace))
				?? attributes.FirstOrDefault(x => x.Name.LocalName == name);
			return a?.Value;
		}

		public int GetAttributeIntValue(string @namespace, string attribute, int defaultValue)
		{
			return int.TryParse(GetAttributeValue(@namespace, attribute), out var v) ? v : defaultValue;
		}

		public bool GetAttributeBooleanValue(string @namespace, string attribute, bool defaultValue)
		{
			return bool.TryParse(GetAttributeValue(@namespace, attribute), out var v) ? v : defaultValue;
		}

		public float GetAttributeFloatValue(string @namespace, string attribute, float defaultValue)
		{
			return float.TryParse(GetAttributeValue(@namespace, attribute), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
		}

		public int GetAttributeResourceValue(string @namespace, string attribute, int defaultValue)
		{
			var value = GetAttributeValue(@namespace, attribute);
			if (value == null || !value.StartsWith("@"))
				return defaultValue;
			var slash = value.IndexOf('/');
			if (slash < 0)
				return defaultValue;
			var kind = value.Substring(1, slash - 1).TrimStart('+');
			return ResourceNames.IdOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), value);
		}
	}

	/// <summary>Resource names and ids, read from the Resource classes of the loaded assemblies
	/// (the app's constants first, then the libraries' fields).</summary>
	public static class ResourceNames
	{
		sealed class Kind
		{
			public readonly Dictionary<string, int> ByName = new Dictionary<string, int>();
			public readonly Dictionary<int, string> ById = new Dictionary<int, string>();
		}

		static readonly Dictionary<string, Kind> kinds = new Dictionary<string, Kind>();
		static readonly object gate = new object();
		static int nextId = 0x7f0f0000;

		static Kind Table(string kind)
		{
			lock (gate)
			{
				if (kinds.TryGetValue(kind, out var table))
					return table;
				table = new Kind();
				var fields = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
					.Where(t => t.IsNested && t.Name == kind && t.DeclaringType.Name == "Resource")
					.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					.OrderBy(f => f.IsLiteral ? 0 : 1).ToList();
				foreach (var f in fields)
				{
					int id = f.IsLiteral ? (int)f.GetRawConstantValue() : (int)f.GetValue(null);
					if (!table.ByName.ContainsKey(f.Name))
						table.ByName[f.Name] = id;
					if (!table.ById.ContainsKey(id))
						table.ById[id] = f.Name;
				}
				kinds[kind] = table;
				return table;
			}
		}

		/// <summary>The field name that holds the id in a Resource.KIND class (null if none).</summary>
		public static string NameOf(string kind, int id)
		{
			var table = Table(kind);
			lock (gate)
				return table.ById.TryGetValue(id, out var name) ? name : null;
		}

		/// <summary>The id of "@+id/name", "@id/name", "@layout/name" or "name"; a new id for a
		/// name no Resource class holds.</summary>
		public static int IdOf(string kind, string reference)
		{
			var name = reference.Substring(reference.IndexOf('/') + 1);
			var table = Table(kind);
			lock (gate)
			{
				if (!table.ByName.TryGetValue(name, out var id))
				{
					table.ByName[name] = id = nextId++;
					table.ById[id] = name;
				}
				return id;
			}
		}
	}

	/// <summary>
	/// Gestures of a touch, as the platform's detector finds them: a tap on up unless the touch
	/// moved past the touch slop (then it scrolls, by the focus's move since the last scroll); a
	/// long press once the touch stays down past the long-press timeout; a double tap for a second
	/// down within the double-tap timeout of the first near it; a single tap confirmed once the
	/// double-tap timeout passes without a second down. Timeouts run on the creating thread's looper.
	/// </summary>
	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		readonly IOnDoubleTapListener doubleTapListener;
		readonly Handler showPress, longPress, tap;
		MotionEvent currentDown, previousUp;
		float lastFocusX, lastFocusY, downFocusX, downFocusY;
		bool stillDown, inLongPress, alwaysInTapRegion, alwaysInBiggerTapRegion, isDoubleTapping, deferConfirmSingleTap, tapPending;

		public GestureDetector(IOnGestureListener listener) : this(null, listener) { }
		public GestureDetector(Context context, IOnGestureListener listener)
		{
			this.listener = listener;
			doubleTapListener = listener as IOnDoubleTapListener;
			Looper looper = Looper.MyLooper() ?? Looper.MainLooper;
			showPress = new Handler(looper);
			longPress = new Handler(looper);
			tap = new Handler(looper);
		}

		public bool IsLongpressEnabled { get; set; } = true;

		public bool OnTouchEvent(MotionEvent e)
		{
			MotionEventActions action = e.ActionMasked;
			e.Focus(out float focusX, out float focusY, out _);
			bool handled = false;
			switch (action)
			{
				case MotionEventActions.PointerDown:
					downFocusX = lastFocusX = focusX;
					downFocusY = lastFocusY = focusY;
					CancelTaps();
					break;
				case MotionEventActions.PointerUp:
					downFocusX = lastFocusX = focusX;
					downFocusY = lastFocusY = focusY;
					break;
				case MotionEventActions.Down:
					if (doubleTapListener != null)
					{
						bool hadTap = tapPending;
						CancelTap();
						if (currentDown != null && previousUp != null && hadTap && IsConsideredDoubleTap(currentDown, e))
						{
							isDoubleTapping = true;
							handled |= doubleTapListener.OnDoubleTap(currentDown);
							handled |= doubleTapListener.OnDoubleTapEvent(e);
						}
						else
						{
							tapPending = true;
							tap.PostDelayed(() =>
							{
								tapPending = false;
								if (!stillDown)
									doubleTapListener.OnSingleTapConfirmed(currentDown);
								else
									deferConfirmSingleTap = true;
							}, ViewConfiguration.DoubleTapTimeout);
						}
					}
					downFocusX = lastFocusX = focusX;
					downFocusY = lastFocusY = focusY;
					currentDown = e;
					alwaysInTapRegion = alwaysInBiggerTapRegion = stillDown = true;
					inLongPress = deferConfirmSingleTap = false;
					if (IsLongpressEnabled)
						longPress.PostDelayed(() =>
						{
							CancelTap();
							deferConfirmSingleTap = false;
							inLongPress = true;
							listener.OnLongPress(currentDown);
						}, ViewConfiguration.LongPressTimeout);
					showPress.PostDelayed(() => listener.OnShowPress(currentDown), ViewConfiguration.TapTimeout);
					handled |= listener.OnDown(e);
					break;
				case MotionEventActions.Move:
					if (inLongPress || currentDown == null)
						break;
					float scrollX = lastFocusX - focusX, scrollY = lastFocusY - focusY;
					if (isDoubleTapping)
						handled |= doubleTapListener.OnDoubleTapEvent(e);
					else if (alwaysInTapRegion)
					{
						float dx = focusX - downFocusX, dy = focusY - downFocusY, distance = dx * dx + dy * dy;
						int slop = ViewConfiguration.Get(null).ScaledTouchSlop, doubleTapSlop = ViewConfiguration.Get(null).ScaledDoubleTapSlop;
						if (distance > slop * slop)
						{
							handled = listener.OnScroll(currentDown, e, scrollX, scrollY);
							lastFocusX = focusX;
							lastFocusY = focusY;
							alwaysInTapRegion = false;
							CancelTap();
							showPress.RemoveCallbacksAndMessages(null);
							longPress.RemoveCallbacksAndMessages(null);
						}
						if (distance > doubleTapSlop * doubleTapSlop)
							alwaysInBiggerTapRegion = false;
					}
					else if (Math.Abs(scrollX) >= 1 || Math.Abs(scrollY) >= 1)
					{
						handled = listener.OnScroll(currentDown, e, scrollX, scrollY);
						lastFocusX = focusX;
						lastFocusY = focusY;
					}
					break;
				// On Up no velocity is measured and OnFling is never called, whereas Android calls
				// it for a fast enough release outside the tap region.
				case MotionEventActions.Up:
					stillDown = false;
					if (isDoubleTapping)
						handled |= doubleTapListener.OnDoubleTapEvent(e);
					else if (inLongPress)
					{
						CancelTap();
						inLongPress = false;
					}
					else if (alwaysInTapRegion && currentDown != null)
					{
						handled = listener.OnSingleTapUp(e);
						if (deferConfirmSingleTap && doubleTapListener != null)
							doubleTapListener.OnSingleTapConfirmed(e);
					}
					previousUp = e;
					isDoubleTapping = deferConfirmSingleTap = false;
					showPress.RemoveCallbacksAndMessages(null);
					longPress.RemoveCallbacksAndMessages(null);
					break;
				case MotionEventActions.Cancel:
					CancelTaps();
					stillDown = false;
					break;
			}
			return handled;
		}

		void CancelTap()
		{
			tap.RemoveCallbacksAndMessages(null);
			tapPending = false;
		}

		void CancelTaps()
		{
			showPress.RemoveCallbacksAndMessages(null);
			longPress.RemoveCallbacksAndMessages(null);
			CancelTap();
			isDoubleTapping = alwaysInTapRegion = alwaysInBiggerTapRegion = deferConfirmSingleTap = inLongPress = false;
		}

		/// <summary>
		/// Timing rests only on the pending single-tap timer; Android also measures the time since
		/// the first Up and rejects a second Down that comes too soon.
		/// </summary>
		bool IsConsideredDoubleTap(MotionEvent firstDown, MotionEvent secondDown)
		{
			if (!alwaysInBiggerTapRegion)
				return false;
			float dx = firstDown.GetX() - secondDown.GetX(), dy = firstDown.GetY() - secondDown.GetY();
			int slop = ViewConfiguration.Get(null).ScaledDoubleTapSlop;
			return dx * dx + dy * dy < slop * slop;
		}

		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress(MotionEvent e);
			bool OnSingleTapUp(MotionEvent e);
		}

		public interface IOnDoubleTapListener : IJavaObject
		{
			bool OnDoubleTap(MotionEvent e);
			bool OnDoubleTapEvent(MotionEvent e);
			bool OnSingleTapConfirmed(MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
		{
			public virtual bool OnDown(MotionEvent e) { return false; }
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) { return false; }
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) { return false; }
			public virtual void OnShowPress(MotionEvent e) { }
			public virtual bool OnSingleTapUp(MotionEvent e) { return false; }
			public virtual bool OnDoubleTap(MotionEvent e) { return false; }
			public virtual bool OnDoubleTapEvent(MotionEvent e) { return false; }
			public virtual bool OnSingleTapConfirmed(MotionEvent e) { return false; }
		}
	}

	/// <summary>
	/// A pinch: the span of the pointers around their focus (twice their mean distance from it);
	/// the scale begins once two or more pointers' span changes past the touch slop, and each
	/// move's factor is its span over the span at the last handled scale.
	/// </summary>
	public class ScaleGestureDetector : Java.Lang.Object
	{
		readonly IOnScaleGestureListener listener;
		float initialSpan, currSpan, prevSpan;

		public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { this.listener = listener; }

		public float FocusX { get; private set; }
		public float FocusY { get; private set; }
		public float CurrentSpan { get { return currSpan; } }
		public float PreviousSpan { get { return prevSpan; } }
		public float ScaleFactor { get { return prevSpan > 0 ? currSpan / prevSpan : 1; } }
		public bool IsInProgress { get; private set; }

		/// <summary>
		/// No quick scale (a double tap followed by a drag) is detected, though Android's detector
		/// can also report one.
		/// </summary>
		public bool OnTouchEvent(MotionEvent e)
		{
			MotionEventActions action = e.ActionMasked;
			bool streamComplete = action == MotionEventActions.Up || action == MotionEventActions.Cancel;
			if (action == MotionEventActions.Down || streamComplete)
			{
				if (IsInProgress)
				{
					listener.OnScaleEnd(this);
					IsInProgress = false;
					initialSpan = 0;
				}
				if (streamComplete)
					return true;
			}
			bool configChanged = action == MotionEventActions.Down || action == MotionEventActions.PointerUp || action == MotionEventActions.PointerDown;
			int count = e.Focus(out float focusX, out float focusY, out int skip);
			float devX = 0, devY = 0;
			for (int i = 0; i < e.PointerCount; i++)
				if (i != skip)
				{
					devX += Math.Abs(e.GetX(i) - focusX);
					devY += Math.Abs(e.GetY(i) - focusY);
				}
			float span = (float)Math.Sqrt(Math.Pow(devX / count * 2, 2) + Math.Pow(devY / count * 2, 2));
			bool wasInProgress = IsInProgress;
			FocusX = focusX;
			FocusY = focusY;
			if (IsInProgress && (span == 0 || configChanged))
			{
				listener.OnScaleEnd(this);
				IsInProgress = false;
				initialSpan = span;
			}
			if (configChanged)
				prevSpan = currSpan = initialSpan = span;
			// The touch slop serves both as the smallest span and as the change needed to begin,
			// whereas Android takes a minimum span from its resources and uses twice the touch
			// slop for the change.
			int slop = ViewConfiguration.Get(null).ScaledTouchSlop;
			if (!IsInProgress && count > 1 && span >= slop && (wasInProgress || Math.Abs(span - initialSpan) > slop))
			{
				prevSpan = currSpan = span;
				IsInProgress = listener.OnScaleBegin(this);
			}
			if (action == MotionEventActions.Move)
			{
				currSpan = span;
				if (IsInProgress && listener.OnScale(this))
					prevSpan = currSpan;
			}
			return true;
		}

		public interface IOnScaleGestureListener : IJavaObject
		{
			bool OnScale(ScaleGestureDetector detector);
			bool OnScaleBegin(ScaleGestureDetector detector);
			void OnScaleEnd(ScaleGestureDetector detector);
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
		{
			public virtual bool OnScale(ScaleGestureDetector detector) { return false; }
			public virtual bool OnScaleBegin(ScaleGestureDetector detector) { return true; }
			public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
		}
	}
}
