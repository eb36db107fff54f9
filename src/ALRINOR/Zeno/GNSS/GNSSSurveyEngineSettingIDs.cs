namespace ALRINOR.Zeno.GNSS {
    #region Usings
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    #endregion	

    /// <summary>
    /// Setting IDs for accessing the GNSSSurveyEngine settings
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute("CE317550-C846-4DBC-BE8F-2B7C7956DB9A")]
    public enum GNSSSurveyEngineSettingIDs {
        /// <summary>
        /// Cut off angle of observations to receive
        ///	Type: System.Double
        ///	Range: [GNSSSurveyEngineMinimumCutOff, GNSSSurveyEngineMaximumCutOff] (degrees)
        ///	Default value: GNSSSurveyEngineDefaultCutOff (degrees)
        /// </summary>
        CutOffAngle = (int)SurveyEngineSettingIDs.GNSSSurveyEngineBaseID,

        /// <summary>
        /// Flag to indicate if the correction data source located in station-data should be connected automatically.
        ///	Type: System.Boolean
        ///	Default value: <code>true</code>
        /// </summary>
        AutoConnectRealtimeSource,

        /// <summary>
        /// Flag to indicate if a communication test via RTK configuration has to be performed before receiving data via Network RTK.
        /// Even if this value is set to <code>false</code>, RTK is not guaranteed to work because some networks may need special settings in the configuration.
        ///	Type: System.Boolean
        ///	Default value: <code>false</code>
        ///	Note: This setting only affects to Zeno.
        /// </summary>
        RTKConfiguration
    }
}
