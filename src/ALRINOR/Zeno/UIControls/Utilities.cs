/*
 * Turns a raw scale value into UI data: GetUIData chooses a display unit from the source unit and
 * the magnitude, UiData rounds the value to two decimals, and ToUIString supplies the unit label.
 */
using System;

namespace ALRINOR.Zeno.UIControls
{
    public enum DisplayUnit
    {
        M,
        KM,
        FT,
        MI,
    }

    public static class Utilities
    {        
        /// <summary>
        /// Any value outside the four named members maps to null.
        /// </summary>
        public static String ToUIString(this DisplayUnit unit)
        {
            switch (unit)
            {
                case DisplayUnit.M: return "m";
                case DisplayUnit.KM: return "km";
                case DisplayUnit.FT: return "ft";
                case DisplayUnit.MI: return "mi";
                default: return null;
            }
        }
        
        public class UiData
        {
            public Double Value { get; set; }

            /// <summary>
            /// Known units round to two decimals, so 1234.5678 gives 1234.57; an undefined unit
            /// yields 0, not Value.
            /// </summary>
            public Double GetRoundedValue()
            {
                switch (Unit)
                {
                    case DisplayUnit.M: return Math.Round(Value, 2);
                    case DisplayUnit.KM: return Math.Round(Value, 2);
                    case DisplayUnit.FT: return Math.Round(Value, 2);
                    case DisplayUnit.MI: return Math.Round(Value, 2);
                    default: return 0;
                }
            }

            public DisplayUnit Unit { get; set; }
        }

        public static UiData GetUIData(Units unit, Double value)
        {
            var data = new UiData();

            if (unit == Units.Meters)
            {
                // Example: 1500 becomes 1.5 KM, 999 stays 999 M, and exactly 1000 becomes 1 KM.
                if (value < 1000)
                {
                    data.Value = value;
                    data.Unit = DisplayUnit.M;
                }
                else
                {
                    data.Value = value / 1000.0;
                    data.Unit = DisplayUnit.KM;
                }
            }
            else
            {
                // Any unit other than Meters lands here: at 10^6 or more the value is divided by
                // 10^6 and labelled MI, so 2,500,000 gives 2.5 MI; smaller values stay FT.
                if (value >= Math.Pow(10, 6))
                {
                    data.Value = (value / Math.Pow(10, 6));
                    data.Unit = DisplayUnit.MI;
                }
                else
                {
                    data.Value = value;
                    data.Unit = DisplayUnit.FT;
                }
            }
            return data;
        }
    }
}
