/*
 * Names the grid-based transformation models. After Unknown at zero the members number themselves
 * upward, so CSCS is 1 and NTv2 is 4, and inserting a member would shift every later value.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    [System.Runtime.InteropServices.GuidAttribute("5C5AE96C-5F0D-4762-820A-F694AD9E92A0")]
    public enum alrinorGridBasedTransformationModelType
    {
        alrinorGridBasedTrfTypeUnknown = 0,
        alrinorGridBasedTrfTypeCSCS,
        alrinorGridBasedTrfTypeNADCON,
        alrinorGridBasedTrfTypeHARN,
        alrinorGridBasedTrfTypeNTv2,
    }
}
