namespace ALRINOR.Zeno {
    /// <summary>
    /// Setting IDs for accessing the Zeno Internal/External settings (private)
    /// </summary>
    enum PrivateZenoSettingIDs {
        /// <summary>
        ///	Type: ALRINOR.Zeno.SurveyEngines.ApplicationType
        ///	Read-Write
        /// </summary>
        ApplicationType = (int)PrivateSurveyEngineSettingIDs.ZenoBaseID,
    }
}
