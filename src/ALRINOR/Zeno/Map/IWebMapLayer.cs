/*
 * Wraps a native web map layer that exposes one read-only description object. Explicit conversions
 * run to and from the clone and persist-stream wrappers and from ILayer, each via QueryInterface,
 * with a null source passed through as null.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("18524415-ED8B-4248-A38D-D8EEBA5AA28A")]
  public class IWebMapLayer : ALRINOR.Zeno.ComObject< IWebMapLayer > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapLayer_get_LayerDescription")]
    private static extern System.Int32 IWebMapLayer_get_LayerDescription (System.IntPtr ipI, 
      out System.IntPtr ipLayerDescription);
    public ALRINOR.Zeno.Map.IWebMapServiceLayerDescription LayerDescription {
      get {
        // The generic GetProperty overload is given a native getter that returns an interface
        // pointer, so the description comes back as a typed wrapper rather than a raw IntPtr.
        return GetProperty< ALRINOR.Zeno.Map.IWebMapServiceLayerDescription > (IWebMapLayer_get_LayerDescription);
      }
    }

    public static explicit operator IWebMapLayer (ALRINOR.Zeno.IClone i) {
      return i?.QueryInterface<IWebMapLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IClone (IWebMapLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IClone> ();
    }

    public static explicit operator IWebMapLayer (ALRINOR.Zeno.IPersistStream i) {
      return i?.QueryInterface<IWebMapLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IPersistStream (IWebMapLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IPersistStream> ();
    }

    public static explicit operator IWebMapLayer (ILayer i) {
      return i?.QueryInterface<IWebMapLayer> ();
    }
  }
}
