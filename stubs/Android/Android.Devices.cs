// Stand-in for the Android platform (Mono.Android): the device's radios and sensors (Android.Bluetooth,
// Android.Locations, Android.Hardware, Android.Net.Wifi, Android.Telephony). They are present and
// plain: nothing is paired or found, no fix comes unless a test provider is fed one, sensors stay quiet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Runtime;

namespace Android.Bluetooth
{
	/// <summary>Whether a read of a socket's stream would find data without waiting.</summary>
	public static class StreamExtensions
	{
		public static bool IsDataAvailable(this Stream stream) { return stream.CanSeek && stream.Position < stream.Length; }
	}

	public enum Bond { None = 10, Bonding = 11, Bonded = 12 }

	public enum ScanMode { None = 20, Connectable = 21, ConnectableDiscoverable = 23 }

	public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }

	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
		public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
		public const string ActionRequestDiscoverable = "android.bluetooth.adapter.action.REQUEST_DISCOVERABLE";
		public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
		public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
		public const string ExtraDiscoverableDuration = "android.bluetooth.adapter.extra.DISCOVERABLE_DURATION";

		static readonly BluetoothAdapter adapter = new BluetoothAdapter();

		BluetoothAdapter() { }

		public static BluetoothAdapter DefaultAdapter { get { return adapter; } }

		public bool IsEnabled { get; private set; } = true;
		public bool IsDiscovering { get; private set; }
		public string Name { get { return "Bluetooth"; } }
		public string Address { get { return "00:00:00:00:00:00"; } }
		public ScanMode ScanMode { get { return IsEnabled ? ScanMode.Connectable : ScanMode.None; } }
		public State State { get { return IsEnabled ? State.On : State.Off; } }

		/// <summary>Nothing is paired.</summary>
		public ICollection<BluetoothDevice> BondedDevices { get { return new List<BluetoothDevice>(); } }

		/// <summary>
		/// Takes effect at once with no ActionStateChanged broadcast; on Android the change is
		/// asynchronous and passes through TurningOn or TurningOff.
		/// </summary>
		public bool Enable() { IsEnabled = true; return true; }
		public bool Disable() { IsEnabled = false; return true; }

		/// <summary>A discovery finds nothing: started and finished are broadcast.</summary>
		public bool StartDiscovery()
		{
			if (!IsEnabled)
				return false;
			IsDiscovering = true;
			var context = Android.App.Application.Context;
			context.SendBroadcast(new Intent(ActionDiscoveryStarted));
			// Finished is posted to the main thread, so discovery ends as soon as that loop next
			// runs and no ActionFound is ever sent; an Android scan lasts about twelve seconds and
			// reports each device.
			Looper.PostToMainThread(() =>
			{
				if (!IsDiscovering)
					return;
				IsDiscovering = false;
				context.SendBroadcast(new Intent(ActionDiscoveryFinished));
			});
			return true;
		}

		public bool CancelDiscovery()
		{
			if (!IsDiscovering)
				return true;
			IsDiscovering = false;
			Android.App.Application.Context.SendBroadcast(new Intent(ActionDiscoveryFinished));
			return true;
		}

		public BluetoothDevice GetRemoteDevice(string address)
		{
			if (address == null || address.Length != 17)
				throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
			return new BluetoothDevice(address);
		}

		/// <summary>
		/// Only the length of 17 is checked here; Android also requires six colon-separated pairs
		/// of uppercase hex digits, so a lowercase address passes here and fails there.
		/// </summary>
		public static bool CheckBluetoothAddress(string address) { return address != null && address.Length == 17; }

		/// <summary>
		/// The name and UUID are ignored and no service record is made, so no remote device can
		/// find or reach this socket.
		/// </summary>
		public BluetoothServerSocket ListenUsingRfcommWithServiceRecord(string name, Java.Util.UUID uuid) { return new BluetoothServerSocket(); }
		public BluetoothServerSocket ListenUsingInsecureRfcommWithServiceRecord(string name, Java.Util.UUID uuid) { return new BluetoothServerSocket(); }
	}

	public sealed class BluetoothClass : Java.Lang.Object
	{
		public int DeviceClass { get { return 0; } }
		public int MajorDeviceClass { get { return 0x1f00; } }
	}

	public sealed class BluetoothDevice : Java.Lang.Object, IParcelable
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
		public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
		public const string ActionAclDisconnectRequested = "android.bluetooth.device.action.ACL_DISCONNECT_REQUESTED";
		public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ExtraName = "android.bluetooth.device.extra.NAME";

		internal BluetoothDevice(string address) { Address = address; }

		public string Address { get; }
		public string Name { get { return null; } }
		public Bond BondState { get { return Bond.None; } }
		public BluetoothClass BluetoothClass { get { return new BluetoothClass(); } }

		public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) { return new BluetoothSocket(this); }
		public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) { return new BluetoothSocket(this); }

		public override bool Equals(object o) { return o is BluetoothDevice d && d.Address == Address; }
		public override int GetHashCode() { return Address.GetHashCode(); }
		public override string ToString() { return Address; }
	}

	/// <summary>A socket to a device that is not there: Connect fails.</summary>
	public sealed class BluetoothSocket : Java.Lang.Object
	{
		internal BluetoothSocket(BluetoothDevice device) { RemoteDevice = device; }

		public BluetoothDevice RemoteDevice { get; }
		public bool IsConnected { get { return false; } }
		/// <summary>
		/// Stream.Null: reads return no bytes and writes are dropped, unlike Android, where these
		/// streams carry the remote device's data.
		/// </summary>
		public Stream InputStream { get { return Stream.Null; } }
		public Stream OutputStream { get { return Stream.Null; } }

		public void Connect() { throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1"); }
		public void Close() { }
	}

	/// <summary>A listening socket no device connects to: Accept waits until Close.</summary>
	public sealed class BluetoothServerSocket : Java.Lang.Object
	{
		readonly ManualResetEventSlim closed = new ManualResetEventSlim();

		internal BluetoothServerSocket() { }

		public BluetoothSocket Accept()
		{
			// Unlike Android, no connection can ever arrive: Accept only returns by throwing once
			// Close is called.
			closed.Wait();
			throw new Java.IO.IOException("bt socket closed, read return: -1");
		}

		public void Close() { closed.Set(); }
		protected override void Dispose(bool disposing) { Close(); }
	}
}

namespace Android.Locations
{
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object, IParcelable
	{
		float accuracy;
		double altitude;

		public Location(string provider) { Provider = provider; }
		public Location(Location l)
		{
			Provider = l.Provider; Latitude = l.Latitude; Longitude = l.Longitude; Time = l.Time; ElapsedRealtimeNanos = l.ElapsedRealtimeNanos;
			Speed = l.Speed; Bearing = l.Bearing; Extras = l.Extras;
			if (l.HasAccuracy) Accuracy = l.Accuracy;
			if (l.HasAltitude) Altitude = l.Altitude;
		}
		protected Location(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public long Time { get; set; }
		public long ElapsedRealtimeNanos { get; set; }
		public float Speed { get; set; }
		public float Bearing { get; set; }
		public Bundle Extras { get; set; }
		public bool HasAccuracy { get; private set; }
		public bool HasAltitude { get; private set; }
		/// <summary>
		/// True only for a nonzero value, so a speed or bearing set to 0 reads as missing; on
		/// Android the setter marks it present.
		/// </summary>
		public bool HasSpeed { get { return Speed != 0; } }
		public bool HasBearing { get { return Bearing != 0; } }
		public float Accuracy { get { return accuracy; } set { accuracy = value; HasAccuracy = true; } }
		public double Altitude { get { return altitude; } set { altitude = value; HasAltitude = true; } }
	}

	/// <summary>Location providers: gps and network, with no fix. A test provider delivers the
	/// locations set on it to the listeners of its name.</summary>
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		public const string PassiveProvider = "passive";
		public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

		readonly List<Tuple<string, ILocationListener, Looper>> listeners = new List<Tuple<string, ILocationListener, Looper>>();
		readonly Dictionary<string, bool> testProviders = new Dictionary<string, bool>();
		readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();

		internal LocationManager() { }

		public IList<string> AllProviders { get { return new[] { GpsProvider, NetworkProvider, PassiveProvider }.Union(testProviders.Keys).ToList(); } }

		/// <summary>
		/// Any name that is not a test provider, even an unknown one, counts as enabled; on Android
		/// this follows the device's location settings.
		/// </summary>
		public bool IsProviderEnabled(string provider) { return !testProviders.TryGetValue(provider, out var enabled) || enabled; }

		public Location GetLastKnownLocation(string provider) { lock (lastKnown) return lastKnown.TryGetValue(provider, out var l) ? l : null; }

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			RequestLocationUpdates(provider, minTime, minDistance, listener, Looper.MyLooper() ?? Looper.MainLooper);
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener, Looper looper)
		{
			// minTime and minDistance are ignored, and a second request with the same listener
			// adds another entry, so the listener is called once per entry; Android replaces the
			// earlier request.
			lock (listeners)
				listeners.Add(Tuple.Create(provider, listener, looper));
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (listeners)
				listeners.RemoveAll(l => l.Item2 == listener);
		}

		public void AddTestProvider(string name, bool requiresNetwork, bool requiresSatellite, bool requiresCell, bool hasMonetaryCost, bool supportsAltitude, bool supportsSpeed, bool supportsBearing, [GeneratedEnum] Power powerRequirement, [GeneratedEnum] SensorStatus accuracy)
		{
			// The capability arguments are ignored; adding a name again resets it to disabled.
			testProviders[name] = false;
		}

		public void RemoveTestProvider(string provider) { testProviders.Remove(provider); }

		public void SetTestProviderEnabled(string provider, bool enabled)
		{
			if (!testProviders.ContainsKey(provider))
				throw new Java.Lang.IllegalArgumentException("Provider \"" + provider + "\" unknown");
			testProviders[provider] = enabled;
			Deliver(provider, l => { if (enabled) l.OnProviderEnabled(provider); else l.OnProviderDisabled(provider); });
		}

		public void SetTestProviderStatus(string provider, [GeneratedEnum] Availability status, Bundle extras, long updateTime)
		{
			Deliver(provider, l => l.OnStatusChanged(provider, status, extras));
		}

		public void SetTestProviderLocation(string provider, Location loc)
		{
			if (!testProviders.ContainsKey(provider))
				throw new Java.Lang.IllegalArgumentException("Provider \"" + provider + "\" unknown");
			lock (lastKnown)
				lastKnown[provider] = loc;
			if (testProviders[provider])
				Deliver(provider, l => l.OnLocationChanged(loc));
		}

		void Deliver(string provider, Action<ILocationListener> call)
		{
			List<Tuple<string, ILocationListener, Looper>> targets;
			lock (listeners)
				targets = listeners.Where(l => l.Item1 == provider).ToList();
			foreach (var t in targets)
			{
				if (t.Item3 == Looper.MainLooper)
					Looper.PostToMainThread(() => call(t.Item2));
				else
					new Handler(t.Item3).Post(() => call(t.Item2));
			}
		}
	}
}

namespace Android.Hardware
{
	public enum SensorStatus { Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

	public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Pressure = 6, Proximity = 8, Gravity = 9, RotationVector = 11 }

	public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	public sealed class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type) { Type = type; }
		public SensorType Type { get; }
		public string Name { get { return Type.ToString(); } }
	}

	public class SensorEvent : Java.Lang.Object
	{
		public SensorEvent(Sensor sensor, SensorStatus accuracy, IList<float> values) { Sensor = sensor; Accuracy = accuracy; Values = values; }
		public Sensor Sensor { get; }
		public SensorStatus Accuracy { get; }
		public IList<float> Values { get; }
		public long Timestamp { get; set; }
	}

	/// <summary>The sensors are present and report nothing.</summary>
	public class SensorManager : Java.Lang.Object
	{
		readonly List<ISensorEventListener> listeners = new List<ISensorEventListener>();

		internal SensorManager() { }

		readonly Dictionary<SensorType, Sensor> sensors = new Dictionary<SensorType, Sensor>();

		// as on Android, one Sensor object per sensor: callers tell events apart by reference
		public Sensor GetDefaultSensor([GeneratedEnum] SensorType type) { lock (sensors) return sensors.TryGetValue(type, out var s) ? s : sensors[type] = new Sensor(type); }

		/// <summary>
		/// The sensor and rate are ignored and no event is ever sent; each call adds the listener
		/// again, and the two-argument UnregisterListener removes it from every sensor, not only
		/// the one named as on Android.
		/// </summary>
		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, [GeneratedEnum] SensorDelay rate) { lock (listeners) listeners.Add(listener); return true; }
		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, [GeneratedEnum] SensorDelay rate, Handler handler) { return RegisterListener(listener, sensor, rate); }
		public void UnregisterListener(ISensorEventListener listener) { lock (listeners) listeners.RemoveAll(l => l == listener); }
		public void UnregisterListener(ISensorEventListener listener, Sensor sensor) { UnregisterListener(listener); }

		/// <summary>Android's rotation matrix from gravity and geomagnetic vectors (R 3x3 or 4x4).</summary>
		public static bool GetRotationMatrix(float[] R, float[] I, float[] gravity, float[] geomagnetic)
		{
			float Ax = gravity[0], Ay = gravity[1], Az = gravity[2];
			float Ex = geomagnetic[0], Ey = geomagnetic[1], Ez = geomagnetic[2];
			float Hx = Ey * Az - Ez * Ay, Hy = Ez * Ax - Ex * Az, Hz = Ex * Ay - Ey * Ax;
			float normH = (float)Math.Sqrt(Hx * Hx + Hy * Hy + Hz * Hz);
			if (normH < 0.1f)
				return false;
			float invH = 1.0f / normH;
			Hx *= invH; Hy *= invH; Hz *= invH;
			float invA = 1.0f / (float)Math.Sqrt(Ax * Ax + Ay * Ay + Az * Az);
			Ax *= invA; Ay *= invA; Az *= invA;
			float Mx = Ay * Hz - Az * Hy, My = Az * Hx - Ax * Hz, Mz = Ax * Hy - Ay * Hx;
			if (R != null)
			{
				if (R.Length == 9)
				{
					R[0] = Hx; R[1] = Hy; R[2] = Hz;
					R[3] = Mx; R[4] = My; R[5] = Mz;
					R[6] = Ax; R[7] = Ay; R[8] = Az;
				}
				else if (R.Length == 16)
				{
					R[0] = Hx; R[1] = Hy; R[2] = Hz; R[3] = 0;
					R[4] = Mx; R[5] = My; R[6] = Mz; R[7] = 0;
					R[8] = Ax; R[9] = Ay; R[10] = Az; R[11] = 0;
					R[12] = 0; R[13] = 0; R[14] = 0; R[15] = 1;
				}
			}
			if (I != null)
			{
				float invE = 1.0f / (float)Math.Sqrt(Ex * Ex + Ey * Ey + Ez * Ez);
				float c = (Ex * Mx + Ey * My + Ez * Mz) * invE;
				float s = (Ex * Ax + Ey * Ay + Ez * Az) * invE;
				if (I.Length == 9)
				{
					I[0] = 1; I[1] = 0; I[2] = 0;
					I[3] = 0; I[4] = c; I[5] = s;
					I[6] = 0; I[7] = -s; I[8] = c;
				}
				else if (I.Length == 16)
				{
					I[0] = 1; I[1] = 0; I[2] = 0;
					I[4] = 0; I[5] = c; I[6] = s;
					I[8] = 0; I[9] = -s; I[10] = c;
					I[3] = I[7] = I[11] = I[12] = I[13] = I[14] = 0;
					I[15] = 1;
				}
			}
			return true;
		}

		/// <summary>Azimuth, pitch and roll (radians) from a rotation matrix.</summary>
		public static float[] GetOrientation(float[] R, float[] values)
		{
			if (R.Length == 9)
			{
				values[0] = (float)Math.Atan2(R[1], R[4]);
				values[1] = (float)Math.Asin(-R[7]);
				values[2] = (float)Math.Atan2(-R[6], R[8]);
			}
			else
			{
				values[0] = (float)Math.Atan2(R[1], R[5]);
				values[1] = (float)Math.Asin(-R[9]);
				values[2] = (float)Math.Atan2(-R[8], R[10]);
			}
			return values;
		}
	}
}

namespace Android.Net.Wifi
{
	public enum AuthAlgorithmType { Open = 0, Shared = 1, Leap = 2 }

	public enum KeyManagementType { None = 0, WpaPsk = 1, WpaEap = 2, IEEE8021X = 3 }

	public enum GroupCipherType { Wep40 = 0, Wep104 = 1, Tkip = 2, Ccmp = 3 }

	public class WifiConfiguration : Java.Lang.Object, IParcelable
	{
		public string Ssid { get; set; }
		public string PreSharedKey { get; set; }
		public Java.Util.BitSet AllowedAuthAlgorithms { get; } = new Java.Util.BitSet();
		public Java.Util.BitSet AllowedGroupCiphers { get; } = new Java.Util.BitSet();
		public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
	}

	public class WifiInfo : Java.Lang.Object, IParcelable
	{
		public int NetworkId { get { return -1; } }
		public string SSID { get { return "<unknown ssid>"; } }
		public string MacAddress { get { return "02:00:00:00:00:00"; } }
		public int IpAddress { get { return 0; } }
	}

	/// <summary>Wi-Fi: present, connected to nothing; no hotspot runs.</summary>
	public class WifiManager : Java.Lang.Object
	{
		bool apEnabled;
		WifiConfiguration apConfig = new WifiConfiguration();

		internal WifiManager() { }

		public bool IsWifiEnabled { get; private set; } = true;
		public WifiInfo ConnectionInfo { get { return new WifiInfo(); } }
		public bool SaveConfiguration() { return true; }
		/// <summary>
		/// Takes effect at once with no state broadcast; on Android the change is asynchronous.
		/// </summary>
		public bool SetWifiEnabled(bool enabled) { IsWifiEnabled = enabled; return true; }

		[Register("isWifiApEnabled")]
		Java.Lang.Boolean IsWifiApEnabled() { return new Java.Lang.Boolean(apEnabled); }

		[Register("getWifiApConfiguration")]
		WifiConfiguration GetWifiApConfiguration() { return apConfig; }

		[Register("setWifiApConfiguration")]
		Java.Lang.Boolean SetWifiApConfiguration(WifiConfiguration config) { apConfig = config; return Java.Lang.Boolean.True; }

		[Register("setWifiApEnabled")]
		Java.Lang.Boolean SetWifiApEnabled(WifiConfiguration config, Java.Lang.Boolean enabled) { apConfig = config ?? apConfig; apEnabled = enabled.BooleanValue(); return Java.Lang.Boolean.True; }

		[Register("setWifiEnabled")]
		Java.Lang.Boolean SetWifiEnabledHidden(Java.Lang.Boolean enabled) { IsWifiEnabled = enabled.BooleanValue(); return Java.Lang.Boolean.True; }
	}
}

namespace Android.Telephony
{
	/// <summary>No telephony: no device id.</summary>
	public class TelephonyManager : Java.Lang.Object
	{
		internal TelephonyManager() { }
		public string DeviceId { get { return null; } }
	}
}

namespace Java.Util
{
	public class BitSet : Java.Lang.Object
	{
		readonly HashSet<int> bits = new HashSet<int>();
		/// <summary>
		/// A negative index is stored like any other, where java.util.BitSet throws
		/// IndexOutOfBoundsException.
		/// </summary>
		public void Set(int bitIndex) { bits.Add(bitIndex); }
		public void Clear(int bitIndex) { bits.Remove(bitIndex); }
		public void Clear() { bits.Clear(); }
		public bool Get(int bitIndex) { return bits.Contains(bitIndex); }
	}
}
