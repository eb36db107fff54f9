using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Describes the spatial relation of a query when desribing a spatial filter.</para>
	/// </summary>
	[Guid("B33C3F3D-86C1-4655-9D61-DB00118041EE")]
	public enum alrinorSpatialRelation : int
	{
		/// <summary>
		/// <para>Do not take the relation into account.</para>
		/// </summary>
		alrinorSpatialRelUndefined = 0,
		/// <summary>
		/// <para>The boundaries and interiors of the geometries have at least one point in common.</para>
		/// </summary>
		alrinorSpatialRelIntersects = 1,
		/// <summary>
		/// <para>The envelope of the two geometries intersect.</para>
		/// </summary>
		alrinorSpatialRelEnvelopeIntersects = 2,
		/// <summary>
		/// <para>The spatial index of the resulting geometry intersect.</para>
		/// </summary>
		alrinorSpatialRelIndexIntersects = 3,
		/// <summary>
		/// <para>Only the boundaries of the geometries have at least one point in common, but the interiors do not.</para>
		/// </summary>
		alrinorSpatialRelTouches = 4,
		/// <summary>
		/// <para>The geometries share some, but not all points.</para>
		/// </summary>
		alrinorSpatialRelOverlaps = 5,
		/// <summary>
		/// <para>The interior of the geometries have some but not all points in common.</para>
		/// </summary>
		alrinorSpatialRelCrosses = 6,
		/// <summary>
		/// <para>The interior of the first geometry has no point in common with the exterior of the second.</para>
		/// </summary>
		alrinorSpatialRelWithin = 7,
		/// <summary>
		/// <para>All points of the second geometry lie completely inside the first geometry.</para>
		/// </summary>
		alrinorSpatialRelContains = 8,
	}
}
