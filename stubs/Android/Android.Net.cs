// Stand-in for the Android platform (Mono.Android): Android.Net, Android.Database, Android.Preferences,
// Android.Provider and the system services Context.GetSystemService hands out.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		public static Uri Parse(string uriString) { return new StringUri(uriString); }
		public static Uri FromFile(Java.IO.File file) { return new StringUri("file://" + file.AbsolutePath); }

		public abstract string Scheme { get; }
		public abstract string Path { get; }
		/// <summary>
		/// A path ending in '/' gives an empty string here, where Android skips empty segments, so
		/// "/a/b/" gives "b".
		/// </summary>
		public string LastPathSegment { get { var p = Path; return p == null ? null : p.Substring(p.LastIndexOf('/') + 1); } }

		sealed class StringUri : Uri
		{
			readonly string text;
			public StringUri(string text) { this.text = text; }
			public override string Scheme { get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
			public override string Path
			{
				get
				{
					if (System.Uri.TryCreate(text, UriKind.Absolute, out var u))
						return System.Uri.UnescapeDataString(u.AbsolutePath);
					return text;
				}
			}
			public override string ToString() { return text; }
		}
	}
}

namespace Android.Database
{
	public interface ICursor : IJavaObject
	{
		bool MoveToFirst();
		bool MoveToNext();
		int GetColumnIndex(string columnName);
		string GetString(int columnIndex);
		int Count { get; }
		void Close();
	}
}

namespace Android.Preferences
{
	public class PreferenceManager : Java.Lang.Object
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
		}
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
		public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";

		/// <summary>Secure settings: no mock locations, location on (high accuracy).</summary>
		public static class Secure
		{
			public const string LocationMode = "location_mode";
			public const string LocationProvidersAllowed = "location_providers_allowed";
			public const string MockLocation = "mock_location";
			public const string AndroidId = "android_id";

			/// <summary>
			/// Ignores the resolver. Three names get fixed values and every other name, android_id
			/// included, gets null, where Android reads the device's settings.
			/// </summary>
			public static string GetString(ContentResolver resolver, string name)
			{
				switch (name)
				{
					case LocationProvidersAllowed: return "gps,network";
					case MockLocation: return "0";
					case LocationMode: return "3";
					default: return null;
				}
			}

			public static int GetInt(ContentResolver resolver, string name)
			{
				var value = GetString(resolver, name);
				if (!int.TryParse(value, out var v))
					throw new SettingNotFoundException(name);
				return v;
			}

			public static int GetInt(ContentResolver resolver, string name, int def) { return int.TryParse(GetString(resolver, name), out var v) ? v : def; }
		}

		public class SettingNotFoundException : Java.Lang.Exception
		{
			public SettingNotFoundException(string msg) : base(msg) { }
		}
	}

	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";

		public static class Images
		{
			public static class Media
			{
				public static Android.Net.Uri ExternalContentUri { get { return Android.Net.Uri.Parse("content://media/external/images/media"); } }

				public static class InterfaceConsts
				{
					public const string Data = "_data";
					public const string DisplayName = "_display_name";
				}
			}
		}
	}
}

namespace Android.Content
{
	/// <summary>The system services (created once each).</summary>
	internal static class SystemServices
	{
		/// <summary>
		/// Makes only these nine services and gives null for other names such as connectivity or
		/// audio, which Android serves.
		/// </summary>
		public static Java.Lang.Object Create(string name, Context context)
		{
			switch (name)
			{
				case Context.WindowService: return new Android.Views.WindowManagerImpl();
				case Context.NotificationService: return (Java.Lang.Object)Activator.CreateInstance(typeof(Android.App.NotificationManager), true);
				case Context.VibratorService: return new Android.OS.Vibrator();
				case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case Context.LayoutInflaterService: return Android.Views.LayoutInflater.From(context);
				case Context.LocationService: return (Java.Lang.Object)Activator.CreateInstance(typeof(Android.Locations.LocationManager), true);
				case Context.SensorService: return (Java.Lang.Object)Activator.CreateInstance(typeof(Android.Hardware.SensorManager), true);
				case Context.WifiService: return (Java.Lang.Object)Activator.CreateInstance(typeof(Android.Net.Wifi.WifiManager), true);
				case Context.TelephonyService: return (Java.Lang.Object)Activator.CreateInstance(typeof(Android.Telephony.TelephonyManager), true);
				default: return null;
			}
		}
	}
}
