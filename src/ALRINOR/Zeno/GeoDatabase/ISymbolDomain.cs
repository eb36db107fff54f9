/*
 * Wraps a native domain that holds a list of symbols addressed by integer index. The count comes
 * through the inherited GetProperty helper; get, add and delete call native functions directly and
 * turn a negative HRESULT into COMException. Explicit casts run both ways with IDomain and IClone
 * and yield null for a null source.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("4B6DA7F0-A83C-46F1-9AA8-8AF3D31415DA")]
    public class ISymbolDomain : ComObject<ISymbolDomain>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int ISymbolDomain_get_NumSymbols(System.IntPtr ipI, out int nNumSymbols);
        [DllImport("DataSources")]
        private static extern int ISymbolDomain_GetSymbol(System.IntPtr ipI, int nIndex, out System.IntPtr ipSymbol);
        [DllImport("DataSources")]
        private static extern int ISymbolDomain_AddSymbol(System.IntPtr ipI, System.IntPtr ipSymbol);
        [DllImport("DataSources")]
        private static extern int ISymbolDomain_DeleteSymbol(System.IntPtr ipI, int nIndex);
        #endregion InvokeMethods

        #region ISymbolDomain Members

        public int NumSymbols
        {
            get { return GetProperty(ISymbolDomain_get_NumSymbols); }
        }

        /// <summary>
        /// The native call returns a raw interface pointer, which GetInstance wraps as a
        /// Map.ISymbol. The index is not checked on the managed side.
        /// </summary>
        public Map.ISymbol GetSymbol(int nIndex)
        {
            System.IntPtr ipSymbol;
            int hr = ISymbolDomain_GetSymbol(m_ip, nIndex, out ipSymbol);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            return GetInstance<Map.ISymbol>(ipSymbol);
        }

        /// <summary>
        /// A null symbol is sent as IntPtr.Zero rather than rejected, so the native function
        /// decides how to respond.
        /// </summary>
        public void AddSymbol(Map.ISymbol Symbol)
        {
            int hr = ISymbolDomain_AddSymbol(m_ip, Symbol != null ? Symbol.m_ip : System.IntPtr.Zero);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }
        /// <summary>
        /// Deletes by index. A failure HRESULT throws, and the wrapper keeps no list of its own
        /// that would need updating.
        /// </summary>
        public void DeleteSymbol(int nIndex)
        {
            int hr = ISymbolDomain_DeleteSymbol(m_ip, nIndex);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
        }

        #endregion ISYMBOLDOMAIN_PROPERTIES
        #region QueryInterfaces

        public static explicit operator ISymbolDomain(IClone i) { return (i != null) ? i.QueryInterface<ISymbolDomain>() : null; }
        public static explicit operator IClone(ISymbolDomain i) { return (i != null) ? i.QueryInterface<IClone>() : null; }
        public static explicit operator ISymbolDomain(IDomain i) { return (i != null) ? i.QueryInterface<ISymbolDomain>() : null; }
        /// <summary>
        /// The conversion to IDomain is declared here, whereas the other specific domain types
        /// convert through operators declared on IDomain.
        /// </summary>
        public static explicit operator IDomain(ISymbolDomain i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        #endregion QueryInterfaces
    }
}
