/*
 * Declares a layer wrapper that adds no native calls of its own and is reached only by explicit
 * conversion. Each operator calls QueryInterface on the source for the target interface.
 * Conversions run both ways for the clone, persist-stream and web map connection wrappers, and one
 * way from ILayer. The ?. operator returns null when the source is null.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("DC254BA1-0FCB-46A5-9A54-76C79ED4683D")]
  public class IOpenStreetMapLayer : ALRINOR.Zeno.ComObject< IOpenStreetMapLayer > {
    public static explicit operator IOpenStreetMapLayer (ALRINOR.Zeno.IClone i) {
      return i?.QueryInterface<IOpenStreetMapLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IClone (IOpenStreetMapLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IClone> ();
    }

    public static explicit operator IOpenStreetMapLayer (ALRINOR.Zeno.IPersistStream i) {
      return i?.QueryInterface<IOpenStreetMapLayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IPersistStream (IOpenStreetMapLayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IPersistStream> ();
    }

    public static explicit operator IOpenStreetMapLayer (ILayer i) {
      return i?.QueryInterface<IOpenStreetMapLayer> ();
    }

    public static explicit operator IOpenStreetMapLayer (IWebMapLayerConnection i) {
      return i?.QueryInterface<IOpenStreetMapLayer> ();
    }

    public static explicit operator IWebMapLayerConnection (IOpenStreetMapLayer i) {
      return i?.QueryInterface<IWebMapLayerConnection> ();
    }
  }
}
