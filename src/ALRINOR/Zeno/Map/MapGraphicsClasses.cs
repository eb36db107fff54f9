/*
 * Creatable colour, symbol and graphic object wrappers over the native MapGraphics library. Each
 * of the seven classes pairs a P/Invoke factory with a parameterless constructor. The factory
 * returns an int status and an interface pointer. The constructor passes the factory to the
 * generic CreateInstance and uses the class itself as the type argument.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// The creatable symbol, colour and graphic object classes; each constructor creates a new
    /// native object.
    /// </summary>
    [Guid("C2EE3659-FBC3-497E-81C7-5518B5207894")]
    public class RgbColorClass : IRgbColor
    {
        /// <summary>
        /// With no EntryPoint given, the runtime looks up the export by the method name, so
        /// renaming this method breaks the binding.
        /// </summary>
        [DllImport("MapGraphics")]
        static extern int RgbColorClass_CreateInstance(out IntPtr ipInterface);

        public RgbColorClass()
        {
            CreateInstance<RgbColorClass>(RgbColorClass.RgbColorClass_CreateInstance);
        }
    }

    [Guid("31B81CB4-B9E1-4B38-9B0C-65E398BA7035")]
    public class SimpleLineSymbolClass : ISimpleLineSymbol
    {
        [DllImport("MapGraphics")]
        static extern int SimpleLineSymbolClass_CreateInstance(out IntPtr ipInterface);

        public SimpleLineSymbolClass()
        {
            // A missing library or export shows up here as DllNotFoundException or
            // EntryPointNotFoundException on the first construction.
            CreateInstance<SimpleLineSymbolClass>(SimpleLineSymbolClass.SimpleLineSymbolClass_CreateInstance);
        }
    }

    [Guid("45ACEB49-0121-4FFD-B094-88A163D55A4E")]
    public class SimpleFillSymbolClass : ISimpleFillSymbol
    {
        [DllImport("MapGraphics")]
        static extern int SimpleFillSymbolClass_CreateInstance(out IntPtr ipInterface);

        public SimpleFillSymbolClass()
        {
            CreateInstance<SimpleFillSymbolClass>(SimpleFillSymbolClass.SimpleFillSymbolClass_CreateInstance);
        }
    }

    [Guid("70AC85FA-E765-45BA-9090-701269153452")]
    public class SimplePointSymbolClass : ISimplePointSymbol
    {
        [DllImport("MapGraphics")]
        static extern int SimplePointSymbolClass_CreateInstance(out IntPtr ipInterface);

        public SimplePointSymbolClass()
        {
            CreateInstance<SimplePointSymbolClass>(SimplePointSymbolClass.SimplePointSymbolClass_CreateInstance);
        }
    }

    [Guid("86C307F1-CE37-4229-BFE1-6A6285296731")]
    public class ImagePointSymbolClass : IImageSymbol
    {
        /// <summary>
        /// The export name follows the class name ImagePointSymbolClass, not the IImageSymbol base
        /// it derives from.
        /// </summary>
        [DllImport("MapGraphics")]
        static extern int ImagePointSymbolClass_CreateInstance(out IntPtr ipInterface);

        public ImagePointSymbolClass()
        {
            CreateInstance<ImagePointSymbolClass>(ImagePointSymbolClass.ImagePointSymbolClass_CreateInstance);
        }
    }

    [Guid("DBF9C3E4-A321-4373-985A-829F3BD6FCC9")]
    public class MonochromeImageSymbolClass : IMonochromeImageSymbol
    {
        /// <summary>
        /// The factory has no access modifier, so it is private to the class and reachable only
        /// through the constructor.
        /// </summary>
        [DllImport("MapGraphics")]
        static extern int MonochromeImageSymbolClass_CreateInstance(out IntPtr ipInterface);

        public MonochromeImageSymbolClass()
        {
            CreateInstance<MonochromeImageSymbolClass>(MonochromeImageSymbolClass.MonochromeImageSymbolClass_CreateInstance);
        }
    }

    [Guid("B17090F1-9E8A-41C0-B062-6FDFB524710E")]
    public class SimpleGraphicObjectClass : ISimpleGraphicObject
    {
        [DllImport("MapGraphics")]
        static extern int SimpleGraphicObjectClass_CreateInstance(out IntPtr ipInterface);

        /// <summary>
        /// No base call is written, so the base's parameterless constructor runs implicitly before
        /// the native factory.
        /// </summary>
        public SimpleGraphicObjectClass()
        {
            CreateInstance<SimpleGraphicObjectClass>(SimpleGraphicObjectClass.SimpleGraphicObjectClass_CreateInstance);
        }
    }
}
