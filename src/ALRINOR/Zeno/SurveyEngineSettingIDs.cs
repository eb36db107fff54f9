/*
 * Base values for public setting ID ranges; an engine's enum numbers its settings upward from its
 * base, e.g. GNSS CutOffAngle 15000, AutoConnectRealtimeSource 15001, RTKConfiguration 15002.
 */
namespace ALRINOR.Zeno {
    #region Usings
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using ALRINOR.Zeno.SurveyDevices;
    using ALRINOR.Zeno.GNSS;
    #endregion	

    /// <summary>
    /// Setting IDs for accessing the survey engine settings
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute("9D78229B-A8F1-44D6-BEA8-0C6CBD98420C")]
    public enum SurveyEngineSettingIDs {
        ZenoBaseID = 1000,
        ZenoFieldBaseID = 5000,
        ZenoConnectBaseID = 10000,
        GNSSSurveyEngineBaseID = 15000,
        DistoSurveyEngineBaseID = 20000
    }
}
