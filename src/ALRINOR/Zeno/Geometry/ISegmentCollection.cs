/*
 * Wraps a native segment collection, held by the handle m_ip, and forwards count, read, add,
 * insert, update and remove calls to matching Geometry library exports. Each call passes the
 * collection handle plus any argument handles. A negative HRESULT becomes a COMException with that
 * code. Segments that native code returns are wrapped through GetInstance. The explicit operators
 * convert geometry, polyline and polygon wrappers into this one by querying the same native object
 * for ISegmentCollection.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface ISegmentCollection

	/// <summary>
	/// Collection of segments.
	/// </summary>
	[GuidAttribute("51C2EE13-34B3-4B0E-A628-B1446088114A")]
	public class ISegmentCollection : ComObject<ISegmentCollection>
	{
		/// <summary>
		/// Each extern below takes the collection handle first, reports status as an int HRESULT
		/// and returns results through out parameters.
		/// </summary>
		[DllImport("Geometry", EntryPoint="ISegmentCollection_get_NumSegments")]
		static extern int ISegmentCollection_get_NumSegments(IntPtr ipI, out int nNumSegments);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_get_Segment")]
		static extern int ISegmentCollection_get_Segment(IntPtr ipI, int nIndex, out IntPtr ipSegment);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_AddSegment")]
		static extern int ISegmentCollection_AddSegment(IntPtr ipI, IntPtr ipSegment);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_AddSegments")]
		static extern int ISegmentCollection_AddSegments(IntPtr ipI, IntPtr ipSegments);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_InsertSegment")]
		static extern int ISegmentCollection_InsertSegment(IntPtr ipI, int nIndex, IntPtr ipSegment);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_InsertSegments")]
		static extern int ISegmentCollection_InsertSegments(IntPtr ipI, int nIndex, IntPtr ipSegments);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_UpdateSegment")]
		static extern int ISegmentCollection_UpdateSegment(IntPtr ipI, int nIndex, IntPtr ipSegment);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_UpdateSegments")]
		static extern int ISegmentCollection_UpdateSegments(IntPtr ipI, int nIndex, IntPtr ipSegments);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_RemoveSegment")]
		static extern int ISegmentCollection_RemoveSegment(IntPtr ipI, int nIndex, out IntPtr ipSegment);

		[DllImport("Geometry", EntryPoint="ISegmentCollection_RemoveSegments")]
		static extern int ISegmentCollection_RemoveSegments(IntPtr ipI, int nIndex, int nCount);

		public int NumSegments
		{
			// The extern must keep the (handle, out int) shape, because it is passed as a
			// dlgGetIntProperty delegate to GetProperty.
			get { return base.GetProperty(new dlgGetIntProperty(ISegmentCollection_get_NumSegments)); }
		}

		public ISegment get_Segment(int nIndex)
		{
			IntPtr ipSegment;
			// nIndex is forwarded unchecked, so an out-of-range index is reported only as a
			// negative hr.
			int hr = ISegmentCollection_get_Segment(m_ip,nIndex,out ipSegment);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			return GetInstance<ISegment>(ipSegment);
		}

		public void AddSegment(ISegment Seg)
		{
			// Seg must be non-null: the cast passes null through, but reading m_ip then throws
			// NullReferenceException before the native call.
			int hr = ISegmentCollection_AddSegment(m_ip,((ComObjectRoot)Seg).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void AddSegments(ISegmentCollection Segs)
		{
			// Only the handle of Segs is passed, read without a null check.
			int hr = ISegmentCollection_AddSegments(m_ip,Segs.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertSegment(int nIndex,ISegment Seg)
		{
			int hr = ISegmentCollection_InsertSegment(m_ip,nIndex,((ComObjectRoot)Seg).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertSegments(int nIndex,ISegmentCollection Segs)
		{
			int hr = ISegmentCollection_InsertSegments(m_ip,nIndex,Segs.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdateSegment(int nIndex,ISegment Seg)
		{
			int hr = ISegmentCollection_UpdateSegment(m_ip,nIndex,((ComObjectRoot)Seg).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdateSegments(int nIndex,ISegmentCollection Segs)
		{
			int hr = ISegmentCollection_UpdateSegments(m_ip,nIndex,Segs.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void RemoveSegment(int nIndex,out ISegment Seg)
		{
			IntPtr ipSegment;
			// ipSegment is wrapped only after hr shows success. A failure throws and leaves Seg
			// unassigned for the caller.
			int hr = ISegmentCollection_RemoveSegment(m_ip,nIndex,out ipSegment);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			Seg = GetInstance<ISegment>(ipSegment);
		}

		public void RemoveSegments(int nIndex,int nCount)
		{
			// Start index and count are passed unchanged, and native code alone decides which
			// ranges are valid.
			int hr = ISegmentCollection_RemoveSegments(m_ip,nIndex,nCount);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// A null wrapper gives null without a native query; any other wrapper is asked for
		/// ISegmentCollection.
		/// </summary>
		public static explicit operator ISegmentCollection(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ISegmentCollection>();
		}

		public static explicit operator ISegmentCollection(IPolyline i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ISegmentCollection>();
		}

		public static explicit operator ISegmentCollection(IPolygon i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<ISegmentCollection>();
		}
	}

	#endregion COM APIs for interface ISegmentCollection
} // namespace ALRINOR.Zeno.Geometry
