using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Class to provide access to: IEnumSymbol
    /// </summary>
    /// <remarks>COM Component name: IEnumSymbol.</remarks>
    /// <exception cref="COMException">In case of a COM error.</exception>
    [GuidAttribute("07335820-6C33-430A-AC97-44256BD9B0BC")]
    public class IEnumSymbol : ComObject<ALRINOR.Zeno.Map.IEnumSymbol>
    {
        #region FFI declaration

        /// <summary>
        /// Reset is declared to rewind the enumeration so that Next starts again from the
        /// beginning.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IEnumSymbol_Reset")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IEnumSymbol_Reset (IntPtr ipI);

        /// <summary>
        /// The symbol arrives as a raw interface pointer that GetInstance wraps afterwards.
        /// </summary>
        [DllImport("MapGraphics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, EntryPoint = "IEnumSymbol_Next")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int IEnumSymbol_Next (IntPtr ipI, out IntPtr ipSymbol);

        #endregion

        /// <summary>
        /// METHOD Reset
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public void Reset(  )
        {
            int nRetVal = IEnumSymbol_Reset(m_ip);
            if (nRetVal < 0)
                throw new COMException("Failed to call method.", nRetVal);
        }

        /// <summary>
        /// METHOD Next
        /// </summary>
        /// <exception cref="COMException">In case of an error.</exception>
        public ALRINOR.Zeno.Map.ISymbol Next(  )
        {
            // ipSymbol is filled by the native call and is not read if the call fails.
            IntPtr ipSymbol;
            int nRetVal = IEnumSymbol_Next(m_ip, out ipSymbol);
            // Only negative codes throw, so the end of the list is not reported as an exception
            // here; it shows up in what GetInstance returns for the pointer.
            if (nRetVal < 0)
                throw new COMException("Failed to call method.", nRetVal);

            // The raw pointer is wrapped as ISymbol; any end-of-list pointer is handled entirely
            // inside GetInstance.
            return ComObject<ALRINOR.Zeno.Map.IEnumSymbol>.GetInstance<ALRINOR.Zeno.Map.ISymbol>(ipSymbol);
            }
    }
}
