/*
 * Wraps a native layer whose source string can be read and replaced, forwarding each call to a
 * RenderEngine export with m_ip as the first argument. Strings are marshaled as BSTR in both
 * directions. Paired explicit conversions move between this wrapper and the layer, feature layer
 * and shapefile layer wrappers by QueryInterface, and return null for a null source.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("60347B49-35B7-4224-9A42-18A75EDDB3CA")]
  public class IDataLayer : ALRINOR.Zeno.ComObject< IDataLayer > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IDataLayer_get_DataSource")]
    private static extern System.Int32 IDataLayer_get_DataSource (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      out System.String strSource);
    public System.String DataSource {
      get {
        return GetProperty (IDataLayer_get_DataSource);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IDataLayer_SetDataSource")]
    private static extern System.Int32 IDataLayer_SetDataSource (System.IntPtr ipI, 
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] 
      System.String strSource);
    public void SetDataSource (System.String strSource) {
      // A negative returned status becomes a COMException carrying that code, so a failed set
      // never returns normally.
      System.Int32 ipResult = IDataLayer_SetDataSource (m_ip, strSource);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    public static explicit operator IDataLayer (ILayer i) {
      return i?.QueryInterface<IDataLayer> ();
    }

    public static explicit operator ILayer (IDataLayer i) {
      return i?.QueryInterface<ILayer> ();
    }

    public static explicit operator IDataLayer (IFeatureLayer i) {
      return i?.QueryInterface<IDataLayer> ();
    }

    public static explicit operator IFeatureLayer (IDataLayer i) {
      return i?.QueryInterface<IFeatureLayer> ();
    }

    public static explicit operator IDataLayer (IShapefileLayer i) {
      return i?.QueryInterface<IDataLayer> ();
    }

    public static explicit operator IShapefileLayer (IDataLayer i) {
      return i?.QueryInterface<IShapefileLayer> ();
    }
  }
}
