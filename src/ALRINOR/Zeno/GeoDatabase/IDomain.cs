/*
 * Wraps a native attribute domain. Its id, name, description, domain type and field data type are
 * properties forwarded through the inherited SetProperty and GetProperty helpers, while Validate
 * and SupportsDataType call native functions directly. Each direct call checks the returned
 * HRESULT and throws COMException when it is negative. Implicit casts from the domain coclass
 * wrappers and explicit casts from the specific domain interfaces all query the native object for
 * IDomain, so one IDomain reference can stand for any of them; a null source yields null.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("269A6215-D75E-4D30-B654-794EDC788A73")]
    public class IDomain : ComObject<IDomain>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int IDomain_put_Id(System.IntPtr ipI, int nId);

        [DllImport("DataSources")]
        private static extern int IDomain_get_Id(System.IntPtr ipI, out int nId);

        /// <summary>
        /// Name and Description strings are marshalled as BSTRs in both directions.
        /// </summary>
        [DllImport("DataSources")]
        private static extern int IDomain_put_Name(System.IntPtr ipI,
            [MarshalAs(UnmanagedType.BStr)] string strName);

        [DllImport("DataSources")]
        private static extern int IDomain_get_Name(System.IntPtr ipI,
            [MarshalAs(UnmanagedType.BStr)] out string strName);

        [DllImport("DataSources")]
        private static extern int IDomain_put_Description(System.IntPtr ipI,
            [MarshalAs(UnmanagedType.BStr)] string strDescription);

        [DllImport("DataSources")]
        private static extern int IDomain_get_Description(System.IntPtr ipI,
            [MarshalAs(UnmanagedType.BStr)] out string Description);

        [DllImport("DataSources")]
        private static extern int IDomain_put_Type(System.IntPtr ipI, int eType);

        [DllImport("DataSources")]
        private static extern int IDomain_get_Type(System.IntPtr ipI, out int eType);

        [DllImport("DataSources")]
        private static extern int IDomain_put_DataType(System.IntPtr ipI, int eType);

        [DllImport("DataSources")]
        private static extern int IDomain_get_DataType(System.IntPtr ipI, out int eType);

        [DllImport("DataSources")]
        private static extern int IDomain_Validate(System.IntPtr ipI, System.IntPtr ipValue, out bool bValid);

        [DllImport("DataSources")]
        private static extern int IDomain_SupportsDataType(System.IntPtr ipI, alrinorFieldType eFieldType, out bool bSupportsDataType);

        #endregion InvokeMethods
        #region IDomain Members

        public int Id
        {
            set { SetProperty(IDomain_put_Id, value); }
            get { return GetProperty(IDomain_get_Id); }
        }

        public string Name
        {
            set { SetProperty(IDomain_put_Name, value); }
            get { return GetProperty(IDomain_get_Name); }
        }

        public string Description
        {
            set { SetProperty(IDomain_put_Description, value); }
            get { return GetProperty(IDomain_get_Description); }
        }

        /// <summary>
        /// Type and DataType are stored as ints on the native side; the casts here accept any int
        /// without checking it against the enum.
        /// </summary>
        public alrinorDomainType Type
        {
            set { SetProperty(IDomain_put_Type, (int)value); }
            get { return (alrinorDomainType)(GetProperty(IDomain_get_Type)); }
        }

        public alrinorFieldType DataType
        {
            set { SetProperty(IDomain_put_DataType, (int)value); }
            get { return (alrinorFieldType)(GetProperty(IDomain_get_DataType)); }
        }

        /// <summary>
        /// The value is converted into a native variant by ComVariant.FromObject, and that
        /// variant's pointer is passed in. The finally block releases the variant whether the call
        /// succeeds or throws, so a failed call does not leave it behind. A negative HRESULT
        /// becomes a COMException; otherwise the native verdict is returned.
        /// </summary>
        public bool Validate(object objValue)
        {
            // The native call overwrites this; false is only the starting value.
            bool bValid = false;
            ComVariant varValue = new ComVariant();
            try
            {
                int hr = IDomain_Validate(m_ip, varValue.FromObject(objValue).ToIntPtr(), out bValid);
                if (hr < 0)
                    throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            }
            finally
            {
                varValue.Release();
            }
            return bValid;
        }

        /// <summary>
        /// The enum is passed to the native function as is rather than cast to int as the DataType
        /// setter does. A negative HRESULT throws before the result is read.
        /// </summary>
        public bool SupportsDataType(alrinorFieldType eFieldType)
        {
            bool bSupportsDataType = false;
            int hr = IDomain_SupportsDataType(m_ip, eFieldType, out bSupportsDataType);
            if (hr < 0)
                throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
            return bSupportsDataType;
        }

        #endregion IDOMAIN_PROPERTIES

        #region QueryInterfaces
        /// <summary>
        /// Implicit casts let coclass wrapper instances be passed where an IDomain is expected
        /// without writing a cast.
        /// </summary>
        public static implicit operator IDomain(ListDomainClass i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static implicit operator IDomain(NumericDomainClass i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static implicit operator IDomain(DateTimeDomainClass i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static implicit operator IDomain(ContentDomainClass i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }


        /// <summary>
        /// Explicit casts lead from each specific domain interface, and from IClone, to IDomain,
        /// and from IDomain to IClone. Casts from IDomain to a specific interface are declared on
        /// that interface's own class.
        /// </summary>
        public static explicit operator IDomain(IClone i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static explicit operator IClone(IDomain i) { return (i != null) ? i.QueryInterface<IClone>() : null; }
        public static explicit operator IDomain(IListDomain i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static explicit operator IDomain(INumericDomain i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static explicit operator IDomain(IDateTimeDomain i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        public static explicit operator IDomain(IContentDomain i) { return (i != null) ? i.QueryInterface<IDomain>() : null; }
        #endregion QueryInterfaces
    }
}
