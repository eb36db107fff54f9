/*
 * Wraps a native auto field that carries an accuracy type, and reads and writes that type through
 * two DataSources exports on the wrapped pointer. The cast operators switch between this wrapper
 * and the generic field and auto-field wrappers by querying the same native object for the other
 * interface.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoAccuracyfield

    [Guid("76218F02-9763-4B9C-A024-96A678964FD2")]
	public class IAutoAccuracyField: _IAutoField
	{
		#region Class IAutoAccuracyField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoAccuracyField_put_AccuracyType (
			IntPtr ipI, Int32 eType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoAccuracyField_get_AccuracyType (
			IntPtr ipI, out Int32 peType);


		#endregion

		#region Interface IAutoAccuracyField Properties

		/// <summary>
		/// The enum crosses the native boundary as an Int32. The setter casts it down and the
		/// getter casts the returned integer back, so an integer that names no enum member comes
		/// back as-is rather than failing.
		/// </summary>
		public alrinorAutoAccuracyFieldType AccuracyType
		{
			set { SetProperty(IAutoAccuracyField_put_AccuracyType, (Int32)value); }
			get { return (alrinorAutoAccuracyFieldType)GetProperty(IAutoAccuracyField_get_AccuracyType); }
		}


		#endregion

		#region Interface IAutoAccuracyField Casts

		/// <summary>
		/// Null maps to null. Otherwise the native object is queried for IAutoField, because this
		/// class derives from _IAutoField, not IAutoField, and so has no plain reference
		/// conversion.
		/// </summary>
		public static implicit operator IAutoField (IAutoAccuracyField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoAccuracyField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoAccuracyField>() : null;
		}
		public static explicit operator IField (IAutoAccuracyField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoAccuracyField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IAutoAccuracyField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoAccuracyField>() : null;
		}

		#endregion

	}

    #endregion
}
