using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: IFillSymbol
    /// </summary>
    /// <remarks>COM Component name: IFillSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("B29F2D31-AB7D-412D-92B6-0DDA9FF9E3C2")]
    public class IFillSymbol : ComObject<ALRINOR.Zeno.Map.IFillSymbol>
    {
        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.IFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IFillSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null source gives null. The result comes from the native QueryInterface on the
            // same object.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IFillSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IFillSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.IFillSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.IFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IFillSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrowing from ISymbol succeeds only if the native symbol is a fill symbol.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IFillSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleFillSymbol to ALRINOR.Zeno.Map.IFillSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IFillSymbol(ALRINOR.Zeno.Map.ISimpleFillSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IFillSymbol>();
            return null;
        }
    }
}
