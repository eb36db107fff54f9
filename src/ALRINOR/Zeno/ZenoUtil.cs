/*
 * Holds package and service name constants, picks the location service name that matches the
 * running package, and derives an uppercase MD5 hex string from an equipment number. The native
 * SetApplicationCachePath call passes a path to the same SystemUtilities library that SystemInfo
 * uses.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno
{
    public class ZenoUtil
    {
        /// <summary>
        /// The public key of Zeno
        /// </summary>
        public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100933dc4764e8a6688e1a32fb8df985b0b5fd7fe611c1fe89a45c1ea396869318bd5d4f55683c9992897dc2c48f85ae9dfb59cea901664ec04aaa3262894bca72f89a21c33dbd6815a08a68d228fcba43f421ca95be17f4ec4ae2984080d9b0dcf20346e24b86215b3e6edb5d907af9c8a45fc822428cd957a5fd2c86c0bc243eb";

        /// <summary>
        /// Zeno Control package name.
        /// </summary>
        public const string PKGNAME_ZENOMOBILE = "com.alrinor.zenomobile";
        public const string PKGNAME_ZENOMOBILE_Z20 = "Alrinor.ZenoMobile";
        public const string PKGNAME_ZENOCONNECT = "com.alrinor.zenoconnect";
        public const string PKGNAME_ZENOCONNECT_Z20 = "Alrinor.ZenoConnect";
        public const string LOCATION_SERVICE_Z20 = "com.alrinor.zeno.AlrinorLocationService";
        public const string LOCATION_SERVICE_ZENOMOBILE = "com.alrinor.zenomobile.LocationService";
        public const string LOCATION_SERVICE_ZENOCONNECT = "com.alrinor.zenoconnect.LocationService";

        /// <summary>
        /// The path is marshalled as a BSTR for the native side.
        /// </summary>
        [DllImport("SystemUtilities", EntryPoint = "SetApplicationCachePath")]
        public extern static void SetApplicationCachePath([MarshalAs(UnmanagedType.BStr)] string strPath);

        /// <summary>
        /// Returns the empty string when the running package matches none of the four known package
        /// names.
        /// </summary>
        public static String GetLocationServiceName()
        {
            String sPackageName = Android.App.Application.Context.PackageName;

            if (sPackageName == PKGNAME_ZENOMOBILE)
            {
                return LOCATION_SERVICE_ZENOMOBILE;
            }
            else if (sPackageName == PKGNAME_ZENOCONNECT)
            {
                return LOCATION_SERVICE_ZENOCONNECT;
            }
            else if(sPackageName == PKGNAME_ZENOCONNECT_Z20 || sPackageName == PKGNAME_ZENOMOBILE_Z20)
            {
                return LOCATION_SERVICE_Z20;
            }

            return "";
        }

        /// <summary>
        /// Pads the number to at least five characters and splits it into its last five characters
        /// and the rest. The rest is padded to five, and prefix + password + suffix is hashed with
        /// MD5, giving 32 uppercase hex characters. For example, "123" becomes "00123" with prefix
        /// "00000", and "1234567" splits into prefix "00012" and suffix "34567"; a null input
        /// throws.
        /// </summary>
        public static string GenerateEquipmentNumberHash(string strEquipmentNumber)
        {

            #region Prepend 0 to EquipmentID and SerialNumber if it has less 5 digit length

            while (strEquipmentNumber.Length < 5)
                strEquipmentNumber = strEquipmentNumber.Insert(0, "0");

            string strPrefix = strEquipmentNumber.Substring(0, strEquipmentNumber.Length - 5);
            // A prefix longer than five characters is kept whole, not truncated.
            while (strPrefix.Length < 5)
                strPrefix = strPrefix.Insert(0, "0");

            #endregion

            const string strPassword = "<EQUIPMENT_HASH_SECRET>";
            strPrefix = strPrefix + strPassword + strEquipmentNumber.Substring(strEquipmentNumber.Length - 5, 5);

            using (var md5Hash = MD5.Create())
            {
                StringBuilder result = new StringBuilder();

                // Convert the input string to a byte array and compute the hash.
                byte[] strToHash = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strPrefix));

                // Loop through each byte of the hashed data
                // and format each one as a hexadecimal string.
                for (int i = 0; i < strToHash.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte; the ToUpper call after the
                    // loop makes the final string uppercase.
                    result.Append(strToHash[i].ToString("x2"));
                }

                // Return the hexadecimal string.
                strPrefix = result.ToString().ToUpper();
            }

            return strPrefix;
        }
    }
}
