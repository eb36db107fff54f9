// Stand-in for the Android platform (Mono.Android): Android.Content.Res and Android.Content.PM.
// Assets are the app's Assets/ files next to the program; strings come from Resources/values/*.xml
// (a file resource's text is its path);
// the package's name and version from AndroidManifest.xml next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content.Res
{
	/// <summary>
	/// A single shared Resources instance answers both Resources.System and app lookups, turning an
	/// ID into a name through ResourceNames and reading the values files only on the first string
	/// lookup; one AssetManager and one PackageManager serve every caller.
	/// </summary>
	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
	}

	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public class Resources : Java.Lang.Object
	{
		static readonly Resources system = new Resources();
		Dictionary<string, string> strings;

		public static Resources System { get { return system; } }

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
		public Configuration Configuration { get; } = new Configuration();

		/// <summary>The string resource's value from Resources/values*/strings.xml (by its field name);
		/// for a file resource (a drawable, a layout) its text is its file's path, "res/drawable/name.png".</summary>
		public string GetString(int id)
		{
			var name = ResourceNames.NameOf("String", id);
			if (name == null)
				return FilePath(id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
			if (strings == null)
			{
				var table = new Dictionary<string, string>();
				var dir = Path.Combine(AppContext.BaseDirectory, "Resources", "values");
				if (Directory.Exists(dir))
					foreach (var file in Directory.GetFiles(dir, "*.xml"))
						foreach (var s in XDocument.Load(file).Root.Elements("string"))
							table[(string)s.Attribute("name")] = s.Value;
				strings = table;
			}
			return strings.TryGetValue(name, out var value) ? value : name;
		}

		static string FilePath(int id)
		{
			foreach (var kind in new[] { "Drawable", "Layout" })
			{
				var name = ResourceNames.NameOf(kind, id);
				if (name != null)
					return "res/" + kind.ToLowerInvariant() + "/" + name + (kind == "Layout" ? ".xml" : ".png");
			}
			return null;
		}

		public string GetString(int id, params Java.Lang.Object[] formatArgs) { return string.Format(GetString(id), formatArgs); }
		/// <summary>
		/// Both dimension lookups give 0 for any ID, where Android returns the resource's value, or
		/// throws NotFoundException for an unknown ID.
		/// </summary>
		public float GetDimension(int id) { return 0; }
		public int GetDimensionPixelSize(int id) { return 0; }
		/// <summary>
		/// Gives black for any ID, where Android returns the color resource's value.
		/// </summary>
		public Android.Graphics.Color GetColor(int id) { return Android.Graphics.Color.Black; }
		public Android.Graphics.Drawables.Drawable GetDrawable(int id) { return new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.BitmapFactory.DecodeResource(this, id)); }

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException() { }
			public NotFoundException(string name) : base(name) { }
		}
	}

	/// <summary>The app's assets: the files under Assets/ next to the program.</summary>
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		AssetManager() { }

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

		public Stream Open(string fileName)
		{
			var path = Path.Combine(Root, fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(path);
		}

		public Stream Open(string fileName, Access accessMode) { return Open(fileName); }

		public string[] List(string path)
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir))
				return new string[0];
			return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		}

		public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10 }

	[Flags]
	public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048 }

	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

	[Flags]
	public enum PackageInfoFlags { Activities = 1, Receivers = 2, Services = 4, Providers = 8, Instrumentation = 16, Signatures = 64, MetaData = 128 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
		public ApplicationInfo ApplicationInfo { get; set; }
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public Bundle MetaData { get; set; }
		public string DataDir { get; set; }
	}

	/// <summary>The packages: this app only, from its manifest (defaults where none is present).</summary>
	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureLocationGps = "android.hardware.location.gps";
		public const string FeatureLocation = "android.hardware.location";
		public const string FeatureBluetooth = "android.hardware.bluetooth";
		public const string FeatureCamera = "android.hardware.camera";
		public const string FeatureWifi = "android.hardware.wifi";
		public const string FeatureUsbHost = "android.hardware.usb.host";

		internal static readonly PackageManager Instance = new PackageManager();

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != AppManifest.Package)
				throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = packageName, VersionName = AppManifest.VersionName, VersionCode = AppManifest.VersionCode, ApplicationInfo = GetApplicationInfo(packageName, flags) };
		}

		public PackageInfo GetPackageInfo(string packageName, int flags) { return GetPackageInfo(packageName, (PackageInfoFlags)flags); }

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != AppManifest.Package)
				throw new NameNotFoundException(packageName);
			return new ApplicationInfo { PackageName = packageName, MetaData = flags.HasFlag(PackageInfoFlags.MetaData) ? AppManifest.MetaData : null, DataDir = DataRoot.Path };
		}

		/// <summary>The device's features: location, Bluetooth and Wi-Fi are present.</summary>
		public bool HasSystemFeature(string name)
		{
			// This is a fixed answer: camera and USB host report false on every machine, whereas
			// Android reports the device's actual features.
			return name == FeatureLocationGps || name == FeatureLocation || name == FeatureBluetooth || name == FeatureWifi;
		}

		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException() { }
			public NameNotFoundException(string name) : base(name) { }
		}
	}
}
