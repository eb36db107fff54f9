/*
 * Wraps the render engine's native snapping interface. SetSymbols and GetSymbols store and read a
 * floating and a snapped symbol, Clear forwards to the native clear, and SnapObjects queries
 * objects around a point. Every call passes m_ip first and turns a negative status into a
 * COMException. Null wrapper arguments are sent as IntPtr.Zero instead of being dereferenced. The
 * object is obtained by explicit conversion from the map display or render engine wrapper.
 */
using System;

namespace ALRINOR.Zeno.MapRenderEngine {
  [System.Runtime.InteropServices.Guid("59060087-BA25-4B32-93A4-BA7DB84177E2")]
  public class ISnappingEnvironment : ComObject< ISnappingEnvironment > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ISnappingEnvironment_SetSymbols")]
    private static extern System.Int32 ISnappingEnvironment_SetSymbols (System.IntPtr ipI, 
      System.IntPtr ipFloatingSymbol, System.IntPtr ipSnappedSymbol);
    public void SetSymbols (ALRINOR.Zeno.Map.ISymbol FloatingSymbol, ALRINOR.Zeno.Map.ISymbol SnappedSymbol) {
      // Either symbol may be null; a null one is sent as IntPtr.Zero instead of throwing on m_ip.
      System.Int32 ipResult = ISnappingEnvironment_SetSymbols (m_ip, 
        FloatingSymbol is null ? System.IntPtr.Zero : FloatingSymbol.m_ip, 
        SnappedSymbol is null ? System.IntPtr.Zero : SnappedSymbol.m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ISnappingEnvironment_GetSymbols")]
    private static extern System.Int32 ISnappingEnvironment_GetSymbols (System.IntPtr ipI, 
      out System.IntPtr ipFloatingSymbol, out System.IntPtr ipSnappedSymbol);
    public void GetSymbols (out ALRINOR.Zeno.Map.ISymbol FloatingSymbol, out ALRINOR.Zeno.Map.ISymbol SnappedSymbol) {
      System.IntPtr ipFloatingSymbol__ = System.IntPtr.Zero;
      System.IntPtr ipSnappedSymbol__ = System.IntPtr.Zero;
      System.Int32 ipResult = ISnappingEnvironment_GetSymbols (m_ip, out ipFloatingSymbol__, out ipSnappedSymbol__);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      };
      // Both outputs are assigned only after the status check, so a failure gives the caller an
      // exception and never a half-filled pair.
      FloatingSymbol = GetInstance< ALRINOR.Zeno.Map.ISymbol > (ipFloatingSymbol__);
      SnappedSymbol = GetInstance< ALRINOR.Zeno.Map.ISymbol > (ipSnappedSymbol__);
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ISnappingEnvironment_Clear")]
    private static extern System.Int32 ISnappingEnvironment_Clear (System.IntPtr ipI);
    public void Clear () {
      System.Int32 ipResult = ISnappingEnvironment_Clear (m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ISnappingEnvironment_SnapObjects")]
    private static extern System.Int32 ISnappingEnvironment_SnapObjects (System.IntPtr ipI, 
      System.IntPtr ipPt, System.Double dSnapRadiusInPixels, System.Int32 eHitType, 
      out System.IntPtr ipCursor);
    public ALRINOR.Zeno.GeoDatabase.IObjectCursor SnapObjects (ALRINOR.Zeno.Geometry.IPoint Pt, 
      System.Double dSnapRadiusInPixels, ALRINOR.Zeno.Geometry.alrinorGeometryHitType eHitType) {
      System.IntPtr ipCursor__ = System.IntPtr.Zero;
      // The hit-type enum is cast to Int32 to fit the native signature, and the radius is passed
      // in pixels as given, with no scaling here.
      System.Int32 ipResult = ISnappingEnvironment_SnapObjects (m_ip, 
        Pt is null ? System.IntPtr.Zero : Pt.m_ip, dSnapRadiusInPixels, (System.Int32)eHitType, out ipCursor__);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      };
      // A zero cursor pointer becomes null, so callers must check for null before using the
      // result.
      return (ipCursor__ == System.IntPtr.Zero) ? null : GetInstance< ALRINOR.Zeno.GeoDatabase.IObjectCursor > (ipCursor__);
    }

    public static explicit operator ISnappingEnvironment (IMapDisplay i) {
      // There is no ?. here, so a null source throws NullReferenceException instead of returning
      // null as the Map wrappers do.
      return i.QueryInterface<ISnappingEnvironment> ();
    }

    public static explicit operator ISnappingEnvironment (IMapRenderEngine i) {
      return i.QueryInterface<ISnappingEnvironment> ();
    }
  }
}
