/*
 * Values run from 1 to 6 with no zero member, so default(LevelStatus) matches no name.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    internal enum LevelStatus
    {
        TiltPlaneRedermined = 1,
        TiltPlaneCannotBeDetermined = 2,
        TiltPlaneRedeterminedAndChanged = 3,
        TiltPlaneCouldNotBeDetermined = 4,
        TiltPlaneIsDeactivated = 5,
        TiltPlaneIsUnstable = 6
    }
}
