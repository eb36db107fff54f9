/*
 * Event payloads for polar measurements. The first class parses two angles, their companion
 * values, a distance and a state code from numbered reply fields. The image variant adds X_CH,
 * Y_CH and a base64-decoded image. Both rely on DistoEventEventArgs having stored Parameters
 * before these bodies run. Parsing stops at the first failing field, so later properties keep
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using log4net;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoEventMeasurePolarEventArgs : DistoEventEventArgs
    {
        public DistoEventMeasurePolarEventArgs(Dictionary<int, string> args)
            : base(args)
        {
            try
            {
                // The invariant culture makes a field such as "1.5708" parse the same on any
                // device locale.
                HZ = Double.Parse(Parameters[21], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                V = Double.Parse(Parameters[22], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                NI_HZ = Double.Parse(Parameters[23], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                NI_V = Double.Parse(Parameters[24], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                Dist = Double.Parse(Parameters[31], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                // NumberStyles.Float lets an integral value written as "2.0" or "2e0" parse as 2.
                Istate = Int32.Parse(Parameters[75], NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoWhoCommandEventArgs" + ex.Message, ex);
            }
        }

        public Double HZ { get; set; }
        public Double V { get; set; }
        public Double NI_HZ { get; set; }
        public Double NI_V { get; set; }
        public Double Dist { get; set; }
        public int Istate { get; set; }

    }

    class DistoEventMeasurePolarImageEventArgs : DistoEventMeasurePolarEventArgs
    {
        /// <summary>
        /// The base constructor runs first, so the polar fields are already filled when the image
        /// fields are parsed.
        /// </summary>
        public DistoEventMeasurePolarImageEventArgs(Dictionary<int, string> args) : base(args)
        {
            try
            {
                X_CH = double.Parse(Parameters[21], NumberStyles.Float, CultureInfo.InvariantCulture);
                Y_CH = double.Parse(Parameters[21], NumberStyles.Float, CultureInfo.InvariantCulture);
                // NUL characters are trimmed from both ends first because Convert.FromBase64String
                // rejects them.
                ImageSvga = Convert.FromBase64String(Parameters[204].Trim(new char[] {'\0'}));
            }
            catch (Exception ex)
            {
                log.Debug("error while creating DistoEventMeasurePolarImageEventArgs" + ex.Message, ex);
            }
        }

        public Double X_CH { get; set; }
        public Double Y_CH { get; set; }

        public byte[] ImageSvga { get; set; }


    }
}
