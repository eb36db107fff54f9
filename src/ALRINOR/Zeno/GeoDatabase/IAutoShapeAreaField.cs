/*
 * Adds no members to the shared auto-field wrapper and gives a shape-area auto field its own type.
 * It supplies conversions to and from IAutoField, IField and IField2, each mapping null to null
 * and otherwise querying the wrapped native object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region AutoShapeArea field

    [Guid("6652BDD8-B5B6-4851-813C-667E16DA227D")]
	public class IAutoShapeAreaField: _IAutoField
	{
		#region Interface IAutoShapeAreaField Casts

		/// <summary>
		/// This cast is implicit because every instance is already a _IAutoField, but the result is
		/// still obtained by querying the native object.
		/// </summary>
		public static implicit operator IAutoField (IAutoShapeAreaField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IAutoShapeAreaField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoShapeAreaField>() : null;
		}
		public static explicit operator IField (IAutoShapeAreaField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoShapeAreaField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IAutoShapeAreaField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IAutoShapeAreaField>() : null;
		}

		#endregion

	}

    #endregion
}
