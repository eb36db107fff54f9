/*
 * Creatable map layer wrappers over the native RenderEngine library. Each class declares a
 * P/Invoke to its own exported factory, which returns an Int32 status and an interface pointer
 * through an out parameter. Each constructor hands that function to the generic CreateInstance and
 * uses the class itself as the type argument. The GUID attribute on each class tells the six
 * classes apart.
 */
using System;

namespace ALRINOR.Zeno.Map {
  /// <summary>
  /// The creatable layer classes; each constructor creates a new native layer.
  /// </summary>
  [System.Runtime.InteropServices.Guid("0043B4B5-2DB2-4F3C-AAA1-24BAF4E3EC1F")]
  public class ShapefileLayerClass : IShapefileLayer {
    /// <summary>
    /// The export is bound on its first call. If RenderEngine or this symbol cannot be found, the
    /// runtime throws DllNotFoundException or EntryPointNotFoundException from the constructor.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ShapefileLayerClass_CreateInstance")]
    private static extern System.Int32 ShapefileLayerClass_CreateInstance (out System.IntPtr ipInterface);
    /// <summary>
    /// The base constructor runs to completion before the native factory is invoked.
    /// </summary>
    public ShapefileLayerClass () 
      : base () {
      CreateInstance< ShapefileLayerClass > (ShapefileLayerClass_CreateInstance);
    }
  }

  [System.Runtime.InteropServices.Guid("FB1DF11C-9DAF-4785-A4A4-1F63FD6998D4")]
  public class OpenStreetMapLayerClass : IOpenStreetMapLayer {
    /// <summary>
    /// The EntryPoint string is given explicitly, so it must match the exported name exactly; the
    /// method name is not used for the lookup.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "OpenStreetMapLayerClass_CreateInstance")]
    private static extern System.Int32 OpenStreetMapLayerClass_CreateInstance (out System.IntPtr ipInterface);
    public OpenStreetMapLayerClass () 
      : base () {
      CreateInstance< OpenStreetMapLayerClass > (OpenStreetMapLayerClass_CreateInstance);
    }
  }

  [System.Runtime.InteropServices.Guid("C9F1CF5F-178B-419B-A4EE-EFB2A8644FF1")]
  public class WebMapLayerClass : IWebMapLayer {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "WebMapLayerClass_CreateInstance")]
    private static extern System.Int32 WebMapLayerClass_CreateInstance (out System.IntPtr ipInterface);
    public WebMapLayerClass () 
      : base () {
      CreateInstance< WebMapLayerClass > (WebMapLayerClass_CreateInstance);
    }
  }

  [System.Runtime.InteropServices.Guid("EF28B691-0860-4582-B8DF-D7E9D408845B")]
  public class WebMapServiceLayerClass : IWebMapServiceLayer {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "WebMapServiceLayerClass_CreateInstance")]
    private static extern System.Int32 WebMapServiceLayerClass_CreateInstance (out System.IntPtr ipInterface);
    public WebMapServiceLayerClass () 
      : base () {
      CreateInstance< WebMapServiceLayerClass > (WebMapServiceLayerClass_CreateInstance);
    }
  }

  [System.Runtime.InteropServices.Guid("DB86BD94-97C8-421F-8D9A-CB455C442048")]
  public class CadDrawingLayerClass : ICadDrawingLayer {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "CadDrawingLayerClass_CreateInstance")]
    private static extern System.Int32 CadDrawingLayerClass_CreateInstance (out System.IntPtr ipInterface);
    public CadDrawingLayerClass () 
      : base () {
      CreateInstance< CadDrawingLayerClass > (CadDrawingLayerClass_CreateInstance);
    }
  }

  [System.Runtime.InteropServices.Guid("D0A35256-6E10-4715-B73A-EAD95D3D9355")]
  public class PointVerificationLayerClass : IPointVerificationLayer {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "PointVerificationLayerClass_CreateInstance")]
    private static extern System.Int32 PointVerificationLayerClass_CreateInstance (out System.IntPtr ipInterface);
    public PointVerificationLayerClass () 
      : base () {
      // Like the other layer classes, this one adds nothing beyond its factory declaration and
      // constructor.
      CreateInstance< PointVerificationLayerClass > (PointVerificationLayerClass_CreateInstance);
    }
  }
}
