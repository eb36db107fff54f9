/*
 * Holds a measuring device's model description, inherited from MeasurementDeviceModel, plus two
 * position offsets, along and to the right. The offsets can be set and read one at a time through
 * the properties or as a pair through SetPositionOffsets and GetPositionOffsets. Both are written
 * to and restored from the serialized data as OffsetAlong and OffsetRight.
 */
using System;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    [Serializable]
    internal class CableLocatorDeviceModel : MeasurementDeviceModel, IMeasurementDeviceOffsets, ISerializable
    {
        #region Members
        double m_dOffsetAlong;
        double m_dOffsetRight;
        #endregion

        public CableLocatorDeviceModel() 
        { 
        }

        #region Serialization
        protected CableLocatorDeviceModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each offset is read in its own try, so data written without that entry still
            // deserializes and the offset stays 0.
            try { m_dOffsetAlong = info.GetDouble("OffsetAlong"); }catch { }
            try { m_dOffsetRight = info.GetDouble("OffsetRight"); } catch { }
        }

        /// <summary>
        /// The class lists ISerializable again, so the formatter calls this method rather than the
        /// base one it hides; it writes the base data first, then the offsets.
        /// </summary>
        public new void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("OffsetAlong", m_dOffsetAlong);
            info.AddValue("OffsetRight", m_dOffsetRight);
        }
        #endregion

        #region Properties
        public double OffsetAlong
        {
            get { return m_dOffsetAlong; }
            set { m_dOffsetAlong = value; }
        }

        public double OffsetRight
        {
            get { return m_dOffsetRight; }
            set { m_dOffsetRight = value; }
        }
        #endregion

        #region IMeasurementDeviceOffsets Members
        public void SetPositionOffsets(double dOffsetAlong, double dOffsetRight)
        {
            m_dOffsetAlong = dOffsetAlong; m_dOffsetRight = dOffsetRight;
        }

        public void GetPositionOffsets(out double dOffsetAlong, out double dOffsetRight)
        {
            dOffsetAlong = m_dOffsetAlong; dOffsetRight = m_dOffsetRight;
        }
        #endregion
    }
}
