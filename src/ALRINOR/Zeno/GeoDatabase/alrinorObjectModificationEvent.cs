using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// <para>Describes the kinds of modification events fired for an object.</para>
	/// </summary>
	[Guid("0F731A53-FBD6-4B91-AD55-EA4916344A2C")]
	public enum alrinorObjectModificationEvent : int
	{
		/// <summary>
		/// <para>Fires when the object is created.</para>
		/// </summary>
		alrinorOnObjectCreated = 0,
		/// <summary>
		/// <para>Fires when the object geometry or attributes have changed.</para>
		/// </summary>
		alrinorOnObjectChanged = 1,
		/// <summary>
		/// <para>Fires when the object geometry has changed.</para>
		/// </summary>
		alrinorOnGeometryChanged = 2,
		/// <summary>
		/// <para>Fires when the object attributes have changed.</para>
		/// </summary>
		alrinorOnAttributesChanged = 3,
		alrinorOnObjectDeleted = 4,
	}
}
