/*
 * Wraps a native text symbol from the MapGraphics library, with a font name, size, style, text
 * colour and background colour. Each property is a get/put pair of private imports run through the
 * base class's SetProperty or GetProperty via a delegate. Explicit operators reach IClone,
 * IPersistStream and ISymbol by QueryInterface, mapping null to null.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Map 
{
    /// <summary>
    /// Derives straight from ComObject, so none of the image or graphic symbol members apply. All
    /// three of its conversions pair in both directions.
    /// </summary>
    [Guid("85C9457D-9BF2-4B64-A482-57283515E6FF")]
    public class ITextSymbol : Zeno.ComObject<ITextSymbol>
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_put_Font", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_put_Font(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strFont);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_get_Font", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_get_Font(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strFont);

        /// <summary>
        /// The font name travels as a BSTR. The managed side passes the string through unchecked,
        /// and the getter returns a managed copy built by the marshaller.
        /// </summary>
        public String Font
        {
            set
            {
                SetProperty(new dlgSetStringProperty(ITextSymbol_put_Font), value);
            }
            get
            {
                return GetProperty(new dlgGetStringProperty(ITextSymbol_get_Font));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_put_Size", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_put_Size(IntPtr ipI, Int32 nSize);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_get_Size", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_get_Size(IntPtr ipI, out Int32 nSize);

        /// <summary>
        /// Passed as a plain Int32, with no range check in the wrapper.
        /// </summary>
        public Int32 Size
        {
            set
            {
                SetProperty(new dlgSetIntProperty(ITextSymbol_put_Size), value);
            }
            get
            {
                return GetProperty(new dlgGetIntProperty(ITextSymbol_get_Size));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_put_Style", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_put_Style(IntPtr ipI, Int32 eStyle);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_get_Style", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_get_Style(IntPtr ipI, out Int32 eStyle);
/// <summary>
/// The enum crosses the boundary as Int32: the setter casts value down, and the getter casts the
/// native integer back up.
/// </summary>
public alrinorTextSymbolStyle Style
        {
            set
            {
                SetProperty(new dlgSetIntProperty(ITextSymbol_put_Style), (Int32)value);
            }
            get
            {
                // Casting an integer to an enum does not validate it, so a native value with no
                // named member of alrinorTextSymbolStyle comes back as that bare number.
                return (alrinorTextSymbolStyle)GetProperty(new dlgGetIntProperty(ITextSymbol_get_Style));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_putref_TextColor", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_putref_TextColor(IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_get_TextColor", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_get_TextColor(IntPtr ipI, out IntPtr ipColor);

        /// <summary>
        /// The getter wraps the returned raw pointer as IColor through GetProperty&lt;IColor&gt;.
        /// </summary>
        public IColor TextColor
        {
            set
            {
                // Null is sent as IntPtr.Zero rather than dereferenced. BackgroundColor below
                // follows the same rule.
                SetProperty<IColor>(new dlgSetInterfaceProperty(ITextSymbol_putref_TextColor), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<IColor>(new dlgGetInterfaceProperty(ITextSymbol_get_TextColor));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_putref_BackgroundColor", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_putref_BackgroundColor(IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="ITextSymbol_get_BackgroundColor", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 ITextSymbol_get_BackgroundColor(IntPtr ipI, out IntPtr ipColor);

        public IColor BackgroundColor
        {
            set
            {
                SetProperty<IColor>(new dlgSetInterfaceProperty(ITextSymbol_putref_BackgroundColor), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<IColor>(new dlgGetInterfaceProperty(ITextSymbol_get_BackgroundColor));
            }
        }

        /// <summary>
        /// Explicit, so a cast is needed. The source is asked for ITextSymbol through
        /// QueryInterface, and null returns null without a native call.
        /// </summary>
        public static explicit operator ITextSymbol(IClone i)
        {
            if (i != null)
                return i.QueryInterface<ITextSymbol>();
            return null;
        }
        public static explicit operator IClone(ITextSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IClone>();
            return null;
        }

        public static explicit operator ITextSymbol(IPersistStream i)
        {
            if (i != null)
                return i.QueryInterface<ITextSymbol>();
            return null;
        }
        public static explicit operator IPersistStream(ITextSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IPersistStream>();
            return null;
        }

        /// <summary>
        /// Because the ISymbol conversions run both ways, a symbol read as ISymbol, for example
        /// from ISimpleGraphicObject.Symbol, can be cast to ask for ITextSymbol.
        /// </summary>
        public static explicit operator ITextSymbol(ISymbol i)
        {
            if (i != null)
                return i.QueryInterface<ITextSymbol>();
            return null;
        }
        public static explicit operator ISymbol(ITextSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ISymbol>();
            return null;
        }
    }
}
