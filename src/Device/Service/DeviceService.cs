/*
 * Exposes the Java class device/service/DeviceService to managed code, with properties and methods
 * that forward through JNI to the Java methods of the same name. Each managed member looks up a
 * JNI method ID on first use and caches it. It then calls the Java method virtually when the
 * instance is exactly DeviceService, or nonvirtually on the DeviceService Java class when the
 * instance is a managed subclass. Calls in the other direction run through static n_ callbacks: a
 * Get…Handler method builds and caches a delegate, and the Register attribute names that handler
 * so Java calls can reach a managed override. Strings, byte arrays and primitives are converted at
 * both ends, and most local references made for arguments are released in finally blocks. The
 * cached IDs, class handle and delegates are static, so every instance shares them.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Device.Service
{
	// Metadata.xml XPath class reference: path="/api/package[@name='device.service']/class[@name='DeviceService']"
	[global::Android.Runtime.Register ("device/service/DeviceService", DoNotGenerateAcw=true)]
	public class DeviceService : global::Device.Service.DeviceServiceStub {

		/// <summary>
		/// Cached JNI field ID for the static Java field TAG. IntPtr.Zero means it has not been
		/// looked up yet, so the first read of Tag resolves it and later reads reuse it.
		/// </summary>
		static IntPtr TAG_jfieldId;
		/// <summary>
		/// Only the field ID is cached. The Java string itself is fetched and copied into a new
		/// managed string on every access.
		/// </summary>
		public static string Tag {
			[global::Android.Runtime.Register ("TAG")]
			get {
				// A JNI field ID stays valid while its class is loaded, so one lookup serves the
				// whole process. The check is not locked; two threads arriving first at the same
				// time may both resolve the same ID.
				if (TAG_jfieldId == IntPtr.Zero)
					TAG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TAG", "Ljava/lang/String;");
				// GetStaticObjectField returns a local reference to the Java string.
				// TransferLocalRef lets GetString delete that reference after copying the
				// characters, so repeated reads of Tag do not build up local references.
				return JNIEnv.GetString (JNIEnv.GetStaticObjectField (class_ref, TAG_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// JNI class reference for device/service/DeviceService. It starts as IntPtr.Zero and is
		/// filled in by FindClass the first time class_ref is read; members read it only through
		/// class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// The ref argument acts as a cache. While java_class_handle is IntPtr.Zero the
				// class is resolved by its slash-separated JNI name and the handle is stored;
				// later reads return the stored handle without another lookup.
				return JNIEnv.FindClass ("device/service/DeviceService", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding ends. Member bodies compare
		/// GetType() with ThresholdType to choose between a virtual Java call and a nonvirtual call
		/// pinned to the Java methods of ThresholdClass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// This returns the fixed type DeviceService, not GetType(). That is what makes the GetType
		/// () == ThresholdType tests below false for any managed subclass, sending those calls down
		/// the nonvirtual branch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (DeviceService); }
		}

		/// <summary>
		/// Wraps a Java object that already exists: javaReference is its handle and transfer says
		/// whether this wrapper takes over that reference. No Java constructor runs on this path.
		/// </summary>
		protected DeviceService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached ID of the Java DeviceService(Context) constructor. It is used only when the
		/// object being built is exactly DeviceService; subclasses take the
		/// StartCreateInstance(Type, ...) path and never read it.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/constructor[@name='DeviceService' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe DeviceService (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor is given IntPtr.Zero, so a non-zero Handle here means a Java
			// object is already attached to this managed instance. In that case the constructor
			// returns instead of creating a second Java instance.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// One stack-allocated JValue holds p0, the only argument of the
				// (Landroid/content/Context;)V constructor. The slot lives only for this call,
				// which is enough because both creation steps finish before the constructor
				// returns.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// For a managed subclass, the Java object must be an instance of the subclass's
				// own Java peer class. StartCreateInstance is therefore given GetType() rather
				// than class_ref, and the method returns before reaching the DeviceService-only
				// path.
				if (GetType () != typeof (DeviceService)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Creation is split in two. SetHandle binds the new handle to this managed
					// instance before FinishCreateInstance runs the Java constructor, so the Java
					// object is already linked to its managed peer while that constructor runs.
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", __args);
					return;
				}

				// Exact DeviceService instances share one constructor ID, looked up on the first
				// such construction and reused afterwards.
				if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
					id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
				// TransferLocalRef hands the local reference from StartCreateInstance over to
				// SetHandle, so this constructor does not release it itself.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java DeviceService(Context) constructor on the allocated object, using
				// the cached ID and the same argument slot that holds p0.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for n_GetAdbEnabled. It is null until GetGetAdbEnabledHandler first
		/// runs, then shared by every instance.
		/// </summary>
		static Delegate cb_getAdbEnabled;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on the AdbEnabled getter names this method as its handler. It
		/// supplies the delegate used when a Java call to getAdbEnabled must reach a managed
		/// override. The delegate is built once and kept in a static field, so later requests get
		/// the same object.
		/// </summary>
		static Delegate GetGetAdbEnabledHandler ()
		{
			if (cb_getAdbEnabled == null)
				cb_getAdbEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetAdbEnabled);
			return cb_getAdbEnabled;
		}

		/// <summary>
		/// Entry point from Java. jnienv is the calling thread's JNI environment and native__this
		/// the Java object. GetObject maps native__this back to its managed instance without taking
		/// ownership of the reference, and the property read then dispatches to that instance's
		/// override, if any.
		/// </summary>
		static bool n_GetAdbEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AdbEnabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setter callback. The suffix matches the Z in the (Z)V signature
		/// of setAdbEnabled.
		/// </summary>
		static Delegate cb_setAdbEnabled_Z;
#pragma warning disable 0169
		/// <summary>
		/// Handler named by the Register attribute on the AdbEnabled setter. Like the getter's
		/// handler, it creates its Action delegate once and returns the cached one afterwards.
		/// </summary>
		static Delegate GetSetAdbEnabled_ZHandler ()
		{
			if (cb_setAdbEnabled_Z == null)
				cb_setAdbEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetAdbEnabled_Z);
			return cb_setAdbEnabled_Z;
		}

		/// <summary>
		/// Java passes the new value as p0, already a managed bool, so the callback only looks up
		/// the managed instance and assigns the property, which runs any override of the setter.
		/// </summary>
		static void n_SetAdbEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AdbEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method IDs for getAdbEnabled and setAdbEnabled. Each is resolved on class_ref the first
		/// time its accessor runs, and only the virtual branch reuses it.
		/// </summary>
		static IntPtr id_getAdbEnabled;
		static IntPtr id_setAdbEnabled_Z;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='AdbEnabled']"
		public override unsafe bool AdbEnabled {
			// ()Z is the JNI signature of a no-argument method returning boolean. The third
			// argument ties this getter to GetGetAdbEnabledHandler for calls coming from Java.
			[Register ("getAdbEnabled", "()Z", "GetGetAdbEnabledHandler")]
			get {
				if (id_getAdbEnabled == IntPtr.Zero)
					id_getAdbEnabled = JNIEnv.GetMethodID (class_ref, "getAdbEnabled", "()Z");
				// For new DeviceService(context), GetType() equals ThresholdType, so
				// CallBooleanMethod uses the cached ID and Java virtual dispatch. For a subclass
				// that overrides AdbEnabled and reads base.AdbEnabled, the nonvirtual call runs
				// Java DeviceService.getAdbEnabled directly. A virtual call would reach the
				// subclass's Java peer and call the managed override again.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getAdbEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAdbEnabled", "()Z"));
			}
			// (Z)V takes one boolean and returns nothing. The handler name links the setter to
			// n_SetAdbEnabled_Z for calls from Java.
			[Register ("setAdbEnabled", "(Z)V", "GetSetAdbEnabled_ZHandler")]
			set {
				if (id_setAdbEnabled_Z == IntPtr.Zero)
					id_setAdbEnabled_Z = JNIEnv.GetMethodID (class_ref, "setAdbEnabled", "(Z)V");
				// The value goes into one stack JValue, matching the single Z parameter of
				// setAdbEnabled. The slot lives only until the setter returns.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Same split as the getter. The nonvirtual branch resolves its method ID on
				// ThresholdClass on every call instead of reusing id_setAdbEnabled_Z.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setAdbEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAdbEnabled", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetAndroidImageVersion. Its handler fills it on the first call.
		/// </summary>
		static Delegate cb_getAndroidImageVersion;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on AndroidImageVersion. After the first call it returns
		/// the same Func&lt;IntPtr, IntPtr, IntPtr&gt; delegate; that signature takes the JNI
		/// environment and object and returns a Java string handle.
		/// </summary>
		static Delegate GetGetAndroidImageVersionHandler ()
		{
			if (cb_getAndroidImageVersion == null)
				cb_getAndroidImageVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAndroidImageVersion);
			return cb_getAndroidImageVersion;
		}

		/// <summary>
		/// Java expects a jstring result, so the managed string from the property is turned into a
		/// new Java string with JNIEnv.NewString, and that handle is returned to the Java caller.
		/// </summary>
		static IntPtr n_GetAndroidImageVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.AndroidImageVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// ID of getAndroidImageVersion with signature ()Ljava/lang/String;, resolved on class_ref
		/// the first time the getter runs.
		/// </summary>
		static IntPtr id_getAndroidImageVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='AndroidImageVersion']"
		public override string AndroidImageVersion {
			[Register ("getAndroidImageVersion", "()Ljava/lang/String;", "GetGetAndroidImageVersionHandler")]
			get {
				if (id_getAndroidImageVersion == IntPtr.Zero)
					id_getAndroidImageVersion = JNIEnv.GetMethodID (class_ref, "getAndroidImageVersion", "()Ljava/lang/String;");
				// CallObjectMethod yields a local reference to a Java string. GetString copies it
				// into a managed string and, under TransferLocalRef, deletes the local reference,
				// so each read leaves no reference behind.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAndroidImageVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAndroidImageVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the getAndroidVersion callback. It is built on the first handler call
		/// and then reused.
		/// </summary>
		static Delegate cb_getAndroidVersion;
#pragma warning disable 0169
		static Delegate GetGetAndroidVersionHandler ()
		{
			if (cb_getAndroidVersion == null)
				cb_getAndroidVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAndroidVersion);
			return cb_getAndroidVersion;
		}

		/// <summary>
		/// Reads AndroidVersion on the managed instance, so a subclass override decides the value
		/// Java sees, then wraps it in a new Java string for the return.
		/// </summary>
		static IntPtr n_GetAndroidVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.AndroidVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getAndroidVersion, looked up on class_ref at first use.
		/// </summary>
		static IntPtr id_getAndroidVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='AndroidVersion']"
		public override string AndroidVersion {
			[Register ("getAndroidVersion", "()Ljava/lang/String;", "GetGetAndroidVersionHandler")]
			get {
				if (id_getAndroidVersion == IntPtr.Zero)
					id_getAndroidVersion = JNIEnv.GetMethodID (class_ref, "getAndroidVersion", "()Ljava/lang/String;");
				// Exact DeviceService instances use the cached ID and a virtual call. Subclasses
				// call Java DeviceService.getAndroidVersion nonvirtually, looking the ID up on
				// ThresholdClass each time.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAndroidVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAndroidVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBackupBatteryStatus.
		/// </summary>
		static Delegate cb_getBackupBatteryStatus;
#pragma warning disable 0169
		static Delegate GetGetBackupBatteryStatusHandler ()
		{
			if (cb_getBackupBatteryStatus == null)
				cb_getBackupBatteryStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBackupBatteryStatus);
			return cb_getBackupBatteryStatus;
		}

		/// <summary>
		/// The string result of BackupBatteryStatus crosses back to Java as a handle created by
		/// NewString.
		/// </summary>
		static IntPtr n_GetBackupBatteryStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BackupBatteryStatus);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBackupBatteryStatus. While it is IntPtr.Zero, the next virtual-path read
		/// resolves it.
		/// </summary>
		static IntPtr id_getBackupBatteryStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BackupBatteryStatus']"
		public override string BackupBatteryStatus {
			[Register ("getBackupBatteryStatus", "()Ljava/lang/String;", "GetGetBackupBatteryStatusHandler")]
			get {
				if (id_getBackupBatteryStatus == IntPtr.Zero)
					id_getBackupBatteryStatus = JNIEnv.GetMethodID (class_ref, "getBackupBatteryStatus", "()Ljava/lang/String;");
				// This status is a string in both directions. GetString converts the Java result
				// and deletes the local reference because of TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBackupBatteryStatus), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBackupBatteryStatus", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBatterySerialNumber, created on the first handler call.
		/// </summary>
		static Delegate cb_getBatterySerialNumber;
#pragma warning disable 0169
		static Delegate GetGetBatterySerialNumberHandler ()
		{
			if (cb_getBatterySerialNumber == null)
				cb_getBatterySerialNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBatterySerialNumber);
			return cb_getBatterySerialNumber;
		}

		/// <summary>
		/// Converts the managed BatterySerialNumber into a new Java string for the Java caller.
		/// </summary>
		static IntPtr n_GetBatterySerialNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BatterySerialNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getBatterySerialNumber with signature ()Ljava/lang/String;.
		/// </summary>
		static IntPtr id_getBatterySerialNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BatterySerialNumber']"
		public override string BatterySerialNumber {
			[Register ("getBatterySerialNumber", "()Ljava/lang/String;", "GetGetBatterySerialNumberHandler")]
			get {
				if (id_getBatterySerialNumber == IntPtr.Zero)
					id_getBatterySerialNumber = JNIEnv.GetMethodID (class_ref, "getBatterySerialNumber", "()Ljava/lang/String;");
				// The branch follows the runtime type: a DeviceService reads through the cached
				// virtual ID, and a subclass reads through a nonvirtual call on ThresholdClass so
				// it does not loop back into its own override.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBatterySerialNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBatterySerialNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the getBluetoothDriverVersion callback.
		/// </summary>
		static Delegate cb_getBluetoothDriverVersion;
#pragma warning disable 0169
		static Delegate GetGetBluetoothDriverVersionHandler ()
		{
			if (cb_getBluetoothDriverVersion == null)
				cb_getBluetoothDriverVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBluetoothDriverVersion);
			return cb_getBluetoothDriverVersion;
		}

		/// <summary>
		/// The managed BluetoothDriverVersion is returned to Java as a new Java string handle.
		/// </summary>
		static IntPtr n_GetBluetoothDriverVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BluetoothDriverVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBluetoothDriverVersion, shared by all instances.
		/// </summary>
		static IntPtr id_getBluetoothDriverVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BluetoothDriverVersion']"
		public override string BluetoothDriverVersion {
			[Register ("getBluetoothDriverVersion", "()Ljava/lang/String;", "GetGetBluetoothDriverVersionHandler")]
			get {
				if (id_getBluetoothDriverVersion == IntPtr.Zero)
					id_getBluetoothDriverVersion = JNIEnv.GetMethodID (class_ref, "getBluetoothDriverVersion", "()Ljava/lang/String;");
				// The Java string's local reference is released inside GetString because the
				// result is passed with TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBluetoothDriverVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBluetoothDriverVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBluetoothMacAddress.
		/// </summary>
		static Delegate cb_getBluetoothMacAddress;
#pragma warning disable 0169
		static Delegate GetGetBluetoothMacAddressHandler ()
		{
			if (cb_getBluetoothMacAddress == null)
				cb_getBluetoothMacAddress = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBluetoothMacAddress);
			return cb_getBluetoothMacAddress;
		}

		/// <summary>
		/// Reads BluetoothMacAddress from the managed peer of native__this and hands Java a new
		/// string with the same text.
		/// </summary>
		static IntPtr n_GetBluetoothMacAddress (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BluetoothMacAddress);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBluetoothMacAddress, resolved on first use.
		/// </summary>
		static IntPtr id_getBluetoothMacAddress;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BluetoothMacAddress']"
		public override string BluetoothMacAddress {
			[Register ("getBluetoothMacAddress", "()Ljava/lang/String;", "GetGetBluetoothMacAddressHandler")]
			get {
				if (id_getBluetoothMacAddress == IntPtr.Zero)
					id_getBluetoothMacAddress = JNIEnv.GetMethodID (class_ref, "getBluetoothMacAddress", "()Ljava/lang/String;");
				// Same virtual and nonvirtual split as the other string getters. The value comes
				// back as text exactly as the Java method returns it.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBluetoothMacAddress), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBluetoothMacAddress", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBluetoothStatus. Its Func&lt;IntPtr, IntPtr, int&gt; shape
		/// returns a plain int instead of a handle.
		/// </summary>
		static Delegate cb_getBluetoothStatus;
#pragma warning disable 0169
		static Delegate GetGetBluetoothStatusHandler ()
		{
			if (cb_getBluetoothStatus == null)
				cb_getBluetoothStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetBluetoothStatus);
			return cb_getBluetoothStatus;
		}

		/// <summary>
		/// An int crosses JNI as a plain value, so unlike the string callbacks nothing is allocated
		/// for Java: the managed BluetoothStatus is returned unchanged.
		/// </summary>
		static int n_GetBluetoothStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.BluetoothStatus;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBluetoothStatus with signature ()I.
		/// </summary>
		static IntPtr id_getBluetoothStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BluetoothStatus']"
		public override int BluetoothStatus {
			[Register ("getBluetoothStatus", "()I", "GetGetBluetoothStatusHandler")]
			get {
				if (id_getBluetoothStatus == IntPtr.Zero)
					id_getBluetoothStatus = JNIEnv.GetMethodID (class_ref, "getBluetoothStatus", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getBluetoothStatus);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBluetoothStatus", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBluetoothType, an int-returning callback.
		/// </summary>
		static Delegate cb_getBluetoothType;
#pragma warning disable 0169
		static Delegate GetGetBluetoothTypeHandler ()
		{
			if (cb_getBluetoothType == null)
				cb_getBluetoothType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetBluetoothType);
			return cb_getBluetoothType;
		}

		/// <summary>
		/// Returns the managed BluetoothType as-is. Only the object lookup through GetObject
		/// touches JNI.
		/// </summary>
		static int n_GetBluetoothType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.BluetoothType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBluetoothType.
		/// </summary>
		static IntPtr id_getBluetoothType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BluetoothType']"
		public override int BluetoothType {
			[Register ("getBluetoothType", "()I", "GetGetBluetoothTypeHandler")]
			get {
				if (id_getBluetoothType == IntPtr.Zero)
					id_getBluetoothType = JNIEnv.GetMethodID (class_ref, "getBluetoothType", "()I");
				// A subclass reads the Java DeviceService value nonvirtually, and DeviceService
				// itself reads it through the cached ID.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getBluetoothType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBluetoothType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBootloaderImageVersion.
		/// </summary>
		static Delegate cb_getBootloaderImageVersion;
#pragma warning disable 0169
		static Delegate GetGetBootloaderImageVersionHandler ()
		{
			if (cb_getBootloaderImageVersion == null)
				cb_getBootloaderImageVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBootloaderImageVersion);
			return cb_getBootloaderImageVersion;
		}

		/// <summary>
		/// Wraps BootloaderImageVersion from the managed instance in a new Java string for the
		/// return.
		/// </summary>
		static IntPtr n_GetBootloaderImageVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BootloaderImageVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBootloaderImageVersion, resolved on class_ref.
		/// </summary>
		static IntPtr id_getBootloaderImageVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BootloaderImageVersion']"
		public override string BootloaderImageVersion {
			[Register ("getBootloaderImageVersion", "()Ljava/lang/String;", "GetGetBootloaderImageVersionHandler")]
			get {
				if (id_getBootloaderImageVersion == IntPtr.Zero)
					id_getBootloaderImageVersion = JNIEnv.GetMethodID (class_ref, "getBootloaderImageVersion", "()Ljava/lang/String;");
				// The Java string result is copied into managed memory, and its local reference is
				// deleted because of TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBootloaderImageVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBootloaderImageVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetBuildNumber.
		/// </summary>
		static Delegate cb_getBuildNumber;
#pragma warning disable 0169
		static Delegate GetGetBuildNumberHandler ()
		{
			if (cb_getBuildNumber == null)
				cb_getBuildNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBuildNumber);
			return cb_getBuildNumber;
		}

		/// <summary>
		/// BuildNumber is a string here, not a number, so the callback converts it with NewString
		/// like the other text values.
		/// </summary>
		static IntPtr n_GetBuildNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BuildNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getBuildNumber with signature ()Ljava/lang/String;.
		/// </summary>
		static IntPtr id_getBuildNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='BuildNumber']"
		public override string BuildNumber {
			[Register ("getBuildNumber", "()Ljava/lang/String;", "GetGetBuildNumberHandler")]
			get {
				if (id_getBuildNumber == IntPtr.Zero)
					id_getBuildNumber = JNIEnv.GetMethodID (class_ref, "getBuildNumber", "()Ljava/lang/String;");
				// Although named a number, the value is read through CallObjectMethod as a Java
				// string and returned as a managed string.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getBuildNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBuildNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetCameraType.
		/// </summary>
		static Delegate cb_getCameraType;
#pragma warning disable 0169
		static Delegate GetGetCameraTypeHandler ()
		{
			if (cb_getCameraType == null)
				cb_getCameraType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCameraType);
			return cb_getCameraType;
		}

		/// <summary>
		/// Passes the managed CameraType int back to Java with no conversion.
		/// </summary>
		static int n_GetCameraType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CameraType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getCameraType with signature ()I.
		/// </summary>
		static IntPtr id_getCameraType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='CameraType']"
		public override int CameraType {
			[Register ("getCameraType", "()I", "GetGetCameraTypeHandler")]
			get {
				if (id_getCameraType == IntPtr.Zero)
					id_getCameraType = JNIEnv.GetMethodID (class_ref, "getCameraType", "()I");
				// CallIntMethod on the virtual path and CallNonvirtualIntMethod on ThresholdClass
				// for subclasses; both return the Java int unchanged.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getCameraType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCameraType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetChargingBackupBatteryFromMainBatteryFlag.
		/// </summary>
		static Delegate cb_getChargingBackupBatteryFromMainBatteryFlag;
#pragma warning disable 0169
		static Delegate GetGetChargingBackupBatteryFromMainBatteryFlagHandler ()
		{
			if (cb_getChargingBackupBatteryFromMainBatteryFlag == null)
				cb_getChargingBackupBatteryFromMainBatteryFlag = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetChargingBackupBatteryFromMainBatteryFlag);
			return cb_getChargingBackupBatteryFromMainBatteryFlag;
		}

		/// <summary>
		/// This flag is exposed as a string rather than a boolean, so the callback returns it
		/// through NewString.
		/// </summary>
		static IntPtr n_GetChargingBackupBatteryFromMainBatteryFlag (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ChargingBackupBatteryFromMainBatteryFlag);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getChargingBackupBatteryFromMainBatteryFlag.
		/// </summary>
		static IntPtr id_getChargingBackupBatteryFromMainBatteryFlag;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ChargingBackupBatteryFromMainBatteryFlag']"
		public override string ChargingBackupBatteryFromMainBatteryFlag {
			[Register ("getChargingBackupBatteryFromMainBatteryFlag", "()Ljava/lang/String;", "GetGetChargingBackupBatteryFromMainBatteryFlagHandler")]
			get {
				if (id_getChargingBackupBatteryFromMainBatteryFlag == IntPtr.Zero)
					id_getChargingBackupBatteryFromMainBatteryFlag = JNIEnv.GetMethodID (class_ref, "getChargingBackupBatteryFromMainBatteryFlag", "()Ljava/lang/String;");
				// The Java method returns a string, so this flag is read with CallObjectMethod and
				// GetString, not CallBooleanMethod.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getChargingBackupBatteryFromMainBatteryFlag), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getChargingBackupBatteryFromMainBatteryFlag", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetChargingMainBatteryFromUsbFlag.
		/// </summary>
		static Delegate cb_getChargingMainBatteryFromUsbFlag;
#pragma warning disable 0169
		static Delegate GetGetChargingMainBatteryFromUsbFlagHandler ()
		{
			if (cb_getChargingMainBatteryFromUsbFlag == null)
				cb_getChargingMainBatteryFromUsbFlag = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetChargingMainBatteryFromUsbFlag);
			return cb_getChargingMainBatteryFromUsbFlag;
		}

		/// <summary>
		/// Returns the managed flag string to Java as a new Java string handle.
		/// </summary>
		static IntPtr n_GetChargingMainBatteryFromUsbFlag (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ChargingMainBatteryFromUsbFlag);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getChargingMainBatteryFromUsbFlag.
		/// </summary>
		static IntPtr id_getChargingMainBatteryFromUsbFlag;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ChargingMainBatteryFromUsbFlag']"
		public override string ChargingMainBatteryFromUsbFlag {
			[Register ("getChargingMainBatteryFromUsbFlag", "()Ljava/lang/String;", "GetGetChargingMainBatteryFromUsbFlagHandler")]
			get {
				if (id_getChargingMainBatteryFromUsbFlag == IntPtr.Zero)
					id_getChargingMainBatteryFromUsbFlag = JNIEnv.GetMethodID (class_ref, "getChargingMainBatteryFromUsbFlag", "()Ljava/lang/String;");
				// Like the other flag getter, the value travels as text and is converted with
				// GetString, which frees the local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getChargingMainBatteryFromUsbFlag), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getChargingMainBatteryFromUsbFlag", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetCriticalBatteryWarningLevel.
		/// </summary>
		static Delegate cb_getCriticalBatteryWarningLevel;
#pragma warning disable 0169
		static Delegate GetGetCriticalBatteryWarningLevelHandler ()
		{
			if (cb_getCriticalBatteryWarningLevel == null)
				cb_getCriticalBatteryWarningLevel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCriticalBatteryWarningLevel);
			return cb_getCriticalBatteryWarningLevel;
		}

		/// <summary>
		/// The warning level is a string in this class, so the callback hands Java a new string
		/// instead of an int.
		/// </summary>
		static IntPtr n_GetCriticalBatteryWarningLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CriticalBatteryWarningLevel);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getCriticalBatteryWarningLevel.
		/// </summary>
		static IntPtr id_getCriticalBatteryWarningLevel;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='CriticalBatteryWarningLevel']"
		public override string CriticalBatteryWarningLevel {
			[Register ("getCriticalBatteryWarningLevel", "()Ljava/lang/String;", "GetGetCriticalBatteryWarningLevelHandler")]
			get {
				if (id_getCriticalBatteryWarningLevel == IntPtr.Zero)
					id_getCriticalBatteryWarningLevel = JNIEnv.GetMethodID (class_ref, "getCriticalBatteryWarningLevel", "()Ljava/lang/String;");
				// The level arrives as a Java string and becomes a managed string. No numeric
				// parsing happens here.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCriticalBatteryWarningLevel), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCriticalBatteryWarningLevel", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetCustomerMfgStringData.
		/// </summary>
		static Delegate cb_getCustomerMfgStringData;
#pragma warning disable 0169
		static Delegate GetGetCustomerMfgStringDataHandler ()
		{
			if (cb_getCustomerMfgStringData == null)
				cb_getCustomerMfgStringData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCustomerMfgStringData);
			return cb_getCustomerMfgStringData;
		}

		/// <summary>
		/// Returns the managed CustomerMfgStringData to Java as a new string. It pairs with
		/// n_SetCustomerMfgStringData_Ljava_lang_String_ further down for writes.
		/// </summary>
		static IntPtr n_GetCustomerMfgStringData (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CustomerMfgStringData);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getCustomerMfgStringData.
		/// </summary>
		static IntPtr id_getCustomerMfgStringData;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='CustomerMfgStringData']"
		public override string CustomerMfgStringData {
			[Register ("getCustomerMfgStringData", "()Ljava/lang/String;", "GetGetCustomerMfgStringDataHandler")]
			get {
				if (id_getCustomerMfgStringData == IntPtr.Zero)
					id_getCustomerMfgStringData = JNIEnv.GetMethodID (class_ref, "getCustomerMfgStringData", "()Ljava/lang/String;");
				// Reads the stored text as a Java string and converts it to a managed string,
				// deleting the local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCustomerMfgStringData), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomerMfgStringData", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetDeviceName.
		/// </summary>
		static Delegate cb_getDeviceName;
#pragma warning disable 0169
		static Delegate GetGetDeviceNameHandler ()
		{
			if (cb_getDeviceName == null)
				cb_getDeviceName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceName);
			return cb_getDeviceName;
		}

		/// <summary>
		/// Wraps DeviceName from the managed instance in a new Java string.
		/// </summary>
		static IntPtr n_GetDeviceName (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DeviceName);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getDeviceName, resolved on class_ref at first use.
		/// </summary>
		static IntPtr id_getDeviceName;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='DeviceName']"
		public override string DeviceName {
			[Register ("getDeviceName", "()Ljava/lang/String;", "GetGetDeviceNameHandler")]
			get {
				if (id_getDeviceName == IntPtr.Zero)
					id_getDeviceName = JNIEnv.GetMethodID (class_ref, "getDeviceName", "()Ljava/lang/String;");
				// Standard string read: a virtual call for DeviceService, a nonvirtual call on
				// ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDeviceName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDeviceName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetDisplayType.
		/// </summary>
		static Delegate cb_getDisplayType;
#pragma warning disable 0169
		static Delegate GetGetDisplayTypeHandler ()
		{
			if (cb_getDisplayType == null)
				cb_getDisplayType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetDisplayType);
			return cb_getDisplayType;
		}

		/// <summary>
		/// Returns the managed DisplayType int unchanged to Java.
		/// </summary>
		static int n_GetDisplayType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DisplayType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getDisplayType with signature ()I.
		/// </summary>
		static IntPtr id_getDisplayType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='DisplayType']"
		public override int DisplayType {
			[Register ("getDisplayType", "()I", "GetGetDisplayTypeHandler")]
			get {
				if (id_getDisplayType == IntPtr.Zero)
					id_getDisplayType = JNIEnv.GetMethodID (class_ref, "getDisplayType", "()I");
				// The int comes back directly from CallIntMethod or CallNonvirtualIntMethod, with
				// no conversion or cleanup.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getDisplayType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDisplayType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetExpansion3p3vPower.
		/// </summary>
		static Delegate cb_getExpansion3p3vPower;
#pragma warning disable 0169
		static Delegate GetGetExpansion3p3vPowerHandler ()
		{
			if (cb_getExpansion3p3vPower == null)
				cb_getExpansion3p3vPower = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExpansion3p3vPower);
			return cb_getExpansion3p3vPower;
		}

		/// <summary>
		/// Reading this value yields a string, so the callback converts the managed result with
		/// NewString.
		/// </summary>
		static IntPtr n_GetExpansion3p3vPower (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Expansion3p3vPower);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getExpansion3p3vPower.
		/// </summary>
		static IntPtr id_getExpansion3p3vPower;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='Expansion3p3vPower']"
		public override string Expansion3p3vPower {
			[Register ("getExpansion3p3vPower", "()Ljava/lang/String;", "GetGetExpansion3p3vPowerHandler")]
			get {
				if (id_getExpansion3p3vPower == IntPtr.Zero)
					id_getExpansion3p3vPower = JNIEnv.GetMethodID (class_ref, "getExpansion3p3vPower", "()Ljava/lang/String;");
				// The Java string result is copied into a managed string. Callers who change the
				// value use SetExpansion3p3vPower(bool).
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExpansion3p3vPower), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExpansion3p3vPower", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetExpansion5vPower.
		/// </summary>
		static Delegate cb_getExpansion5vPower;
#pragma warning disable 0169
		static Delegate GetGetExpansion5vPowerHandler ()
		{
			if (cb_getExpansion5vPower == null)
				cb_getExpansion5vPower = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExpansion5vPower);
			return cb_getExpansion5vPower;
		}

		/// <summary>
		/// Returns the managed Expansion5vPower text to Java as a new string.
		/// </summary>
		static IntPtr n_GetExpansion5vPower (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Expansion5vPower);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getExpansion5vPower.
		/// </summary>
		static IntPtr id_getExpansion5vPower;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='Expansion5vPower']"
		public override string Expansion5vPower {
			[Register ("getExpansion5vPower", "()Ljava/lang/String;", "GetGetExpansion5vPowerHandler")]
			get {
				if (id_getExpansion5vPower == IntPtr.Zero)
					id_getExpansion5vPower = JNIEnv.GetMethodID (class_ref, "getExpansion5vPower", "()Ljava/lang/String;");
				// Same conversion as the 3p3v getter: GetString with TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExpansion5vPower), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExpansion5vPower", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetExpansionGpio.
		/// </summary>
		static Delegate cb_getExpansionGpio;
#pragma warning disable 0169
		static Delegate GetGetExpansionGpioHandler ()
		{
			if (cb_getExpansionGpio == null)
				cb_getExpansionGpio = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExpansionGpio);
			return cb_getExpansionGpio;
		}

		/// <summary>
		/// Hands the managed ExpansionGpio string back to Java.
		/// </summary>
		static IntPtr n_GetExpansionGpio (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExpansionGpio);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getExpansionGpio.
		/// </summary>
		static IntPtr id_getExpansionGpio;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ExpansionGpio']"
		public override string ExpansionGpio {
			[Register ("getExpansionGpio", "()Ljava/lang/String;", "GetGetExpansionGpioHandler")]
			get {
				if (id_getExpansionGpio == IntPtr.Zero)
					id_getExpansionGpio = JNIEnv.GetMethodID (class_ref, "getExpansionGpio", "()Ljava/lang/String;");
				// The text comes back through CallObjectMethod and GetString on either branch.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExpansionGpio), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExpansionGpio", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetGpsAntennaOperation.
		/// </summary>
		static Delegate cb_getGpsAntennaOperation;
#pragma warning disable 0169
		static Delegate GetGetGpsAntennaOperationHandler ()
		{
			if (cb_getGpsAntennaOperation == null)
				cb_getGpsAntennaOperation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetGpsAntennaOperation);
			return cb_getGpsAntennaOperation;
		}

		/// <summary>
		/// Returns the managed GpsAntennaOperation int to Java. This is one of the few int
		/// properties here that also has a setter.
		/// </summary>
		static int n_GetGpsAntennaOperation (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GpsAntennaOperation;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setter callback; the _I suffix matches the int parameter in (I)V.
		/// </summary>
		static Delegate cb_setGpsAntennaOperation_I;
#pragma warning disable 0169
		/// <summary>
		/// Handler named by the Register attribute on the GpsAntennaOperation setter. It returns
		/// one cached Action&lt;IntPtr, IntPtr, int&gt; delegate.
		/// </summary>
		static Delegate GetSetGpsAntennaOperation_IHandler ()
		{
			if (cb_setGpsAntennaOperation_I == null)
				cb_setGpsAntennaOperation_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetGpsAntennaOperation_I);
			return cb_setGpsAntennaOperation_I;
		}

		/// <summary>
		/// Java passes the new value as a plain int in p0, and it is assigned to the managed
		/// property so an override of the setter runs.
		/// </summary>
		static void n_SetGpsAntennaOperation_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.GpsAntennaOperation = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter and setter IDs are cached separately, each on first use of its own accessor.
		/// </summary>
		static IntPtr id_getGpsAntennaOperation;
		static IntPtr id_setGpsAntennaOperation_I;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='GpsAntennaOperation']"
		public override unsafe int GpsAntennaOperation {
			[Register ("getGpsAntennaOperation", "()I", "GetGetGpsAntennaOperationHandler")]
			get {
				// The getter ID is resolved on class_ref only once; the nonvirtual branch below
				// still looks up its own ID on ThresholdClass each time.
				if (id_getGpsAntennaOperation == IntPtr.Zero)
					id_getGpsAntennaOperation = JNIEnv.GetMethodID (class_ref, "getGpsAntennaOperation", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getGpsAntennaOperation);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGpsAntennaOperation", "()I"));
			}
			// (I)V takes one int and returns nothing.
			[Register ("setGpsAntennaOperation", "(I)V", "GetSetGpsAntennaOperation_IHandler")]
			set {
				if (id_setGpsAntennaOperation_I == IntPtr.Zero)
					id_setGpsAntennaOperation_I = JNIEnv.GetMethodID (class_ref, "setGpsAntennaOperation", "(I)V");
				// One JValue slot holds the int. For GpsAntennaOperation = 2, the slot holds 2 and
				// Java reads it as the single int argument of setGpsAntennaOperation.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// A subclass writing through base reaches Java
				// DeviceService.setGpsAntennaOperation nonvirtually, so the write is not sent back
				// to its managed override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setGpsAntennaOperation_I, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setGpsAntennaOperation", "(I)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetGpsPower.
		/// </summary>
		static Delegate cb_getGpsPower;
#pragma warning disable 0169
		static Delegate GetGetGpsPowerHandler ()
		{
			if (cb_getGpsPower == null)
				cb_getGpsPower = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGpsPower);
			return cb_getGpsPower;
		}

		/// <summary>
		/// The power state is returned to Java as a new string built from the managed GpsPower.
		/// </summary>
		static IntPtr n_GetGpsPower (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GpsPower);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getGpsPower.
		/// </summary>
		static IntPtr id_getGpsPower;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='GpsPower']"
		public override string GpsPower {
			[Register ("getGpsPower", "()Ljava/lang/String;", "GetGetGpsPowerHandler")]
			get {
				if (id_getGpsPower == IntPtr.Zero)
					id_getGpsPower = JNIEnv.GetMethodID (class_ref, "getGpsPower", "()Ljava/lang/String;");
				// The Java string result is copied into a managed string, and the local reference
				// is freed by TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getGpsPower), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGpsPower", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetGpsStatus.
		/// </summary>
		static Delegate cb_getGpsStatus;
#pragma warning disable 0169
		static Delegate GetGetGpsStatusHandler ()
		{
			if (cb_getGpsStatus == null)
				cb_getGpsStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetGpsStatus);
			return cb_getGpsStatus;
		}

		/// <summary>
		/// Returns the managed GpsStatus int unchanged.
		/// </summary>
		static int n_GetGpsStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GpsStatus;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getGpsStatus with signature ()I.
		/// </summary>
		static IntPtr id_getGpsStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='GpsStatus']"
		public override int GpsStatus {
			[Register ("getGpsStatus", "()I", "GetGetGpsStatusHandler")]
			get {
				if (id_getGpsStatus == IntPtr.Zero)
					id_getGpsStatus = JNIEnv.GetMethodID (class_ref, "getGpsStatus", "()I");
				// The int is read directly; the branch only decides between virtual and nonvirtual
				// dispatch.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getGpsStatus);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGpsStatus", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetGpsType.
		/// </summary>
		static Delegate cb_getGpsType;
#pragma warning disable 0169
		static Delegate GetGetGpsTypeHandler ()
		{
			if (cb_getGpsType == null)
				cb_getGpsType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetGpsType);
			return cb_getGpsType;
		}

		/// <summary>
		/// Passes the managed GpsType int back to Java.
		/// </summary>
		static int n_GetGpsType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GpsType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getGpsType.
		/// </summary>
		static IntPtr id_getGpsType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='GpsType']"
		public override int GpsType {
			[Register ("getGpsType", "()I", "GetGetGpsTypeHandler")]
			get {
				if (id_getGpsType == IntPtr.Zero)
					id_getGpsType = JNIEnv.GetMethodID (class_ref, "getGpsType", "()I");
				// Virtual call with the cached ID for DeviceService; nonvirtual call on
				// ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getGpsType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGpsType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetHardwareRevision.
		/// </summary>
		static Delegate cb_getHardwareRevision;
#pragma warning disable 0169
		static Delegate GetGetHardwareRevisionHandler ()
		{
			if (cb_getHardwareRevision == null)
				cb_getHardwareRevision = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHardwareRevision);
			return cb_getHardwareRevision;
		}

		/// <summary>
		/// Wraps HardwareRevision in a new Java string for the caller.
		/// </summary>
		static IntPtr n_GetHardwareRevision (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.HardwareRevision);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getHardwareRevision.
		/// </summary>
		static IntPtr id_getHardwareRevision;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='HardwareRevision']"
		public override string HardwareRevision {
			[Register ("getHardwareRevision", "()Ljava/lang/String;", "GetGetHardwareRevisionHandler")]
			get {
				if (id_getHardwareRevision == IntPtr.Zero)
					id_getHardwareRevision = JNIEnv.GetMethodID (class_ref, "getHardwareRevision", "()Ljava/lang/String;");
				// The revision comes back as text through GetString, which releases the Java local
				// reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getHardwareRevision), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHardwareRevision", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetKernelImageVersion.
		/// </summary>
		static Delegate cb_getKernelImageVersion;
#pragma warning disable 0169
		static Delegate GetGetKernelImageVersionHandler ()
		{
			if (cb_getKernelImageVersion == null)
				cb_getKernelImageVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetKernelImageVersion);
			return cb_getKernelImageVersion;
		}

		/// <summary>
		/// Returns the managed KernelImageVersion as a new Java string.
		/// </summary>
		static IntPtr n_GetKernelImageVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.KernelImageVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getKernelImageVersion.
		/// </summary>
		static IntPtr id_getKernelImageVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='KernelImageVersion']"
		public override string KernelImageVersion {
			[Register ("getKernelImageVersion", "()Ljava/lang/String;", "GetGetKernelImageVersionHandler")]
			get {
				if (id_getKernelImageVersion == IntPtr.Zero)
					id_getKernelImageVersion = JNIEnv.GetMethodID (class_ref, "getKernelImageVersion", "()Ljava/lang/String;");
				// Same string path as the other image versions: CallObjectMethod, then GetString
				// with TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getKernelImageVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getKernelImageVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetKernelVersion.
		/// </summary>
		static Delegate cb_getKernelVersion;
#pragma warning disable 0169
		static Delegate GetGetKernelVersionHandler ()
		{
			if (cb_getKernelVersion == null)
				cb_getKernelVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetKernelVersion);
			return cb_getKernelVersion;
		}

		/// <summary>
		/// Returns KernelVersion as a Java string. It is a separate Java method from
		/// getKernelImageVersion.
		/// </summary>
		static IntPtr n_GetKernelVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.KernelVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getKernelVersion.
		/// </summary>
		static IntPtr id_getKernelVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='KernelVersion']"
		public override string KernelVersion {
			[Register ("getKernelVersion", "()Ljava/lang/String;", "GetGetKernelVersionHandler")]
			get {
				if (id_getKernelVersion == IntPtr.Zero)
					id_getKernelVersion = JNIEnv.GetMethodID (class_ref, "getKernelVersion", "()Ljava/lang/String;");
				// The text comes back on either dispatch branch and is converted the same way.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getKernelVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getKernelVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetKeyboardBacklightEnabled.
		/// </summary>
		static Delegate cb_getKeyboardBacklightEnabled;
#pragma warning disable 0169
		static Delegate GetGetKeyboardBacklightEnabledHandler ()
		{
			if (cb_getKeyboardBacklightEnabled == null)
				cb_getKeyboardBacklightEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetKeyboardBacklightEnabled);
			return cb_getKeyboardBacklightEnabled;
		}

		/// <summary>
		/// Returns the managed bool directly; a JNI boolean needs no allocation.
		/// </summary>
		static bool n_GetKeyboardBacklightEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.KeyboardBacklightEnabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setKeyboardBacklightEnabled callback.
		/// </summary>
		static Delegate cb_setKeyboardBacklightEnabled_Z;
#pragma warning disable 0169
		/// <summary>
		/// Handler tied to the KeyboardBacklightEnabled setter by its Register attribute; the
		/// delegate is built once.
		/// </summary>
		static Delegate GetSetKeyboardBacklightEnabled_ZHandler ()
		{
			if (cb_setKeyboardBacklightEnabled_Z == null)
				cb_setKeyboardBacklightEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetKeyboardBacklightEnabled_Z);
			return cb_setKeyboardBacklightEnabled_Z;
		}

		/// <summary>
		/// Java's new value arrives in p0 and is assigned to the managed property, running any
		/// override.
		/// </summary>
		static void n_SetKeyboardBacklightEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.KeyboardBacklightEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Separate cached IDs for the getter and the setter.
		/// </summary>
		static IntPtr id_getKeyboardBacklightEnabled;
		static IntPtr id_setKeyboardBacklightEnabled_Z;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='KeyboardBacklightEnabled']"
		public override unsafe bool KeyboardBacklightEnabled {
			[Register ("getKeyboardBacklightEnabled", "()Z", "GetGetKeyboardBacklightEnabledHandler")]
			get {
				if (id_getKeyboardBacklightEnabled == IntPtr.Zero)
					id_getKeyboardBacklightEnabled = JNIEnv.GetMethodID (class_ref, "getKeyboardBacklightEnabled", "()Z");
				// ()Z getter: CallBooleanMethod on the virtual path, CallNonvirtualBooleanMethod
				// on ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getKeyboardBacklightEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getKeyboardBacklightEnabled", "()Z"));
			}
			[Register ("setKeyboardBacklightEnabled", "(Z)V", "GetSetKeyboardBacklightEnabled_ZHandler")]
			set {
				if (id_setKeyboardBacklightEnabled_Z == IntPtr.Zero)
					id_setKeyboardBacklightEnabled_Z = JNIEnv.GetMethodID (class_ref, "setKeyboardBacklightEnabled", "(Z)V");
				// One stack slot carries the bool. For KeyboardBacklightEnabled = true, Java
				// receives true as the Z argument.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// A subclass's base assignment reaches the Java DeviceService setter nonvirtually
				// instead of dispatching back to the managed override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setKeyboardBacklightEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setKeyboardBacklightEnabled", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetKeyboardType.
		/// </summary>
		static Delegate cb_getKeyboardType;
#pragma warning disable 0169
		static Delegate GetGetKeyboardTypeHandler ()
		{
			if (cb_getKeyboardType == null)
				cb_getKeyboardType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetKeyboardType);
			return cb_getKeyboardType;
		}

		/// <summary>
		/// Returns the managed KeyboardType int unchanged.
		/// </summary>
		static int n_GetKeyboardType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.KeyboardType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getKeyboardType.
		/// </summary>
		static IntPtr id_getKeyboardType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='KeyboardType']"
		public override int KeyboardType {
			[Register ("getKeyboardType", "()I", "GetGetKeyboardTypeHandler")]
			get {
				if (id_getKeyboardType == IntPtr.Zero)
					id_getKeyboardType = JNIEnv.GetMethodID (class_ref, "getKeyboardType", "()I");
				// The Java int is returned as-is on both branches.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getKeyboardType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getKeyboardType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetLowBatteryWarningLevel.
		/// </summary>
		static Delegate cb_getLowBatteryWarningLevel;
#pragma warning disable 0169
		static Delegate GetGetLowBatteryWarningLevelHandler ()
		{
			if (cb_getLowBatteryWarningLevel == null)
				cb_getLowBatteryWarningLevel = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLowBatteryWarningLevel);
			return cb_getLowBatteryWarningLevel;
		}

		/// <summary>
		/// Like the critical level, this level is text, so the callback returns it through
		/// NewString.
		/// </summary>
		static IntPtr n_GetLowBatteryWarningLevel (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.LowBatteryWarningLevel);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getLowBatteryWarningLevel.
		/// </summary>
		static IntPtr id_getLowBatteryWarningLevel;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='LowBatteryWarningLevel']"
		public override string LowBatteryWarningLevel {
			[Register ("getLowBatteryWarningLevel", "()Ljava/lang/String;", "GetGetLowBatteryWarningLevelHandler")]
			get {
				if (id_getLowBatteryWarningLevel == IntPtr.Zero)
					id_getLowBatteryWarningLevel = JNIEnv.GetMethodID (class_ref, "getLowBatteryWarningLevel", "()Ljava/lang/String;");
				// The level stays a string end to end; nothing converts it to a number.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLowBatteryWarningLevel), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLowBatteryWarningLevel", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetMainBatteryStatus.
		/// </summary>
		static Delegate cb_getMainBatteryStatus;
#pragma warning disable 0169
		static Delegate GetGetMainBatteryStatusHandler ()
		{
			if (cb_getMainBatteryStatus == null)
				cb_getMainBatteryStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMainBatteryStatus);
			return cb_getMainBatteryStatus;
		}

		/// <summary>
		/// Returns the managed MainBatteryStatus string to Java.
		/// </summary>
		static IntPtr n_GetMainBatteryStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.MainBatteryStatus);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getMainBatteryStatus.
		/// </summary>
		static IntPtr id_getMainBatteryStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='MainBatteryStatus']"
		public override string MainBatteryStatus {
			[Register ("getMainBatteryStatus", "()Ljava/lang/String;", "GetGetMainBatteryStatusHandler")]
			get {
				if (id_getMainBatteryStatus == IntPtr.Zero)
					id_getMainBatteryStatus = JNIEnv.GetMethodID (class_ref, "getMainBatteryStatus", "()Ljava/lang/String;");
				// Converted from the Java string with GetString; the local reference is released
				// because of TransferLocalRef.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getMainBatteryStatus), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMainBatteryStatus", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetMajorNumber.
		/// </summary>
		static Delegate cb_getMajorNumber;
#pragma warning disable 0169
		static Delegate GetGetMajorNumberHandler ()
		{
			if (cb_getMajorNumber == null)
				cb_getMajorNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMajorNumber);
			return cb_getMajorNumber;
		}

		/// <summary>
		/// Returns MajorNumber as a plain int; no Java object is created.
		/// </summary>
		static int n_GetMajorNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MajorNumber;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getMajorNumber with signature ()I.
		/// </summary>
		static IntPtr id_getMajorNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='MajorNumber']"
		public override int MajorNumber {
			[Register ("getMajorNumber", "()I", "GetGetMajorNumberHandler")]
			get {
				if (id_getMajorNumber == IntPtr.Zero)
					id_getMajorNumber = JNIEnv.GetMethodID (class_ref, "getMajorNumber", "()I");
				// The int comes straight back from the Java call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getMajorNumber);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMajorNumber", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetManufactureDate.
		/// </summary>
		static Delegate cb_getManufactureDate;
#pragma warning disable 0169
		static Delegate GetGetManufactureDateHandler ()
		{
			if (cb_getManufactureDate == null)
				cb_getManufactureDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetManufactureDate);
			return cb_getManufactureDate;
		}

		/// <summary>
		/// The date is passed back to Java as a string; this code does not parse or format it.
		/// </summary>
		static IntPtr n_GetManufactureDate (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ManufactureDate);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getManufactureDate.
		/// </summary>
		static IntPtr id_getManufactureDate;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ManufactureDate']"
		public override string ManufactureDate {
			[Register ("getManufactureDate", "()Ljava/lang/String;", "GetGetManufactureDateHandler")]
			get {
				if (id_getManufactureDate == IntPtr.Zero)
					id_getManufactureDate = JNIEnv.GetMethodID (class_ref, "getManufactureDate", "()Ljava/lang/String;");
				// The result is whatever text the Java method returns, copied into a managed
				// string.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getManufactureDate), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getManufactureDate", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetManufacturer.
		/// </summary>
		static Delegate cb_getManufacturer;
#pragma warning disable 0169
		static Delegate GetGetManufacturerHandler ()
		{
			if (cb_getManufacturer == null)
				cb_getManufacturer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetManufacturer);
			return cb_getManufacturer;
		}

		/// <summary>
		/// Wraps the managed Manufacturer string in a new Java string.
		/// </summary>
		static IntPtr n_GetManufacturer (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Manufacturer);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getManufacturer.
		/// </summary>
		static IntPtr id_getManufacturer;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='Manufacturer']"
		public override string Manufacturer {
			[Register ("getManufacturer", "()Ljava/lang/String;", "GetGetManufacturerHandler")]
			get {
				if (id_getManufacturer == IntPtr.Zero)
					id_getManufacturer = JNIEnv.GetMethodID (class_ref, "getManufacturer", "()Ljava/lang/String;");
				// Standard string read, with the branch chosen by whether the instance is exactly
				// DeviceService.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getManufacturer), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getManufacturer", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetModelName.
		/// </summary>
		static Delegate cb_getModelName;
#pragma warning disable 0169
		static Delegate GetGetModelNameHandler ()
		{
			if (cb_getModelName == null)
				cb_getModelName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetModelName);
			return cb_getModelName;
		}

		/// <summary>
		/// Returns ModelName to Java as a new string handle.
		/// </summary>
		static IntPtr n_GetModelName (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ModelName);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getModelName.
		/// </summary>
		static IntPtr id_getModelName;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ModelName']"
		public override string ModelName {
			[Register ("getModelName", "()Ljava/lang/String;", "GetGetModelNameHandler")]
			get {
				if (id_getModelName == IntPtr.Zero)
					id_getModelName = JNIEnv.GetMethodID (class_ref, "getModelName", "()Ljava/lang/String;");
				// Text result converted with GetString; the local reference is deleted on return.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getModelName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getModelName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetModelNumber.
		/// </summary>
		static Delegate cb_getModelNumber;
#pragma warning disable 0169
		static Delegate GetGetModelNumberHandler ()
		{
			if (cb_getModelNumber == null)
				cb_getModelNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetModelNumber);
			return cb_getModelNumber;
		}

		/// <summary>
		/// ModelNumber is a string, not an int, so the callback converts it with NewString.
		/// </summary>
		static IntPtr n_GetModelNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ModelNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getModelNumber with signature ()Ljava/lang/String;.
		/// </summary>
		static IntPtr id_getModelNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ModelNumber']"
		public override string ModelNumber {
			[Register ("getModelNumber", "()Ljava/lang/String;", "GetGetModelNumberHandler")]
			get {
				if (id_getModelNumber == IntPtr.Zero)
					id_getModelNumber = JNIEnv.GetMethodID (class_ref, "getModelNumber", "()Ljava/lang/String;");
				// Despite the name, the value is read as a Java string and returned as managed
				// text.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getModelNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getModelNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetMsrType.
		/// </summary>
		static Delegate cb_getMsrType;
#pragma warning disable 0169
		static Delegate GetGetMsrTypeHandler ()
		{
			if (cb_getMsrType == null)
				cb_getMsrType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMsrType);
			return cb_getMsrType;
		}

		/// <summary>
		/// Returns the managed MsrType int unchanged.
		/// </summary>
		static int n_GetMsrType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MsrType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getMsrType.
		/// </summary>
		static IntPtr id_getMsrType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='MsrType']"
		public override int MsrType {
			[Register ("getMsrType", "()I", "GetGetMsrTypeHandler")]
			get {
				if (id_getMsrType == IntPtr.Zero)
					id_getMsrType = JNIEnv.GetMethodID (class_ref, "getMsrType", "()I");
				// Int read on either branch, with no conversion.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getMsrType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMsrType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetNandType.
		/// </summary>
		static Delegate cb_getNandType;
#pragma warning disable 0169
		static Delegate GetGetNandTypeHandler ()
		{
			if (cb_getNandType == null)
				cb_getNandType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetNandType);
			return cb_getNandType;
		}

		/// <summary>
		/// Passes the managed NandType int to Java as-is.
		/// </summary>
		static int n_GetNandType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NandType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getNandType.
		/// </summary>
		static IntPtr id_getNandType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='NandType']"
		public override int NandType {
			[Register ("getNandType", "()I", "GetGetNandTypeHandler")]
			get {
				if (id_getNandType == IntPtr.Zero)
					id_getNandType = JNIEnv.GetMethodID (class_ref, "getNandType", "()I");
				// The int is returned directly by CallIntMethod or CallNonvirtualIntMethod.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getNandType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNandType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetNavigationBarHide.
		/// </summary>
		static Delegate cb_getNavigationBarHide;
#pragma warning disable 0169
		static Delegate GetGetNavigationBarHideHandler ()
		{
			if (cb_getNavigationBarHide == null)
				cb_getNavigationBarHide = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetNavigationBarHide);
			return cb_getNavigationBarHide;
		}

		/// <summary>
		/// Returns the managed bool; an override in a subclass decides what Java sees.
		/// </summary>
		static bool n_GetNavigationBarHide (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NavigationBarHide;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setNavigationBarHide callback.
		/// </summary>
		static Delegate cb_setNavigationBarHide_Z;
#pragma warning disable 0169
		/// <summary>
		/// Handler named on the NavigationBarHide setter; one Action&lt;IntPtr, IntPtr, bool&gt;
		/// delegate is built and reused.
		/// </summary>
		static Delegate GetSetNavigationBarHide_ZHandler ()
		{
			if (cb_setNavigationBarHide_Z == null)
				cb_setNavigationBarHide_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetNavigationBarHide_Z);
			return cb_setNavigationBarHide_Z;
		}

		/// <summary>
		/// Assigns Java's p0 to the managed property so that a setter override runs.
		/// </summary>
		static void n_SetNavigationBarHide_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.NavigationBarHide = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// The getter and setter IDs are cached independently.
		/// </summary>
		static IntPtr id_getNavigationBarHide;
		static IntPtr id_setNavigationBarHide_Z;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='NavigationBarHide']"
		public override unsafe bool NavigationBarHide {
			[Register ("getNavigationBarHide", "()Z", "GetGetNavigationBarHideHandler")]
			get {
				if (id_getNavigationBarHide == IntPtr.Zero)
					id_getNavigationBarHide = JNIEnv.GetMethodID (class_ref, "getNavigationBarHide", "()Z");
				// A boolean read: virtual with the cached ID for DeviceService, nonvirtual on
				// ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getNavigationBarHide);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNavigationBarHide", "()Z"));
			}
			[Register ("setNavigationBarHide", "(Z)V", "GetSetNavigationBarHide_ZHandler")]
			set {
				if (id_setNavigationBarHide_Z == IntPtr.Zero)
					id_setNavigationBarHide_Z = JNIEnv.GetMethodID (class_ref, "setNavigationBarHide", "(Z)V");
				// The bool to write goes into one JValue, matching the single parameter of (Z)V.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// The branch protects a subclass's base call from looping back into its own
				// managed setter.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setNavigationBarHide_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setNavigationBarHide", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetOnlyHardKeyboardEnabled.
		/// </summary>
		static Delegate cb_getOnlyHardKeyboardEnabled;
#pragma warning disable 0169
		static Delegate GetGetOnlyHardKeyboardEnabledHandler ()
		{
			if (cb_getOnlyHardKeyboardEnabled == null)
				cb_getOnlyHardKeyboardEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetOnlyHardKeyboardEnabled);
			return cb_getOnlyHardKeyboardEnabled;
		}

		/// <summary>
		/// Returns the managed OnlyHardKeyboardEnabled bool unchanged.
		/// </summary>
		static bool n_GetOnlyHardKeyboardEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.OnlyHardKeyboardEnabled;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the setOnlyHardKeyboardEnabled callback.
		/// </summary>
		static Delegate cb_setOnlyHardKeyboardEnabled_Z;
#pragma warning disable 0169
		static Delegate GetSetOnlyHardKeyboardEnabled_ZHandler ()
		{
			if (cb_setOnlyHardKeyboardEnabled_Z == null)
				cb_setOnlyHardKeyboardEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetOnlyHardKeyboardEnabled_Z);
			return cb_setOnlyHardKeyboardEnabled_Z;
		}

		/// <summary>
		/// Java's new value arrives as p0 and goes through the managed setter.
		/// </summary>
		static void n_SetOnlyHardKeyboardEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnlyHardKeyboardEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Getter and setter IDs, each resolved on first use.
		/// </summary>
		static IntPtr id_getOnlyHardKeyboardEnabled;
		static IntPtr id_setOnlyHardKeyboardEnabled_Z;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='OnlyHardKeyboardEnabled']"
		public override unsafe bool OnlyHardKeyboardEnabled {
			[Register ("getOnlyHardKeyboardEnabled", "()Z", "GetGetOnlyHardKeyboardEnabledHandler")]
			get {
				if (id_getOnlyHardKeyboardEnabled == IntPtr.Zero)
					id_getOnlyHardKeyboardEnabled = JNIEnv.GetMethodID (class_ref, "getOnlyHardKeyboardEnabled", "()Z");
				// The ()Z read returns the Java boolean directly.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_getOnlyHardKeyboardEnabled);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getOnlyHardKeyboardEnabled", "()Z"));
			}
			[Register ("setOnlyHardKeyboardEnabled", "(Z)V", "GetSetOnlyHardKeyboardEnabled_ZHandler")]
			set {
				if (id_setOnlyHardKeyboardEnabled_Z == IntPtr.Zero)
					id_setOnlyHardKeyboardEnabled_Z = JNIEnv.GetMethodID (class_ref, "setOnlyHardKeyboardEnabled", "(Z)V");
				// For OnlyHardKeyboardEnabled = false, the slot holds false and Java receives it
				// as its boolean argument.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Subclasses write nonvirtually through ThresholdClass; the ID for that branch is
				// looked up on every call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setOnlyHardKeyboardEnabled_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOnlyHardKeyboardEnabled", "(Z)V"), __args);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetPartNumber.
		/// </summary>
		static Delegate cb_getPartNumber;
#pragma warning disable 0169
		static Delegate GetGetPartNumberHandler ()
		{
			if (cb_getPartNumber == null)
				cb_getPartNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPartNumber);
			return cb_getPartNumber;
		}

		/// <summary>
		/// PartNumber is text, returned to Java as a new string.
		/// </summary>
		static IntPtr n_GetPartNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.PartNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getPartNumber.
		/// </summary>
		static IntPtr id_getPartNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='PartNumber']"
		public override string PartNumber {
			[Register ("getPartNumber", "()Ljava/lang/String;", "GetGetPartNumberHandler")]
			get {
				if (id_getPartNumber == IntPtr.Zero)
					id_getPartNumber = JNIEnv.GetMethodID (class_ref, "getPartNumber", "()Ljava/lang/String;");
				// Read as a Java string and copied into a managed string.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPartNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPartNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetPhoneStatus.
		/// </summary>
		static Delegate cb_getPhoneStatus;
#pragma warning disable 0169
		static Delegate GetGetPhoneStatusHandler ()
		{
			if (cb_getPhoneStatus == null)
				cb_getPhoneStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPhoneStatus);
			return cb_getPhoneStatus;
		}

		/// <summary>
		/// Returns the managed PhoneStatus int unchanged.
		/// </summary>
		static int n_GetPhoneStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PhoneStatus;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getPhoneStatus.
		/// </summary>
		static IntPtr id_getPhoneStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='PhoneStatus']"
		public override int PhoneStatus {
			[Register ("getPhoneStatus", "()I", "GetGetPhoneStatusHandler")]
			get {
				if (id_getPhoneStatus == IntPtr.Zero)
					id_getPhoneStatus = JNIEnv.GetMethodID (class_ref, "getPhoneStatus", "()I");
				// The int is read on either branch with no cleanup needed.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getPhoneStatus);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPhoneStatus", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetPhoneType.
		/// </summary>
		static Delegate cb_getPhoneType;
#pragma warning disable 0169
		static Delegate GetGetPhoneTypeHandler ()
		{
			if (cb_getPhoneType == null)
				cb_getPhoneType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPhoneType);
			return cb_getPhoneType;
		}

		/// <summary>
		/// Passes PhoneType back to Java as a plain int.
		/// </summary>
		static int n_GetPhoneType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PhoneType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getPhoneType.
		/// </summary>
		static IntPtr id_getPhoneType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='PhoneType']"
		public override int PhoneType {
			[Register ("getPhoneType", "()I", "GetGetPhoneTypeHandler")]
			get {
				if (id_getPhoneType == IntPtr.Zero)
					id_getPhoneType = JNIEnv.GetMethodID (class_ref, "getPhoneType", "()I");
				// Virtual read for DeviceService, nonvirtual read on ThresholdClass for
				// subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getPhoneType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPhoneType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetProcessorInfo.
		/// </summary>
		static Delegate cb_getProcessorInfo;
#pragma warning disable 0169
		static Delegate GetGetProcessorInfoHandler ()
		{
			if (cb_getProcessorInfo == null)
				cb_getProcessorInfo = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProcessorInfo);
			return cb_getProcessorInfo;
		}

		/// <summary>
		/// Returns the managed ProcessorInfo text as a new Java string.
		/// </summary>
		static IntPtr n_GetProcessorInfo (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ProcessorInfo);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getProcessorInfo.
		/// </summary>
		static IntPtr id_getProcessorInfo;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ProcessorInfo']"
		public override string ProcessorInfo {
			[Register ("getProcessorInfo", "()Ljava/lang/String;", "GetGetProcessorInfoHandler")]
			get {
				if (id_getProcessorInfo == IntPtr.Zero)
					id_getProcessorInfo = JNIEnv.GetMethodID (class_ref, "getProcessorInfo", "()Ljava/lang/String;");
				// The Java string is copied and its local reference freed by GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getProcessorInfo), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getProcessorInfo", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetRecoveryImageVersion.
		/// </summary>
		static Delegate cb_getRecoveryImageVersion;
#pragma warning disable 0169
		static Delegate GetGetRecoveryImageVersionHandler ()
		{
			if (cb_getRecoveryImageVersion == null)
				cb_getRecoveryImageVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRecoveryImageVersion);
			return cb_getRecoveryImageVersion;
		}

		/// <summary>
		/// Returns RecoveryImageVersion to Java as a new string.
		/// </summary>
		static IntPtr n_GetRecoveryImageVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RecoveryImageVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getRecoveryImageVersion.
		/// </summary>
		static IntPtr id_getRecoveryImageVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='RecoveryImageVersion']"
		public override string RecoveryImageVersion {
			[Register ("getRecoveryImageVersion", "()Ljava/lang/String;", "GetGetRecoveryImageVersionHandler")]
			get {
				if (id_getRecoveryImageVersion == IntPtr.Zero)
					id_getRecoveryImageVersion = JNIEnv.GetMethodID (class_ref, "getRecoveryImageVersion", "()Ljava/lang/String;");
				// Same string path as the other image-version getters.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRecoveryImageVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRecoveryImageVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetRfidFirmwareVersion.
		/// </summary>
		static Delegate cb_getRfidFirmwareVersion;
#pragma warning disable 0169
		static Delegate GetGetRfidFirmwareVersionHandler ()
		{
			if (cb_getRfidFirmwareVersion == null)
				cb_getRfidFirmwareVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRfidFirmwareVersion);
			return cb_getRfidFirmwareVersion;
		}

		/// <summary>
		/// Wraps the managed RfidFirmwareVersion in a Java string.
		/// </summary>
		static IntPtr n_GetRfidFirmwareVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RfidFirmwareVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getRfidFirmwareVersion.
		/// </summary>
		static IntPtr id_getRfidFirmwareVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='RfidFirmwareVersion']"
		public override string RfidFirmwareVersion {
			[Register ("getRfidFirmwareVersion", "()Ljava/lang/String;", "GetGetRfidFirmwareVersionHandler")]
			get {
				if (id_getRfidFirmwareVersion == IntPtr.Zero)
					id_getRfidFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getRfidFirmwareVersion", "()Ljava/lang/String;");
				// Text read through CallObjectMethod, converted with GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRfidFirmwareVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRfidFirmwareVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetRfidSerialNumber.
		/// </summary>
		static Delegate cb_getRfidSerialNumber;
#pragma warning disable 0169
		static Delegate GetGetRfidSerialNumberHandler ()
		{
			if (cb_getRfidSerialNumber == null)
				cb_getRfidSerialNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRfidSerialNumber);
			return cb_getRfidSerialNumber;
		}

		/// <summary>
		/// The serial number is text, returned through NewString.
		/// </summary>
		static IntPtr n_GetRfidSerialNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RfidSerialNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getRfidSerialNumber.
		/// </summary>
		static IntPtr id_getRfidSerialNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='RfidSerialNumber']"
		public override string RfidSerialNumber {
			[Register ("getRfidSerialNumber", "()Ljava/lang/String;", "GetGetRfidSerialNumberHandler")]
			get {
				if (id_getRfidSerialNumber == IntPtr.Zero)
					id_getRfidSerialNumber = JNIEnv.GetMethodID (class_ref, "getRfidSerialNumber", "()Ljava/lang/String;");
				// Converted from the Java string result; no numeric handling.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRfidSerialNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRfidSerialNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetRfidType.
		/// </summary>
		static Delegate cb_getRfidType;
#pragma warning disable 0169
		static Delegate GetGetRfidTypeHandler ()
		{
			if (cb_getRfidType == null)
				cb_getRfidType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetRfidType);
			return cb_getRfidType;
		}

		/// <summary>
		/// Returns RfidType as a plain int.
		/// </summary>
		static int n_GetRfidType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RfidType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getRfidType.
		/// </summary>
		static IntPtr id_getRfidType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='RfidType']"
		public override int RfidType {
			[Register ("getRfidType", "()I", "GetGetRfidTypeHandler")]
			get {
				if (id_getRfidType == IntPtr.Zero)
					id_getRfidType = JNIEnv.GetMethodID (class_ref, "getRfidType", "()I");
				// The int is returned unchanged on both branches.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getRfidType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRfidType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetScannerType.
		/// </summary>
		static Delegate cb_getScannerType;
#pragma warning disable 0169
		static Delegate GetGetScannerTypeHandler ()
		{
			if (cb_getScannerType == null)
				cb_getScannerType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetScannerType);
			return cb_getScannerType;
		}

		/// <summary>
		/// Passes the managed ScannerType int back to Java. Per-index scanner details come from
		/// GetScannerClass and its related methods further down.
		/// </summary>
		static int n_GetScannerType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ScannerType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getScannerType.
		/// </summary>
		static IntPtr id_getScannerType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='ScannerType']"
		public override int ScannerType {
			[Register ("getScannerType", "()I", "GetGetScannerTypeHandler")]
			get {
				if (id_getScannerType == IntPtr.Zero)
					id_getScannerType = JNIEnv.GetMethodID (class_ref, "getScannerType", "()I");
				// Int read with the usual virtual or nonvirtual choice.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getScannerType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScannerType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorAccelerometerType.
		/// </summary>
		static Delegate cb_getSensorAccelerometerType;
#pragma warning disable 0169
		static Delegate GetGetSensorAccelerometerTypeHandler ()
		{
			if (cb_getSensorAccelerometerType == null)
				cb_getSensorAccelerometerType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorAccelerometerType);
			return cb_getSensorAccelerometerType;
		}

		/// <summary>
		/// Returns the managed SensorAccelerometerType int unchanged.
		/// </summary>
		static int n_GetSensorAccelerometerType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorAccelerometerType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorAccelerometerType.
		/// </summary>
		static IntPtr id_getSensorAccelerometerType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorAccelerometerType']"
		public override int SensorAccelerometerType {
			[Register ("getSensorAccelerometerType", "()I", "GetGetSensorAccelerometerTypeHandler")]
			get {
				if (id_getSensorAccelerometerType == IntPtr.Zero)
					id_getSensorAccelerometerType = JNIEnv.GetMethodID (class_ref, "getSensorAccelerometerType", "()I");
				// The int is read directly from the Java call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorAccelerometerType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorAccelerometerType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorCpuTemperatureType.
		/// </summary>
		static Delegate cb_getSensorCpuTemperatureType;
#pragma warning disable 0169
		static Delegate GetGetSensorCpuTemperatureTypeHandler ()
		{
			if (cb_getSensorCpuTemperatureType == null)
				cb_getSensorCpuTemperatureType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorCpuTemperatureType);
			return cb_getSensorCpuTemperatureType;
		}

		/// <summary>
		/// Returns SensorCpuTemperatureType to Java as an int.
		/// </summary>
		static int n_GetSensorCpuTemperatureType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorCpuTemperatureType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorCpuTemperatureType.
		/// </summary>
		static IntPtr id_getSensorCpuTemperatureType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorCpuTemperatureType']"
		public override int SensorCpuTemperatureType {
			[Register ("getSensorCpuTemperatureType", "()I", "GetGetSensorCpuTemperatureTypeHandler")]
			get {
				if (id_getSensorCpuTemperatureType == IntPtr.Zero)
					id_getSensorCpuTemperatureType = JNIEnv.GetMethodID (class_ref, "getSensorCpuTemperatureType", "()I");
				// Same int path as the other sensor type getters.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorCpuTemperatureType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorCpuTemperatureType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorGyroscopeType.
		/// </summary>
		static Delegate cb_getSensorGyroscopeType;
#pragma warning disable 0169
		static Delegate GetGetSensorGyroscopeTypeHandler ()
		{
			if (cb_getSensorGyroscopeType == null)
				cb_getSensorGyroscopeType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorGyroscopeType);
			return cb_getSensorGyroscopeType;
		}

		/// <summary>
		/// Passes the managed int back unchanged.
		/// </summary>
		static int n_GetSensorGyroscopeType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorGyroscopeType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorGyroscopeType.
		/// </summary>
		static IntPtr id_getSensorGyroscopeType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorGyroscopeType']"
		public override int SensorGyroscopeType {
			[Register ("getSensorGyroscopeType", "()I", "GetGetSensorGyroscopeTypeHandler")]
			get {
				if (id_getSensorGyroscopeType == IntPtr.Zero)
					id_getSensorGyroscopeType = JNIEnv.GetMethodID (class_ref, "getSensorGyroscopeType", "()I");
				// Virtual read for DeviceService, nonvirtual for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorGyroscopeType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorGyroscopeType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorLightType.
		/// </summary>
		static Delegate cb_getSensorLightType;
#pragma warning disable 0169
		static Delegate GetGetSensorLightTypeHandler ()
		{
			if (cb_getSensorLightType == null)
				cb_getSensorLightType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorLightType);
			return cb_getSensorLightType;
		}

		/// <summary>
		/// Returns SensorLightType as a plain int.
		/// </summary>
		static int n_GetSensorLightType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorLightType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorLightType.
		/// </summary>
		static IntPtr id_getSensorLightType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorLightType']"
		public override int SensorLightType {
			[Register ("getSensorLightType", "()I", "GetGetSensorLightTypeHandler")]
			get {
				if (id_getSensorLightType == IntPtr.Zero)
					id_getSensorLightType = JNIEnv.GetMethodID (class_ref, "getSensorLightType", "()I");
				// The Java int is returned with no conversion.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorLightType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorLightType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorMagneticFieldType.
		/// </summary>
		static Delegate cb_getSensorMagneticFieldType;
#pragma warning disable 0169
		static Delegate GetGetSensorMagneticFieldTypeHandler ()
		{
			if (cb_getSensorMagneticFieldType == null)
				cb_getSensorMagneticFieldType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorMagneticFieldType);
			return cb_getSensorMagneticFieldType;
		}

		/// <summary>
		/// Returns the managed int to Java.
		/// </summary>
		static int n_GetSensorMagneticFieldType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorMagneticFieldType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorMagneticFieldType.
		/// </summary>
		static IntPtr id_getSensorMagneticFieldType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorMagneticFieldType']"
		public override int SensorMagneticFieldType {
			[Register ("getSensorMagneticFieldType", "()I", "GetGetSensorMagneticFieldTypeHandler")]
			get {
				if (id_getSensorMagneticFieldType == IntPtr.Zero)
					id_getSensorMagneticFieldType = JNIEnv.GetMethodID (class_ref, "getSensorMagneticFieldType", "()I");
				// Int read on either branch.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorMagneticFieldType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorMagneticFieldType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorPressureType.
		/// </summary>
		static Delegate cb_getSensorPressureType;
#pragma warning disable 0169
		static Delegate GetGetSensorPressureTypeHandler ()
		{
			if (cb_getSensorPressureType == null)
				cb_getSensorPressureType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorPressureType);
			return cb_getSensorPressureType;
		}

		/// <summary>
		/// Returns SensorPressureType unchanged.
		/// </summary>
		static int n_GetSensorPressureType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorPressureType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorPressureType.
		/// </summary>
		static IntPtr id_getSensorPressureType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorPressureType']"
		public override int SensorPressureType {
			[Register ("getSensorPressureType", "()I", "GetGetSensorPressureTypeHandler")]
			get {
				if (id_getSensorPressureType == IntPtr.Zero)
					id_getSensorPressureType = JNIEnv.GetMethodID (class_ref, "getSensorPressureType", "()I");
				// Same pattern as the other sensor getters.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorPressureType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorPressureType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSensorProximityType.
		/// </summary>
		static Delegate cb_getSensorProximityType;
#pragma warning disable 0169
		static Delegate GetGetSensorProximityTypeHandler ()
		{
			if (cb_getSensorProximityType == null)
				cb_getSensorProximityType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSensorProximityType);
			return cb_getSensorProximityType;
		}

		/// <summary>
		/// Returns SensorProximityType to Java as an int.
		/// </summary>
		static int n_GetSensorProximityType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SensorProximityType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSensorProximityType.
		/// </summary>
		static IntPtr id_getSensorProximityType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SensorProximityType']"
		public override int SensorProximityType {
			[Register ("getSensorProximityType", "()I", "GetGetSensorProximityTypeHandler")]
			get {
				if (id_getSensorProximityType == IntPtr.Zero)
					id_getSensorProximityType = JNIEnv.GetMethodID (class_ref, "getSensorProximityType", "()I");
				// The int comes back directly from the Java call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getSensorProximityType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSensorProximityType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetSerialNumber.
		/// </summary>
		static Delegate cb_getSerialNumber;
#pragma warning disable 0169
		static Delegate GetGetSerialNumberHandler ()
		{
			if (cb_getSerialNumber == null)
				cb_getSerialNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSerialNumber);
			return cb_getSerialNumber;
		}

		/// <summary>
		/// Returns the managed SerialNumber as a new Java string.
		/// </summary>
		static IntPtr n_GetSerialNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SerialNumber);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getSerialNumber. It is a separate Java method from getBatterySerialNumber
		/// and getRfidSerialNumber.
		/// </summary>
		static IntPtr id_getSerialNumber;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='SerialNumber']"
		public override string SerialNumber {
			[Register ("getSerialNumber", "()Ljava/lang/String;", "GetGetSerialNumberHandler")]
			get {
				if (id_getSerialNumber == IntPtr.Zero)
					id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Ljava/lang/String;");
				// Text read and converted with GetString, freeing the local reference.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSerialNumber", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetStyluspenMode.
		/// </summary>
		static Delegate cb_getStyluspenMode;
#pragma warning disable 0169
		static Delegate GetGetStyluspenModeHandler ()
		{
			if (cb_getStyluspenMode == null)
				cb_getStyluspenMode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetStyluspenMode);
			return cb_getStyluspenMode;
		}

		/// <summary>
		/// The mode is read as text, so the callback returns it through NewString.
		/// </summary>
		static IntPtr n_GetStyluspenMode (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.StyluspenMode);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getStyluspenMode.
		/// </summary>
		static IntPtr id_getStyluspenMode;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='StyluspenMode']"
		public override string StyluspenMode {
			[Register ("getStyluspenMode", "()Ljava/lang/String;", "GetGetStyluspenModeHandler")]
			get {
				if (id_getStyluspenMode == IntPtr.Zero)
					id_getStyluspenMode = JNIEnv.GetMethodID (class_ref, "getStyluspenMode", "()Ljava/lang/String;");
				// The Java string is copied into a managed string on either branch.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getStyluspenMode), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStyluspenMode", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetTouchFirmwareVersion.
		/// </summary>
		static Delegate cb_getTouchFirmwareVersion;
#pragma warning disable 0169
		static Delegate GetGetTouchFirmwareVersionHandler ()
		{
			if (cb_getTouchFirmwareVersion == null)
				cb_getTouchFirmwareVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTouchFirmwareVersion);
			return cb_getTouchFirmwareVersion;
		}

		/// <summary>
		/// Returns TouchFirmwareVersion to Java as a new string.
		/// </summary>
		static IntPtr n_GetTouchFirmwareVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.TouchFirmwareVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getTouchFirmwareVersion.
		/// </summary>
		static IntPtr id_getTouchFirmwareVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='TouchFirmwareVersion']"
		public override string TouchFirmwareVersion {
			[Register ("getTouchFirmwareVersion", "()Ljava/lang/String;", "GetGetTouchFirmwareVersionHandler")]
			get {
				if (id_getTouchFirmwareVersion == IntPtr.Zero)
					id_getTouchFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getTouchFirmwareVersion", "()Ljava/lang/String;");
				// Standard string read with TransferLocalRef cleanup.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getTouchFirmwareVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTouchFirmwareVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetTouchType.
		/// </summary>
		static Delegate cb_getTouchType;
#pragma warning disable 0169
		static Delegate GetGetTouchTypeHandler ()
		{
			if (cb_getTouchType == null)
				cb_getTouchType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTouchType);
			return cb_getTouchType;
		}

		/// <summary>
		/// Returns TouchType as a plain int.
		/// </summary>
		static int n_GetTouchType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TouchType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getTouchType.
		/// </summary>
		static IntPtr id_getTouchType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='TouchType']"
		public override int TouchType {
			[Register ("getTouchType", "()I", "GetGetTouchTypeHandler")]
			get {
				if (id_getTouchType == IntPtr.Zero)
					id_getTouchType = JNIEnv.GetMethodID (class_ref, "getTouchType", "()I");
				// The int is returned unchanged on both branches.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getTouchType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTouchType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiDriverVersion.
		/// </summary>
		static Delegate cb_getWifiDriverVersion;
#pragma warning disable 0169
		static Delegate GetGetWifiDriverVersionHandler ()
		{
			if (cb_getWifiDriverVersion == null)
				cb_getWifiDriverVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWifiDriverVersion);
			return cb_getWifiDriverVersion;
		}

		/// <summary>
		/// Returns WifiDriverVersion as a new Java string.
		/// </summary>
		static IntPtr n_GetWifiDriverVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WifiDriverVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiDriverVersion.
		/// </summary>
		static IntPtr id_getWifiDriverVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiDriverVersion']"
		public override string WifiDriverVersion {
			[Register ("getWifiDriverVersion", "()Ljava/lang/String;", "GetGetWifiDriverVersionHandler")]
			get {
				if (id_getWifiDriverVersion == IntPtr.Zero)
					id_getWifiDriverVersion = JNIEnv.GetMethodID (class_ref, "getWifiDriverVersion", "()Ljava/lang/String;");
				// Text read through CallObjectMethod and GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWifiDriverVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiDriverVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiFirmwareVersion.
		/// </summary>
		static Delegate cb_getWifiFirmwareVersion;
#pragma warning disable 0169
		static Delegate GetGetWifiFirmwareVersionHandler ()
		{
			if (cb_getWifiFirmwareVersion == null)
				cb_getWifiFirmwareVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWifiFirmwareVersion);
			return cb_getWifiFirmwareVersion;
		}

		/// <summary>
		/// Wraps the managed WifiFirmwareVersion in a Java string.
		/// </summary>
		static IntPtr n_GetWifiFirmwareVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WifiFirmwareVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiFirmwareVersion.
		/// </summary>
		static IntPtr id_getWifiFirmwareVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiFirmwareVersion']"
		public override string WifiFirmwareVersion {
			[Register ("getWifiFirmwareVersion", "()Ljava/lang/String;", "GetGetWifiFirmwareVersionHandler")]
			get {
				if (id_getWifiFirmwareVersion == IntPtr.Zero)
					id_getWifiFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getWifiFirmwareVersion", "()Ljava/lang/String;");
				// Same conversion as the driver version getter above.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWifiFirmwareVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiFirmwareVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiIpAddress.
		/// </summary>
		static Delegate cb_getWifiIpAddress;
#pragma warning disable 0169
		static Delegate GetGetWifiIpAddressHandler ()
		{
			if (cb_getWifiIpAddress == null)
				cb_getWifiIpAddress = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWifiIpAddress);
			return cb_getWifiIpAddress;
		}

		/// <summary>
		/// The address is handled as text and returned to Java through NewString; it is not parsed
		/// here.
		/// </summary>
		static IntPtr n_GetWifiIpAddress (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WifiIpAddress);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiIpAddress.
		/// </summary>
		static IntPtr id_getWifiIpAddress;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiIpAddress']"
		public override string WifiIpAddress {
			[Register ("getWifiIpAddress", "()Ljava/lang/String;", "GetGetWifiIpAddressHandler")]
			get {
				if (id_getWifiIpAddress == IntPtr.Zero)
					id_getWifiIpAddress = JNIEnv.GetMethodID (class_ref, "getWifiIpAddress", "()Ljava/lang/String;");
				// Returns whatever text the Java method produces, copied into a managed string.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWifiIpAddress), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiIpAddress", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiMacAddress.
		/// </summary>
		static Delegate cb_getWifiMacAddress;
#pragma warning disable 0169
		static Delegate GetGetWifiMacAddressHandler ()
		{
			if (cb_getWifiMacAddress == null)
				cb_getWifiMacAddress = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetWifiMacAddress);
			return cb_getWifiMacAddress;
		}

		/// <summary>
		/// Returns WifiMacAddress as a new Java string.
		/// </summary>
		static IntPtr n_GetWifiMacAddress (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.WifiMacAddress);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiMacAddress.
		/// </summary>
		static IntPtr id_getWifiMacAddress;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiMacAddress']"
		public override string WifiMacAddress {
			[Register ("getWifiMacAddress", "()Ljava/lang/String;", "GetGetWifiMacAddressHandler")]
			get {
				if (id_getWifiMacAddress == IntPtr.Zero)
					id_getWifiMacAddress = JNIEnv.GetMethodID (class_ref, "getWifiMacAddress", "()Ljava/lang/String;");
				// Text read with the usual branch on the runtime type.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWifiMacAddress), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiMacAddress", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiStatus.
		/// </summary>
		static Delegate cb_getWifiStatus;
#pragma warning disable 0169
		static Delegate GetGetWifiStatusHandler ()
		{
			if (cb_getWifiStatus == null)
				cb_getWifiStatus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetWifiStatus);
			return cb_getWifiStatus;
		}

		/// <summary>
		/// Returns the managed WifiStatus int unchanged.
		/// </summary>
		static int n_GetWifiStatus (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.WifiStatus;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiStatus.
		/// </summary>
		static IntPtr id_getWifiStatus;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiStatus']"
		public override int WifiStatus {
			[Register ("getWifiStatus", "()I", "GetGetWifiStatusHandler")]
			get {
				if (id_getWifiStatus == IntPtr.Zero)
					id_getWifiStatus = JNIEnv.GetMethodID (class_ref, "getWifiStatus", "()I");
				// The int is read directly from the Java call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getWifiStatus);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiStatus", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetWifiType.
		/// </summary>
		static Delegate cb_getWifiType;
#pragma warning disable 0169
		static Delegate GetGetWifiTypeHandler ()
		{
			if (cb_getWifiType == null)
				cb_getWifiType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetWifiType);
			return cb_getWifiType;
		}

		/// <summary>
		/// Passes WifiType back to Java as a plain int.
		/// </summary>
		static int n_GetWifiType (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.WifiType;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getWifiType.
		/// </summary>
		static IntPtr id_getWifiType;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='WifiType']"
		public override int WifiType {
			[Register ("getWifiType", "()I", "GetGetWifiTypeHandler")]
			get {
				if (id_getWifiType == IntPtr.Zero)
					id_getWifiType = JNIEnv.GetMethodID (class_ref, "getWifiType", "()I");
				// Virtual read for DeviceService, nonvirtual read for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getWifiType);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getWifiType", "()I"));
			}
		}

		/// <summary>
		/// Delegate cache for n_GetXloaderImageVersion.
		/// </summary>
		static Delegate cb_getXloaderImageVersion;
#pragma warning disable 0169
		static Delegate GetGetXloaderImageVersionHandler ()
		{
			if (cb_getXloaderImageVersion == null)
				cb_getXloaderImageVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetXloaderImageVersion);
			return cb_getXloaderImageVersion;
		}

		/// <summary>
		/// Returns XloaderImageVersion as a new Java string.
		/// </summary>
		static IntPtr n_GetXloaderImageVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.XloaderImageVersion);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getXloaderImageVersion.
		/// </summary>
		static IntPtr id_getXloaderImageVersion;
		// Metadata.xml XPath property reference: path="/api/package[@name='device.service']/class[@name='DeviceService']/property[@name='XloaderImageVersion']"
		public override string XloaderImageVersion {
			[Register ("getXloaderImageVersion", "()Ljava/lang/String;", "GetGetXloaderImageVersionHandler")]
			get {
				if (id_getXloaderImageVersion == IntPtr.Zero)
					id_getXloaderImageVersion = JNIEnv.GetMethodID (class_ref, "getXloaderImageVersion", "()Ljava/lang/String;");
				// Same string path as the other image versions.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getXloaderImageVersion), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getXloaderImageVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for n_GetCustomerMfgData, whose result is a Java byte array handle.
		/// </summary>
		static Delegate cb_getCustomerMfgData;
#pragma warning disable 0169
		/// <summary>
		/// Handler named by the Register attribute on GetCustomerMfgData; it builds the
		/// Func&lt;IntPtr, IntPtr, IntPtr&gt; delegate once.
		/// </summary>
		static Delegate GetGetCustomerMfgDataHandler ()
		{
			if (cb_getCustomerMfgData == null)
				cb_getCustomerMfgData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCustomerMfgData);
			return cb_getCustomerMfgData;
		}

		/// <summary>
		/// Calls the managed GetCustomerMfgData, then builds a new Java byte array from the result
		/// with NewArray and returns its handle to Java.
		/// </summary>
		static IntPtr n_GetCustomerMfgData (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetCustomerMfgData ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getCustomerMfgData with signature ()[B.
		/// </summary>
		static IntPtr id_getCustomerMfgData;
		/// <summary>
		/// ()[B is the JNI signature of a no-argument method returning a Java byte array. This is a
		/// method, not a property, so it stays GetCustomerMfgData.
		/// </summary>
		[Register ("getCustomerMfgData", "()[B", "GetGetCustomerMfgDataHandler")]
		public override byte[] GetCustomerMfgData ()
		{
			if (id_getCustomerMfgData == IntPtr.Zero)
				id_getCustomerMfgData = JNIEnv.GetMethodID (class_ref, "getCustomerMfgData", "()[B");
			// GetArray with typeof(byte) turns the returned Java array into a managed array of
			// bytes, which the cast exposes as byte[]. TransferLocalRef lets it delete the local
			// reference to the Java array.
			if (GetType () == ThresholdType)
				return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_getCustomerMfgData), JniHandleOwnership.TransferLocalRef, typeof (byte));
			else
				return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomerMfgData", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		/// <summary>
		/// Delegate cache for n_GetModuleName_I. Its Func&lt;IntPtr, IntPtr, int, IntPtr&gt; shape
		/// takes one int argument and returns a string handle.
		/// </summary>
		static Delegate cb_getModuleName_I;
#pragma warning disable 0169
		static Delegate GetGetModuleName_IHandler ()
		{
			if (cb_getModuleName_I == null)
				cb_getModuleName_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetModuleName_I);
			return cb_getModuleName_I;
		}

		/// <summary>
		/// p0 arrives from Java as a plain int and is passed straight to the managed method; only
		/// the string result needs converting.
		/// </summary>
		static IntPtr n_GetModuleName_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetModuleName (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getModuleName with signature (I)Ljava/lang/String;.
		/// </summary>
		static IntPtr id_getModuleName_I;
		[Register ("getModuleName", "(I)Ljava/lang/String;", "GetGetModuleName_IHandler")]
		public override unsafe string GetModuleName (int p0)
		{
			if (id_getModuleName_I == IntPtr.Zero)
				id_getModuleName_I = JNIEnv.GetMethodID (class_ref, "getModuleName", "(I)Ljava/lang/String;");
			// For GetModuleName(3), the one JValue slot holds 3, and the (I)Ljava/lang/String;
			// signature makes Java read it as the int parameter of getModuleName.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The argument slot is passed on both branches; the nonvirtual one looks its ID up on
			// ThresholdClass each call.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getModuleName_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getModuleName", "(I)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for n_GetRfidSamInfo_I.
		/// </summary>
		static Delegate cb_getRfidSamInfo_I;
#pragma warning disable 0169
		static Delegate GetGetRfidSamInfo_IHandler ()
		{
			if (cb_getRfidSamInfo_I == null)
				cb_getRfidSamInfo_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetRfidSamInfo_I);
			return cb_getRfidSamInfo_I;
		}

		/// <summary>
		/// Forwards Java's int p0 to the managed GetRfidSamInfo and returns the string result as a
		/// new Java string.
		/// </summary>
		static IntPtr n_GetRfidSamInfo_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetRfidSamInfo (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getRfidSamInfo.
		/// </summary>
		static IntPtr id_getRfidSamInfo_I;
		[Register ("getRfidSamInfo", "(I)Ljava/lang/String;", "GetGetRfidSamInfo_IHandler")]
		public override unsafe string GetRfidSamInfo (int p0)
		{
			if (id_getRfidSamInfo_I == IntPtr.Zero)
				id_getRfidSamInfo_I = JNIEnv.GetMethodID (class_ref, "getRfidSamInfo", "(I)Ljava/lang/String;");
			// One int argument in a stack slot. For GetRfidSamInfo(0) the slot holds 0 and Java
			// receives 0.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The Java string result is converted with GetString on either branch, freeing the
			// local reference.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRfidSamInfo_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRfidSamInfo", "(I)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for n_GetScannerClass_I. It returns an int, so its delegate shape is
		/// Func&lt;IntPtr, IntPtr, int, int&gt;.
		/// </summary>
		static Delegate cb_getScannerClass_I;
#pragma warning disable 0169
		static Delegate GetGetScannerClass_IHandler ()
		{
			if (cb_getScannerClass_I == null)
				cb_getScannerClass_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int>) n_GetScannerClass_I);
			return cb_getScannerClass_I;
		}

		/// <summary>
		/// Both the argument and the result are plain ints, so nothing is converted beyond finding
		/// the managed instance.
		/// </summary>
		static int n_GetScannerClass_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.GetScannerClass (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getScannerClass with signature (I)I.
		/// </summary>
		static IntPtr id_getScannerClass_I;
		[Register ("getScannerClass", "(I)I", "GetGetScannerClass_IHandler")]
		public override unsafe int GetScannerClass (int p0)
		{
			if (id_getScannerClass_I == IntPtr.Zero)
				id_getScannerClass_I = JNIEnv.GetMethodID (class_ref, "getScannerClass", "(I)I");
			// For GetScannerClass(1), the slot holds 1, and CallIntMethod returns the Java int
			// result directly.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_getScannerClass_I, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScannerClass", "(I)I"), __args);
		}

		/// <summary>
		/// Delegate cache for n_GetScannerClassName_I.
		/// </summary>
		static Delegate cb_getScannerClassName_I;
#pragma warning disable 0169
		static Delegate GetGetScannerClassName_IHandler ()
		{
			if (cb_getScannerClassName_I == null)
				cb_getScannerClassName_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetScannerClassName_I);
			return cb_getScannerClassName_I;
		}

		/// <summary>
		/// Forwards p0 to the managed GetScannerClassName and wraps the returned name in a new Java
		/// string.
		/// </summary>
		static IntPtr n_GetScannerClassName_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetScannerClassName (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getScannerClassName.
		/// </summary>
		static IntPtr id_getScannerClassName_I;
		[Register ("getScannerClassName", "(I)Ljava/lang/String;", "GetGetScannerClassName_IHandler")]
		public override unsafe string GetScannerClassName (int p0)
		{
			if (id_getScannerClassName_I == IntPtr.Zero)
				id_getScannerClassName_I = JNIEnv.GetMethodID (class_ref, "getScannerClassName", "(I)Ljava/lang/String;");
			// The int index goes into one JValue; the string result comes back through GetString.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getScannerClassName_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScannerClassName", "(I)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for n_GetScannerName_I.
		/// </summary>
		static Delegate cb_getScannerName_I;
#pragma warning disable 0169
		static Delegate GetGetScannerName_IHandler ()
		{
			if (cb_getScannerName_I == null)
				cb_getScannerName_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetScannerName_I);
			return cb_getScannerName_I;
		}

		/// <summary>
		/// Calls the managed GetScannerName with Java's int and returns the name as a Java string.
		/// </summary>
		static IntPtr n_GetScannerName_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.GetScannerName (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getScannerName.
		/// </summary>
		static IntPtr id_getScannerName_I;
		[Register ("getScannerName", "(I)Ljava/lang/String;", "GetGetScannerName_IHandler")]
		public override unsafe string GetScannerName (int p0)
		{
			if (id_getScannerName_I == IntPtr.Zero)
				id_getScannerName_I = JNIEnv.GetMethodID (class_ref, "getScannerName", "(I)Ljava/lang/String;");
			// Same shape as GetScannerClassName: one int in, one string out.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getScannerName_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScannerName", "(I)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for n_LockNow_Z, an Action because lockNow returns nothing.
		/// </summary>
		static Delegate cb_lockNow_Z;
#pragma warning disable 0169
		static Delegate GetLockNow_ZHandler ()
		{
			if (cb_lockNow_Z == null)
				cb_lockNow_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_LockNow_Z);
			return cb_lockNow_Z;
		}

		/// <summary>
		/// Passes Java's bool p0 to the managed LockNow so that an override runs; there is no
		/// result to return.
		/// </summary>
		static void n_LockNow_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LockNow (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of lockNow with signature (Z)V.
		/// </summary>
		static IntPtr id_lockNow_Z;
		[Register ("lockNow", "(Z)V", "GetLockNow_ZHandler")]
		public override unsafe void LockNow (bool p0)
		{
			if (id_lockNow_Z == IntPtr.Zero)
				id_lockNow_Z = JNIEnv.GetMethodID (class_ref, "lockNow", "(Z)V");
			// The single bool argument goes into one stack slot; for LockNow(true) Java receives
			// true.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// A subclass calling base.LockNow reaches Java DeviceService.lockNow nonvirtually
			// rather than its own override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_lockNow_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "lockNow", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for the reboot callback. Its Action&lt;IntPtr, IntPtr, bool, IntPtr,
		/// bool&gt; shape mirrors the boolean, string and boolean parameters.
		/// </summary>
		static Delegate cb_reboot_ZLjava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetReboot_ZLjava_lang_String_ZHandler ()
		{
			if (cb_reboot_ZLjava_lang_String_Z == null)
				cb_reboot_ZLjava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr, bool>) n_Reboot_ZLjava_lang_String_Z);
			return cb_reboot_ZLjava_lang_String_Z;
		}

		/// <summary>
		/// p0 and p2 arrive as bools, while the string parameter arrives as a Java handle in
		/// native_p1 and must be converted before the managed Reboot can use it.
		/// </summary>
		static void n_Reboot_ZLjava_lang_String_Z (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1, bool p2)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer leaves the Java string reference with the caller, since Java still
			// owns native_p1 while this callback runs; only the characters are copied.
			global::System.String p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Reboot (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of reboot with signature (ZLjava/lang/String;Z)V.
		/// </summary>
		static IntPtr id_reboot_ZLjava_lang_String_Z;
		[Register ("reboot", "(ZLjava/lang/String;Z)V", "GetReboot_ZLjava_lang_String_ZHandler")]
		public override unsafe void Reboot (bool p0, string p1, bool p2)
		{
			if (id_reboot_ZLjava_lang_String_Z == IntPtr.Zero)
				id_reboot_ZLjava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "reboot", "(ZLjava/lang/String;Z)V");
			// The managed p1 becomes a Java string before the arguments are packed. Its local
			// reference is deleted in the finally block, so it is released whether the Java call
			// returns or throws.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// Three stack slots in parameter order: boolean, string handle, boolean. For
				// Reboot(true, s, false) they hold true, the handle for s, and false.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (p2);
				// The dispatch choice is the same as everywhere else; both branches receive the
				// same three-slot argument block.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_reboot_ZLjava_lang_String_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reboot", "(ZLjava/lang/String;Z)V"), __args);
			} finally {
				// Runs after either branch, so the Java string created for p1 never outlives the
				// call.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Delegate cache for n_SetCustomerMfgData_arrayB. It returns bool and takes an array
		/// handle.
		/// </summary>
		static Delegate cb_setCustomerMfgData_arrayB;
#pragma warning disable 0169
		static Delegate GetSetCustomerMfgData_arrayBHandler ()
		{
			if (cb_setCustomerMfgData_arrayB == null)
				cb_setCustomerMfgData_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetCustomerMfgData_arrayB);
			return cb_setCustomerMfgData_arrayB;
		}

		/// <summary>
		/// Wraps Java's byte array as a managed byte[] and calls the managed SetCustomerMfgData.
		/// When that array is non-null, its contents are then copied back into the Java array, so
		/// changes the override makes to p0 are visible to the Java caller.
		/// </summary>
		static bool n_SetCustomerMfgData_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			// The managed result is kept in __ret so the copy-back below can run before the value
			// is returned.
			bool __ret = __this.SetCustomerMfgData (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setCustomerMfgData with signature ([B)Z.
		/// </summary>
		static IntPtr id_setCustomerMfgData_arrayB;
		[Register ("setCustomerMfgData", "([B)Z", "GetSetCustomerMfgData_arrayBHandler")]
		public override unsafe bool SetCustomerMfgData (byte[] p0)
		{
			if (id_setCustomerMfgData_arrayB == IntPtr.Zero)
				id_setCustomerMfgData_arrayB = JNIEnv.GetMethodID (class_ref, "setCustomerMfgData", "([B)Z");
			// NewArray creates a Java byte array from p0; its handle is the single argument of the
			// ([B)Z call.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm;
				// The bool result is stored in __rm so the finally block can copy and release the
				// array before the value leaves the method.
				if (GetType () == ThresholdType)
					__rm = JNIEnv.CallBooleanMethod  (Handle, id_setCustomerMfgData_arrayB, __args);
				else
					__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setCustomerMfgData", "([B)Z"), __args);
				return __rm;
			} finally {
				// Only a non-null p0 is copied back and released. The Java array's contents are
				// written into p0, so any change the Java method made to the array shows in the
				// caller's byte[]; then the local reference is deleted.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		/// <summary>
		/// Delegate cache for n_SetCustomerMfgStringData_Ljava_lang_String_.
		/// </summary>
		static Delegate cb_setCustomerMfgStringData_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetCustomerMfgStringData_Ljava_lang_String_Handler ()
		{
			if (cb_setCustomerMfgStringData_Ljava_lang_String_ == null)
				cb_setCustomerMfgStringData_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_SetCustomerMfgStringData_Ljava_lang_String_);
			return cb_setCustomerMfgStringData_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts Java's string argument to a managed string without taking its reference, calls
		/// the managed setter method, and returns its bool result to Java.
		/// </summary>
		static bool n_SetCustomerMfgStringData_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.String p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.SetCustomerMfgStringData (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setCustomerMfgStringData with signature (Ljava/lang/String;)Z.
		/// </summary>
		static IntPtr id_setCustomerMfgStringData_Ljava_lang_String_;
		[Register ("setCustomerMfgStringData", "(Ljava/lang/String;)Z", "GetSetCustomerMfgStringData_Ljava_lang_String_Handler")]
		public override unsafe bool SetCustomerMfgStringData (string p0)
		{
			if (id_setCustomerMfgStringData_Ljava_lang_String_ == IntPtr.Zero)
				id_setCustomerMfgStringData_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setCustomerMfgStringData", "(Ljava/lang/String;)Z");
			// The managed p0 becomes a Java string for the call, and the finally block deletes
			// that reference afterwards.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm;
				// The bool result from Java is held in __rm, and the finally block runs before it
				// is returned.
				if (GetType () == ThresholdType)
					__rm = JNIEnv.CallBooleanMethod  (Handle, id_setCustomerMfgStringData_Ljava_lang_String_, __args);
				else
					__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setCustomerMfgStringData", "(Ljava/lang/String;)Z"), __args);
				return __rm;
			} finally {
				// Releases the Java string created for p0 on every exit path, including a Java
				// exception.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Delegate cache for n_SetExpansion3p3vPower_Z.
		/// </summary>
		static Delegate cb_setExpansion3p3vPower_Z;
#pragma warning disable 0169
		static Delegate GetSetExpansion3p3vPower_ZHandler ()
		{
			if (cb_setExpansion3p3vPower_Z == null)
				cb_setExpansion3p3vPower_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetExpansion3p3vPower_Z);
			return cb_setExpansion3p3vPower_Z;
		}

		/// <summary>
		/// Passes Java's bool to the managed SetExpansion3p3vPower. The matching read is the string
		/// property Expansion3p3vPower.
		/// </summary>
		static void n_SetExpansion3p3vPower_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetExpansion3p3vPower (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setExpansion3p3vPower with signature (Z)V.
		/// </summary>
		static IntPtr id_setExpansion3p3vPower_Z;
		[Register ("setExpansion3p3vPower", "(Z)V", "GetSetExpansion3p3vPower_ZHandler")]
		public override unsafe void SetExpansion3p3vPower (bool p0)
		{
			if (id_setExpansion3p3vPower_Z == IntPtr.Zero)
				id_setExpansion3p3vPower_Z = JNIEnv.GetMethodID (class_ref, "setExpansion3p3vPower", "(Z)V");
			// One stack slot carries the bool; for SetExpansion3p3vPower(true) Java receives true.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses reach Java DeviceService.setExpansion3p3vPower nonvirtually.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setExpansion3p3vPower_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExpansion3p3vPower", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for n_SetExpansion5vPower_Z.
		/// </summary>
		static Delegate cb_setExpansion5vPower_Z;
#pragma warning disable 0169
		static Delegate GetSetExpansion5vPower_ZHandler ()
		{
			if (cb_setExpansion5vPower_Z == null)
				cb_setExpansion5vPower_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetExpansion5vPower_Z);
			return cb_setExpansion5vPower_Z;
		}

		/// <summary>
		/// Forwards Java's bool to the managed SetExpansion5vPower; the value is read back through
		/// the string property Expansion5vPower.
		/// </summary>
		static void n_SetExpansion5vPower_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetExpansion5vPower (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setExpansion5vPower.
		/// </summary>
		static IntPtr id_setExpansion5vPower_Z;
		[Register ("setExpansion5vPower", "(Z)V", "GetSetExpansion5vPower_ZHandler")]
		public override unsafe void SetExpansion5vPower (bool p0)
		{
			if (id_setExpansion5vPower_Z == IntPtr.Zero)
				id_setExpansion5vPower_Z = JNIEnv.GetMethodID (class_ref, "setExpansion5vPower", "(Z)V");
			// Single bool argument in one stack slot.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Same virtual or nonvirtual choice as the 3p3v setter.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setExpansion5vPower_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExpansion5vPower", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for n_SetExpansionGpio_Z.
		/// </summary>
		static Delegate cb_setExpansionGpio_Z;
#pragma warning disable 0169
		static Delegate GetSetExpansionGpio_ZHandler ()
		{
			if (cb_setExpansionGpio_Z == null)
				cb_setExpansionGpio_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetExpansionGpio_Z);
			return cb_setExpansionGpio_Z;
		}

		/// <summary>
		/// Passes Java's bool to the managed SetExpansionGpio; ExpansionGpio reads the state back
		/// as a string.
		/// </summary>
		static void n_SetExpansionGpio_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetExpansionGpio (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setExpansionGpio.
		/// </summary>
		static IntPtr id_setExpansionGpio_Z;
		[Register ("setExpansionGpio", "(Z)V", "GetSetExpansionGpio_ZHandler")]
		public override unsafe void SetExpansionGpio (bool p0)
		{
			if (id_setExpansionGpio_Z == IntPtr.Zero)
				id_setExpansionGpio_Z = JNIEnv.GetMethodID (class_ref, "setExpansionGpio", "(Z)V");
			// For SetExpansionGpio(false), the slot holds false and Java receives it as its one
			// argument.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setExpansionGpio_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setExpansionGpio", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for n_SetGpsPower_Z.
		/// </summary>
		static Delegate cb_setGpsPower_Z;
#pragma warning disable 0169
		static Delegate GetSetGpsPower_ZHandler ()
		{
			if (cb_setGpsPower_Z == null)
				cb_setGpsPower_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetGpsPower_Z);
			return cb_setGpsPower_Z;
		}

		/// <summary>
		/// Forwards Java's bool to the managed SetGpsPower; GpsPower reads the state back as a
		/// string.
		/// </summary>
		static void n_SetGpsPower_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetGpsPower (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setGpsPower with signature (Z)V.
		/// </summary>
		static IntPtr id_setGpsPower_Z;
		[Register ("setGpsPower", "(Z)V", "GetSetGpsPower_ZHandler")]
		public override unsafe void SetGpsPower (bool p0)
		{
			if (id_setGpsPower_Z == IntPtr.Zero)
				id_setGpsPower_Z = JNIEnv.GetMethodID (class_ref, "setGpsPower", "(Z)V");
			// One bool argument on the stack.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Subclasses write through ThresholdClass so a base call does not return to their own
			// override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setGpsPower_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setGpsPower", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for n_SetStyluspenMode_Z.
		/// </summary>
		static Delegate cb_setStyluspenMode_Z;
#pragma warning disable 0169
		static Delegate GetSetStyluspenMode_ZHandler ()
		{
			if (cb_setStyluspenMode_Z == null)
				cb_setStyluspenMode_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetStyluspenMode_Z);
			return cb_setStyluspenMode_Z;
		}

		/// <summary>
		/// Passes Java's bool to the managed SetStyluspenMode; StyluspenMode reads the mode back as
		/// a string.
		/// </summary>
		static void n_SetStyluspenMode_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetStyluspenMode (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of setStyluspenMode.
		/// </summary>
		static IntPtr id_setStyluspenMode_Z;
		[Register ("setStyluspenMode", "(Z)V", "GetSetStyluspenMode_ZHandler")]
		public override unsafe void SetStyluspenMode (bool p0)
		{
			if (id_setStyluspenMode_Z == IntPtr.Zero)
				id_setStyluspenMode_Z = JNIEnv.GetMethodID (class_ref, "setStyluspenMode", "(Z)V");
			// For SetStyluspenMode(true), the slot holds true and Java receives it.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setStyluspenMode_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setStyluspenMode", "(Z)V"), __args);
		}

		/// <summary>
		/// Delegate cache for n_ToggleBrightness, an Action with no arguments beyond the JNI
		/// environment and object.
		/// </summary>
		static Delegate cb_toggleBrightness;
#pragma warning disable 0169
		static Delegate GetToggleBrightnessHandler ()
		{
			if (cb_toggleBrightness == null)
				cb_toggleBrightness = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ToggleBrightness);
			return cb_toggleBrightness;
		}

		/// <summary>
		/// Looks up the managed instance and calls ToggleBrightness on it; there is no argument or
		/// result to convert.
		/// </summary>
		static void n_ToggleBrightness (IntPtr jnienv, IntPtr native__this)
		{
			global::Device.Service.DeviceService __this = global::Java.Lang.Object.GetObject<global::Device.Service.DeviceService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ToggleBrightness ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of toggleBrightness with signature ()V.
		/// </summary>
		static IntPtr id_toggleBrightness;
		[Register ("toggleBrightness", "()V", "GetToggleBrightnessHandler")]
		public override void ToggleBrightness ()
		{
			if (id_toggleBrightness == IntPtr.Zero)
				id_toggleBrightness = JNIEnv.GetMethodID (class_ref, "toggleBrightness", "()V");
			// With no arguments, no JValue block is needed; the branch only picks virtual or
			// nonvirtual dispatch.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_toggleBrightness);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toggleBrightness", "()V"));
		}
	}
}
