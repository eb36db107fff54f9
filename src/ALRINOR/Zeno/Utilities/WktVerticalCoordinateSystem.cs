/*
 * Vertical system node with a name, a vertical datum, parameters and a unit. ToWkt first builds
 * the inner text "name",VDATUM[...], then each parameter in list order, then UNIT[...], and wraps
 * it all in VERTCS[...].
 */
using System.Collections.Generic;
using System.Text;

namespace ALRINOR.Zeno.Utilities
{
    public class WktVerticalCoordinateSystem: IWellKnowText
    {
        public const string TAG = "VERTCS";
        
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
        /// Starts empty so the parser can append parameters; a null list set through the property
        /// makes ToWkt throw.
        /// </summary>
        private List<WktParameter> m_lstParams = new List<WktParameter>();
        public WktUnit Unit { get; set; }

        public WktVerticalDatum Datum { get; set; }

        public string ToWkt()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("\"{0}\",{1}", Name, Datum.ToWkt()));

            foreach (WktParameter param in Parameters)
                sb.Append("," + param.ToWkt());

            sb.Append("," + Unit.ToWkt());

            return string.Format("{0}{1}{2}{3}", TAG, WktParserUtil.OPEN_BRACKET, sb.ToString(), WktParserUtil.CLOSE_BRACKET);
        }
    }
}
