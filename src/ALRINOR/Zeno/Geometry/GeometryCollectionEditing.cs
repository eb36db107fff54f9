/*
 * Wraps native relational and topological geometry operations for managed callers. Each public
 * method passes this wrapper's native pointer m_ip, plus the native pointer of any geometry
 * argument, to an imported function in the library named by DllImportConstants, and turns a
 * negative return code into a COMException. Relational tests hand back a bool through an out
 * parameter, and topological operations hand back new native pointers that GetInstance wraps as
 * IGeometry objects. Explicit casts obtain either wrapper from another geometry wrapper through
 * QueryInterface, and map null to null.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	/// <summary>
	/// Predicate wrapper: each test compares the geometry behind m_ip with one other geometry and
	/// answers yes or no, and the native function decides what each predicate means.
	/// </summary>
	[Guid("1F9FB079-EFA9-4103-B8D4-6E4676E0D1BD")]
	public class IRelationalOperator : ComObject<IRelationalOperator>
	{
		/// <summary>
		/// Each native entry point takes the pointer of the object being asked and the pointer of
		/// the other geometry, writes the answer to an out bool, and returns an int status that the
		/// wrapper treats as failure when negative; the out bool uses the default P/Invoke
		/// marshaling as a 4-byte Win32 BOOL.
		/// </summary>
		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Equals(IntPtr ipI, IntPtr ipOther, out bool bEquals);

		/// <summary>
		/// The answer is returned only after the status check; for a negative status the out value
		/// is discarded and the status becomes the COMException error code, so a call returning -5
		/// throws with ErrorCode -5.
		/// </summary>
		public bool Equals(IGeometry Geometry)
		{
			bool bEquals;
			int result = IRelationalOperator_Equals(m_ip, GetIPointer(Geometry), out bEquals);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bEquals;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Touches(IntPtr ipI, IntPtr ipOther, out bool bTouches);

		public bool Touches(IGeometry Geometry)
		{
			bool bTouches;
			int result = IRelationalOperator_Touches(m_ip, GetIPointer(Geometry), out bTouches);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bTouches;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Contains(IntPtr ipI, IntPtr ipOther, out bool bContains);

		public bool Contains(IGeometry Geometry)
		{
			bool bContains;
			int result = IRelationalOperator_Contains(m_ip, GetIPointer(Geometry), out bContains);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bContains;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Within(IntPtr ipI, IntPtr ipOther, out bool bWithin);

		public bool Within(IGeometry Geometry)
		{
			bool bWithin;
			int result = IRelationalOperator_Within(m_ip, GetIPointer(Geometry), out bWithin);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bWithin;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Disjoint(IntPtr ipI, IntPtr ipOther, out bool bDisjoint);

		public bool Disjoint(IGeometry Geometry)
		{
			bool bDisjoint;
			int result = IRelationalOperator_Disjoint(m_ip, GetIPointer(Geometry), out bDisjoint);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bDisjoint;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Crosses(IntPtr ipI, IntPtr ipOther, out bool bCrosses);

		public bool Crosses(IGeometry Geometry)
		{
			bool bCrosses;
			int result = IRelationalOperator_Crosses(m_ip, GetIPointer(Geometry), out bCrosses);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bCrosses;
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int IRelationalOperator_Overlaps(IntPtr ipI, IntPtr ipOther, out bool bOverlaps);

		public bool Overlaps(IGeometry Geometry)
		{
			bool bOverlaps;
			int result = IRelationalOperator_Overlaps(m_ip, GetIPointer(Geometry), out bOverlaps);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return bOverlaps;
		}

		#region Casting
		/// <summary>
		/// Every cast returns null for a null source and otherwise asks the source object for this
		/// interface through QueryInterface, so a source that lacks the interface gets whatever
		/// QueryInterface does when it fails.
		/// </summary>
		public static explicit operator IRelationalOperator(IGeometry i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(IEnvelope i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(IPoint i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(IPolygon i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(IPolyline i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(IPointCollection i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}

		public static explicit operator IRelationalOperator(ISegmentCollection i)
		{
			if (i != null)
			{
			    return i.QueryInterface<IRelationalOperator>();
			}
			return null; 
		}


		#endregion
	}

	/// <summary>
	/// Constructive wrapper: each operation builds a new geometry natively from the geometry behind
	/// m_ip and, where one is given, another geometry, and returns the result as a fresh wrapper.
	/// </summary>
	[Guid("70C86D0A-E2D9-456E-A1DD-331FF4245169")]
	public class ITopologicalOperator : ComObject<ITopologicalOperator>
	{
		[DllImport(DllImportConstants.dllFileName)]
		static extern int ITopologicalOperator_CreateConvexHull(IntPtr ipI, out IntPtr ipConvexHull);

		public IGeometry CreateConvexHull()
		{
			IntPtr ipConvexHull;
			int result = ITopologicalOperator_CreateConvexHull(m_ip, out ipConvexHull);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			// The returned pointer is wrapped only when the status is non-negative, so a failed
			// call throws instead of producing a wrapper around an unset pointer.
			return GetInstance<IGeometry, IPoint>(ipConvexHull);
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int ITopologicalOperator_Union(IntPtr ipI, IntPtr ipOtherGeometry, out IntPtr ipUnitedGeometry);

		/// <summary>
		/// Union, Difference and Intersect share one shape: the other geometry goes in as a native
		/// pointer and the combined result comes back as a new pointer.
		/// </summary>
		public IGeometry Union(IGeometry OtherGeometry)
		{
			IntPtr ipUnitedGeometry;
			int result = ITopologicalOperator_Union(m_ip, GetIPointer(OtherGeometry), out ipUnitedGeometry);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return GetInstance<IGeometry, IPoint>(ipUnitedGeometry);
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int ITopologicalOperator_Difference(IntPtr ipI, IntPtr ipOtherGeometry, out IntPtr ipDifferenceGeometry);

		public IGeometry Difference(IGeometry OtherGeometry)
		{
			IntPtr ipDifferenceGeometry;
			int result = ITopologicalOperator_Difference(m_ip, GetIPointer(OtherGeometry), out ipDifferenceGeometry);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return GetInstance<IGeometry, IPoint>(ipDifferenceGeometry);
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int ITopologicalOperator_Intersect(IntPtr ipI, IntPtr ipIntersectGeometry, out IntPtr ipIntersectedGeometry);

		public IGeometry Intersect(IGeometry OtherGeometry)
		{
			IntPtr ipIntersectedGeometry;
			int result = ITopologicalOperator_Intersect(m_ip, GetIPointer(OtherGeometry), out ipIntersectedGeometry);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			return GetInstance<IGeometry, IPoint>(ipIntersectedGeometry);
		}

		[DllImport(DllImportConstants.dllFileName)]
		static extern int ITopologicalOperator_Cut(IntPtr ipI, IntPtr ipCuttingGeometry, out IntPtr ipCutGeometry1, out IntPtr ipCutGeometry2);

		/// <summary>
		/// Cut divides the geometry behind m_ip with CuttingGeometry into two pieces returned
		/// through the out parameters; when the native call fails, the exception is thrown before
		/// either out parameter is assigned.
		/// </summary>
		public void Cut(IGeometry CuttingGeometry, out IGeometry CutGeometry1, out IGeometry CutGeometry2)
		{
			IntPtr ipCutGeometry1;
			IntPtr ipCutGeometry2;
			int result = ITopologicalOperator_Cut(m_ip, GetIPointer(CuttingGeometry), out ipCutGeometry1, out ipCutGeometry2);
			if (result < 0)
			    throw new COMException ("Failed to call method.", result); 
			CutGeometry1 = GetInstance<IGeometry, IPoint>(ipCutGeometry1);
			CutGeometry2 = GetInstance<IGeometry, IMultipoint>(ipCutGeometry2);
		}

		#region Casting
		/// <summary>
		/// These casts follow the same null-preserving QueryInterface pattern as the relational
		/// casts, one for each geometry wrapper type.
		/// </summary>
		public static explicit operator ITopologicalOperator(IGeometry i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(IEnvelope i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(IPoint i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(IPolygon i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(IPolyline i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(IPointCollection i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}

		public static explicit operator ITopologicalOperator(ISegmentCollection i)
		{
			if (i != null)
			{
			    return i.QueryInterface<ITopologicalOperator>();
			}
			return null; 
		}


		#endregion
	}
}
