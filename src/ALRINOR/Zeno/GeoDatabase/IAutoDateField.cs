/*
 * Wraps a native auto-date field and adds a write path for its modification event type, while
 * reads stay with the shared auto-field base. The casts reach the sibling field wrappers by
 * querying the native object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoDate field

	[Guid("1347CE40-4932-4B32-A089-6D600095DEC9")]
	public class IAutoDateField: _IAutoField {
		#region Class IAutoDateField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoDateField_put_EventType (
			IntPtr ipI, Int32 eType);

		#endregion

		#region Interface IAutoDateField Properties

		/// <summary>
		/// This property hides the read-only EventType of _IAutoField. Reads go to the base getter,
		/// and writes go to the native put export as an Int32. Code holding a _IAutoField-typed
		/// reference sees only the read-only version.
		/// </summary>
		public alrinorObjectModificationEvent EventType
		{
			get { return base.EventType; }
			set { SetProperty(IAutoDateField_put_EventType, (Int32)value); }
		}

		#endregion

		#region Interface IAutoDateField Casts

		public static implicit operator IAutoField (IAutoDateField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoDateField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoDateField>() : null;
		}
		public static explicit operator IField (IAutoDateField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoDateField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IAutoDateField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoDateField>() : null;
		}
		#endregion
	}

    #endregion
}
