/*
 * Holds one east, north and height offset triple for an antenna band. Both constructors and the
 * property setters write the same three fields; the parameterless form leaves all three at 0,
 * which GNSSAntenna.GetOffsets hands back for a band it has not stored.
 */
namespace ALRINOR.Zeno.GNSS
{
    #region Class: GNSSAntennaOffsets
    internal class GNSSAntennaOffsets : IGNSSAntennaOffsets
    {
        #region Member Variables
        private double m_dOffsetE = 0.0, m_dOffsetN = 0.0, m_dOffsetH = 0.0;
        #endregion // Member Variables

        #region Constructors
        public GNSSAntennaOffsets() { }
        public GNSSAntennaOffsets(
            double dE,
            double dN,
            double dH
            )
        {
            this.SetOffsets(dE, dN, dH);
        }
        #endregion
        #region Properties
        public double OffsetE
        {
            get { return m_dOffsetE; }
            set { m_dOffsetE = value; }
        }
        public double OffsetN
        {
            get { return m_dOffsetN; }
            set { m_dOffsetN = value; }
        }
        public double OffsetH
        {
            get { return m_dOffsetH; }
            set { m_dOffsetH = value; }
        }
        #endregion // Properties

        public void SetOffsets(
            double dOfsE, double dOfsN, double dOfsH)
        {
            m_dOffsetE = dOfsE; m_dOffsetN = dOfsN; m_dOffsetH = dOfsH;
        }
        /// <summary>
        /// Returns the three values through out parameters in the same E, N, H order that
        /// SetOffsets takes them.
        /// </summary>
        public void GetOffsets(
            out double dOfsE, out double dOfsN, out double dOfsH)
        {
            dOfsE = m_dOffsetE; dOfsN = m_dOffsetN; dOfsH = m_dOffsetH;
        }
    }
    #endregion // Class: GNSSAntennaOffsets
}
