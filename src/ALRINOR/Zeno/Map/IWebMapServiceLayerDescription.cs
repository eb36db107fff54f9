/*
 * Holds the four text fields that describe one web map service layer: Name, Title, Abstract and
 * SupportedCoordinateSystems. Each has its own put and get export in the RenderEngine library, and
 * each setter hands the string to SetProperty while each getter reads it back through GetProperty.
 * The class declares no fields, so the values live on the native object and are read from it again
 * on every get.
 */
using System;

namespace ALRINOR.Zeno.Map {
  /// <summary>
  /// Describes one layer offered by a web map service; every field is a plain BSTR string with both
  /// a getter and a setter.
  /// </summary>
  [System.Runtime.InteropServices.Guid("CFBB747B-2B88-4844-B2EA-AFC0FD336BFE")]
  public class IWebMapServiceLayerDescription : ALRINOR.Zeno.ComObject< IWebMapServiceLayerDescription > {
    /// <summary>
    /// MarshalAs BStr makes the marshaler build a BSTR from the managed string for the call; a null
    /// string is sent as a null BSTR.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_put_Name")]
    private static extern System.Int32 IWebMapServiceLayerDescription_put_Name (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strName);
    /// <summary>
    /// For the out BStr the marshaler copies the returned BSTR into a managed string and frees the
    /// native one, so callers never hold native string memory.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_get_Name")]
    private static extern System.Int32 IWebMapServiceLayerDescription_get_Name (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strName);
    /// <summary>
    /// Name and Title are separate fields; Title is not derived from Name.
    /// </summary>
    public System.String Name {
      set {
        // The value is sent as given; nothing here trims it or checks it against Title.
        SetProperty (IWebMapServiceLayerDescription_put_Name, value);
      }
      get {
        return GetProperty (IWebMapServiceLayerDescription_get_Name);
      }
    }

    /// <summary>
    /// Title follows the same put and get pattern as Name and differs only in its export names,
    /// which must match the native library exactly.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_put_Title")]
    private static extern System.Int32 IWebMapServiceLayerDescription_put_Title (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strTitle);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_get_Title")]
    private static extern System.Int32 IWebMapServiceLayerDescription_get_Title (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strTitle);
    public System.String Title {
      set {
        SetProperty (IWebMapServiceLayerDescription_put_Title, value);
      }
      get {
        return GetProperty (IWebMapServiceLayerDescription_get_Title);
      }
    }

    /// <summary>
    /// The Abstract exports use the same BSTR marshaling in both directions as the other fields.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_put_Abstract")]
    private static extern System.Int32 IWebMapServiceLayerDescription_put_Abstract (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strAbstract);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_get_Abstract")]
    private static extern System.Int32 IWebMapServiceLayerDescription_get_Abstract (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strAbstract);
    /// <summary>
    /// Abstract holds free text and is stored as given; this wrapper applies no length limit.
    /// </summary>
    public System.String Abstract {
      set {
        // A null or empty abstract is passed on unchanged; the native side decides whether to
        // accept it.
        SetProperty (IWebMapServiceLayerDescription_put_Abstract, value);
      }
      get {
        return GetProperty (IWebMapServiceLayerDescription_get_Abstract);
      }
    }

    /// <summary>
    /// The parameter order is the interface pointer first, then the string, matching every other
    /// export in this class.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_put_SupportedCoordinateSystems")]
    private static extern System.Int32 IWebMapServiceLayerDescription_put_SupportedCoordinateSystems (
      System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strSupportedCrdSys);
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IWebMapServiceLayerDescription_get_SupportedCoordinateSystems")]
    private static extern System.Int32 IWebMapServiceLayerDescription_get_SupportedCoordinateSystems (
      System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strSupportedCrdSys);
    /// <summary>
    /// Held as one string rather than a list, so any splitting into separate systems is up to the
    /// caller.
    /// </summary>
    public System.String SupportedCoordinateSystems {
      set {
        // The wrapper neither parses nor validates the value, so a malformed list is stored as
        // given.
        SetProperty (IWebMapServiceLayerDescription_put_SupportedCoordinateSystems, value);
      }
      get {
        return GetProperty (IWebMapServiceLayerDescription_get_SupportedCoordinateSystems);
      }
    }
  }
}
