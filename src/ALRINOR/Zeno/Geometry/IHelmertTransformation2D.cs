/*
 * Empty managed wrapper type for a native object, identified by its GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	[Guid("71DA1FA8-4C61-4BC4-BB5E-3B95A83A3092")]
	public class IHelmertTransformation2D : ComObject<IHelmertTransformation2D>
	{
	}
}
