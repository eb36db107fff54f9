using System;
using Android.Runtime;

namespace Device.Service {
	/// <summary>
	/// <para>Static export of device information index.</para>
	/// </summary>
	[global::Android.Runtime.Register ("device/service/DevInfoIndex", DoNotGenerateAcw=true)]
	public class DevInfoIndex : global::Java.Lang.Object {
		/// <summary>
		/// <para>Enum exporting the available devices.</para>
		/// </summary>
		[global::Android.Runtime.Register ("device/service/DevInfoIndex$DEVICE_NAME", DoNotGenerateAcw=true)]
		public sealed class DEVICE_NAME : global::Java.Lang.Enum {
			/// <summary>
			/// Holds the cached class reference for the nested enum type. It stays zero until
			/// class_ref is first read. It is kept apart from the outer class's handle because the
			/// two name different Java classes.
			/// </summary>
			internal static System.IntPtr java_class_handle;
			internal static new System.IntPtr class_ref {
				get {
					// FindClass looks up the Java class only while java_class_handle is still zero
					// and stores the reference there. Every later access reuses it, so this
					// property is cheap to call from each member below.
					return JNIEnv.FindClass ("device/service/DevInfoIndex$DEVICE_NAME", ref java_class_handle);
				}
			}
			/// <summary>
			/// The runtime compares this class with ThresholdClass to decide how a Java call on
			/// this object should be dispatched. Returning the enum's own class keeps calls on the
			/// plain Java implementation.
			/// </summary>
			protected override System.IntPtr ThresholdClass {
				get { return class_ref; }
			}
			/// <summary>
			/// This pairs with ThresholdClass. The managed type named here must be the one that
			/// owns class_ref, or dispatch checks compare against the wrong type.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (DEVICE_NAME); }
			}
			/// <summary>
			/// The constructor is internal, so managed code cannot invent new constants. Instances
			/// only ever wrap references that already exist on the Java side, obtained through the
			/// static properties, ValueOf or Values.
			/// </summary>
			internal DEVICE_NAME (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
			/// <summary>
			/// The cached method ID for getMajorNumber. It is shared by every DEVICE_NAME instance,
			/// because method IDs belong to the class, not the object.
			/// </summary>
			static IntPtr id_getMajorNumber;
			public int MajorNumber {
				// The connector name lets a managed subclass override this getter in a
				// Java-visible way. DEVICE_NAME is sealed, so here the attribute mainly records
				// the Java name and signature.
				[global::Android.Runtime.Register ("getMajorNumber", "()I", "GetGetMajorNumberHandler")]
				get {
					// The method ID is looked up lazily and kept for the life of the process. Zero
					// means "not yet resolved". Two threads racing here both store the same ID, so
					// the repeated lookup does no harm.
					if (id_getMajorNumber == IntPtr.Zero)
						id_getMajorNumber = JNIEnv.GetMethodID (class_ref, "getMajorNumber", "()I");
					// Calls the Java getter on this enum constant. The "()I" signature means no
					// arguments and a Java int result, which maps directly to a C# int.
					return JNIEnv.CallIntMethod  (Handle, id_getMajorNumber);
				}
			}

			/// <summary>
			/// Cached field ID for the static enum constant "mutant". Each constant below has its
			/// own slot, because the field IDs differ.
			/// </summary>
			static IntPtr mutant_jfieldId;
			[global::Android.Runtime.Register ("mutant")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Mutant {
				get {
					// The field ID is resolved on first use and cached, as for method IDs. The
					// type signature must name the nested enum class with its '$', or the lookup
					// fails.
					if (mutant_jfieldId == IntPtr.Zero)
						mutant_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mutant", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// GetStaticObjectField returns a JNI local reference. TransferLocalRef hands
					// it to GetObject, which takes ownership and releases it. Passing
					// DoNotTransfer instead would leak one local reference per read of this
					// property.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, mutant_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr octant_jfieldId;
			[global::Android.Runtime.Register ("octant")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Octant {
				get {
					if (octant_jfieldId == IntPtr.Zero)
						octant_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "octant", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// Same ownership rule as for Mutant: the local reference from the static field
					// read is transferred and released by GetObject.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, octant_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr pm60_jfieldId;
			[global::Android.Runtime.Register ("pm60")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Pm60 {
				get {
					if (pm60_jfieldId == IntPtr.Zero)
						pm60_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pm60", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// Same ownership rule as for Mutant: the local reference is transferred to the
					// returned wrapper.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, pm60_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr pm80_jfieldId;
			[global::Android.Runtime.Register ("pm80")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Pm80 {
				get {
					if (pm80_jfieldId == IntPtr.Zero)
						pm80_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "pm80", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// Same ownership rule as for Mutant: the local reference is transferred to the
					// returned wrapper.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, pm80_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr sextant_jfieldId;
			[global::Android.Runtime.Register ("sextant")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Sextant {
				get {
					if (sextant_jfieldId == IntPtr.Zero)
						sextant_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sextant", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// Same ownership rule as for Mutant: the local reference is transferred to the
					// returned wrapper.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, sextant_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr xm5_jfieldId;
			[global::Android.Runtime.Register ("xm5")]
			public static global::Device.Service.DevInfoIndex.DEVICE_NAME Xm5 {
				get {
					if (xm5_jfieldId == IntPtr.Zero)
						xm5_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "xm5", "Ldevice/service/DevInfoIndex$DEVICE_NAME;");
					// Same ownership rule as for Mutant: the local reference is transferred to the
					// returned wrapper.
					return global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.GetStaticObjectField (class_ref, xm5_jfieldId), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Cached static method ID for valueOf. It stays zero until the first call.
			/// </summary>
			static IntPtr id_valueOf_Ljava_lang_String_;

			// Metadata.xml XPath method reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex.DEVICE_NAME']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Ldevice/service/DevInfoIndex$DEVICE_NAME;", "")]
			public static unsafe global::Device.Service.DevInfoIndex.DEVICE_NAME ValueOf (string p0)
			{
				// The static method ID is resolved once and reused. The signature must match
				// Java's generated valueOf(String) exactly.
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Ldevice/service/DevInfoIndex$DEVICE_NAME;");
				// Converts the managed string into a new Java string local reference. That
				// reference belongs to this method, so it is freed in the finally block below.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				// The try/finally makes sure the Java string is deleted even when valueOf throws.
				// This matters because Java enum valueOf throws for a name that matches no
				// constant, such as "PM80" instead of "pm80".
				try {
					// One JValue slot on the stack holds the single String argument. stackalloc is
					// why the method is declared unsafe, and the buffer needs no cleanup.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// The returned enum reference is a local reference and is transferred to the
					// wrapper. Only the argument string is deleted in the finally block; the
					// result is not deleted there.
					var __rm = global::Java.Lang.Object.GetObject<global::Device.Service.DevInfoIndex.DEVICE_NAME> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
					return __rm;
				} finally {
					// Deletes the argument string after the call. Skipping this would consume a
					// JNI local reference slot on every call.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			/// <summary>
			/// Cached static method ID for values. It stays zero until the first call.
			/// </summary>
			static IntPtr id_values;

			// Metadata.xml XPath method reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex.DEVICE_NAME']/method[@name='values' and count(parameter)=0]"
			[global::Android.Runtime.Register ("values", "()[Ldevice/service/DevInfoIndex$DEVICE_NAME;", "")]
			public static unsafe global::Device.Service.DevInfoIndex.DEVICE_NAME[] Values ()
			{
				// values is resolved lazily, in the same way as valueOf.
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Ldevice/service/DevInfoIndex$DEVICE_NAME;");
				// The Java array comes back as a local reference. GetArray copies its elements
				// into a new managed DEVICE_NAME[] and releases the reference. Changing the
				// returned array therefore never changes the Java enum's constants.
				return (global::Device.Service.DevInfoIndex.DEVICE_NAME[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Device.Service.DevInfoIndex.DEVICE_NAME));
			}

		}

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='BLUETOOTH_CSRBLUECORE4ROM']"
		[Register ("BLUETOOTH_CSRBLUECORE4ROM")]
		public const int BluetoothCsrbluecore4rom = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='BLUETOOTH_QC_WCN3660B']"
		[Register ("BLUETOOTH_QC_WCN3660B")]
		public const int BluetoothQcWcn3660b = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='BLUETOOTH_TI_1273L']"
		[Register ("BLUETOOTH_TI_1273L")]
		public const int BluetoothTi1273l = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_AR0833']"
		[Register ("CAMERA_AR0833")]
		public const int CameraAr0833 = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_GC2035']"
		[Register ("CAMERA_GC2035")]
		public const int CameraGc2035 = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_MT9E013']"
		[Register ("CAMERA_MT9E013")]
		public const int CameraMt9e013 = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_MT9T111']"
		[Register ("CAMERA_MT9T111")]
		public const int CameraMt9t111 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_OV3640']"
		[Register ("CAMERA_OV3640")]
		public const int CameraOv3640 = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_S5K4ECGX']"
		[Register ("CAMERA_S5K4ECGX")]
		public const int CameraS5k4ecgx = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='CAMERA_S5KH5YA']"
		[Register ("CAMERA_S5KH5YA")]
		public const int CameraS5kh5ya = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_ACCELEROMETER']"
		[Register ("DEVICE_ACCELEROMETER")]
		public const int DeviceAccelerometer = (int) 11;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_AMBIENT_LIGHT']"
		[Register ("DEVICE_AMBIENT_LIGHT")]
		public const int DeviceAmbientLight = (int) 12;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_AMBIENT_TEMPERATURE']"
		[Register ("DEVICE_AMBIENT_TEMPERATURE")]
		public const int DeviceAmbientTemperature = (int) 13;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_BLUETOOTH']"
		[Register ("DEVICE_BLUETOOTH")]
		public const int DeviceBluetooth = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_CAMERA']"
		[Register ("DEVICE_CAMERA")]
		public const int DeviceCamera = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_COUNT']"
		[Register ("DEVICE_COUNT")]
		public const int DeviceCount = (int) 22;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_CPU_TEMPERATURE']"
		[Register ("DEVICE_CPU_TEMPERATURE")]
		public const int DeviceCpuTemperature = (int) 18;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_DISPLAY']"
		[Register ("DEVICE_DISPLAY")]
		public const int DeviceDisplay = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_FLASH_LED']"
		[Register ("DEVICE_FLASH_LED")]
		public const int DeviceFlashLed = (int) 19;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_GPS']"
		[Register ("DEVICE_GPS")]
		public const int DeviceGps = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_GYROSCOPE']"
		[Register ("DEVICE_GYROSCOPE")]
		public const int DeviceGyroscope = (int) 14;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_KEYBOARD']"
		[Register ("DEVICE_KEYBOARD")]
		public const int DeviceKeyboard = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_MAGNETIC_FIELD']"
		[Register ("DEVICE_MAGNETIC_FIELD")]
		public const int DeviceMagneticField = (int) 15;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_MAX_COUNT']"
		[Register ("DEVICE_MAX_COUNT")]
		public const int DeviceMaxCount = (int) 40;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_MSR']"
		[Register ("DEVICE_MSR")]
		public const int DeviceMsr = (int) 21;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_NAND']"
		[Register ("DEVICE_NAND")]
		public const int DeviceNand = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_PRESSURE']"
		[Register ("DEVICE_PRESSURE")]
		public const int DevicePressure = (int) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_PROXIMITY']"
		[Register ("DEVICE_PROXIMITY")]
		public const int DeviceProximity = (int) 17;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_RFID']"
		[Register ("DEVICE_RFID")]
		public const int DeviceRfid = (int) 10;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_SCANNER']"
		[Register ("DEVICE_SCANNER")]
		public const int DeviceScanner = (int) 9;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_TOUCH']"
		[Register ("DEVICE_TOUCH")]
		public const int DeviceTouch = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_WLAN']"
		[Register ("DEVICE_WLAN")]
		public const int DeviceWlan = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DEVICE_WWAN']"
		[Register ("DEVICE_WWAN")]
		public const int DeviceWwan = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DISABLED']"
		[Register ("DISABLED")]
		public const int Disabled = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DISPLAY_FWVGA_TRULY']"
		[Register ("DISPLAY_FWVGA_TRULY")]
		public const int DisplayFwvgaTruly = (int) 107;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DISPLAY_HD_TNHD5040']"
		[Register ("DISPLAY_HD_TNHD5040")]
		public const int DisplayHdTnhd5040 = (int) 108;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DISPLAY_VGA_TRULY']"
		[Register ("DISPLAY_VGA_TRULY")]
		public const int DisplayVgaTruly = (int) 103;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='DISPLAY_WVGA_TRULY']"
		[Register ("DISPLAY_WVGA_TRULY")]
		public const int DisplayWvgaTruly = (int) 105;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='ENABLED']"
		[Register ("ENABLED")]
		public const int Enabled = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='FLASH_AP2061']"
		[Register ("FLASH_AP2061")]
		public const int FlashAp2061 = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='FLASH_LM3559']"
		[Register ("FLASH_LM3559")]
		public const int FlashLm3559 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='GPS_HC25']"
		[Register ("GPS_HC25")]
		public const int GpsHc25 = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='GPS_OEM615']"
		[Register ("GPS_OEM615")]
		public const int GpsOem615 = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='GPS_PH8']"
		[Register ("GPS_PH8")]
		public const int GpsPh8 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='GPS_QC_WCN3660B']"
		[Register ("GPS_QC_WCN3660B")]
		public const int GpsQcWcn3660b = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='GPS_UBLOX7']"
		[Register ("GPS_UBLOX7")]
		public const int GpsUblox7 = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_ALPHANUMERIC']"
		[Register ("KEYBOARD_ALPHANUMERIC")]
		public const int KeyboardAlphanumeric = (int) 20;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_ALPHANUMERIC_PM450']"
		[Register ("KEYBOARD_ALPHANUMERIC_PM450")]
		public const int KeyboardAlphanumericPm450 = (int) 47;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_D6100_28']"
		[Register ("KEYBOARD_D6100_28")]
		public const int KeyboardD610028 = (int) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_D6500_28']"
		[Register ("KEYBOARD_D6500_28")]
		public const int KeyboardD650028 = (int) 17;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_D6500_52']"
		[Register ("KEYBOARD_D6500_52")]
		public const int KeyboardD650052 = (int) 18;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NAVIGATION_PM80']"
		[Register ("KEYBOARD_NAVIGATION_PM80")]
		public const int KeyboardNavigationPm80 = (int) 51;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NAVIGATION_SEXTANT']"
		[Register ("KEYBOARD_NAVIGATION_SEXTANT")]
		public const int KeyboardNavigationSextant = (int) 48;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC']"
		[Register ("KEYBOARD_NUMERIC")]
		public const int KeyboardNumeric = (int) 19;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_MUTANT']"
		[Register ("KEYBOARD_NUMERIC_MUTANT")]
		public const int KeyboardNumericMutant = (int) 43;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_OCTANT']"
		[Register ("KEYBOARD_NUMERIC_OCTANT")]
		public const int KeyboardNumericOctant = (int) 45;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_PM40']"
		[Register ("KEYBOARD_NUMERIC_PM40")]
		public const int KeyboardNumericPm40 = (int) 39;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_PM450']"
		[Register ("KEYBOARD_NUMERIC_PM450")]
		public const int KeyboardNumericPm450 = (int) 46;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_PM60']"
		[Register ("KEYBOARD_NUMERIC_PM60")]
		public const int KeyboardNumericPm60 = (int) 41;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_NUMERIC_XM5']"
		[Register ("KEYBOARD_NUMERIC_XM5")]
		public const int KeyboardNumericXm5 = (int) 49;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_PM251']"
		[Register ("KEYBOARD_PM251")]
		public const int KeyboardPm251 = (int) 34;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_QWERTY']"
		[Register ("KEYBOARD_QWERTY")]
		public const int KeyboardQwerty = (int) 21;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_QWERTY_MUTANT']"
		[Register ("KEYBOARD_QWERTY_MUTANT")]
		public const int KeyboardQwertyMutant = (int) 44;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_QWERTY_PM40']"
		[Register ("KEYBOARD_QWERTY_PM40")]
		public const int KeyboardQwertyPm40 = (int) 40;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_QWERTY_PM60']"
		[Register ("KEYBOARD_QWERTY_PM60")]
		public const int KeyboardQwertyPm60 = (int) 42;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='KEYBOARD_QWERTY_XM5']"
		[Register ("KEYBOARD_QWERTY_XM5")]
		public const int KeyboardQwertyXm5 = (int) 50;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='LCD_RESOLUTION_HD']"
		[Register ("LCD_RESOLUTION_HD")]
		public const int LcdResolutionHd = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='LCD_RESOLUTION_QVGA']"
		[Register ("LCD_RESOLUTION_QVGA")]
		public const int LcdResolutionQvga = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='LCD_RESOLUTION_VGA']"
		[Register ("LCD_RESOLUTION_VGA")]
		public const int LcdResolutionVga = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='LCD_RESOLUTION_WVGA']"
		[Register ("LCD_RESOLUTION_WVGA")]
		public const int LcdResolutionWvga = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='MSR_MMD1000']"
		[Register ("MSR_MMD1000")]
		public const int MsrMmd1000 = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='MUTANT_MAJOR']"
		[Register ("MUTANT_MAJOR")]
		public const int MutantMajor = (int) 84;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_EMMC']"
		[Register ("NAND_EMMC")]
		public const int NandEmmc = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_K9F1G08']"
		[Register ("NAND_K9F1G08")]
		public const int NandK9f1g08 = (int) 19257;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_K9F2G08']"
		[Register ("NAND_K9F2G08")]
		public const int NandK9f2g08 = (int) 19265;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_KMQ7X000SA_B315']"
		[Register ("NAND_KMQ7X000SA_B315")]
		public const int NandKmq7x000saB315 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_MICRON']"
		[Register ("NAND_MICRON")]
		public const int NandMicron = (int) 19785;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_MT29F4G16']"
		[Register ("NAND_MT29F4G16")]
		public const int NandMt29f4g16 = (int) 19785;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_MT29F8G16']"
		[Register ("NAND_MT29F8G16")]
		public const int NandMt29f8g16 = (int) 19786;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_MT29TZZZ5D6YKFAH_125_W96N']"
		[Register ("NAND_MT29TZZZ5D6YKFAH_125_W96N")]
		public const int NandMt29tzzz5d6ykfah125W96n = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_NAND01GR3B2B']"
		[Register ("NAND_NAND01GR3B2B")]
		public const int NandNand01gr3b2b = (int) 19987;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_NAND01GR4B2B']"
		[Register ("NAND_NAND01GR4B2B")]
		public const int NandNand01gr4b2b = (int) 19988;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_NAND02GR3B2C']"
		[Register ("NAND_NAND02GR3B2C")]
		public const int NandNand02gr3b2c = (int) 20003;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_NAND02GR4B2C']"
		[Register ("NAND_NAND02GR4B2C")]
		public const int NandNand02gr4b2c = (int) 20004;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_NAND04GW3B2D']"
		[Register ("NAND_NAND04GW3B2D")]
		public const int NandNand04gw3b2d = (int) 20035;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_TC58NVG2S3EBAI5']"
		[Register ("NAND_TC58NVG2S3EBAI5")]
		public const int NandTc58nvg2s3ebai5 = (int) 21555;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_TC58NYG0S3EBAI4']"
		[Register ("NAND_TC58NYG0S3EBAI4")]
		public const int NandTc58nyg0s3ebai4 = (int) 21523;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_TC58NYG1S3EBAI5']"
		[Register ("NAND_TC58NYG1S3EBAI5")]
		public const int NandTc58nyg1s3ebai5 = (int) 21539;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_TC58NYG2S3EBAI5']"
		[Register ("NAND_TC58NYG2S3EBAI5")]
		public const int NandTc58nyg2s3ebai5 = (int) 21571;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NAND_TOSHIBA2GX16']"
		[Register ("NAND_TOSHIBA2GX16")]
		public const int NandToshiba2gx16 = (int) 21540;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='NONE']"
		[Register ("NONE")]
		public const int None = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='OCTANT_MAJOR']"
		[Register ("OCTANT_MAJOR")]
		public const int OctantMajor = (int) 88;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='OFF']"
		[Register ("OFF")]
		public const int Off = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='ON']"
		[Register ("ON")]
		public const int On = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PHONE_HC25']"
		[Register ("PHONE_HC25")]
		public const int PhoneHc25 = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PHONE_PH8']"
		[Register ("PHONE_PH8")]
		public const int PhonePh8 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PHONE_QUALCOMM']"
		[Register ("PHONE_QUALCOMM")]
		public const int PhoneQualcomm = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PHONE_SIEMENS']"
		[Register ("PHONE_SIEMENS")]
		public const int PhoneSiemens = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PHONE_WAVECOM']"
		[Register ("PHONE_WAVECOM")]
		public const int PhoneWavecom = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='PM80_MAJOR']"
		[Register ("PM80_MAJOR")]
		public const int Pm80Major = (int) 80;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='RFID_ARCONTIA_ARC1300']"
		[Register ("RFID_ARCONTIA_ARC1300")]
		public const int RfidArcontiaArc1300 = (int) 51;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='RFID_MINERVA']"
		[Register ("RFID_MINERVA")]
		public const int RfidMinerva = (int) 50;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='RFID_MIPS_MTR_R900']"
		[Register ("RFID_MIPS_MTR_R900")]
		public const int RfidMipsMtrR900 = (int) 49;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='RFID_NFC_PM663']"
		[Register ("RFID_NFC_PM663")]
		public const int RfidNfcPm663 = (int) 52;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='RFID_NFC_PN547']"
		[Register ("RFID_NFC_PN547")]
		public const int RfidNfcPn547 = (int) 53;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_CLASS_IMAGER']"
		[Register ("SCANNER_CLASS_IMAGER")]
		public const int ScannerClassImager = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_CLASS_LASER']"
		[Register ("SCANNER_CLASS_LASER")]
		public const int ScannerClassLaser = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_HI704A']"
		[Register ("SCANNER_HI704A")]
		public const int ScannerHi704a = (int) 15;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IS4813']"
		[Register ("SCANNER_IS4813")]
		public const int ScannerIs4813 = (int) 14;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IT4000']"
		[Register ("SCANNER_IT4000")]
		public const int ScannerIt4000 = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IT4100']"
		[Register ("SCANNER_IT4100")]
		public const int ScannerIt4100 = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IT4300']"
		[Register ("SCANNER_IT4300")]
		public const int ScannerIt4300 = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IT5100']"
		[Register ("SCANNER_IT5100")]
		public const int ScannerIt5100 = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_IT5300']"
		[Register ("SCANNER_IT5300")]
		public const int ScannerIt5300 = (int) 9;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_N4313']"
		[Register ("SCANNER_N4313")]
		public const int ScannerN4313 = (int) 16;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_N5600']"
		[Register ("SCANNER_N5600")]
		public const int ScannerN5600 = (int) 13;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_N5603']"
		[Register ("SCANNER_N5603")]
		public const int ScannerN5603 = (int) 12;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_SE4500']"
		[Register ("SCANNER_SE4500")]
		public const int ScannerSe4500 = (int) 21;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_SE655']"
		[Register ("SCANNER_SE655")]
		public const int ScannerSe655 = (int) 22;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_SE955']"
		[Register ("SCANNER_SE955")]
		public const int ScannerSe955 = (int) 20;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_SE965']"
		[Register ("SCANNER_SE965")]
		public const int ScannerSe965 = (int) 23;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SCANNER_UE966']"
		[Register ("SCANNER_UE966")]
		public const int ScannerUe966 = (int) 25;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_AK8963C']"
		[Register ("SENSOR_AK8963C")]
		public const int SensorAk8963c = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_APDS9900']"
		[Register ("SENSOR_APDS9900")]
		public const int SensorApds9900 = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_APDS9930']"
		[Register ("SENSOR_APDS9930")]
		public const int SensorApds9930 = (int) 6;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_BMA223']"
		[Register ("SENSOR_BMA223")]
		public const int SensorBma223 = (int) 8;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_BMA250']"
		[Register ("SENSOR_BMA250")]
		public const int SensorBma250 = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_BMI055']"
		[Register ("SENSOR_BMI055")]
		public const int SensorBmi055 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_BMP180']"
		[Register ("SENSOR_BMP180")]
		public const int SensorBmp180 = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_STK3311']"
		[Register ("SENSOR_STK3311")]
		public const int SensorStk3311 = (int) 9;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='SENSOR_TMP102']"
		[Register ("SENSOR_TMP102")]
		public const int SensorTmp102 = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='TOUCH_CAPACITIVE_ILITEK']"
		[Register ("TOUCH_CAPACITIVE_ILITEK")]
		public const int TouchCapacitiveIlitek = (int) 4;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='TOUCH_CAPACITIVE_S3202']"
		[Register ("TOUCH_CAPACITIVE_S3202")]
		public const int TouchCapacitiveS3202 = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='TOUCH_CAPACITIVE_S3508']"
		[Register ("TOUCH_CAPACITIVE_S3508")]
		public const int TouchCapacitiveS3508 = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='TOUCH_CAPACITIVE_S3528']"
		[Register ("TOUCH_CAPACITIVE_S3528")]
		public const int TouchCapacitiveS3528 = (int) 5;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='TOUCH_REGISTIVE']"
		[Register ("TOUCH_REGISTIVE")]
		public const int TouchRegistive = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='UNKNOWN']"
		[Register ("UNKNOWN")]
		public const int Unknown = (int) -1;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='WIFI_QC_WCN3660B']"
		[Register ("WIFI_QC_WCN3660B")]
		public const int WifiQcWcn3660b = (int) 21;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='WIFI_SUMMIT']"
		[Register ("WIFI_SUMMIT")]
		public const int WifiSummit = (int) 20;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='WIFI_TI_1273L']"
		[Register ("WIFI_TI_1273L")]
		public const int WifiTi1273l = (int) 7;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='WIFI_USI_SD8686_SDIO']"
		[Register ("WIFI_USI_SD8686_SDIO")]
		public const int WifiUsiSd8686Sdio = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/field[@name='XM5_MAJOR']"
		[Register ("XM5_MAJOR")]
		public const int Xm5Major = (int) 86;
		/// <summary>
		/// Cached class reference for DevInfoIndex itself. It is separate from the DEVICE_NAME
		/// cache, and it is filled on the first read of class_ref below.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// The lookup runs only once. Later reads return the stored reference, so the class
				// name string must match the Java side exactly, or every member of this class
				// fails.
				return JNIEnv.FindClass ("device/service/DevInfoIndex", ref java_class_handle);
			}
		}
		/// <summary>
		/// Uses the outer class's reference, not the nested enum's. Each bound type must report its
		/// own Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		/// <summary>
		/// Subclasses get a different GetType() from this value. The constructor below relies on
		/// that same difference to tell whether it is building a plain instance or a subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (DevInfoIndex); }
		}
		/// <summary>
		/// The runtime uses this constructor when an existing Java DevInfoIndex object first
		/// appears in managed code. The transfer argument says whether the wrapper now owns the
		/// incoming reference.
		/// </summary>
		protected DevInfoIndex (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		/// <summary>
		/// Cached method ID for the Java no-argument constructor. It is resolved only on the path
		/// that builds a plain DevInfoIndex.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='device.service']/class[@name='DevInfoIndex']/constructor"
		[Register (".ctor", "()V", "")]
		public DevInfoIndex () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the Java side created this object first and the runtime
			// is now attaching the managed peer. Creating a second Java instance here would orphan
			// one of them.
			if (Handle != IntPtr.Zero)
				return;

			// Every path leaves Handle set before returning normally. An exception from the Java
			// side leaves this wrapper without a usable handle.
			try {
				// A managed subclass needs a Java instance of its own Java peer class, so that
				// overridden members are reachable from Java. That instance is created by type and
				// signature instead of through DevInfoIndex's constructor ID.
				if (GetType () != typeof (DevInfoIndex)) {
					// StartCreateInstance returns a local reference. SetHandle with
					// TransferLocalRef promotes it to the reference the wrapper keeps, which is
					// why Handle is non-zero afterwards.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// Running the Java constructor as a second step lets Handle already be
					// registered. Any Java code that calls back into managed code during
					// construction then finds this object.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}
				// Only a plain DevInfoIndex reaches this point. Its constructor ID is looked up
				// once and cached.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The object is allocated against DevInfoIndex's own class. Ownership of the new
				// local reference is handed to this wrapper.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the allocated object. Until this call
				// the Java instance exists but is not initialised.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

	}
}
