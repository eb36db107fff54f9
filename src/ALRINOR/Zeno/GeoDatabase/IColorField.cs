/*
 * Wraps a native color field whose single property is a reference to a Map color object, written
 * through a putref export and read through a get export. The casts connect it with IClone, IField
 * and IField2 by querying the native object and map null to null.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    /// <summary>
    /// ColorField COM wrapper
    /// </summary>
    [Guid("1A719940-BC8D-4E37-8526-DA646BD3E8F0")]
	public class IColorField : ComObject<IColorField>
	{
		#region Class IColorField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IColorField_putref_Color (IntPtr ipI, IntPtr ipColor);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IColorField_get_Color (IntPtr ipI, out IntPtr ipColor);


		#endregion

		#region Interface IColorField Properties

		/// <summary>
		/// The setter passes the color wrapper's native pointer, or IntPtr.Zero for null, so null
		/// is not rejected here. The getter wraps the returned pointer through the inherited
		/// generic helper.
		/// </summary>
		public ALRINOR.Zeno.Map.IColor Color
		{
			set { SetProperty<ALRINOR.Zeno.Map.IColor>(IColorField_putref_Color, (value == null) ? IntPtr.Zero : value.m_ip); }
			get { return GetProperty<ALRINOR.Zeno.Map.IColor>(IColorField_get_Color); }
		}


		#endregion

		#region Interface IColorField Casts

		public static explicit operator IColorField (IClone i) {
			return (i != null) ? i.QueryInterface<IColorField>() : null;
		}
		public static explicit operator IClone (IColorField i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}
		/// <summary>
		/// This class derives from ComObject directly rather than from IField, so every route to or
		/// from a field wrapper needs an explicit interface query.
		/// </summary>
		public static explicit operator IColorField (IField i) {
			return (i != null) ? i.QueryInterface<IColorField>() : null;
		}
		public static explicit operator IField (IColorField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IColorField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}

		#endregion

	}
}
