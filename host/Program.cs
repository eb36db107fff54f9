// The start: does Android's part for the app. It creates the [Application] class through its
// (IntPtr, JniHandleOwnership) constructor, calls OnCreate, starts the MainLauncher activity through
// the Android stand-in and runs the main-thread loop until standard input closes, printing each
// activity and view model as it opens. Everything else goes to the log (zeno-data/zenomobile.log).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

public static class Program
{
	static int Main()
	{
		return Run(true, () =>
		{
			while (Console.In.Read() >= 0) { }
			// What is already posted, and what that posts in turn, runs first, so a closed input
			// still shows the start.
			Settle();
			return 0;
		});
	}

	/// <summary>
	/// Starts the app on the main-thread loop and runs <paramref name="then"/> on a thread of its own;
	/// when it returns, the loop ends and the process exits with its code.
	/// </summary>
	public static int Run(bool print, Func<int> then)
	{
		var log = Path.Combine(DataRoot.Path, "zenomobile.log");
		Directory.CreateDirectory(DataRoot.Path);
		var layout = new log4net.Layout.PatternLayout("%date %-5level %logger - %message%newline%exception");
		layout.ActivateOptions();
		var file = new log4net.Appender.FileAppender { File = log, AppendToFile = true, Layout = layout };
		file.ActivateOptions();
		log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(Assembly.GetEntryAssembly()), file);
		if (print)
		{
			Console.WriteLine("data folder: " + DataRoot.Path);
			Console.WriteLine("log: " + log);
		}

		Assembly app = Assembly.Load("ZenoMobile");
		Type appType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
		Type launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

		Looper.PrepareMainLooper();
		var application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
			null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
		if (print)
		{
			application.RegisterActivityLifecycleCallbacks(new Printer());
			Console.WriteLine("application: " + appType.FullName);
		}
		application.OnCreate();

		new Handler(Looper.MainLooper).Post(() =>
		{
			var intent = new Intent(application, launcher);
			intent.AddFlags(ActivityFlags.NewTask);
			application.StartActivity(intent);
		});
		int exit = 1;
		new Thread(() =>
		{
			exit = then();
			Looper.MainLooper.Quit();
		}) { IsBackground = true }.Start();
		Looper.Loop();
		// The app's own threads (location service, device connections) do not end with the loop.
		System.Environment.Exit(exit);
		return exit;
	}

	/// <summary>Waits until the main loop has run what is posted, and what that posts in turn.</summary>
	public static void Settle()
	{
		var instrumentation = new Instrumentation();
		for (int i = 0; i < 3; i++)
		{
			instrumentation.WaitForIdleSync();
			Thread.Sleep(500);
		}
	}

	/// <summary>Prints each activity, and its view model, as it opens.</summary>
	class Printer : Java.Lang.Object, Application.IActivityLifecycleCallbacks
	{
		public void OnActivityCreated(Activity activity, Bundle savedInstanceState) { }
		public void OnActivityStarted(Activity activity)
		{
			object vm = (activity as MvvmCross.Core.Views.IMvxView)?.ViewModel;
			Console.WriteLine("activity: " + activity.GetType().FullName + (vm != null ? "  view model: " + vm.GetType().FullName : ""));
		}
		public void OnActivityResumed(Activity activity) { }
		public void OnActivityPaused(Activity activity) { }
		public void OnActivityStopped(Activity activity) { }
		public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
		public void OnActivityDestroyed(Activity activity) { }
	}
}
