/*
 * Wraps native geodatabase interfaces exported by the DataSources library as managed classes, each
 * holding a native interface pointer in the inherited m_ip field. Every method passes m_ip and its
 * arguments to a matching exported function, treats a negative HRESULT as failure and throws
 * COMException with that code, and hands any returned interface pointer to the inherited
 * GetInstance helper to get a typed wrapper. A typical path starts at IWorkspaceFactory, which
 * opens or creates an IWorkspace; explicit casts then reach IFeatureWorkspace, ICadWorkspace or
 * IWorkspaceValidator on the same object, and from there feature classes, CAD datasets, fields and
 * cursors. Every cast goes through QueryInterface and maps a null wrapper to null without calling
 * native code.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.GeoDatabase {
	/// <summary>
	/// Field collection wrapper: fields are read by position, looked up by name or alias, and added
	/// or removed by forwarding another wrapper's native pointer as-is.
	/// </summary>
	[Guid("CB76B16B-E05D-4770-9DAD-A8280DA2FC31")]
	public class IFields : ComObject<IFields> {
		#region Dll Import

		/// <summary>
		/// Each import returns the native HRESULT and delivers its result through an out parameter;
		/// managed strings cross as BSTRs, which the marshaller allocates for the call and frees
		/// afterwards.
		/// </summary>
		[DllImport("DataSources")]
		private static extern int IFields_get_NumFields(nint ipI, out int nNumFields);

		[DllImport("DataSources")]
		private static extern int IFields_GetField(nint ipI, int nIndex, out nint ipField);

		[DllImport("DataSources")]
		private static extern int IFields_AddField(nint ipI, nint ipField);

		[DllImport("DataSources")]
		private static extern int IFields_RemoveField(nint ipI, nint ipField);

		[DllImport("DataSources")]
		private static extern int IFields_RemoveAllFields(nint ipI);

		[DllImport("DataSources")]
		private static extern int IFields_GetFieldIndex(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out int nIndex);

		[DllImport("DataSources")]
		private static extern int IFields_FindFieldByName(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipField);

		[DllImport("DataSources")]
		private static extern int IFields_FindFieldByAlias(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipField);
		
		#endregion
		
		#region Properties

		public int NumFields {
			// The count is read through the inherited GetProperty helper, which receives the
			// native getter itself instead of checking an HRESULT in this class.
			get { return GetProperty(IFields_get_NumFields); }
		}

		#endregion

		#region Methods

		public IField GetField(int nIndex) {
			nint ipField;
			// The index is not range-checked here; any bounds check happens in native code, and
			// only a negative result from it turns into an exception.
			int hr = IFields_GetField(m_ip, nIndex, out ipField);
			// Only negative codes count as failures, so positive success codes such as S_FALSE
			// pass through and the out pointer is wrapped whatever it holds; every method below
			// follows this same rule.
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IField>(ipField);
		}

		public void AddField(IField Field) {
			// Field.m_ip is read directly, so Field must be non-null; a null argument fails with
			// NullReferenceException before native code is reached.
			int hr = IFields_AddField(m_ip, Field.m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public void RemoveField(IField Field) {
			// Same non-null requirement as AddField, since the field is identified to native code
			// only by its pointer.
			int hr = IFields_RemoveField(m_ip, Field.m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public void RemoveAllFields() {
			int hr = IFields_RemoveAllFields(m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public int GetFieldIndex(string strName) {
			int lIndex;
			// The index comes straight from native code; what a name that is not present yields is
			// decided there and is not remapped here.
			int hr = IFields_GetFieldIndex(m_ip, strName, out lIndex);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return lIndex;
		}

		public IField FindFieldByName(string strName) {
			nint ipField;
			// Differs from FindFieldByAlias only in the exported function called; both wrap
			// whatever pointer comes back after the HRESULT check.
			int hr = IFields_FindFieldByName(m_ip, strName, out ipField);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IField>(ipField);
		}

		public IField FindFieldByAlias(string strName) {
			nint ipField;
			int hr = IFields_FindFieldByAlias(m_ip, strName, out ipField);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IField>(ipField);
		}

		
		#endregion

		#region CastExplicit

		/// <summary>
		/// Both conversions with IClone ask the native object for the other interface through
		/// QueryInterface instead of using a managed type cast; a null source short-circuits to
		/// null.
		/// </summary>
		public static explicit operator IFields(IClone i) {
			if(i != null) {
				return i.QueryInterface<IFields>();
			} else {
				return null;
			}
		}

		public static explicit operator IClone(IFields i) {
			if(i != null) {
				return i.QueryInterface<IClone>();
			} else {
				return null;
			}
		}

        #endregion
    }

	/// <summary>
	/// Entry point for reaching a workspace: both methods take a path and a name and return an
	/// IWorkspace wrapper over the native result.
	/// </summary>
	[Guid("CF41F370-7538-4A64-AA52-F461FCFE5838")]
	public class IWorkspaceFactory : ComObject<IWorkspaceFactory> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IWorkspaceFactory_OpenWorkspace(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strPath, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipWksp);

		[DllImport("DataSources")]
		private static extern int IWorkspaceFactory_CreateWorkspace(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strPath, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipWksp);

		#endregion

		#region Methods

		public IWorkspace OpenWorkspace(string Path, string Name) {
			nint ipWksp;
			// Path and Name are sent as BSTRs in that order; the returned pointer is wrapped only
			// after the HRESULT check passes.
			int hr = IWorkspaceFactory_OpenWorkspace(m_ip, Path, Name, out ipWksp);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IWorkspace>(ipWksp);
		}

		public IWorkspace CreateWorkspace(string Path, string Name) {
			nint ipWksp;
			int hr = IWorkspaceFactory_CreateWorkspace(m_ip, Path, Name, out ipWksp);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IWorkspace>(ipWksp);
		}

		#endregion

		#region CastExplicit

		/// <summary>
		/// Two casts exist because the factory interface and its class wrapper are distinct managed
		/// types; both end in the same QueryInterface request.
		/// </summary>
		public static explicit operator IWorkspaceFactory(IShapefileWorkspaceFactory i) {
			if(i != null) {
				return i.QueryInterface<IWorkspaceFactory>();
			} else {
				return null;
			}
		}

        public static explicit operator IWorkspaceFactory(ShapefileWorkspaceFactoryClass i) {
            if(i != null) {
                return i.QueryInterface<IWorkspaceFactory>();
            } else {
                return null;
            }
        }

        #endregion
    }

	/// <summary>
	/// Read-only view of a workspace: Name returns a string and Datasets an IEnumDataset that is
	/// walked with Reset and Next.
	/// </summary>
	[Guid("EDC6D07C-D386-4E31-9D5F-BDE112383B1E")]
	public class IWorkspace : ComObject<IWorkspace> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IWorkspace_get_Name(nint ipI, [MarshalAs(UnmanagedType.BStr)] out string strPath);

		[DllImport("DataSources")]
		private static extern int IWorkspace_get_Datasets(nint ipI, out nint Datasets);

		#endregion
		
		#region Properties

		public string Name {
			get { return GetProperty(IWorkspace_get_Name); }
		}

		public IEnumDataset Datasets {
			get { return GetProperty<IEnumDataset>(IWorkspace_get_Datasets); }
		}

		#endregion

		#region CastExplicit
		
		/// <summary>
		/// These casts let the results of IFeatureWorkspace or IWorkspaceValidator usage get back
		/// to the base workspace interface of the same native object.
		/// </summary>
		public static explicit operator IWorkspace(IFeatureWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IWorkspace>();
			} else {
				return null;
			}
		}

		public static explicit operator IWorkspace(IWorkspaceValidator i) {
			if(i != null) {
				return i.QueryInterface<IWorkspace>();
			} else {
				return null;
			}
		}

		#endregion
	}

	/// <summary>
	/// Opens or creates feature classes within a workspace; reached by casting an IWorkspace.
	/// </summary>
	[Guid("94A7FF18-4C02-4560-A068-AD6DEDA27B7C")]
	public class IFeatureWorkspace : ComObject<IFeatureWorkspace> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IFeatureWorkspace_OpenFeatureClass(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipFeatureClass);

		[DllImport("DataSources")]
		private static extern int IFeatureWorkspace_CreateFeatureClass(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, nint ipFields, nint ipGeometryDef, out nint ipFeatureClass);

		#endregion
		
		#region Methods

		public IFeatureClass OpenFeatureClass(string Name) {
			nint ipFeatureClass;
			int hr = IFeatureWorkspace_OpenFeatureClass(m_ip, Name, out ipFeatureClass);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IFeatureClass>(ipFeatureClass);
		}

		public IFeatureClass CreateFeatureClass(string strName, IGeometryDefinition GeometryDef, IFields Fields) {
			nint ipFeatureClass;
			// The managed signature lists GeometryDef before Fields, but the native function takes
			// Fields first; Fields may be null and is then sent as a zero pointer, while
			// GeometryDef.m_ip is read directly, so GeometryDef must be non-null.
			int hr = IFeatureWorkspace_CreateFeatureClass(m_ip, strName, Fields == null ? default(nint) : Fields.m_ip, GeometryDef.m_ip, out ipFeatureClass);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IFeatureClass>(ipFeatureClass);
		}

		#endregion

		#region CastExplicit
		
		/// <summary>
		/// Casting an IWorkspace returned by OpenWorkspace or CreateWorkspace is how a caller moves
		/// on to feature-class operations.
		/// </summary>
		public static explicit operator IFeatureWorkspace(IWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IFeatureWorkspace>();
			} else {
				return null;
			}
		}

		public static explicit operator IFeatureWorkspace(IWorkspaceValidator i) {
			if(i != null) {
				return i.QueryInterface<IFeatureWorkspace>();
			} else {
				return null;
			}
		}

		#endregion
	}

	/// <summary>
	/// CAD dataset wrapper with a settable symbol and shape type, a read-only object class, and a
	/// search that returns a cursor.
	/// </summary>
	[Guid("164ADCC2-97C0-455C-AB73-9CB68A3C6CE1")]
	public class ICadDataset : ComObject<ICadDataset> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int ICadDataset_putref_Symbol(nint ipI, nint ipSymbol);

		[DllImport("DataSources")]
		private static extern int ICadDataset_get_Symbol(nint ipI, out nint ipSymbol);

		[DllImport("DataSources")]
		private static extern int ICadDataset_put_ShapeType(nint ipI, int eType);

		[DllImport("DataSources")]
		private static extern int ICadDataset_get_ShapeType(nint ipI, out int peType);

		[DllImport("DataSources")]
		private static extern int ICadDataset_get_ObjectClass(nint ipI, out nint ipObjClass);

		[DllImport("DataSources")]
		private static extern int ICadDataset_Search(nint ipI, nint ipQueryFilter, bool bRecycling, out nint ipCadObjCursor);
		#endregion
		
		#region Properties

		public ISymbol Symbol {
			// Assigning null sends a zero pointer to the native putref function instead of
			// throwing in managed code.
			set { SetProperty<ISymbol>(ICadDataset_putref_Symbol, value == null ? default(nint) : value.m_ip); }
			get { return GetProperty<ISymbol>(ICadDataset_get_Symbol); }
		}

		public alrinorGeometryType ShapeType {
			// The enum crosses as its underlying int in both directions, so its values must match
			// the native numbering exactly.
			set { SetProperty(ICadDataset_put_ShapeType, (int)value); }
			get { return (alrinorGeometryType)GetProperty(ICadDataset_get_ShapeType); }
		}

		public IObjectClass ObjectClass {
			get { return GetProperty<IObjectClass>(ICadDataset_get_ObjectClass); }
		}
		#endregion

		#region Methods

		public ICadObjectCursor Search(IQueryFilter QueryFilter, bool bRecycling) {
			nint ipCadObjCursor;
			// A null QueryFilter becomes a zero pointer; bRecycling uses the default
			// platform-invoke bool marshalling, a 4-byte Win32 BOOL.
			int hr = ICadDataset_Search(m_ip, QueryFilter == null ? default(nint) : QueryFilter.m_ip, bRecycling, out ipCadObjCursor);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<ICadObjectCursor>(ipCadObjCursor);
		}

		#endregion

		#region CastExplicit

		/// <summary>
		/// Conversions run both ways with IDataset and IGeoDataset, each through QueryInterface on
		/// the same native object.
		/// </summary>
		public static explicit operator ICadDataset(IDataset i) {
			if(i != null) {
				return i.QueryInterface<ICadDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IDataset(ICadDataset i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator ICadDataset(IGeoDataset i) {
			if(i != null) {
				return i.QueryInterface<ICadDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IGeoDataset(ICadDataset i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

        #endregion
    }

    /// <summary>
    /// Workspace-level access to CAD content: single objects by id, datasets by name, object
    /// classes by symbol, symbol lists by shape type, and a workspace-wide search.
    /// </summary>
    [Guid("A5DE3C96-860D-4F16-B247-F804C742BBDB")]
	public class ICadWorkspace : ComObject<ICadWorkspace> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int ICadWorkspace_GetObject(nint ipI, long nID, out nint ipCadObject);

		[DllImport("DataSources")]
		private static extern int ICadWorkspace_GetDataset(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out nint ipCadDataset);

		[DllImport("DataSources")]
		private static extern int ICadWorkspace_GetObjectClass(nint ipI, nint ipSymbol, out nint ipObjectClass);

		[DllImport("DataSources")]
		private static extern int ICadWorkspace_GetSupportedSymbols(nint ipI, int eShapeType, out nint ipSymbols);

		[DllImport("DataSources")]
		private static extern int ICadWorkspace_Search(nint ipI, nint ipQueryFilter, bool bRecycling, out nint iCadObjectCursor);
		
		#endregion

		#region Methods

		public ICadObject GetObject(long nID) {
			nint ipCadObject;
			// nID is a 64-bit value passed to native code unchanged.
			int hr = ICadWorkspace_GetObject(m_ip, nID, out ipCadObject);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<ICadObject>(ipCadObject);
		}

		public ICadDataset GetDataset(string strName) {
			nint ipCadDataset;
			int hr = ICadWorkspace_GetDataset(m_ip, strName, out ipCadDataset);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<ICadDataset>(ipCadDataset);
		}

		public IObjectClass GetObjectClass(ISymbol Symbol) {
			nint ipObjectClass;
			// A null Symbol is sent as a zero pointer rather than rejected here.
			int hr = ICadWorkspace_GetObjectClass(m_ip, Symbol == null ? default(nint) : Symbol.m_ip, out ipObjectClass);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IObjectClass>(ipObjectClass);
		}

		public IEnumSymbol GetSupportedSymbols(alrinorGeometryType eShapeType) {
			nint ipSymbols;
			// The shape type is sent as its underlying int, the same mapping the
			// ICadDataset.ShapeType property uses.
			int hr = ICadWorkspace_GetSupportedSymbols(m_ip, (int)eShapeType, out ipSymbols);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IEnumSymbol>(ipSymbols);
		}

		public ICadObjectCursor Search(IQueryFilter QueryFilter, bool bRecycling) {
			nint ipCadObjCursor;
			// Same argument handling as ICadDataset.Search, but the native call is made on the
			// workspace pointer, not on a single dataset.
			int hr = ICadWorkspace_Search(m_ip, QueryFilter == null ? default(nint) : QueryFilter.m_ip, bRecycling, out ipCadObjCursor);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<ICadObjectCursor>(ipCadObjCursor);
		}

		#endregion

		#region CastExplicit

		/// <summary>
		/// Casting an IWorkspace here is the way into the CAD-specific members; the reverse cast
		/// returns to the base interface.
		/// </summary>
		public static explicit operator ICadWorkspace(IWorkspace i) {
			if(i != null) {
				return i.QueryInterface<ICadWorkspace>();
			} else {
				return null;
			}
		}

		public static explicit operator IWorkspace(ICadWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IWorkspace>();
			} else {
				return null;
			}
		}

		/// <summary>
		/// These three conversions only go outward from ICadWorkspace; no cast back from IDataset,
		/// IGeoDataset or IGeoDatasetEdit is defined in this class.
		/// </summary>
		public static explicit operator IDataset(ICadWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IGeoDataset(ICadWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IGeoDatasetEdit(ICadWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IGeoDatasetEdit>();
			} else {
				return null;
			}
		}

        #endregion
    }

	/// <summary>
	/// Checks table and field names against the workspace's rules and asks native code for
	/// replacement names.
	/// </summary>
	[Guid("081C84FF-8A85-47FF-A29A-55668428AECF")]
	public class IWorkspaceValidator : ComObject<IWorkspaceValidator> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IWorkspaceValidator_IsTableNameValid(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out bool bValid);

		[DllImport("DataSources")]
		private static extern int IWorkspaceValidator_IsFieldNameValid(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, out bool bValid);

		[DllImport("DataSources")]
		private static extern int IWorkspaceValidator_GenerateTableName(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, [MarshalAs(UnmanagedType.BStr)] out string strNewName);

		[DllImport("DataSources")]
		private static extern int IWorkspaceValidator_GenerateFieldName(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName, [MarshalAs(UnmanagedType.BStr)] out string strNewName);
        
        #endregion
		
		#region Methods

		public bool IsTableNameValid(string strName) {
			bool bValid;
			// bValid is marshalled as a 4-byte BOOL and is returned only after the HRESULT check
			// passes.
			int hr = IWorkspaceValidator_IsTableNameValid(m_ip, strName, out bValid);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return bValid;
		}

		public bool IsFieldNameValid(string strName) {
			bool bValid;
			int hr = IWorkspaceValidator_IsFieldNameValid(m_ip, strName, out bValid);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return bValid;
		}

		public string GenerateTableName(string strName) {
			string strNewName;
			// The generated name comes back as an out BSTR that the marshaller converts to a
			// managed string; the returned value is whatever native code produced.
			int hr = IWorkspaceValidator_GenerateTableName(m_ip, strName, out strNewName);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return strNewName;
		}

		public string GenerateFieldName(string strName) {
			string strNewName;
			int hr = IWorkspaceValidator_GenerateFieldName(m_ip, strName, out strNewName);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return strNewName;
		}

		#endregion

		#region CastExplicit

		/// <summary>
		/// The validator is reached from either IWorkspace or IFeatureWorkspace, both via
		/// QueryInterface.
		/// </summary>
		public static explicit operator IWorkspaceValidator(IWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IWorkspaceValidator>();
			} else {
				return null;
			}
		}

		public static explicit operator IWorkspaceValidator(IFeatureWorkspace i) {
			if(i != null) {
				return i.QueryInterface<IWorkspaceValidator>();
			} else {
				return null;
			}
		}

        #endregion
    }
	
	/// <summary>
	/// Shared base for IDataset and IGeoDataset: its generic argument is IDataset, and both
	/// subclasses inherit these name, alias, workspace and lifecycle members without a cast.
	/// </summary>
	[Guid("EB8C1D99-E6A2-481A-90F7-B802A981ACB0")]
	public class _IDataset : ComObject<IDataset> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IDataset_get_Name(nint ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("DataSources")]
		private static extern int IDataset_put_AliasName(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("DataSources")]
		private static extern int IDataset_get_AliasName(nint ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("DataSources")]
		private static extern int IDataset_get_Workspace(nint ipI, out nint ipWksp);

		[DllImport("DataSources")]
		private static extern int IDataset_Open(nint ipI);

		[DllImport("DataSources")]
		private static extern int IDataset_Close(nint ipI);

		[DllImport("DataSources")]
		private static extern int IDataset_Delete(nint ipI);
		
		[DllImport("DataSources")]
		private static extern int IDataset_Rename(nint ipI, [MarshalAs(UnmanagedType.BStr)] string strName);
		

		#endregion
		
		#region Properties

		public string Name {
			get { return GetProperty(IDataset_get_Name); }
		}

		public string AliasName {
			// AliasName is the only writable property here; the value is sent to native code as a
			// BSTR.
			set { SetProperty(IDataset_put_AliasName, value); }
			get { return GetProperty(IDataset_get_AliasName); }
		}

		public IWorkspace Workspace {
			get { return GetProperty<IWorkspace>(IDataset_get_Workspace); }
		}
		
		#endregion

		#region Methods

		/// <summary>
		/// Open, Close, Delete and Rename return nothing; their only outcome visible in managed
		/// code is an exception on a negative HRESULT.
		/// </summary>
		public void Open() {
			int hr = IDataset_Open(m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public void Close() {
			int hr = IDataset_Close(m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public void Delete() {
			int hr = IDataset_Delete(m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public void Rename(string strNewName) {
			// strNewName goes to native code as a BSTR; Name is re-read from native code on each
			// access, so it reflects whatever the native side now reports.
			int hr = IDataset_Rename(m_ip, strNewName);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		#endregion
	}

	/// <summary>
	/// Adds only conversions to the members inherited from _IDataset.
	/// </summary>
	[Guid("711C9E20-35AD-4381-B984-8EBF8FD3B5F5")]
	public class IDataset : _IDataset {
		#region CastImplicit
	
		/// <summary>
		/// Implicit so an IGeoDataset can be passed wherever an IDataset is expected; each
		/// conversion still performs a QueryInterface call.
		/// </summary>
		public static implicit operator IDataset(IGeoDataset i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

		#endregion
		
		#region CastExplicit
		
		/// <summary>
		/// Table, feature class and IGeoDatasetEdit wrappers need an explicit cast to reach their
		/// dataset interface.
		/// </summary>
		public static explicit operator IDataset(ITable i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IDataset(IFeatureClass i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IDataset(IGeoDatasetEdit i) {
			if(i != null) {
				return i.QueryInterface<IDataset>();
			} else {
				return null;
			}
		}

        #endregion
    }

	/// <summary>
	/// Forward enumeration over datasets, returned by IWorkspace.Datasets.
	/// </summary>
	[Guid("83FEF05F-EEA1-4348-9DAF-ACD16BEDCDF8")]
	public class IEnumDataset : ComObject<IEnumDataset> {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IEnumDataset_Reset(nint ipI);

		[DllImport("DataSources")]
		private static extern int IEnumDataset_Next(nint ipI, out nint ipDataset);

		#endregion

		#region Methods

		public void Reset() {
			int hr = IEnumDataset_Reset(m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		public IDataset Next() {
			nint ipDataset;
			// A non-negative code such as S_FALSE does not throw here, so reaching the end shows
			// up only in what GetInstance returns for the out pointer, never as an exception from
			// this method.
			int hr = IEnumDataset_Next(m_ip, out ipDataset);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
			return GetInstance<IDataset>(ipDataset);
		}

		
		#endregion
	}

	/// <summary>
	/// Derives from _IDataset, not IDataset, so the implicit operator in IDataset is what converts
	/// a geo dataset for IDataset parameters.
	/// </summary>
	[Guid("53A8649F-8335-44EA-96A9-918EDA2E3482")]
	public class IGeoDataset : _IDataset {
		#region Dll Import

		[DllImport("DataSources")]
		private static extern int IGeoDataset_get_Extent(nint ipI, out nint ipExtent);

		[DllImport("DataSources")]
		private static extern int IGeoDataset_get_SpatialReference(nint ipI, out nint ipSpatialRef);

		[DllImport("DataSources")]
		private static extern int IGeoDataset_get_DatumTransformation(nint ipI, out nint ipDatumTrf);

		[DllImport("DataSources")]
		private static extern int IGeoDataset_Project(nint ipI, nint ipSpatialRef, nint ipDatumTrf);
		
		#endregion
		
		#region Properties

		/// <summary>
		/// Extent, SpatialReference and DatumTransformation are read-only, each returned as a typed
		/// wrapper from GetProperty.
		/// </summary>
		public IEnvelope Extent {
			get { return GetProperty<IEnvelope>(IGeoDataset_get_Extent); }
		}

		public ALRINOR.Zeno.SpatialReferences.ISpatialReference SpatialReference {
			get { return GetProperty<ALRINOR.Zeno.SpatialReferences.ISpatialReference>(IGeoDataset_get_SpatialReference); }
		}

		public ALRINOR.Zeno.SpatialReferences.IDatumTransformation DatumTransformation {
			get { return GetProperty<ALRINOR.Zeno.SpatialReferences.IDatumTransformation>(IGeoDataset_get_DatumTransformation); }
		}
		
		#endregion

		#region Methods

		public void Project(ALRINOR.Zeno.SpatialReferences.ISpatialReference spatialRef, ALRINOR.Zeno.SpatialReferences.IDatumTransformation datumTrf) {
			// Either argument may be null and is then sent as a zero pointer, so native code
			// decides what a missing spatial reference or transformation means.
			int hr = IGeoDataset_Project(m_ip, spatialRef == null ? default(nint) : spatialRef.m_ip, datumTrf == null ? default(nint) : datumTrf.m_ip);
			if(hr < 0) {
				throw new COMException("Failed to call method.", hr);
			}
		}

		#endregion

		#region CastExplicit
		
		public static explicit operator IGeoDataset(ITable i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IGeoDataset(IFeatureClass i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

		/// <summary>
		/// Unlike the reverse direction, reaching IGeoDataset from an IDataset needs an explicit
		/// cast, because a plain dataset might not support the geo interface.
		/// </summary>
		public static explicit operator IGeoDataset(IDataset i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

		public static explicit operator IGeoDataset(IGeoDatasetEdit i) {
			if(i != null) {
				return i.QueryInterface<IGeoDataset>();
			} else {
				return null;
			}
		}

        #endregion
    }
}
