/*
 * Triggering modes take the powers of two 1, 2 and 4, so they can be combined bitwise; for
 * example, 3 means Manually plus Remotely.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [ComVisible(true)]
    [Guid("50F2B994-F677-43C8-BFB1-943671B65835")]
    public enum MeasurementTriggeringCapability
    {
        Manually = 1,
        Remotely = 2,
        Automatically = 4
    }
}
