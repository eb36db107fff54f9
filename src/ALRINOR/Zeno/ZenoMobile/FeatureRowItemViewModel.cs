/*
 * A plain data holder that gives a list row its index, name, database row and row type, with no
 * logic of its own.
 */
using System;
using ALRINOR.Zeno.GeoDatabase;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureRowItemViewModel
    {
        private FeatureRowType m_featureRowType;
        private IFeatureObject m_featureObject;
        private int m_iIndex;
        private IRow m_row;
        private String m_strName;
        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public IRow Row
        {
            get { return m_row; }
            set { m_row = value; }
        }
        public FeatureRowType Type
        {
            get { return m_featureRowType; }
            set { m_featureRowType = value; }
        }
    }
}
