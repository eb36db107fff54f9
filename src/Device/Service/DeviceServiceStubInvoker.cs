using System;
using Android.Runtime;

namespace Device.Service {
	// The IDeviceService$Stub interface is abstract, an invoker is required.

	[global::Android.Runtime.Register ("device/service/IDeviceService$Stub", DoNotGenerateAcw=true)]
	internal class DeviceServiceStubInvoker : DeviceServiceStub {
		/// <summary>
		/// This constructor is used when the runtime wraps an existing Java object. The transfer
		/// argument says whether this wrapper takes over the given JNI reference, copies it, or
		/// borrows it.
		/// </summary>
		public DeviceServiceStubInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// ThresholdType names this invoker type. The Java.Lang.Object base uses it to tell a
		/// managed subclass from this invoker when deciding how to dispatch calls.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (DeviceServiceStubInvoker); }
		}

		/// <summary>
		/// Each static ID field is shared by all instances and starts at zero. Zero means the
		/// method has not been looked up yet.
		/// </summary>
		static IntPtr id_getAdbEnabled;
		/// <summary>
		/// Setter IDs are kept apart from getter IDs because each Java method has its own ID. The
		/// _Z suffix records the boolean parameter in the signature.
		/// </summary>
		static IntPtr id_setAdbEnabled_Z;
		public unsafe override bool AdbEnabled {
			// This method was auto-generated. It is bound by a Java property
			// that includes both a getter and a setter, from which a single
			// name is inferred.
			[Register ("getAdbEnabled", "()Z", "GetGetAdbEnabledHandler")]
			get {
				// The method ID is looked up once, on first use, and cached in a static field for
				// all later calls. The lookup uses class_ref, so the name and signature must match
				// the Java declaration exactly, or GetMethodID fails. The same pattern is used by
				// every member below.
				if (id_getAdbEnabled == IntPtr.Zero)
					id_getAdbEnabled = JNIEnv.GetMethodID (class_ref, "getAdbEnabled", "()Z");
				// The call goes through Handle, the JNI reference of the wrapped Java object. It
				// dispatches virtually, so the concrete Java subclass's implementation runs.
				return JNIEnv.CallBooleanMethod (Handle, id_getAdbEnabled);
			}
			[Register ("setAdbEnabled", "(Z)V", "GetSetAdbEnabled_ZHandler")]
			set {
				// The setter looks up its own ID the first time it is used. Reading the property
				// does not prepare the setter, and setting it does not prepare the getter.
				if (id_setAdbEnabled_Z == IntPtr.Zero)
					id_setAdbEnabled_Z = JNIEnv.GetMethodID (class_ref, "setAdbEnabled", "(Z)V");
				// stackalloc places the single JNI argument on the stack. It is valid only for
				// this call and needs no freeing, which is why these members are unsafe.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setAdbEnabled_Z, __args);
			}
		}

		static IntPtr id_getAndroidImageVersion;
		public override unsafe string AndroidImageVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getAndroidImageVersion", "()Ljava/lang/String;", "GetGetAndroidImageVersionHandler")]
			get {
				if (id_getAndroidImageVersion == IntPtr.Zero)
					id_getAndroidImageVersion = JNIEnv.GetMethodID (class_ref, "getAndroidImageVersion", "()Ljava/lang/String;");
				// TransferLocalRef gives the returned local reference to GetString, which converts
				// it to a managed string and releases it. A Java null result becomes a managed
				// null. This rule applies to every string getter in this class.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getAndroidImageVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getAndroidVersion;
		public override unsafe string AndroidVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getAndroidVersion", "()Ljava/lang/String;", "GetGetAndroidVersionHandler")]
			get {
				if (id_getAndroidVersion == IntPtr.Zero)
					id_getAndroidVersion = JNIEnv.GetMethodID (class_ref, "getAndroidVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getAndroidVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBackupBatteryStatus;
		public override unsafe string BackupBatteryStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBackupBatteryStatus", "()Ljava/lang/String;", "GetGetBackupBatteryStatusHandler")]
			get {
				if (id_getBackupBatteryStatus == IntPtr.Zero)
					id_getBackupBatteryStatus = JNIEnv.GetMethodID (class_ref, "getBackupBatteryStatus", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBackupBatteryStatus), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBatterySerialNumber;
		public override unsafe string BatterySerialNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBatterySerialNumber", "()Ljava/lang/String;", "GetGetBatterySerialNumberHandler")]
			get {
				if (id_getBatterySerialNumber == IntPtr.Zero)
					id_getBatterySerialNumber = JNIEnv.GetMethodID (class_ref, "getBatterySerialNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBatterySerialNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBluetoothDriverVersion;
		public override unsafe string BluetoothDriverVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBluetoothDriverVersion", "()Ljava/lang/String;", "GetGetBluetoothDriverVersionHandler")]
			get {
				if (id_getBluetoothDriverVersion == IntPtr.Zero)
					id_getBluetoothDriverVersion = JNIEnv.GetMethodID (class_ref, "getBluetoothDriverVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBluetoothDriverVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBluetoothMacAddress;
		public override unsafe string BluetoothMacAddress {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBluetoothMacAddress", "()Ljava/lang/String;", "GetGetBluetoothMacAddressHandler")]
			get {
				if (id_getBluetoothMacAddress == IntPtr.Zero)
					id_getBluetoothMacAddress = JNIEnv.GetMethodID (class_ref, "getBluetoothMacAddress", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBluetoothMacAddress), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBluetoothStatus;
		/// <summary>
		/// The int is returned as the service reports it. Its meaning is defined on the Java side,
		/// and this binding does not check or map the value.
		/// </summary>
		public override unsafe int BluetoothStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBluetoothStatus", "()I", "GetGetBluetoothStatusHandler")]
			get {
				if (id_getBluetoothStatus == IntPtr.Zero)
					id_getBluetoothStatus = JNIEnv.GetMethodID (class_ref, "getBluetoothStatus", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getBluetoothStatus);
			}
		}

		static IntPtr id_getBluetoothType;
		public override unsafe int BluetoothType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBluetoothType", "()I", "GetGetBluetoothTypeHandler")]
			get {
				if (id_getBluetoothType == IntPtr.Zero)
					id_getBluetoothType = JNIEnv.GetMethodID (class_ref, "getBluetoothType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getBluetoothType);
			}
		}

		static IntPtr id_getBootloaderImageVersion;
		public override unsafe string BootloaderImageVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBootloaderImageVersion", "()Ljava/lang/String;", "GetGetBootloaderImageVersionHandler")]
			get {
				if (id_getBootloaderImageVersion == IntPtr.Zero)
					id_getBootloaderImageVersion = JNIEnv.GetMethodID (class_ref, "getBootloaderImageVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBootloaderImageVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getBuildNumber;
		public override unsafe string BuildNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getBuildNumber", "()Ljava/lang/String;", "GetGetBuildNumberHandler")]
			get {
				if (id_getBuildNumber == IntPtr.Zero)
					id_getBuildNumber = JNIEnv.GetMethodID (class_ref, "getBuildNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBuildNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCameraType;
		public override unsafe int CameraType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getCameraType", "()I", "GetGetCameraTypeHandler")]
			get {
				if (id_getCameraType == IntPtr.Zero)
					id_getCameraType = JNIEnv.GetMethodID (class_ref, "getCameraType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getCameraType);
			}
		}

		static IntPtr id_getChargingBackupBatteryFromMainBatteryFlag;
		public override unsafe string ChargingBackupBatteryFromMainBatteryFlag {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getChargingBackupBatteryFromMainBatteryFlag", "()Ljava/lang/String;", "GetGetChargingBackupBatteryFromMainBatteryFlagHandler")]
			get {
				if (id_getChargingBackupBatteryFromMainBatteryFlag == IntPtr.Zero)
					id_getChargingBackupBatteryFromMainBatteryFlag = JNIEnv.GetMethodID (class_ref, "getChargingBackupBatteryFromMainBatteryFlag", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getChargingBackupBatteryFromMainBatteryFlag), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getChargingMainBatteryFromUsbFlag;
		public override unsafe string ChargingMainBatteryFromUsbFlag {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getChargingMainBatteryFromUsbFlag", "()Ljava/lang/String;", "GetGetChargingMainBatteryFromUsbFlagHandler")]
			get {
				if (id_getChargingMainBatteryFromUsbFlag == IntPtr.Zero)
					id_getChargingMainBatteryFromUsbFlag = JNIEnv.GetMethodID (class_ref, "getChargingMainBatteryFromUsbFlag", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getChargingMainBatteryFromUsbFlag), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCriticalBatteryWarningLevel;
		public override unsafe string CriticalBatteryWarningLevel {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getCriticalBatteryWarningLevel", "()Ljava/lang/String;", "GetGetCriticalBatteryWarningLevelHandler")]
			get {
				if (id_getCriticalBatteryWarningLevel == IntPtr.Zero)
					id_getCriticalBatteryWarningLevel = JNIEnv.GetMethodID (class_ref, "getCriticalBatteryWarningLevel", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getCriticalBatteryWarningLevel), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCustomerMfgStringData;
		public override unsafe string CustomerMfgStringData {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getCustomerMfgStringData", "()Ljava/lang/String;", "GetGetCustomerMfgStringDataHandler")]
			get {
				if (id_getCustomerMfgStringData == IntPtr.Zero)
					id_getCustomerMfgStringData = JNIEnv.GetMethodID (class_ref, "getCustomerMfgStringData", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getCustomerMfgStringData), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getDeviceName;
		public override unsafe string DeviceName {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getDeviceName", "()Ljava/lang/String;", "GetGetDeviceNameHandler")]
			get {
				if (id_getDeviceName == IntPtr.Zero)
					id_getDeviceName = JNIEnv.GetMethodID (class_ref, "getDeviceName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDeviceName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getDisplayType;
		public override unsafe int DisplayType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getDisplayType", "()I", "GetGetDisplayTypeHandler")]
			get {
				if (id_getDisplayType == IntPtr.Zero)
					id_getDisplayType = JNIEnv.GetMethodID (class_ref, "getDisplayType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getDisplayType);
			}
		}

		static IntPtr id_getExpansion3p3vPower;
		public override unsafe string Expansion3p3vPower {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getExpansion3p3vPower", "()Ljava/lang/String;", "GetGetExpansion3p3vPowerHandler")]
			get {
				if (id_getExpansion3p3vPower == IntPtr.Zero)
					id_getExpansion3p3vPower = JNIEnv.GetMethodID (class_ref, "getExpansion3p3vPower", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExpansion3p3vPower), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getExpansion5vPower;
		public override unsafe string Expansion5vPower {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getExpansion5vPower", "()Ljava/lang/String;", "GetGetExpansion5vPowerHandler")]
			get {
				if (id_getExpansion5vPower == IntPtr.Zero)
					id_getExpansion5vPower = JNIEnv.GetMethodID (class_ref, "getExpansion5vPower", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExpansion5vPower), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getExpansionGpio;
		public override unsafe string ExpansionGpio {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getExpansionGpio", "()Ljava/lang/String;", "GetGetExpansionGpioHandler")]
			get {
				if (id_getExpansionGpio == IntPtr.Zero)
					id_getExpansionGpio = JNIEnv.GetMethodID (class_ref, "getExpansionGpio", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExpansionGpio), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getGpsAntennaOperation;
		static IntPtr id_setGpsAntennaOperation_I;
		/// <summary>
		/// The value is passed straight to the Java setter as an int, with no range check on this
		/// side.
		/// </summary>
		public unsafe override int GpsAntennaOperation {
			// This method was auto-generated. It is bound by a Java property
			// that includes both a getter and a setter, from which a single
			// name is inferred.
			[Register ("getGpsAntennaOperation", "()I", "GetGetGpsAntennaOperationHandler")]
			get {
				if (id_getGpsAntennaOperation == IntPtr.Zero)
					id_getGpsAntennaOperation = JNIEnv.GetMethodID (class_ref, "getGpsAntennaOperation", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getGpsAntennaOperation);
			}
			[Register ("setGpsAntennaOperation", "(I)V", "GetSetGpsAntennaOperation_IHandler")]
			set {
				if (id_setGpsAntennaOperation_I == IntPtr.Zero)
					id_setGpsAntennaOperation_I = JNIEnv.GetMethodID (class_ref, "setGpsAntennaOperation", "(I)V");
				JValue* __args = stackalloc JValue [1];
				// JValue(int) stores the value as a jint, matching "(I)V".
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setGpsAntennaOperation_I, __args);
			}
		}

		static IntPtr id_getGpsPower;
		public override unsafe string GpsPower {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getGpsPower", "()Ljava/lang/String;", "GetGetGpsPowerHandler")]
			get {
				if (id_getGpsPower == IntPtr.Zero)
					id_getGpsPower = JNIEnv.GetMethodID (class_ref, "getGpsPower", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getGpsPower), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getGpsStatus;
		public override unsafe int GpsStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getGpsStatus", "()I", "GetGetGpsStatusHandler")]
			get {
				if (id_getGpsStatus == IntPtr.Zero)
					id_getGpsStatus = JNIEnv.GetMethodID (class_ref, "getGpsStatus", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getGpsStatus);
			}
		}

		static IntPtr id_getGpsType;
		public override unsafe int GpsType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getGpsType", "()I", "GetGetGpsTypeHandler")]
			get {
				if (id_getGpsType == IntPtr.Zero)
					id_getGpsType = JNIEnv.GetMethodID (class_ref, "getGpsType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getGpsType);
			}
		}

		static IntPtr id_getHardwareRevision;
		public override unsafe string HardwareRevision {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getHardwareRevision", "()Ljava/lang/String;", "GetGetHardwareRevisionHandler")]
			get {
				if (id_getHardwareRevision == IntPtr.Zero)
					id_getHardwareRevision = JNIEnv.GetMethodID (class_ref, "getHardwareRevision", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getHardwareRevision), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getKernelImageVersion;
		public override unsafe string KernelImageVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getKernelImageVersion", "()Ljava/lang/String;", "GetGetKernelImageVersionHandler")]
			get {
				if (id_getKernelImageVersion == IntPtr.Zero)
					id_getKernelImageVersion = JNIEnv.GetMethodID (class_ref, "getKernelImageVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getKernelImageVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getKernelVersion;
		public override unsafe string KernelVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getKernelVersion", "()Ljava/lang/String;", "GetGetKernelVersionHandler")]
			get {
				if (id_getKernelVersion == IntPtr.Zero)
					id_getKernelVersion = JNIEnv.GetMethodID (class_ref, "getKernelVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getKernelVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getKeyboardBacklightEnabled;
		static IntPtr id_setKeyboardBacklightEnabled_Z;
		public unsafe override bool KeyboardBacklightEnabled {
			// This method was auto-generated. It is bound by a Java property
			// that includes both a getter and a setter, from which a single
			// name is inferred.
			[Register ("getKeyboardBacklightEnabled", "()Z", "GetGetKeyboardBacklightEnabledHandler")]
			get {
				if (id_getKeyboardBacklightEnabled == IntPtr.Zero)
					id_getKeyboardBacklightEnabled = JNIEnv.GetMethodID (class_ref, "getKeyboardBacklightEnabled", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_getKeyboardBacklightEnabled);
			}
			[Register ("setKeyboardBacklightEnabled", "(Z)V", "GetSetKeyboardBacklightEnabled_ZHandler")]
			set {
				if (id_setKeyboardBacklightEnabled_Z == IntPtr.Zero)
					id_setKeyboardBacklightEnabled_Z = JNIEnv.GetMethodID (class_ref, "setKeyboardBacklightEnabled", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setKeyboardBacklightEnabled_Z, __args);
			}
		}

		static IntPtr id_getKeyboardType;
		public override unsafe int KeyboardType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getKeyboardType", "()I", "GetGetKeyboardTypeHandler")]
			get {
				if (id_getKeyboardType == IntPtr.Zero)
					id_getKeyboardType = JNIEnv.GetMethodID (class_ref, "getKeyboardType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getKeyboardType);
			}
		}

		static IntPtr id_getLowBatteryWarningLevel;
		public override unsafe string LowBatteryWarningLevel {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getLowBatteryWarningLevel", "()Ljava/lang/String;", "GetGetLowBatteryWarningLevelHandler")]
			get {
				if (id_getLowBatteryWarningLevel == IntPtr.Zero)
					id_getLowBatteryWarningLevel = JNIEnv.GetMethodID (class_ref, "getLowBatteryWarningLevel", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getLowBatteryWarningLevel), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getMainBatteryStatus;
		public override unsafe string MainBatteryStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getMainBatteryStatus", "()Ljava/lang/String;", "GetGetMainBatteryStatusHandler")]
			get {
				if (id_getMainBatteryStatus == IntPtr.Zero)
					id_getMainBatteryStatus = JNIEnv.GetMethodID (class_ref, "getMainBatteryStatus", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getMainBatteryStatus), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getMajorNumber;
		public override unsafe int MajorNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getMajorNumber", "()I", "GetGetMajorNumberHandler")]
			get {
				if (id_getMajorNumber == IntPtr.Zero)
					id_getMajorNumber = JNIEnv.GetMethodID (class_ref, "getMajorNumber", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getMajorNumber);
			}
		}

		static IntPtr id_getManufactureDate;
		public override unsafe string ManufactureDate {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getManufactureDate", "()Ljava/lang/String;", "GetGetManufactureDateHandler")]
			get {
				if (id_getManufactureDate == IntPtr.Zero)
					id_getManufactureDate = JNIEnv.GetMethodID (class_ref, "getManufactureDate", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getManufactureDate), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getManufacturer;
		public override unsafe string Manufacturer {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getManufacturer", "()Ljava/lang/String;", "GetGetManufacturerHandler")]
			get {
				if (id_getManufacturer == IntPtr.Zero)
					id_getManufacturer = JNIEnv.GetMethodID (class_ref, "getManufacturer", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getManufacturer), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getModelName;
		public override unsafe string ModelName {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getModelName", "()Ljava/lang/String;", "GetGetModelNameHandler")]
			get {
				if (id_getModelName == IntPtr.Zero)
					id_getModelName = JNIEnv.GetMethodID (class_ref, "getModelName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getModelName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getModelNumber;
		public override unsafe string ModelNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getModelNumber", "()Ljava/lang/String;", "GetGetModelNumberHandler")]
			get {
				if (id_getModelNumber == IntPtr.Zero)
					id_getModelNumber = JNIEnv.GetMethodID (class_ref, "getModelNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getModelNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getMsrType;
		public override unsafe int MsrType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getMsrType", "()I", "GetGetMsrTypeHandler")]
			get {
				if (id_getMsrType == IntPtr.Zero)
					id_getMsrType = JNIEnv.GetMethodID (class_ref, "getMsrType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getMsrType);
			}
		}

		static IntPtr id_getNandType;
		public override unsafe int NandType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getNandType", "()I", "GetGetNandTypeHandler")]
			get {
				if (id_getNandType == IntPtr.Zero)
					id_getNandType = JNIEnv.GetMethodID (class_ref, "getNandType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getNandType);
			}
		}

		static IntPtr id_getNavigationBarHide;
		static IntPtr id_setNavigationBarHide_Z;
		public unsafe override bool NavigationBarHide {
			// This method was auto-generated. It is bound by a Java property
			// that includes both a getter and a setter, from which a single
			// name is inferred.
			[Register ("getNavigationBarHide", "()Z", "GetGetNavigationBarHideHandler")]
			get {
				if (id_getNavigationBarHide == IntPtr.Zero)
					id_getNavigationBarHide = JNIEnv.GetMethodID (class_ref, "getNavigationBarHide", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_getNavigationBarHide);
			}
			[Register ("setNavigationBarHide", "(Z)V", "GetSetNavigationBarHide_ZHandler")]
			set {
				if (id_setNavigationBarHide_Z == IntPtr.Zero)
					id_setNavigationBarHide_Z = JNIEnv.GetMethodID (class_ref, "setNavigationBarHide", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setNavigationBarHide_Z, __args);
			}
		}

		static IntPtr id_getOnlyHardKeyboardEnabled;
		static IntPtr id_setOnlyHardKeyboardEnabled_Z;
		public unsafe override bool OnlyHardKeyboardEnabled {
			// This method was auto-generated. It is bound by a Java property
			// that includes both a getter and a setter, from which a single
			// name is inferred.
			[Register ("getOnlyHardKeyboardEnabled", "()Z", "GetGetOnlyHardKeyboardEnabledHandler")]
			get {
				if (id_getOnlyHardKeyboardEnabled == IntPtr.Zero)
					id_getOnlyHardKeyboardEnabled = JNIEnv.GetMethodID (class_ref, "getOnlyHardKeyboardEnabled", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_getOnlyHardKeyboardEnabled);
			}
			[Register ("setOnlyHardKeyboardEnabled", "(Z)V", "GetSetOnlyHardKeyboardEnabled_ZHandler")]
			set {
				if (id_setOnlyHardKeyboardEnabled_Z == IntPtr.Zero)
					id_setOnlyHardKeyboardEnabled_Z = JNIEnv.GetMethodID (class_ref, "setOnlyHardKeyboardEnabled", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setOnlyHardKeyboardEnabled_Z, __args);
			}
		}

		static IntPtr id_getPartNumber;
		public override unsafe string PartNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getPartNumber", "()Ljava/lang/String;", "GetGetPartNumberHandler")]
			get {
				if (id_getPartNumber == IntPtr.Zero)
					id_getPartNumber = JNIEnv.GetMethodID (class_ref, "getPartNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPartNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getPhoneStatus;
		public override unsafe int PhoneStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getPhoneStatus", "()I", "GetGetPhoneStatusHandler")]
			get {
				if (id_getPhoneStatus == IntPtr.Zero)
					id_getPhoneStatus = JNIEnv.GetMethodID (class_ref, "getPhoneStatus", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getPhoneStatus);
			}
		}

		static IntPtr id_getPhoneType;
		public override unsafe int PhoneType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getPhoneType", "()I", "GetGetPhoneTypeHandler")]
			get {
				if (id_getPhoneType == IntPtr.Zero)
					id_getPhoneType = JNIEnv.GetMethodID (class_ref, "getPhoneType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getPhoneType);
			}
		}

		static IntPtr id_getProcessorInfo;
		public override unsafe string ProcessorInfo {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getProcessorInfo", "()Ljava/lang/String;", "GetGetProcessorInfoHandler")]
			get {
				if (id_getProcessorInfo == IntPtr.Zero)
					id_getProcessorInfo = JNIEnv.GetMethodID (class_ref, "getProcessorInfo", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getProcessorInfo), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getRecoveryImageVersion;
		public override unsafe string RecoveryImageVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getRecoveryImageVersion", "()Ljava/lang/String;", "GetGetRecoveryImageVersionHandler")]
			get {
				if (id_getRecoveryImageVersion == IntPtr.Zero)
					id_getRecoveryImageVersion = JNIEnv.GetMethodID (class_ref, "getRecoveryImageVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRecoveryImageVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getRfidFirmwareVersion;
		public override unsafe string RfidFirmwareVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getRfidFirmwareVersion", "()Ljava/lang/String;", "GetGetRfidFirmwareVersionHandler")]
			get {
				if (id_getRfidFirmwareVersion == IntPtr.Zero)
					id_getRfidFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getRfidFirmwareVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRfidFirmwareVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getRfidSerialNumber;
		public override unsafe string RfidSerialNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getRfidSerialNumber", "()Ljava/lang/String;", "GetGetRfidSerialNumberHandler")]
			get {
				if (id_getRfidSerialNumber == IntPtr.Zero)
					id_getRfidSerialNumber = JNIEnv.GetMethodID (class_ref, "getRfidSerialNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRfidSerialNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getRfidType;
		public override unsafe int RfidType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getRfidType", "()I", "GetGetRfidTypeHandler")]
			get {
				if (id_getRfidType == IntPtr.Zero)
					id_getRfidType = JNIEnv.GetMethodID (class_ref, "getRfidType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getRfidType);
			}
		}

		static IntPtr id_getScannerType;
		public override unsafe int ScannerType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getScannerType", "()I", "GetGetScannerTypeHandler")]
			get {
				if (id_getScannerType == IntPtr.Zero)
					id_getScannerType = JNIEnv.GetMethodID (class_ref, "getScannerType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getScannerType);
			}
		}

		static IntPtr id_getSensorAccelerometerType;
		public override unsafe int SensorAccelerometerType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorAccelerometerType", "()I", "GetGetSensorAccelerometerTypeHandler")]
			get {
				if (id_getSensorAccelerometerType == IntPtr.Zero)
					id_getSensorAccelerometerType = JNIEnv.GetMethodID (class_ref, "getSensorAccelerometerType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorAccelerometerType);
			}
		}

		static IntPtr id_getSensorCpuTemperatureType;
		public override unsafe int SensorCpuTemperatureType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorCpuTemperatureType", "()I", "GetGetSensorCpuTemperatureTypeHandler")]
			get {
				if (id_getSensorCpuTemperatureType == IntPtr.Zero)
					id_getSensorCpuTemperatureType = JNIEnv.GetMethodID (class_ref, "getSensorCpuTemperatureType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorCpuTemperatureType);
			}
		}

		static IntPtr id_getSensorGyroscopeType;
		public override unsafe int SensorGyroscopeType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorGyroscopeType", "()I", "GetGetSensorGyroscopeTypeHandler")]
			get {
				if (id_getSensorGyroscopeType == IntPtr.Zero)
					id_getSensorGyroscopeType = JNIEnv.GetMethodID (class_ref, "getSensorGyroscopeType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorGyroscopeType);
			}
		}

		static IntPtr id_getSensorLightType;
		public override unsafe int SensorLightType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorLightType", "()I", "GetGetSensorLightTypeHandler")]
			get {
				if (id_getSensorLightType == IntPtr.Zero)
					id_getSensorLightType = JNIEnv.GetMethodID (class_ref, "getSensorLightType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorLightType);
			}
		}

		static IntPtr id_getSensorMagneticFieldType;
		public override unsafe int SensorMagneticFieldType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorMagneticFieldType", "()I", "GetGetSensorMagneticFieldTypeHandler")]
			get {
				if (id_getSensorMagneticFieldType == IntPtr.Zero)
					id_getSensorMagneticFieldType = JNIEnv.GetMethodID (class_ref, "getSensorMagneticFieldType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorMagneticFieldType);
			}
		}

		static IntPtr id_getSensorPressureType;
		public override unsafe int SensorPressureType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorPressureType", "()I", "GetGetSensorPressureTypeHandler")]
			get {
				if (id_getSensorPressureType == IntPtr.Zero)
					id_getSensorPressureType = JNIEnv.GetMethodID (class_ref, "getSensorPressureType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorPressureType);
			}
		}

		static IntPtr id_getSensorProximityType;
		public override unsafe int SensorProximityType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSensorProximityType", "()I", "GetGetSensorProximityTypeHandler")]
			get {
				if (id_getSensorProximityType == IntPtr.Zero)
					id_getSensorProximityType = JNIEnv.GetMethodID (class_ref, "getSensorProximityType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getSensorProximityType);
			}
		}

		static IntPtr id_getSerialNumber;
		public override unsafe string SerialNumber {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getSerialNumber", "()Ljava/lang/String;", "GetGetSerialNumberHandler")]
			get {
				if (id_getSerialNumber == IntPtr.Zero)
					id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getStyluspenMode;
		public override unsafe string StyluspenMode {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getStyluspenMode", "()Ljava/lang/String;", "GetGetStyluspenModeHandler")]
			get {
				if (id_getStyluspenMode == IntPtr.Zero)
					id_getStyluspenMode = JNIEnv.GetMethodID (class_ref, "getStyluspenMode", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getStyluspenMode), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getTouchFirmwareVersion;
		public override unsafe string TouchFirmwareVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getTouchFirmwareVersion", "()Ljava/lang/String;", "GetGetTouchFirmwareVersionHandler")]
			get {
				if (id_getTouchFirmwareVersion == IntPtr.Zero)
					id_getTouchFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getTouchFirmwareVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getTouchFirmwareVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getTouchType;
		public override unsafe int TouchType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getTouchType", "()I", "GetGetTouchTypeHandler")]
			get {
				if (id_getTouchType == IntPtr.Zero)
					id_getTouchType = JNIEnv.GetMethodID (class_ref, "getTouchType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getTouchType);
			}
		}

		static IntPtr id_getWifiDriverVersion;
		public override unsafe string WifiDriverVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiDriverVersion", "()Ljava/lang/String;", "GetGetWifiDriverVersionHandler")]
			get {
				if (id_getWifiDriverVersion == IntPtr.Zero)
					id_getWifiDriverVersion = JNIEnv.GetMethodID (class_ref, "getWifiDriverVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getWifiDriverVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getWifiFirmwareVersion;
		public override unsafe string WifiFirmwareVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiFirmwareVersion", "()Ljava/lang/String;", "GetGetWifiFirmwareVersionHandler")]
			get {
				if (id_getWifiFirmwareVersion == IntPtr.Zero)
					id_getWifiFirmwareVersion = JNIEnv.GetMethodID (class_ref, "getWifiFirmwareVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getWifiFirmwareVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getWifiIpAddress;
		public override unsafe string WifiIpAddress {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiIpAddress", "()Ljava/lang/String;", "GetGetWifiIpAddressHandler")]
			get {
				if (id_getWifiIpAddress == IntPtr.Zero)
					id_getWifiIpAddress = JNIEnv.GetMethodID (class_ref, "getWifiIpAddress", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getWifiIpAddress), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getWifiMacAddress;
		public override unsafe string WifiMacAddress {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiMacAddress", "()Ljava/lang/String;", "GetGetWifiMacAddressHandler")]
			get {
				if (id_getWifiMacAddress == IntPtr.Zero)
					id_getWifiMacAddress = JNIEnv.GetMethodID (class_ref, "getWifiMacAddress", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getWifiMacAddress), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getWifiStatus;
		public override unsafe int WifiStatus {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiStatus", "()I", "GetGetWifiStatusHandler")]
			get {
				if (id_getWifiStatus == IntPtr.Zero)
					id_getWifiStatus = JNIEnv.GetMethodID (class_ref, "getWifiStatus", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getWifiStatus);
			}
		}

		static IntPtr id_getWifiType;
		public override unsafe int WifiType {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getWifiType", "()I", "GetGetWifiTypeHandler")]
			get {
				if (id_getWifiType == IntPtr.Zero)
					id_getWifiType = JNIEnv.GetMethodID (class_ref, "getWifiType", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getWifiType);
			}
		}

		static IntPtr id_getXloaderImageVersion;
		public override unsafe string XloaderImageVersion {
			// This method was auto-generated. It is bound by a Java property
			// that includes only a getter, from which a name is inferred.
			[Register ("getXloaderImageVersion", "()Ljava/lang/String;", "GetGetXloaderImageVersionHandler")]
			get {
				if (id_getXloaderImageVersion == IntPtr.Zero)
					id_getXloaderImageVersion = JNIEnv.GetMethodID (class_ref, "getXloaderImageVersion", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getXloaderImageVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCustomerMfgData;
		[Register ("getCustomerMfgData", "()[B", "GetGetCustomerMfgDataHandler")]
		public unsafe override byte[] GetCustomerMfgData ()
		{
			if (id_getCustomerMfgData == IntPtr.Zero)
				id_getCustomerMfgData = JNIEnv.GetMethodID (class_ref, "getCustomerMfgData", "()[B");
			// CallObjectMethod returns a local reference to a Java byte array. TransferLocalRef
			// hands that reference to GetArray, which copies the elements into a new managed
			// byte[] and releases the reference. Do not delete it again here.
			return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_getCustomerMfgData), JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		static IntPtr id_getModuleName_I;
		[Register ("getModuleName", "(I)Ljava/lang/String;", "GetGetModuleName_IHandler")]
		public unsafe override string GetModuleName (int p0)
		{
			if (id_getModuleName_I == IntPtr.Zero)
				id_getModuleName_I = JNIEnv.GetMethodID (class_ref, "getModuleName", "(I)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The returned Java string is handed to GetString with TransferLocalRef, so this
			// method never owns a reference past the return.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getModuleName_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_getRfidSamInfo_I;
		[Register ("getRfidSamInfo", "(I)Ljava/lang/String;", "GetGetRfidSamInfo_IHandler")]
		public unsafe override string GetRfidSamInfo (int p0)
		{
			if (id_getRfidSamInfo_I == IntPtr.Zero)
				id_getRfidSamInfo_I = JNIEnv.GetMethodID (class_ref, "getRfidSamInfo", "(I)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRfidSamInfo_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_getScannerClass_I;
		[Register ("getScannerClass", "(I)I", "GetGetScannerClass_IHandler")]
		public unsafe override int GetScannerClass (int p0)
		{
			if (id_getScannerClass_I == IntPtr.Zero)
				id_getScannerClass_I = JNIEnv.GetMethodID (class_ref, "getScannerClass", "(I)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.CallIntMethod  (Handle, id_getScannerClass_I, __args);
		}

		static IntPtr id_getScannerClassName_I;
		[Register ("getScannerClassName", "(I)Ljava/lang/String;", "GetGetScannerClassName_IHandler")]
		public unsafe override string GetScannerClassName (int p0)
		{
			if (id_getScannerClassName_I == IntPtr.Zero)
				id_getScannerClassName_I = JNIEnv.GetMethodID (class_ref, "getScannerClassName", "(I)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getScannerClassName_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_getScannerName_I;
		[Register ("getScannerName", "(I)Ljava/lang/String;", "GetGetScannerName_IHandler")]
		public unsafe override string GetScannerName (int p0)
		{
			if (id_getScannerName_I == IntPtr.Zero)
				id_getScannerName_I = JNIEnv.GetMethodID (class_ref, "getScannerName", "(I)Ljava/lang/String;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getScannerName_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_lockNow_Z;
		[Register ("lockNow", "(Z)V", "GetLockNow_ZHandler")]
		public unsafe override void LockNow (bool p0)
		{
			if (id_lockNow_Z == IntPtr.Zero)
				id_lockNow_Z = JNIEnv.GetMethodID (class_ref, "lockNow", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_lockNow_Z, __args);
		}

		static IntPtr id_reboot_ZLjava_lang_String_Z;
		[Register ("reboot", "(ZLjava/lang/String;Z)V", "GetReboot_ZLjava_lang_String_ZHandler")]
		public unsafe override void Reboot (bool p0, string p1, bool p2)
		{
			if (id_reboot_ZLjava_lang_String_Z == IntPtr.Zero)
				id_reboot_ZLjava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "reboot", "(ZLjava/lang/String;Z)V");
			// The managed string becomes a new JNI local reference. It must stay alive until
			// CallVoidMethod returns, because the argument block only holds the raw handle.
			IntPtr __jnew0 = JNIEnv.NewString (p1);
			// Three slots match the three parameters in the signature "(ZLjava/lang/String;Z)V",
			// in that order: boolean, String, boolean. Changing the order here without changing
			// the signature would pass values to the wrong parameters.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (__jnew0);
			// The third slot holds p2. JValue(bool) converts it to a jboolean, as the "Z"
			// requires.
			__args [2] = new JValue (p2);
			try {
				JNIEnv.CallVoidMethod  (Handle, id_reboot_ZLjava_lang_String_Z, __args);
			} finally {
				// Deleting the local reference in finally frees it even when the reboot call
				// throws. Without this, each call would keep one more local reference until the
				// calling thread returns to Java.
				JNIEnv.DeleteLocalRef (__jnew0);
			}
		}

		static IntPtr id_setCustomerMfgData_arrayB;
		[Register ("setCustomerMfgData", "([B)Z", "GetSetCustomerMfgData_arrayBHandler")]
		public unsafe override bool SetCustomerMfgData (byte[] p0)
		{
			if (id_setCustomerMfgData_arrayB == IntPtr.Zero)
				id_setCustomerMfgData_arrayB = JNIEnv.GetMethodID (class_ref, "setCustomerMfgData", "([B)Z");
			// The managed byte array is copied into a new Java byte array whose local reference is
			// held in native_p0. The finally block below must run after the call, whether the call
			// returns or throws.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			try {
				// The return is inside try so the copy-back and reference release in finally still
				// run if the Java side throws or returns false.
				return JNIEnv.CallBooleanMethod  (Handle, id_setCustomerMfgData_arrayB, __args);
			} finally {
				if (p0 != null) {
					// After the Java call returns, the contents of the Java array are copied back
					// into the caller's array, so any change the service made to the bytes is
					// visible in p0 when this method returns. The copy-back and the release of the
					// local reference both run only when p0 is not null.
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		static IntPtr id_setCustomerMfgStringData_Ljava_lang_String_;
		[Register ("setCustomerMfgStringData", "(Ljava/lang/String;)Z", "GetSetCustomerMfgStringData_Ljava_lang_String_Handler")]
		public unsafe override bool SetCustomerMfgStringData (string p0)
		{
			if (id_setCustomerMfgStringData_Ljava_lang_String_ == IntPtr.Zero)
				id_setCustomerMfgStringData_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setCustomerMfgStringData", "(Ljava/lang/String;)Z");
			// As in Reboot, the Java string is a local reference owned by this method and released
			// in the finally block below.
			IntPtr __jnew0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (__jnew0);
			try {
				// The Java method reports success as a boolean. That value is returned as is, and
				// the finally block still releases the argument string.
				return JNIEnv.CallBooleanMethod  (Handle, id_setCustomerMfgStringData_Ljava_lang_String_, __args);
			} finally {
				// This runs after CallBooleanMethod has produced its result, so the release cannot
				// affect the value returned.
				JNIEnv.DeleteLocalRef (__jnew0);
			}
		}

		static IntPtr id_setExpansion3p3vPower_Z;
		[Register ("setExpansion3p3vPower", "(Z)V", "GetSetExpansion3p3vPower_ZHandler")]
		public unsafe override void SetExpansion3p3vPower (bool p0)
		{
			if (id_setExpansion3p3vPower_Z == IntPtr.Zero)
				id_setExpansion3p3vPower_Z = JNIEnv.GetMethodID (class_ref, "setExpansion3p3vPower", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// Expansion power is set through a void method with a boolean argument, while the
			// Expansion3p3vPower property reads it back as a string. The types differ on purpose
			// to match the Java signatures.
			JNIEnv.CallVoidMethod  (Handle, id_setExpansion3p3vPower_Z, __args);
		}

		static IntPtr id_setExpansion5vPower_Z;
		[Register ("setExpansion5vPower", "(Z)V", "GetSetExpansion5vPower_ZHandler")]
		public unsafe override void SetExpansion5vPower (bool p0)
		{
			if (id_setExpansion5vPower_Z == IntPtr.Zero)
				id_setExpansion5vPower_Z = JNIEnv.GetMethodID (class_ref, "setExpansion5vPower", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_setExpansion5vPower_Z, __args);
		}

		static IntPtr id_setExpansionGpio_Z;
		[Register ("setExpansionGpio", "(Z)V", "GetSetExpansionGpio_ZHandler")]
		public unsafe override void SetExpansionGpio (bool p0)
		{
			if (id_setExpansionGpio_Z == IntPtr.Zero)
				id_setExpansionGpio_Z = JNIEnv.GetMethodID (class_ref, "setExpansionGpio", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_setExpansionGpio_Z, __args);
		}

		static IntPtr id_setGpsPower_Z;
		[Register ("setGpsPower", "(Z)V", "GetSetGpsPower_ZHandler")]
		public unsafe override void SetGpsPower (bool p0)
		{
			if (id_setGpsPower_Z == IntPtr.Zero)
				id_setGpsPower_Z = JNIEnv.GetMethodID (class_ref, "setGpsPower", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// GPS power is written as a boolean here and read through the GpsPower string
			// property. Both follow their Java signatures.
			JNIEnv.CallVoidMethod  (Handle, id_setGpsPower_Z, __args);
		}

		static IntPtr id_setStyluspenMode_Z;
		[Register ("setStyluspenMode", "(Z)V", "GetSetStyluspenMode_ZHandler")]
		public unsafe override void SetStyluspenMode (bool p0)
		{
			if (id_setStyluspenMode_Z == IntPtr.Zero)
				id_setStyluspenMode_Z = JNIEnv.GetMethodID (class_ref, "setStyluspenMode", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The stylus mode setter takes a boolean, and StyluspenMode returns a string. Callers
			// cannot assume that setting and reading use the same type.
			JNIEnv.CallVoidMethod  (Handle, id_setStyluspenMode_Z, __args);
		}

		static IntPtr id_toggleBrightness;
		[Register ("toggleBrightness", "()V", "GetToggleBrightnessHandler")]
		public override unsafe void ToggleBrightness ()
		{
			if (id_toggleBrightness == IntPtr.Zero)
				id_toggleBrightness = JNIEnv.GetMethodID (class_ref, "toggleBrightness", "()V");
			// This calls a method with no arguments, so no argument block is built. Each call asks
			// the service to toggle the brightness once.
			JNIEnv.CallVoidMethod (Handle, id_toggleBrightness);
		}

	}
}
