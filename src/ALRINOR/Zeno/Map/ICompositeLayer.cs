/*
 * Wraps a native layer container from the RenderEngine library. Each public member passes the
 * wrapped pointer m_ip and its arguments to a matching exported function, then checks the Int32
 * status it returns. A negative status is rethrown as a COMException that carries that code, so
 * callers get either a result or an exception. Layers are passed in through their m_ip, and
 * returned pointers are wrapped by GetInstance. Explicit conversions reach this interface from
 * other layer wrappers by QueryInterface.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("94B1F412-2ADE-4C54-8E2E-C108DEFB57D5")]
  public class ICompositeLayer : ALRINOR.Zeno.ComObject< ICompositeLayer > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_get_NumLayers")]
    private static extern System.Int32 ICompositeLayer_get_NumLayers (System.IntPtr ipI, 
      out System.Int32 nNumLayers);
    public System.Int32 NumLayers {
      get {
        // The count is read by the shared GetProperty helper, which is given the native getter
        // instead of this class calling it directly.
        return GetProperty (ICompositeLayer_get_NumLayers);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_GetLayer")]
    private static extern System.Int32 ICompositeLayer_GetLayer (System.IntPtr ipI, System.Int32 nIndex, 
      out System.IntPtr ipLayer);
    public ALRINOR.Zeno.Map.ILayer GetLayer (System.Int32 nIndex) {
      System.IntPtr ipLayer__ = System.IntPtr.Zero;
      // nIndex reaches the native call unchecked, so no range is enforced on the managed side. A
      // bad index shows up here only if the native call returns a negative status.
      System.Int32 ipResult = ICompositeLayer_GetLayer (m_ip, nIndex, out ipLayer__);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      };
      return GetInstance< ALRINOR.Zeno.Map.ILayer > (ipLayer__);
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_AddLayer")]
    private static extern System.Int32 ICompositeLayer_AddLayer (System.IntPtr ipI, System.IntPtr ipLayer);
    public void AddLayer (ALRINOR.Zeno.Map.ILayer Layer) {
      // Layer.m_ip is read directly, so a null Layer throws NullReferenceException before any
      // native call. SetSymbols in the snapping wrapper instead maps a null argument to
      // IntPtr.Zero.
      System.Int32 ipResult = ICompositeLayer_AddLayer (m_ip, Layer.m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_InsertLayer")]
    private static extern System.Int32 ICompositeLayer_InsertLayer (System.IntPtr ipI, System.Int32 nIndex, 
      System.IntPtr ipLayer);
    public void InsertLayer (System.Int32 nIndex, ALRINOR.Zeno.Map.ILayer Layer) {
      System.Int32 ipResult = ICompositeLayer_InsertLayer (m_ip, nIndex, Layer.m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_MoveLayer")]
    private static extern System.Int32 ICompositeLayer_MoveLayer (System.IntPtr ipI, System.IntPtr ipLayer, 
      System.Int32 nTgtIndex);
    public void MoveLayer (ALRINOR.Zeno.Map.ILayer Layer, System.Int32 nTgtIndex) {
      // The argument order differs from InsertLayer: the layer comes first and the target index
      // second.
      System.Int32 ipResult = ICompositeLayer_MoveLayer (m_ip, Layer.m_ip, nTgtIndex);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_RemoveLayer")]
    private static extern System.Int32 ICompositeLayer_RemoveLayer (System.IntPtr ipI, 
      System.IntPtr ipLayer);
    public void RemoveLayer (ALRINOR.Zeno.Map.ILayer Layer) {
      System.Int32 ipResult = ICompositeLayer_RemoveLayer (m_ip, Layer.m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "ICompositeLayer_RemoveAllLayers")]
    private static extern System.Int32 ICompositeLayer_RemoveAllLayers (System.IntPtr ipI);
    public void RemoveAllLayers () {
      System.Int32 ipResult = ICompositeLayer_RemoveAllLayers (m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    /// <summary>
    /// Because of the ?. operator, a null source returns null instead of throwing; otherwise the
    /// result is whatever QueryInterface yields for this interface.
    /// </summary>
    public static explicit operator ICompositeLayer (ILayer i) {
      return i?.QueryInterface<ICompositeLayer> ();
    }

    public static explicit operator ICompositeLayer (IWebMapServiceLayer i) {
      return i?.QueryInterface<ICompositeLayer> ();
    }

    public static explicit operator ICompositeLayer (IWebMapLayerConnection i) {
      return i?.QueryInterface<ICompositeLayer> ();
    }
  }
}
