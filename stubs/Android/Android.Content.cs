// Stand-in for the Android platform (Mono.Android): Android.Content. Context maps storage, preferences
// and assets to folders under one data root (ZENO_DATA_ROOT, default ./zeno-data); intents start
// activities and services of this program; broadcasts go to the registered receivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
	/// <summary>
	/// Process-wide static tables hold what every Context shares: running services by type,
	/// registered receivers with their filters, and system services cached by name once
	/// SystemServices creates them. Service starts, binds, stops and broadcasts are queued through
	/// Looper.PostToMainThread, while unbinding runs on the caller's thread. Preferences are one
	/// FileSharedPreferences per name, loaded from disk once and rewritten whole on each commit.
	/// </summary>
	public enum ActivityFlags
	{
		ReorderToFront = 131072,
		NoHistory = 1073741824,
		ClearTop = 67108864,
		NewTask = 268435456,
		ClearTask = 32768,
		SingleTop = 536870912,
	}

	[Flags]
	public enum Bind
	{
		None = 0,
		AutoCreate = 1,
	}

	public enum FileCreationMode
	{
		Private = 0,
		Append = 32768,
	}

	public interface IDialogInterface : IJavaObject
	{
		void Cancel();
		void Dismiss();
	}

	public interface IDialogInterfaceOnKeyListener : IJavaObject
	{
		bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e);
	}

	public interface IServiceConnection : IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public interface ISharedPreferences : IJavaObject
	{
		ISharedPreferencesEditor Edit();
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		bool GetBoolean(string key, bool defValue);
		long GetLong(string key, long defValue);
		float GetFloat(string key, float defValue);
		bool Contains(string key);
		IDictionary<string, object> All { get; }
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	/// <summary>Shared preferences kept in a file (one "key\ttype\tvalue" line each).</summary>
	internal sealed class FileSharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, FileSharedPreferences> open = new Dictionary<string, FileSharedPreferences>();
		readonly string path;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		FileSharedPreferences(string path)
		{
			this.path = path;
			if (!File.Exists(path))
				return;
			foreach (var line in File.ReadAllLines(path))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string text = Uri.UnescapeDataString(parts[2]);
				switch (parts[1])
				{
					case "i": values[parts[0]] = int.Parse(text); break;
					case "l": values[parts[0]] = long.Parse(text); break;
					case "b": values[parts[0]] = bool.Parse(text); break;
					case "f": values[parts[0]] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); break;
					default: values[parts[0]] = text; break;
				}
			}
		}

		internal static ISharedPreferences Get(string name)
		{
			lock (open)
			{
				if (!open.TryGetValue(name, out var prefs))
					open[name] = prefs = new FileSharedPreferences(Path.Combine(DataRoot.Folder("shared_prefs"), name + ".prefs"));
				return prefs;
			}
		}

		/// <summary>
		/// A stored value of another type gives the default here, where Android's getters throw
		/// ClassCastException.
		/// </summary>
		T Read<T>(string key, T defValue)
		{
			lock (values)
				return values.TryGetValue(key, out var v) && v is T t ? t : defValue;
		}

		public string GetString(string key, string defValue) { return Read(key, defValue); }
		public int GetInt(string key, int defValue) { return Read(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Read(key, defValue); }
		public long GetLong(string key, long defValue) { return Read(key, defValue); }
		public float GetFloat(string key, float defValue) { return Read(key, defValue); }
		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
		public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		void Save(Dictionary<string, object> changes, HashSet<string> removed, bool clear)
		{
			lock (values)
			{
				if (clear)
					values.Clear();
				foreach (var key in removed)
					values.Remove(key);
				foreach (var kv in changes)
					values[kv.Key] = kv.Value;
				var lines = values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is long ? "l" : kv.Value is bool ? "b" : kv.Value is float ? "f" : "s") + "\t"
					+ Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
				File.WriteAllLines(path, lines);
			}
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly FileSharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();
			readonly HashSet<string> removed = new HashSet<string>();
			bool clear;

			public Editor(FileSharedPreferences prefs) { this.prefs = prefs; }

			ISharedPreferencesEditor Put(string key, object value)
			{
				if (value == null)
					return Remove(key);
				changes[key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString(string key, string value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
			public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
			public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
			public ISharedPreferencesEditor Clear() { clear = true; return this; }
			public bool Commit() { prefs.Save(changes, removed, clear); return true; }
			/// <summary>
			/// Writes synchronously like Commit, where Android's apply writes to disk in the
			/// background.
			/// </summary>
			public void Apply() { Commit(); }
		}
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName) { }
		public string PackageName { get; }
		public string ClassName { get; }
	}

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionPick = "android.intent.action.PICK";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionMediaMounted = "android.intent.action.MEDIA_MOUNTED";
		public const string ActionMediaUnmounted = "android.intent.action.MEDIA_UNMOUNTED";
		public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
		public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
		public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
		public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
		public const string ExtraShortcutName = "android.intent.extra.shortcut.NAME";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraStream = "android.intent.extra.STREAM";

		Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }
		public Intent(Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; ComponentType = o.ComponentType; Component = o.Component;
			if (o.extras != null) { extras = new Bundle(); extras.PutAll(o.extras); }
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string DataString { get { return Data?.ToString(); } }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public ComponentName Component { get; private set; }

		/// <summary>The class of this program the intent names (activity, service, receiver).</summary>
		public Type ComponentType { get; private set; }

		public Bundle Extras { get { return extras; } }

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

		public Intent SetClass(Context packageContext, Type type)
		{
			ComponentType = type;
			Component = new ComponentName(packageContext?.PackageName, type.FullName);
			return this;
		}

		public Intent SetClass(Context packageContext, Java.Lang.Class cls) { return SetClass(packageContext, cls.Type); }

		public Intent SetComponent(ComponentName component)
		{
			Component = component;
			ComponentType = component == null ? null : FindType(component.ClassName);
			return this;
		}

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(name, false);
				if (t != null)
					return t;
			}
			return null;
		}

		Bundle Put(string name, object value)
		{
			if (extras == null)
				extras = new Bundle();
			extras.PutObject(name, value);
			return extras;
		}

		public Intent PutExtra(string name, string value) { Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { Put(name, value); return this; }
		public Intent PutExtra(string name, long value) { Put(name, value); return this; }
		public Intent PutExtra(string name, double value) { Put(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { Put(name, value); return this; }
		public Intent PutExtra(string name, Bundle value) { Put(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { Put(name, value); return this; }
		public Intent PutExtra(string name, IParcelable[] value) { Put(name, value); return this; }
		public Intent PutExtras(Bundle bundle) { if (extras == null) extras = new Bundle(); extras.PutAll(bundle); return this; }

		public bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }
		public string GetStringExtra(string name) { return extras?.Get(name) as string; }
		public int GetIntExtra(string name, int defaultValue) { return extras?.Get(name) is int v ? v : defaultValue; }
		public long GetLongExtra(string name, long defaultValue) { return extras?.Get(name) is long v ? v : defaultValue; }
		public bool GetBooleanExtra(string name, bool defaultValue) { return extras?.Get(name) is bool v ? v : defaultValue; }
		public double GetDoubleExtra(string name, double defaultValue) { return extras?.Get(name) is double v ? v : defaultValue; }
		public Bundle GetBundleExtra(string name) { return extras?.Get(name) as Bundle; }
		public Java.Lang.Object GetParcelableExtra(string name) { return extras?.Get(name) as Java.Lang.Object; }

		public static Intent CreateChooser(Intent target, string title)
		{
			return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string>();
		readonly List<string> schemes = new List<string>();

		public IntentFilter() { }
		public IntentFilter(string action) { actions.Add(action); }

		public void AddAction(string action) { actions.Add(action); }
		public void AddDataScheme(string scheme) { schemes.Add(scheme); }
		public bool HasAction(string action) { return actions.Contains(action); }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver() { }
		protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ContentResolver : Java.Lang.Object
	{
		public const string SchemeFile = "file";
		public const string SchemeContent = "content";

		/// <summary>No content providers exist here: every query finds nothing.</summary>
		public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return null;
		}

		/// <summary>
		/// Both streams treat the URI's path as a local file whatever its scheme, where Android
		/// opens content: URIs through their content provider.
		/// </summary>
		public Stream OpenInputStream(Android.Net.Uri uri) { return File.OpenRead(uri.Path); }
		public Stream OpenOutputStream(Android.Net.Uri uri) { return File.Create(uri.Path); }
	}

	/// <summary>The folders the app's storage maps to.</summary>
	public static class DataRoot
	{
		/// <summary>ZENO_DATA_ROOT, else ./zeno-data under the working folder.</summary>
		public static string Path
		{
			get
			{
				var root = System.Environment.GetEnvironmentVariable("ZENO_DATA_ROOT");
				return System.IO.Path.GetFullPath(string.IsNullOrEmpty(root) ? "zeno-data" : root);
			}
		}

		public static string Folder(string name)
		{
			var dir = System.IO.Path.Combine(Path, name);
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string VibratorService = "vibrator";
		public const string WifiService = "wifi";
		public const string InputMethodService = "input_method";
		public const string SensorService = "sensor";
		public const string TelephonyService = "phone";
		public const string WindowService = "window";
		public const string BluetoothService = "bluetooth";
		public const string ConnectivityService = "connectivity";
		public const string UsbService = "usb";
		public const string LayoutInflaterService = "layout_inflater";
		public const string ActivityService = "activity";
		public const string PowerService = "power";

		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
		static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
		static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();

		protected Context() { }
		protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public virtual Context ApplicationContext { get { return Application.Context; } }
		public virtual string PackageName { get { return AppManifest.Package; } }
		public virtual Resources Resources { get { return Resources.System; } }
		public virtual AssetManager Assets { get { return AssetManager.Instance; } }
		public virtual PackageManager PackageManager { get { return PackageManager.Instance; } }
		public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
		public virtual Java.IO.File FilesDir { get { return new Java.IO.File(DataRoot.Folder("files")); } }
		public virtual Java.IO.File CacheDir { get { return new Java.IO.File(DataRoot.Folder("cache")); } }
		public virtual Java.IO.File ExternalCacheDir { get { return new Java.IO.File(DataRoot.Folder(System.IO.Path.Combine("sdcard", "Android", "data", PackageName, "cache"))); } }
		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			var dir = System.IO.Path.Combine("sdcard", "Android", "data", PackageName, "files");
			return new Java.IO.File(DataRoot.Folder(type == null ? dir : System.IO.Path.Combine(dir, type)));
		}
		public virtual Java.IO.File[] GetExternalFilesDirs(string type) { return new[] { GetExternalFilesDir(type) }; }
		public virtual Java.IO.File GetDir(string name, FileCreationMode mode) { return new Java.IO.File(DataRoot.Folder("app_" + name)); }
		public virtual Java.IO.File GetDatabasePath(string name) { return new Java.IO.File(System.IO.Path.Combine(DataRoot.Folder("databases"), name)); }

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return FileSharedPreferences.Get(name); }

		public virtual void SetTheme(int resid) { }
		public string GetString(int resId) { return Resources.GetString(resId); }

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (systemServices)
			{
				if (!systemServices.TryGetValue(name, out var service))
				{
					service = SystemServices.Create(name, this);
					if (service != null)
						systemServices[name] = service;
				}
				return service;
			}
		}

		/// <summary>Starts the activity the intent names (see Activity).</summary>
		public virtual void StartActivity(Intent intent) { Activity.Start(this, intent, -1); }

		static Type ServiceType(Intent intent)
		{
			var type = intent.ComponentType ?? AppManifest.Resolve(intent.Action, true);
			return type != null && typeof(Service).IsAssignableFrom(type) ? type : null;
		}

		/// <summary>Starts the service the intent names: created if not running, then OnStartCommand,
		/// on the main loop. Null when no service of this program answers the intent.</summary>
		public virtual ComponentName StartService(Intent service)
		{
			var type = ServiceType(service);
			if (type == null)
				return null;
			// Each start passes start ID 1 and flags 0, where Android gives each start request a
			// new, increasing ID.
			Looper.PostToMainThread(() => GetService(type).OnStartCommand(service, 0, 1));
			return new ComponentName(PackageName, type.FullName);
		}

		public virtual bool StopService(Intent name)
		{
			var type = ServiceType(name);
			Service s;
			lock (services)
			{
				if (type == null || !services.TryGetValue(type, out s))
					return false;
				services.Remove(type);
			}
			// The service is destroyed even while connections are still bound to it, unlike
			// Android, which keeps a bound service running.
			Looper.PostToMainThread(s.OnDestroy);
			return true;
		}

		internal static void ServiceStopped(Service s)
		{
			lock (services)
				if (services.TryGetValue(s.GetType(), out var running) && running == s)
					services.Remove(s.GetType());
		}

		static Service GetService(Type type)
		{
			Service s;
			lock (services)
			{
				if (services.TryGetValue(type, out s))
					return s;
				s = (Service)Activator.CreateInstance(type, true);
				services[type] = s;
			}
			s.OnCreate();
			return s;
		}

		readonly Dictionary<IServiceConnection, Service> bound = new Dictionary<IServiceConnection, Service>();

		/// <summary>Binds to the service (created if needed); the connection hears of it on the main loop.</summary>
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
		{
			// The flags are ignored and the service is always created, whereas Android only
			// creates it when AutoCreate is set.
			var type = ServiceType(service);
			if (type == null)
				return false;
			Looper.PostToMainThread(() =>
			{
				var s = GetService(type);
				lock (bound)
					bound[conn] = s;
				conn.OnServiceConnected(new ComponentName(PackageName, type.FullName), s.OnBind(service));
			});
			return true;
		}

		public virtual void UnbindService(IServiceConnection conn)
		{
			Service s;
			lock (bound)
			{
				if (!bound.TryGetValue(conn, out s))
					return;
				bound.Remove(conn);
			}
			// OnUnbind runs at once on the calling thread for each connection, with a new intent
			// rather than the one it was bound with, and the service is not destroyed; Android
			// calls onUnbind once all clients have unbound and destroys a service that was never
			// started.
			s.OnUnbind(new Intent(this, s.GetType()));
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (receivers)
				receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
			// Always null, since no sticky broadcasts are kept, where Android returns the last
			// sticky intent that matches the filter.
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (receivers)
				receivers.RemoveAll(r => r.Key == receiver);
		}

		/// <summary>Delivers the intent on the main thread to each receiver registered for its action.</summary>
		public virtual void SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (receivers)
				targets = receivers.Where(r => r.Value.HasAction(intent.Action)).Select(r => r.Key).ToList();
			foreach (var r in targets)
				Looper.PostToMainThread(() => r.OnReceive(this, intent));
		}
	}

	public class ContextWrapper : Context
	{
		/// <summary>
		/// Only stored: no member forwards to the base context, so a wrapper answers from the same
		/// shared state as any Context, unlike Android, where ContextWrapper delegates every call
		/// to its base.
		/// </summary>
		Context baseContext;

		public ContextWrapper() { }
		public ContextWrapper(Context baseContext) { this.baseContext = baseContext; }
		protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		public Context BaseContext { get { return baseContext; } }
		protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
	}
}
