/*
 * Wraps functions exported by the native "SpatialReferences" library as managed classes. These
 * classes look up, create and serialize datums, ellipsoids, projections, coordinate systems and
 * datum transformations. Every wrapper method passes the object's m_ip handle and its marshalled
 * arguments to a DllImport entry point, throws COMException when the returned code is negative,
 * and otherwise wraps the out pointer through GetInstance<T> or returns the out value. The factory
 * classes form an inheritance chain: _ISpatialReferenceFactory holds the shared factory calls,
 * _ISpatialReferenceFactory2 adds a definition lookup, and ISpatialReferenceFactory3 adds Reload.
 * Conversion operators between wrapper types return null for a null input and otherwise go through
 * QueryInterface. Properties route through the SetProperty and GetProperty helpers inherited from
 * ComObject.
 */
namespace ALRINOR.Zeno.SpatialReferences { 
	using System; 
	using System.Runtime.InteropServices;using System.Linq;
	/// <summary>
	/// Holds every shared factory call, so ISpatialReferenceFactory and _ISpatialReferenceFactory2
	/// both inherit them. The m_ip handle, passed first to each native call, comes from the
	/// ComObject base.
	/// </summary>
	[GuidAttribute("A998A4D1-3AD9-481C-9BEC-EC9BEE9F1C17")]
	public class _ISpatialReferenceFactory :ComObject<ISpatialReferenceFactory>
	{
		/// <summary>
		/// The native signature has the interface pointer first and the result in an out pointer.
		/// Its int return value is checked as a status code, where a negative value means failure.
		/// </summary>
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetDatumByType")]
		private extern static int ISpatialReferenceFactory_GetDatumByType (IntPtr ipI, int lDatumType, out IntPtr ipDatum);
		public IDatum GetDatumByType (int DatumType)
		{ 
			IntPtr ipDatum;
			// The type code is forwarded unchanged as an int, so this method does no range
			// checking; the native side decides which codes are valid.
			var hr = ISpatialReferenceFactory_GetDatumByType(m_ip, DatumType, out ipDatum);
			// Only negative codes throw, and the code is kept in the exception. A return of 0 or
			// any positive value, for example 1, counts as success, and the out pointer is
			// wrapped.
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IDatum>(ipDatum);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetEllipsoidByType")]
		private extern static int ISpatialReferenceFactory_GetEllipsoidByType (IntPtr ipI, int lEllipsoidType, out IntPtr ipEllipsoid);
		/// <summary>
		/// Follows the same call, check and wrap sequence as GetDatumByType, but takes an ellipsoid
		/// type code and returns an ellipsoid wrapper.
		/// </summary>
		public IEllipsoid GetEllipsoidByType (int EllipsoidType)
		{ 
			IntPtr ipEllipsoid;
			var hr = ISpatialReferenceFactory_GetEllipsoidByType(m_ip, EllipsoidType, out ipEllipsoid);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IEllipsoid>(ipEllipsoid);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetDatums")]
		private extern static int ISpatialReferenceFactory_GetDatums (IntPtr ipI, out IntPtr ipDatums);
		/// <summary>
		/// Takes no argument beyond the handle and returns an enumerator wrapper over the datums
		/// the native side provides.
		/// </summary>
		public IEnumDatum GetDatums ()
		{ 
			IntPtr ipDatums;
			var hr = ISpatialReferenceFactory_GetDatums(m_ip, out ipDatums);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IEnumDatum>(ipDatums);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetEllipsoids")]
		private extern static int ISpatialReferenceFactory_GetEllipsoids (IntPtr ipI, out IntPtr ipEllipsoids);
		public IEnumEllipsoid GetEllipsoids ()
		{ 
			IntPtr ipEllipsoids;
			var hr = ISpatialReferenceFactory_GetEllipsoids(m_ip, out ipEllipsoids);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IEnumEllipsoid>(ipEllipsoids);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetGeoidModels")]
		private extern static int ISpatialReferenceFactory_GetGeoidModels (IntPtr ipI, out IntPtr ipModels);
		/// <summary>
		/// Returns the geoid models collection through the same status check and GetInstance
		/// wrapping used by the other lookups.
		/// </summary>
		public IGeoidModels GetGeoidModels ()
		{ 
			IntPtr ipModels;
			var hr = ISpatialReferenceFactory_GetGeoidModels(m_ip, out ipModels);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IGeoidModels>(ipModels);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetSpatialReferenceSet")]
		private extern static int ISpatialReferenceFactory_GetSpatialReferenceSet (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strPath, out IntPtr ipSpatialRefSet);
		public ISpatialReferenceSet GetSpatialReferenceSet (string Path)
		{ 
			IntPtr ipSpatialRefSet;
			var hr = ISpatialReferenceFactory_GetSpatialReferenceSet(m_ip, Path, out ipSpatialRefSet);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<ISpatialReferenceSet>(ipSpatialRefSet);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetDatumTransformationSet")]
		private extern static int ISpatialReferenceFactory_GetDatumTransformationSet (IntPtr ipI, IntPtr ipDatum, out IntPtr ipDatumTrfs);
		public IDatumTransformationSet GetDatumTransformationSet (IDatum Datum)
		{ 
			IntPtr ipDatumTrfs;
			// Datum.m_ip is read directly, so a null Datum throws NullReferenceException before
			// any native call is made. The property setters further down instead map null to
			// IntPtr.Zero.
			var hr = ISpatialReferenceFactory_GetDatumTransformationSet(m_ip, Datum.m_ip, out ipDatumTrfs);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IDatumTransformationSet>(ipDatumTrfs);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_GetDatumTransformationModels")]
		private extern static int ISpatialReferenceFactory_GetDatumTransformationModels (IntPtr ipI, int eTryType, out IntPtr ipModels);
		/// <summary>
		/// The enum value is cast to int because the native entry point takes a plain int; it is
		/// passed by its numeric value.
		/// </summary>
		public IGridBasedTransformationModels GetDatumTransformationModels (alrinorGridBasedTransformationModelType TrfType)
		{ 
			IntPtr ipModels;
			var hr = ISpatialReferenceFactory_GetDatumTransformationModels(m_ip, (int)TrfType, out ipModels);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IGridBasedTransformationModels>(ipModels);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_CreateDatum")]
		private extern static int ISpatialReferenceFactory_CreateDatum (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string bstrName, IntPtr ipEllipsoid, IntPtr iGeoid, out IntPtr ipDatum);
		public IDatum CreateDatum (string Name, IEllipsoid Ellipsoid, IGeoid Geoid)
		{ 
			IntPtr ipDatum;
			// Both Ellipsoid and Geoid are dereferenced for their handles, so both must be
			// non-null. A null in either throws before the native call.
			var hr = ISpatialReferenceFactory_CreateDatum(m_ip, Name, Ellipsoid.m_ip, Geoid.m_ip, out ipDatum);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IDatum>(ipDatum);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_CreateEllipsoid")]
		private extern static int ISpatialReferenceFactory_CreateEllipsoid (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName, out IntPtr ipEllipsoid);
		public IEllipsoid CreateEllipsoid (string Name)
		{ 
			IntPtr ipEllipsoid;
			var hr = ISpatialReferenceFactory_CreateEllipsoid(m_ip, Name, out ipEllipsoid);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IEllipsoid>(ipEllipsoid);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_CreateGeographicCoordinateSystem")]
		private extern static int ISpatialReferenceFactory_CreateGeographicCoordinateSystem (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName, IntPtr ipDatum, out IntPtr ipSpatialRef);
		/// <summary>
		/// Builds a geographic coordinate system from a name and a datum. Datum must be non-null
		/// for the same reason as in CreateDatum.
		/// </summary>
		public ISpatialReference CreateGeographicCoordinateSystem (string Name, IDatum Datum)
		{ 
			IntPtr ipSpatialRef;
			var hr = ISpatialReferenceFactory_CreateGeographicCoordinateSystem(m_ip, Name, Datum.m_ip, out ipSpatialRef);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<ISpatialReference>(ipSpatialRef);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_CreateProjectedCoordinateSystem")]
		private extern static int ISpatialReferenceFactory_CreateProjectedCoordinateSystem (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strName, IntPtr ipProjection, IntPtr ipGeoCrdSys, out IntPtr ipSpatialRef);
		/// <summary>
		/// Arguments reach the native call in the order name, projection, geographic system. The
		/// result is typed as the general ISpatialReference, not IProjectedCoordinateSystem, so
		/// reaching projected-only members needs the explicit conversion on that class.
		/// </summary>
		public ISpatialReference CreateProjectedCoordinateSystem (string Name, IProjection Projection, IGeographicCoordinateSystem GeoCrdSys)
		{ 
			IntPtr ipSpatialRef;
			var hr = ISpatialReferenceFactory_CreateProjectedCoordinateSystem(m_ip, Name, Projection.m_ip, GeoCrdSys.m_ip, out ipSpatialRef);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<ISpatialReference>(ipSpatialRef);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_CreateProjection")]
		private extern static int ISpatialReferenceFactory_CreateProjection (IntPtr ipI, int lProjectionType, out IntPtr ipProjection);
		/// <summary>
		/// Returns a general IProjection. The explicit operator on IPredefinedProjection can query
		/// the same object for the predefined-projection type property.
		/// </summary>
		public IProjection CreateProjection (int ProjectionType)
		{ 
			IntPtr ipProjection;
			var hr = ISpatialReferenceFactory_CreateProjection(m_ip, ProjectionType, out ipProjection);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IProjection>(ipProjection);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_SaveSpatialReferenceToString")]
		private extern static int ISpatialReferenceFactory_SaveSpatialReferenceToString (IntPtr ipI, IntPtr pSpatialRef, [MarshalAs(UnmanagedType.BStr)] out string strToString);
		/// <summary>
		/// SpatialRef must be non-null because its handle is read before the call. The text comes
		/// back directly as a string, not through GetInstance.
		/// </summary>
		public string SaveSpatialReferenceToString (ISpatialReference SpatialRef)
		{ 
			string strToString;
			var hr = ISpatialReferenceFactory_SaveSpatialReferenceToString(m_ip, SpatialRef.m_ip, out strToString);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return strToString;
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_LoadSpatialReferenceFromString")]
		private extern static int ISpatialReferenceFactory_LoadSpatialReferenceFromString (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strFromString, out IntPtr ipSpatialRef);
		/// <summary>
		/// Sends the text as a BSTR and wraps the returned pointer as a general ISpatialReference,
		/// whatever concrete kind of system the text describes.
		/// </summary>
		public ISpatialReference LoadSpatialReferenceFromString (string FromString)
		{ 
			IntPtr ipSpatialRef;
			var hr = ISpatialReferenceFactory_LoadSpatialReferenceFromString(m_ip, FromString, out ipSpatialRef);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<ISpatialReference>(ipSpatialRef);
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_SaveDatumTransformationToString")]
		private extern static int ISpatialReferenceFactory_SaveDatumTransformationToString (IntPtr ipI, IntPtr ipDatumTrf, [MarshalAs(UnmanagedType.BStr)] out string strToString);
		/// <summary>
		/// Works like SaveSpatialReferenceToString, but for a datum transformation; DatumTrf must
		/// be non-null.
		/// </summary>
		public string SaveDatumTransformationToString (IDatumTransformation DatumTrf)
		{ 
			string strToString;
			var hr = ISpatialReferenceFactory_SaveDatumTransformationToString(m_ip, DatumTrf.m_ip, out strToString);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return strToString;
		}
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory_LoadDatumTransformationFromString")]
		private extern static int ISpatialReferenceFactory_LoadDatumTransformationFromString (IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strFromString, out IntPtr ipDatumTrf);
		/// <summary>
		/// Works like LoadSpatialReferenceFromString, but the result is wrapped as an
		/// IDatumTransformation.
		/// </summary>
		public IDatumTransformation LoadDatumTransformationFromString (string FromString)
		{ 
			IntPtr ipDatumTrf;
			var hr = ISpatialReferenceFactory_LoadDatumTransformationFromString(m_ip, FromString, out ipDatumTrf);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<IDatumTransformation>(ipDatumTrf);
		}
		}
	[GuidAttribute("19A8A221-BD8D-4675-9E0C-220E0538F8BF")]
	public class ISpatialReferenceFactory : _ISpatialReferenceFactory
	{
		/// <summary>
		/// ISpatialReferenceFactory2 and ISpatialReferenceFactory3 do not derive from this class,
		/// so C# cannot upcast them. This operator asks the same native object for this interface
		/// instead. The (object) cast forces a reference comparison for the null check.
		/// </summary>
		public static implicit operator ISpatialReferenceFactory(ISpatialReferenceFactory2 i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceFactory>();
		}
		public static implicit operator ISpatialReferenceFactory(ISpatialReferenceFactory3 i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceFactory>();
		}
	}
	[GuidAttribute("18B7506F-8E2E-48A1-A3F1-A1EC6C5452F6")]
	public class _ISpatialReferenceFactory2 :_ISpatialReferenceFactory
	{
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory2_GetSpatialReferenceDefinition")]
		private extern static int ISpatialReferenceFactory2_GetSpatialReferenceDefinition (IntPtr ipI, int lEPSGCode, int eType, [MarshalAs(UnmanagedType.BStr)] out string strToString);
		/// <summary>
		/// The EPSG code is passed unchanged and the definition type enum is cast to int. The
		/// definition comes back as a managed string converted from the BSTR out parameter.
		/// </summary>
		public string GetSpatialReferenceDefinition (int EPSGCode, alrinorCrdSysDefType eType)
		{ 
			string strToString;
			var hr = ISpatialReferenceFactory2_GetSpatialReferenceDefinition(m_ip, EPSGCode, (int)eType, out strToString);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return strToString;
		}
		}
	[GuidAttribute("707CE98D-7E19-486D-97CA-A850752FDBBB")]
	public class ISpatialReferenceFactory2 : _ISpatialReferenceFactory2
	{
		/// <summary>
		/// Converting from the Factory3 wrapper is implicit, and converting from the plain factory
		/// is explicit. Both do the same null check followed by QueryInterface.
		/// </summary>
		public static implicit operator ISpatialReferenceFactory2(ISpatialReferenceFactory3 i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceFactory2>();
		}
		public static explicit operator ISpatialReferenceFactory2(ISpatialReferenceFactory i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceFactory2>();
		}
	}
	[GuidAttribute("2B75D537-6B26-47B5-BD58-79001820B987")]
	public class ISpatialReferenceFactory3 :_ISpatialReferenceFactory2
	{
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceFactory3_Reload")]
		private extern static int ISpatialReferenceFactory3_Reload (IntPtr ipI);
		/// <summary>
		/// Has no result value; the only outcome a caller can observe here is the COMException
		/// thrown on a negative code.
		/// </summary>
		public void Reload ()
		{ 
			var hr = ISpatialReferenceFactory3_Reload(m_ip);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
		}
		/// <summary>
		/// This conversion is explicit because it goes from the plain factory wrapper to the
		/// Factory3 wrapper through QueryInterface.
		/// </summary>
		public static explicit operator ISpatialReferenceFactory3(ISpatialReferenceFactory i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceFactory3>();
		}
	}
	[GuidAttribute("9ACE3F65-224B-4712-AEBC-1DE6D633ACB9")]
	public class IGeographicCoordinateSystem : _ISpatialReference
	{
		[DllImport("SpatialReferences", EntryPoint = "IGeographicCoordinateSystem_putref_Datum")]
		private extern static int IGeographicCoordinateSystem_putref_Datum (IntPtr ipI, IntPtr ipDatum);
		/// <summary>
		/// This property is write-only. A null value becomes IntPtr.Zero, so the native setter
		/// receives a null pointer instead of the wrapper throwing.
		/// </summary>
		public IDatum Datum_2 { set { SetProperty<IDatum>(IGeographicCoordinateSystem_putref_Datum, value==null ? IntPtr.Zero : value.m_ip); } }
		[DllImport("SpatialReferences", EntryPoint = "IGeographicCoordinateSystem_putref_XYUnit")]
		private extern static int IGeographicCoordinateSystem_putref_XYUnit (IntPtr ipI, IntPtr ipScalarRef);
		/// <summary>
		/// Follows the same null-to-IntPtr.Zero rule as the datum setter, passing a scalar
		/// reference for the horizontal unit.
		/// </summary>
		public IScalarReference XYUnit_2 { set { SetProperty<IScalarReference>(IGeographicCoordinateSystem_putref_XYUnit, value==null ? IntPtr.Zero : value.m_ip); } }
		[DllImport("SpatialReferences", EntryPoint = "IGeographicCoordinateSystem_putref_ZUnit")]
		private extern static int IGeographicCoordinateSystem_putref_ZUnit (IntPtr ipI, IntPtr ipScalarRef);
		/// <summary>
		/// Applies the same rule to the vertical unit reference.
		/// </summary>
		public IScalarReference ZUnit_2 { set { SetProperty<IScalarReference>(IGeographicCoordinateSystem_putref_ZUnit, value==null ? IntPtr.Zero : value.m_ip); } }
		[DllImport("SpatialReferences", EntryPoint = "IGeographicCoordinateSystem_put_PrimeMeridian")]
		private extern static int IGeographicCoordinateSystem_put_PrimeMeridian (IntPtr ipI, double dPrimeMeridian);
		[DllImport("SpatialReferences", EntryPoint = "IGeographicCoordinateSystem_get_PrimeMeridian")]
		private extern static int IGeographicCoordinateSystem_get_PrimeMeridian (IntPtr ipI, out double dPrimeMeridian);
		/// <summary>
		/// Both accessors hand the matching native function to the ComObject helpers, and the value
		/// crosses as a double without conversion.
		/// </summary>
		public double PrimeMeridian { set { SetProperty(IGeographicCoordinateSystem_put_PrimeMeridian, value); } get { return GetProperty(IGeographicCoordinateSystem_get_PrimeMeridian); } }
		/// <summary>
		/// Each operator returns null for null input; otherwise QueryInterface asks the native
		/// object for the target interface, so the source object decides whether the conversion
		/// works.
		/// </summary>
		public static explicit operator IGeographicCoordinateSystem(IClone i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IGeographicCoordinateSystem>();
		}
		/// <summary>
		/// This is the reverse conversion to IClone, and it follows the same
		/// null-then-QueryInterface pattern.
		/// </summary>
		public static explicit operator IClone(IGeographicCoordinateSystem i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IClone>();
		}
		/// <summary>
		/// Converts from a general ISpatialReference, such as the result of
		/// CreateGeographicCoordinateSystem or LoadSpatialReferenceFromString.
		/// </summary>
		public static explicit operator IGeographicCoordinateSystem(ISpatialReference i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IGeographicCoordinateSystem>();
		}
		public static explicit operator IGeographicCoordinateSystem(ISpatialReferenceEdit i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IGeographicCoordinateSystem>();
		}
		public static explicit operator IGeographicCoordinateSystem(IDataModificationEvent i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IGeographicCoordinateSystem>();
		}
	}
	[GuidAttribute("9D5119F2-8B95-4DD2-AB14-A29EDEA49B18")]
	public class IProjectedCoordinateSystem : _ISpatialReference
	{
		[DllImport("SpatialReferences", EntryPoint = "IProjectedCoordinateSystem_putref_Projection")]
		private extern static int IProjectedCoordinateSystem_putref_Projection (IntPtr ipI, IntPtr ipProjection);
		[DllImport("SpatialReferences", EntryPoint = "IProjectedCoordinateSystem_get_Projection")]
		private extern static int IProjectedCoordinateSystem_get_Projection (IntPtr ipI, out IntPtr ipProjection);
		/// <summary>
		/// The setter maps null to IntPtr.Zero, while the getter wraps the native out pointer
		/// through the generic GetProperty helper.
		/// </summary>
		public IProjection Projection { set { SetProperty<IProjection>(IProjectedCoordinateSystem_putref_Projection, value==null ? IntPtr.Zero : value.m_ip); } get { return GetProperty<IProjection>(IProjectedCoordinateSystem_get_Projection);} }
		[DllImport("SpatialReferences", EntryPoint = "IProjectedCoordinateSystem_putref_XYUnit")]
		private extern static int IProjectedCoordinateSystem_putref_XYUnit (IntPtr ipI, IntPtr ipScalarRef);
		/// <summary>
		/// This unit setter is write-only and follows the same null-to-IntPtr.Zero rule as the
		/// projection setter.
		/// </summary>
		public IScalarReference XYUnit_2 { set { SetProperty<IScalarReference>(IProjectedCoordinateSystem_putref_XYUnit, value==null ? IntPtr.Zero : value.m_ip); } }
		[DllImport("SpatialReferences", EntryPoint = "IProjectedCoordinateSystem_putref_ZUnit")]
		private extern static int IProjectedCoordinateSystem_putref_ZUnit (IntPtr ipI, IntPtr ipScalarRef);
		public IScalarReference ZUnit_2 { set { SetProperty<IScalarReference>(IProjectedCoordinateSystem_putref_ZUnit, value==null ? IntPtr.Zero : value.m_ip); } }
		[DllImport("SpatialReferences", EntryPoint = "IProjectedCoordinateSystem_get_GeographicCoordinateSystem")]
		private extern static int IProjectedCoordinateSystem_get_GeographicCoordinateSystem (IntPtr ipI, out IntPtr ipGeoCrdSys);
		/// <summary>
		/// This property is read-only, and its result is wrapped as IGeographicCoordinateSystem.
		/// </summary>
		public IGeographicCoordinateSystem GeographicCoordinateSystem { get { return GetProperty<IGeographicCoordinateSystem>(IProjectedCoordinateSystem_get_GeographicCoordinateSystem);} }
		public static explicit operator IProjectedCoordinateSystem(IClone i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IProjectedCoordinateSystem>();
		}
		public static explicit operator IClone(IProjectedCoordinateSystem i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IClone>();
		}
		/// <summary>
		/// Converts from the general ISpatialReference that CreateProjectedCoordinateSystem
		/// returns, by querying the same native object.
		/// </summary>
		public static explicit operator IProjectedCoordinateSystem(ISpatialReference i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IProjectedCoordinateSystem>();
		}
		public static explicit operator IProjectedCoordinateSystem(ISpatialReferenceEdit i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IProjectedCoordinateSystem>();
		}
		public static explicit operator IProjectedCoordinateSystem(IDataModificationEvent i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IProjectedCoordinateSystem>();
		}
	}
	[GuidAttribute("75AF17A1-70CD-41AA-B401-B58738B33443")]
	public class IPredefinedProjection : _IProjection
	{
		[DllImport("SpatialReferences", EntryPoint = "IPredefinedProjection_put_PredefinedProjectionType")]
		private extern static int IPredefinedProjection_put_PredefinedProjectionType (IntPtr ipI, int eType);
		[DllImport("SpatialReferences", EntryPoint = "IPredefinedProjection_get_PredefinedProjectionType")]
		private extern static int IPredefinedProjection_get_PredefinedProjectionType (IntPtr ipI, out int eType);
		/// <summary>
		/// The setter casts the enum to int, and the getter casts the native int back. C# allows
		/// that cast for any int, so a value with no named enum member still comes through without
		/// an error.
		/// </summary>
		public alrinorPredefinedProjectionType PredefinedProjectionType { set { SetProperty(IPredefinedProjection_put_PredefinedProjectionType, (int)value); } get { return (alrinorPredefinedProjectionType)GetProperty(IPredefinedProjection_get_PredefinedProjectionType); } }
		/// <summary>
		/// Lets an IProjection returned by CreateProjection be used as a predefined projection when
		/// the native object supports that interface.
		/// </summary>
		public static explicit operator IPredefinedProjection(IProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IPredefinedProjection>();
		}
		public static explicit operator IPredefinedProjection(IAlrinorProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IPredefinedProjection>();
		}
		public static explicit operator IPredefinedProjection(ISpatialReferenceEdit i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<IPredefinedProjection>();
		}
	}
	[GuidAttribute("C489AC48-EBF3-4210-A18E-38760CB28B1A")]
	public class ISpatialReferenceEdit :ComObject<ISpatialReferenceEdit>
	{
		[DllImport("SpatialReferences", EntryPoint = "ISpatialReferenceEdit_put_Code")]
		private extern static int ISpatialReferenceEdit_put_Code (IntPtr ipI, int lCode);
		/// <summary>
		/// Sends the int code to the native setter through SetProperty; this wrapper offers no
		/// getter for it.
		/// </summary>
		public int Code { set { SetProperty(ISpatialReferenceEdit_put_Code, value); } }
		/// <summary>
		/// Each of these operators returns null for null input and otherwise queries the source
		/// object, so any wrapper listed here can be converted to this editing view.
		/// </summary>
		public static explicit operator ISpatialReferenceEdit(ICassiniSoldnerProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IGeographicCoordinateSystem i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(ILambertProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IDatumTransformation i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IMercatorProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IObliqueMercatorProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IPredefinedProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IProjectedCoordinateSystem i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IRSOProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IStereographicProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(ITransverseMercatorProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IUTMProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		/// <summary>
		/// Datums and ellipsoids convert the same way as the projection and coordinate system
		/// wrappers above.
		/// </summary>
		public static explicit operator ISpatialReferenceEdit(IDatum i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IEllipsoid i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
		public static explicit operator ISpatialReferenceEdit(IProjection i) 
		{
			if ((object)i == null) { return null; }
			return i.QueryInterface<ISpatialReferenceEdit>();
		}
	}
	[GuidAttribute("9692AE92-1230-44F5-B897-FA662E3838DB")]
	public class IEnumSpatialReference :ComObject<IEnumSpatialReference>
	{
		[DllImport("SpatialReferences", EntryPoint = "IEnumSpatialReference_Reset")]
		private extern static int IEnumSpatialReference_Reset (IntPtr ipI);
		/// <summary>
		/// Only failure is observable here, as a COMException on a negative code.
		/// </summary>
		public void Reset ()
		{ 
			var hr = IEnumSpatialReference_Reset(m_ip);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
		}
		[DllImport("SpatialReferences", EntryPoint = "IEnumSpatialReference_Next")]
		private extern static int IEnumSpatialReference_Next (IntPtr ipI, out IntPtr ipSpatialRef);
		/// <summary>
		/// Throws only for a negative code; any non-negative code leads to wrapping whatever
		/// pointer came back as an ISpatialReference.
		/// </summary>
		public ISpatialReference Next ()
		{ 
			IntPtr ipSpatialRef;
			var hr = IEnumSpatialReference_Next(m_ip, out ipSpatialRef);
			if (hr<0) { throw new COMException("Failed to call method.",hr); }
			return GetInstance<ISpatialReference>(ipSpatialRef);
		}
		}
}
