/*
 * Projected system node that ToWkt writes as PROJCS["name",GEOGCS[...],PROJECTION[...], then each
 * parameter in list order, then UNIT[...]]. GeographicCoordinateSystem, Projection and Unit must
 * be set before ToWkt runs.
 */
using System.Collections.Generic;
using System.Text;

namespace ALRINOR.Zeno.Utilities
{
    public class WktProjectedCoordinateSystem: IWellKnowText
    {
     
        public const string TAG = "PROJCS";

        public string Name { get; set; }

        public List<WktParameter> Parameters
        {
            get
            {
                return m_lstParams;
            }
            set
            {
                m_lstParams = value;
            }
        }
        /// <summary>
        /// Starts as an empty list so the parser can add to Parameters at once; assigning null
        /// through the setter makes ToWkt throw.
        /// </summary>
        private List<WktParameter> m_lstParams = new List<WktParameter>();
        public WktUnit Unit { get; set; }

        public WktProjection Projection { get; set; }

        public WktGeographicCoordinateSystem GeographicCoordinateSystem { get; set; }

        public WktVerticalCoordinateSystem VerticalCoordinateSystem { get; set; }

        public string ToWkt()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("{0}{1}\"{2}\",{3},{4}", TAG, WktParserUtil.OPEN_BRACKET, Name,
                GeographicCoordinateSystem.ToWkt(), Projection.ToWkt()));

            foreach (WktParameter param in Parameters)
                sb.Append("," + param.ToWkt());

            sb.Append("," + Unit.ToWkt() + WktParserUtil.CLOSE_BRACKET);
            // The vertical system goes after the closing bracket, as in the geographic node.
            if (VerticalCoordinateSystem != null)
                sb.Append(string.Format(",{0}", VerticalCoordinateSystem.ToWkt()));

            return sb.ToString();
        }
    }
}
