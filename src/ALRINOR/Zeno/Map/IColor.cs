using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: IColor
    /// </summary>
    /// <remarks>COM Component name: IColor.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("EBE5AF48-2466-4744-9EC9-B75056F8A46D")]
    public class IColor : ALRINOR.Zeno.Map._IColor
    {
        /// <summary>
        /// Defines an implicit conversion of IRgbColor to ALRINOR.Zeno.Map.IColor
        /// </summary>
        public static implicit operator ALRINOR.Zeno.Map.IColor(ALRINOR.Zeno.Map.IRgbColor i)
        {
            // A null source gives null rather than an exception, so a missing colour passes
            // through the conversion unchanged.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IColor>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.IClone to ALRINOR.Zeno.Map.IColor
        /// </summary>
        public static explicit operator ALRINOR.Zeno.Map.IColor(ALRINOR.Zeno.IClone i)
        {
            // QueryInterface is asked for the IColor interface of the same native object; no new
            // colour is created.
            if (i != null)
                return ((ComObjectRoot)i).QueryInterface< ALRINOR.Zeno.Map.IColor>();
            return null;
        }

        /// <summary>
        /// Defines an explicit conversion of ALRINOR.Zeno.Map.IColor to ALRINOR.Zeno.IClone
        /// </summary>
        public static explicit operator ALRINOR.Zeno.IClone(ALRINOR.Zeno.Map.IColor i)
        {
            // The same null-in, null-out rule applies in the other direction.
            if (i != null)
                return i.QueryInterface<ALRINOR.Zeno.IClone>();
            return null;
        }
    }
}
