/*
 * Wraps a native geometry collection, held by the handle m_ip, and forwards count, read, add,
 * insert, update and remove calls to exports of the Geometry library. Each method passes its own
 * handle plus the handles of its arguments. A negative HRESULT becomes a COMException carrying
 * that code, while zero or positive codes return normally. Geometries that native code hands back,
 * whether read or removed, are wrapped through GetInstance. The explicit operators move between
 * this wrapper and the geometry, polyline, polygon, point-collection and segment-collection
 * wrappers by querying the same native object for another interface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface IGeometryCollection

	/// <summary>
	/// Collection of geometries.
	/// </summary>
	[GuidAttribute("0ADE9CBE-17CF-4549-99B5-FB2BA256C278")]
	public class IGeometryCollection : ComObject<IGeometryCollection>
	{
		/// <summary>
		/// Every extern here takes the collection handle first and returns an int HRESULT. Results
		/// come back only through out parameters.
		/// </summary>
		[DllImport("Geometry", EntryPoint="IGeometryCollection_get_NumGeometries")]
		static extern int IGeometryCollection_get_NumGeometries(IntPtr ipI, out int nNumGeometries);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_get_Geometry")]
		static extern int IGeometryCollection_get_Geometry(IntPtr ipI, int nIndex, out IntPtr ipGeometry);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_AddGeometry")]
		static extern int IGeometryCollection_AddGeometry(IntPtr ipI, IntPtr ipGeometry);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_AddGeometries")]
		static extern int IGeometryCollection_AddGeometries(IntPtr ipI, IntPtr ipGeometries);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_InsertGeometry")]
		static extern int IGeometryCollection_InsertGeometry(IntPtr ipI, int nIndex, IntPtr ipGeometry);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_InsertGeometries")]
		static extern int IGeometryCollection_InsertGeometries(IntPtr ipI, int nIndex, IntPtr ipGeometries);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_UpdateGeometry")]
		static extern int IGeometryCollection_UpdateGeometry(IntPtr ipI, int nIndex, IntPtr ipGeometry);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_UpdateGeometries")]
		static extern int IGeometryCollection_UpdateGeometries(IntPtr ipI, int nIndex, IntPtr ipGeometries);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_RemoveGeometry")]
		static extern int IGeometryCollection_RemoveGeometry(IntPtr ipI, int nIndex, out IntPtr ipGeometry);

		[DllImport("Geometry", EntryPoint="IGeometryCollection_RemoveGeometries")]
		static extern int IGeometryCollection_RemoveGeometries(IntPtr ipI, int nIndex, int nCount);

		public int NumGeometries
		{
			// The extern is passed to GetProperty as a dlgGetIntProperty delegate, so its
			// signature has to keep the (handle, out int) shape that delegate expects.
			get { return base.GetProperty(new dlgGetIntProperty(IGeometryCollection_get_NumGeometries)); }
		}

		public IGeometry get_Geometry(int nIndex)
		{
			IntPtr ipGeometry;
			// nIndex reaches native code unchecked. An index the native side rejects shows up only
			// as a negative hr.
			int hr = IGeometryCollection_get_Geometry(m_ip,nIndex,out ipGeometry);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			// This line is reached only after a success code, so a failed call never wraps
			// ipGeometry.
			return GetInstance<IGeometry>(ipGeometry);
		}

		public void AddGeometry(IGeometry Geom)
		{
			// Geom must be non-null. The cast lets null through, but reading m_ip on it throws
			// NullReferenceException before any native call. Only the handle is passed, and this
			// method does not store the wrapper.
			int hr = IGeometryCollection_AddGeometry(m_ip,((ComObjectRoot)Geom).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// Geoms is read for its handle without a null check, so a null argument throws
		/// NullReferenceException here.
		/// </summary>
		public void AddGeometries(IGeometryCollection Geoms)
		{
			int hr = IGeometryCollection_AddGeometries(m_ip,Geoms.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertGeometry(int nIndex,IGeometry Geom)
		{
			int hr = IGeometryCollection_InsertGeometry(m_ip,nIndex,((ComObjectRoot)Geom).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void InsertGeometries(int nIndex,IGeometryCollection Geoms)
		{
			int hr = IGeometryCollection_InsertGeometries(m_ip,nIndex,Geoms.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdateGeometry(int nIndex,IGeometry Geom)
		{
			int hr = IGeometryCollection_UpdateGeometry(m_ip,nIndex,((ComObjectRoot)Geom).m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public void UpdateGeometries(int nIndex,IGeometryCollection Geoms)
		{
			int hr = IGeometryCollection_UpdateGeometries(m_ip,nIndex,Geoms.m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// The removed geometry arrives through ipGeometry and is wrapped only after hr is checked.
		/// On failure the exception leaves Geom unassigned for the caller.
		/// </summary>
		public void RemoveGeometry(int nIndex,out IGeometry Geom)
		{
			IntPtr ipGeometry;
			int hr = IGeometryCollection_RemoveGeometry(m_ip,nIndex,out ipGeometry);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			Geom = GetInstance<IGeometry>(ipGeometry);
		}

		/// <summary>
		/// nIndex and nCount are passed as given. Which start and count pairs are valid is decided
		/// natively and reported only through hr.
		/// </summary>
		public void RemoveGeometries(int nIndex,int nCount)
		{
			int hr = IGeometryCollection_RemoveGeometries(m_ip,nIndex,nCount);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		/// <summary>
		/// A null wrapper converts to null without a native query. Otherwise the object behind i is
		/// asked for IGeometryCollection.
		/// </summary>
		public static explicit operator IGeometryCollection(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IGeometryCollection>();
		}

		public static explicit operator IGeometry(IGeometryCollection i)
		{
			return i is null ? null : i.QueryInterface<IGeometry>();
		}

		public static explicit operator IGeometryCollection(IPolyline i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IGeometryCollection>();
		}

		public static explicit operator IPolyline(IGeometryCollection i)
		{
			return i is null ? null : i.QueryInterface<IPolyline>();
		}

		public static explicit operator IGeometryCollection(IPolygon i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IGeometryCollection>();
		}

		public static explicit operator IPolygon(IGeometryCollection i)
		{
			return i is null ? null : i.QueryInterface<IPolygon>();
		}

		public static explicit operator IGeometryCollection(IPointCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IGeometryCollection>();
		}

		public static explicit operator IPointCollection(IGeometryCollection i)
		{
			return i is null ? null : i.QueryInterface<IPointCollection>();
		}

		public static explicit operator IGeometryCollection(ISegmentCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IGeometryCollection>();
		}

		public static explicit operator ISegmentCollection(IGeometryCollection i)
		{
			return i is null ? null : i.QueryInterface<ISegmentCollection>();
		}
	}

	#endregion COM APIs for interface IGeometryCollection
} // namespace ALRINOR.Zeno.Geometry
