/*
 * Managed wrappers for native spatial reference classes, each pairing a fixed Guid with a creation
 * function exported by the SpatialReferences native library. Every class follows one pattern: a
 * private static extern named after the class plus "_CreateInstance", which returns an int and
 * hands back an interface pointer through its out parameter, and a parameterless constructor that
 * passes that function to CreateInstance with the class itself as type argument. The Guid is the
 * id StmUtil.LoadObject compares with the 16 bytes read from a stream, so a type found that way is
 * built through this constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// The creatable spatial reference classes; each constructor creates a new native object.
	/// </summary>
	[Guid("5B2F1AEA-BD67-4B58-B2AD-29D830B5CEFC")]
	public class SpatialReferenceFactoryClass : ISpatialReferenceFactory3
	{
		/// <summary>
		/// With no EntryPoint given, the method name is the symbol looked up in the
		/// SpatialReferences library on first call, so it must match the native export exactly,
		/// here and in every class below.
		/// </summary>
		[DllImport("SpatialReferences")]
		static extern int SpatialReferenceFactoryClass_CreateInstance(out IntPtr ipInterface);

		public SpatialReferenceFactoryClass()
		{
			// The extern method is passed as a method group and the class as type argument; the
			// constructor hands the native function to CreateInstance rather than calling it
			// itself.
			CreateInstance<SpatialReferenceFactoryClass>(SpatialReferenceFactoryClass.SpatialReferenceFactoryClass_CreateInstance);
		}
	}

	/// <summary>
	/// A stream holding this class id is loaded by StmUtil.LoadObject only while some type still
	/// carries it, so the value must not change.
	/// </summary>
	[Guid("02D49268-8B67-4685-8B5E-9A8CDDDFC6E4")]
	public class ScalarReferenceFactoryClass : IScalarReferenceFactory
	{
		[DllImport("SpatialReferences")]
		static extern int ScalarReferenceFactoryClass_CreateInstance(out IntPtr ipInterface);

		public ScalarReferenceFactoryClass()
		{
			// Same construction path as the spatial reference factory, only bound to its own
			// export.
			CreateInstance<ScalarReferenceFactoryClass>(ScalarReferenceFactoryClass.ScalarReferenceFactoryClass_CreateInstance);
		}
	}

	[Guid("BE361793-C226-4E90-99AA-66A443A087E6")]
	public class ScalarReferenceClass : IScalarReference
	{
		[DllImport("SpatialReferences")]
		static extern int ScalarReferenceClass_CreateInstance(out IntPtr ipInterface);

		public ScalarReferenceClass()
		{
			CreateInstance<ScalarReferenceClass>(ScalarReferenceClass.ScalarReferenceClass_CreateInstance);
		}
	}

	[Guid("03D1370B-20C9-4EBD-BE18-8B9C9C3B416B")]
	public class GeographicCoordinateSystemClass : IGeographicCoordinateSystem
	{
		[DllImport("SpatialReferences")]
		static extern int GeographicCoordinateSystemClass_CreateInstance(out IntPtr ipInterface);

		public GeographicCoordinateSystemClass()
		{
			CreateInstance<GeographicCoordinateSystemClass>(GeographicCoordinateSystemClass.GeographicCoordinateSystemClass_CreateInstance);
		}
	}

	/// <summary>
	/// Projected and geographic coordinate systems are separate classes with separate exports; each
	/// constructor reaches only its own native function.
	/// </summary>
	[Guid("07FF69D1-6377-4B24-B7FB-4FB562237195")]
	public class ProjectedCoordinateSystemClass : IProjectedCoordinateSystem
	{
		[DllImport("SpatialReferences")]
		static extern int ProjectedCoordinateSystemClass_CreateInstance(out IntPtr ipInterface);

		public ProjectedCoordinateSystemClass()
		{
			CreateInstance<ProjectedCoordinateSystemClass>(ProjectedCoordinateSystemClass.ProjectedCoordinateSystemClass_CreateInstance);
		}
	}

	/// <summary>
	/// Each projection below has its own class id and export, so adding a projection needs both a
	/// new Guid and a matching native function.
	/// </summary>
	[Guid("68B69F04-0DE2-4937-8F9A-F77BA3332D65")]
	public class MercatorProjectionClass : IMercatorProjection
	{
		[DllImport("SpatialReferences")]
		static extern int MercatorProjectionClass_CreateInstance(out IntPtr ipInterface);

		public MercatorProjectionClass()
		{
			CreateInstance<MercatorProjectionClass>(MercatorProjectionClass.MercatorProjectionClass_CreateInstance);
		}
	}

	[Guid("724A3204-F7B4-40A5-8F48-3A0A0C8C6A66")]
	public class TransverseMercatorProjectionClass : ITransverseMercatorProjection
	{
		[DllImport("SpatialReferences")]
		static extern int TransverseMercatorProjectionClass_CreateInstance(out IntPtr ipInterface);

		public TransverseMercatorProjectionClass()
		{
			CreateInstance<TransverseMercatorProjectionClass>(TransverseMercatorProjectionClass.TransverseMercatorProjectionClass_CreateInstance);
		}
	}

	[Guid("459F74A6-62FC-4970-90D5-61F1B8467B88")]
	public class CassiniSoldnerProjectionClass : ICassiniSoldnerProjection
	{
		[DllImport("SpatialReferences")]
		static extern int CassiniSoldnerProjectionClass_CreateInstance(out IntPtr ipInterface);

		public CassiniSoldnerProjectionClass()
		{
			CreateInstance<CassiniSoldnerProjectionClass>(CassiniSoldnerProjectionClass.CassiniSoldnerProjectionClass_CreateInstance);
		}
	}

	[Guid("4651C8CE-342D-48DD-BA48-85DE11A8F1FE")]
	public class LambertProjectionClass : ILambertProjection
	{
		[DllImport("SpatialReferences")]
		static extern int LambertProjectionClass_CreateInstance(out IntPtr ipInterface);

		public LambertProjectionClass()
		{
			CreateInstance<LambertProjectionClass>(LambertProjectionClass.LambertProjectionClass_CreateInstance);
		}
	}

	[Guid("4CBBC18B-781E-46A1-B145-B060B34571EE")]
	public class StereographicProjectionClass : IStereographicProjection
	{
		[DllImport("SpatialReferences")]
		static extern int StereographicProjectionClass_CreateInstance(out IntPtr ipInterface);

		public StereographicProjectionClass()
		{
			CreateInstance<StereographicProjectionClass>(StereographicProjectionClass.StereographicProjectionClass_CreateInstance);
		}
	}

	/// <summary>
	/// The class and export names keep the RSO spelling as it stands; the DllImport lookup depends
	/// on it.
	/// </summary>
	[Guid("FF7E806D-8396-4726-A413-E4ECD3E0605B")]
	public class RSOProjectionClass : IRSOProjection
	{
		[DllImport("SpatialReferences")]
		static extern int RSOProjectionClass_CreateInstance(out IntPtr ipInterface);

		public RSOProjectionClass()
		{
			CreateInstance<RSOProjectionClass>(RSOProjectionClass.RSOProjectionClass_CreateInstance);
		}
	}

	[Guid("DBE2BBFE-CEBE-497B-A16E-9B1FB8D8FA23")]
	public class GeoidClass : IGeoid
	{
		[DllImport("SpatialReferences")]
		static extern int GeoidClass_CreateInstance(out IntPtr ipInterface);

		public GeoidClass()
		{
			CreateInstance<GeoidClass>(GeoidClass.GeoidClass_CreateInstance);
		}
	}

	/// <summary>
	/// The export name repeats the class name's prefix, since the extern method name is the symbol
	/// looked up.
	/// </summary>
	[Guid("07D29C36-2A5C-4B10-8C69-2C595D3A3878")]
	public class AlrinorGeoidModelClass : IGeoidModel
	{
		[DllImport("SpatialReferences")]
		static extern int AlrinorGeoidModelClass_CreateInstance(out IntPtr ipInterface);

		public AlrinorGeoidModelClass()
		{
			CreateInstance<AlrinorGeoidModelClass>(AlrinorGeoidModelClass.AlrinorGeoidModelClass_CreateInstance);
		}
	}

	/// <summary>
	/// The class name and its interface name differ; the export follows the class name, not the
	/// interface.
	/// </summary>
	[Guid("0D741989-EE79-4BAF-82CA-22758C4F3927")]
	public class AlrinorCSCSModelClass : IGridBasedTransformationModel
	{
		[DllImport("SpatialReferences")]
		static extern int AlrinorCSCSModelClass_CreateInstance(out IntPtr ipInterface);

		public AlrinorCSCSModelClass()
		{
			CreateInstance<AlrinorCSCSModelClass>(AlrinorCSCSModelClass.AlrinorCSCSModelClass_CreateInstance);
		}
	}

	/// <summary>
	/// Both datum transformation classes follow the same pattern with distinct Guids, so
	/// StmUtil.LoadObject can tell them apart in a stream.
	/// </summary>
	[Guid("64169731-E725-4F64-8BE0-E1B49A3BE091")]
	public class BursaWolfTransformationClass : IBursaWolfTransformation
	{
		[DllImport("SpatialReferences")]
		static extern int BursaWolfTransformationClass_CreateInstance(out IntPtr ipInterface);

		public BursaWolfTransformationClass()
		{
			CreateInstance<BursaWolfTransformationClass>(BursaWolfTransformationClass.BursaWolfTransformationClass_CreateInstance);
		}
	}

	[Guid("906C9779-7788-469C-B499-67DBB61C9027")]
	public class MolodenskyBadekasTransformationClass : IMolodenskyBadekasTransformation
	{
		[DllImport("SpatialReferences")]
		static extern int MolodenskyBadekasTransformationClass_CreateInstance(out IntPtr ipInterface);

		public MolodenskyBadekasTransformationClass()
		{
			CreateInstance<MolodenskyBadekasTransformationClass>(MolodenskyBadekasTransformationClass.MolodenskyBadekasTransformationClass_CreateInstance);
		}
	}

	[Guid("70C66D6A-3ABC-4287-9B88-0289244AA62F")]
	public class AlrinorCrdSysDatasetClass : IAlrinorCrdSysDataset
	{
		[DllImport("SpatialReferences")]
		static extern int AlrinorCrdSysDatasetClass_CreateInstance(out IntPtr ipInterface);

		public AlrinorCrdSysDatasetClass()
		{
			// Its Guid, like every other here, must stay unique in the assembly because
			// StmUtil.LoadObject takes the first type whose Guid matches.
			CreateInstance<AlrinorCrdSysDatasetClass>(AlrinorCrdSysDatasetClass.AlrinorCrdSysDatasetClass_CreateInstance);
		}
	}
}
