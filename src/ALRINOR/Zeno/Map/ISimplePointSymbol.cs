/*
 * Wraps a native simple point symbol through the base class's m_ip pointer and exposes its size,
 * color, style, outline size and outline color as properties. Each accessor hands one exported
 * MapGraphics function to the base SetProperty or GetProperty helper, so reads and writes always
 * reach the native object and no value is stored in this class. The two color properties exchange
 * raw interface pointers with native code and wrap returned pointers as IColor. The explicit
 * operators convert among this type and its IClone, IPersistStream, ISymbol and IPointSymbol views
 * by QueryInterface on the same object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: ISimplePointSymbol
    /// </summary>
    /// <remarks>COM Component name: ISimplePointSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("E0E80064-ACF9-40EF-810F-DD4A7B9DBD70")]
    public class ISimplePointSymbol : ComObject<ALRINOR.Zeno.Map.ISimplePointSymbol>
    {
        #region FFI declaration

        /// <summary>
        /// Every import uses StdCall with the instance pointer first and, through PreserveSig,
        /// returns the HRESULT as an int in which a negative value marks failure.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_put_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_put_Size (IntPtr ipI, double dSize);

        /// <summary>
        /// The size comes back through the out parameter so the return value stays the HRESULT.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_get_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_get_Size (IntPtr ipI, out double dSize);

        /// <summary>
        /// The putref entry takes a raw interface pointer, which is why the Color setter extracts
        /// m_ip from its IColor first.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_putref_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_putref_Color (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_get_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_get_Color (IntPtr ipI, out IntPtr ipColor);

        /// <summary>
        /// The style crosses as a plain int and is cast to and from alrinorPointSymbolStyle by the
        /// property.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_put_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_put_Style (IntPtr ipI, int eStyle);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_get_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_get_Style (IntPtr ipI, out int eStyle);

        /// <summary>
        /// The outline has a size entry pair of its own, not a width as the fill and line symbols
        /// have.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_put_OutlineSize")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_put_OutlineSize (IntPtr ipI, double dSize);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_get_OutlineSize")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_get_OutlineSize (IntPtr ipI, out double dSize);

        /// <summary>
        /// The outline color is a separate pointer from the main Color, set and read through its
        /// own entries.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_putref_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_putref_OutlineColor (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimplePointSymbol_get_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimplePointSymbol_get_OutlineColor (IntPtr ipI, out IntPtr ipColor);

        #endregion

        /// <summary>
        /// PROPERTY Size
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double Size
        {
            set
            {
                // Forwarded with no range check here, so zero, negative or NaN sizes reach native
                // code unchanged.
                SetProperty(ISimplePointSymbol_put_Size, value);
            }

            get
            {
                // Each read calls the native getter again; this class keeps no copy.
                return GetProperty(ISimplePointSymbol_get_Size);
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
                // A null color is sent as IntPtr.Zero; otherwise the wrapper's own m_ip pointer is
                // passed.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimplePointSymbol_putref_Color, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // The IColor type argument makes GetProperty wrap the pointer from the out
                // parameter as IColor.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimplePointSymbol_get_Color);
            }
        }

        /// <summary>
        /// PROPERTY Style
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public alrinorPointSymbolStyle Style
        {
            set
            {
                // C# does not check enum casts, so a number with no named alrinorPointSymbolStyle
                // member is still forwarded as that int.
                SetProperty(ISimplePointSymbol_put_Style, (int)value);
            }

            get
            {
                // The native int is cast back without validation; an unnamed value comes back as
                // that number.
                return (alrinorPointSymbolStyle)GetProperty(ISimplePointSymbol_get_Style);
            }
        }

        /// <summary>
        /// PROPERTY OutlineSize
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double OutlineSize
        {
            set
            {
                // The outline size is passed through as given, with no check against Size.
                SetProperty(ISimplePointSymbol_put_OutlineSize, value);
            }

            get
            {
                // Read fresh from the native object on every access.
                return GetProperty(ISimplePointSymbol_get_OutlineSize);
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
                // Same null handling as Color: null becomes IntPtr.Zero, otherwise m_ip is sent.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimplePointSymbol_putref_OutlineColor, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // Wraps the returned pointer as IColor, as the main Color getter does.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimplePointSymbol_get_OutlineColor);
            }
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.ISimplePointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimplePointSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null input yields null instead of an exception, so chains of these casts carry a
            // null through.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimplePointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimplePointSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.ISimplePointSymbol i)
        {
            // This direction calls QueryInterface on the wrapper itself, with no ComObjectRoot
            // cast.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IPersistStream to ALRINOR.Zeno.Map.ISimplePointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimplePointSymbol(ALRINOR.Zeno.IPersistStream i)
        {
            // Recovers the simple point view from an object held only as IPersistStream.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimplePointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimplePointSymbol to ALRINOR.Zeno.IPersistStream
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IPersistStream(ALRINOR.Zeno.Map.ISimplePointSymbol i)
        {
            // Gives the IPersistStream view of the same native object.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IPersistStream>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.ISimplePointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimplePointSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrows a general ISymbol, such as one returned by IEnumSymbol.Next, to the simple
            // point view.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimplePointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IPointSymbol to ALRINOR.Zeno.Map.ISimplePointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimplePointSymbol(ALRINOR.Zeno.Map.IPointSymbol i)
        {
            // Narrows the IPointSymbol view to this one to reach the properties declared here.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimplePointSymbol>();
            return null;
        }
    }
}
