/*
 * Wraps a native point collection, held by the handle m_ip. Count, read, add, insert, update and
 * remove calls go straight to matching exports of the Geometry library. Each call returns an
 * HRESULT: negative codes become a COMException with that code, and points returned by native code
 * are wrapped through GetInstance. The explicit operators convert from clone, geometry, polyline
 * and polygon wrappers, and back to IClone, by querying the same native object for the needed
 * interface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface IPointCollection

	/// <summary>
	/// Collection of points.
	/// </summary>
	[GuidAttribute("7D5F476D-C8C8-4F0A-AC7F-24F974519CCB")]
	public class IPointCollection : ComObject<IPointCollection>
	{
		/// <summary>
		/// The first argument of each extern below is the collection handle. The int result is an
		/// HRESULT, and any outputs use out parameters.
		/// </summary>
		[DllImport("Geometry", EntryPoint="IPointCollection_get_NumPoints")]
		static extern int IPointCollection_get_NumPoints(IntPtr ipI, out int nNumPts);

		[DllImport("Geometry", EntryPoint="IPointCollection_get_Point")]
		static extern int IPointCollection_get_Point(IntPtr ipI, int nIndex, out IntPtr ipPt);

		[DllImport("Geometry", EntryPoint="IPointCollection_AddPoint")]
		static extern int IPointCollection_AddPoint(IntPtr ipI, IntPtr ipPt);

		[DllImport("Geometry", EntryPoint="IPointCollection_AddPoints")]
		static extern int IPointCollection_AddPoints(IntPtr ipI, IntPtr ipPts);

		[DllImport("Geometry", EntryPoint="IPointCollection_InsertPoint")]
		static extern int IPointCollection_InsertPoint(IntPtr ipI, int nIndex, IntPtr ipPt);

		[DllImport("Geometry", EntryPoint="IPointCollection_InsertPoints")]
		static extern int IPointCollection_InsertPoints(IntPtr ipI, int nIndex, IntPtr ipPts);

		[DllImport("Geometry", EntryPoint="IPointCollection_UpdatePoint")]
		static extern int IPointCollection_UpdatePoint(IntPtr ipI, int nIndex, IntPtr ipPt);

		[DllImport("Geometry", EntryPoint="IPointCollection_UpdatePoints")]
		static extern int IPointCollection_UpdatePoints(IntPtr ipI, int nIndex, IntPtr ipPts);

		[DllImport("Geometry", EntryPoint="IPointCollection_RemovePoint")]
		static extern int IPointCollection_RemovePoint(IntPtr ipI, int nIndex, out IntPtr ipPt);

		[DllImport("Geometry", EntryPoint="IPointCollection_RemovePoints")]
		static extern int IPointCollection_RemovePoints(IntPtr ipI, int nIndex, int nCount);

		public int NumPoints
		{
			// The extern is wrapped in a dlgGetIntProperty delegate for GetProperty, so its
			// parameter list must stay (handle, out int).
			get { return base.GetProperty(new dlgGetIntProperty(IPointCollection_get_NumPoints)); }
		}

		public IPoint get_Point(int nIndex)
		{
			IntPtr ipPt;
			// The index is not range-checked here. A native rejection arrives only as a negative
			// hr.
			int hr = IPointCollection_get_Point(m_ip,nIndex,out ipPt);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			return GetInstance<IPoint>(ipPt);
		}

		public void AddPoint(IPoint Pt)
		{
			// Pt must be non-null, since reading m_ip through the cast throws
			// NullReferenceException on null before the native call.
			int hr = IPointCollection_AddPoint(m_ip,((ComObjectRoot)Pt).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void AddPoints(IPointCollection Pts)
		{
			// Pts supplies only its handle, read without a null check.
			int hr = IPointCollection_AddPoints(m_ip,Pts.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertPoint(int nIndex,IPoint Pt)
		{
			int hr = IPointCollection_InsertPoint(m_ip,nIndex,((ComObjectRoot)Pt).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertPoints(int nIndex,IPointCollection Pts)
		{
			int hr = IPointCollection_InsertPoints(m_ip,nIndex,Pts.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdatePoint(int nIndex,IPoint Pt)
		{
			int hr = IPointCollection_UpdatePoint(m_ip,nIndex,((ComObjectRoot)Pt).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdatePoints(int nIndex,IPointCollection Pts)
		{
			int hr = IPointCollection_UpdatePoints(m_ip,nIndex,Pts.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void RemovePoint(int nIndex,out IPoint Pt)
		{
			IntPtr ipPt;
			// ipPt is wrapped only after a success code. If hr is negative the method throws and
			// Pt stays unassigned for the caller.
			int hr = IPointCollection_RemovePoint(m_ip,nIndex,out ipPt);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			Pt = GetInstance<IPoint>(ipPt);
		}

		public void RemovePoints(int nIndex,int nCount)
		{
			// Start index and count go to native code unchanged, and any rejection surfaces as a
			// COMException.
			int hr = IPointCollection_RemovePoints(m_ip,nIndex,nCount);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// Null maps to null without touching native code; any other wrapper is queried for
		/// IPointCollection.
		/// </summary>
		public static explicit operator IPointCollection(IClone i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPointCollection>();
		}

		public static explicit operator IClone(IPointCollection i)
		{
			return i is null ? null : i.QueryInterface<IClone>();
		}

		public static explicit operator IPointCollection(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPointCollection>();
		}

		public static explicit operator IPointCollection(IPolyline i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPointCollection>();
		}

		public static explicit operator IPointCollection(IPolygon i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPointCollection>();
		}
	}

	#endregion COM APIs for interface IPointCollection
} // namespace ALRINOR.Zeno.Geometry
