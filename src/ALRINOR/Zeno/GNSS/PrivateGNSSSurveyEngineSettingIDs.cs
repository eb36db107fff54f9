namespace ALRINOR.Zeno.GNSS {
    /// <summary>
    /// Setting IDs for accessing the GNSS survey engine settings (private)
    /// </summary>
    enum PrivateGNSSSurveyEngineSettingIDs {
        /// <summary>
        ///	Type: ALRINOR.Zeno.SurveyDevices.ISurveyDeviceDriver
        ///	Default value: None
        /// </summary>
        SurveyDeviceDriverID = (int)PrivateSurveyEngineSettingIDs.GNSSSurveyEngineBaseID,

        /// <summary>
        /// Enables the logging of raw data on the device, extension is .dat
        ///	Type: System.Boolean
        ///	Default value: true
        /// </summary>
        EnableRawDataLogging,

        /// <summary>
        /// Determines if ZenoGNSS is permitted to log raw data independently of other applications using the GNSS Internal.
        /// If logging is permitted ZenoGNSS can delete log files that produced an error.
        ///	Type: System.Boolean
        ///	Default value: false
        /// </summary>
        PermitRawDataLogging,

        /// <summary>
        /// Sets the file for the geoid algorithm in 1cm-Geoid mode.
        /// The file format is determined by the file name extension.
        /// ZenoGNSS supports .ggf-files.
        ///	Type: System.String
        ///	If the file cannot be found or has an unknown format the function fails.
        ///	Empty string ("") is accepted and directly sets the length of the file to 0.
        /// </summary>
        GeoidFile,

        /// <summary>
        /// Indicates if the geoid set by SettingIDGeoidFile is also used by ArcPad.
        ///	Type: System.Boolean
        ///	Default value: true
        /// </summary>
        GeoidFileUsedByArcPad,

        /// <summary>
        /// Flag that indicates if the application can modify the coordinate system defined
        /// on the translation target (ZenoPoint/ESRI Shapefile etc.).  
        ///	Type: System.Boolean
        ///	Default value: true
        /// </summary>
        PermitCoordinateSystemModification,
    }
}
