/*
 * Wraps a native symbol field whose one property is a reference to a Map symbol object, written
 * through a putref export and read through a get export. The casts connect it with IClone, IField
 * and IField2 by querying the native object, mapping null to null.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    /// <summary>
    /// SymbolField COM wrapper
    /// </summary>
    [Guid("DFFF9A98-FF4A-4A03-92B4-E7ECCF6309AF")]
	public class ISymbolField : ComObject<ISymbolField>
	{
		#region Class ISymbolField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 ISymbolField_putref_Symbol (IntPtr ipI, IntPtr ipSymbol);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 ISymbolField_get_Symbol (IntPtr ipI, out IntPtr ipSymbol);


		#endregion

		#region Interface ISymbolField Properties

		/// <summary>
		/// The setter sends the symbol wrapper's native pointer, or IntPtr.Zero for null. The
		/// getter wraps the returned pointer as an ISymbol through the inherited generic helper.
		/// </summary>
		public ALRINOR.Zeno.Map.ISymbol Symbol
		{
			set { SetProperty<ALRINOR.Zeno.Map.ISymbol>(ISymbolField_putref_Symbol, (value == null) ? IntPtr.Zero : value.m_ip); }
			get { return GetProperty<ALRINOR.Zeno.Map.ISymbol>(ISymbolField_get_Symbol); }
		}


		#endregion

		#region Interface ISymbolField Casts

		public static explicit operator ISymbolField (IClone i) {
			return (i != null) ? i.QueryInterface<ISymbolField>() : null;
		}
		public static explicit operator IClone (ISymbolField i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}
		/// <summary>
		/// This cast is explicit because ISymbolField does not derive from IField, so the native
		/// object behind a field wrapper is asked for the symbol-field interface.
		/// </summary>
		public static explicit operator ISymbolField (IField i) {
			return (i != null) ? i.QueryInterface<ISymbolField>() : null;
		}
		public static explicit operator IField (ISymbolField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (ISymbolField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}

		#endregion

	}
}
