// Stand-in for the Android platform (Mono.Android): Java.Lang, the base of every Java peer.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Lang
{
	public interface IRunnable : IJavaObject
	{
		void Run();
	}

	public interface ICharSequence : IJavaObject
	{
		string ToString();
	}

	public class Object : IJavaObject
	{
		public Object() { }
		public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

		public IntPtr Handle { get; private set; }

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }

		protected virtual IntPtr ThresholdClass { get { return IntPtr.Zero; } }
		protected virtual Type ThresholdType { get { return GetType(); } }

		/// <summary>
		/// Both overloads always return null, where Mono.Android returns the managed peer for the
		/// handle.
		/// </summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public Class Class { get { return Class.FromType(GetType()); } }

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose(bool disposing) { }

		public static implicit operator Object(bool value) { return new Boolean(value); }
		public static implicit operator Object(int value) { return new Integer(value); }
		public static implicit operator Object(string value) { return value == null ? null : new String(value); }
	}

	public sealed class Integer : Object
	{
		readonly int value;
		public Integer(int value) { this.value = value; }
		public int IntValue() { return value; }
		public override bool Equals(object o) { return o is Integer i && i.value == value; }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value.ToString(global::System.Globalization.CultureInfo.InvariantCulture); }
	}

	public sealed class Math : Object
	{
		Math() { }
	}

	public class Enum : Object
	{
		public Enum(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
	}

	public class Throwable : global::System.Exception, IJavaObject
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, global::System.Exception inner) : base(message, inner) { }
		public IntPtr Handle { get { return IntPtr.Zero; } }
		public void Dispose() { }
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
	}

	public class Error : Throwable
	{
		public Error() { }
		public Error(string message) : base(message) { }
	}

	/// <summary>Thrown when a native library cannot be loaded.</summary>
	public class UnsatisfiedLinkError : Error
	{
		public UnsatisfiedLinkError(string message) : base(message) { }
	}

	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException() { }
		public IndexOutOfBoundsException(string message) : base(message) { }
	}

	public class ArrayIndexOutOfBoundsException : IndexOutOfBoundsException
	{
		public ArrayIndexOutOfBoundsException() { }
		public ArrayIndexOutOfBoundsException(string message) : base(message) { }
	}

	public class Class : Object
	{
		public Type Type { get; private set; }
		public static Class FromType(Type type) { return new Class { Type = type }; }
		/// <summary>
		/// Gives the .NET full type name, not the Java class name that java.lang.Class.getName
		/// returns.
		/// </summary>
		public string Name { get { return Type.FullName; } }

		/// <summary>The methods the class declares under a Java name ([Register]).</summary>
		public Java.Lang.Reflect.Method[] GetDeclaredMethods()
		{
			return Type.GetMethods(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)
				.Where(m => m.GetCustomAttributes(typeof(RegisterAttribute), false).Length > 0)
				.Select(m => new Java.Lang.Reflect.Method(m)).ToArray();
		}
	}

	public static class JavaSystem
	{
		/// <summary>Loads lib{name}.so from the program's folder.</summary>
		public static void LoadLibrary(string libName)
		{
			string path = System.IO.Path.Combine(AppContext.BaseDirectory, "lib" + libName + ".so");
			if (!NativeLibrary.TryLoad(path, out _))
				throw new UnsatisfiedLinkError("Couldn't load " + libName + ": " + path);
		}

		public static long CurrentTimeMillis() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
	}

	public class Runtime : Object
	{
		static readonly Runtime runtime = new Runtime();
		public static Runtime GetRuntime() { return runtime; }
		public long TotalMemory() { return GC.GetTotalMemory(false); }
		/// <summary>
		/// Measures the .NET heap against the memory the GC may use, not the Java heap.
		/// </summary>
		public long FreeMemory() { return global::System.Math.Max(0, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false)); }
		public long MaxMemory() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
		public void Gc() { GC.Collect(); }

		/// <summary>Starts the program (not waited for).</summary>
		public Process Exec(string[] progArray)
		{
			try
			{
				var info = new global::System.Diagnostics.ProcessStartInfo(progArray[0]) { UseShellExecute = false };
				foreach (var arg in progArray.Skip(1))
					info.ArgumentList.Add(arg);
				return new Process(global::System.Diagnostics.Process.Start(info));
			}
			catch (global::System.ComponentModel.Win32Exception e)
			{
				throw new Java.IO.IOException("Cannot run program \"" + progArray[0] + "\": " + e.Message);
			}
		}
	}

	public class Process : Object
	{
		readonly global::System.Diagnostics.Process process;
		internal Process(global::System.Diagnostics.Process process) { this.process = process; }
		public int WaitFor() { process.WaitForExit(); return process.ExitCode; }
		public void Destroy() { try { process.Kill(); } catch (InvalidOperationException) { } }
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String(string value) { this.value = value; }
		public override string ToString() { return value; }
	}

	public sealed class StringBuilder : Object, ICharSequence
	{
		readonly global::System.Text.StringBuilder sb;
		public StringBuilder(string value) { sb = new global::System.Text.StringBuilder(value); }
		public StringBuilder Append(string s) { sb.Append(s); return this; }
		public override string ToString() { return sb.ToString(); }
	}

	public sealed class StringBuffer : Object, ICharSequence
	{
		readonly global::System.Text.StringBuilder sb;
		public StringBuffer(string value) { sb = new global::System.Text.StringBuilder(value); }
		public StringBuffer Append(string s) { sb.Append(s); return this; }
		public override string ToString() { return sb.ToString(); }
		public static implicit operator string(StringBuffer b) { return b?.ToString(); }
	}

	public sealed class Boolean : Object
	{
		public static readonly Boolean True = new Boolean(true);
		public static readonly Boolean False = new Boolean(false);
		readonly bool value;
		public Boolean(bool value) { this.value = value; }
		public bool BooleanValue() { return value; }
		public override bool Equals(object o) { return o is Boolean b && b.value == value || o is bool v && v == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value ? "true" : "false"; }
	}

	public class Thread : Object, IRunnable
	{
		readonly Action action;
		global::System.Threading.Thread thread;

		public Thread() { }
		public Thread(Action runHandler) { action = runHandler; }
		public Thread(IRunnable runnable) { action = runnable.Run; }

		public string Name { get; set; }
		public bool IsAlive { get { return thread != null && thread.IsAlive; } }

		public virtual void Run() { action?.Invoke(); }

		public void Start()
		{
			// Each call starts a new background thread; Java throws IllegalThreadStateException on
			// a second start, and its threads are not daemons unless a daemon thread creates them.
			thread = new global::System.Threading.Thread(Run) { IsBackground = true, Name = Name };
			thread.Start();
		}

		public void Interrupt() { thread?.Interrupt(); }
		public void Join() { thread?.Join(); }

		public static void Sleep(long millis) { global::System.Threading.Thread.Sleep((int)millis); }
	}
}

namespace Java.Lang.Reflect
{
	public class Method : Java.Lang.Object
	{
		readonly global::System.Reflection.MethodInfo method;
		public Method(global::System.Reflection.MethodInfo method) { this.method = method; }
		public string Name { get { return ((Android.Runtime.RegisterAttribute)method.GetCustomAttributes(typeof(Android.Runtime.RegisterAttribute), false)[0]).Name; } }

		public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
		{
			try
			{
				// A result that is not a Java.Lang.Object, such as a bare int, comes back as null;
				// Java boxes primitive results.
				return method.Invoke(receiver, args) as Java.Lang.Object;
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				throw new InvocationTargetException(e.InnerException);
			}
		}
	}

	public class InvocationTargetException : Java.Lang.Exception
	{
		/// <summary>
		/// Keeps only the inner exception's message; Java's InvocationTargetException keeps the
		/// thrown exception as its cause.
		/// </summary>
		public InvocationTargetException(global::System.Exception inner) : base(inner?.Message) { }
	}
}

namespace Java.Lang
{
	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException() { }
		public IllegalStateException(string message) : base(message) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException() { }
		public IllegalArgumentException(string message) : base(message) { }
	}
}
