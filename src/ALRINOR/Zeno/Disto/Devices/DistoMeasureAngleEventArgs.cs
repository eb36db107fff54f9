/*
 * Parses an angle-measurement reply into properties. Fields 21 to 24 become the two angles and
 * their companion values, and field 75 becomes a LevelStatus; the command code comes from the base
 * class. A failing field is logged and leaves it and all later properties at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoMeasureAngleEventArgs : DistoCommandEventArgs
    {
        public DistoMeasureAngleEventArgs(Dictionary<int, string> args)
            : base(args)
        {
            try
            {
                HZ = Double.Parse(args[21], NumberStyles.Float, CultureInfo.InvariantCulture);
                V = Double.Parse(args[22], NumberStyles.Float, CultureInfo.InvariantCulture);
                // Shifts the vertical angle by π/2, so a raw 1.5708 becomes about 0.
                V -= Math.PI/2;
                NI_HZ = Double.Parse(args[23], NumberStyles.Float, CultureInfo.InvariantCulture);
                NI_V = Double.Parse(args[24], NumberStyles.Float, CultureInfo.InvariantCulture);
                LevelStatus = (LevelStatus) int.Parse(args[75], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoMeasureAngleEventArgs" + ex.Message, ex);
            }
        }

        public Double HZ { get; set; }
        public Double V { get; set; }
        public Double NI_HZ { get; set; }
        public Double NI_V { get; set; }

        public LevelStatus LevelStatus { get; set; }
    }
}
