/*
 * Wraps the native "SystemUtilities" licensing library behind one shared instance. The private
 * constructor builds a 64-byte device buffer, passes it with the key file path to the native init,
 * and then starts a background loop that checks expiry once a day. GetInfoFromKey decodes a key
 * string without installing it, and QueryLicense reads the installed licence for a product. Both
 * turn the native bytes into LicenseInfo and MaintenanceInfo objects, the licence part through
 * SetLicenseInformation. AddLicense checks and installs a key and raises OnLicenseAdded, while the
 * daily loop raises the expiring and expired events for the licence or for maintenance.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;
using Android.Preferences;
using Android.Content.PM;
using Android.App;
using System.Threading.Tasks;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno
{

	[Guid("BD41A663-03B1-4C28-BEC1-1494F226269C")]    //important to get the right CLSID !!!
	[ClassInterface(ClassInterfaceType.None)]   //IMPORTANT to expose INTERFACEs and not CLASSes -> this is much better versioning
	[ProgId("ALRINOR.Zeno.LicenseManager")]
	[ComVisible(true)]
	public sealed class LicenseManager : ILicenseManager, ILicenseManagerEvents
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Stays null until the first GetInstance call and then holds the one instance that later
		/// calls return.
		/// </summary>
		private static ILicenseManager m_LicMgr = null;

        /// <summary>
        /// Warning threshold in whole days. A remaining count from 1 to 15 raises an expiring
        /// event, and 0 or less raises an expired event.
        /// </summary>
        private const int LICENSE_WARNING_DAYS = 15;

		//public import to call license manager native functions
		[DllImport("SystemUtilities", EntryPoint = "Init")]
		public static extern void licInit([MarshalAs(UnmanagedType.LPStr)]string strLicFile, IntPtr ipData);
		
		[DllImport("SystemUtilities", EntryPoint = "AddLicense")]
		public static extern bool licAddLicense([MarshalAs(UnmanagedType.LPStr)]string strLicense);

		/// <summary>
		/// Reads the installed licence for one software option byte. Its out values are the licence
		/// option and the day count that SetLicenseInformation maps.
		/// </summary>
		[DllImport("SystemUtilities", EntryPoint = "DecodeSoftwareOption")]
		public static extern bool licDecodeSoftwareOption(byte ucSoftwareOption, out byte rucLicenseOption, out ushort runExpireDay);

		/// <summary>
		/// Reads a separate maintenance day count for an option. QueryLicense calls it only for
		/// Unlimited licences.
		/// </summary>
		[DllImport("SystemUtilities", EntryPoint = "DecodeMaintenanceLicense")]
		public static extern bool licDecodeMaintenanceLicense(byte ucSoftwareOption, out ushort runExpireDay);
		
		[DllImport("SystemUtilities", EntryPoint = "GetLicense")]
		public static extern bool licGetLicense(byte ucLicenseType, uint ulLicensId, byte ucKeyBufferSize, [MarshalAs(UnmanagedType.LPStr)] out string szLicenseKey);

        /// <summary>
        /// Decodes a key string into its serial number, software option byte (the product), licence
        /// option byte (the licence type) and a day count that is added to the fixed base date. A
        /// false return means the key did not decode.
        /// </summary>
        [DllImport("SystemUtilities", EntryPoint = "DecodeLicenseInfo")]
        public static extern bool licDecodeLicenseInfo([MarshalAs(UnmanagedType.LPStr)]string szLicenseKey, out UInt32 ulSerialNumber, out Byte ucSoftwareOption, out byte ucLicenseOption, out ushort unExpireDay);

        private LicenseManager()
        {
            try
            {
                var cmd = new byte[64];
                // On devices where IsZeno20 is true, the buffer is replaced by the device
                // service's manufacturing data. If the service is not found, the 64-byte array is
                // passed as it was created.
                if (SystemInfo.IsZeno20())
                {
                    var hi = Android.OS.ServiceManager.GetService("DeviceService");
                    if (hi != null)
                    {
                        var deviceService = Device.Service.DeviceServiceStub.AsInterface(hi);
                        cmd = deviceService.GetCustomerMfgData();
                    }
                }
                else
                {
                    // On other devices the buffer is built from the stored production key: the
                    // key's ASCII bytes go at offset 4, then the equipment id bytes are written
                    // from offset 0. With no stored key the array is passed unfilled.
                    var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                    var hi = prefs.GetString("ProductionKey", "");
                    if (!string.IsNullOrEmpty(hi))
                    {
                        System.Text.Encoding.ASCII.GetBytes(hi).CopyTo(cmd, 4);
                        BitConverter.GetBytes(SystemInfo.GetEquipmentId()).CopyTo(cmd, 0);
                    }
                }
                // Any exception here is logged and skipped, so construction still finishes. This
                // includes the ArgumentException from a key longer than the 60 bytes that follow
                // offset 4.
                Init(cmd);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // Started outside the try, so the expiry checks run even when native initialisation
            // failed.
            StartLicenseExpireJob();
        }

        /// <summary>
        /// Creates the instance on the first call, which runs the native init and starts the expiry
        /// loop; later calls return that same object.
        /// </summary>
        public static ILicenseManager GetInstance()
		{
			if (m_LicMgr == null)
			{
				m_LicMgr = new LicenseManager();
			}
			return m_LicMgr;
		}

        /// <summary>
        /// Initialize the License Manager.
        /// <para>Gets data from GNSC/Android.</para>
        /// </summary>
        /// <param name="arrData"></param>
        private void Init(byte[] arrData)
        {
            // The buffer is copied into unmanaged memory and freed in finally as soon as licInit
            // returns, so the native side can use that memory only during the call. The key file
            // passed is Zeno.key in the app's files directory.
            IntPtr ipData = IntPtr.Zero;
            try
            {
                ipData = Marshal.AllocCoTaskMem(arrData.Length);
                Marshal.Copy(arrData, 0, ipData, arrData.Length);

                licInit(Application.Context.FilesDir.AbsolutePath + "/Zeno.key", ipData);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                if (ipData != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ipData);
                }
            }
        }


        /// <summary>
        /// Licence option byte that SetLicenseInformation maps to an Unlimited, Standard licence
        /// with no expiry.
        /// </summary>
        const int LEIT_LT_Standard=0x01;
        /// <summary>
        /// Start a background job to check if the LICENSE has expired and fire the appropriate event.
        /// </summary>
        private void StartLicenseExpireJob()
        {
            // The loop never ends. Each pass checks the licence of the app's current product and
            // then blocks its thread for one day (TimeSpan(1,0,0,0)), so the first check runs as
            // soon as the task starts.
            var task = new Task(() =>
            {
                while (true)
                {
                    try
                    {
                        var licInfo = QueryLicense(ZenoApp.GetInstance().Product);
                        if (licInfo != null)
                        {
                            // Only Extended and Evaluation licences are checked against their own
                            // expiry. Every other type goes to the maintenance check, but only
                            // when maintenance info exists.
                            if (licInfo.License == LicenseType.Extended || licInfo.License == LicenseType.Evaluation)
                            {
                                // The int cast truncates toward zero. With 0.9 days left the count
                                // is 0 and OnLicenseExpired fires; 15.7 gives 15 and fires
                                // OnLicenseExpiring(15); 16.2 gives 16 and fires nothing.
                                int days = (int)licInfo.ExpiryDate.Subtract(DateTime.Now).TotalDays;
                                if (days <= 0)
                                {//the LICENSE has expired
                                    // Each handler call has its own catch, so a subscriber that
                                    // throws is logged and the loop carries on.
                                    try { OnLicenseExpired?.Invoke(); }catch (Exception ex) { log.Error(ex); }
                                }
                                else if(days<= LICENSE_WARNING_DAYS)
                                {
                                    try
                                    {
                                        OnLicenseExpiring?.Invoke(days);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex);
                                    }
                                }
                            }
                            else if(licInfo.MaintenanceInfo != null)
                            {
                                // For Unlimited licences this date comes from the separate
                                // maintenance licence. For other types outside the check above,
                                // QueryLicense copies the licence expiry into it.
                                int days = (int)licInfo.MaintenanceInfo.ExpiryDate.Subtract(DateTime.Now).TotalDays;
                                if (days <= 0)
                                {//the LICENSE has expired
                                    try { OnMaintenanceExpired?.Invoke(); }catch (Exception ex) { log.Error(ex); }
                                }
                                else if (days <= LICENSE_WARNING_DAYS)
                                {
                                    try
                                    {
                                        OnMaintenanceExpiring?.Invoke(days);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error(ex);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                    Task.Delay(new TimeSpan(1,0,0,0)).Wait();
                }
            });
            task.Start();
        }

        /// <summary>
        /// Add a license key.
        /// </summary>
        /// <param name="strLicenseKey"></param>
        /// <returns></returns>
        public bool AddLicense(string strLicenseKey)
        {
            // When IsAlrinorDevice is false, the key must decode and carry this device's serial
            // number. The first accepted key is stored as the production key and the native side
            // is reinitialised with it; later keys leave the stored one unchanged. Otherwise the
            // key goes straight to the native library.
            ILicenseInfo licInfo = GetInfoFromKey(strLicenseKey);
            if (!SystemInfo.IsAlrinorDevice())
            {//Android device, check if the key belongs to this device
                if (licInfo == null || licInfo.SerialNumber != SystemInfo.GetSerialNumber())
                {
                    return false;
                }

                var prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                var key = prefs.GetString("ProductionKey", "");
                if (string.IsNullOrEmpty(key))
                {//no production key has been defined => save
                    var edit = prefs.Edit();
                    edit.PutString("ProductionKey", strLicenseKey);
                    edit.Commit();

                    //init GNSS/Android
                    var cmd = new byte[64];
                    // Uses the same 64-byte layout as the constructor, so the native side is
                    // reinitialised with the new key before licAddLicense runs.
                    System.Text.Encoding.ASCII.GetBytes(strLicenseKey).CopyTo(cmd, 4);
                    BitConverter.GetBytes(SystemInfo.GetEquipmentId()).CopyTo(cmd, 0);
                    Init(cmd);
                }
            }

            // The native library makes the final decision on the key; the return value is its
            // result.
            var bRet = licAddLicense(strLicenseKey);
            if (bRet)
            {
                if (OnLicenseAdded != null)
                {
                    // On an Alrinor device licInfo can be null when the key did not decode here.
                    // Reading licInfo.Product then throws inside this try, and the empty catch
                    // discards that exception as it does exceptions from handlers.
                    try
                    {
                        OnLicenseAdded(licInfo.Product);
                    }
                    catch
                    {
                       
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Get the license info of a license key.
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public ILicenseInfo GetInfoFromKey(string strKey)
        {
            ushort unExpireDay;
            UInt32 ulSerialNumber;
            byte ucSwOption, ucLicOption;

            // Decodes only: nothing is stored and no event fires. A key that fails to decode
            // yields null.
            if (!licDecodeLicenseInfo(strKey, out ulSerialNumber, out ucSwOption, out ucLicOption, out unExpireDay))
            {
                return null;
            }

            ProductType eProduct = default(ProductType);
            // Only the three listed software option bytes map to a product. Any other option
            // returns null, so null also means the key is for none of these products.
            switch (ucSwOption)
            {
                case 0x50:// Zeno Field is option 'P'
                    eProduct = ProductType.ZenoField;
                    break;
                case 0x51:// Zeno Connect is option 'Q'
                    eProduct = ProductType.ZenoConnect;
                    break;
                case 0x53:// Zeno Mobile is option 'S'
                    eProduct = ProductType.ZenoMobile;
                    break;
                default:
                    return null;
            }
            LicenseInfo licInfo = new LicenseInfo();

            licInfo.Product = eProduct;
            licInfo.SerialNumber = ulSerialNumber;
            // Licence option 0 is handled here, not in SetLicenseInformation. It produces a
            // Production licence whose maintenance expiry and licence expiry are the same date.
            if (ucLicOption == 0)
            {//production key
                licInfo.License = LicenseType.Production;
                // The expiry is the base date plus unExpireDay whole days. For example, 0 gives
                // the base date itself, and 31 gives the first day of the next month.
                licInfo.MaintenanceInfo = new MaintenanceInfo() { ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(unExpireDay, 0, 0, 0)) };
                licInfo.ExpiryDate = licInfo.MaintenanceInfo.ExpiryDate;
            }
            else
            {
                SetLicenseInformation(licInfo, eProduct, ucLicOption, unExpireDay);
            }
            return licInfo;
        }


        /// <summary>
        /// Query license for a certain <see cref="Zeno.ProductType"/>.
        /// </summary>
        /// <param name="eProduct"></param>
        /// <returns></returns>
        public ILicenseInfo QueryLicense(ProductType eProduct)
        {
            LicenseInfo licInfo = null;
            try
            {
                byte ucOption = 0x00;
                // This is the reverse of the mapping in GetInfoFromKey. An unknown product returns
                // null before any native call.
                switch (eProduct)
                {
                    case ProductType.ZenoField:
                        ucOption = 0x50;
                        break;
                    case ProductType.ZenoMobile:
                        ucOption = 0x53;
                        break;
                    case ProductType.ZenoConnect:
                        ucOption = 0x51;
                        break;
                    default:
                        return null;
                }
                byte licType = 0;
                UInt16 expiryDays = 0;
                // A false return leaves licInfo null. If an exception is thrown after licInfo is
                // assigned, it is logged and the partly filled object is returned.
                if (licDecodeSoftwareOption(ucOption, out licType, out expiryDays))
                {
                    licInfo = new LicenseInfo();
                    licInfo.Product = eProduct;
                    SetLicenseInformation(licInfo, eProduct, licType, expiryDays);

                    MaintenanceInfo mi = new MaintenanceInfo();

                    // Non-Unlimited licences reuse their licence expiry as the maintenance expiry.
                    // Unlimited licences read a separate maintenance licence, and if that fails
                    // MaintenanceInfo becomes null, which the daily loop treats as nothing to
                    // check.
                    if (licInfo.License != LicenseType.Unlimited)
                    {
                        mi.ExpiryDate = licInfo.ExpiryDate;
                    }else if (!licDecodeMaintenanceLicense(ucOption, out expiryDays))
                    {
                        mi = null;
                    }
                    else
                    {
                        mi.ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(expiryDays, 0, 0, 0));
                    }

                    licInfo.MaintenanceInfo = mi;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return licInfo;
        }

        /// <summary>
        /// Maps the licence option byte and the product to a licence type, an edition and, for
        /// time-limited cases, an expiry equal to the base date plus expiryDays. Zeno Mobile has
        /// its own mapping for options 2 to 4, and all other products share the default branch.
        /// Option 1 and the Mobile case of option 2 set no expiry, so ExpiryDate keeps
        /// LicenseInfo's MaxValue default.
        /// </summary>
        private void SetLicenseInformation(LicenseInfo licInfo, ProductType eProduct, byte licType, int expiryDays)
        {
            switch (licType)
            {
                case LEIT_LT_Standard:
                    licInfo.License = LicenseType.Unlimited;
                    licInfo.Edition = EditionType.Standard;
                    break;

                case 0x02: //Temporary License without any limitations
                    // The default label sits with the Field and Connect cases, so any product
                    // except Zeno Mobile takes this branch. Case order does not matter in a C#
                    // switch.
                    switch (eProduct)
                    {
                        case ProductType.ZenoField:
                        case ProductType.ZenoConnect:
                        default:
                            {
                                licInfo.License = LicenseType.Extended;
                                licInfo.Edition = EditionType.Standard;
                                licInfo.ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(expiryDays, 0, 0, 0));
                                break;
                            }
                        case ProductType.ZenoMobile:
                            {
                                licInfo.License = LicenseType.Unlimited;
                                licInfo.Edition = EditionType.Professional;
                                break;
                            }
                    }
                    break;

                case 0x03: //Temporary License with limitations
                    switch (eProduct)
                    {
                        case ProductType.ZenoField:
                        case ProductType.ZenoConnect:
                        default:
                            {
                                licInfo.License = LicenseType.Evaluation;
                                licInfo.Edition = EditionType.Standard;
                                licInfo.ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(expiryDays, 0, 0, 0));
                                break;
                            }
                        case ProductType.ZenoMobile:
                            {
                                licInfo.License = LicenseType.Extended;
                                licInfo.Edition = EditionType.Professional;
                                licInfo.ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(expiryDays, 0, 0, 0));
                                break;
                            }
                    }
                    break;
                // Option 4 sets the expiry after the inner switch, so every product gets one.
                // Non-Mobile products get the enum defaults for licence type and edition.
                case 0x04: //Production Key
                    switch (eProduct)
                    {
                        case ProductType.ZenoField:
                        case ProductType.ZenoConnect:
                        default:
                            {
                                licInfo.License = default(LicenseType);
                                licInfo.Edition = default(EditionType);
                                break;
                            }
                        case ProductType.ZenoMobile:
                            {
                                licInfo.License = LicenseType.Evaluation;
                                licInfo.Edition = EditionType.Professional;
                                break;
                            }
                    }
                    licInfo.ExpiryDate = new DateTime(2002, 1, 1).Add(new TimeSpan(expiryDays, 0, 0, 0));
                    break;
                default:
                    licInfo = null;
                    break;
            }
        }

        #region ILicenseManagerEvents Members
        /// <summary>
        /// Raised from AddLicense on the caller's thread, and only when the native library accepted
        /// the key.
        /// </summary>
        public event LicenseManagerEvents.OnLicenseAddedEventHandler OnLicenseAdded;

        /// <summary>
        /// This event and the three below it are raised from the background expiry loop's thread.
        /// </summary>
        public event LicenseManagerEvents.OnLicenseExpiredEventHandler OnLicenseExpired;

        public event LicenseManagerEvents.OnLicenseExpiringEventHandler OnLicenseExpiring;

        public event LicenseManagerEvents.OnMaintenanceExpiredEventHandler OnMaintenanceExpired;

        public event LicenseManagerEvents.OnMaintenanceExpiringEventHandler OnMaintenanceExpiring;
        #endregion
    }
}
