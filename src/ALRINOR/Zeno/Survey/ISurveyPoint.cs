/*
 * Survey point with a read-only Id, a sync id and object state, a position type, name, geographic
 * coordinates and height. It also holds vertical and horizontal standard deviations, a date and
 * remarks, plus a Save call.
 */
using System;

namespace ALRINOR.Zeno.Survey
{
    public interface ISurveyPoint
    {
        int Id { get; }

        Int64 SyncId { get; set; }

        ObjectState ObjectState { get; set; }

        PositionType PositionType { get; set; }

        string Name { get; set; }

        double Latitude { get; set; }
       
        double Longitude { get; set; }

        double Height { get; set; }

        double StdDevV { get; set; }

        double StdDevHz { get; set; }

        DateTime Date { get; set; }

        string Remarks { get; set; }

        void Save();

        void SetAccuracy(Double dStdDevHz, Double dStdDevV);

        /// <summary>
        /// Arguments run longitude, latitude, height, not in the property order Latitude,
        /// Longitude.
        /// </summary>
        void SetCoordinates(Double dLon, Double dLat, Double dHeight);
    }
}
