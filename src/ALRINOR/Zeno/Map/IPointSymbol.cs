using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: IPointSymbol
    /// </summary>
    /// <remarks>COM Component name: IPointSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("41019295-D19A-4083-8386-9A1CED25C6A3")]
    public class IPointSymbol : ComObject<ALRINOR.Zeno.Map.IPointSymbol>
    {
        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.IPointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IPointSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null source gives null. The target interface must be supported by the native
            // object behind the source.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IPointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IPointSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.IPointSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.IPointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IPointSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrowing from ISymbol succeeds only if the native symbol is a point symbol.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IPointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimplePointSymbol to ALRINOR.Zeno.Map.IPointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IPointSymbol(ALRINOR.Zeno.Map.ISimplePointSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IPointSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IImageSymbol to ALRINOR.Zeno.Map.IPointSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IPointSymbol(ALRINOR.Zeno.Map.IImageSymbol i)
        {
            // An image symbol is reached as a point symbol through the same native QueryInterface.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IPointSymbol>();
            return null;
        }
    }
}
