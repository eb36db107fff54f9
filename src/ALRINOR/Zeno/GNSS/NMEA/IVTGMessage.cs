/*
 * Parsed NMEA VTG sentence with velocity only: speed, course, magnetic deviation and solution
 * type.
 */
namespace ALRINOR.Zeno.GNSS.NMEA
{
    internal interface IVTGMessage : INMEAMessage
    {
        double MagneticDeviation { get; }
        double SpeedOverGround { get; }
        double CourseOverGround { get; }
        NMEAPosSolutionType PositionSolution { get; }
    }
}
