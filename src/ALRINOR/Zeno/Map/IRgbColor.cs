using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: IRgbColor
    /// </summary>
    /// <remarks>COM Component name: IRgbColor.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("381DDDA8-0874-4E80-9512-260919DFCA01")]
    public class IRgbColor : ALRINOR.Zeno.Map._IColor
    {
        #region FFI declaration

        /// <summary>
        /// These setters exist only on IRgbColor, which is why the base class exposes the channels
        /// as read-only.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IRgbColor_put_Red")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IRgbColor_put_Red (IntPtr ipI, byte byRed);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IRgbColor_put_Green")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IRgbColor_put_Green (IntPtr ipI, byte byGreen);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IRgbColor_put_Blue")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IRgbColor_put_Blue (IntPtr ipI, byte byBlue);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IRgbColor_put_ARGB")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IRgbColor_put_ARGB (IntPtr ipI, int nARGB);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IRgbColor_SetARGB")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IRgbColor_SetARGB (IntPtr ipI, byte byAlpha, byte byRed, byte byGreen, byte byBlue);

        #endregion

        /// <summary>
        /// PROPERTY Red
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public new byte Red
        {
            // The setter writes through the IRgbColor entry point, while the getter reads through
            // the base IColor path, so a read after a write goes back to the native object.
            set
            {
                SetProperty(IRgbColor_put_Red, value);
            }

            get
            {
                // The cast to IColor reaches the hidden base property; calling Red here without
                // the cast would call this property again and recurse.
                return ((IColor)this).Red;
            }
        }

        /// <summary>
        /// PROPERTY Green
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public new byte Green
        {
            set
            {
                SetProperty(IRgbColor_put_Green, value);
            }

            get
            {
                // As with Red, the cast avoids recursing into this property.
                return ((IColor)this).Green;
            }
        }

        /// <summary>
        /// PROPERTY Blue
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public new byte Blue
        {
            set
            {
                SetProperty(IRgbColor_put_Blue, value);
            }

            get
            {
                // As with Red, the cast avoids recursing into this property.
                return ((IColor)this).Blue;
            }
        }

        /// <summary>
        /// PROPERTY ARGB
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public new int ARGB
        {
            // The packed value is set as a signed int; an alpha byte of 128 or more needs an
            // unchecked cast from uint.
            set
            {
                SetProperty(IRgbColor_put_ARGB, value);
            }

            get
            {
                // As with Red, the cast to IColor reaches the base getter and avoids recursion.
                return ((IColor)this).ARGB;
            }
        }

        /// <summary>
        /// METHOD SetARGB
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public void SetARGB( byte byAlpha, byte byRed, byte byGreen, byte byBlue )
        {
            // All four channels are set in one native call, so the colour is never left half
            // updated between separate put calls.
            int nRetVal = IRgbColor_SetARGB(m_ip, byAlpha, byRed, byGreen, byBlue);
            if (nRetVal < 0)
                throw new COMException("Failed to call method.", nRetVal);
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.IRgbColor
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IRgbColor(ALRINOR.Zeno.IClone i)
        {
            // A null source gives null. The result is whatever the native QueryInterface returns
            // for that object.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IRgbColor>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IRgbColor to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.IRgbColor i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IColor to ALRINOR.Zeno.Map.IRgbColor
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IRgbColor(ALRINOR.Zeno.Map.IColor i)
        {
            // A plain IColor need not be an RGB colour; success depends on the native object
            // supporting IRgbColor.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IRgbColor>();
            return null;
        }
    }
}
