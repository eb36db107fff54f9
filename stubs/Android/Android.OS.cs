// Stand-in for the Android platform (Mono.Android): Android.OS. Looper holds the one main-thread loop
// (and the loops of threads that call Prepare); Handler and RunOnUiThread post to it.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
	public interface IParcelable : IJavaObject { }

	public interface IBinder : IJavaObject { }

	public interface IInterface : IJavaObject
	{
		IBinder AsBinder();
	}

	public class Binder : Java.Lang.Object, IBinder
	{
		public Binder() { }
		public Binder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	public enum BuildVersionCodes
	{
		JellyBean = 16,
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		Kitkat = 19,
		Lollipop = 21,
		M = 23,
		N = 24,
		NMr1 = 25,
	}

	public static class Build
	{
		public static string Manufacturer { get { return "unknown"; } }
		public static string Model { get { return "generic"; } }
		public static string Device { get { return "generic"; } }
		public static string Serial { get { return "unknown"; } }

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.NMr1; } }
			public static string Release { get { return "7.1"; } }
		}
	}

	public class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Bundle() { }

		public ICollection<string> KeySet() { return values.Keys; }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		public object Get(string key) { values.TryGetValue(key, out var v); return v; }
		internal void PutObject(string key, object value) { values[key] = value; }
		public void PutString(string key, string value) { values[key] = value; }
		public void PutInt(string key, int value) { values[key] = value; }
		public void PutDouble(string key, double value) { values[key] = value; }
		public void PutBoolean(string key, bool value) { values[key] = value; }
		public void PutAll(Bundle bundle) { foreach (var kv in bundle.values) values[kv.Key] = kv.Value; }
		public string GetString(string key) { return Get(key) as string; }
		public string GetString(string key, string defaultValue) { return Get(key) as string ?? defaultValue; }
		public int GetInt(string key, int defaultValue = 0) { return Get(key) is int v ? v : defaultValue; }
		public double GetDouble(string key, double defaultValue = 0) { return Get(key) is double v ? v : defaultValue; }
		public bool GetBoolean(string key, bool defaultValue = false) { return Get(key) is bool v ? v : defaultValue; }
		public int Size() { return values.Count; }
		public bool IsEmpty { get { return values.Count == 0; } }
	}

	/// <summary>A message loop: the main one (run by the host) or one a thread prepares for itself.</summary>
	public sealed class Looper : Java.Lang.Object
	{
		struct Message
		{
			public DateTime When;
			public long Seq;
			public Action Action;
			public object Token;
		}

		static readonly ThreadLocal<Looper> current = new ThreadLocal<Looper>();
		static readonly Looper main = new Looper();

		readonly object gate = new object();
		readonly List<Message> queue = new List<Message>();
		long seq;
		bool quit;

		public Thread Thread { get; private set; }

		/// <summary>The main-thread loop.</summary>
		public static Looper MainLooper { get { return main; } }

		/// <summary>True while a thread runs the main loop.</summary>
		public static bool IsMainLoopRunning { get { return main.Thread != null; } }

		/// <summary>True on the thread that runs the main loop.</summary>
		public static bool IsMainThread { get { return main.Thread == System.Threading.Thread.CurrentThread; } }

		public static Looper MyLooper() { return current.Value; }

		public static void Prepare()
		{
			if (current.Value == null)
				current.Value = new Looper();
		}

		/// <summary>Makes the calling thread the main thread: posts to the main loop wait for Loop, and
		/// code awaited on it goes on in the main loop, as on Android.</summary>
		public static void PrepareMainLooper()
		{
			current.Value = main;
			lock (main.gate)
				main.Thread = System.Threading.Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
		}

		// the main thread's synchronization context: what it is handed runs in the main loop
		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback callback, object state) { main.Enqueue(() => callback(state), 0, null); }

			public override void Send(SendOrPostCallback callback, object state)
			{
				if (IsMainThread)
					callback(state);
				else
					using (var done = new ManualResetEventSlim())
					{
						main.Enqueue(() => { try { callback(state); } finally { done.Set(); } }, 0, null);
						done.Wait();
					}
			}

			public override SynchronizationContext CreateCopy() { return this; }
		}

		/// <summary>Runs the current thread's loop until Quit (the main loop when PrepareMainLooper
		/// was called or the thread has no loop of its own).</summary>
		public static void Loop()
		{
			var looper = current.Value ?? main;
			current.Value = looper;
			looper.Run();
		}

		public void Quit()
		{
			lock (gate)
			{
				quit = true;
				Monitor.PulseAll(gate);
			}
		}

		void Run()
		{
			lock (gate)
			{
				quit = false;
				Thread = System.Threading.Thread.CurrentThread;
			}
			try
			{
				while (true)
				{
					Action next = null;
					lock (gate)
					{
						while (next == null)
						{
							if (quit)
								return;
							int best = -1;
							for (int i = 0; i < queue.Count; i++)
								if (best < 0 || queue[i].When < queue[best].When || queue[i].When == queue[best].When && queue[i].Seq < queue[best].Seq)
									best = i;
							if (best < 0)
								Monitor.Wait(gate);
							else
							{
								var wait = queue[best].When - DateTime.UtcNow;
								if (wait > TimeSpan.Zero)
									Monitor.Wait(gate, wait);
								else
								{
									next = queue[best].Action;
									queue.RemoveAt(best);
								}
							}
						}
					}
					next();
				}
			}
			finally
			{
				lock (gate)
					Thread = null;
			}
		}

		internal void Enqueue(Action action, long delayMillis, object token)
		{
			lock (gate)
			{
				queue.Add(new Message { When = DateTime.UtcNow.AddMilliseconds(delayMillis), Seq = seq++, Action = action, Token = token });
				Monitor.PulseAll(gate);
			}
		}

		/// <summary>True when no message is due now.</summary>
		internal bool IsIdle
		{
			get
			{
				var now = DateTime.UtcNow;
				lock (gate)
					return !queue.Exists(m => m.When <= now);
			}
		}

		/// <summary>Runs the messages due now on the calling thread (for a loop no thread runs).</summary>
		internal void RunDue()
		{
			while (true)
			{
				Action next = null;
				var now = DateTime.UtcNow;
				lock (gate)
				{
					int best = -1;
					for (int i = 0; i < queue.Count; i++)
						if (queue[i].When <= now && (best < 0 || queue[i].When < queue[best].When || queue[i].When == queue[best].When && queue[i].Seq < queue[best].Seq))
							best = i;
					if (best < 0)
						return;
					next = queue[best].Action;
					queue.RemoveAt(best);
				}
				next();
			}
		}

		internal void Remove(object token)
		{
			lock (gate)
				queue.RemoveAll(m => ReferenceEquals(m.Token, token));
		}

		/// <summary>Runs the action on the main thread: at once when called there or when no main
		/// loop runs, else posted to the main loop.</summary>
		public static void RunOnMainThread(Action action)
		{
			if (IsMainThread || !IsMainLoopRunning)
				action();
			else
				main.Enqueue(action, 0, null);
		}

		/// <summary>Posts the action to the main loop (runs at once when no main loop runs).</summary>
		public static void PostToMainThread(Action action)
		{
			if (!IsMainLoopRunning)
				action();
			else
				main.Enqueue(action, 0, null);
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper looper;

		public Handler() { looper = Looper.MyLooper() ?? Looper.MainLooper; }
		public Handler(Looper looper) { this.looper = looper; }

		public Looper Looper { get { return looper; } }

		public bool Post(Action action) { looper.Enqueue(action, 0, this); return true; }
		public bool Post(Java.Lang.IRunnable r) { return Post(r.Run); }
		public bool PostDelayed(Action action, long delayMillis) { looper.Enqueue(action, delayMillis, this); return true; }
		public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { return PostDelayed(r.Run, delayMillis); }
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) { looper.Remove(this); }
	}

	public static class SystemClock
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static long ElapsedRealtime() { return clock.ElapsedMilliseconds; }
		public static long ElapsedRealtimeNanos() { return clock.ElapsedTicks * (1000000000L / System.Diagnostics.Stopwatch.Frequency); }
		public static long UptimeMillis() { return clock.ElapsedMilliseconds; }
	}

	/// <summary>The device's vibrator: present, does nothing.</summary>
	public class Vibrator : Java.Lang.Object
	{
		public bool HasVibrator { get { return false; } }
		public void Vibrate(long milliseconds) { }
		public void Cancel() { }
	}

	/// <summary>System services of the platform (none are bound).</summary>
	public static class ServiceManager
	{
		public static IBinder GetService(string name) { return null; }
	}

	/// <summary>Storage folders under the data root.</summary>
	public class Environment : Java.Lang.Object
	{
		public static string DirectoryDownloads { get { return "Download"; } }
		public static string DirectoryPictures { get { return "Pictures"; } }
		public static string DirectoryDocuments { get { return "Documents"; } }
		public static string MediaMounted { get { return "mounted"; } }
		public static string ExternalStorageState { get { return MediaMounted; } }

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return new Java.IO.File(Android.Content.DataRoot.Folder("sdcard")); }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			var dir = new Java.IO.File(ExternalStorageDirectory.AbsolutePath, type);
			dir.Mkdirs();
			return dir;
		}
	}
}
