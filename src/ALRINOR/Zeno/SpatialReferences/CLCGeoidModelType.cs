/*
 * Enumerate height kinds and geoid model kinds as two enums, each tagged with a fixed GUID.
 */
namespace ALRINOR.Zeno.SpatialReferences
{
    [System.Runtime.InteropServices.GuidAttribute("F51F5B11-C365-44C5-A7F8-4EC10589BBEB")]
    public enum alrinorHeightKind
    {
        alrinorHeightKindNone = 0,
        alrinorHeightKindEllipsoidal = 1,
        /// <summary>
        /// Takes the implicit value 2, one past ellipsoidal.
        /// </summary>
        alrinorHeightKindOrthometric,
    }

    [System.Runtime.InteropServices.GuidAttribute("3F7389F6-10A7-4D04-95DE-A9E2B6395D7C")]
    public enum alrinorGeoidModelType
    {
        alrinorGeoidModelTypeOffset = 1,
        /// <summary>
        /// Implicitly 2, one past offset.
        /// </summary>
        alrinorGeoidModelTypeModel,
    }
}
