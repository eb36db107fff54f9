/*
 * Wraps a native web map service layer shaped like IWebMapLayer: one description property read
 * through GetProperty, plus explicit conversions based on QueryInterface. Clone and persist-stream
 * conversions run both ways. It can also be reached from ILayer, ICompositeLayer and
 * IWebMapLayerConnection, and a null source yields null.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("3CA3C95F-2F53-4429-B53F-DCF3DA75E7CC")]
  public class IWebMapServiceLayer : ALRINOR.Zeno.ComObject< IWebMapServiceLayer > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayer_get_LayerDescription")]
    private static extern System.Int32 IWebMapServiceLayer_get_LayerDescription (System.IntPtr ipI, 
      out System.IntPtr ipLayerDescription);
    public ALRINOR.Zeno.Map.IWebMapServiceLayerDescription LayerDescription {
      get {
        // Calls this service layer's own native getter rather than the IWebMapLayer export,
        // although both return an IWebMapServiceLayerDescription wrapper.
        return GetProperty< ALRINOR.Zeno.Map.IWebMapServiceLayerDescription > (
          IWebMapServiceLayer_get_LayerDescription);
      }
    }

    public static explicit operator IWebMapServiceLayer (ALRINOR.Zeno.IClone i) {
      return i?.QueryInterface<IWebMapServiceLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IClone (IWebMapServiceLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IClone> ();
    }

    public static explicit operator IWebMapServiceLayer (ALRINOR.Zeno.IPersistStream i) {
      return i?.QueryInterface<IWebMapServiceLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IPersistStream (IWebMapServiceLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IPersistStream> ();
    }

    public static explicit operator IWebMapServiceLayer (ILayer i) {
      return i?.QueryInterface<IWebMapServiceLayer> ();
    }

    /// <summary>
    /// Pairs with ICompositeLayer's conversion from this type, so callers can move between the
    /// composite and service views of the same object.
    /// </summary>
    public static explicit operator IWebMapServiceLayer (ICompositeLayer i) {
      return i?.QueryInterface<IWebMapServiceLayer> ();
    }

    public static explicit operator IWebMapServiceLayer (IWebMapLayerConnection i) {
      return i?.QueryInterface<IWebMapServiceLayer> ();
    }
  }
}
