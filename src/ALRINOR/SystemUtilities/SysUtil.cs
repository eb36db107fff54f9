using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using SkiaSharp;

namespace ALRINOR.SystemUtilities
{
    /// <summary>
    /// System helpers of the app: its folders under the data root (ZENO_DATA_ROOT, default ./zeno-data), removable storages,
    /// images of resources, ticks, Bluetooth addresses and the device
    /// </summary>
    public static class SysUtil
    {
        private static readonly Stopwatch s_ticks = Stopwatch.StartNew();

        /// <summary>
        /// The data root all storages of the app live under
        /// </summary>
        public static string DataRoot
        {
            get { return Android.Content.DataRoot.Path; }
        }

        /// <summary>
        /// The folder that holds "Alrinor Geosystems/Zeno", ending with a directory separator
        /// </summary>
        public static string ApplicationDataFolder
        {
            get { return DataRoot + System.IO.Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The folder log files are written to, ending with a directory separator
        /// </summary>
        public static string LogfilePath
        {
            get
            {
                string strPath = System.IO.Path.Combine(DataRoot, "Alrinor Geosystems", "Zeno", "Logging") + System.IO.Path.DirectorySeparatorChar;
                Directory.CreateDirectory(strPath);
                return strPath;
            }
        }

        /// <summary>
        /// Milliseconds since the app started
        /// </summary>
        public static long GetTickCount()
        {
            return s_ticks.ElapsedMilliseconds;
        }

        /// <summary>
        /// True on the ZENO20 device
        /// </summary>
        public static bool IsZeno20()
        {
            return Build.Manufacturer == "Alrinor" && Build.Device == "ZENO20";
        }

        /// <summary>
        /// True if a network interface is up
        /// </summary>
        public static bool IsNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// The height of the status bar in pixels (24 dp)
        /// </summary>
        public static int GetStatusBarHeight(Resources res)
        {
            return (int)Math.Ceiling(24 * res.DisplayMetrics.Density);
        }

        /// <summary>
        /// The mount folder of a removable storage (mounted when the folder exists)
        /// </summary>
        public static string GetExternalStoragePath(ExternalStorageKind kind)
        {
            return System.IO.Path.Combine(DataRoot, kind == ExternalStorageKind.Usb ? "usbStorage" : "extSdCard");
        }

        /// <summary>
        /// True if the removable storage is mounted
        /// </summary>
        public static bool IsExternalStorageAvailable(ExternalStorageKind kind)
        {
            return Directory.Exists(GetExternalStoragePath(kind));
        }

        /// <summary>
        /// "00:11:22:AA:BB:CC" as the number 0x001122AABBCC
        /// </summary>
        public static long ConvertBluetoothAddressToLong(string strAddress)
        {
            return long.Parse(strAddress.Replace(":", ""), NumberStyles.HexNumber);
        }

        /// <summary>
        /// The number 0x001122AABBCC as "00:11:22:AA:BB:CC"
        /// </summary>
        public static string ConvertBluetoothAddressToString(long lAddress)
        {
            string[] bytes = new string[6];
            for (int i = 0; i < 6; i++)
                bytes[i] = ((lAddress >> (8 * (5 - i))) & 0xFF).ToString("X2");
            return string.Join(":", bytes);
        }

        /// <summary>
        /// The bitmap of a drawable resource
        /// </summary>
        public static Bitmap GetImage(int nResourceId)
        {
            return BitmapFactory.DecodeResource(Application.Context.Resources, nResourceId);
        }

        /// <summary>
        /// Writes the image of a resource to a PNG file under the app data folder (once) and returns its full path
        /// </summary>
        public static string GetImageFile(int nResourceId, string strRelativePath)
        {
            return GetImageFile(nResourceId, strRelativePath, 0, 0, 0);
        }

        /// <summary>
        /// Writes the image of a resource to a PNG file under the app data folder (once) and returns its full path:
        /// pixels of the colour unMaskColor get unNewColor, pixels of the RGB colour unTransparentColor become transparent.
        /// </summary>
        public static string GetImageFile(int nResourceId, string strRelativePath, uint unMaskColor, uint unNewColor, uint unTransparentColor)
        {
            string strFile = System.IO.Path.Combine(DataRoot, "Alrinor Geosystems", "Zeno", strRelativePath);
            if (File.Exists(strFile))
                return strFile;
            Bitmap bmp = GetImage(nResourceId);
            using (SKBitmap image = new SKBitmap(bmp.Width, bmp.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul))
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        uint unPixel = (uint)bmp.GetPixel(x, y);
                        if (unMaskColor != 0 && unPixel == unMaskColor)
                            unPixel = unNewColor;
                        else if (unTransparentColor != 0 && (unPixel & 0xFFFFFF) == (unTransparentColor & 0xFFFFFF))
                            unPixel = 0;
                        image.SetPixel(x, y, new SKColor(unPixel));
                    }
                }
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strFile));
                using (FileStream stream = File.Create(strFile))
                    image.Encode(stream, SKEncodedImageFormat.Png, 100);
            }
            return strFile;
        }
    }
}
