using System;

namespace ALRINOR.Zeno
{
    // Defines extension methods for the DateTime.
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Day zero of OLE automation dates.
        /// </summary>
        private static DateTime oaStartDate = new DateTime(1899,12,30,0,0,0);
        //Converts the instance to OADate (return value as double)
        public static double ToOADate(this DateTime date)
        {
            double oaDate = 0;
            // Dates at or before the start date give 0, so negative OA dates are never produced;
            // for example, noon on 1900-01-01 gives 2.5.
            if (date > oaStartDate)
            {
                oaDate = (date - oaStartDate).TotalDays;
            }
            return oaDate;
        }

        // Creates the DateTime instance from OADate value.
        public static DateTime FromOADate(this double oaDate)
        {
            // Negative values produce dates before the start date, which ToOADate maps back to 0.
            return oaStartDate.AddDays(oaDate);
        }
    }

}
