/*
 * Adds no members to the shared auto-field wrapper and gives a shape-length auto field its own
 * type. It supplies conversions to and from IAutoField, IField and IField2 that map null to null
 * and otherwise query the wrapped native object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoShapeLength field

    [Guid("1E68C9CB-B8DC-47C8-8138-E26E181150DA")]
	public class IAutoShapeLengthField: _IAutoField
	{
		#region Interface IAutoShapeLengthField Casts

		public static implicit operator IAutoField (IAutoShapeLengthField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoShapeLengthField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoShapeLengthField>() : null;
		}
		public static explicit operator IField (IAutoShapeLengthField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoShapeLengthField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		/// <summary>
		/// This direction is explicit because an arbitrary IAutoField need not be a shape-length
		/// field, so the native object is asked for that interface.
		/// </summary>
		public static explicit operator IAutoShapeLengthField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoShapeLengthField>() : null;
		}

		#endregion

	}

    #endregion
}
