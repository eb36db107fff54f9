/*
 * Empty managed wrapper over a native object, identified by its GUID.
 */
namespace ALRINOR.Zeno.Map {
  [System.Runtime.InteropServices.Guid("CC64293C-4E53-4879-821E-8453DF321D81")]
  public class IGraphicLayer : ALRINOR.Zeno.ComObject< IGraphicLayer > {
  }
}
