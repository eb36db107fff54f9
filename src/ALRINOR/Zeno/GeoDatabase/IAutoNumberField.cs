/*
 * Wraps a native auto-number field and exposes its start value as a read-write Int32 backed by a
 * put/get pair of DataSources exports. The casts move between this wrapper and the generic field
 * and auto-field wrappers by querying the native object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoNumber field

    [Guid("C8F042BC-4F69-4E94-968E-0A9D953B986B")]
	public class IAutoNumberField: _IAutoField
	{
		#region Class IAutoNumberField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoNumberField_put_StartValue (IntPtr ipI, Int32 lStartValue);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoNumberField_get_StartValue (IntPtr ipI, out Int32 lStartValue);


		#endregion

		#region Interface IAutoNumberField Properties

		/// <summary>
		/// The value passes through unchanged as an Int32, with no range check in this wrapper, so
		/// any check on start values is left to the native put export.
		/// </summary>
		public Int32 StartValue
		{
			get { return GetProperty(IAutoNumberField_get_StartValue); }
			set { SetProperty(IAutoNumberField_put_StartValue, value); }
		} 


		#endregion

		#region Interface IAutoNumberField Casts

		public static implicit operator IAutoField (IAutoNumberField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoNumberField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoNumberField>() : null;
		}
		public static explicit operator IField (IAutoNumberField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoNumberField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IAutoNumberField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoNumberField>() : null;
		}

		#endregion

	}

    #endregion
}
