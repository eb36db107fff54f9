using System;
using SQLite.Net.Attributes;

namespace ALRINOR.Zeno.GeoDatabase
{
    public class GDB_FeatureClass
    {
        /// <summary>
        /// Int16 key: auto-increment values stop fitting after 32767 rows.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public Int16 Id { get; set; }

        /// <summary>
        /// Sets the column size at table creation; SQLite itself does not enforce the length.
        /// </summary>
        [MaxLength(255)]
        public string Name { get; set; }

        [MaxLength(255)]
        public string Dataset { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class SDB_SurveyPoint
    {
        [PrimaryKey]
        [AutoIncrement]
        public Int32 Id { get; set; }

        /// <summary>
        /// The SyncId field is a random assigned Id from the server database to identify the survey point.
        /// </summary>
        public Int64 SyncId { get; set; }

        /// <summary>
        /// This Value shows the upload / change / delete state of this entity.
        /// It can have the following Values:
        ///     None            = 0x00,
        ///     New             = 0x01,
        ///     Update          = 0x02,
        ///     Delete          = 0x04,
        ///     Modified        = Update | Delete
        /// 
        /// The default is "New", because every new Survey Point ought to be saved in the SyncDB after it was created.
        /// </summary>
        public Int16 ObjectState { get; set; }

        /// <summary>
        /// The <see cref="Zeno.Database.PositionType"/> shows where the Position value comes from.
        /// The default is "Local", that means the position was irgendwie calculated in our office.
        /// "Remote" ought the be overwritten with the ObjectState and new position if the survey point has a post processed position.
        /// </summary>
        public Int16 PositionType { get; set; }

        public String Name { get; set; }

        public Double Latitude { get; set; }
        public Double Longitude { get; set; }
        public Double Height { get; set; }

        public Double StdDevV { get; set; }
        public Double StdDevHz { get; set; }

        public DateTime Date { get; set; }
        public String Remarks { get; set; }

        public SDB_SurveyPoint()
        {
            // Stored as UTC. ToString prints it in the current culture without converting it back
            // to local time.
            Date = System.DateTime.Now.ToUniversalTime();
            // 1 is New in the documented list. States combine as flags, e.g. Modified is 0x02 |
            // 0x04 = 0x06, so test bits, not equality.
            ObjectState = 1;
            // 0 is the default the property comment calls Local.
            PositionType = 0;
        }

        public override string ToString()
        {
            return Date.ToString();
        }
    }

    public class SDB_XposPostProcessing
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public long XposId { get; set; }
        public XposState ObjectState { get; set; }
        public DateTime MeasurementStartDate { get; set; }
        public DateTime MeasurementEndDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ChangeDate { get; set; }
        public string Response { get; set; }
        public string RawObservationsFile { get; set; }

        /// <summary>
        /// These values are persisted, so renumbering them changes the meaning of stored rows.
        /// </summary>
        public enum XposState
        {
            Unknown             = 0,
            New                 = 1,
            Sent                = 2,
            Completed           = 3,
            ExceptionOccurred   = 4,
        }
    }

    /// <summary>
    /// No property carries [PrimaryKey], so SQLite.Net cannot update or delete rows of this type by
    /// object.
    /// </summary>
    public class SDB_OrthoOffsets
    {

        public Int32 RefPtId { get; set; }

        public Int32 TgtPtId { get; set; }

        public Double DX { get; set; }

        public Double DY { get; set; }

        public Double DZ { get; set; }

        public DateTime Date { get; set; }

    }

    /// <summary>
    /// Likewise has no primary key.
    /// </summary>
    public class GDB_FVToSP
    {
        public Int16 FCID { get; set; }
        public Int64 FOID { get; set; }

        public Int32 FVID { get; set; }

        public Int32 SPID { get; set; }
    }
}
