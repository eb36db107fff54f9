/*
 * Wraps a native numeric range domain. The bounds are untyped objects that cross as native
 * variants, so this class has its own SetVariant and GetVariant helpers instead of the typed
 * SetProperty and GetProperty used for the digit and decimal counts. Explicit casts query the
 * native object for IClone and from IDomain, and yield null for a null source.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("BC428815-7DDB-40D3-A943-E96AD70B43DB")]
    public class INumericDomain : ComObject<INumericDomain>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int INumericDomain_put_MinValue(System.IntPtr ipI, System.IntPtr Value);

        [DllImport("DataSources")]
        private static extern int INumericDomain_get_MinValue(System.IntPtr ipI, System.IntPtr Value);

        [DllImport("DataSources")]
        private static extern int INumericDomain_put_MaxValue(System.IntPtr ipI, System.IntPtr Value);

        [DllImport("DataSources")]
        private static extern int INumericDomain_get_MaxValue(System.IntPtr ipI, System.IntPtr Value);

        [DllImport("DataSources")]
        private static extern int INumericDomain_put_NumberOfDigits(System.IntPtr ipI, int nDigits);

        [DllImport("DataSources")]
        private static extern int INumericDomain_get_NumberOfDigits(System.IntPtr ipI, out int nDigits);

        [DllImport("DataSources")]
        private static extern int INumericDomain_put_NumberOfDecimals(System.IntPtr ipI, int nDecimals);

        [DllImport("DataSources")]
        private static extern int INumericDomain_get_NumberOfDecimals(System.IntPtr ipI, out int nDecimals);

        #endregion InvokeMethods

        #region INumericDomain Members

        /// <summary>
        /// Any object the ComVariant conversion accepts can be stored; the wrapper does not check
        /// that MinValue stays below MaxValue.
        /// </summary>
        public object MinValue
        {
            set { SetVariant(INumericDomain_put_MinValue, value); }
            get { return GetVariant(INumericDomain_get_MinValue); }
        }

        public object MaxValue
        {
            set { SetVariant(INumericDomain_put_MaxValue, value); }
            get { return GetVariant(INumericDomain_get_MaxValue); }
        }

        /// <summary>
        /// The bounds travel as pointers to native variants that this wrapper owns and releases.
        /// </summary>
        private void SetVariant(System.Func<System.IntPtr, System.IntPtr, int> dlg, object value)
        {
            // Both helpers take the native entry point as a delegate of interface pointer and
            // variant pointer that returns an HRESULT. Here the variant is filled from value
            // before its pointer is handed over, and it is freed in finally even when the call
            // fails.
            ComVariant varValue = new ComVariant();
            try
            {
                int hr = dlg(m_ip, varValue.FromObject(value).ToIntPtr());
                // Unlike the hr < 0 checks on the other wrappers, any nonzero HRESULT here throws,
                // including positive success codes.
                if (hr != 0)
                    throw new COMException("Failed to set property.", hr);
            }
            finally
            {
                varValue.Release();
            }
        }

        /// <summary>
        /// The getter passes an empty variant for the native function to fill, converts it to a
        /// managed object and releases it in finally. ToObject runs inside the try, before the
        /// finally block frees the variant.
        /// </summary>
        private object GetVariant(System.Func<System.IntPtr, System.IntPtr, int> dlg)
        {
            ComVariant varValue = new ComVariant();
            try
            {
                int hr = dlg(m_ip, varValue.ToIntPtr());
                if (hr != 0)
                    throw new COMException("Failed to get property.", hr);
                return varValue.ToObject();
            }
            finally
            {
                varValue.Release();
            }
        }

        /// <summary>
        /// NumberOfDigits and NumberOfDecimals are plain int properties passed through without
        /// range checks, so a count of zero or below is not rejected here.
        /// </summary>
        public int NumberOfDigits
        {
            set { SetProperty(INumericDomain_put_NumberOfDigits, value); }
            get { return GetProperty(INumericDomain_get_NumberOfDigits); }
        }

        public int NumberOfDecimals
        {
            set { SetProperty(INumericDomain_put_NumberOfDecimals, value); }
            get { return GetProperty(INumericDomain_get_NumberOfDecimals); }
        }
        #endregion INUMERICDOMAIN_PROPERTIES

        #region QueryInterfaces

        public static explicit operator INumericDomain(IClone i) { return (i != null) ? i.QueryInterface<INumericDomain>() : null; }
        public static explicit operator IClone(INumericDomain i) { return (i != null) ? i.QueryInterface<IClone>() : null; }
        public static explicit operator INumericDomain(IDomain i) { return (i != null) ? i.QueryInterface<INumericDomain>() : null; }
        #endregion QueryInterfaces
    }
}
