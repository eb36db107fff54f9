/*
 * Adds no members to _IGeometry2; the GUID attribute identifies the type.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	[Guid("9049B35D-1DAA-4672-8103-989B47D1F0A3")]
	public class IMultipoint : _IGeometry2
	{
	}
}
