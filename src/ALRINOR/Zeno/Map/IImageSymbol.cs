/*
 * Wraps three kinds of map symbol from the MapGraphics library. Image symbols have a scale, an
 * image string, offsets and an extent query. Monochrome image symbols add a colour. Graphic
 * symbols hold a name, a rotation, separate X and Y scales, and an embedded graphic object.
 * Properties go through the base class's SetProperty and GetProperty with delegates around private
 * imports, while methods call their import directly and throw COMException on a negative HRESULT.
 * Every conversion operator here is explicit and uses QueryInterface on the source, mapping null
 * to null.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Map 
{
    /// <summary>
    /// Carries the members shared by IImageSymbol and IMonochromeImageSymbol. Both derive from it,
    /// so both get Scale, Image, the two offsets and QueryExtent.
    /// </summary>
    [Guid("730304B1-C372-466B-9A4D-51BA554021B6")]
    public class _IImageSymbol : Zeno.ComObject<_IImageSymbol>
    {
        /// <summary>
        /// Doubles cross by value, and the wrapper imposes no range, so zero or negative scales and
        /// offsets reach the native side unchanged.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_put_Scale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_put_Scale(IntPtr ipI, Double dScale);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_get_Scale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_get_Scale(IntPtr ipI, out Double dScale);

        public Double Scale
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IImageSymbol_put_Scale), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IImageSymbol_get_Scale));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_put_Image", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_put_Image(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] String strImageFile);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_get_Image", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_get_Image(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out String strImageFile);

        /// <summary>
        /// The string crosses as a BSTR both ways. Nothing on the managed side checks it, for
        /// example whether a file by that name exists.
        /// </summary>
        public String Image
        {
            set
            {
                SetProperty(new dlgSetStringProperty(IImageSymbol_put_Image), value);
            }
            get
            {
                return GetProperty(new dlgGetStringProperty(IImageSymbol_get_Image));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_put_XOffset", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_put_XOffset(IntPtr ipI, Double dOffset);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_get_XOffset", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_get_XOffset(IntPtr ipI, out Double dOffset);

        /// <summary>
        /// XOffset and YOffset use separate native calls. Unlike IGraphicSymbol.SetScale, there is
        /// no single call that sets both.
        /// </summary>
        public Double XOffset
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IImageSymbol_put_XOffset), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IImageSymbol_get_XOffset));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_put_YOffset", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_put_YOffset(IntPtr ipI, Double dOffset);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_get_YOffset", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_get_YOffset(IntPtr ipI, out Double dOffset);

        public Double YOffset
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IImageSymbol_put_YOffset), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IImageSymbol_get_YOffset));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IImageSymbol_QueryExtent", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IImageSymbol_QueryExtent(IntPtr ipI, out Double dX, out Double dY);

        /// <summary>
        /// Returns the extent as two out doubles filled by one native call.
        /// </summary>
        public void QueryExtent(out Double dX, out Double dY)
        {
            // The marshaller writes dX and dY before the HRESULT is checked, but when it is
            // negative the exception means the caller never sees them.
            var hr = IImageSymbol_QueryExtent(m_ip, out dX, out dY);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

    }

    /// <summary>
    /// Adds only conversions. IClone and IPersistStream convert both ways, but ISymbol and
    /// IPointSymbol convert only into IImageSymbol here, not back.
    /// </summary>
    [Guid("6D9A63C5-6680-441A-80EF-EAC34E8EBB42")]
    public class IImageSymbol : _IImageSymbol
    {
        /// <summary>
        /// Being explicit, this operator needs a cast at the call site. It returns null for null
        /// input and otherwise QueryInterface&lt;IImageSymbol&gt; on the source.
        /// </summary>
        public static explicit operator IImageSymbol(IClone i)
        {
            if (i != null)
                return i.QueryInterface<IImageSymbol>();
            return null;
        }
        public static explicit operator IClone(IImageSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IClone>();
            return null;
        }

        public static explicit operator IImageSymbol(IPersistStream i)
        {
            if (i != null)
                return i.QueryInterface<IImageSymbol>();
            return null;
        }
        public static explicit operator IPersistStream(IImageSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IPersistStream>();
            return null;
        }

        /// <summary>
        /// There is no reverse operator to ISymbol on this type. To get ISymbol from an image
        /// symbol, go through IMonochromeImageSymbol or query it directly.
        /// </summary>
        public static explicit operator IImageSymbol(ISymbol i)
        {
            if (i != null)
                return i.QueryInterface<IImageSymbol>();
            return null;
        }
        public static explicit operator IImageSymbol(IPointSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IImageSymbol>();
            return null;
        }
    }

    /// <summary>
    /// A sibling of IImageSymbol rather than a subclass, so it has the image members plus Color but
    /// none of IImageSymbol's operators. Converting between the two takes two casts through ISymbol
    /// or IPointSymbol: IMonochromeImageSymbol to ISymbol here, then ISymbol to IImageSymbol.
    /// </summary>
    [Guid("4168A366-FE78-438E-851C-706D21FE0CAB")]
    public class IMonochromeImageSymbol : _IImageSymbol
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IMonochromeImageSymbol_putref_Color", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IMonochromeImageSymbol_putref_Color(IntPtr ipI, IntPtr ipColor);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IMonochromeImageSymbol_get_Color", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IMonochromeImageSymbol_get_Color(IntPtr ipI, out IntPtr ipColor);

        /// <summary>
        /// The getter wraps the returned raw pointer as IColor through GetProperty&lt;IColor&gt;.
        /// </summary>
        public IColor Color
        {
            set
            {
                // A null colour is sent as IntPtr.Zero rather than dereferencing value, so null
                // reaches the native putref call.
                SetProperty<IColor>(new dlgSetInterfaceProperty(IMonochromeImageSymbol_putref_Color), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<IColor>(new dlgGetInterfaceProperty(IMonochromeImageSymbol_get_Color));
            }
        }

        /// <summary>
        /// Unlike IImageSymbol, this type pairs with ISymbol and IPointSymbol in both directions,
        /// and it has no IClone or IPersistStream conversions.
        /// </summary>
        public static explicit operator IMonochromeImageSymbol(ISymbol i)
        {
            if (i != null)
                return i.QueryInterface<IMonochromeImageSymbol>();
            return null;
        }
        public static explicit operator ISymbol(IMonochromeImageSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ISymbol>();
            return null;
        }

        public static explicit operator IMonochromeImageSymbol(IPointSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IMonochromeImageSymbol>();
            return null;
        }
        public static explicit operator IPointSymbol(IMonochromeImageSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IPointSymbol>();
            return null;
        }
    }

    /// <summary>
    /// Derives straight from ComObject, not _IImageSymbol, so it shares no members with the image
    /// symbols. Its imports name the pointer parameter ip, but the calling pattern is the same.
    /// </summary>
    [Guid("95D25C80-F16B-4720-83D8-5B058FD4E2FE")]
    public class IGraphicSymbol : Zeno.ComObject<IGraphicSymbol>
    {
        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_put_Name", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_put_Name(IntPtr ip, [MarshalAs(UnmanagedType.BStr)] String strName);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_get_Name", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_get_Name(IntPtr ip, [MarshalAs(UnmanagedType.BStr)] out String strName);

        public String Name
        {
            set
            {
                SetProperty(new dlgSetStringProperty(IGraphicSymbol_put_Name), value);
            }
            get
            {
                return GetProperty(new dlgGetStringProperty(IGraphicSymbol_get_Name));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_put_Rotation", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_put_Rotation(IntPtr ip, Double dRotation);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_get_Rotation", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_get_Rotation(IntPtr ip, out Double dRotation);

        /// <summary>
        /// The double goes through with no wrapping or clamping in the wrapper.
        /// </summary>
        public double Rotation
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IGraphicSymbol_put_Rotation), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IGraphicSymbol_get_Rotation));
            }
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_put_XScale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_put_XScale(IntPtr ip, Double dScale);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_get_XScale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_get_XScale(IntPtr ip, out Double dScale);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_put_YScale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_put_YScale(IntPtr ip, Double dScale);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_get_YScale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_get_YScale(IntPtr ip, out Double dScale);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_SetScale", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_SetScale(IntPtr ip, Double dXScale, Double dYScale);

        /// <summary>
        /// XScale and YScale each make their own native call.
        /// </summary>
        public double XScale
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IGraphicSymbol_put_XScale), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IGraphicSymbol_get_XScale));
            }
        }

        public double YScale
        {
            set
            {
                SetProperty(new dlgSetDoubleProperty(IGraphicSymbol_put_YScale), value);
            }
            get
            {
                return GetProperty(new dlgGetDoubleProperty(IGraphicSymbol_get_YScale));
            }
        }

        /// <summary>
        /// Sets both axes in one native call. For example, SetScale(2.0, 0.5) makes a single call,
        /// where assigning XScale = 2.0 and then YScale = 0.5 makes two.
        /// </summary>
        public void SetScale(double dXScale, double dYScale)
        {
            // A negative HRESULT throws, so after a failure neither scale should be assumed to
            // have changed through this call.
            var hr = IGraphicSymbol_SetScale(m_ip, dXScale, dYScale);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_putref_Object", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_putref_Object(IntPtr ip, IntPtr ipGrapohObj);

        [DllImport("MapGraphics", CallingConvention=CallingConvention.StdCall, EntryPoint="IGraphicSymbol_get_Object", CharSet=CharSet.Unicode, SetLastError=false)]
        private static extern Int32 IGraphicSymbol_get_Object(IntPtr ip, out IntPtr ipGrapohObj);

        /// <summary>
        /// Holds an IGraphicObject wrapper, which callers can convert to the simple, text or
        /// composite view. The getter wraps the returned raw pointer through
        /// GetProperty&lt;IGraphicObject&gt;.
        /// </summary>
        public IGraphicObject Object
        {
            set
            {
                // A null object becomes IntPtr.Zero, so clearing the link reaches the native
                // putref call as a zero pointer.
                SetProperty<IGraphicObject>(new dlgSetInterfaceProperty(IGraphicSymbol_putref_Object), (value == null) ? IntPtr.Zero : value.m_ip);
            }
            get
            {
                return GetProperty<IGraphicObject>(new dlgGetInterfaceProperty(IGraphicSymbol_get_Object));
            }
        }

        /// <summary>
        /// Like IMonochromeImageSymbol, this type pairs with ISymbol and IPointSymbol in both
        /// directions and has no IClone or IPersistStream conversions.
        /// </summary>
        public static explicit operator IGraphicSymbol(ISymbol i)
        {
            if (i != null)
                return i.QueryInterface<IGraphicSymbol>();
            return null;
        }
        public static explicit operator ISymbol(IGraphicSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ISymbol>();
            return null;
        }

        public static explicit operator IGraphicSymbol(IPointSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IGraphicSymbol>();
            return null;
        }
        public static explicit operator IPointSymbol(IGraphicSymbol i)
        {
            if (i != null)
                return i.QueryInterface<IPointSymbol>();
            return null;
        }
    }
}
