// Stand-in for the Android platform (Mono.Android): Android.Widget. Widgets hold their state
// (text, checked, progress, adapter, tabs) and raise their change events; Toast writes to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }

	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2, MultipleModal = 3 }

	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }

	public class Toast : Java.Lang.Object
	{
		/// <summary>The texts of the toasts shown, oldest first.</summary>
		public static IList<string> Shown { get { lock (shown) return shown.ToList(); } }
		static readonly List<string> shown = new List<string>();

		Toast(string text, ToastLength duration) { Text = text; Duration = duration; }

		public string Text { get; private set; }
		public ToastLength Duration { get; set; }

		public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) { return new Toast(text, duration); }
		public static Toast MakeText(Context context, int resId, [GeneratedEnum] ToastLength duration) { return new Toast(context.GetString(resId), duration); }
		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, [GeneratedEnum] ToastLength duration) { return new Toast(text?.ToString(), duration); }

		public void SetText(string text) { Text = text; }
		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

		public void Show()
		{
			lock (shown)
				shown.Add(Text);
			Log.Info("Toast", Text);
		}

		public void Cancel() { }
	}

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		/// <summary>Setting the text runs OnTextChanged and the change events.</summary>
		public string Text
		{
			get { return text; }
			set
			{
				var old = text;
				var now = value ?? "";
				BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, now.Length));
				text = now;
				OnTextChanged(new Java.Lang.String(now), 0, old.Length, now.Length);
				TextChanged?.Invoke(this, new TextChangedEventArgs(now, 0, old.Length, now.Length));
				// AfterTextChanged is given a null Editable in this stub, whereas Android hands
				// the listener the view's own Editable holding the new text.
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(null));
			}
		}

		public Java.Lang.ICharSequence TextFormatted { get { return new Java.Lang.String(text); } set { Text = value?.ToString(); } }
		public string Hint { get; set; }
		public InputTypes InputType { get; set; }
		public Color CurrentTextColor { get; private set; }
		public float TextSize { get; set; } = 14;
		public GravityFlags Gravity { get; set; }
		public Android.Text.Method.IKeyListener KeyListener { get; set; }
		public TextUtils.TruncateAt Ellipsize { get; set; }
		public Typeface Typeface { get; set; }
		public int MaxLines { get; set; }

		IInputFilter[] filters = new IInputFilter[0];
		public IInputFilter[] GetFilters() { return filters; }
		public void SetFilters(IInputFilter[] filters) { this.filters = filters ?? new IInputFilter[0]; }

		public void SetText(string text, BufferType type) { Text = text; }
		public void SetText(int resid) { Text = Context.GetString(resid); }
		public void SetTextColor(Color color) { CurrentTextColor = color; }
		/// <summary>
		/// The unit is ignored and the size is stored as given; Android converts it with the
		/// display metrics, so TextSize there reads back in pixels.
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
		/// <summary>
		/// SetSingleLine, SetAllCaps and SetLines have empty bodies in this stub, while on Android
		/// they change how many lines the view shows or transform the shown text.
		/// </summary>
		public void SetSingleLine(bool singleLine) { }
		public void SetSingleLine() { }
		public void SetAllCaps(bool allCaps) { }
		/// <summary>
		/// The style argument is ignored here; Android applies it and fakes bold or italic when the
		/// typeface lacks them.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
		public void SetLines(int lines) { }
		public void SetMaxLines(int maxlines) { MaxLines = maxlines; }
		public void Append(string text) { Text = Text + text; }
		public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }

		protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}

		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }
		protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// SetSelection and SelectAll do nothing in this stub; on Android they move or extend the
		/// cursor, and an index outside the text throws.
		/// </summary>
		public void SetSelection(int index) { }
		public void SelectAll() { }
		public string Error { get; set; }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public void Toggle() { Checked = !Checked; }

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Unlike Android, where a click on a checked radio button leaves it checked but still runs
		/// the click handlers and returns true, this stub returns false and runs no handlers.
		/// </summary>
		public override bool PerformClick()
		{
			if (Checked)
				return false;
			return base.PerformClick();
		}
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context) : base(context) { }
		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		public Bitmap Bitmap { get; private set; }

		public void SetImageBitmap(Bitmap bm) { Bitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(Resources, bm); }
		public void SetImageResource(int resId) { SetImageBitmap(BitmapFactory.DecodeResource(Resources, resId)); }
		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
		/// <summary>
		/// Color filters and scale types are accepted and dropped here; on Android they change how
		/// the image is drawn.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
		public void SetColorFilter(Color color) { }
		public void ClearColorFilter() { }
		public void SetScaleType(ScaleType scaleType) { }

		public sealed class ScaleType : Java.Lang.Object
		{
			ScaleType() { }
			public static ScaleType Center { get; } = new ScaleType();
			public static ScaleType CenterCrop { get; } = new ScaleType();
			public static ScaleType CenterInside { get; } = new ScaleType();
			public static ScaleType FitCenter { get; } = new ScaleType();
			public static ScaleType FitXy { get; } = new ScaleType();
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = true; }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Orientation Orientation { get; set; }
		public GravityFlags Gravity { get; set; }
		public float WeightSum { get; set; }

		public void SetGravity(GravityFlags gravity) { Gravity = gravity; }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return new LayoutParams(p); }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();

			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

			public void AddRule([GeneratedEnum] LayoutRules verb) { rules[verb] = -1; }
			public void AddRule([GeneratedEnum] LayoutRules verb, int anchor) { rules[verb] = anchor; }
			public void RemoveRule([GeneratedEnum] LayoutRules verb) { rules.Remove(verb); }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public bool FillViewport { get; set; }
		public void ScrollTo(int x, int y) { }
		/// <summary>
		/// ScrollTo does nothing and FullScroll always reports true in this stub; Android scrolls
		/// and reports whether the move took place.
		/// </summary>
		public bool FullScroll(FocusSearchDirection direction) { return true; }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public bool Indeterminate { get; set; }
		public int Max { get; set; } = 100;

		public int Progress
		{
			get { return progress; }
			set
			{
				var now = Math.Max(0, Math.Min(Max, value));
				if (now == progress)
					return;
				progress = now;
				OnProgressChanged(now);
			}
		}

		internal virtual void OnProgressChanged(int value) { }
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressChanged(int value)
		{
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public class NumberPicker : LinearLayout
	{
		int value;

		public NumberPicker(Context context) : base(context) { }
		public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int MinValue { get; set; }
		public int MaxValue { get; set; }
		public string[] GetDisplayedValues() { return displayed; }
		public void SetDisplayedValues(string[] values) { displayed = values; }
		string[] displayed;
		public bool WrapSelectorWheel { get; set; }

		public event EventHandler<ValueChangeEventArgs> ValueChanged;
		public event EventHandler<ScrollEventArgs> Scroll;

		public int Value
		{
			get { return value; }
			set
			{
				// Android's setValue wraps the value instead of clamping when WrapSelectorWheel is
				// set, and it calls no value-change listener; this stub always clamps and raises
				// ValueChanged and Scroll on each change.
				var now = Math.Max(MinValue, Math.Min(MaxValue, value));
				if (now == this.value)
					return;
				var old = this.value;
				this.value = now;
				ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, now));
				Scroll?.Invoke(this, new ScrollEventArgs(this, 0));
			}
		}

		public class ValueChangeEventArgs : EventArgs
		{
			public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
			public NumberPicker Picker { get; }
			public int OldVal { get; }
			public int NewVal { get; }
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(NumberPicker view, int scrollState) { View = view; ScrollState = scrollState; }
			public NumberPicker View { get; }
			public int ScrollState { get; }
		}
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int GetItemViewType(int position);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();
		bool IsEnabled(int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		protected BaseAdapter() { }
		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool HasStableIds { get { return false; } }
		public virtual bool IsEmpty { get { return Count == 0; } }
		public virtual bool AreAllItemsEnabled() { return true; }
		public virtual bool IsEnabled(int position) { return true; }
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) { return GetView(position, convertView, parent); }

		internal event EventHandler Changed;
		public virtual void NotifyDataSetChanged() { Changed?.Invoke(this, EventArgs.Empty); }
		public virtual void NotifyDataSetInvalidated() { Changed?.Invoke(this, EventArgs.Empty); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter() { }
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { return null; }
	}

	public abstract class AdapterView : ViewGroup
	{
		IListAdapter adapter;

		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		EventHandler<ItemLongClickEventArgs> itemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>A handler added makes the view long-clickable, as on Android.</summary>
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick
		{
			add { itemLongClick += value; LongClickable = true; }
			remove { itemLongClick -= value; }
		}

		public virtual IListAdapter Adapter
		{
			get { return adapter; }
			set
			{
				if (adapter is BaseAdapter oldAdapter)
					oldAdapter.Changed -= OnDataSetChanged;
				adapter = value;
				if (adapter is BaseAdapter newAdapter)
					newAdapter.Changed += OnDataSetChanged;
				OnDataSetChanged(this, EventArgs.Empty);
			}
		}

		bool layoutPending;

		/// <summary>A change of the data lays the item views out again: on the next pass of the main
		/// loop when the view shows, else when it comes to show.</summary>
		void OnDataSetChanged(object sender, EventArgs e)
		{
			if (!IsAttachedToWindow || layoutPending)
				return;
			layoutPending = true;
			Post(() =>
			{
				layoutPending = false;
				if (IsAttachedToWindow)
					LayoutChildren();
			});
		}

		internal override void DispatchAttach(int left, int top, int right, int bottom)
		{
			if (!IsAttachedToWindow)
				LayoutChildren();
			base.DispatchAttach(left, top, right, bottom);
		}

		/// <summary>Makes the item views from the adapter.</summary>
		internal virtual void LayoutChildren() { }

		/// <summary>
		/// These are fixed in this stub: the first visible position is always 0 and the last is the
		/// adapter's last item, even past the 100 item views made. On Android both follow the
		/// scroll.
		/// </summary>
		public int FirstVisiblePosition { get { return 0; } }
		public int LastVisiblePosition { get { return (adapter?.Count ?? 0) - 1; } }
		public int Count { get { return adapter?.Count ?? 0; } }
		public int SelectedItemPosition { get; private set; } = -1;

		public Java.Lang.Object GetItemAtPosition(int position) { return adapter?.GetItem(position); }

		public int GetPositionForView(View view)
		{
			for (var v = view; v != null; v = v.ParentView)
				if (v.ParentView == this)
					return IndexOfChild(v);
			return -1;
		}

		/// <summary>
		/// This stub raises ItemSelected at once on every call, with a null view. On Android a
		/// spinner reports a selection later, on layout, and only when it changes.
		/// </summary>
		public void SetSelection(int position) { SelectedItemPosition = position; ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, adapter?.GetItemId(position) ?? position)); }

		/// <summary>An item tapped: the ItemClick handlers run.</summary>
		public virtual bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		public bool PerformItemLongClick(View view, int position, long id)
		{
			if (itemLongClick == null)
				return false;
			var args = new ItemLongClickEventArgs(true, this, view, position, id);
			itemLongClick(this, args);
			return args.Handled;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		readonly HashSet<int> checkedItems = new HashSet<int>();

		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemCount { get { return checkedItems.Count; } }
		public int CheckedItemPosition { get { return ChoiceMode == ChoiceMode.Single && checkedItems.Count > 0 ? checkedItems.First() : -1; } }

		public bool IsItemChecked(int position) { return checkedItems.Contains(position); }

		public void SetItemChecked(int position, bool value)
		{
			if (ChoiceMode == ChoiceMode.None)
				return;
			if (value && ChoiceMode == ChoiceMode.Single)
				checkedItems.Clear();
			if (value)
				checkedItems.Add(position);
			else
				checkedItems.Remove(position);
		}

		public void ClearChoices() { checkedItems.Clear(); }

		public SparseBooleanArray CheckedItemPositions
		{
			// With ChoiceMode None, Android returns null here; this stub returns an empty array.
			get
			{
				var a = new SparseBooleanArray();
				foreach (var p in checkedItems)
					a.Put(p, true);
				return a;
			}
		}

		public override bool PerformItemClick(View view, int position, long id)
		{
			if (ChoiceMode == ChoiceMode.Single)
				SetItemChecked(position, true);
			else if (ChoiceMode == ChoiceMode.Multiple || ChoiceMode == ChoiceMode.MultipleModal)
				SetItemChecked(position, !IsItemChecked(position));
			return base.PerformItemClick(view, position, id);
		}

		/// <summary>The most item views a list holds (the rest lie off the screen).</summary>
		const int MaxItemViews = 100;

		/// <summary>The item views, one per adapter item from the first, made by the adapter's
		/// GetView (each old view is handed back to it for reuse).</summary>
		internal override void LayoutChildren()
		{
			var a = Adapter;
			int count = a == null ? 0 : Math.Min(a.Count, MaxItemViews);
			var old = new List<View>();
			for (int i = 0; i < ChildCount; i++)
				old.Add(GetChildAt(i));
			RemoveAllViews();
			for (int i = 0; i < count; i++)
			{
				var view = a.GetView(i, i < old.Count ? old[i] : null, this);
				if (view == null)
					continue;
				if (view.ParentView != null)
					view.ParentView.RemoveView(view);
				AddView(view);
			}
			if (IsAttachedToWindow)
				PlaceRows();
		}

		internal override void DispatchAttach(int left, int top, int right, int bottom)
		{
			base.DispatchAttach(left, top, right, bottom);
			PlaceRows();
		}

		/// <summary>The item views one below another, each the height its layout gives, else a
		/// plain row height of 48 dp (the stand-in measures no content).</summary>
		void PlaceRows()
		{
			int rowHeight = (int)(48 * Resources.DisplayMetrics.Density);
			for (int i = 0, y = 0; i < ChildCount; i++)
			{
				var row = GetChildAt(i);
				int h = row.LayoutParameters != null && row.LayoutParameters.Height >= 0 ? row.LayoutParameters.Height : rowHeight;
				row.DispatchAttach(0, y, Width, y + h);
				y += h;
			}
		}

		/// <summary>The position of the shown item view whose bounds hold the point, else -1.</summary>
		public int PointToPosition(int x, int y)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var row = GetChildAt(i);
				if (row.Visibility == ViewStates.Visible && x >= row.Left && x < row.Right && y >= row.Top && y < row.Bottom)
					return FirstVisiblePosition + i;
			}
			return -1;
		}
		/// <summary>
		/// The scroll and invalidate calls have empty bodies in this stub; on Android they move or
		/// redraw the list.
		/// </summary>
		public void SmoothScrollBy(int distance, int duration) { }
		public void SmoothScrollToPosition(int position) { }
		public void InvalidateViews() { }
		public void SetSelectionFromTop(int position, int y) { }
	}

	public class SparseBooleanArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, bool> values = new SortedDictionary<int, bool>();
		public void Put(int key, bool value) { values[key] = value; }
		public bool Get(int key) { return values.TryGetValue(key, out var v) && v; }
		public int Size() { return values.Count; }
		public int KeyAt(int index) { return values.Keys.ElementAt(index); }
		public bool ValueAt(int index) { return values.Values.ElementAt(index); }
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int DividerHeight { get; set; }
		/// <summary>
		/// Header and footer views are dropped here; on Android they are shown and shift the item
		/// positions by the header count.
		/// </summary>
		public void AddHeaderView(View v) { }
		public void AddFooterView(View v) { }
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// NumColumns is stored but has no effect in this stub: the item views are placed one per
		/// row, as in a list.
		/// </summary>
		public int NumColumns { get; set; }
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>Laid out with items and none selected, it selects the first, as Android's does.</summary>
		internal override void LayoutChildren() { if (SelectedItemPosition < 0 && Count > 0) SetSelection(0); }
		public Java.Lang.Object SelectedItem { get { return SelectedItemPosition < 0 ? null : GetItemAtPosition(SelectedItemPosition); } }
	}

	public class TabWidget : LinearLayout
	{
		public TabWidget(Context context) : base(context) { }
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int TabCount { get { return ChildCount; } }
		public View GetChildTabViewAt(int index) { return GetChildAt(index); }
		/// <summary>
		/// SetCurrentTab does nothing here; Android marks that tab's indicator as selected.
		/// </summary>
		public void SetCurrentTab(int index) { }
	}

	/// <summary>Tabs whose content is a view or an embedded activity (started through the
	/// LocalActivityManager given to Setup).</summary>
	public class TabHost : FrameLayout
	{
		readonly List<TabSpec> tabs = new List<TabSpec>();
		LocalActivityManager activityManager;
		FrameLayout content;
		int current = -1;

		public TabHost(Context context) : base(context) { }
		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected TabHost(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public event EventHandler<TabChangeEventArgs> TabChanged;

		public TabWidget TabWidget { get; private set; }
		public View CurrentView { get; private set; }
		public string CurrentTabTag { get { return current < 0 ? null : tabs[current].Tag; } }
		public FrameLayout TabContentView { get { return content; } }

		public void Setup()
		{
			TabWidget = FindViewById<TabWidget>(Android.Resource.Id.Tabs);
			content = FindViewById<FrameLayout>(Android.Resource.Id.TabContent);
			if (TabWidget == null)
				throw new Java.Lang.RuntimeException("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs'");
			if (content == null)
				throw new Java.Lang.RuntimeException("Your TabHost must have a FrameLayout whose id attribute is 'android.R.id.tabcontent'");
		}

		public void Setup(LocalActivityManager activityGroup)
		{
			Setup();
			activityManager = activityGroup;
		}

		public TabSpec NewTabSpec(string tag) { return new TabSpec(this, tag); }

		public void AddTab(TabSpec tabSpec)
		{
			tabs.Add(tabSpec);
			TabWidget.AddView(tabSpec.IndicatorView ?? new TextView(Context) { Text = tabSpec.Label });
			if (current < 0)
				CurrentTab = 0;
		}

		public void ClearAllTabs()
		{
			tabs.Clear();
			TabWidget?.RemoveAllViews();
			content?.RemoveAllViews();
			current = -1;
			CurrentView = null;
		}

		public int CurrentTab
		{
			get { return current; }
			set
			{
				if (value < 0 || value >= tabs.Count || value == current)
					return;
				current = value;
				var spec = tabs[value];
				var view = spec.ContentIntent != null ? activityManager.StartActivity(spec.Tag, spec.ContentIntent).DecorView : spec.ContentView;
				if (CurrentView != null && CurrentView != view)
					content.RemoveView(CurrentView);
				if (view != null && view.ParentView == null)
					content.AddView(view);
				CurrentView = view;
				TabChanged?.Invoke(this, new TabChangeEventArgs(spec.Tag));
			}
		}

		public void SetCurrentTabByTag(string tag) { CurrentTab = tabs.FindIndex(t => t.Tag == tag); }

		public class TabSpec : Java.Lang.Object
		{
			readonly TabHost host;

			internal TabSpec(TabHost host, string tag) { this.host = host; Tag = tag; }

			public string Tag { get; }
			internal string Label;
			internal View IndicatorView;
			internal Intent ContentIntent;
			internal View ContentView;

			public TabSpec SetIndicator(string label) { Label = label; return this; }
			/// <summary>
			/// The icon is ignored in this stub; Android shows it in the tab indicator next to the
			/// label.
			/// </summary>
			public TabSpec SetIndicator(string label, Drawable icon) { Label = label; return this; }
			public TabSpec SetIndicator(View view) { IndicatorView = view; return this; }
			public TabSpec SetContent(Intent intent) { ContentIntent = intent; return this; }
			public TabSpec SetContent(int viewId) { ContentView = host.FindViewById(viewId); return this; }
		}

		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId) { TabId = tabId; }
			public string TabId { get; }
		}
	}

	/// <summary>Views shown by another process (a notification): the values and click intents set are kept,
	/// and applied to the layout's views when it is inflated.</summary>
	public class RemoteViews : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly Dictionary<int, PendingIntent> clicks = new Dictionary<int, PendingIntent>();

		public RemoteViews(string packageName, int layoutId) { PackageName = packageName; LayoutId = layoutId; }

		public string PackageName { get; }
		public int LayoutId { get; }

		public void SetImageViewBitmap(int viewId, Bitmap bitmap) { values[viewId] = bitmap; }
		public void SetTextViewText(int viewId, string text) { values[viewId] = text; }
		public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) { clicks[viewId] = pendingIntent; }

		/// <summary>The layout inflated, the values and click intents set on its views by id; one the layout
		/// lacks is passed over, as on Android.</summary>
		public View Apply(Context context, ViewGroup parent)
		{
			var root = LayoutInflater.From(context).Inflate(LayoutId, parent, false);
			foreach (var value in values)
			{
				var view = root.FindViewById(value.Key);
				if (view is ImageView image)
					image.SetImageBitmap(value.Value as Bitmap);
				else if (view is TextView text)
					text.Text = value.Value as string;
			}
			foreach (var click in clicks)
			{
				var view = root.FindViewById(click.Key);
				if (view != null)
					view.Click += (sender, e) => click.Value.Send();
			}
			return root;
		}
	}
}
