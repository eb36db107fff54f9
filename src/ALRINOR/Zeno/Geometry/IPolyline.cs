/*
 * Extends the polycurve wrapper with two native calls, one to close the polyline and one to test
 * whether it is closed. It also adds explicit conversions that query the same native object for
 * another interface. A negative HRESULT from either call becomes a COMException carrying that
 * code. Each conversion maps null to null and otherwise asks the object for the target interface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface IPolyline

	/// <summary>
	/// A polyline is a _IPolycurve  that is "not closed".
	/// </summary>
	[GuidAttribute("34D01E74-B9F2-4F1A-91C9-45B659578389")]
	public class IPolyline : _IPolycurve
	{
		/// <summary>
		/// Takes only the polyline handle and returns an HRESULT.
		/// </summary>
		[DllImport("Geometry", EntryPoint="IPolyline_Close")]
		static extern int IPolyline_Close(IntPtr ipI);

		/// <summary>
		/// The out bool uses default P/Invoke marshaling, which treats it as a 4-byte Win32 BOOL,
		/// so the export has to write that width.
		/// </summary>
		[DllImport("Geometry", EntryPoint="IPolyline_IsClosed")]
		static extern int IPolyline_IsClosed(IntPtr ipI, out bool bClosed);

		public void Close()
		{
			int hr = IPolyline_Close(m_ip);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
		}

		public bool IsClosed()
		{
			// If hr is negative the method throws before returning, so callers never see this
			// initial false.
			bool bClosed = false;
			int hr = IPolyline_IsClosed(m_ip,out bClosed);
			if(hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.",hr);
			return bClosed;
		}

		/// <summary>
		/// Conversions from IPolyline to the collection and transform wrappers live in those
		/// classes instead.
		/// </summary>
		public static explicit operator IClone(IPolyline i)
		{
			return i is null ? null : i.QueryInterface<IClone>();
		}

		public static explicit operator IPolyline(IClone i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(ICurve i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(IPolycurve i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(IPointCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(ISegmentCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(IRelationalOperator i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}

		public static explicit operator IPolyline(ITransform i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolyline>();
		}
	}

	#endregion COM APIs for interface IPolyline
} // namespace ALRINOR.Zeno.Geometry
