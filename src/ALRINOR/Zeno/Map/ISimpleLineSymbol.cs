/*
 * Wraps a native simple line symbol, held through the base class's m_ip pointer, and exposes size,
 * width, color, style, pattern, outline width and outline color as properties. Every accessor
 * forwards one exported MapGraphics entry point to the base class's SetProperty or GetProperty
 * helper, so values live only on the native object and each access is a fresh call. Color
 * properties pass and receive raw interface pointers, turning them into IColor wrappers on the way
 * back. The explicit operators move between this type and its IClone, IPersistStream, ISymbol and
 * ILineSymbol views using QueryInterface on the same native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: ISimpleLineSymbol
    /// </summary>
    /// <remarks>COM Component name: ISimpleLineSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("0567CCF4-548B-4683-87A4-6261ED94F9C0")]
    public class ISimpleLineSymbol : ComObject<ALRINOR.Zeno.Map.ISimpleLineSymbol>
    {
        #region FFI declaration

        /// <summary>
        /// All imports share one shape: StdCall, the instance pointer as first argument, and an int
        /// HRESULT kept as the return value by PreserveSig, where a negative code signals failure.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_put_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_put_Size (IntPtr ipI, double dSize);

        /// <summary>
        /// The size value arrives through the out parameter because the return value is reserved
        /// for the HRESULT.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_Size (IntPtr ipI, out double dSize);

        /// <summary>
        /// Width has its own put and get entries, separate from Size; this wrapper links the two in
        /// no way.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_put_Width")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_put_Width (IntPtr ipI, double dWidth);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_Width")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_Width (IntPtr ipI, out double dWidth);

        /// <summary>
        /// The putref entry expects an interface pointer, so the Color setter turns its IColor
        /// argument into that pointer first.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_putref_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_putref_Color (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_Color (IntPtr ipI, out IntPtr ipColor);

        /// <summary>
        /// The style is marshalled as a plain int, which is why the property casts between int and
        /// alrinorLineSymbolStyle.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_put_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_put_Style (IntPtr ipI, int eStyle);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_Style (IntPtr ipI, out int eStyle);

        /// <summary>
        /// Pattern is a bare int with no enum type, so any int passes through unchanged in both
        /// directions.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_put_Pattern")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_put_Pattern (IntPtr ipI, int nPattern);

        /// <summary>
        /// The out parameter delivers the pattern while the int return carries the HRESULT.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_Pattern")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_Pattern (IntPtr ipI, out int Pattern);

        /// <summary>
        /// The outline width uses its own entry pair, separate from Width.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_put_OutlineWidth")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_put_OutlineWidth (IntPtr ipI, double dWidth);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_OutlineWidth")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_OutlineWidth (IntPtr ipI, out double dWidth);

        /// <summary>
        /// The outline color takes its own pointer, independent of the main Color, so replacing one
        /// leaves the other as it was in this wrapper.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_putref_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_putref_OutlineColor (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleLineSymbol_get_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleLineSymbol_get_OutlineColor (IntPtr ipI, out IntPtr ipColor);

        #endregion

        /// <summary>
        /// PROPERTY Size
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double Size
        {
            // The value is handed on without any range check, so zero, negative or NaN sizes reach
            // the native side as given.
            set
            {
                SetProperty(ISimpleLineSymbol_put_Size, value);
            }

            get
            {
                // No managed field holds the size; each read calls the native getter again.
                return GetProperty(ISimpleLineSymbol_get_Size);
            }
        }

        /// <summary>
        /// PROPERTY Width
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double Width
        {
            set
            {
                // Width is forwarded untouched, with no check here against Size or any limit.
                SetProperty(ISimpleLineSymbol_put_Width, value);
            }

            get
            {
                // Reads the width back from the native object on every access.
                return GetProperty(ISimpleLineSymbol_get_Width);
            }
        }

        /// <summary>
        /// PROPERTY Color (ALRINOR.Zeno.Map.IColor)
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public ALRINOR.Zeno.Map.IColor Color
        {
            set
            {
                // A null color goes out as IntPtr.Zero; any other value passes the wrapper's own
                // m_ip pointer to the native call.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleLineSymbol_putref_Color, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // GetProperty with the IColor type argument wraps the pointer from the out
                // parameter as an IColor.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleLineSymbol_get_Color);
            }
        }

        /// <summary>
        /// PROPERTY Style
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public alrinorLineSymbolStyle Style
        {
            set
            {
                // Enum casts are not checked in C#, so a number with no named
                // alrinorLineSymbolStyle member still reaches native code as that int.
                SetProperty(ISimpleLineSymbol_put_Style, (int)value);
            }

            get
            {
                // The native int is cast back without validation; an unnamed value comes back as
                // that number.
                return (alrinorLineSymbolStyle)GetProperty(ISimpleLineSymbol_get_Style);
            }
        }

        /// <summary>
        /// PROPERTY Pattern
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public int Pattern
        {
            set
            {
                // The pattern int is sent as is; no mapping or validation happens in this wrapper.
                SetProperty(ISimpleLineSymbol_put_Pattern, value);
            }

            get
            {
                // Returns whatever int the native getter writes, with no translation.
                return GetProperty(ISimpleLineSymbol_get_Pattern);
            }
        }

        /// <summary>
        /// PROPERTY OutlineWidth
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double OutlineWidth
        {
            set
            {
                // Forwarded without a range check, like the other widths and sizes.
                SetProperty(ISimpleLineSymbol_put_OutlineWidth, value);
            }

            get
            {
                // Each read goes to the native getter; nothing is cached here.
                return GetProperty(ISimpleLineSymbol_get_OutlineWidth);
            }
        }

        /// <summary>
        /// PROPERTY OutlineColor (ALRINOR.Zeno.Map.IColor)
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public ALRINOR.Zeno.Map.IColor OutlineColor
        {
            set
            {
                // Same null handling as Color: null becomes IntPtr.Zero, otherwise m_ip is passed.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleLineSymbol_putref_OutlineColor, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // Wraps the returned pointer as IColor in the same way as the main Color getter.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleLineSymbol_get_OutlineColor);
            }
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.ISimpleLineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleLineSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null argument gives null rather than an exception, so chained casts keep a null
            // value.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleLineSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleLineSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.ISimpleLineSymbol i)
        {
            // This direction calls QueryInterface on the wrapper itself, with no cast to
            // ComObjectRoot.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IPersistStream to ALRINOR.Zeno.Map.ISimpleLineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleLineSymbol(ALRINOR.Zeno.IPersistStream i)
        {
            // Lets an object reached only through IPersistStream be used again as a simple line
            // symbol.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleLineSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleLineSymbol to ALRINOR.Zeno.IPersistStream
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IPersistStream(ALRINOR.Zeno.Map.ISimpleLineSymbol i)
        {
            // Gives the IPersistStream view of this same native object.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IPersistStream>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.ISimpleLineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleLineSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrows a general ISymbol, such as one returned by IEnumSymbol.Next, to the simple
            // line view.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleLineSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ILineSymbol to ALRINOR.Zeno.Map.ISimpleLineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleLineSymbol(ALRINOR.Zeno.Map.ILineSymbol i)
        {
            // Narrows the ILineSymbol view to this one to reach the properties declared here.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleLineSymbol>();
            return null;
        }
    }
}
