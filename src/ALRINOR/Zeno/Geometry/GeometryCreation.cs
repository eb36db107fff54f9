/*
 * Gives managed code constructors for nine native geometry and transformation objects. Each class
 * pairs a private P/Invoke factory, exported from the library named by
 * DllImportConstants.dllFileName, with a parameterless constructor that hands that factory to the
 * inherited generic CreateInstance. All factories share one signature: an int result, with the new
 * native pointer returned through an out parameter.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Geometry
{
	/// <summary>
	/// Each concrete class creates a fresh native object in its constructor, and the interface
	/// wrapper it derives from supplies every member.
	/// </summary>
	[Guid("A86FE1E4-429D-4CB4-B616-6222C4339C0E")]
	public class EnvelopeClass : IEnvelope
	{
		/// <summary>
		/// Without an EntryPoint setting, DllImport looks up the export by this method's own name,
		/// so renaming the extern method breaks the lookup when it is first called.
		/// </summary>
		[DllImport(DllImportConstants.dllFileName)]
		static extern int EnvelopeClass_CreateInstance(out IntPtr ipInterface);

		public EnvelopeClass()
		{
            // The factory is passed as a delegate, so ComObject makes the native call and stores
            // the new pointer before the constructor returns.
            CreateInstance<EnvelopeClass>(EnvelopeClass.EnvelopeClass_CreateInstance);
		}
	}	
	
	/// <summary>
	/// The Guid attribute gives the class a fixed identity for COM interop, so the value should
	/// stay unchanged once callers rely on it.
	/// </summary>
	[Guid("9A168747-587D-471D-9779-6193A36385B9")]
	public class PointClass : IPoint
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int PointClass_CreateInstance(out IntPtr ipInterface);

		public PointClass()
		{
            // The type argument names the class being built, and the static method group converts
            // to the delegate type that CreateInstance expects.
            CreateInstance<PointClass>(PointClass.PointClass_CreateInstance);
		}
	}

	[Guid("9B7D8F89-218D-4930-A410-DC586138AD23")]
	public class PolylineClass : IPolyline
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int PolylineClass_CreateInstance(out IntPtr ipInterface);

		public PolylineClass()
		{
            CreateInstance<PolylineClass>(PolylineClass.PolylineClass_CreateInstance);
		}
	}	
	
	[Guid("A80A76AC-B050-4E1F-B851-9B4AD5434925")]
	public class PolygonClass : IPolygon
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int PolygonClass_CreateInstance(out IntPtr ipInterface);

		public PolygonClass()
		{
            CreateInstance<PolygonClass>(PolygonClass.PolygonClass_CreateInstance);
		}
	}	
	
	[Guid("5870A10D-131E-4368-AD57-C19E6D27A04D")]
	public class StraightLineClass : IStraightLine
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int StraightLineClass_CreateInstance(out IntPtr ipInterface);

		public StraightLineClass()
		{
            CreateInstance<StraightLineClass>(StraightLineClass.StraightLineClass_CreateInstance);
		}
    }
		
	[Guid("4248EF0C-2986-4F0B-B102-221330EC2B77")]
	public class CircularArcClass : ICircularArc
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int CircularArcClass_CreateInstance(out IntPtr ipInterface);

		public CircularArcClass()
		{
            CreateInstance<CircularArcClass>(CircularArcClass.CircularArcClass_CreateInstance);
		}
    }

	[Guid("D82BD4E1-7618-4BD2-B864-01076A1248EC")]
	public class PathClass : IPath
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int PathClass_CreateInstance(out IntPtr ipInterface);

		public PathClass()
		{
            CreateInstance<PathClass>(PathClass.PathClass_CreateInstance);
		}
    }	
	
	[Guid("1BFDC46E-6E54-4215-8D6F-F8244C3DA88F")]
	public class RingClass : IRing
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int RingClass_CreateInstance(out IntPtr ipInterface);

		public RingClass()
		{
            CreateInstance<RingClass>(RingClass.RingClass_CreateInstance);
		}
    }

	[Guid("52162E87-F4A1-4002-BEA8-77CF19952C77")]
	public class HelmertTransformation2DClass : IHelmertTransformation2D
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int HelmertTransformation2DClass_CreateInstance(out IntPtr ipInterface);

		public HelmertTransformation2DClass()
		{
            // The factory passed must be this class's own export, because passing another class's
            // factory would give this wrapper a native object made by that other function.
            CreateInstance<HelmertTransformation2DClass>(HelmertTransformation2DClass.HelmertTransformation2DClass_CreateInstance);
		}
    }
}
