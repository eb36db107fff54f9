// Stand-in for the Android platform (Mono.Android): Android.Runtime, the JNI layer. Here no Java VM
// exists: handles stay zero, calls return defaults, and resource ids are copied between Resource classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Struct, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }
		public RegisterAttribute(string name, string signature, string connector, string apiSince) : this(name, signature, connector) { }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			// Only a managed as-cast. An object not already of TResult gives null, where
			// Mono.Android wraps a fitting Java object as TResult and otherwise throws
			// InvalidCastException.
			return instance as TResult;
		}
	}

	public struct JValue
	{
		readonly long value;
		public JValue(bool value) { this.value = value ? 1 : 0; }
		public JValue(int value) { this.value = value; }
		public JValue(long value) { this.value = value; }
		public JValue(IntPtr value) { this.value = (long)value; }
		public JValue(IJavaObject value) { this.value = value == null ? 0 : (long)value.Handle; }
	}

	/// <summary>The JNI calls of the generated bindings: no Java VM, so every lookup gives a zero
	/// handle and every call its type's default.</summary>
	public static unsafe class JNIEnv
	{
		public static IntPtr FindClass(string classname) { return IntPtr.Zero; }
		/// <summary>
		/// Returns the cached handle as passed and never fills it, where Mono.Android looks the
		/// class up and stores it when the cache is zero.
		/// </summary>
		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle) { return cachedJniClassHandle; }
		public static IntPtr GetMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
		public static IntPtr GetStaticObjectField(IntPtr kls, IntPtr fieldID) { return IntPtr.Zero; }
		public static void DeleteLocalRef(IntPtr handle) { }
		public static string GetString(IntPtr value, JniHandleOwnership transfer) { return null; }
		public static IntPtr NewString(string text) { return IntPtr.Zero; }
		public static IntPtr NewArray(byte[] array) { return IntPtr.Zero; }
		public static void CopyArray(IntPtr src, byte[] dest) { }
		public static void CopyArray(byte[] src, IntPtr dest) { }
		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			// Gives an empty array of the element type (null when no type is given), where
			// Mono.Android copies the elements of the Java array.
			return element_type == null ? null : Array.CreateInstance(element_type, 0);
		}

		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters) { return IntPtr.Zero; }
		public static IntPtr StartCreateInstance(IntPtr jniClass, IntPtr constructorId, JValue* constructorParameters) { return IntPtr.Zero; }
		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jniClass, IntPtr constructorId, JValue* constructorParameters) { }

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
		public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) { return 0; }
		public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }
		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) { return false; }
		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return false; }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
		public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return 0; }
		public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return false; }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Hands back the same delegate, where Mono.Android wraps it in a handler for exceptions it
		/// does not catch.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) { return dlg; }
	}

	/// <summary>Copies the app's resource ids (its Resource class holds constants) into the
	/// library Resource classes (static fields), matched by nested class and field name.</summary>
	public static class ResourceIdManager
	{
		static bool done;
		static readonly object gate = new object();

		public static void UpdateIdValues()
		{
			// The fields are written outside the lock: a write runs the static constructor of its
			// Resource class, which may be running on another thread that waits here.
			var writes = new List<KeyValuePair<FieldInfo, object>>();
			lock (gate)
			{
				if (done)
					return;
				done = true;
				var resourceClasses = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => !a.IsDynamic)
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
					.Where(t => t.Name == "Resource" && t.IsClass)
					.ToList();
				var values = new Dictionary<string, object>();
				foreach (var res in resourceClasses)
					foreach (var nested in res.GetNestedTypes())
						foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
							values[nested.Name + "." + f.Name] = f.GetRawConstantValue();
				foreach (var res in resourceClasses)
					foreach (var nested in res.GetNestedTypes())
						foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly && f.FieldType == typeof(int)))
							if (values.TryGetValue(nested.Name + "." + f.Name, out var v))
								writes.Add(new KeyValuePair<FieldInfo, object>(f, v));
			}
			foreach (var write in writes)
				write.Key.SetValue(null, write.Value);
		}
	}
}
