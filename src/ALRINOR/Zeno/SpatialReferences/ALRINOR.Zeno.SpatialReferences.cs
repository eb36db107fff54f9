using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	[Guid("A378871B-F740-4CBF-8F95-89F4E43FA0F7")]
	public class IDataModificationEvent : ComObject<IDataModificationEvent>
	{
		[DllImport("SpatialReferences", EntryPoint="IDataModificationEvent_Advise")]
		static extern int IDataModificationEvent_Advise(IntPtr ipI, IntPtr ipSink);

		[DllImport("SpatialReferences", EntryPoint="IDataModificationEvent_Unadvise")]
		static extern int IDataModificationEvent_Unadvise(IntPtr ipI, IntPtr ipSink);

		[DllImport("SpatialReferences", EntryPoint="IDataModificationEvent_OnDataChanged")]
		static extern int IDataModificationEvent_OnDataChanged(IntPtr ipI, IntPtr ipObj, IntPtr ipModObj);

		/// <summary>
		/// Each of these conversions asks the native object for the change notification interface;
		/// a null source yields null instead of throwing.
		/// </summary>
		public static explicit operator IDataModificationEvent(IBursaWolfTransformation i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IDatum i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IEllipsoid i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IGeographicCoordinateSystem i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IGeoid i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IGridBasedTransformationModel i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IDatumTransformation i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IGeoidModels i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IMolodenskyBadekasTransformation i) => i?.QueryInterface<IDataModificationEvent>();

		public static explicit operator IDataModificationEvent(IProjectedCoordinateSystem i) => i?.QueryInterface<IDataModificationEvent>();

		/// <summary >
		/// Advise a new data change listener to listen to spatial references change events.
		/// </summary>
		/// <param name="Listener">
		/// The data change listener.
		/// </param>
		public void Advise(IDataModificationEvent Listener)
		{
			// Listener is dereferenced directly; a null listener throws NullReferenceException
			// rather than reaching the native code.
			int ____hr = IDataModificationEvent_Advise(m_ip, Listener.m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// Notify the listeners that an object (Obj) that can be used to modify the sender's
		/// interna l data has been changed. After this call the sender can lose the
		/// modified data with no warning!
		/// </summary>
		/// <param name="Obj">
		/// The object that represent the sender that sends the notification to its listeners.
		/// </param>
		/// <param name="ModObj">
		/// The updated object.
		/// </param>
		public void OnDataChanged(object Obj, object ModObj)
		{
			// Both arguments are cast to ComObjectRoot, so passing an object that is not a wrapper
			// throws InvalidCastException before the native call is made.
			int ____hr = IDataModificationEvent_OnDataChanged(m_ip, ((ComObjectRoot)Obj).m_ip, ((ComObjectRoot)ModObj).m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// Removed a new data change listener from the listeners list.
		/// </summary>
		/// <param name="Listener">
		/// The data change listener to remove.
		/// </param>
		public void Unadvise(IDataModificationEvent Listener)
		{
			// Unadvise must be given a listener equivalent to the one passed to Advise; the native
			// side receives only its interface pointer.
			int ____hr = IDataModificationEvent_Unadvise(m_ip, Listener.m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}
	}

	[Guid("11271E64-01BA-4CF7-BE4F-5546E6FF9651")]
	public class IDatum : ComObject<IDatum>
	{
		[DllImport("SpatialReferences", EntryPoint="IDatum_put_Name")]
		static extern int IDatum_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("SpatialReferences", EntryPoint="IDatum_get_Name")]
		static extern int IDatum_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("SpatialReferences", EntryPoint="IDatum_get_Code")]
		static extern int IDatum_get_Code(IntPtr ipI, out int lCode);

		[DllImport("SpatialReferences", EntryPoint="IDatum_get_Ellipsoid")]
		static extern int IDatum_get_Ellipsoid(IntPtr ipI, out IntPtr ipEllipsoid);

		[DllImport("SpatialReferences", EntryPoint="IDatum_get_Geoid")]
		static extern int IDatum_get_Geoid(IntPtr ipI, out IntPtr ipGeoid);

		[DllImport("SpatialReferences", EntryPoint="IDatum_IsEqual")]
		static extern int IDatum_IsEqual(IntPtr ipI, IntPtr ipOtherDatum, out bool bEqual);

		[DllImport("SpatialReferences", EntryPoint="IDatum_Transform")]
		static extern int IDatum_Transform(IntPtr ipI, int eInPtsType, int eOutPtsType, IntPtr saInXYZ, IntPtr saOutXYZ);

		/// <summary>
		/// Conversions between interfaces go through QueryInterface, so converting to an interface
		/// the object does not support depends on QueryInterface and is not checked here.
		/// </summary>
		public static explicit operator IDatum(IClone i) => i?.QueryInterface<IDatum>();

		public static explicit operator IClone(IDatum i) => i?.QueryInterface<IClone>();

		public static explicit operator IDatum(IVerticalDatum i) => i?.QueryInterface<IDatum>();

		public static explicit operator IDatum(IHorizontalDatum i) => i?.QueryInterface<IDatum>();

		public static explicit operator IDatum(IDataModificationEvent i) => i?.QueryInterface<IDatum>();

		public static explicit operator IDatum(ISpatialReferenceEdit i) => i?.QueryInterface<IDatum>();

		/// <summary >
		/// The name of the datum (ellipsoid and geoid).
		/// </summary>
		public string Name { set => SetProperty(IDatum_put_Name, value); get => GetProperty(IDatum_get_Name); }

		/// <summary >
		/// Returns a unique code that identifies this object.
		/// </summary>
		public int Code { get => GetProperty(IDatum_get_Code); }

		/// <summary >
		/// The ellipsoid of the datum.
		/// </summary>
		public IEllipsoid Ellipsoid { get => GetProperty<IEllipsoid>(IDatum_get_Ellipsoid); }

		/// <summary >
		/// The geoid of the datum.
		/// </summary>
		public IGeoid Geoid { get => GetProperty<IGeoid>(IDatum_get_Geoid); }

		/// <summary >
		/// Check if this is the same datum as OtherDatum.
		/// </summary>
		public bool IsEqual(IDatum OtherDatum)
		{
			// OtherDatum must not be null, because its pointer is read before the native
			// comparison.
			int ____hr = IDatum_IsEqual(m_ip, OtherDatum.m_ip, out bool ______bEqual);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
			return ______bEqual;
		}

		/// <summary >
		/// Transforms from one point type to another with respect to this datum. The
		/// possiible transformations are from geodetic to world XYZ and vise-versa.
		/// </summary>
		public void Transform(alrinorPointType InPtsType, alrinorPointType OutPtsType, double[] arrInXYZ, double[] arrOutXYZ)
		{
			int ____hr = 0;
			IntPtr ____pInArray = IntPtr.Zero;
			IntPtr ____pOutArray = IntPtr.Zero;
			try
			{
				// Both arrays are marshalled to native safe arrays before the call; if the second
				// marshal throws, the finally block still frees the first because its pointer is
				// already set.
				____pInArray = SafeArray.Marshal<double>(ref arrInXYZ);
				____pOutArray = SafeArray.Marshal<double>(ref arrOutXYZ);
				____hr = IDatum_Transform(m_ip, (int)InPtsType, (int)OutPtsType, ____pInArray, ____pOutArray);
				if (____hr >= 0)
				{
					// The output array is copied back only when the call succeeded; on a negative
					// HRESULT arrOutXYZ keeps whatever it held before the call.
					SafeArray.Marshal<double>(ref ____pOutArray, ref arrOutXYZ);
				}
			}
			finally
			{
				// Each pointer is checked against IntPtr.Zero so that a marshal that failed before
				// assignment does not lead to freeing an unallocated array.
				if (____pInArray != IntPtr.Zero)
				{
					SafeArray.Free(____pInArray);
				}
				if (____pOutArray != IntPtr.Zero)
				{
					SafeArray.Free(____pOutArray);
				}
			}
			// The failure is raised only after both native arrays have been freed, so a failed
			// transform never leaks them.
			if (____hr < 0)
			{
				throw new COMException("Method call failed", ____hr);
			}
		}
	}

	[Guid("A40BF052-26BE-4EDE-9366-86493DC8397C")]
	public class IGeoid : ComObject<IGeoid>
	{
		[DllImport("SpatialReferences", EntryPoint="IGeoid_put_Name")]
		static extern int IGeoid_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_get_Name")]
		static extern int IGeoid_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_get_Code")]
		static extern int IGeoid_get_Code(IntPtr ipI, out int lCode);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_get_Type")]
		static extern int IGeoid_get_Type(IntPtr ipI, out int eType);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_put_AverageGeoidSeparation")]
		static extern int IGeoid_put_AverageGeoidSeparation(IntPtr ipI, double dSeparation);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_get_AverageGeoidSeparation")]
		static extern int IGeoid_get_AverageGeoidSeparation(IntPtr ipI, out double dSeparation);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_putref_GeoidModel")]
		static extern int IGeoid_putref_GeoidModel(IntPtr ipI, IntPtr ipGeoidModel);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_get_GeoidModel")]
		static extern int IGeoid_get_GeoidModel(IntPtr ipI, out IntPtr ipGeoidModel);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_Define")]
		static extern int IGeoid_Define(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName, double dAverageGeoidSeparation);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_DefineEx")]
		static extern int IGeoid_DefineEx(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName, IntPtr ipGeoidModel);

		[DllImport("SpatialReferences", EntryPoint="IGeoid_Transform")]
		static extern int IGeoid_Transform(IntPtr ipI, int eInPtsType, int eOutPtsType, IntPtr saInXYZ, IntPtr saOutXYZ);

		public static explicit operator IGeoid(IDataModificationEvent i) => i?.QueryInterface<IGeoid>();

		/// <summary >
		/// This is a user define name that identifies the geoid.
		/// </summary>
		public string Name { set => SetProperty(IGeoid_put_Name, value); get => GetProperty(IGeoid_get_Name); }

		/// <summary >
		/// Returns a unique code that identifies this object.
		/// </summary>
		public int Code { get => GetProperty(IGeoid_get_Code); }

		/// <summary >
		/// This property identifies the geoid type. It shows whether specialized
		/// information is available such as geoid model or a simple constant
		/// value (average separation).
		/// </summary>
		public alrinorGeoidModelType Type { get => (alrinorGeoidModelType)GetProperty(IGeoid_get_Type); }

		/// <summary >
		/// The average distance between the MSL and the GC. This is the distance
		/// from the GC to the surface of the ellipsoid along its normal minus the
		/// distance between the MSL and the ellipsoid along its normal (orthometric
		/// height).
		/// </summary>
		public double AverageGeoidSeparation { set => SetProperty(IGeoid_put_AverageGeoidSeparation, value); get => GetProperty(IGeoid_get_AverageGeoidSeparation); }

		/// <summary >
		/// The geoid model used as the geoid transformation model. If there is no
		/// geoid model the value is NULL. The geoid engine supported includes all
		/// Alrinor  geoid models as well as any user defined geoid model.
		/// </summary>
		public IGeoidModel GeoidModel { set => SetProperty<IGeoidModel>(IGeoid_putref_GeoidModel, (object)value == null ? IntPtr.Zero : value.m_ip); get => GetProperty<IGeoidModel>(IGeoid_get_GeoidModel); }

		/// <summary >
		/// Define the geoid as geoidless using the average geoid separation and
		/// also provides the name of the geoid . It is the user's responsibility to
		/// provide a good average geoid separation.
		/// </summary>
		public void Define(string Name, double AverageGeoidSeparation)
		{
			int ____hr = IGeoid_Define(m_ip, Name, AverageGeoidSeparation);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// Define the geoid as a geoid model with specific geoid engine (CGEngine) and
		/// also provides the name of the geoid.
		/// </summary>
		public void DefineEx(string Name, IGeoidModel GeoidModel)
		{
			// GeoidModel is dereferenced directly, so DefineEx needs a non-null model; use Define
			// for a geoid with only an average separation.
			int ____hr = IGeoid_DefineEx(m_ip, Name, GeoidModel.m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// This method calculates the forward or backward geoid transformation. In case
		/// of geoidless geoid or geoid that does not support geoid separation calculation
		/// at specific location will result in adding or subtracting the average geoid
		/// separation depending on the requested transformation (forward or backward).
		/// The input and output is done in cartesian coordinates values (x, y and z).
		/// </summary>
		public void Transform(alrinorPointType InPtsType, alrinorPointType OutPtsType, double[] arrInXYZ, double[] arrOutXYZ)
		{
			int ____hr = 0;
			IntPtr ____pInArray = IntPtr.Zero;
			IntPtr ____pOutArray = IntPtr.Zero;
			try
			{
				// Same marshalling order as the datum transform: input first, then output, both
				// released in the finally block whatever the outcome.
				____pInArray = SafeArray.Marshal<double>(ref arrInXYZ);
				____pOutArray = SafeArray.Marshal<double>(ref arrOutXYZ);
				____hr = IGeoid_Transform(m_ip, (int)InPtsType, (int)OutPtsType, ____pInArray, ____pOutArray);
				if (____hr >= 0)
				{
					// Results reach the caller only through this copy back; a failed geoid
					// transform leaves arrOutXYZ untouched.
					SafeArray.Marshal<double>(ref ____pOutArray, ref arrOutXYZ);
				}
			}
			finally
			{
				if (____pInArray != IntPtr.Zero)
				{
					SafeArray.Free(____pInArray);
				}
				if (____pOutArray != IntPtr.Zero)
				{
					SafeArray.Free(____pOutArray);
				}
			}
			// The HRESULT is checked after cleanup so that the exception cannot skip the
			// SafeArray.Free calls.
			if (____hr < 0)
			{
				throw new COMException("Method call failed", ____hr);
			}
		}

		public static explicit operator IGeoid(IClone i) => i?.QueryInterface<IGeoid>();

		public static explicit operator IClone(IGeoid i) => i?.QueryInterface<IClone>();
	}

	[Guid("9F79BB31-4C8D-430E-BC65-7B2973371366")]
	public class IEllipsoid : ComObject<IEllipsoid>
	{
		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_put_Name")]
		static extern int IEllipsoid_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_get_Name")]
		static extern int IEllipsoid_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_get_Code")]
		static extern int IEllipsoid_get_Code(IntPtr ipI, out int lCode);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_get_SemiMajorAxis")]
		static extern int IEllipsoid_get_SemiMajorAxis(IntPtr ipI, out double dSemiMajorAxis);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_get_SemiMinorAxis")]
		static extern int IEllipsoid_get_SemiMinorAxis(IntPtr ipI, out double dSemiMinorAxis);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_get_Flattening")]
		static extern int IEllipsoid_get_Flattening(IntPtr ipI, out double dFlattening);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_Define")]
		static extern int IEllipsoid_Define(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string bstrName, double dSemiMajorAxis, double dFlattening);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_DefineEx")]
		static extern int IEllipsoid_DefineEx(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string bstrName, double dSemiMajorAxis, double dSemiMinorAxis);

		[DllImport("SpatialReferences", EntryPoint="IEllipsoid_IsEqual")]
		static extern int IEllipsoid_IsEqual(IntPtr ipI, IntPtr ipOtherEllipsoid, out bool bEqual);

		public static explicit operator IEllipsoid(IDataModificationEvent i) => i?.QueryInterface<IEllipsoid>();

		public static explicit operator IEllipsoid(ISpatialReferenceEdit i) => i?.QueryInterface<IEllipsoid>();

		/// <summary >
		/// This is a user define name that identifies the ellipsoid.
		/// </summary>
		public string Name { set => SetProperty(IEllipsoid_put_Name, value); get => GetProperty(IEllipsoid_get_Name); }

		/// <summary >
		/// Returns a unique code that identifies this object.
		/// </summary>
		public int Code { get => GetProperty(IEllipsoid_get_Code); }

		/// <summary >
		/// Returns the flattening for this ellipsoid.
		/// </summary>
		public double Flattening { get => GetProperty(IEllipsoid_get_Flattening); }

		/// <summary >
		/// Returns the ellipsoidal semi-major axis: ESemiMajorAxis.
		/// </summary>
		public double SemiMajorAxis { get => GetProperty(IEllipsoid_get_SemiMajorAxis); }

		/// <summary >
		/// Returns the ellipsoidal semi-minor axis: ESemiMinorAxis.
		/// </summary>
		public double SemiMinorAxis { get => GetProperty(IEllipsoid_get_SemiMinorAxis); }

		/// <summary >
		/// Description: Defines the ellipsoid using the semi-major axis and the flattening
		/// values and provides its name given in the Name agrument.
		/// </summary>
		public void Define(string Name, double SemiMajorAxis, double Flattening)
		{
			// Define takes the flattening, while DefineEx takes the semi-minor axis; the two
			// describe the same ellipsoid shape in different terms.
			int ____hr = IEllipsoid_Define(m_ip, Name, SemiMajorAxis, Flattening);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// Description: Defines the ellipsoid using the semi-major and semi-minor axes and
		/// provides an name for the ellipsoid.
		/// </summary>
		public void DefineEx(string Name, double SemiMajorAxis, double SemiMinorAxis)
		{
			int ____hr = IEllipsoid_DefineEx(m_ip, Name, SemiMajorAxis, SemiMinorAxis);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		/// <summary >
		/// Checks if OtherEllipsoid is equivalent to this object.
		/// </summary>
		public bool IsEqual(IEllipsoid OtherEllipsoid)
		{
			// OtherEllipsoid must not be null, because its pointer is read before the native
			// comparison.
			int ____hr = IEllipsoid_IsEqual(m_ip, OtherEllipsoid.m_ip, out bool ______bEqual);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
			return ______bEqual;
		}
	}

	[Guid("59A4D1DC-8439-4F83-AFD6-25DE8287DEE3")]
	public class IEnumDatum : ComObject<IEnumDatum>
	{
		[DllImport("SpatialReferences", EntryPoint="IEnumDatum_Reset")]
		static extern int IEnumDatum_Reset(IntPtr ipI);

		[DllImport("SpatialReferences", EntryPoint="IEnumDatum_Next")]
		static extern int IEnumDatum_Next(IntPtr ipI, out IntPtr ipDatum);

		public void Reset()
		{
			int ____hr = IEnumDatum_Reset(m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		public IDatum Next()
		{
			// A negative HRESULT throws; any non-negative result, including one that ends the
			// sequence, falls through to wrapping the returned pointer.
			int ____hr = IEnumDatum_Next(m_ip, out IntPtr ______ipDatum);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
			// The wrapper is built from whatever pointer the native enumerator returned, so the
			// end of the enumeration depends on how GetInstance handles a zero pointer.
			return GetInstance<IDatum>(______ipDatum);
		}
	}

	[Guid("9DAA5885-BC28-40DD-85D7-2079138791BE")]
	public class IEnumEllipsoid : ComObject<IEnumEllipsoid>
	{
		[DllImport("SpatialReferences", EntryPoint="IEnumEllipsoid_Reset")]
		static extern int IEnumEllipsoid_Reset(IntPtr ipI);

		[DllImport("SpatialReferences", EntryPoint="IEnumEllipsoid_Next")]
		static extern int IEnumEllipsoid_Next(IntPtr ipI, out IntPtr ipEllipsoid);

		public void Reset()
		{
			int ____hr = IEnumEllipsoid_Reset(m_ip);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}

		public IEllipsoid Next()
		{
			// As with the datum enumerator, only negative HRESULTs are treated as errors here.
			int ____hr = IEnumEllipsoid_Next(m_ip, out IntPtr ______ipEllipsoid);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
			return GetInstance<IEllipsoid>(______ipEllipsoid);
		}
	}

	/// <summary>
	/// The shared projection members live in this base class so that IProjection can add the
	/// conversions from each concrete projection interface.
	/// </summary>
	[Guid("A665B065-0FD0-4799-A863-7C2F8E44EEE2")]
	public class _IProjection : ComObject<IProjection>
	{
		[DllImport("SpatialReferences", EntryPoint="IProjection_put_Name")]
		static extern int IProjection_put_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strName);

		[DllImport("SpatialReferences", EntryPoint="IProjection_get_Name")]
		static extern int IProjection_get_Name(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] out string strName);

		[DllImport("SpatialReferences", EntryPoint="IProjection_get_Code")]
		static extern int IProjection_get_Code(IntPtr ipI, out int lCode);

		[DllImport("SpatialReferences", EntryPoint="IProjection_get_Type")]
		static extern int IProjection_get_Type(IntPtr ipI, out int eType);

		[DllImport("SpatialReferences", EntryPoint="IProjection_Project")]
		static extern int IProjection_Project(IntPtr ipI, IntPtr ipDatum, int eInPtsType, int eOutPtsType, IntPtr saInXYZ, IntPtr saOutXYZ);

		/// <summary >
		/// The name of the object.
		/// </summary>
		public string Name { set => SetProperty(IProjection_put_Name, value); get => GetProperty(IProjection_get_Name); }

		/// <summary >
		/// Returns a unique code that identifies this object.
		/// </summary>
		public int Code { get => GetProperty(IProjection_get_Code); }

		/// <summary >
		/// The projection type.
		/// </summary>
		public alrinorProjectionType Type { get => (alrinorProjectionType)GetProperty(IProjection_get_Type); }

		/// <summary >
		/// Transform coordinates of in and out point types using the specified datum.
		/// </summary>
		public void Project(IDatum Datum, alrinorPointType InPtsType, alrinorPointType OutPtsType, double[] arrInXYZ, double[] arrOutXYZ)
		{
			int ____hr = 0;
			IntPtr ____pInArray = IntPtr.Zero;
			IntPtr ____pOutArray = IntPtr.Zero;
			try
			{
				// Input and output arrays become native safe arrays for the duration of the
				// projection and are always released below.
				____pInArray = SafeArray.Marshal<double>(ref arrInXYZ);
				____pOutArray = SafeArray.Marshal<double>(ref arrOutXYZ);
				// Datum is dereferenced without a null check, so a null datum throws
				// NullReferenceException after both arrays are allocated; the finally block still
				// frees them.
				____hr = IProjection_Project(m_ip, Datum.m_ip, (int)InPtsType, (int)OutPtsType, ____pInArray, ____pOutArray);
				if (____hr >= 0)
				{
					// The projected coordinates are copied into arrOutXYZ only on success.
					SafeArray.Marshal<double>(ref ____pOutArray, ref arrOutXYZ);
				}
			}
			finally
			{
				if (____pInArray != IntPtr.Zero)
				{
					SafeArray.Free(____pInArray);
				}
				if (____pOutArray != IntPtr.Zero)
				{
					SafeArray.Free(____pOutArray);
				}
			}
			// A negative HRESULT from the projection is turned into a COMException only once
			// native memory has been freed.
			if (____hr < 0)
			{
				throw new COMException("Method call failed", ____hr);
			}
		}
	}

	[Guid("A9C12ECA-4EA2-45EC-A51D-F8ABE70CC582")]
	public class IProjection : _IProjection
	{
		/// <summary>
		/// These conversions are implicit because every listed projection interface is expected to
		/// expose IProjection; the conversion from IAlrinorProjection stays explicit.
		/// </summary>
		public static implicit operator IProjection(IRSOProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(IMercatorProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(ITransverseMercatorProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(IObliqueMercatorProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(IUTMProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(ICassiniSoldnerProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(ILambertProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(IStereographicProjection i) => i?.QueryInterface<IProjection>();

		public static implicit operator IProjection(IPredefinedProjection i) => i?.QueryInterface<IProjection>();

		public static explicit operator IProjection(IAlrinorProjection i) => i?.QueryInterface<IProjection>();
	}

	[Guid("BBCB4E6C-5244-4CCE-AB82-478D7701DB80")]
	public class IAlrinorProjection : ComObject<IAlrinorProjection>
	{
		[DllImport("SpatialReferences", EntryPoint="IAlrinorProjection_SetParameters")]
		static extern int IAlrinorProjection_SetParameters(IntPtr ipI, IntPtr pParams);

		public static explicit operator IAlrinorProjection(IProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(ICassiniSoldnerProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(ILambertProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IMercatorProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IObliqueMercatorProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IPredefinedProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IRSOProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IStereographicProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(ITransverseMercatorProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public static explicit operator IAlrinorProjection(IUTMProjection i) => i?.QueryInterface<IAlrinorProjection>();

		public void SetParameters(IntPtr Parameters)
		{
			// The parameter block is passed through as a raw pointer; its layout and lifetime are
			// entirely the caller's responsibility.
			int ____hr = IAlrinorProjection_SetParameters(m_ip, Parameters);
			if (____hr < 0)
			{
				throw new COMException("Failed to call method.", ____hr);
			}
		}
	}
}
