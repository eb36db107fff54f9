// Runs a test body inside the started app, in a process of its own on an empty data folder: the
// parent starts this assembly with "<Type> <Method>", Main starts the app as host/Program.cs does
// and, once the start has settled (licence overview shown), runs the static method on a worker
// thread while the main loop runs. Exit 0 when it returns, 1 with the exception printed; the data
// folder is kept when it fails.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xunit;

namespace ZenoMobile.Tests
{
	public static class AppProcess
	{
		public static void Run(Type type, string method)
		{
			var start = new ProcessStartInfo("dotnet", $"exec \"{typeof(AppProcess).Assembly.Location}\" {type.FullName} {method}")
				{ RedirectStandardOutput = true, RedirectStandardError = true };
			string data = Directory.CreateTempSubdirectory().FullName;
			start.Environment["ZENO_DATA_ROOT"] = data;
			using (Process process = Process.Start(start))
			{
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000), output);
				Assert.True(process.ExitCode == 0, output + error.Result);
			}
			Directory.Delete(data, true);
		}

		static int Main(string[] args)
		{
			MethodInfo body = typeof(AppProcess).Assembly.GetType(args[0], true).GetMethod(args[1]);
			var layout = new log4net.Layout.PatternLayout("%date %-5level %logger - %message%newline%exception");
			layout.ActivateOptions();
			var file = new log4net.Appender.FileAppender { File = Path.Combine(DataRoot.Path, "zenomobile.log"), Layout = layout };
			file.ActivateOptions();
			log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(Assembly.GetEntryAssembly()), file);

			Assembly app = Assembly.Load("ZenoMobile");
			Type appType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			Type launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Looper.PrepareMainLooper();
			var application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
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
				var instrumentation = new Instrumentation();
				for (int i = 0; i < 3; i++)
				{
					instrumentation.WaitForIdleSync();
					Thread.Sleep(500);
				}
				try
				{
					body.Invoke(null, null);
					exit = 0;
				}
				catch (TargetInvocationException e)
				{
					Console.WriteLine(e.InnerException);
				}
				Looper.MainLooper.Quit();
			}) { IsBackground = true }.Start();
			Looper.Loop();
			// The app's own threads (location service, device connections) do not end with the loop.
			System.Environment.Exit(exit);
			return exit;
		}
	}
}
