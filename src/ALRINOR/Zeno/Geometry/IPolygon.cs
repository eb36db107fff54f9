/*
 * Adds no native calls of its own. The polygon wrapper inherits its members from _IPolycurve and
 * only defines explicit conversions: one to IClone, and from clone, geometry, curve, polycurve,
 * point-collection, segment-collection, relational-operator and transform wrappers. Each
 * conversion maps null to null and otherwise queries the same native object for the target
 * interface.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	#region COM APIs for interface IPolygon

	/// <summary>
	/// A polygon is a closed _IPolycurve,  with an area.
	/// </summary>
	[GuidAttribute("3C40B071-F2BE-4B02-90F3-86AD89A3BBF6")]
	public class IPolygon : _IPolycurve
	{
		/// <summary>
		/// Conversions from IPolygon to the area, collection and transform wrappers sit in those
		/// classes, since C# accepts a conversion in either its source or target type.
		/// </summary>
		public static explicit operator IClone(IPolygon i)
		{
			return i is null ? null : i.QueryInterface<IClone>();
		}

		public static explicit operator IPolygon(IClone i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(IGeometry i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(ICurve i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(IPolycurve i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(IPointCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(ISegmentCollection i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(IRelationalOperator i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}

		public static explicit operator IPolygon(ITransform i)
		{
			return i is null ? null : ((ComObjectRoot)i).QueryInterface<IPolygon>();
		}
	}

	#endregion COM APIs for interface IPolygon
} // namespace ALRINOR.Zeno.Geometry
