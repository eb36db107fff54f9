namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Diffierent states to simplify the file amendments for the users.
    /// </summary>
    internal enum SurveyRecordState
    {
        /// <summary>
        /// Starts survey records.
        /// </summary>
        /// <remarks>
        /// Indicator in Zeno FLD file for all records of a certain survey record.
        /// </remarks>
        SurveyStart,

        /// <summary>
        /// Stops survey records.
        /// </summary>
        SurveyStop,

        /// <summary>
        /// P2 Records are split into separate files (binary,ptf,crd).
        /// </summary>
        SurveyFilesplit
    }
}
