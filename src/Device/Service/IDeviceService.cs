/*
 * Declares what the device service exposes over Binder: hardware and firmware details read as
 * strings or ints, a few read-write switches, and methods that act on the device such as locking,
 * rebooting, brightness and power of the expansion and GPS lines. As an IInterface it also carries
 * AsBinder; DeviceServiceStub is the abstract class that implements it.
 */
using System;
using Android.Runtime;

namespace Device.Service {
	/// <summary>
	/// Binding of the AIDL interface device/service/IDeviceService: the device's system service
	/// (hardware information, GPS power and antenna, navigation bar, manufacturing data).
	/// </summary>
	[global::Android.Runtime.Register ("device/service/IDeviceService", DoNotGenerateAcw=true)]
	public partial interface IDeviceService : global::Android.OS.IInterface {

		/// <summary>
		/// Five properties here have a setter: AdbEnabled, GpsAntennaOperation,
		/// KeyboardBacklightEnabled, NavigationBarHide and OnlyHardKeyboardEnabled; every other
		/// property is read-only.
		/// </summary>
		bool AdbEnabled { get; set; }
		string AndroidImageVersion { get; }
		string AndroidVersion { get; }
		string BackupBatteryStatus { get; }
		string BatterySerialNumber { get; }
		string BluetoothDriverVersion { get; }
		string BluetoothMacAddress { get; }
		int BluetoothStatus { get; }
		int BluetoothType { get; }
		string BootloaderImageVersion { get; }
		string BuildNumber { get; }
		int CameraType { get; }
		string ChargingBackupBatteryFromMainBatteryFlag { get; }
		string ChargingMainBatteryFromUsbFlag { get; }
		string CriticalBatteryWarningLevel { get; }
		string CustomerMfgStringData { get; }
		string DeviceName { get; }
		int DisplayType { get; }
		string Expansion3p3vPower { get; }
		string Expansion5vPower { get; }
		/// <summary>
		/// The expansion, GPS power and stylus pen values are read as strings here but written
		/// through bool methods such as SetExpansion3p3vPower, SetGpsPower and SetStyluspenMode, so
		/// the read form differs from the written one.
		/// </summary>
		string ExpansionGpio { get; }
		int GpsAntennaOperation { get; set; }
		string GpsPower { get; }
		int GpsStatus { get; }
		int GpsType { get; }
		string HardwareRevision { get; }
		string KernelImageVersion { get; }
		string KernelVersion { get; }
		bool KeyboardBacklightEnabled { get; set; }
		int KeyboardType { get; }
		string LowBatteryWarningLevel { get; }
		string MainBatteryStatus { get; }
		int MajorNumber { get; }
		string ManufactureDate { get; }
		string Manufacturer { get; }
		string ModelName { get; }
		string ModelNumber { get; }
		int MsrType { get; }
		int NandType { get; }
		bool NavigationBarHide { get; set; }
		bool OnlyHardKeyboardEnabled { get; set; }
		string PartNumber { get; }
		int PhoneStatus { get; }
		int PhoneType { get; }
		string ProcessorInfo { get; }
		string RecoveryImageVersion { get; }
		string RfidFirmwareVersion { get; }
		string RfidSerialNumber { get; }
		int RfidType { get; }
		int ScannerType { get; }
		int SensorAccelerometerType { get; }
		int SensorCpuTemperatureType { get; }
		int SensorGyroscopeType { get; }
		int SensorLightType { get; }
		int SensorMagneticFieldType { get; }
		int SensorPressureType { get; }
		int SensorProximityType { get; }
		string SerialNumber { get; }
		string StyluspenMode { get; }
		string TouchFirmwareVersion { get; }
		int TouchType { get; }
		string WifiDriverVersion { get; }
		string WifiFirmwareVersion { get; }
		string WifiIpAddress { get; }
		string WifiMacAddress { get; }
		int WifiStatus { get; }
		int WifiType { get; }
		string XloaderImageVersion { get; }
		byte[] GetCustomerMfgData ();
		/// <summary>
		/// These lookups each take an int argument p0 and return a name, an info string or a class
		/// number for it.
		/// </summary>
		string GetModuleName (int p0);
		string GetRfidSamInfo (int p0);
		int GetScannerClass (int p0);
		string GetScannerClassName (int p0);
		string GetScannerName (int p0);
		void LockNow (bool p0);
		void Reboot (bool p0, string p1, bool p2);
		bool SetCustomerMfgData (byte[] p0);
		bool SetCustomerMfgStringData (string p0);
		void SetExpansion3p3vPower (bool p0);
		void SetExpansion5vPower (bool p0);
		void SetExpansionGpio (bool p0);
		void SetGpsPower (bool p0);
		void SetStyluspenMode (bool p0);
		void ToggleBrightness ();
	}
}
