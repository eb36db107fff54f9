namespace ALRINOR.Zeno {
    /// <summary>
    /// Setting IDs for accessing the survey engine settings (private)
    /// </summary>
    enum PrivateSurveyEngineSettingIDs {
        /// <summary>
        /// These private bases sit exactly 99000 above the public bases, so private IDs never
        /// collide with public IDs or with each other's 5000-wide blocks.
        /// </summary>
        ZenoBaseID = 100000,
        ZenoFieldBaseID = 105000,
        ZenoConnectBaseID = 110000,
        GNSSSurveyEngineBaseID = 115000,
    }
}
