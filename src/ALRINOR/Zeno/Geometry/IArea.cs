/*
 * Gives a geometry handle access to the native area query. Also defines the explicit conversions
 * between this wrapper and the polygon, point-collection and segment-collection wrappers over the
 * same native object. Each conversion maps null to null and otherwise queries that object for the
 * target interface.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface IArea

	[GuidAttribute("1DD7D063-C079-4C5E-8804-5788FD3B79BC")]
	public class IArea : ComObject<IArea>
	{
		/// <summary>
		/// Returns an HRESULT; a negative value means failure, and the area is written to dArea.
		/// </summary>
		[DllImport("Geometry", EntryPoint="IArea_get_Area")]
		static extern int IArea_get_Area(IntPtr ipI, out double dArea);

		public double Area
		{
			get { return base.GetProperty(new dlgGetDoubleProperty(IArea_get_Area)); }
		}

		/// <summary>
		/// C# accepts a user conversion in either its source or target type, so both directions of
		/// each pair are declared here.
		/// </summary>
		public static explicit operator IArea(IPolygon i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IArea>();
		}

		public static explicit operator IArea(IPointCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IArea>();
		}

		public static explicit operator IArea(ISegmentCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IArea>();
		}

		public static explicit operator IPolygon(IArea i)
		{
			return i is null ? null : i.QueryInterface<IPolygon>();
		}

		public static explicit operator IPointCollection(IArea i)
		{
			return i is null ? null : i.QueryInterface<IPointCollection>();
		}

		public static explicit operator ISegmentCollection(IArea i)
		{
			return i is null ? null : i.QueryInterface<ISegmentCollection>();
		}
	}

	#endregion COM APIs for interface IArea
} // namespace ALRINOR.Zeno.Geometry
