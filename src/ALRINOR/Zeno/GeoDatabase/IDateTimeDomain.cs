/*
 * Wraps a native date-time domain and exposes its minimum, maximum and type as properties. Dates
 * cross the native boundary as doubles: setters convert through DateTimeExtensions.ToOADate, and
 * getters convert the double back with FromOADate. The type travels as an int. Explicit casts
 * query the native object for related interfaces and return null when the source is null.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
    [Guid("CBBA73C9-8523-4AF1-9F14-B73D7AE40A4A")]
    public class IDateTimeDomain : ComObject<IDateTimeDomain>
    {
        #region InvokeMethods
        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_put_MinValue(System.IntPtr ipI, double dValue);

        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_get_MinValue(System.IntPtr ipI, out double dValue);

        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_put_MaxValue(System.IntPtr ipI, double dValue);

        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_get_MaxValue(System.IntPtr ipI, out double dValue);

        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_put_Type(System.IntPtr ipI, int eType);

        [DllImport("DataSources")]
        private static extern int IDateTimeDomain_get_Type(System.IntPtr ipI, out int eType);
        #endregion InvokeMethods

        #region IDateTimeDomain Members

        /// <summary>
        /// The setter passes the converted double straight to the native setter; the wrapper itself
        /// does not compare it against MaxValue.
        /// </summary>
        public DateTime MinValue
        {
            set { SetProperty(IDateTimeDomain_put_MinValue, DateTimeExtensions.ToOADate(value)); }
            get { return DateTimeExtensions.FromOADate(GetProperty(IDateTimeDomain_get_MinValue)); }
        }

        public DateTime MaxValue
        {
            set { SetProperty(IDateTimeDomain_put_MaxValue, DateTimeExtensions.ToOADate(value)); }
            get { return DateTimeExtensions.FromOADate(GetProperty(IDateTimeDomain_get_MaxValue)); }
        }

        /// <summary>
        /// The enum is cast to int on set and back on get. C# lets any int through that cast, so a
        /// value the enum does not name is neither rejected nor changed here.
        /// </summary>
        public alrinorDateDomainType Type
        {
            set { SetProperty(IDateTimeDomain_put_Type, (int)value); }
            get { return (alrinorDateDomainType)(GetProperty(IDateTimeDomain_get_Type)); }
        }

        #endregion IDATETIMEDOMAIN_PROPERTIES

        #region QueryInterfaces

        public static explicit operator IDateTimeDomain(IClone i) { return (i != null) ? i.QueryInterface<IDateTimeDomain>() : null; }
        public static explicit operator IClone(IDateTimeDomain i) { return (i != null) ? i.QueryInterface<IClone>() : null; }
        public static explicit operator IDateTimeDomain(IDomain i) { return (i != null) ? i.QueryInterface<IDateTimeDomain>() : null; }
        #endregion QueryInterfaces
    }
}
