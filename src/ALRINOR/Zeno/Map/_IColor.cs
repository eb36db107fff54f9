/*
 * Base wrapper for native color objects: it reads alpha, red, green, blue and the combined ARGB
 * int, but writes only alpha. IColor and IRgbColor both derive from it, and IRgbColor adds the
 * channel setters with its own imports while its getters come back here. Every accessor is a
 * native call through m_ip.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: _IColor
    /// </summary>
    /// <remarks>COM Component name: _IColor.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("06412508-BBE1-4007-82F4-375CE9FB8BAF")]
    public class _IColor : ComObject<ALRINOR.Zeno.Map._IColor>
    {
        #region FFI declaration

        /// <summary>
        /// Alpha is the only channel with a put entry in this class.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_put_Alpha")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_put_Alpha (IntPtr ipI, byte byAlpha);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_get_Alpha")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_get_Alpha (IntPtr ipI, out byte byAlpha);

        /// <summary>
        /// Red, Green, Blue and ARGB have only get entries here; writing them goes through
        /// IRgbColor's imports.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_get_Red")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_get_Red (IntPtr ipI, out byte byRed);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_get_Green")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_get_Green (IntPtr ipI, out byte byGreen);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_get_Blue")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_get_Blue (IntPtr ipI, out byte byBlue);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_get_ARGB")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_get_ARGB (IntPtr ipI, out int nARGB);

        /// <summary>
        /// Fetches all four channels in one native call through separate out bytes, instead of four
        /// property reads.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IColor_GetARGB")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IColor_GetARGB (IntPtr ipI, out byte byAlpha, out byte byRed, out byte byGreen, out byte byBlue);

        #endregion

        /// <summary>
        /// PROPERTY Alpha
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public byte Alpha
        {
            set
            {
                // The byte type keeps alpha within 0 to 255 before it reaches native code.
                SetProperty(IColor_put_Alpha, value);
            }

            get
            {
                return GetProperty(IColor_get_Alpha);
            }
        }

        /// <summary>
        /// PROPERTY Red
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public byte Red
        {
            get
            {
                // IRgbColor's Red getter reaches this accessor by first converting itself to
                // IColor.
                return GetProperty(IColor_get_Red);
            }
        }

        /// <summary>
        /// PROPERTY Green
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public byte Green
        {
            get
            {
                return GetProperty(IColor_get_Green);
            }
        }

        /// <summary>
        /// PROPERTY Blue
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public byte Blue
        {
            get
            {
                return GetProperty(IColor_get_Blue);
            }
        }

        /// <summary>
        /// PROPERTY ARGB
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public int ARGB
        {
            get
            {
                // ARGB comes back as one int from its own native getter, separate from the four
                // byte channels.
                return GetProperty(IColor_get_ARGB);
            }
        }

        /// <summary>
        /// METHOD GetARGB
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public void GetARGB( out byte byAlpha, out byte byRed, out byte byGreen, out byte byBlue )
        {
            // The four out arguments are written by the native call; C# also requires them to be
            // assigned before the method returns.
            int nRetVal = IColor_GetARGB(m_ip, out byAlpha, out byRed, out byGreen, out byBlue);
            // Any code with the high bit set is negative as an int, for example 0x80004005 is
            // -2147467259, and raises COMException carrying that code as ErrorCode; zero and
            // positive codes return normally.
            if (nRetVal < 0)
                throw new COMException("Failed to call method.", nRetVal);
        }
    }
}
