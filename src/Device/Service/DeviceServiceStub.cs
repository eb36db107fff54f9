/*
 * Managed binding of a Java Binder class that implements the device service interface. The class
 * handle and the asInterface method ID are looked up through JNI on first use, cached in static
 * fields and reused afterwards. AsInterface calls the Java static method and wraps the returned
 * reference as a managed object; AsBinder returns the instance itself. Every member of the
 * interface is left abstract, so a subclass supplies the whole service.
 */
using System;
using Android.Runtime;

namespace Device.Service {
	/// <summary>
	/// Binding of the AIDL stub device/service/IDeviceService$Stub: the Binder side of the device
	/// service. DeviceService is the service's own class, DeviceServiceStubInvoker wraps a remote one.
	/// </summary>
	[global::Android.Runtime.Register ("device/service/IDeviceService$Stub", DoNotGenerateAcw=true)]
	public abstract class DeviceServiceStub : global::Android.OS.Binder, global::Device.Service.IDeviceService {

		/// <summary>
		/// Cached JNI class reference; zero until class_ref first finds the class, which then
		/// stores it here through the ref argument.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass with a ref handle looks the class up only while the handle is zero and
				// otherwise returns the cached one.
				return JNIEnv.FindClass ("device/service/IDeviceService$Stub", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and managed type this binding
		/// wraps; the Java.Lang.Object base uses them to decide how member calls reach Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DeviceServiceStub); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object; transfer says how the wrapper
		/// treats the passed JNI reference.
		/// </summary>
		protected DeviceServiceStub (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// JNI method ID of the static asInterface, zero until AsInterface first fetches it.
		/// </summary>
		static IntPtr id_asInterface_Landroid_os_IBinder_;
		/// <summary>
		/// The service's interface for the binder ServiceManager.GetService returned.
		/// </summary>
		[Register ("asInterface", "(Landroid/os/IBinder;)Ldevice/service/IDeviceService;", "")]
		public static unsafe global::Device.Service.IDeviceService AsInterface (global::Android.OS.IBinder p0)
		{
			// Looked up lazily, so only the first call pays for GetStaticMethodID.
			if (id_asInterface_Landroid_os_IBinder_ == IntPtr.Zero)
				id_asInterface_Landroid_os_IBinder_ = JNIEnv.GetStaticMethodID (class_ref, "asInterface", "(Landroid/os/IBinder;)Ldevice/service/IDeviceService;");
			// One JNI argument slot, allocated on the stack for the single IBinder parameter.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The call returns a local JNI reference; TransferLocalRef hands it to GetObject,
			// which takes ownership of it and returns a managed IDeviceService wrapper.
			return global::Java.Lang.Object.GetObject<global::Device.Service.IDeviceService> (JNIEnv.CallStaticObjectMethod (class_ref, id_asInterface_Landroid_os_IBinder_, __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Returns the stub itself, since it already is a Binder.
		/// </summary>
		[Register ("asBinder", "()Landroid/os/IBinder;", "")]
		public virtual global::Android.OS.IBinder AsBinder ()
		{
			return this;
		}

		/// <summary>
		/// Each member below is abstract and implements a member of IDeviceService; those with a
		/// setter, such as AdbEnabled, GpsAntennaOperation and NavigationBarHide, are also
		/// writable.
		/// </summary>
		public abstract bool AdbEnabled { get; set; }
		public abstract string AndroidImageVersion { get; }
		public abstract string AndroidVersion { get; }
		public abstract string BackupBatteryStatus { get; }
		public abstract string BatterySerialNumber { get; }
		public abstract string BluetoothDriverVersion { get; }
		public abstract string BluetoothMacAddress { get; }
		public abstract int BluetoothStatus { get; }
		public abstract int BluetoothType { get; }
		public abstract string BootloaderImageVersion { get; }
		public abstract string BuildNumber { get; }
		public abstract int CameraType { get; }
		public abstract string ChargingBackupBatteryFromMainBatteryFlag { get; }
		public abstract string ChargingMainBatteryFromUsbFlag { get; }
		public abstract string CriticalBatteryWarningLevel { get; }
		public abstract string CustomerMfgStringData { get; }
		public abstract string DeviceName { get; }
		public abstract int DisplayType { get; }
		public abstract string Expansion3p3vPower { get; }
		public abstract string Expansion5vPower { get; }
		public abstract string ExpansionGpio { get; }
		public abstract int GpsAntennaOperation { get; set; }
		public abstract string GpsPower { get; }
		public abstract int GpsStatus { get; }
		public abstract int GpsType { get; }
		public abstract string HardwareRevision { get; }
		public abstract string KernelImageVersion { get; }
		public abstract string KernelVersion { get; }
		public abstract bool KeyboardBacklightEnabled { get; set; }
		public abstract int KeyboardType { get; }
		public abstract string LowBatteryWarningLevel { get; }
		public abstract string MainBatteryStatus { get; }
		public abstract int MajorNumber { get; }
		public abstract string ManufactureDate { get; }
		public abstract string Manufacturer { get; }
		public abstract string ModelName { get; }
		public abstract string ModelNumber { get; }
		public abstract int MsrType { get; }
		public abstract int NandType { get; }
		public abstract bool NavigationBarHide { get; set; }
		public abstract bool OnlyHardKeyboardEnabled { get; set; }
		public abstract string PartNumber { get; }
		public abstract int PhoneStatus { get; }
		public abstract int PhoneType { get; }
		public abstract string ProcessorInfo { get; }
		public abstract string RecoveryImageVersion { get; }
		public abstract string RfidFirmwareVersion { get; }
		public abstract string RfidSerialNumber { get; }
		public abstract int RfidType { get; }
		public abstract int ScannerType { get; }
		public abstract int SensorAccelerometerType { get; }
		public abstract int SensorCpuTemperatureType { get; }
		public abstract int SensorGyroscopeType { get; }
		public abstract int SensorLightType { get; }
		public abstract int SensorMagneticFieldType { get; }
		public abstract int SensorPressureType { get; }
		public abstract int SensorProximityType { get; }
		public abstract string SerialNumber { get; }
		public abstract string StyluspenMode { get; }
		public abstract string TouchFirmwareVersion { get; }
		public abstract int TouchType { get; }
		public abstract string WifiDriverVersion { get; }
		public abstract string WifiFirmwareVersion { get; }
		public abstract string WifiIpAddress { get; }
		public abstract string WifiMacAddress { get; }
		public abstract int WifiStatus { get; }
		public abstract int WifiType { get; }
		public abstract string XloaderImageVersion { get; }
		/// <summary>
		/// Manufacturing data has two forms: the byte array goes through GetCustomerMfgData and
		/// SetCustomerMfgData, the string through the CustomerMfgStringData property and
		/// SetCustomerMfgStringData.
		/// </summary>
		public abstract byte[] GetCustomerMfgData ();
		public abstract string GetModuleName (int p0);
		public abstract string GetRfidSamInfo (int p0);
		public abstract int GetScannerClass (int p0);
		public abstract string GetScannerClassName (int p0);
		public abstract string GetScannerName (int p0);
		public abstract void LockNow (bool p0);
		public abstract void Reboot (bool p0, string p1, bool p2);
		public abstract bool SetCustomerMfgData (byte[] p0);
		public abstract bool SetCustomerMfgStringData (string p0);
		public abstract void SetExpansion3p3vPower (bool p0);
		public abstract void SetExpansion5vPower (bool p0);
		public abstract void SetExpansionGpio (bool p0);
		public abstract void SetGpsPower (bool p0);
		public abstract void SetStyluspenMode (bool p0);
		public abstract void ToggleBrightness ();
	}
}
