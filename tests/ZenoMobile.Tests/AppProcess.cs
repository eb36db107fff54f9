// Runs a test body inside the started app, in a process of its own on an empty data folder: the
// parent starts this assembly with "<Type> <Method>", Main starts the app through host/Program.cs
// and, once the start has settled (licence overview shown), runs the static method on a worker
// thread while the main loop runs. Exit 0 when it returns, 1 with the exception printed; the data
// folder is kept when it fails. A data folder handed in (a second start on the same data) is the caller's.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace ZenoMobile.Tests
{
	public static class AppProcess
	{
		public static void Run(Type type, string method, string data = null)
		{
			bool own = data == null;
			var start = new ProcessStartInfo("dotnet", $"exec \"{typeof(AppProcess).Assembly.Location}\" {type.FullName} {method}")
				{ RedirectStandardOutput = true, RedirectStandardError = true };
			data = data ?? Directory.CreateTempSubdirectory().FullName;
			start.Environment["ZENO_DATA_ROOT"] = data;
			using (Process process = Process.Start(start))
			{
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000), output);
				Assert.True(process.ExitCode == 0, output + error.Result);
			}
			if (own)
				Directory.Delete(data, true);
		}

		/// <summary>Waits up to 20 s for what the app does on its own threads and main loop.</summary>
		public static void WaitFor(Func<bool> condition)
		{
			bool met;
			for (int i = 0; !(met = condition()) && i < 400; i++)
				System.Threading.Thread.Sleep(50);
			Assert.True(met);
		}

		/// <summary>Waits as WaitFor, each look taken on the main loop, where a list lays its rows out again.</summary>
		public static void WaitOnMain(Func<bool> condition)
		{
			var main = new Android.App.Instrumentation();
			WaitFor(() =>
			{
				bool met = false;
				main.RunOnMainSync(() => met = condition());
				return met;
			});
		}

		static int Main(string[] args)
		{
			MethodInfo body = typeof(AppProcess).Assembly.GetType(args[0], true).GetMethod(args[1]);
			return Program.Run(false, () =>
			{
				Program.Settle();
				try
				{
					body.Invoke(null, null);
					return 0;
				}
				catch (TargetInvocationException e)
				{
					Console.WriteLine(e.InnerException);
					return 1;
				}
			});
		}
	}
}
