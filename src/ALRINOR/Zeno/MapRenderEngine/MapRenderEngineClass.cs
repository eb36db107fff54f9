/*
 * Creates a new native render engine: the constructor runs the base constructor, then calls
 * CreateInstance with the exported factory. The conversion from IMapDisplay uses QueryInterface
 * and throws on a null source.
 */
using System;

namespace ALRINOR.Zeno.MapRenderEngine {
  [System.Runtime.InteropServices.Guid("FE70C5EC-13F9-4077-8762-0D15F7958DBC")]
  public class MapRenderEngineClass : IMapRenderEngine {
    [System.Runtime.InteropServices.DllImport("RenderEngine", EntryPoint = "MapRenderEngineClass_CreateInstance")]
    private static extern System.Int32 MapRenderEngineClass_CreateInstance (out System.IntPtr ipInterface);
    public MapRenderEngineClass () 
      : base () {
      CreateInstance< MapRenderEngineClass > (MapRenderEngineClass_CreateInstance);
    }

    public static explicit operator MapRenderEngineClass (IMapDisplay i) {
      return i.QueryInterface<MapRenderEngineClass> ();
    }
  }
}
