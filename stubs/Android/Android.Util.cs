// Stand-in for the Android platform (Mono.Android): Android.Util. Log writes to standard error.
using System;
using Android.Runtime;

namespace Android.Util
{
	public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	public interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeValue(int index);
		string GetAttributeValue(string @namespace, string name);
		int GetAttributeIntValue(string @namespace, string attribute, int defaultValue);
		bool GetAttributeBooleanValue(string @namespace, string attribute, bool defaultValue);
		float GetAttributeFloatValue(string @namespace, string attribute, float defaultValue);
		int GetAttributeResourceValue(string @namespace, string attribute, int defaultValue);
	}

	public static class Log
	{
		static readonly object gate = new object();

		/// <summary>
		/// Lines go to standard error instead of the Android log, and every call returns 0, where
		/// Android returns the number of bytes written.
		/// </summary>
		static int Write(LogPriority priority, string tag, string msg)
		{
			lock (gate)
				Console.Error.WriteLine("{0}/{1}: {2}", "??VDIWEA"[(int)priority], tag, msg);
			return 0;
		}

		public static void WriteLine(LogPriority priority, string tag, string format, params object[] args)
		{
			Write(priority, tag, args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		public static int Verbose(string tag, string msg) { return Write(LogPriority.Verbose, tag, msg); }
		public static int Debug(string tag, string msg) { return Write(LogPriority.Debug, tag, msg); }
		public static int Info(string tag, string msg) { return Write(LogPriority.Info, tag, msg); }
		public static int Warn(string tag, string msg) { return Write(LogPriority.Warn, tag, msg); }
		public static int Error(string tag, string msg) { return Write(LogPriority.Error, tag, msg); }
		public static int Error(string tag, string format, params object[] args) { return Write(LogPriority.Error, tag, string.Format(format, args)); }
	}

	/// <summary>The screen: 1080 x 1920 at 3.0 density.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Android's new DisplayMetrics() holds zeros until it is filled in; here each new instance
		/// starts with the fixed screen values.
		/// </summary>
		public DisplayMetrics() { }
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
		public float Density { get; set; } = 3f;
		public float ScaledDensity { get; set; } = 3f;
		public int DensityDpi { get; set; } = 480;
		public float Xdpi { get; set; } = 480f;
		public float Ydpi { get; set; } = 480f;
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension([GeneratedEnum] ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
				case ComplexUnitType.In: return value * metrics.Xdpi;
				case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}
	}
}
