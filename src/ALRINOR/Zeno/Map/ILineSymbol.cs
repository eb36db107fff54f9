using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: ILineSymbol
    /// </summary>
    /// <remarks>COM Component name: ILineSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("1474508B-E8A2-498F-959C-5B11AD09950E")]
    public class ILineSymbol : ComObject<ALRINOR.Zeno.Map.ILineSymbol>
    {
        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.ILineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ILineSymbol(ALRINOR.Zeno.IClone i)
        {
            // A null source gives null. The result comes from the native QueryInterface on the
            // same object.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ILineSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ILineSymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.ILineSymbol i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.Map.ILineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ILineSymbol(ALRINOR.Zeno.Map.ISymbol i)
        {
            // Narrowing from ISymbol succeeds only if the native symbol is a line symbol.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ILineSymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleLineSymbol to ALRINOR.Zeno.Map.ILineSymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ILineSymbol(ALRINOR.Zeno.Map.ISimpleLineSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ILineSymbol>();
            return null;
        }
    }
}
