/*
 * Holds the floating and snapped symbols and returns the objects that lie within a pixel radius of
 * a point.
 */
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.Map
{
    public interface ISnappingEnvironment
	{
		void Clear();
		void SetSymbols(ISymbol FloatingSymbol, ISymbol SnappedSymbol);
		void GetSymbols(out ISymbol FloatingSymbol, out ISymbol SnappedSymbol);
		IObjectCursor SnapObjects(IPoint Pt, double dSnapRadiusInPixels, alrinorGeometryHitType eHitType);
	}
}
