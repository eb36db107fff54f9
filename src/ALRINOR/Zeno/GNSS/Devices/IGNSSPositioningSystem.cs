/*
 * Declares the COM contract for the current GNSS position, its solution type, standard deviations
 * and antenna height. A point occupation is started and then either aborted or stopped. Stopping
 * returns position and observation through out parameters, and MeasurePoint returns both in one
 * call, given a count of observations to average.
 */
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    [Guid("13809538-4DB7-4806-A8E0-135E9709D0DB")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IGNSSPositioningSystem
    {
        double StdDevHeight { get; }
        double StdDevPosition { get; }
        IGNSSPosition Position { get; }
        GNSSSolutionType PositionType { get; }
        double AntennaHeight { get; set; }
        void StartPointOccupation();
        void AbortPointOccupation();
        void StopPointOccupation(out IGNSSPosition Pos,
                                 out IGNSSObservation Obs);
        void MeasurePoint(int lNumObsToAverage,
                          out IGNSSPosition Pos,
                          out IGNSSObservation Obs);
    }
}
