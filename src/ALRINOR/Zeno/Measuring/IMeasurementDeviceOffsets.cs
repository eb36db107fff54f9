/*
 * Holds along and right position offsets for a measurement device. They can be reached as two
 * properties, or together through SetPositionOffsets and GetPositionOffsets, which returns both
 * through out parameters.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    [Guid("D44DE9EE-0D2B-46AB-BBC1-17A86BBA6297")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMeasurementDeviceOffsets
    {
        double OffsetAlong { set; get; }

        double OffsetRight { set; get; }

        void SetPositionOffsets(double dOffsetAlong,
                                double dOffsetRight);

        void GetPositionOffsets(out double dOffsetAlong,
                                out double dOffsetRight);
    }
}
