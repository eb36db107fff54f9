/*
 * Wraps a native fill-symbol object, reached through the base class's m_ip pointer, and exposes
 * its size, fill color, style, outline width and outline color as properties. Each accessor hands
 * one exported MapGraphics function to the base class's SetProperty or GetProperty helper, so
 * every read or write is a native call and this class keeps no copy of any value. Color properties
 * move interface pointers across the boundary and wrap returned pointers as IColor. The explicit
 * operators switch between this wrapper and the IClone, IPersistStream, ISymbol and IFillSymbol
 * views of the same object through QueryInterface.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: ISimpleFillSymbol
    /// </summary>
    /// <remarks>COM Component name: ISimpleFillSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("956008B9-F78A-4ECC-91B9-FABD24EB7AE2")]
    public class ISimpleFillSymbol : ComObject<ALRINOR.Zeno.Map.ISimpleFillSymbol>
    {
        #region FFI declaration

        /// <summary>
        /// Every import here takes the instance pointer first, uses StdCall, and with PreserveSig
        /// returns the raw HRESULT as an int; under the COM convention a negative code means
        /// failure.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_put_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_put_Size (IntPtr ipI, double dSize);

        /// <summary>
        /// The getter delivers the size through the out parameter, which leaves the return slot
        /// free for the HRESULT.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_get_Size")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_get_Size (IntPtr ipI, out double dSize);

        /// <summary>
        /// The putref entry takes a raw interface pointer, not a managed wrapper, so the Color
        /// setter has to reduce its IColor to m_ip before calling.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_putref_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_putref_Color (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_get_Color")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_get_Color (IntPtr ipI, out IntPtr ipColor);

        /// <summary>
        /// Style crosses the boundary as a plain int, so the property converts to and from
        /// alrinorFillSymbolStyle on each side of the call.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_put_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_put_Style (IntPtr ipI, int eStyle);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_get_Style")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_get_Style (IntPtr ipI, out int eStyle);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_put_OutlineWidth")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_put_OutlineWidth (IntPtr ipI, double dWidth);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_get_OutlineWidth")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_get_OutlineWidth (IntPtr ipI, out double dWidth);

        /// <summary>
        /// The outline color has its own putref and get pair, separate from the fill Color entries,
        /// so the two colors are set and read independently here.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_putref_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_putref_OutlineColor (IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "ISimpleFillSymbol_get_OutlineColor")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int ISimpleFillSymbol_get_OutlineColor (IntPtr ipI, out IntPtr ipColor);

        #endregion

        /// <summary>
        /// PROPERTY Size
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public double Size
        {
            set
            {
                // The value goes straight to the native setter; no range check is done here, so
                // negative, zero or NaN sizes reach the native side unchanged.
                SetProperty(ISimpleFillSymbol_put_Size, value);
            }

            get
            {
                // Each read asks the native object again, so a change made through another wrapper
                // of the same object shows up at once.
                return GetProperty(ISimpleFillSymbol_get_Size);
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
                // A null color is sent as IntPtr.Zero; otherwise the native call receives the
                // wrapper's own m_ip pointer.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleFillSymbol_putref_Color, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // The type argument lets GetProperty wrap the pointer written to the out parameter
                // as an IColor.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleFillSymbol_get_Color);
            }
        }

        /// <summary>
        /// PROPERTY Style
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public alrinorFillSymbolStyle Style
        {
            set
            {
                // C# does not check enum casts, so a number with no named alrinorFillSymbolStyle
                // member is still forwarded as that int.
                SetProperty(ISimpleFillSymbol_put_Style, (int)value);
            }

            get
            {
                // The int from native code is cast back without validation; a value outside the
                // named members comes back as that number.
                return (alrinorFillSymbolStyle)GetProperty(ISimpleFillSymbol_get_Style);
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
                // Like Size, the width is passed through without any range check in this wrapper.
                SetProperty(ISimpleFillSymbol_put_OutlineWidth, value);
            }

            get
            {
                return GetProperty(ISimpleFillSymbol_get_OutlineWidth);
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
                // Same null handling as Color: null becomes IntPtr.Zero, anything else passes its
                // m_ip.
                SetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleFillSymbol_putref_OutlineColor, value == null ? IntPtr.Zero : (value as ComObjectRoot).m_ip);
            }

            get
            {
                // The returned pointer is wrapped as IColor in the same way as the fill Color
                // getter.
                return GetProperty<ALRINOR.Zeno.Map.IColor>(ISimpleFillSymbol_get_OutlineColor);
            }
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.ISimpleFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleFillSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null input gives null instead of an exception, so a chain of these casts carries a
            // null through.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleFillSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleFillSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.ISimpleFillSymbol i)
        {
            // The wrapper calls QueryInterface on itself directly; no cast to ComObjectRoot is
            // needed in this direction.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IPersistStream to ALRINOR.Zeno.Map.ISimpleFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleFillSymbol(ALRINOR.Zeno.IPersistStream i)
        {
            // Lets an object held only through its IPersistStream view be handled again as a
            // simple fill symbol.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleFillSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleFillSymbol to ALRINOR.Zeno.IPersistStream
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IPersistStream(ALRINOR.Zeno.Map.ISimpleFillSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IPersistStream>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.ISimpleFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleFillSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrows a general ISymbol, such as one returned by IEnumSymbol.Next, to the simple
            // fill view.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleFillSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IFillSymbol to ALRINOR.Zeno.Map.ISimpleFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISimpleFillSymbol(ALRINOR.Zeno.Map.IFillSymbol i)
        {
            // Narrows the IFillSymbol view to this one, reaching the extra properties declared
            // here.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISimpleFillSymbol>();
            return null;
        }
    }
}
