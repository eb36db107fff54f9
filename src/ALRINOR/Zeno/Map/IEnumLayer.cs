/*
 * Wraps a native layer enumerator: Reset forwards to the native reset, and Next fetches one layer
 * per call as an ILayer wrapper. Both throw a COMException on any negative native status.
 */
using System;

namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("3033ACA6-A5CF-461E-858A-019E554F1022")]
  public class IEnumLayer : ALRINOR.Zeno.ComObject< IEnumLayer > {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IEnumLayer_Reset")]
    private static extern System.Int32 IEnumLayer_Reset (System.IntPtr ipI);
    public void Reset () {
      System.Int32 ipResult = IEnumLayer_Reset (m_ip);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      }
    }

    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "IEnumLayer_Next")]
    private static extern System.Int32 IEnumLayer_Next (System.IntPtr ipI, out System.IntPtr ipLayer);
    public ALRINOR.Zeno.Map.ILayer Next () {
      System.IntPtr ipLayer__ = System.IntPtr.Zero;
      System.Int32 ipResult = IEnumLayer_Next (m_ip, out ipLayer__);
      if (ipResult < 0) {
        throw new System.Runtime.InteropServices.COMException ("Failed to call method.", ipResult);
      };
      // Unlike SnapObjects, this method does not map a zero pointer to null; the pointer goes
      // straight to GetInstance, so what a caller gets for zero depends on that helper.
      return GetInstance< ALRINOR.Zeno.Map.ILayer > (ipLayer__);
    }
  }
}
