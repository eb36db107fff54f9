/*
 * Wraps a native list domain in which each item pairs a value with an alias string and is
 * addressed by an integer index. Values cross as native variants that the wrapper creates and
 * releases around each call; aliases cross as BSTRs. The item count, add, delete and the list type
 * are forwarded to native functions. Explicit casts query for IClone and from IDomain, yielding
 * null for a null source.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("805E19EC-1BD2-466D-873E-ED4FB0526F02")]
    public class IListDomain : ComObject<IListDomain>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int IListDomain_get_NumItems(System.IntPtr ipI, out int nNumItems);
        [DllImport("DataSources")]
        private static extern int IListDomain_GetItem(System.IntPtr ipI, int nIndex, System.IntPtr ipValue, [MarshalAs(UnmanagedType.BStr)] out string AliasName);
        [DllImport("DataSources")]
        private static extern int IListDomain_AddItem(System.IntPtr ipI, System.IntPtr Value, [MarshalAs(UnmanagedType.BStr)] string AliasName);
        [DllImport("DataSources")]
        private static extern int IListDomain_DeleteItem(System.IntPtr ipI, int nIndex);
        [DllImport("DataSources")]
        private static extern int IListDomain_put_Type(System.IntPtr ipI, int eType);
        [DllImport("DataSources")]
        private static extern int IListDomain_get_Type(System.IntPtr ipI, out int peType);
        #endregion InvokeMethods

        #region IListDomain Members

        /// <summary>
        /// Returns the count from the native NumItems getter. Indices given to GetItem and
        /// DeleteItem are passed to native code without being checked against it.
        /// </summary>
        public int NumFields
        {
            get { return GetProperty(IListDomain_get_NumItems); }
        }

        /// <summary>
        /// An empty ComVariant is handed to the native call to be filled. Value is read from it
        /// only after a non-negative HRESULT, and the variant is released in finally either way. On
        /// failure the COMException propagates and Value is never set.
        /// </summary>
        public void GetItem(int nIndex, out object Value, out string strAliasName )
        {
            ComVariant varValue = new ComVariant();
            try
            {
                int hr = IListDomain_GetItem(m_ip, nIndex, varValue.ToIntPtr(), out strAliasName);
                if (hr < 0)
                    throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
                Value = (varValue.ToObject());
            }
            finally
            {
                varValue.Release();
            }
        }

        /// <summary>
        /// The value is passed in a native variant that is released after the call, as in GetItem.
        /// </summary>
        public void AddItem(object Value, string strAliasName)
        {
            ComVariant varValue = new ComVariant();
            try
            {
                // FromObject fills the variant from the managed value before its pointer is taken,
                // so the value is converted before the native call runs.
                int hr = IListDomain_AddItem(m_ip, varValue.FromObject(Value).ToIntPtr(), strAliasName);
                if (hr < 0)
                    throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            }
            finally
            {
                varValue.Release();
            }
        }
		/// <summary>
		/// The index goes straight to native code; a negative HRESULT becomes a COMException.
		/// </summary>
		public void DeleteItem(int nIndex)
		{
            int hr = IListDomain_DeleteItem(m_ip, nIndex);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}
        /// <summary>
        /// The enum is stored as an int, with no range check in either cast.
        /// </summary>
        public alrinorListDomainType Type
        {
            set { SetProperty(IListDomain_put_Type, (int)value); }
            get { return (alrinorListDomainType)(GetProperty(IListDomain_get_Type)); }
        }

        #endregion ILISTDOMAIN_PROPERTIES

        #region QueryInterfaces

        public static explicit operator IListDomain(IClone i) { return (i != null) ? i.QueryInterface<IListDomain>() : null; }
        public static explicit operator IClone(IListDomain i) { return (i != null) ? i.QueryInterface<IClone>() : null; }
        public static explicit operator IListDomain(IDomain i) { return (i != null) ? i.QueryInterface<IListDomain>() : null; }
        #endregion QueryInterfaces
    }
}
