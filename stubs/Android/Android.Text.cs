// Stand-in for the Android platform (Mono.Android): Android.Text, Android.Text.Method, Android.Views.InputMethods, Android.Views.Animations.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		ClassDatetime = 4,
		NumberFlagSigned = 4096,
		NumberFlagDecimal = 8192,
		TextVariationPassword = 128,
		TextFlagNoSuggestions = 524288,
	}

	public interface ISpanned : Java.Lang.ICharSequence { }

	public interface IEditable : Java.Lang.ICharSequence { }

	public interface IInputFilter : IJavaObject
	{
		Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		public InputFilterLengthFilter(int max) { Max = max; }
		public int Max { get; }

		/// <summary>
		/// Unlike Android's LengthFilter, which steps the cut back by one character when it would
		/// split a surrogate pair, this filter always cuts at exactly keep characters.
		/// </summary>
		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			int keep = Max - ((dest?.ToString().Length ?? 0) - (dend - dstart));
			if (keep >= end - start)
				return null;
			return new Java.Lang.String(keep <= 0 ? "" : source.ToString().Substring(start, keep));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

	public class TextUtils : Java.Lang.Object
	{
		public static bool IsEmpty(string str) { return string.IsNullOrEmpty(str); }

		public sealed class TruncateAt : Java.Lang.Object
		{
			TruncateAt() { }
			public static TruncateAt Start { get; } = new TruncateAt();
			public static TruncateAt Middle { get; } = new TruncateAt();
			public static TruncateAt End { get; } = new TruncateAt();
			public static TruncateAt Marquee { get; } = new TruncateAt();
		}
	}
}

namespace Android.Text.Method
{
	public interface IKeyListener : IJavaObject { }

	public class DigitsKeyListener : Java.Lang.Object, IKeyListener
	{
		DigitsKeyListener(string accepted) { Accepted = accepted; }
		public string Accepted { get; }
		public static DigitsKeyListener GetInstance(string accepted) { return new DigitsKeyListener(accepted); }
		public static DigitsKeyListener GetInstance(bool sign, bool @decimal) { return new DigitsKeyListener("0123456789" + (sign ? "-+" : "") + (@decimal ? "." : "")); }
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags { None = 0, Implicit = 1, Forced = 2 }

	[Flags]
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

	/// <summary>The soft keyboard: there is none to show.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		/// <summary>
		/// No keyboard is ever shown or hidden here: both calls return false and the toggle does
		/// nothing, whereas Android's manager acts on the keyboard and reports whether the request
		/// went through.
		/// </summary>
		public bool ShowSoftInput(View view, [GeneratedEnum] ShowFlags flags) { return false; }
		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, [GeneratedEnum] HideSoftInputFlags flags) { return false; }
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
	}

}

namespace Android.Views.Animations
{
	/// <summary>An animation: it ends at once (nothing is drawn here).</summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public bool FillAfter { get; set; }
		public long StartOffset { get; set; }
		public int RepeatCount { get; set; }
		public IInterpolator Interpolator { get; set; }

		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

		/// <summary>
		/// Start and end fire back to back inside this call, so Duration, StartOffset, RepeatCount
		/// and Interpolator have no effect and AnimationRepeat is never raised; Android runs an
		/// animation over time as frames are drawn.
		/// </summary>
		internal void Run()
		{
			AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
			AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
		}

		public void Cancel() { }

		public class AnimationStartEventArgs : EventArgs
		{
			public AnimationStartEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public class AnimationRepeatEventArgs : EventArgs
		{
			public AnimationRepeatEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}
	}

	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

	public class ScaleAnimation : Animation
	{
		public ScaleAnimation(float fromX, float toX, float fromY, float toY) { }
		public ScaleAnimation(float fromX, float toX, float fromY, float toY, float pivotX, float pivotY) { }
		public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
	}

	public class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha) { }
	}

	public class AnimationSet : Animation
	{
		readonly List<Animation> animations = new List<Animation>();
		public AnimationSet(bool shareInterpolator) { }
		public void AddAnimation(Animation a) { animations.Add(a); }
		public IList<Animation> Animations { get { return animations; } }
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
		public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
	}

	public interface IInterpolator : IJavaObject { }

	public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { }
}
