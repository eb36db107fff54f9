/*
 * Reports the device's identity and state: equipment ID, serial number, sensor type, system name,
 * and whether location is on. On a device that passes IsZeno20, the equipment data comes from the
 * manufacturer data blob of the "DeviceService" system service, and native code decodes it. On
 * other devices the serial number is folded from Build.Serial, and the equipment ID is kept in
 * default shared preferences. GetEquipmentInfo is the shared reader. The public getters call it on
 * every use, nothing is cached, and on failure they return its zeroed outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Log = log4net.ILog;
using LogManager = log4net.LogManager;
using System.Runtime.InteropServices;
using Android.App;
using Android.OS;
using Android.Bluetooth;
using Android.Content;
using Android.Locations;
using Android.Preferences;
using Android.Provider;
using Android.Content.PM;
using Device.Service;

namespace ALRINOR.Zeno
{
    public class SystemInfo
    {
        #region "Private Properties"

        private static Log log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion //"Private Properties"
        #region "Public Static Methods"

        /// <summary>
        /// Native decoder in the SystemUtilities library; it takes a pointer to the raw
        /// manufacturer data, fills the four outputs and returns whether decoding succeeded.
        /// </summary>
        [DllImport("SystemUtilities", EntryPoint = "DecodeSystemInfo")]
        public static extern bool libDecodeSystemInfo(IntPtr ipData, out uint ulEquipmentID, out uint ulSerialNumber, out long ullHardwareSpecificNumber, out byte bySensorType);
            
        /// <summary>
        /// get equipment id.
        /// </summary>
        /// <returns></returns>
        public static uint GetEquipmentId()
        {
            // get equipment id from device.
            byte sensortype;
            uint ulEquipmentConfigurationID, ulSerialNumber;

            // The success flag is ignored, so a failed read returns 0.
            GetEquipmentInfo(out ulEquipmentConfigurationID, out ulSerialNumber, out sensortype);
            return ulEquipmentConfigurationID;
        }

        /// <summary>
        /// Stores the equipment ID so that a later GetEquipmentId returns it; returns false if
        /// anything throws.
        /// </summary>
        public static bool SetEquipmentId(uint ulEquipmentId)
        {
            try
            {
                if(IsZeno20())
                {
                    IntPtr dataPtr = IntPtr.Zero;
                    try
                    {
                        IDeviceService mfgdataHelper = DeviceServiceStub.AsInterface(ServiceManager.GetService("DeviceService"));
                        byte[] mfgData = (byte[])mfgdataHelper.GetCustomerMfgData();

                        // Convert the byte[] to a IntPtr
                        dataPtr = Marshal.AllocCoTaskMem(mfgData.Length);
                        Marshal.Copy(mfgData, 0, dataPtr, mfgData.Length);

                        // BitConverter produces the four bytes in machine byte order and they
                        // replace bytes 0 to 3 of the blob; a blob shorter than four bytes makes
                        // CopyTo throw, which the inner catch logs before false is returned.
                        byte[] bEquipmentID = BitConverter.GetBytes(ulEquipmentId);
                        bEquipmentID.CopyTo(mfgData, 0);

                        // The whole blob is written back, so every byte after the first four keeps
                        // the value just read.
                        return mfgdataHelper.SetCustomerMfgData(mfgData);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                    finally
                    {
                        // Free the allocated memory
                        if (dataPtr != IntPtr.Zero)
                        {
                            Marshal.FreeCoTaskMem(dataPtr);
                        }

                    }
                }
                else
                {
                    ISharedPreferencesEditor preditor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
                    // The uint is stored as a signed int; GetEquipmentInfo casts it back to uint,
                    // so values above int.MaxValue round-trip unchanged.
                    preditor.PutInt("EquipmentId", (int)ulEquipmentId);
                    preditor.Commit();

                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }

        public static bool IsZeno20()
        {
            // Both the manufacturer and the device string must match exactly, case included.
            return Build.Manufacturer == "Alrinor" && Build.Device == "ZENO20";
        }

        public static bool IsZenoSmartNetRover()
        {
            byte sensortype;
            uint ulEquipmentConfigurationID, ulSerialNumber;
            GetEquipmentInfo(out ulEquipmentConfigurationID, out ulSerialNumber, out sensortype);

            // The sensor type is compared with 0x25; if the read fails the sensor type stays 0 and
            // this returns false.
            return sensortype==0x25;
        }

        public static bool IsAlrinorDevice()
        {
            return IsZeno20() ;
        }

        public static string GetSystemName()
        {
            //try to get system name from bluetooth adapter firstly
            BluetoothAdapter mBluetooth = BluetoothAdapter.DefaultAdapter;
            // BluetoothAdapter.DefaultAdapter is null on hardware without Bluetooth, which sends
            // the name lookup to the build properties instead.
            if(null != mBluetooth)
            {
                return mBluetooth.Name;
            }

            //if failed to get system name from bluetooth adapter, then to get system model info
            string Manufacturer = Build.Manufacturer;
            if(string.IsNullOrEmpty(Manufacturer))
            {
                return Build.Model;
            }
            else
            {
                // Capitalises the first letter of the manufacturer and appends the model, e.g.
                // manufacturer "foo" and model "X1" give "Foo X1".
                return string.Format("{0}{1} {2}", Char.ToUpper(Manufacturer[0]), Manufacturer.Substring(1), Build.Model);
            }
        }

        /// <summary>
        /// get serial number
        /// </summary>
        /// <returns></returns>
        public static uint GetSerialNumber()
        {
            // get serial number from device.
            byte sensortype;
            uint ulEquipmentConfigurationID, ulSerialNumber;

            GetEquipmentInfo(out ulEquipmentConfigurationID, out ulSerialNumber, out sensortype);
            return ulSerialNumber;
        }

        /// <summary>
        /// get equipment info.
        /// </summary>
        /// <returns>
        /// true: get equipment info successfully, false: failed to get equipment info
        /// </returns>
        private static bool GetEquipmentInfo(out uint ulEquipmentId, out uint ulSerialNumber, out byte bySensorType)
        {
            // Outputs are zeroed first, so a path that throws before the native call leaves them
            // all at 0.
            bySensorType = 0;
            ulEquipmentId = 0;
            ulSerialNumber = 0;
            try
            {
                if(IsZeno20())
                {
                    IntPtr dataPtr = IntPtr.Zero;
                    try
                    {
                        IDeviceService mfgdataHelper = DeviceServiceStub.AsInterface(ServiceManager.GetService("DeviceService"));
                        byte[] mfgData = (byte[])mfgdataHelper.GetCustomerMfgData();

                        // Convert the byte[] to a IntPtr
                        dataPtr = Marshal.AllocCoTaskMem(mfgData.Length);
                        // The native decoder reads unmanaged memory, so the blob is copied into a
                        // CoTaskMem buffer that the finally block frees whether decoding returns
                        // or throws.
                        Marshal.Copy(mfgData, 0, dataPtr, mfgData.Length);

                        // Process
                        long lHardwareSpecificNumber;
                        // The hardware-specific number is decoded but discarded.
                        return libDecodeSystemInfo(dataPtr, out ulEquipmentId, out ulSerialNumber, out lHardwareSpecificNumber, out bySensorType);
                    }
                    catch(Exception ex)
                    {
                        log.Error(ex);
                    }
                    finally
                    {
                        // Free the allocated memory
                        if (dataPtr != IntPtr.Zero)
                        {
                            Marshal.FreeCoTaskMem(dataPtr);
                        }

                    }
                }
                else
                {
                    // Folds the characters of Build.Serial into 32 bits: each run of four
                    // characters forms a little-endian word (character j at shift 8*j), and the
                    // words are XORed together, e.g. "ABCDE" gives 0x44434241 XOR 0x45 =
                    // 0x44434204; an empty serial leaves 0.
                    int i = 0;
                    char[] serial = Android.OS.Build.Serial.ToCharArray();
                    while (i < serial.Length)
                    {
                        UInt32 ch = 0;
                        for (int j = 0; j < 4 && i < serial.Length; ++j, ++i)
                        {
                            ch |= (uint)serial[i] << (j * 8);
                        }
                        ulSerialNumber ^= ch;
                    }
                    // Values over 9999999 keep only their low 23 bits, at most 8388607, so the
                    // result never exceeds seven digits; 0x44434204 becomes 0x434204, which is
                    // 4407812.
                    if (ulSerialNumber > 9999999)
                    {
                        ulSerialNumber = ulSerialNumber & 0x7fffff;
                    }

                    ISharedPreferences appConfig = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                    // Returns 0 when SetEquipmentId has never stored a value on this device.
                    ulEquipmentId = (uint)appConfig.GetInt("EquipmentId", 0);

                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns false when location is off or when the check throws.
        /// </summary>
        public static bool IsLocationEnabled()
        {
            try
            {
                // API level 19 and later expose a single location mode setting in which 0 means
                // off.
                if ((int)Build.VERSION.SdkInt >= 19)
                {
                    return Settings.Secure.GetInt(Application.Context.ContentResolver, Settings.Secure.LocationMode) != 0;
                }
                else
                {
                    PackageManager packageManager = Application.Context.PackageManager;
                    string locationProviders = Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.LocationProvidersAllowed);
                    // On older releases, a device with GPS counts as enabled only when the GPS
                    // provider is in the allowed list; without GPS, any non-empty list counts.
                    if (packageManager.HasSystemFeature(PackageManager.FeatureLocationGps))
                    {
                        return locationProviders.Contains(LocationManager.GpsProvider);
                    }
                    return !string.IsNullOrEmpty(locationProviders);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }
        #endregion
    }
}
