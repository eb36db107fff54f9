/*
 * Supplies the shared wrapper that the accuracy, date, number, offset, shape-area and shape-length
 * field wrappers derive from. It exposes read-only type, event type and value builder, plus two
 * yes/no queries, each mapped to one DataSources export called on the wrapped native pointer. The
 * separate IAutoField class adds only casts on top of this, so code that needs the IAutoField type
 * reaches it through those conversions.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region Autofield

    /// <summary>
    /// AutoField COM wrapper
    /// </summary>
    [Guid("47C05C12-D142-4B38-B66C-6C547785D068")]
	public class _IAutoField : ComObject<IAutoField>
	{
		#region Class IAutoField DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoField_get_Type (IntPtr ipI, out Int32 peType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoField_get_EventType (IntPtr ipI, out Int32 peType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoField_get_ValueBuilder (IntPtr ipI, out IntPtr ipValueBuilder);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoField_CanBeUsedBy (
			IntPtr ipI, IntPtr ipFeatureClass, 
			out bool bCanBeUsedBy);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoField_SupportsDataType (
			IntPtr ipI, alrinorFieldType eFieldType, 
			out bool bSupportsDataType);


		#endregion

		#region Interface IAutoField Properties

		public alrinorAutoFieldType Type
		{
			get { return (alrinorAutoFieldType)GetProperty(IAutoField_get_Type); }
		} 
		public alrinorObjectModificationEvent EventType
		{
			get { return (alrinorObjectModificationEvent)GetProperty(IAutoField_get_EventType); }
		} 
		/// <summary>
		/// The native out pointer is turned into an IAutoValueBuilder wrapper by the inherited
		/// generic helper, whose GetValue then computes values for a feature object.
		/// </summary>
		public IAutoValueBuilder ValueBuilder
		{
			get { return GetProperty<IAutoValueBuilder>(IAutoField_get_ValueBuilder); }
		} 
		/// <summary>
		/// A null feature class is sent as IntPtr.Zero, so null reaches the native side instead of
		/// throwing here. A negative HRESULT, the form every COM failure code takes as Int32,
		/// becomes a COMException carrying that code; 0 or any other non-negative code returns the
		/// out flag.
		/// </summary>
		public bool CanBeUsedBy (IFeatureClass ftClass)
		{
			bool bCanBeUsedBy; 
			var iReturnValue = IAutoField_CanBeUsedBy(m_ip, (ftClass == null ? System.IntPtr.Zero : ftClass.m_ip), out bCanBeUsedBy);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bCanBeUsedBy;
		} 
		/// <summary>
		/// The enum is passed to native by value, as the import signature declares it, with no
		/// Int32 cast. Failure handling matches CanBeUsedBy.
		/// </summary>
		public bool SupportsDataType (alrinorFieldType eFieldType)
		{
			bool bSupportsDataType; 
			var iReturnValue = IAutoField_SupportsDataType(m_ip, eFieldType, out bSupportsDataType);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bSupportsDataType;
		}


		#endregion

	}

    #endregion

    #region IAutofield

    /// <summary>
    /// Derives from _IAutoField, so it inherits every property and method. It adds only casts to
    /// and from IClone, IField and IField2, each mapping null to null and otherwise querying the
    /// native object.
    /// </summary>
    [Guid("F96A168F-D154-47F3-8084-93C316E5749D")]
	public class IAutoField: _IAutoField
	{
		#region Interface IAutoField Casts

		public static explicit operator IAutoField (IClone i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IClone (IAutoField i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}
		public static explicit operator IAutoField (IField i) {
			return (i != null) ? i.QueryInterface<IAutoField>() : null;
		}
		public static explicit operator IField (IAutoField i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IField2 (IAutoField i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}

		#endregion

	}

    #endregion
}
