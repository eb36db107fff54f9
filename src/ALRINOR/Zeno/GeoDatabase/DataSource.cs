/*
 * Wraps a native geodatabase library, loaded as "DataSources", in managed classes where each
 * member pairs a P/Invoke entry point with a property or method that passes the wrapped interface
 * pointer m_ip to native code. The methods written out here throw a COMException when the native
 * call returns a negative result code. Types reach one another through conversion operators that
 * call QueryInterface on the source, and every one of them returns null for a null source. A
 * typical path builds an IQueryFilter or ISpatialQueryFilter, passes it to IFeatureClass.Search or
 * GetNumberOfFeatures, walks the returned IFeatureCursor with NextFeature, then reads or edits
 * each IFeatureObject through Shape and the IRow value accessors before Save or Delete. Classes
 * with a leading underscore hold the shared members and their derived classes add conversions, so
 * the link between, for example, IFeatureClass and IObjectClass comes from QueryInterface, not
 * from C# inheritance.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.GeoDatabase
{
/// <summary>
/// Methods for editing a spatially enabled dataset.
/// </summary>
[GuidAttribute("EA049C52-546A-4840-B738-75F0F4B7E692")]
	public class IGeoDatasetEdit : ComObject<IGeoDatasetEdit>
	{
		/// <summary>
		/// Each conversion asks the source object for the edit interface through QueryInterface. A
		/// null source short-circuits to null, so no native call is made for it.
		/// </summary>
		public static explicit operator IGeoDatasetEdit(ITable i) { return (i==null)?null:i.QueryInterface<IGeoDatasetEdit>(); }
		public static explicit operator IGeoDatasetEdit(IFeatureClass i) { return (i==null)?null:i.QueryInterface<IGeoDatasetEdit>(); }
		public static explicit operator IGeoDatasetEdit(IDataset i) { return (i==null)?null:i.QueryInterface<IGeoDatasetEdit>(); }
		public static explicit operator IGeoDatasetEdit(IGeoDataset i) { return (i==null)?null:i.QueryInterface<IGeoDatasetEdit>(); }
		public static explicit operator IGeoDatasetEdit(IWorkspace i) { return (i==null)?null:i.QueryInterface<IGeoDatasetEdit>(); }

		/// <summary>
		/// Converts back to the workspace interface on the same underlying object. A null edit
		/// wrapper gives null.
		/// </summary>
		public static explicit operator IWorkspace(IGeoDatasetEdit i) { return (i==null)?null:i.QueryInterface<IWorkspace>(); }


		/// <summary>
		/// Native setter that stores a spatial reference reference on the dataset. It uses putref,
		/// so it receives the pointer itself rather than a copy.
		/// </summary>
		[DllImport("DataSources")]
		private static extern int IGeoDatasetEdit_putref_SpatialReference(System.IntPtr ipI, System.IntPtr ipSpatialRef);
		/// <summary>
		/// Write-only property: there is no getter entry point here. Assigning null sends
		/// IntPtr.Zero to the native setter instead of dereferencing m_ip.
		/// </summary>
		public ISpatialReference SpatialReference {
			set { base.SetProperty<ISpatialReference>(IGeoDatasetEdit_putref_SpatialReference,(value==null)?System.IntPtr.Zero:value.m_ip); }
		}

		[DllImport("DataSources")]
		private static extern int IGeoDatasetEdit_putref_DatumTransformation(System.IntPtr ipI, System.IntPtr ipDatumTrf);
		/// <summary>
		/// Write-only like SpatialReference, and a null value likewise becomes a zero pointer.
		/// </summary>
		public IDatumTransformation DatumTransformation {
			set { base.SetProperty<IDatumTransformation>(IGeoDatasetEdit_putref_DatumTransformation,(value==null)?System.IntPtr.Zero:value.m_ip); }
		}



}


/// <summary>
/// Properties for a table object.
/// </summary>
[GuidAttribute("A82C8666-E5C2-459B-B20B-DA8841C6A770")]
	public class ITable : ComObject<ITable>
	{
		/// <summary>
		/// Explicit casts into ITable. Each one succeeds only if the underlying object answers
		/// QueryInterface for ITable; a null source yields null.
		/// </summary>
		public static explicit operator ITable(IDataset i) { return (i==null)?null:i.QueryInterface<ITable>(); }
		public static explicit operator ITable(IGeoDataset i) { return (i==null)?null:i.QueryInterface<ITable>(); }
		public static explicit operator ITable(IFeatureClass i) { return (i==null)?null:i.QueryInterface<ITable>(); }
		public static explicit operator ITable(IObjectClass i) { return (i==null)?null:i.QueryInterface<ITable>(); }
		public static explicit operator ITable(IGeoDatasetEdit i) { return (i==null)?null:i.QueryInterface<ITable>(); }


		[DllImport("DataSources")]
		private static extern int ITable_get_Fields(System.IntPtr ipI, out System.IntPtr ipFields);
		/// <summary>
		/// Reads the field collection through the native getter on every access; nothing is cached
		/// in this wrapper.
		/// </summary>
		public IFields Fields {
			get { return base.GetProperty<IFields>(ITable_get_Fields); }
		}

		[DllImport("DataSources")]
		private static extern int ITable_AddField(System.IntPtr ipI, System.IntPtr ipField);
		/// <summary>
		/// Field.m_ip is read before the call, so a null Field throws NullReferenceException in
		/// managed code and never reaches the native side.
		/// </summary>
		public void AddField(IField Field) {
			int nResult = ITable_AddField(m_ip,Field.m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int ITable_RemoveField(System.IntPtr ipI, System.IntPtr ipField);
		/// <summary>
		/// Passes the field's own interface pointer, so the caller must supply the field object,
		/// not its name or index.
		/// </summary>
		public void RemoveField(IField Field) {
			int nResult = ITable_RemoveField(m_ip,Field.m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int ITable_UpdateField(System.IntPtr ipI, int nIndex, System.IntPtr ipField);
		/// <summary>
		/// nIndex is passed through unchecked, so range checking, if any, happens in native code
		/// and surfaces as a COMException.
		/// </summary>
		public void UpdateField(int nIndex, IField Field) {
			int nResult = ITable_UpdateField(m_ip,nIndex,Field.m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int ITable_FindField(System.IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out System.IntPtr ipField);
		/// <summary>
		/// The name is marshalled as a BSTR. The returned pointer is wrapped by GetInstance
		/// whatever the native side wrote, provided the result code was not negative.
		/// </summary>
		public IField FindField(string strName) {
			System.IntPtr ipField;
			int nResult = ITable_FindField(m_ip,strName,out ipField);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<ITable>.GetInstance<IField>(ipField);
		}

		[DllImport("DataSources")]
		private static extern int ITable_MoveField(System.IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName, int nTgtIndex);
		/// <summary>
		/// Identifies the field by name, unlike RemoveField, and moves it to position nTgtIndex.
		/// </summary>
		public void MoveField(string strName, int nTgtIndex) {
			int nResult = ITable_MoveField(m_ip,strName,nTgtIndex);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}



}


/// <summary>
/// Properties for a object class object.
/// </summary>
[GuidAttribute("CBDF547E-2C27-4BE3-AB3A-79D89318A360")]
	public class _IObjectClass : ComObject<IObjectClass>
	{

		[DllImport("DataSources")]
		private static extern int IObjectClass_get_HasObjId(System.IntPtr ipI, out bool bHasObjId);
		/// <summary>
		/// Read-only flag reporting whether rows of this class carry an object id, such as the one
		/// read by IRow.ObjId.
		/// </summary>
		public bool HasObjId {
			get { return base.GetProperty(IObjectClass_get_HasObjId); }
		}



}
/// <summary>
/// Adds only conversions on top of _IObjectClass. IFeatureClass and ICadObjectClass derive from
/// _IObjectClass as well, so they share its members without being IObjectClass instances.
/// </summary>
[GuidAttribute("A50417BE-D2B3-47C2-AE39-65BEAE02992C")]
	public class IObjectClass : _IObjectClass
	{
		public static explicit operator IObjectClass(IDataset i) { return (i==null)?null:i.QueryInterface<IObjectClass>(); }
		public static explicit operator IDataset(IObjectClass i) { return (i==null)?null:i.QueryInterface<IDataset>(); }


}
/// <summary>
/// Properties for a feature object class object.
/// </summary>
[GuidAttribute("67381256-CD23-4E0B-8034-0A1324F4C17E")]
	public class IFeatureClass : _IObjectClass
	{
		/// <summary>
		/// Implicit because every feature class is expected to answer for IObjectClass. The result
		/// is a separate wrapper obtained through QueryInterface, not the same reference.
		/// </summary>
		public static implicit operator IObjectClass(IFeatureClass i) { return (i==null)?null:i.QueryInterface<IObjectClass>(); }
		public static explicit operator IFeatureClass(IObjectClass i) { return (i==null)?null:i.QueryInterface<IFeatureClass>(); }
		public static explicit operator IFeatureClass(ITable i) { return (i==null)?null:i.QueryInterface<IFeatureClass>(); }
		public static explicit operator IFeatureClass(IDataset i) { return (i==null)?null:i.QueryInterface<IFeatureClass>(); }
		public static explicit operator IFeatureClass(IGeoDataset i) { return (i==null)?null:i.QueryInterface<IFeatureClass>(); }
		public static explicit operator IFeatureClass(IGeoDatasetEdit i) { return (i==null)?null:i.QueryInterface<IFeatureClass>(); }


		[DllImport("DataSources")]
		private static extern int IFeatureClass_get_ShapeType(System.IntPtr ipI, out int eType);
		/// <summary>
		/// The native code returns a plain int that is cast to alrinorGeometryType without a range
		/// check, so an unknown code comes back as an undefined enum value instead of failing.
		/// </summary>
		public alrinorGeometryType ShapeType {
			get { return (alrinorGeometryType)base.GetProperty(IFeatureClass_get_ShapeType); }
		}

		[DllImport("DataSources")]
		private static extern int IFeatureClass_IsZRequired(System.IntPtr ipI, out bool bRequired);
		/// <summary>
		/// Reports through an out flag and throws on a negative result, so the false initial value
		/// is returned only when the native call succeeds without changing it.
		/// </summary>
		public bool IsZRequired() {
            bool bRequired = false;
			int nResult = IFeatureClass_IsZRequired(m_ip,out bRequired);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return bRequired;
		}

		[DllImport("DataSources")]
		private static extern int IFeatureClass_GetNumberOfFeatures(System.IntPtr ipI, System.IntPtr ipFilter, out int nNumFeatures);
		/// <summary>
		/// A null filter is sent as IntPtr.Zero, so counting without a filter needs no filter
		/// object. An ISpatialQueryFilter can be passed through its implicit conversion to
		/// IQueryFilter.
		/// </summary>
		public int GetNumberOfFeatures(IQueryFilter Filter) {
			int nNumFeatures;
			int nResult = IFeatureClass_GetNumberOfFeatures(m_ip,Filter==null?System.IntPtr.Zero:Filter.m_ip,out nNumFeatures);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return nNumFeatures;
		}

		[DllImport("DataSources")]
		private static extern int IFeatureClass_CreateFeature(System.IntPtr ipI, out System.IntPtr ipFeature);
		/// <summary>
		/// The native side creates the feature and returns its pointer. Judging by IRow.IsNew and
		/// Save, the new feature is committed by calling Save on it.
		/// </summary>
		public IFeatureObject CreateFeature() {
			System.IntPtr ipFeature;
			int nResult = IFeatureClass_CreateFeature(m_ip,out ipFeature);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<IObjectClass>.GetInstance<IFeatureObject>(ipFeature);
		}

		[DllImport("DataSources")]
		private static extern int IFeatureClass_GetFeature(System.IntPtr ipI, long nID, out System.IntPtr ipFeature);
		/// <summary>
		/// The id is a 64-bit long, the same type IRow.ObjId returns, so an id read from one row
		/// can be passed back here directly.
		/// </summary>
		public IFeatureObject GetFeature(long nID) {
			System.IntPtr ipFeature;
			int nResult = IFeatureClass_GetFeature(m_ip,nID,out ipFeature);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<IObjectClass>.GetInstance<IFeatureObject>(ipFeature);
		}

		[DllImport("DataSources")]
		private static extern int IFeatureClass_Search(System.IntPtr ipI, System.IntPtr ipQueryFilter, bool bRecycling, out System.IntPtr ipFeatureCursor);
		/// <summary>
		/// Null QueryFilter becomes a zero pointer, as in GetNumberOfFeatures. bRecycling is handed
		/// to native code unchanged. The cursor returned is read with IFeatureCursor.NextFeature.
		/// </summary>
		public IFeatureCursor Search(IQueryFilter QueryFilter, bool bRecycling) {
			System.IntPtr ipFeatureCursor;
			int nResult = IFeatureClass_Search(m_ip,QueryFilter==null?System.IntPtr.Zero:QueryFilter.m_ip,bRecycling,out ipFeatureCursor);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<IObjectClass>.GetInstance<IFeatureCursor>(ipFeatureCursor);
		}

	}
/// <summary>
/// Properties for a CAD object class object.
/// </summary>
[GuidAttribute("D7FB4962-C3F4-4085-A81A-15D925733184")]
	public class ICadObjectClass : _IObjectClass
	{
		/// <summary>
		/// Mirrors the IFeatureClass conversions for CAD object classes, including an explicit cast
		/// from ITable.
		/// </summary>
		public static implicit operator IObjectClass(ICadObjectClass i) { return (i==null)?null:i.QueryInterface<IObjectClass>(); }
		public static explicit operator ICadObjectClass(IObjectClass i) { return (i==null)?null:i.QueryInterface<ICadObjectClass>(); }
		public static explicit operator ICadObjectClass(ITable i) { return (i==null)?null:i.QueryInterface<ICadObjectClass>(); }


		[DllImport("DataSources")]
		private static extern int IFeatureClass_get_ShapeType(System.IntPtr ipI, out int eType);
		/// <summary>
		/// Cast from the native int to alrinorGeometryType without validation, as in
		/// IFeatureClass.ShapeType.
		/// </summary>
		public alrinorGeometryType ShapeType {
			get { return (alrinorGeometryType)base.GetProperty(IFeatureClass_get_ShapeType); }
		}

	}


/// <summary>
/// Properties for a row object.
/// </summary>
[GuidAttribute("063AF306-4F01-4BC5-8377-EDAADBBA0FF9")]
	public class _IRow : ComObject<IRow>
	{

		[DllImport("DataSources")]
		private static extern int IRow_get_ObjId(System.IntPtr ipI, out long nId);
		/// <summary>
		/// 64-bit id of the row, matching the parameter type of IFeatureClass.GetFeature.
		/// </summary>
		public long ObjId {
			get { return base.GetProperty(IRow_get_ObjId); }
		}

		[DllImport("DataSources")]
		private static extern int IRow_get_Table(System.IntPtr ipI, out System.IntPtr ipTable);
		/// <summary>
		/// Returns the owning table as a new wrapper each time it is read.
		/// </summary>
		public ITable Table {
			get { return base.GetProperty<ITable>(IRow_get_Table); }
		}

		[DllImport("DataSources")]
		private static extern int IRow_Save(System.IntPtr ipI);
		/// <summary>
		/// Commits the row's pending changes through native code. A negative result code throws,
		/// and the row state then depends on the native side.
		/// </summary>
		public void Save() {
			int nResult = IRow_Save(m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int IRow_Delete(System.IntPtr ipI);
		/// <summary>
		/// A negative result code throws COMException, so a delete that fails is never silently
		/// ignored.
		/// </summary>
		public void Delete() {
			int nResult = IRow_Delete(m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int IRow_Copy(System.IntPtr ipI, System.IntPtr ipTgtRow);

		[DllImport("DataSources")]
		private static extern int IRow_IsNew(System.IntPtr ipI, out bool bIsNew);
		/// <summary>
		/// Lets a caller tell a row from CreateFeature that has not yet been saved apart from a
		/// stored row.
		/// </summary>
		public bool IsNew() {
            bool bIsNew;
			int nResult = IRow_IsNew(m_ip,out bIsNew);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return bIsNew;
		}

		[DllImport("DataSources")]
		private static extern int IRow_IsDeleted(System.IntPtr ipI, out bool bIsDeleted);
		/// <summary>
		/// Lets a caller check whether Delete has been applied to this wrapper's row.
		/// </summary>
		public bool IsDeleted() {
            bool bIsDeleted;
			int nResult = IRow_IsDeleted(m_ip,out bIsDeleted);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return bIsDeleted;
		}

		[DllImport("DataSources")]
		private static extern int IRow_SetValue(System.IntPtr ipI, int nIndex, System.IntPtr Value);
		/// <summary>
		/// The value is boxed into a native VARIANT through ComVariant and passed by pointer, so
		/// any type ComVariant.FromObject accepts can be written to field nIndex.
		/// </summary>
		public void SetValue(int nIndex, object val) {
			ComVariant aValue = new ComVariant();
			try
			{
			// FromObject fills the variant and ToIntPtr yields the pointer handed to native code.
			// Both run inside the try, so a conversion failure still reaches the finally.
			int nResult = IRow_SetValue(m_ip,nIndex,aValue.FromObject(val).ToIntPtr());
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			}
			finally
			{
				// Releases the variant whether the native call succeeded, failed or the conversion
				// threw, so the temporary VARIANT is freed on every path.
				aValue.Release();
			}
		}

		[DllImport("DataSources")]
		private static extern int IRow_GetValue(System.IntPtr ipI, int nIndex, System.IntPtr Value);
		/// <summary>
		/// The native side writes into an empty ComVariant that this wrapper allocates, and the
		/// value is converted back to a managed object before the variant is released.
		/// </summary>
		public object GetValue(int nIndex) {
			ComVariant aValue = new ComVariant();
			try
			{
			int nResult = IRow_GetValue(m_ip,nIndex,aValue.ToIntPtr());
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			// ToObject runs before the finally block, so the returned object is built while the
			// variant still holds its data. Release then frees only the native variant.
			return aValue.ToObject();
			}
			finally
			{
				aValue.Release();
			}
		}



}
/// <summary>
/// Adds the conversion from IFeatureObject on top of the shared _IRow members.
/// </summary>
[GuidAttribute("71E13AE2-4EFA-4C00-A2E6-77E858652E37")]
	public class IRow : _IRow
	{
		/// <summary>
		/// Implicit so a feature can be passed wherever an IRow is expected. It still goes through
		/// QueryInterface and yields a different wrapper.
		/// </summary>
		public static implicit operator IRow(IFeatureObject i) { return (i==null)?null:i.QueryInterface<IRow>(); }

	}
[GuidAttribute("E7013EF0-D74A-4729-B345-6AB6E1FF1E02")]
	public class _IObject : _IRow
	{

		[DllImport("DataSources")]
		private static extern int IObject_get_ObjectClass(System.IntPtr ipI, out System.IntPtr ipObjectClass);
		/// <summary>
		/// Returns the class this object belongs to as IObjectClass. Feature code can cast it
		/// explicitly to IFeatureClass.
		/// </summary>
		public IObjectClass ObjectClass {
			get { return base.GetProperty<IObjectClass>(IObject_get_ObjectClass); }
		}



}
/// <summary>
/// Carries the conversions between IObject and IRow. The data members live in _IObject and _IRow.
/// </summary>
[GuidAttribute("C5F06FBF-9F0E-4EB6-B196-7DE9B479C39A")]
	public class IObject : _IObject
	{
		/// <summary>
		/// Widening to IRow is implicit, while narrowing from IRow back to IObject is explicit
		/// because it may not succeed for every row.
		/// </summary>
		public static implicit operator IRow(IObject i) { return (i==null)?null:i.QueryInterface<IRow>(); }
		public static explicit operator IObject(IRow i) { return (i==null)?null:i.QueryInterface<IObject>(); }


}



/// <summary>
/// Properties for a feature object.
/// </summary>
[GuidAttribute("85EEF8BB-5871-4F75-9D20-4B69C0274BB3")]
	public class IFeatureObject : _IObject
	{
		/// <summary>
		/// Implicit widening to IObject. Narrowing from IRow or IObject below is explicit because
		/// that QueryInterface can fail for non-feature rows.
		/// </summary>
		public static implicit operator IObject(IFeatureObject i) { return (i==null)?null:i.QueryInterface<IObject>(); }
		public static explicit operator IFeatureObject(IRow i) { return (i==null)?null:i.QueryInterface<IFeatureObject>(); }
		public static explicit operator IFeatureObject(IObject i) { return (i==null)?null:i.QueryInterface<IFeatureObject>(); }


		[DllImport("DataSources")]
		private static extern int IFeatureObject_putref_Shape(System.IntPtr ipI, System.IntPtr ipShape);
		/// <summary>
		/// The setter sends IntPtr.Zero for null, so clearing a shape is a native call, not a
		/// managed exception. The getter wraps the pointer returned by IFeatureObject_get_Shape.
		/// </summary>
		public IGeometry Shape {
			set { base.SetProperty<IGeometry>(IFeatureObject_putref_Shape,(value==null)?System.IntPtr.Zero:value.m_ip); }
			get { return base.GetProperty<IGeometry>(IFeatureObject_get_Shape); }
		}
		[DllImport("DataSources")]
		private static extern int IFeatureObject_get_Shape(System.IntPtr ipI, out System.IntPtr ipShape);



}

/// <summary>
/// Properties for a CAD object.
/// </summary>
[GuidAttribute("F84A9C8C-296B-47C7-9F86-4615CD95182B")]
	public class ICadObject : _IObject
	{
		/// <summary>
		/// Every conversion here is explicit in both directions, unlike IFeatureObject, whose
		/// widening conversions are implicit.
		/// </summary>
		public static explicit operator ICadObject(IRow i) { return (i==null)?null:i.QueryInterface<ICadObject>(); }
		public static explicit operator IRow(ICadObject i) { return (i==null)?null:i.QueryInterface<IRow>(); }
		public static explicit operator ICadObject(IObject i) { return (i==null)?null:i.QueryInterface<ICadObject>(); }
		public static explicit operator IObject(ICadObject i) { return (i==null)?null:i.QueryInterface<IObject>(); }


		[DllImport("DataSources")]
		private static extern int ICadObject_putref_Shape(System.IntPtr ipI, System.IntPtr ipShape);
		/// <summary>
		/// Same null-to-zero-pointer rule as IFeatureObject.Shape, through CAD-specific entry
		/// points.
		/// </summary>
		public IGeometry Shape {
			set { base.SetProperty<IGeometry>(ICadObject_putref_Shape,(value==null)?System.IntPtr.Zero:value.m_ip); }
			get { return base.GetProperty<IGeometry>(ICadObject_get_Shape); }
		}
		[DllImport("DataSources")]
		private static extern int ICadObject_get_Shape(System.IntPtr ipI, out System.IntPtr ipShape);

		[DllImport("DataSources")]
		private static extern int ICadObject_putref_Symbol(System.IntPtr ipI, System.IntPtr ipSymbol);
		/// <summary>
		/// Assigning null sends a zero pointer to native code. The getter returns a fresh ISymbol
		/// wrapper.
		/// </summary>
		public ISymbol Symbol {
			set { base.SetProperty<ISymbol>(ICadObject_putref_Symbol,(value==null)?System.IntPtr.Zero:value.m_ip); }
			get { return base.GetProperty<ISymbol>(ICadObject_get_Symbol); }
		}
		[DllImport("DataSources")]
		private static extern int ICadObject_get_Symbol(System.IntPtr ipI, out System.IntPtr ipSymbol);



}


/// <summary>
/// Properties for a Query Filter object.
/// </summary>
[GuidAttribute("D997BF69-873A-482E-97E9-212C727B5A10")]
	public class _IQueryFilter : ComObject<IQueryFilter>
	{

		[DllImport("DataSources")]
		private static extern int IQueryFilter_put_WhereClause(System.IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strWhere);
		/// <summary>
		/// Both directions marshal the clause as a BSTR. The text is passed to native code as is,
		/// without parsing or validation in this wrapper.
		/// </summary>
		public string WhereClause {
			set { base.SetProperty(IQueryFilter_put_WhereClause,value); }
			get { return base.GetProperty(IQueryFilter_get_WhereClause); }
		}
		[DllImport("DataSources")]
		private static extern int IQueryFilter_get_WhereClause(System.IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strWhere);



}
[GuidAttribute("CB854EA7-65EF-4FA1-BA6D-12AFE3B6B356")]
	public class IQueryFilter : _IQueryFilter
	{
		/// <summary>
		/// Lets a spatial filter be passed to IFeatureClass.Search or GetNumberOfFeatures, which
		/// accept only IQueryFilter.
		/// </summary>
		public static implicit operator IQueryFilter(ISpatialQueryFilter i) { return (i==null)?null:i.QueryInterface<IQueryFilter>(); }

	}
/// <summary>
/// Properties for a spatial Query Filter object.
/// </summary>
[GuidAttribute("BF2C64FC-3BF9-4267-8494-9E3675E771F8")]
	public class ISpatialQueryFilter : _IQueryFilter
	{

		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_putref_Geometry(System.IntPtr ipI, System.IntPtr ipGeometry);
		/// <summary>
		/// Geometry that the spatial relation is tested against. A null value is sent as a zero
		/// pointer.
		/// </summary>
		public IGeometry Geometry {
			set { base.SetProperty<IGeometry>(ISpatialQueryFilter_putref_Geometry,(value==null)?System.IntPtr.Zero:value.m_ip); }
			get { return base.GetProperty<IGeometry>(ISpatialQueryFilter_get_Geometry); }
		}
		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_get_Geometry(System.IntPtr ipI, out System.IntPtr ipGeometry);

		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_put_SearchOrder(System.IntPtr ipI, int eSearchOrder);
		/// <summary>
		/// Stored natively as an int. Casting back on read does no range check, so values outside
		/// alrinorSearchOrder pass through unchanged.
		/// </summary>
		public alrinorSearchOrder SearchOrder {
			set { base.SetProperty(ISpatialQueryFilter_put_SearchOrder,(int)value); }
			get { return (alrinorSearchOrder)base.GetProperty(ISpatialQueryFilter_get_SearchOrder); }
		}
		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_get_SearchOrder(System.IntPtr ipI, out int eSearchOrder);

		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_put_SpatialRelation(System.IntPtr ipI, int eSpatialRel);
		/// <summary>
		/// Enum converted to int on write and cast back on read, with no validation either way.
		/// </summary>
		public alrinorSpatialRelation SpatialRelation {
			set { base.SetProperty(ISpatialQueryFilter_put_SpatialRelation,(int)value); }
			get { return (alrinorSpatialRelation)base.GetProperty(ISpatialQueryFilter_get_SpatialRelation); }
		}
		[DllImport("DataSources")]
		private static extern int ISpatialQueryFilter_get_SpatialRelation(System.IntPtr ipI, out int eSpatialRel);



}

/// <summary>
/// Methods for a object cursor object.
/// </summary>
[GuidAttribute("5D189832-0318-4E39-B94A-62EEB8A3792D")]
	public class IObjectCursor : ComObject<IObjectCursor>
	{
		/// <summary>
		/// Converts between the generic object cursor and the feature cursor on the same native
		/// object through QueryInterface.
		/// </summary>
		public static explicit operator IObjectCursor(IFeatureCursor i) { return (i==null)?null:i.QueryInterface<IObjectCursor>(); }
		public static explicit operator IFeatureCursor(IObjectCursor i) { return (i==null)?null:i.QueryInterface<IFeatureCursor>(); }


		[DllImport("DataSources")]
		private static extern int IObjectCursor_Reset(System.IntPtr ipI);
		/// <summary>
		/// Sends Reset to the native cursor. Failure surfaces as COMException.
		/// </summary>
		public void Reset() {
			int nResult = IObjectCursor_Reset(m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int IObjectCursor_Next(System.IntPtr ipI, out System.IntPtr ipObject);
		/// <summary>
		/// Wraps whatever pointer native code returns once the result code is non-negative. Any
		/// non-negative code, including positive ones, counts as success.
		/// </summary>
		public IObject Next() {
			System.IntPtr ipObject;
			int nResult = IObjectCursor_Next(m_ip,out ipObject);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<IObjectCursor>.GetInstance<IObject>(ipObject);
		}

}




/// <summary>
/// Methods for a feature cursor object.
/// </summary>
[GuidAttribute("7E266648-47A8-452B-A319-F64C80568C18")]
	public class IFeatureCursor : ComObject<IFeatureCursor>
	{

		[DllImport("DataSources")]
		private static extern int IFeatureCursor_Reset(System.IntPtr ipI);
		/// <summary>
		/// Same contract as IObjectCursor.Reset, applied to a feature cursor.
		/// </summary>
		public void Reset() {
			int nResult = IFeatureCursor_Reset(m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int IFeatureCursor_NextFeature(System.IntPtr ipI, out System.IntPtr ipFeature);
		/// <summary>
		/// Each call wraps the next pointer from the native cursor. Negative codes throw, and any
		/// other code returns the wrapped pointer.
		/// </summary>
		public IFeatureObject NextFeature() {
			System.IntPtr ipFeature;
			int nResult = IFeatureCursor_NextFeature(m_ip,out ipFeature);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<IFeatureCursor>.GetInstance<IFeatureObject>(ipFeature);
		}

}








/// <summary>
/// Methods for a CAD object cursor object.
/// </summary>
[GuidAttribute("972311B2-BD93-4481-8516-1BB20BD95A62")]
	public class ICadObjectCursor : ComObject<ICadObjectCursor>
	{

		[DllImport("DataSources")]
		private static extern int ICadObjectCursor_Reset(System.IntPtr ipI);
		/// <summary>
		/// Sends Reset to the native CAD cursor. A negative result code throws COMException.
		/// </summary>
		public void Reset() {
			int nResult = ICadObjectCursor_Reset(m_ip);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
		}

		[DllImport("DataSources")]
		private static extern int ICadObjectCursor_NextObject(System.IntPtr ipI, out System.IntPtr ipObject);
		/// <summary>
		/// Returns the next object wrapped as ICadObject. Only negative codes throw, as with the
		/// other cursors.
		/// </summary>
		public ICadObject NextObject() {
			System.IntPtr ipObject;
			int nResult = ICadObjectCursor_NextObject(m_ip,out ipObject);
			if(nResult<0) throw new COMException("Failed to call method.",nResult);
			return ComObject<ICadObjectCursor>.GetInstance<ICadObject>(ipObject);
		}

}




}
