/*
 * Wraps the native field object that the other field wrappers convert to and from, mapping each
 * property to a put or putref export and a get export in DataSources on the wrapped pointer.
 * Simple values go through the inherited SetProperty and GetProperty helpers, object references go
 * as raw native pointers, and the default value goes through a ComVariant that is allocated and
 * released on each call. Editable, Required and Nullable are write-only, and their values are read
 * back through IsEditable, IsRequired and IsNullable. IField2 extends the wrapper with the same
 * split for Heritable.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    /// <summary>
    /// Field COM wrapper
    /// </summary>
    [Guid("C5C5045A-46B8-4E22-A68A-D658B058A5BA")]
	public class IField : ComObject<IField>
	{
		#region Class IField DLL Import

		/// <summary>
		/// Strings are marshalled as BSTRs in both directions, so the native side receives and
		/// returns COM strings rather than raw character pointers.
		/// </summary>
		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Name (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_Name (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_AliasName (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_AliasName (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Type (IntPtr ipI, Int32 eType);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_Type (IntPtr ipI, out Int32 eType);

		/// <summary>
		/// The putref exports take the referenced object's native pointer. The setters below pass
		/// IntPtr.Zero when given null.
		/// </summary>
		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_putref_Unit (IntPtr ipI, IntPtr ipUnit);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_Unit (IntPtr ipI, out IntPtr ipUnit);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_putref_Domain (IntPtr ipI, IntPtr ipDomain);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_Domain (IntPtr ipI, out IntPtr ipDomain);

		/// <summary>
		/// Both default-value exports take a pointer to a VARIANT. The get export writes into a
		/// variant the caller supplies, which is why it has no out parameter.
		/// </summary>
		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_DefaultValue (IntPtr ipI, IntPtr ipValue);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_DefaultValue (IntPtr ipI, IntPtr ipValue);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Length (IntPtr ipI, Int32 nLength);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_get_Length (IntPtr ipI, out Int32 nLength);

		/// <summary>
		/// Flags use default P/Invoke bool marshalling, which is a 4-byte Win32 BOOL, in both the
		/// Is* queries and the put exports.
		/// </summary>
		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_IsSystemField (IntPtr ipI, out bool bIsSystemField);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Editable (IntPtr ipI, bool bIsEditable);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_IsEditable (IntPtr ipI, out bool bIsEditable);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Required (IntPtr ipI, bool bIsRequired);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_IsRequired (IntPtr ipI, out bool bIsRequired);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_put_Nullable (IntPtr ipI, bool bIsNullable);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField_IsNullable (IntPtr ipI, out bool bIsNullable);


		#endregion

		#region Interface IField Properties

		public string Name
		{
			set { SetProperty(IField_put_Name, value); }
			get { return GetProperty(IField_get_Name); }
		} 
		public string AliasName
		{
			set { SetProperty(IField_put_AliasName, value); }
			get { return GetProperty(IField_get_AliasName); }
		} 
		/// <summary>
		/// The type is stored as an Int32. The getter casts it back without checking that the
		/// integer names an alrinorFieldType member.
		/// </summary>
		public ALRINOR.Zeno.GeoDatabase.alrinorFieldType Type
		{
			set { SetProperty(IField_put_Type, (Int32)value); }
			get { return (ALRINOR.Zeno.GeoDatabase.alrinorFieldType)GetProperty(IField_get_Type); }
		} 
		/// <summary>
		/// A null unit is sent as IntPtr.Zero. The getter builds a spatial-references wrapper from
		/// the returned pointer through the inherited generic helper.
		/// </summary>
		public ALRINOR.Zeno.SpatialReferences.IScalarReference Unit
		{
			set { SetProperty<ALRINOR.Zeno.SpatialReferences.IScalarReference>(IField_putref_Unit, (value == null) ? IntPtr.Zero : value.m_ip); }
			get { return GetProperty<ALRINOR.Zeno.SpatialReferences.IScalarReference>(IField_get_Unit); }
		} 
		/// <summary>
		/// Follows the same pointer rule as Unit: null becomes IntPtr.Zero on write, and the
		/// returned pointer is wrapped as IDomain on read.
		/// </summary>
		public IDomain Domain
		{
			set { SetProperty<IDomain>(IField_putref_Domain, (value == null) ? IntPtr.Zero : value.m_ip); }
			get { return GetProperty<IDomain>(IField_get_Domain); }
		} 
		public object DefaultValue
		{
			// Fills a local variant from the managed value with FromObject and passes its pointer.
			// The finally block releases the variant whether the call succeeds or throws
			// COMException.
			set {
				ComVariant vtValue = new ComVariant();
				try {
					var iReturnValue = IField_put_DefaultValue(m_ip, vtValue.FromObject(value).ToIntPtr());
					if (iReturnValue < 0)
						throw new COMException ("Failed to call method.", iReturnValue);
				} finally {
					vtValue.Release();
				}
			} // set
			// Hands the native export an empty variant to fill and converts it with ToObject. The
			// return value is computed before the finally block releases the variant.
			get {
				ComVariant vtValue = new ComVariant();
				try {
					var iReturnValue = IField_get_DefaultValue(m_ip, vtValue.ToIntPtr());
					if (iReturnValue < 0)
						throw new COMException ("Failed to call method.", iReturnValue);
					return vtValue.ToObject();
				} finally {
					vtValue.Release();
				}
			} // get
		}
		/// <summary>
		/// The length passes straight through as an Int32, with no range check in this wrapper.
		/// </summary>
		public int	Length
		{
			set { SetProperty(IField_put_Length, value); }
			get { return GetProperty(IField_get_Length); }
		} 
		/// <summary>
		/// Each Is* method follows one pattern: call the export with an out flag, throw
		/// COMException with the HRESULT when it is negative, and otherwise return the flag.
		/// </summary>
		public bool IsSystemField()
		{
			bool bIsSystemField; 
			var iReturnValue = IField_IsSystemField(m_ip, out bIsSystemField);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bIsSystemField;
		}
		/// <summary>
		/// This property is write-only, with no getter, so the stored value has to be read with
		/// IsEditable.
		/// </summary>
		public bool Editable
		{
			set { SetProperty(IField_put_Editable, value); }
		} 
		public bool IsEditable()
		{
			bool bIsEditable; 
			var iReturnValue = IField_IsEditable(m_ip, out bIsEditable);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bIsEditable;
		}
		/// <summary>
		/// This property is write-only; read the flag back with IsRequired.
		/// </summary>
		public bool	Required
		{
			set { SetProperty(IField_put_Required, value); }
		} 
		public bool IsRequired()
		{
			bool bIsRequired; 
			var iReturnValue = IField_IsRequired(m_ip, out bIsRequired);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bIsRequired;
		}
		/// <summary>
		/// This property is write-only; read the flag back with IsNullable.
		/// </summary>
		public bool	Nullable
		{
			set { SetProperty(IField_put_Nullable, value); }
		} 
		public bool IsNullable()
		{
			bool bIsNullable; 
			var iReturnValue = IField_IsNullable(m_ip, out bIsNullable);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bIsNullable;
		}


		#endregion

		#region Interface IField Casts

		/// <summary>
		/// Null maps to null. Any other IClone is queried for the field interface on its native
		/// object.
		/// </summary>
		public static explicit operator IField (IClone i) {
			return (i != null) ? i.QueryInterface<IField>() : null;
		}
		public static explicit operator IClone (IField i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}

		#endregion

	}

    /// <summary>
    /// Extends IField, so it keeps every field property and adds Heritable. Its setter-only
    /// property and IsHeritable follow the same write-then-query split as Editable and IsEditable.
    /// </summary>
    [Guid("6603991E-A8A7-497B-B144-3DF534DF673F")]
    public class IField2: IField
	{
		#region Class IField2 DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField2_put_Heritable (
						  IntPtr ipI, bool bIsHeritable);

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IField2_IsHeritable (
			IntPtr ipI, out bool bIsHeritable);


		#endregion

		#region Interface IField2 Properties

		public bool	Heritable
		{
			set { SetProperty(IField2_put_Heritable, value); }
		} 
		/// <summary>
		/// A negative HRESULT throws COMException; otherwise the out flag is returned.
		/// </summary>
		public bool IsHeritable()
		{
			bool bIsHeritable; 
			var iReturnValue = IField2_IsHeritable(m_ip, out bIsHeritable);
			if (iReturnValue < 0)
				throw new COMException ("Failed to call method.", iReturnValue);
			return bIsHeritable;
		}


		#endregion

		#region Interface IField2 Casts

		/// <summary>
		/// Null maps to null; otherwise the native object behind the IClone is queried for IField2.
		/// </summary>
		public static explicit operator IField2 (IClone i) {
			return (i != null) ? i.QueryInterface<IField2>() : null;
		}
		public static explicit operator IClone (IField2 i) {
			return (i != null) ? i.QueryInterface<IClone>() : null;
		}

		#endregion

	}
}
