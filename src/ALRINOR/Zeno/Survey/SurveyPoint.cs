using System;
using ALRINOR.Zeno.Geometry;
using SQLite.Net.Attributes;

namespace ALRINOR.Zeno.Survey
{
    /// <summary>
    /// This abstracts one survey point entity.
    /// </summary>
    public class SurveyPoint : PointClass, ISurveyPoint
    {
        #region Fields

        /// <summary>
        /// m_dbPt is the row that every property reads and writes, and m_sdb persists it.
        /// </summary>
        private GeoDatabase.StorageSystem m_sdb;
        private GeoDatabase.SDB_SurveyPoint m_dbPt;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Inits the <see cref="ALRINOR.Zeno.Survey.SurveyPoint"/> class.
        /// </summary>
        public SurveyPoint(GeoDatabase.StorageSystem sdb, GeoDatabase.SDB_SurveyPoint spt)
        {
            // The row is inserted at once, so a point built here has a database Id before any
            // property is set.
            m_sdb = sdb;
            m_dbPt = spt;
            m_sdb.Insert(spt);
        }

        /// <summary>
        /// For derived types; no row is created or stored.
        /// </summary>
        protected SurveyPoint()
        {
        }

        #endregion Constructors

        #region ISurveyPoint implementation

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id
        {
            get
            {
                return m_dbPt.Id;
            }
        }

        /// <summary>
        /// Gets or sets the sync identifier.
        /// </summary>
        /// <value>
        /// The sync identifier.
        /// </value>
        public Int64 SyncId
        {
            get
            {
                return m_dbPt.SyncId;
            }
            set
            {
                m_dbPt.SyncId = value;
            }
        }

        /// <summary>
        /// Sets the state of the object.
        /// </summary>
        /// <value>
        /// The state of the object.
        /// </value>
        public ObjectState ObjectState
        {
            set
            {
                // Enums are kept as short in the row, so their values must fit in a short.
                m_dbPt.ObjectState = (short)value;
            }
            get
            {
                return (ObjectState)m_dbPt.ObjectState;
            }
        }

        /// <summary>
        /// Sets the type of the position.
        /// </summary>
        /// <value>
        /// The type of the position.
        /// </value>
        public PositionType PositionType
        {
            set
            {
                m_dbPt.PositionType = (short)value;
            }
            get
            {
                return (PositionType)m_dbPt.PositionType;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return m_dbPt.Name;
            }
            set
            {
                m_dbPt.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        public double Latitude
        {
            get
            {
                return m_dbPt.Latitude;
            }
            set
            {
                m_dbPt.Latitude = value;
            }
        }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        public double Longitude
        {
            get
            {
                return m_dbPt.Longitude;
            }
            set
            {
                m_dbPt.Longitude = value;
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public double Height
        {
            get
            {
                return m_dbPt.Height;
            }
            set
            {
                m_dbPt.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard dev v.
        /// </summary>
        /// <value>
        /// The standard dev v.
        /// </value>
        public double StdDevV
        {
            get
            {
                return m_dbPt.StdDevV;
            }
            set
            {
                m_dbPt.StdDevV = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard dev hz.
        /// </summary>
        /// <value>
        /// The standard dev hz.
        /// </value>
        public double StdDevHz
        {
            get
            {
                return m_dbPt.StdDevHz;
            }
            set
            {
                m_dbPt.StdDevHz = value;
            }
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public DateTime Date
        {
            get
            {
                return m_dbPt.Date;
            }
            set
            {
                m_dbPt.Date = value;
            }
        }

        /// <summary>
        /// Gets or sets the remarks.
        /// </summary>
        /// <value>
        /// The remarks.
        /// </value>
        public string Remarks
        {
            get
            {
                return m_dbPt.Remarks;
            }
            set
            {
                m_dbPt.Remarks = value;
            }
        }

        /// <summary>
        /// Commit point to DB
        /// </summary>
        public void Save()
        {
            // The setters only change the in-memory row, and nothing is persisted until this runs.
            m_sdb.Update(m_dbPt);
        }

        /// <summary>
        /// Sets the accuracy.
        /// </summary>
        /// <param name="dStdDevHz">Standard dev hz.</param>
        /// <param name="dStdDevV">Standard dev v.</param>
        public void SetAccuracy(double dStdDevHz, double dStdDevV)
        {
            StdDevV = dStdDevV;
            StdDevHz = dStdDevHz;
        }

        /// <summary>
        /// Sets the coordinates.
        /// </summary>
        /// <param name="dLon">Longitude.</param>
        /// <param name="dLat">Latitude.</param>
        /// <param name="dHeight">Height.</param>
        public void SetCoordinates(double dLon, double dLat, double dHeight)
        {
            // The parameters come longitude first, unlike the latitude-first properties.
            Latitude = dLat;
            Longitude = dLon;
            Height = dHeight;
        }

        #endregion
    }
}
