// Stand-in for the Android platform (Mono.Android): Android.App. Activities run their lifecycle on the
// main loop (Android.OS.Looper); the started ones form a stack whose top is Activity.CurrentActivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>
	/// Imitates the Android.App types of Mono.Android in process. Starting an activity posts a
	/// launch to the main loop, which pushes the activity on a static stack and runs OnCreate,
	/// OnStart and OnResume, then pauses and stops the one below. Finish later pops the activity,
	/// hands any result to its caller and resumes the activity beneath. Fragment transactions queue
	/// their operations until Commit posts them to the main loop, where FragmentManager attaches
	/// each fragment and runs its lifecycle in one go. Dialogs keep a static list of those shown,
	/// and notifications are only kept and logged.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool Debuggable { get; set; }
		public bool LargeHeap { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool Exported { get; set; }
		public bool Enabled { get; set; }
		public string Process { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	public enum StartCommandResult
	{
		StickyCompatibility = 0,
		Sticky = 1,
		NotSticky = 2,
		RedeliverIntent = 3,
	}

	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
		Retry = 2,
	}

	public enum DialogFragmentStyle
	{
		Normal = 0,
		NoTitle = 1,
		NoFrame = 2,
		NoInput = 3,
	}

	[Flags]
	public enum NotificationFlags
	{
		ShowLights = 1,
		OngoingEvent = 2,
		Insistent = 4,
		OnlyAlertOnce = 8,
		AutoCancel = 16,
		NoClear = 32,
		ForegroundService = 64,
		HighPriority = 128,
	}

	[Flags]
	public enum PendingIntentFlags
	{
		OneShot = 1073741824,
		NoCreate = 536870912,
		CancelCurrent = 268435456,
		UpdateCurrent = 134217728,
	}

	/// <summary>The app's AndroidManifest.xml (next to the program), if present.</summary>
	internal static class AppManifest
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static XDocument doc;
		static bool read;

		static XDocument Doc
		{
			get
			{
				if (!read)
				{
					read = true;
					foreach (var path in new[] { Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"), Path.Combine(AppContext.BaseDirectory, "Resources", "AndroidManifest.xml") })
						if (File.Exists(path))
						{
							try { doc = XDocument.Load(path); }
							catch (Exception e) { Log.Error("Manifest", path + ": " + e.Message); }
							break;
						}
				}
				return doc;
			}
		}

		static string Attr(string name, string fallback)
		{
			var root = Doc?.Root;
			return (string)root?.Attribute(android + name) ?? (string)root?.Attribute(name) ?? fallback;
		}

		public static string Package { get { return Attr("package", "app"); } }
		public static string VersionName { get { return Attr("versionName", "1.0"); } }
		public static int VersionCode { get { return int.TryParse(Attr("versionCode", "1"), out var v) ? v : 1; } }

		/// <summary>The class of this program an implicit intent names: a component of the manifest
		/// (service or activity) with an intent filter for the action, else a class whose
		/// [Service]/[Activity] Name is the action.</summary>
		public static Type Resolve(string action, bool service)
		{
			if (string.IsNullOrEmpty(action))
				return null;
			string name = null;
			var app = Doc?.Root?.Element("application");
			if (app != null)
				name = app.Elements(service ? "service" : "activity")
					.Where(c => c.Elements("intent-filter").Elements("action").Any(a => (string)a.Attribute(android + "name") == action))
					.Select(c => (string)c.Attribute(android + "name")).FirstOrDefault();
			if (name != null && name.StartsWith("."))
				name = Package + name;
			return FindComponent(name ?? action, service);
		}

		static Type FindComponent(string name, bool service)
		{
			var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(t => !t.IsAbstract && (service ? typeof(Service) : typeof(Activity)).IsAssignableFrom(t));
			foreach (var t in types)
			{
				var declared = service ? t.GetCustomAttribute<ServiceAttribute>()?.Name : t.GetCustomAttribute<ActivityAttribute>()?.Name;
				if (declared == name || t.FullName == name)
					return t;
			}
			return null;
		}

		public static Bundle MetaData
		{
			get
			{
				var bundle = new Bundle();
				var app = Doc?.Root?.Element("application");
				if (app != null)
					foreach (var m in app.Elements("meta-data"))
						bundle.PutString((string)m.Attribute(android + "name"), (string)m.Attribute(android + "value"));
				return bundle;
			}
		}
	}

	public class Application : ContextWrapper
	{
		static Application instance;

		public Application() { instance = this; }
		public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { instance = this; }

		/// <summary>The application's context (a plain Application when the program made none).</summary>
		public static Context Context
		{
			get
			{
				if (instance == null)
					instance = new Application();
				return instance;
			}
		}

		public virtual void OnCreate() { }
		public virtual void OnTerminate() { }
		public virtual void OnLowMemory() { }

		static readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Add(callback); }
		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Remove(callback); }

		internal static void Notify(Action<IActivityLifecycleCallbacks> call)
		{
			IActivityLifecycleCallbacks[] targets;
			lock (lifecycleCallbacks)
				targets = lifecycleCallbacks.ToArray();
			foreach (var t in targets)
				call(t);
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityDestroyed(Activity activity);
		}
	}

	public class Activity : ContextWrapper
	{
		static readonly List<Activity> stack = new List<Activity>();
		static readonly object gate = new object();

		Window window;
		FragmentManager fragmentManager;
		ActionBar actionBar;
		Activity caller;
		int requestCode = -1;
		Result resultCode = Result.Canceled;
		Intent resultData;
		bool resumed;
		bool stopped;
		bool destroyed;
		MenuBuilder optionsMenu;

		public Activity() { }
		protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>The activity on top (the one the user sees).</summary>
		public static Activity CurrentActivity { get { lock (gate) return stack.LastOrDefault(); } }

		/// <summary>The activities started and not finished, oldest first.</summary>
		public static IList<Activity> RunningActivities { get { lock (gate) return stack.ToList(); } }

		public Intent Intent { get; set; }
		public string Title { get; set; }
		public Activity Parent { get; internal set; }
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get { return destroyed; } }
		public ScreenOrientation RequestedOrientation { get; set; }
		public Application Application { get { return Application.Context as Application; } }

		public Window Window { get { return window ?? (window = new Window(this)); } }
		public IWindowManager WindowManager { get { return (IWindowManager)GetSystemService(WindowService); } }
		public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }
		public MenuInflater MenuInflater { get { return new MenuInflater(this); } }
		public FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); } }
		public ActionBar ActionBar { get { return actionBar ?? (actionBar = new ActionBar()); } }
		public View CurrentFocus { get { return Window.CurrentFocus; } }

		/// <summary>The options menu as last built by OnCreateOptionsMenu.</summary>
		public IMenu OptionsMenu { get { return optionsMenu; } }

		internal static void Start(Context from, Intent intent, int requestCode)
		{
			var type = intent.ComponentType ?? AppManifest.Resolve(intent.Action, false);
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
			{
				// An intent that no activity handles is only logged and dropped in this stub,
				// whereas Android's StartActivity throws ActivityNotFoundException for it.
				Log.Info("ActivityManager", "No activity here handles " + (intent.Action ?? intent.Component?.ClassName) + " " + intent.DataString);
				return;
			}
			var caller = from as Activity;
			Looper.PostToMainThread(() => Launch(type, intent, caller, requestCode));
		}

		static void Launch(Type type, Intent intent, Activity caller, int requestCode)
		{
			Activity previous;
			lock (gate)
				previous = stack.LastOrDefault();
			if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
			{
				List<Activity> above = null;
				lock (gate)
				{
					int at = stack.FindLastIndex(a => a.GetType() == type);
					if (at >= 0)
						above = stack.Skip(at).ToList();
				}
				if (above != null)
				{
					above.Reverse();
					foreach (var a in above)
						a.Destroy(false);
					lock (gate)
						previous = stack.LastOrDefault();
				}
			}
			var activity = (Activity)Activator.CreateInstance(type, true);
			activity.Intent = intent;
			activity.caller = caller;
			activity.requestCode = requestCode;
			Log.Info("ActivityManager", "Start " + type.FullName);
			previous?.PerformPause();
			lock (gate)
				stack.Add(activity);
			activity.OnCreate(null);
			Application.Notify(c => c.OnActivityCreated(activity, null));
			if (activity.IsFinishing)
			{
				activity.Destroy(true);
				previous?.PerformResume();
				return;
			}
			activity.OnStart();
			Application.Notify(c => c.OnActivityStarted(activity));
			activity.OnPostCreate(null);
			activity.PerformResume();
			if (previous != null)
			{
				previous.PerformStop();
				bool noHistory = previous.Intent != null && previous.Intent.Flags.HasFlag(ActivityFlags.NoHistory)
					|| previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
				if (noHistory)
					previous.Destroy(false);
			}
		}

		void PerformPause()
		{
			if (!resumed)
				return;
			resumed = false;
			OnPause();
			Application.Notify(c => c.OnActivityPaused(this));
		}

		void PerformResume()
		{
			if (resumed)
				return;
			resumed = true;
			OnResume();
			Application.Notify(c => c.OnActivityResumed(this));
			OnPostResume();
			if (!Window.DecorView.IsAttachedToWindow)
				Window.Attach();
			if (optionsMenu == null)
				BuildOptionsMenu();
		}

		void PerformStop()
		{
			if (stopped)
				return;
			stopped = true;
			Window.SetVisible(false);
			OnStop();
			Application.Notify(c => c.OnActivityStopped(this));
		}

		void BuildOptionsMenu()
		{
			optionsMenu = new MenuBuilder(this, item => OnMenuItemSelected(0, item));
			if (OnCreateOptionsMenu(optionsMenu))
			{
				FragmentManager.CreateOptionsMenu(optionsMenu, MenuInflater);
				OnPrepareOptionsMenu(optionsMenu);
			}
		}

		/// <summary>Takes the activity off the stack and runs the rest of its lifecycle.</summary>
		void Destroy(bool showPrevious)
		{
			if (destroyed)
				return;
			IsFinishing = true;
			bool wasTop;
			Activity previous;
			lock (gate)
			{
				wasTop = stack.LastOrDefault() == this;
				stack.Remove(this);
				previous = stack.LastOrDefault();
			}
			PerformPause();
			if (showPrevious && wasTop && previous != null)
			{
				if (caller == previous && requestCode >= 0)
					previous.OnActivityResult(requestCode, resultCode, resultData);
				if (previous.stopped)
				{
					previous.stopped = false;
					previous.OnRestart();
					previous.OnStart();
					Application.Notify(c => c.OnActivityStarted(previous));
					previous.Window.SetVisible(true);
				}
				previous.PerformResume();
			}
			PerformStop();
			destroyed = true;
			OnDestroy();
			FragmentManager.RemoveAll();
			Window.Detach();
			Application.Notify(c => c.OnActivityDestroyed(this));
			Log.Info("ActivityManager", "Destroyed " + GetType().FullName);
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPostResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual void OnAttachedToWindow() { }

		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return FragmentManager.OptionsItemSelected(item);
		}

		public virtual bool OnMenuItemSelected(int featureId, IMenuItem item)
		{
			return OnOptionsItemSelected(item);
		}

		public void InvalidateOptionsMenu()
		{
			if (optionsMenu != null)
				Looper.PostToMainThread(BuildOptionsMenu);
		}

		public virtual void OnBackPressed() { Finish(); }

		/// <summary>Sends the task to the background: the activity is paused and stopped, not finished.</summary>
		public bool MoveTaskToBack(bool nonRoot)
		{
			Log.Info("ActivityManager", "MoveTaskToBack " + GetType().FullName);
			Looper.PostToMainThread(() => { PerformPause(); PerformStop(); });
			return true;
		}

		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) { return keyCode == Keycode.Back; }

		public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			OnBackPressed();
			return true;
		}

		/// <summary>Finishes the activity: OnPause, OnStop and OnDestroy run on the main loop.</summary>
		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			if (!stackContains(this))
				return;
			Looper.PostToMainThread(() => Destroy(true));
		}

		static bool stackContains(Activity a) { lock (gate) return stack.Contains(a); }

		public void SetResult([GeneratedEnum] Result resultCode) { this.resultCode = resultCode; }
		public void SetResult([GeneratedEnum] Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }

		public override void StartActivity(Intent intent) { Activity.Start(this, intent, -1); }
		public virtual void StartActivityForResult(Intent intent, int requestCode) { Activity.Start(this, intent, requestCode); }

		public void RunOnUiThread(Action action) { Looper.RunOnMainThread(action); }

		public virtual void SetContentView(int layoutResID)
		{
			Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
		}

		public virtual void SetContentView(View view) { Window.SetContentView(view); }

		public virtual View FindViewById(int id) { return Window.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public ISharedPreferences GetPreferences(FileCreationMode mode) { return GetSharedPreferences(GetType().Name, mode); }
		public ISharedPreferences GetPreferences(int mode) { return GetPreferences((FileCreationMode)mode); }

		/// <summary>
		/// Both overloads always return true and change nothing in this stub. On Android the
		/// requested feature alters the window, and a request made after the content is set throws.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) { return true; }
		public bool RequestWindowFeature(int featureId) { return true; }
		/// <summary>
		/// SetProgress, SetProgressBarIndeterminateVisibility and OverridePendingTransition have
		/// empty bodies here. On Android they update the title-bar progress or set the animation of
		/// the next transition.
		/// </summary>
		public void SetProgress(int progress) { }
		public void SetProgressBarIndeterminateVisibility(bool visible) { }
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public ActionMode StartActionMode(ActionMode.ICallback callback)
		{
			var mode = new ActionMode(this, callback);
			return callback.OnCreateActionMode(mode, mode.Menu) ? mode.Started() : null;
		}
	}

	public class TabActivity : Activity
	{
		public TabHost TabHost { get { return FindViewById<TabHost>(Android.Resource.Id.TabHost); } }
	}

	/// <summary>Runs embedded activities (the tab contents of a TabHost) along with their host.</summary>
	public class LocalActivityManager : Java.Lang.Object
	{
		readonly Activity parent;
		readonly Dictionary<string, Activity> activities = new Dictionary<string, Activity>();

		public LocalActivityManager(Activity parent, bool singleMode) { this.parent = parent; }

		public Activity CurrentActivity { get; private set; }

		public Window StartActivity(string id, Intent intent)
		{
			if (!activities.TryGetValue(id, out var a))
			{
				a = (Activity)Activator.CreateInstance(intent.ComponentType, true);
				a.Intent = intent;
				a.Parent = parent;
				activities[id] = a;
				a.Invoke("OnCreate", (Bundle)null);
				a.Invoke("OnStart");
			}
			if (CurrentActivity != null && CurrentActivity != a)
				CurrentActivity.Invoke("OnPause");
			CurrentActivity = a;
			a.Invoke("OnResume");
			return a.Window;
		}

		public Activity GetActivity(string id) { activities.TryGetValue(id, out var a); return a; }

		public void DispatchCreate(Bundle state) { }
		public void DispatchResume() { CurrentActivity?.Invoke("OnResume"); }
		public void DispatchPause(bool finishing) { CurrentActivity?.Invoke("OnPause"); }
		public void DispatchStop() { foreach (var a in activities.Values) a.Invoke("OnStop"); }

		public void DispatchDestroy(bool finishing)
		{
			foreach (var a in activities.Values)
				a.Invoke("OnDestroy");
			activities.Clear();
			CurrentActivity = null;
		}
	}

	internal static class LifecycleExtensions
	{
		/// <summary>Calls one of the activity's protected lifecycle methods.</summary>
		public static void Invoke(this Activity a, string method, params object[] args)
		{
			var types = args.Select(x => x?.GetType() ?? typeof(Bundle)).ToArray();
			typeof(Activity).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, types, null).Invoke(a, args);
		}
	}

	/// <summary>Runs code on the main thread for a test and waits for the main loop to settle.</summary>
	public class Instrumentation : Java.Lang.Object
	{
		/// <summary>Runs the action on the main thread and waits for it (its exception is rethrown).</summary>
		public void RunOnMainSync(Action action)
		{
			// Called from the main thread, the action simply runs at once in this stub. Android's
			// Instrumentation.RunOnMainSync throws a RuntimeException when called from the main
			// application thread.
			if (Looper.IsMainThread || !Looper.IsMainLoopRunning)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new System.Threading.ManualResetEventSlim())
			{
				new Handler(Looper.MainLooper).Post(() =>
				{
					try { action(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>Waits until the main loop has no message due (runs them here when no thread runs the loop).</summary>
		public void WaitForIdleSync()
		{
			if (!Looper.IsMainLoopRunning)
			{
				Looper.MainLooper.RunDue();
				return;
			}
			if (Looper.IsMainThread)
				throw new Java.Lang.RuntimeException("This method can not be called from the main application thread");
			do
				RunOnMainSync(() => { });
			while (!Looper.MainLooper.IsIdle);
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public bool IsShowing { get; private set; } = true;
		/// <summary>
		/// The display setters and SetIcon ignore their arguments in this stub, unlike Android's
		/// ActionBar, where they change what the bar shows.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
		public void SetDisplayShowHomeEnabled(bool showHome) { }
		public void SetDisplayShowTitleEnabled(bool showTitle) { }
		public void SetHomeButtonEnabled(bool enabled) { }
		public void SetIcon(int resId) { }
		public void Show() { IsShowing = true; }
		public void Hide() { IsShowing = false; }
	}

	public abstract class Service : ContextWrapper
	{
		protected Service() { }
		protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public virtual void OnCreate() { }
		public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
		public abstract IBinder OnBind(Intent intent);
		public virtual bool OnUnbind(Intent intent) { return false; }
		public virtual void OnDestroy() { }
		public virtual void OnTaskRemoved(Intent rootIntent) { }

		/// <summary>
		/// StartForeground only logs the notification and StopForeground does nothing. On Android
		/// they post or remove the ongoing notification and change the service's foreground state.
		/// </summary>
		public void StartForeground(int id, Notification notification) { Log.Info("Service", GetType().Name + " in foreground: " + notification); }
		public void StopForeground(bool removeNotification) { }

		/// <summary>
		/// OnDestroy runs right away inside this call here. Android's StopSelf only asks the system
		/// to stop the service and calls OnDestroy later, on the main thread.
		/// </summary>
		public void StopSelf()
		{
			Context.ServiceStopped(this);
			OnDestroy();
		}
	}

	public class Fragment : Java.Lang.Object
	{
		public Fragment() { }
		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Activity Activity { get; internal set; }
		public Context Context { get { return Activity; } }
		public Bundle Arguments { get; set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public View View { get; internal set; }
		public bool IsAdded { get { return Activity != null; } }
		public bool IsVisible { get { return IsAdded && View != null; } }
		public bool HasOptionsMenu { get; private set; }
		public FragmentManager FragmentManager { get { return Activity?.FragmentManager; } }
		/// <summary>
		/// Gives Resources.System whether or not the fragment is attached, unlike Android, which
		/// returns the host activity's resources and throws when the fragment is not attached.
		/// </summary>
		public Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.System; } }

		public void SetHasOptionsMenu(bool hasMenu) { HasOptionsMenu = hasMenu; }

		public virtual void OnAttach(Activity activity) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

		public string GetString(int resId) { return Resources.GetString(resId); }
		public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

		internal void Attach(Activity activity, string tag, int id)
		{
			Activity = activity;
			Tag = tag;
			Id = id;
			OnAttach(activity);
			OnCreate(null);
		}

		internal virtual void CreateView(ViewGroup container)
		{
			View = OnCreateView(Activity.LayoutInflater, container, null);
			if (View != null)
			{
				container?.AddView(View);
				OnViewCreated(View, null);
			}
			OnActivityCreated(null);
			OnStart();
			OnResume();
		}

		internal virtual void Remove()
		{
			OnPause();
			OnStop();
			if (View != null)
			{
				(View.Parent as ViewGroup)?.RemoveView(View);
				OnDestroyView();
				View = null;
			}
			OnDestroy();
			OnDetach();
			Activity = null;
		}
	}

	public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		bool removing;

		public DialogFragment() { }
		protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Dialog Dialog { get; private set; }
		public bool Cancelable { get; set; } = true;
		public bool ShowsDialog { get; set; } = true;

		/// <summary>
		/// The style and theme are ignored in this stub, whereas Android applies them to the dialog
		/// that OnCreateDialog builds.
		/// </summary>
		public void SetStyle([GeneratedEnum] DialogFragmentStyle style, int theme) { }

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }
		public virtual void OnCancel(IDialogInterface dialog) { }
		public virtual void OnDismiss(IDialogInterface dialog)
		{
			if (!removing)
				Dismiss();
		}

		public virtual void Show(FragmentManager manager, string tag)
		{
			manager.BeginTransaction().Add(this, tag).Commit();
		}

		public virtual int Show(FragmentTransaction transaction, string tag)
		{
			transaction.Add(this, tag).Commit();
			return 0;
		}

		public virtual void Dismiss()
		{
			if (Activity != null)
				Activity.FragmentManager.BeginTransaction().Remove(this).Commit();
		}

		public virtual void DismissAllowingStateLoss() { Dismiss(); }

		/// <summary>Not showing a dialog, it is a plain fragment, as on Android.</summary>
		internal override void CreateView(ViewGroup container)
		{
			if (!ShowsDialog)
			{
				base.CreateView(container);
				return;
			}
			Dialog = OnCreateDialog(null);
			var view = OnCreateView(Activity.LayoutInflater, null, null);
			if (view != null)
			{
				View = view;
				Dialog.SetContentView(view);
				OnViewCreated(view, null);
			}
			Dialog.SetCancelable(Cancelable);
			Dialog.CancelListener = this;
			Dialog.DismissListener = this;
			OnActivityCreated(null);
			OnStart();
			Dialog.Show();
			OnResume();
		}

		internal override void Remove()
		{
			removing = true;
			Dialog?.Dismiss();
			base.Remove();
			removing = false;
		}

		void IDialogInterfaceOnCancelListener.OnCancel(IDialogInterface dialog) { OnCancel(dialog); }
		void IDialogInterfaceOnDismissListener.OnDismiss(IDialogInterface dialog) { OnDismiss(dialog); }
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Activity activity;
		readonly List<Fragment> fragments = new List<Fragment>();

		internal FragmentManager(Activity activity) { this.activity = activity; }

		public IList<Fragment> Fragments { get { return fragments.ToList(); } }

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }
		public Fragment FindFragmentByTag(string tag) { return fragments.LastOrDefault(f => f.Tag == tag); }
		public Fragment FindFragmentById(int id) { return fragments.LastOrDefault(f => f.Id == id); }
		/// <summary>
		/// Returns false and runs nothing; committed operations run only when the main loop reaches
		/// the message Commit posted. Android runs pending transactions right away and returns true
		/// if it ran any.
		/// </summary>
		public bool ExecutePendingTransactions() { return false; }

		internal void Add(Fragment fragment, int containerId, string tag)
		{
			fragments.Add(fragment);
			fragment.Attach(activity, tag, containerId);
			fragment.CreateView(containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup);
			if (fragment.HasOptionsMenu)
				activity.InvalidateOptionsMenu();
		}

		internal void Remove(Fragment fragment)
		{
			if (!fragments.Remove(fragment))
				return;
			fragment.Remove();
		}

		internal void RemoveAll()
		{
			foreach (var f in fragments.ToList())
				Remove(f);
		}

		internal void Replace(int containerId, Fragment fragment, string tag)
		{
			foreach (var f in fragments.Where(f => f.Id == containerId).ToList())
				Remove(f);
			Add(fragment, containerId, tag);
		}

		internal void CreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			foreach (var f in fragments.Where(f => f.HasOptionsMenu).ToList())
				f.OnCreateOptionsMenu(menu, inflater);
		}

		internal bool OptionsItemSelected(IMenuItem item)
		{
			return fragments.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action> ops = new List<Action>();

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add(Fragment fragment, string tag) { ops.Add(() => manager.Add(fragment, 0, tag)); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add(() => manager.Add(fragment, containerViewId, null)); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(() => manager.Add(fragment, containerViewId, tag)); return this; }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add(() => manager.Replace(containerViewId, fragment, null)); return this; }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { ops.Add(() => manager.Replace(containerViewId, fragment, tag)); return this; }
		public FragmentTransaction Remove(Fragment fragment) { ops.Add(() => manager.Remove(fragment)); return this; }
		/// <summary>
		/// AddToBackStack and SetTransition are ignored here, so Back finishes the activity instead
		/// of popping a fragment transaction as it can on Android.
		/// </summary>
		public FragmentTransaction AddToBackStack(string name) { return this; }
		public FragmentTransaction SetTransition(int transit) { return this; }

		public int Commit()
		{
			var run = ops.ToList();
			ops.Clear();
			Looper.PostToMainThread(() => { foreach (var op in run) op(); });
			// Returns 0 whatever was queued, while Android returns the back-stack entry id, or a
			// negative number when AddToBackStack was not called.
			return 0;
		}

		public int CommitAllowingStateLoss() { return Commit(); }
	}

	public interface IDialogInterfaceOnCancelListener : IJavaObject
	{
		void OnCancel(IDialogInterface dialog);
	}

	public interface IDialogInterfaceOnDismissListener : IJavaObject
	{
		void OnDismiss(IDialogInterface dialog);
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		Window window;
		bool created;
		bool cancelable = true;
		IDialogInterfaceOnKeyListener keyListener;

		public Dialog(Context context) { Context = context; }
		/// <summary>
		/// The theme id is ignored in this stub, unlike Android, which styles the dialog with it.
		/// </summary>
		public Dialog(Context context, int themeResId) : this(context) { }
		protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>The dialogs shown and not dismissed, oldest first.</summary>
		public static IList<Dialog> Showing { get { lock (showing) return showing.ToList(); } }
		static readonly List<Dialog> showing = new List<Dialog>();

		public Context Context { get; }
		public string Title { get; private set; }
		public bool IsShowing { get; private set; }
		public Window Window { get { return window ?? (window = new Window(Context)); } }
		public LayoutInflater LayoutInflater { get { return LayoutInflater.From(Context); } }
		public View CurrentFocus { get { return Window.CurrentFocus; } }

		internal IDialogInterfaceOnCancelListener CancelListener { get; set; }
		internal IDialogInterfaceOnDismissListener DismissListener { get; set; }

		public event EventHandler ShowEvent;
		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		public event EventHandler<DialogKeyEventArgs> KeyPress;

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnStop() { }

		public virtual void SetContentView(View view) { Window.SetContentView(view); }
		public virtual void SetContentView(int layoutResID) { Window.SetContentView(LayoutInflater.Inflate(layoutResID, null)); }
		public View FindViewById(int id) { return Window.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public virtual void SetTitle(string title) { Title = title; }
		public virtual void SetTitle(int titleId) { Title = Context?.GetString(titleId); }
		public void SetCancelable(bool flag) { cancelable = flag; }
		/// <summary>
		/// Does nothing here; on Android, passing true lets a touch outside the window cancel the
		/// dialog.
		/// </summary>
		public void SetCanceledOnTouchOutside(bool cancel) { }
		public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) { keyListener = onKeyListener; }
		public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { CancelListener = listener; }
		public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { DismissListener = listener; }

		/// <summary>Describes what the dialog shows (for the log).</summary>
		protected virtual string Describe() { return Title; }

		public virtual void Show()
		{
			if (IsShowing)
				return;
			if (!created)
			{
				created = true;
				OnCreate(null);
			}
			OnStart();
			IsShowing = true;
			Window.Attach();
			lock (showing)
				showing.Add(this);
			Log.Info("Dialog", GetType().Name + " shown: " + Describe());
			ShowEvent?.Invoke(this, EventArgs.Empty);
		}

		public void Hide() { IsShowing = false; }

		public virtual void Dismiss()
		{
			lock (showing)
				if (!showing.Remove(this) && !IsShowing)
					return;
			IsShowing = false;
			Window.Detach();
			OnStop();
			DismissEvent?.Invoke(this, EventArgs.Empty);
			DismissListener?.OnDismiss(this);
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			CancelListener?.OnCancel(this);
			Dismiss();
		}

		/// <summary>A key pressed while the dialog shows: the key listener first, then Back cancels.</summary>
		public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
		{
			if (keyListener != null && keyListener.OnKey(this, keyCode, e))
				return true;
			var args = new DialogKeyEventArgs(false, keyCode, e);
			KeyPress?.Invoke(this, args);
			if (args.Handled)
				return true;
			if (keyCode == Keycode.Back && cancelable)
			{
				Cancel();
				return true;
			}
			return false;
		}

		public virtual void OnBackPressed()
		{
			if (cancelable)
				Cancel();
		}
	}

	public class DialogKeyEventArgs : EventArgs
	{
		public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
		public bool Handled { get; set; }
		public Keycode KeyCode { get; }
		public KeyEvent Event { get; }
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3,
	}

	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();

		protected AlertDialog(Context context) : base(context) { }
		protected AlertDialog(Context context, int themeResId) : base(context) { }

		public string Message { get; private set; }
		public View View { get; private set; }

		public virtual void SetMessage(string message) { Message = message; }
		public void SetView(View view) { View = view; SetContentView(view); }
		/// <summary>
		/// Ignored in this stub, as is Builder.SetIcon; on Android the icon shows beside the title.
		/// </summary>
		public void SetIcon(int resId) { }

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button(Context) { Text = text };
			button.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs(whichButton));
				Dismiss();
			};
			buttons[whichButton] = button;
		}

		public Button GetButton(int whichButton) { buttons.TryGetValue(whichButton, out var b); return b; }

		protected override string Describe() { return Title + (Message == null ? "" : " / " + Message); }

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>>();
			bool cancelable = true;

			public Builder(Context context) { this.context = context; }
			public Builder(Context context, int themeResId) : this(context) { }

			public Context Context { get { return context; } }

			public Builder SetTitle(string title) { steps.Add(d => d.SetTitle(title)); return this; }
			public Builder SetTitle(int titleId) { steps.Add(d => d.SetTitle(titleId)); return this; }
			public Builder SetMessage(string message) { steps.Add(d => d.SetMessage(message)); return this; }
			public Builder SetMessage(int messageId) { steps.Add(d => d.SetMessage(context.GetString(messageId))); return this; }
			public Builder SetView(View view) { steps.Add(d => d.SetView(view)); return this; }
			public Builder SetView(int layoutResId) { steps.Add(d => d.SetView(d.LayoutInflater.Inflate(layoutResId, null))); return this; }
			public Builder SetIcon(int iconId) { return this; }
			public Builder SetCancelable(bool flag) { cancelable = flag; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { steps.Add(d => d.SetButton((int)DialogButtonType.Positive, text, handler)); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(context.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { steps.Add(d => d.SetButton((int)DialogButtonType.Negative, text, handler)); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(context.GetString(textId), handler); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { steps.Add(d => d.SetButton((int)DialogButtonType.Neutral, text, handler)); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				foreach (var step in steps)
					step(dialog);
				dialog.SetCancelable(cancelable);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		public ProgressDialog(Context context, int theme) : base(context) { }

		public bool Indeterminate { get; set; }
		public int Max { get; set; } = 100;
		public int Progress { get; set; }
		/// <summary>
		/// The style is ignored in this stub, unlike Android, where it chooses between a spinner
		/// and a horizontal bar.
		/// </summary>
		public void SetProgressStyle(ProgressDialogStyle style) { }
		public override void SetMessage(string message) { base.SetMessage(message); }
	}

	public enum ProgressDialogStyle
	{
		Spinner = 0,
		Horizontal = 1,
	}

	public class Notification : Java.Lang.Object, IParcelable
	{
		public Notification() { }
		public Notification(int icon, string tickerText) { Icon = icon; TickerText = tickerText; }

		public int Icon { get; set; }
		public string TickerText { get; set; }
		public string ContentTitle { get; set; }
		public string ContentText { get; set; }
		public long When { get; set; }
		public NotificationFlags Flags { get; set; }
		public Android.Widget.RemoteViews ContentView { get; set; }
		public PendingIntent ContentIntent { get; set; }

		public override string ToString() { return string.Join(" / ", new[] { ContentTitle, ContentText, TickerText }.Where(s => !string.IsNullOrEmpty(s))); }

		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new Notification();

			public Builder(Context context) { }

			public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
			public Builder SetContentText(string text) { n.ContentText = text; return this; }
			public Builder SetTicker(string tickerText) { n.TickerText = tickerText; return this; }
			public Builder SetTicker(Java.Lang.ICharSequence tickerText) { n.TickerText = tickerText?.ToString(); return this; }
			public Builder SetSmallIcon(int icon) { n.Icon = icon; return this; }
			public Builder SetWhen(long when) { n.When = when; return this; }
			/// <summary>
			/// SetShowWhen and SetProgress ignore their arguments in this stub. On Android they
			/// control the notification's timestamp and its progress bar.
			/// </summary>
			public Builder SetShowWhen(bool show) { return this; }
			public Builder SetAutoCancel(bool autoCancel) { if (autoCancel) n.Flags |= NotificationFlags.AutoCancel; return this; }
			public Builder SetOngoing(bool ongoing) { if (ongoing) n.Flags |= NotificationFlags.OngoingEvent; return this; }
			public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetProgress(int max, int progress, bool indeterminate) { return this; }
			public Builder SetContent(Android.Widget.RemoteViews views) { n.ContentView = views; return this; }
			public Notification Build() { return n; }
			public Notification Notification { get { return n; } }
		}
	}

	/// <summary>The status bar: notifications are written to the log.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		readonly Dictionary<int, Notification> active = new Dictionary<int, Notification>();

		internal NotificationManager() { }

		public static NotificationManager FromContext(Context context)
		{
			return (NotificationManager)context.GetSystemService(Context.NotificationService);
		}

		public void Notify(int id, Notification notification)
		{
			lock (active)
				active[id] = notification;
			Log.Info("Notification", id + ": " + notification);
		}

		public void Cancel(int id) { lock (active) active.Remove(id); }
		public void CancelAll() { lock (active) active.Clear(); }
	}

	public class PendingIntent : Java.Lang.Object, IParcelable
	{
		readonly Context context;
		readonly Intent intent;
		readonly bool broadcast;

		PendingIntent(Context context, Intent intent, bool broadcast) { this.context = context; this.intent = intent; this.broadcast = broadcast; }

		/// <summary>
		/// The request code and flags are ignored, and every call makes a new PendingIntent.
		/// NoCreate therefore never gives null, and UpdateCurrent updates nothing. Android instead
		/// matches an existing PendingIntent for the same intent and request code.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent(context, intent, false); }
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags) { return new PendingIntent(context, intent, false); }
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent(context, intent, true); }
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, int flags) { return new PendingIntent(context, intent, true); }

		public void Send()
		{
			if (broadcast)
				context.SendBroadcast(intent);
			else
				context.StartActivity(intent);
		}
	}
}
