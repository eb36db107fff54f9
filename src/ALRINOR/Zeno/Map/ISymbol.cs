using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: ISymbol
    /// </summary>
    /// <remarks>COM Component name: ISymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("B6F44B79-FD58-4E94-9969-C2A4F7B02F5C")]
    public class ISymbol : ComObject<ALRINOR.Zeno.Map.ISymbol>
    {
        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.IClone i)
        {
            // Each conversion here asks the same native object for its ISymbol interface, and a
            // null source gives null.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISymbol to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.ISymbol i)
        {
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IPointSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.IPointSymbol i)
        {
            // The point, line and fill types do not inherit from ISymbol in managed code, so
            // reaching ISymbol takes an explicit QueryInterface rather than a cast.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ILineSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.ILineSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IFillSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.IFillSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimplePointSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.ISimplePointSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IImageSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.IImageSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleLineSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.ISimpleLineSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.ISimpleFillSymbol to ALRINOR.Zeno.Map.ISymbol
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.ISymbol(ALRINOR.Zeno.Map.ISimpleFillSymbol i)
        {
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.ISymbol>();
            return null;
        }
    }
}
