/*
 * Exposes three managed callbacks to the native DataSources library. One maps an AutoCAD point
 * symbol number and an ARGB color to an image file path. The other two convert between a spatial
 * reference COM pointer and a file. Register hands the delegates to the native side through two
 * exported registration functions, and it must run before native code can call any of them. The
 * conversion callbacks report success as 0 and failure as -1, and the symbol callback returns an
 * empty string for an unknown symbol.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;
using log4net;

namespace ALRINOR.Zeno.Utilities
{
    public class GeoDatabase
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Native code calls this with a symbol number and a packed ARGB color and gets a file path
        /// string back.
        /// </summary>
        private delegate string dlgGetPointSymbolFileForAutoCAD(int nAutoCadSymbolNumber, UInt32 unARGBColor);

        /// <summary>
        /// Gives the native library the symbol lookup callback; Register ignores its bool result.
        /// </summary>
        [DllImport("DataSources", EntryPoint = "RegisterGetPointSymbolFileForAutoCAD")]
        private static extern bool RegisterGetPointSymbolFileForAutoCAD(
            [MarshalAs(UnmanagedType.FunctionPtr)]
            dlgGetPointSymbolFileForAutoCAD dlg);
        
        /// <summary>
        /// The native side can reach these callbacks only after this call. Each delegate is kept in a
        /// static field and passed as a function pointer, so the collector never frees it.
        /// </summary>
        public static void Register()
        {
            // The static delegate fields below are initialized before Register first reads them,
            // so their place after this method does not matter.
            RegisterGetPointSymbolFileForAutoCAD(s_dlgGetPointSymbolFile);
            RegisterConversionMethods(s_dlgToPrj, s_dlgFromPrj);
        }

        /// <summary>
        /// One delegate instance per callback, created once; every Register call passes these same
        /// instances.
        /// </summary>
        private static readonly dlgGetPointSymbolFileForAutoCAD s_dlgGetPointSymbolFile = GetPointSymbolFileForAutoCAD;
        private static readonly dlgConvertSpatialReferenceToPrj s_dlgToPrj = ConvertSpatialReferenceToPrj;
        private static readonly dlgConvertPrjToSpatialReference s_dlgFromPrj = ConvertPrjToSpatialReference;

        /// <summary>
        /// Native signature: a spatial reference pointer and a file name in, a 0 or -1 status out.
        /// </summary>
        private delegate int dlgConvertSpatialReferenceToPrj(IntPtr ipSpatialReference, string strFile);

        /// <summary>
        /// Native signature: a file name in, a spatial reference pointer out, with a 0 or -1
        /// status.
        /// </summary>
        private delegate int dlgConvertPrjToSpatialReference(string strFile, out IntPtr ipSpatialReference);

        /// <summary>
        /// Registers both conversion callbacks in one call, to-file first and from-file second.
        /// </summary>
        [DllImport("DataSources", EntryPoint = "RegisterConversionMethods")]
        private static extern void RegisterConversionMethods(
            [MarshalAs(UnmanagedType.FunctionPtr)]
            dlgConvertSpatialReferenceToPrj dlg1,
            [MarshalAs(UnmanagedType.FunctionPtr)]
            dlgConvertPrjToSpatialReference dlg2);

        public static int ConvertSpatialReferenceToPrj(IntPtr ipSpatialReference, string strFile)
        {
            // The raw pointer is wrapped as an ISpatialReference before conversion; a false result
            // from CoordUtil becomes -1.
            if (!CoordUtil.ConvertAlrinorSpatialReferenceToWkt(
                    ComObject<ISpatialReference>.GetInstance<ISpatialReference>(ipSpatialReference), strFile))
                return -1;
            return 0;
        }

        public static int ConvertPrjToSpatialReference(string strFile, out IntPtr ipSpatialReference)
        {
            ISpatialReference ipSpatRef = CoordUtil.ConvertWktToAlrinorSpatialReference(strFile);
            // The out pointer is set on both paths, so the native caller gets IntPtr.Zero together
            // with -1 when CoordUtil returns null.
            ipSpatialReference = ipSpatRef == null ? IntPtr.Zero : ipSpatRef.m_ip;
            if (ipSpatRef == null)
                return -1;
            return 0;
        }

        public static string GetPointSymbolFileForAutoCAD(int nAutoCadSymbolId, UInt32 unARGBColor)
        {
            // Stays 0 only on the default path, which returns before using it.
            int nResourceId = 0;

            // AutoCad Color Not Supported On Android (because of antialiasing)
            string strResourceFileName = "";
            // Eighteen symbol numbers are mapped, in four runs: 2 to 4, 32 to 36, 64 to 68 and 96
            // to 100. Each case sets a drawable id and the matching resource name.
            switch (nAutoCadSymbolId)
            {
                case 2:
                    nResourceId = Resource.Drawable.autocad_sym2_plus;
                    strResourceFileName = "autocad_sym2_plus";
                    break;
                case 3:
                    nResourceId = Resource.Drawable.autocad_sym3_cross;
                    strResourceFileName = "autocad_sym3_cross";
                    break;
                case 4:
                    nResourceId = Resource.Drawable.autocad_sym4_pin;
                    strResourceFileName = "autocad_sym4_pin";
                    break;

                case 32:
                    nResourceId = Resource.Drawable.autocad_sym32_dot_circle;
                    strResourceFileName = "autocad_sym32_dot_circle";
                    break;
                case 33:
                    nResourceId = Resource.Drawable.autocad_sym33_circle;
                    strResourceFileName = "autocad_sym33_circle";
                    break;
                case 34:
                    nResourceId = Resource.Drawable.autocad_sym34_plus_circle;
                    strResourceFileName = "autocad_sym34_plus_circle";
                    break;
                case 35:
                    nResourceId = Resource.Drawable.autocad_sym35_cross_circle;
                    strResourceFileName = "autocad_sym35_cross_circle";
                    break;
                case 36:
                    nResourceId = Resource.Drawable.autocad_sym36_pin_circle;
                    strResourceFileName = "autocad_sym36_pin_circle";
                    break;

                case 64:
                    nResourceId = Resource.Drawable.autocad_sym64_dot_square;
                    strResourceFileName = "autocad_sym64_dot_square";
                    break;
                case 65:
                    nResourceId = Resource.Drawable.autocad_sym65_square;
                    strResourceFileName = "autocad_sym65_square";
                    break;
                case 66:
                    nResourceId = Resource.Drawable.autocad_sym66_plus_square;
                    strResourceFileName = "autocad_sym66_plus_square";
                    break;
                case 67:
                    nResourceId = Resource.Drawable.autocad_sym67_cross_square;
                    strResourceFileName = "autocad_sym67_cross_square";
                    break;
                case 68:
                    nResourceId = Resource.Drawable.autocad_sym68_pin_square;
                    strResourceFileName = "autocad_sym68_pin_square";
                    break;

                case 96:
                    nResourceId = Resource.Drawable.autocad_sym96_dot_circle_square;
                    strResourceFileName = "autocad_sym96_dot_circle_square";
                    break;
                case 97:
                    nResourceId = Resource.Drawable.autocad_sym97_circle_square;
                    strResourceFileName = "autocad_sym97_circle_square";
                    break;
                case 98:
                    nResourceId = Resource.Drawable.autocad_sym98_plus_circle_square;
                    strResourceFileName = "autocad_sym98_plus_circle_square";
                    break;
                case 99:
                    nResourceId = Resource.Drawable.autocad_sym99_cross_circle_square;
                    strResourceFileName = "autocad_sym99_cross_circle_square";
                    break;
                case 100:
                    nResourceId = Resource.Drawable.autocad_sym100_pin_circle_square;
                    strResourceFileName = "autocad_sym100_pin_circle_square";
                    break;

                // Any other number, such as 0, 1 or 5 to 31, yields an empty string and no image.
                default: return "";
            }
            // The path carries the color in decimal, so each color gets its own file name. For
            // example, symbol 33 with color 0xFFFF0000 gives
            // Symbols/autocad_sym33_circle_4294901760.png.
            return SysUtil.GetImageFile(nResourceId,
                string.Format("Symbols/{0}_{1}.png", strResourceFileName, unARGBColor), 0xFFFFFFFF, unARGBColor,
                0xFFFFFF);
        }
    }
}
