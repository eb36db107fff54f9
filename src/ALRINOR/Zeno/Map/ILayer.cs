/*
 * Wraps the native base layer interface of the RenderEngine library. Id has only a getter, while
 * Name, Visible, MaxScale and MinScale each pair a put export with a get export, passed to the
 * base class helpers SetProperty and GetProperty. The explicit casts at the end move between this
 * interface and the other layer, clone and persistence interfaces by asking the native object
 * through QueryInterface.
 */
using System;

namespace ALRINOR.Zeno.Map {
  /// <summary>
  /// Base layer interface holding the name, visibility and scale range shared by every layer kind.
  /// </summary>
  [System.Runtime.InteropServices.Guid("DEF8CBAF-B028-4ACA-B6EF-5C72D2A4C582")]
  public class ILayer : ALRINOR.Zeno.ComObject< ILayer > {
    /// <summary>
    /// Every export here takes the native interface pointer first, and the managed Int32 matches
    /// the native 32-bit value, so Id needs no conversion.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_get_Id")]
    private static extern System.Int32 ILayer_get_Id (System.IntPtr ipI, out System.Int32 lId);
    public System.Int32 Id {
      get {
        // Read only; the id has no setter in this wrapper.
        return GetProperty (ILayer_get_Id);
      }
    }

    /// <summary>
    /// Put and get for Name are separate entry points; a misspelt EntryPoint still compiles and
    /// fails with EntryPointNotFoundException only when that member is first used.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_put_Name")]
    private static extern System.Int32 ILayer_put_Name (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strName);
    /// <summary>
    /// With an out BStr parameter the marshaler turns the returned BSTR into a managed string and
    /// frees the native one.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_get_Name")]
    private static extern System.Int32 ILayer_get_Name (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strName);
    /// <summary>
    /// Strings cross as BSTRs, so the native side receives and returns its own copies.
    /// </summary>
    public System.String Name {
      set {
        // A null value is marshalled as a null BSTR, and the native side decides whether to accept
        // it.
        SetProperty (ILayer_put_Name, value);
      }
      get {
        return GetProperty (ILayer_get_Name);
      }
    }

    /// <summary>
    /// Boolean without MarshalAs uses the default P/Invoke marshaling as a four-byte Win32 BOOL, so
    /// the native export must use that width.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_put_Visible")]
    private static extern System.Int32 ILayer_put_Visible (System.IntPtr ipI, System.Boolean vbVisible);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_get_Visible")]
    private static extern System.Int32 ILayer_get_Visible (System.IntPtr ipI, out System.Boolean vbVisible);
    public System.Boolean Visible {
      set {
        SetProperty (ILayer_put_Visible, value);
      }
      get {
        return GetProperty (ILayer_get_Visible);
      }
    }

    /// <summary>
    /// Scales go by value as plain doubles with no range or sign check here, so a zero or negative
    /// scale reaches the native side unchanged.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_put_MaxScale")]
    private static extern System.Int32 ILayer_put_MaxScale (System.IntPtr ipI, System.Double dScale);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_get_MaxScale")]
    private static extern System.Int32 ILayer_get_MaxScale (System.IntPtr ipI, out System.Double dScale);
    /// <summary>
    /// MaxScale and MinScale are set by separate calls, so neither setter in this wrapper checks
    /// one against the other.
    /// </summary>
    public System.Double MaxScale {
      set {
        SetProperty (ILayer_put_MaxScale, value);
      }
      get {
        return GetProperty (ILayer_get_MaxScale);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_put_MinScale")]
    private static extern System.Int32 ILayer_put_MinScale (System.IntPtr ipI, System.Double dScale);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ILayer_get_MinScale")]
    private static extern System.Int32 ILayer_get_MinScale (System.IntPtr ipI, out System.Double dScale);
    public System.Double MinScale {
      set {
        SetProperty (ILayer_put_MinScale, value);
      }
      get {
        return GetProperty (ILayer_get_MinScale);
      }
    }

    /// <summary>
    /// All casts in this class use a null-conditional query, so a null source gives null instead of
    /// throwing.
    /// </summary>
    public static explicit operator ILayer (ALRINOR.Zeno.IClone i) {
      return i?.QueryInterface<ILayer> ();
    }

    /// <summary>
    /// Only IClone and IPersistStream have casts in both directions; the remaining operators below
    /// convert into ILayer only.
    /// </summary>
    public static explicit operator ALRINOR.Zeno.IClone (ILayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IClone> ();
    }

    public static explicit operator ILayer (ALRINOR.Zeno.IPersistStream i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ALRINOR.Zeno.IPersistStream (ILayer i) {
      return i?.QueryInterface<ALRINOR.Zeno.IPersistStream> ();
    }

    /// <summary>
    /// Each of these asks the source's native object for the layer interface, so a source without
    /// it yields whatever QueryInterface returns for an unsupported interface.
    /// </summary>
    public static explicit operator ILayer (ICompositeLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IOpenStreetMapLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IShapefileLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IGraphicLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IFeatureLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    /// <summary>
    /// Casts from the concrete classes also go through QueryInterface rather than through plain
    /// type inheritance.
    /// </summary>
    public static explicit operator ILayer (OpenStreetMapLayerClass i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (ShapefileLayerClass i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IWebMapLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IWebMapServiceLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator ILayer (IWebMapLayerConnection i) {
      return i?.QueryInterface<ILayer> ();
    }
  }
}
