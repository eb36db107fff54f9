/*
 * Holds the name of the native library that the P/Invoke declarations in these files bind to, and
 * enumerations with fixed GUIDs that name hit kinds, geometry kinds and segment extension modes.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Geometry
{
	public static class DllImportConstants
	{
		public const string dllFileName = "Geometry";
	}

	[Guid("16599FC6-CAFF-4911-A334-0EA65B35F55F")]
	public enum alrinorGeometryHitType : int
	{
		alrinorGeometryHitTypeNone = 0,
		alrinorGeometryHitTypeVertex = 1,
		alrinorGeometryHitTypeBoundary = 2,
		alrinorGeometryHitTypeSurface = 4,
		/// <summary>
		/// Hit types are bit flags: vertex 1, boundary 2 and surface 4 combine with OR, so All is
		/// 1|2|4 = 7 and None has no bits set.
		/// </summary>
		alrinorGeometryHitTypeAll = 7
	}	
	
	[Guid("4DA44175-D0F7-4F5D-8605-A1067A5CFE65")]
	public enum alrinorGeometryType : int
	{
		alrinorGeometryUnknown,
		alrinorGeometryPoint,
		alrinorGeometryMultipoint,
		alrinorGeometryPolyline,
		alrinorGeometryPolygon,
		alrinorGeometryEnvelope,
		alrinorGeometryPath,
		alrinorGeometryRing,
		alrinorGeometryStraightLine,
		alrinorGeometryCircularArc
	}

	[Guid("F7B27F91-0D2B-42CD-8B1A-F3E2230DFB0D")]
	public enum alrinorSegmentExtensionType : int
	{
		alrinorNoExtension,
		alrinorExtendAtEnd,
		alrinorExtendAtStart,
		alrinorExtendAtBothEnds,
		alrinorExtendTangentAtEnd,
		alrinorExtendTangentAtStart,
		alrinorExtendTangentAtBothEnds
	}
}
