/*
 * Wraps a native auto-offset field and reads and writes its offset type through a put/get export
 * pair on the wrapped pointer. The casts connect it with the generic field and auto-field wrappers
 * by querying the same native object, mapping null to null.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoOffset field

    [Guid("D94C50BA-B103-4BAB-9B8C-F101D8E5B3C8")]
	public class IAutoOffsetField: _IAutoField
	{
		#region Class IAutoOffsetField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoOffsetField_put_OffsetType (
			IntPtr ipI, Int32 eType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoOffsetField_get_OffsetType (
			IntPtr ipI, out Int32 eType);


		#endregion

		#region Interface IAutoOffsetField Properties

		/// <summary>
		/// The enum is sent as an Int32 and read back from one. Casting the returned integer cannot
		/// fail, so a value with no named member arrives as an unnamed enum value.
		/// </summary>
		public alrinorAutoOffsetFieldType OffsetType
		{
			set { SetProperty(IAutoOffsetField_put_OffsetType, (Int32)value); }
			get { return (alrinorAutoOffsetFieldType)GetProperty(IAutoOffsetField_get_OffsetType); }
		}


		#endregion

		#region Interface IAutoOffsetField Casts

		/// <summary>
		/// This cast is implicit because the instance already derives from _IAutoField, yet the
		/// result is a distinct IAutoField wrapper obtained by QueryInterface.
		/// </summary>
		public static implicit operator IAutoField (IAutoOffsetField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoOffsetField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoOffsetField>() : null;
		}
		public static explicit operator IField (IAutoOffsetField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoOffsetField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IAutoOffsetField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoOffsetField>() : null;
		}

		#endregion

	}

    #endregion
}
