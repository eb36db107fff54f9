/*
 * Selects the direction in which a transformation runs; Forward is zero, so it is the default for
 * an unset field.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    [System.Runtime.InteropServices.GuidAttribute("B75443FF-ECCE-4AF6-8164-1DDB7C63822D")]
    public enum alrinorTransformationDirection
    {
        alrinorTransformForward = 0,
        alrinorTransformReverse = 1,
    }
}
