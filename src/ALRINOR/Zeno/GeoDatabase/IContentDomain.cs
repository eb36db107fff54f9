/*
 * Wraps a native content domain and exposes its domain type as a read-write enum through a put/get
 * export pair. The casts turn a generic IDomain or IClone wrapper into this one, and this one into
 * IClone, by querying the native object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    /// <summary>
    /// ContentDomain object
    /// </summary>
    [Guid("A71589B5-A998-4516-95A4-53560F85C28E")]
	public class IContentDomain : ComObject<IContentDomain>
	{
		#region Class IContentDomain DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IContentDomain_put_Type(IntPtr ipI, Int32 nType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IContentDomain_get_Type(IntPtr ipI, out Int32 nType);


		#endregion

		#region Interface IContentDomain Properties

		/// <summary>
		/// The enum crosses as an Int32 in both directions. An integer from the native side that
		/// names no member still casts without error.
		/// </summary>
		public ALRINOR.Zeno.GeoDatabase.alrinorContentDomainType Type
		{
			set { SetProperty(IContentDomain_put_Type, (Int32)value); }
			get { return (ALRINOR.Zeno.GeoDatabase.alrinorContentDomainType)GetProperty(IContentDomain_get_Type); }
		}


		#endregion

		#region Interface IContentDomain Casts

		public static explicit operator IContentDomain (IClone i) {
			return (i != null) ? i.QueryInterface<IContentDomain>() : null;
		}
		public static explicit operator IClone (IContentDomain i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}
		/// <summary>
		/// Only the IDomain-to-content-domain direction is declared in this class; there is no
		/// conversion back to IDomain here.
		/// </summary>
		public static explicit operator IContentDomain (IDomain i) {
			return (i != null) ? i.QueryInterface<IContentDomain>() : null;
		}

		#endregion

	}
}
