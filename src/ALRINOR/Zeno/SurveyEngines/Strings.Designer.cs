namespace ALRINOR.Zeno.SurveyEngines {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALRINOR.Zeno.SurveyEngines.Resources.Strings.Strings", typeof(Strings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add server.
        /// </summary>
        public static string AddServer {
            get {
                return ResourceManager.GetString("AddServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna.
        /// </summary>
        public static string Antenna {
            get {
                return ResourceManager.GetString("Antenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna ht.
        /// </summary>
        public static string AntennaHt {
            get {
                return ResourceManager.GetString("AntennaHt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna information.
        /// </summary>
        public static string AntennaInfo {
            get {
                return ResourceManager.GetString("AntennaInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna settings.
        /// </summary>
        public static string AntennaSettings {
            get {
                return ResourceManager.GetString("AntennaSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna type.
        /// </summary>
        public static string AntennaType {
            get {
                return ResourceManager.GetString("AntennaType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any.
        /// </summary>
        public static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code browse file description.
        /// </summary>
        public static string AuthCodeBrowseFileDescription {
            get {
                return ResourceManager.GetString("AuthCodeBrowseFileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code browse file title.
        /// </summary>
        public static string AuthCodeBrowseFileTitle {
            get {
                return ResourceManager.GetString("AuthCodeBrowseFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code enter key description.
        /// </summary>
        public static string AuthCodeEnterKeyDescription {
            get {
                return ResourceManager.GetString("AuthCodeEnterKeyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code enter key title.
        /// </summary>
        public static string AuthCodeEnterKeyTitle {
            get {
                return ResourceManager.GetString("AuthCodeEnterKeyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code get online description.
        /// </summary>
        public static string AuthCodeGetOnlineDescription {
            get {
                return ResourceManager.GetString("AuthCodeGetOnlineDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code get online title.
        /// </summary>
        public static string AuthCodeGetOnlineTitle {
            get {
                return ResourceManager.GetString("AuthCodeGetOnlineTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code set failed.
        /// </summary>
        public static string AuthCodeSetFailed {
            get {
                return ResourceManager.GetString("AuthCodeSetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auth code set successfully.
        /// </summary>
        public static string AuthCodeSetSuccessfully {
            get {
                return ResourceManager.GetString("AuthCodeSetSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base station.
        /// </summary>
        public static string BaseStation {
            get {
                return ResourceManager.GetString("BaseStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base station id.
        /// </summary>
        public static string BaseStationID {
            get {
                return ResourceManager.GetString("BaseStationID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon prof name.
        /// </summary>
        public static string BeaconProfName {
            get {
                return ResourceManager.GetString("BeaconProfName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon profile.
        /// </summary>
        public static string BeaconProfile {
            get {
                return ResourceManager.GetString("BeaconProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon profile desc.
        /// </summary>
        public static string BeaconProfileDesc {
            get {
                return ResourceManager.GetString("BeaconProfileDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compass calibration required.
        /// </summary>
        public static string CompassCalibrationRequired {
            get {
                return ResourceManager.GetString("CompassCalibrationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration.
        /// </summary>
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm delete profile.
        /// </summary>
        public static string ConfirmDeleteProfile {
            get {
                return ResourceManager.GetString("ConfirmDeleteProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm delete server.
        /// </summary>
        public static string ConfirmDeleteServer {
            get {
                return ResourceManager.GetString("ConfirmDeleteServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm delete transformation.
        /// </summary>
        public static string ConfirmDeleteTransformation {
            get {
                return ResourceManager.GetString("ConfirmDeleteTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect mount pt.
        /// </summary>
        public static string ConnectMountPt {
            get {
                return ResourceManager.GetString("ConnectMountPt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect mount pt failed.
        /// </summary>
        public static string ConnectMountPtFailed {
            get {
                return ResourceManager.GetString("ConnectMountPtFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect to reset.
        /// </summary>
        public static string ConnectToReset {
            get {
                return ResourceManager.GetString("ConnectToReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect to show info.
        /// </summary>
        public static string ConnectToShowInfo {
            get {
                return ResourceManager.GetString("ConnectToShowInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected.
        /// </summary>
        public static string Connected {
            get {
                return ResourceManager.GetString("Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected mount pt.
        /// </summary>
        public static string ConnectedMountPt {
            get {
                return ResourceManager.GetString("ConnectedMountPt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected to: {0}.
        /// </summary>
        public static string ConnectedTo {
            get {
                return ResourceManager.GetString("ConnectedTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting.
        /// </summary>
        public static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting rtk.
        /// </summary>
        public static string ConnectingRTK {
            get {
                return ResourceManager.GetString("ConnectingRTK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coordinate System.
        /// </summary>
        public static string CoordinateSystem {
            get {
                return ResourceManager.GetString("CoordinateSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coordinate system desc.
        /// </summary>
        public static string CoordinateSystemDesc {
            get {
                return ResourceManager.GetString("CoordinateSystemDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Data Server Configuration.
        /// </summary>
        public static string CreateDataServer {
            get {
                return ResourceManager.GetString("CreateDataServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create profile.
        /// </summary>
        public static string CreateProfile {
            get {
                return ResourceManager.GetString("CreateProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create server.
        /// </summary>
        public static string CreateServer {
            get {
                return ResourceManager.GetString("CreateServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create transformation.
        /// </summary>
        public static string CreateTransformation {
            get {
                return ResourceManager.GetString("CreateTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cscs file.
        /// </summary>
        public static string CscsFile {
            get {
                return ResourceManager.GetString("CscsFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cut off angle.
        /// </summary>
        public static string CutOffAngle {
            get {
                return ResourceManager.GetString("CutOffAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate every five seconds.
        /// </summary>
        public static string DataRateEveryFiveSeconds {
            get {
                return ResourceManager.GetString("DataRateEveryFiveSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate every second.
        /// </summary>
        public static string DataRateEverySecond {
            get {
                return ResourceManager.GetString("DataRateEverySecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate every ten seconds.
        /// </summary>
        public static string DataRateEveryTenSeconds {
            get {
                return ResourceManager.GetString("DataRateEveryTenSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate every two seconds.
        /// </summary>
        public static string DataRateEveryTwoSeconds {
            get {
                return ResourceManager.GetString("DataRateEveryTwoSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate fifty per second.
        /// </summary>
        public static string DataRateFiftyPerSecond {
            get {
                return ResourceManager.GetString("DataRateFiftyPerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate five per second.
        /// </summary>
        public static string DataRateFivePerSecond {
            get {
                return ResourceManager.GetString("DataRateFivePerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate hundert per second.
        /// </summary>
        public static string DataRateHundertPerSecond {
            get {
                return ResourceManager.GetString("DataRateHundertPerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate ten per second.
        /// </summary>
        public static string DataRateTenPerSecond {
            get {
                return ResourceManager.GetString("DataRateTenPerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate twenty per second.
        /// </summary>
        public static string DataRateTwentyPerSecond {
            get {
                return ResourceManager.GetString("DataRateTwentyPerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data rate unknown.
        /// </summary>
        public static string DataRateUnknown {
            get {
                return ResourceManager.GetString("DataRateUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete data server.
        /// </summary>
        public static string DeleteDataServer {
            get {
                return ResourceManager.GetString("DeleteDataServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete profile.
        /// </summary>
        public static string DeleteProfile {
            get {
                return ResourceManager.GetString("DeleteProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete transformation.
        /// </summary>
        public static string DeleteTransformation {
            get {
                return ResourceManager.GetString("DeleteTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto choose setup pole description.
        /// </summary>
        public static string DistoChooseSetupPoleDescription {
            get {
                return ResourceManager.GetString("DistoChooseSetupPoleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto choose setup pole name.
        /// </summary>
        public static string DistoChooseSetupPoleName {
            get {
                return ResourceManager.GetString("DistoChooseSetupPoleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto choose setup title.
        /// </summary>
        public static string DistoChooseSetupTitle {
            get {
                return ResourceManager.GetString("DistoChooseSetupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto choose setup tri100 description.
        /// </summary>
        public static string DistoChooseSetupTri100Description {
            get {
                return ResourceManager.GetString("DistoChooseSetupTri100Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto choose setup tri100 name.
        /// </summary>
        public static string DistoChooseSetupTri100Name {
            get {
                return ResourceManager.GetString("DistoChooseSetupTri100Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto measure height title.
        /// </summary>
        public static string DistoMeasureHeightTitle {
            get {
                return ResourceManager.GetString("DistoMeasureHeightTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto nivel title.
        /// </summary>
        public static string DistoNivelTitle {
            get {
                return ResourceManager.GetString("DistoNivelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto no angles measured.
        /// </summary>
        public static string DistoNoAnglesMeasured {
            get {
                return ResourceManager.GetString("DistoNoAnglesMeasured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto no orientation target.
        /// </summary>
        public static string DistoNoOrientationTarget {
            get {
                return ResourceManager.GetString("DistoNoOrientationTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto orientation title.
        /// </summary>
        public static string DistoOrientationTitle {
            get {
                return ResourceManager.GetString("DistoOrientationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto reference station not positioned.
        /// </summary>
        public static string DistoReferenceStationNotPositioned {
            get {
                return ResourceManager.GetString("DistoReferenceStationNotPositioned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto search complete no devicefound.
        /// </summary>
        public static string DistoSearchCompleteNoDevicefound {
            get {
                return ResourceManager.GetString("DistoSearchCompleteNoDevicefound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto setup position changed.
        /// </summary>
        public static string DistoSetupPositionChanged {
            get {
                return ResourceManager.GetString("DistoSetupPositionChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disto setup title.
        /// </summary>
        public static string DistoSetupTitle {
            get {
                return ResourceManager.GetString("DistoSetupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dual frequency.
        /// </summary>
        public static string DualFrequency {
            get {
                return ResourceManager.GetString("DualFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Data Server.
        /// </summary>
        public static string EditDataServer {
            get {
                return ResourceManager.GetString("EditDataServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit transformation.
        /// </summary>
        public static string EditTransformation {
            get {
                return ResourceManager.GetString("EditTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish button text.
        /// </summary>
        public static string FinishButtonText {
            get {
                return ResourceManager.GetString("FinishButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware.
        /// </summary>
        public static string Firmware {
            get {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gnss.
        /// </summary>
        public static string GNSS {
            get {
                return ResourceManager.GetString("GNSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gnss antenna.
        /// </summary>
        public static string GNSSAntenna {
            get {
                return ResourceManager.GetString("GNSSAntenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geoid file.
        /// </summary>
        public static string GeoidFile {
            get {
                return ResourceManager.GetString("GeoidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geoid model.
        /// </summary>
        public static string GeoidModel {
            get {
                return ResourceManager.GetString("GeoidModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geoid separation.
        /// </summary>
        public static string GeoidSeparation {
            get {
                return ResourceManager.GetString("GeoidSeparation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gnss gis smart antenna.
        /// </summary>
        public static string GnssGisSmartAntenna {
            get {
                return ResourceManager.GetString("GnssGisSmartAntenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hint profile description.
        /// </summary>
        public static string HintProfileDescription {
            get {
                return ResourceManager.GetString("HintProfileDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hint profile name.
        /// </summary>
        public static string HintProfileName {
            get {
                return ResourceManager.GetString("HintProfileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing coordinate system.
        /// </summary>
        public static string ImportingCoordinateSystem {
            get {
                return ResourceManager.GetString("ImportingCoordinateSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info.
        /// </summary>
        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle.
        /// </summary>
        public static string InfoAngle {
            get {
                return ResourceManager.GetString("InfoAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle type.
        /// </summary>
        public static string InfoAngleType {
            get {
                return ResourceManager.GetString("InfoAngleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average geoid separation.
        /// </summary>
        public static string InfoAverageGeoidSeparation {
            get {
                return ResourceManager.GetString("InfoAverageGeoidSeparation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Azimuth.
        /// </summary>
        public static string InfoAzimuth {
            get {
                return ResourceManager.GetString("InfoAzimuth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central meridian.
        /// </summary>
        public static string InfoCentralMeridian {
            get {
                return ResourceManager.GetString("InfoCentralMeridian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum.
        /// </summary>
        public static string InfoDatum {
            get {
                return ResourceManager.GetString("InfoDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ellipsoid.
        /// </summary>
        public static string InfoEllipsoid {
            get {
                return ResourceManager.GetString("InfoEllipsoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False easting.
        /// </summary>
        public static string InfoFalseEasting {
            get {
                return ResourceManager.GetString("InfoFalseEasting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False northing.
        /// </summary>
        public static string InfoFalseNorthing {
            get {
                return ResourceManager.GetString("InfoFalseNorthing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geo crd system.
        /// </summary>
        public static string InfoGeoCrdSystem {
            get {
                return ResourceManager.GetString("InfoGeoCrdSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geographic coordinate system.
        /// </summary>
        public static string InfoGeoCrdSystemShort {
            get {
                return ResourceManager.GetString("InfoGeoCrdSystemShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geoid.
        /// </summary>
        public static string InfoGeoid {
            get {
                return ResourceManager.GetString("InfoGeoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        public static string InfoHeight {
            get {
                return ResourceManager.GetString("InfoHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hemisphere.
        /// </summary>
        public static string InfoHemisphere {
            get {
                return ResourceManager.GetString("InfoHemisphere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hemisphere north.
        /// </summary>
        public static string InfoHemisphereNorth {
            get {
                return ResourceManager.GetString("InfoHemisphereNorth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hemisphere south.
        /// </summary>
        public static string InfoHemisphereSouth {
            get {
                return ResourceManager.GetString("InfoHemisphereSouth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inverse flattening.
        /// </summary>
        public static string InfoInverseFlattening {
            get {
                return ResourceManager.GetString("InfoInverseFlattening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Latitude of origin.
        /// </summary>
        public static string InfoLatitudeOfOrigin {
            get {
                return ResourceManager.GetString("InfoLatitudeOfOrigin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model.
        /// </summary>
        public static string InfoModel {
            get {
                return ResourceManager.GetString("InfoModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Predefined prj type.
        /// </summary>
        public static string InfoPredefinedPrjType {
            get {
                return ResourceManager.GetString("InfoPredefinedPrjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prj crd system.
        /// </summary>
        public static string InfoPrjCrdSystem {
            get {
                return ResourceManager.GetString("InfoPrjCrdSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projected coordinate coordinate system. (GCS - {0}).
        /// </summary>
        public static string InfoPrjCrdSystemShort {
            get {
                return ResourceManager.GetString("InfoPrjCrdSystemShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection.
        /// </summary>
        public static string InfoProjection {
            get {
                return ResourceManager.GetString("InfoProjection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type cassini soldner.
        /// </summary>
        public static string InfoProjectionTypeCassiniSoldner {
            get {
                return ResourceManager.GetString("InfoProjectionTypeCassiniSoldner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type double stereographic.
        /// </summary>
        public static string InfoProjectionTypeDoubleStereographic {
            get {
                return ResourceManager.GetString("InfoProjectionTypeDoubleStereographic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type mercator.
        /// </summary>
        public static string InfoProjectionTypeMercator {
            get {
                return ResourceManager.GetString("InfoProjectionTypeMercator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type oblique mercator.
        /// </summary>
        public static string InfoProjectionTypeObliqueMercator {
            get {
                return ResourceManager.GetString("InfoProjectionTypeObliqueMercator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type predefined.
        /// </summary>
        public static string InfoProjectionTypePredefined {
            get {
                return ResourceManager.GetString("InfoProjectionTypePredefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type rso.
        /// </summary>
        public static string InfoProjectionTypeRSO {
            get {
                return ResourceManager.GetString("InfoProjectionTypeRSO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type stereographic.
        /// </summary>
        public static string InfoProjectionTypeStereographic {
            get {
                return ResourceManager.GetString("InfoProjectionTypeStereographic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type tm.
        /// </summary>
        public static string InfoProjectionTypeTM {
            get {
                return ResourceManager.GetString("InfoProjectionTypeTM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection type utm.
        /// </summary>
        public static string InfoProjectionTypeUTM {
            get {
                return ResourceManager.GetString("InfoProjectionTypeUTM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectify type.
        /// </summary>
        public static string InfoRectifyType {
            get {
                return ResourceManager.GetString("InfoRectifyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        public static string InfoScale {
            get {
                return ResourceManager.GetString("InfoScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Semi major axis.
        /// </summary>
        public static string InfoSemiMajorAxis {
            get {
                return ResourceManager.GetString("InfoSemiMajorAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skew.
        /// </summary>
        public static string InfoSkew {
            get {
                return ResourceManager.GetString("InfoSkew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Units.
        /// </summary>
        public static string InfoUnits {
            get {
                return ResourceManager.GetString("InfoUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unk crd system.
        /// </summary>
        public static string InfoUnkCrdSystem {
            get {
                return ResourceManager.GetString("InfoUnkCrdSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown  coordinate system.
        /// </summary>
        public static string InfoUnkCrdSystemShort {
            get {
                return ResourceManager.GetString("InfoUnkCrdSystemShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string InfoUnknown {
            get {
                return ResourceManager.GetString("InfoUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone number.
        /// </summary>
        public static string InfoZoneNumber {
            get {
                return ResourceManager.GetString("InfoZoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet prof name.
        /// </summary>
        public static string InternetProfName {
            get {
                return ResourceManager.GetString("InternetProfName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet profile.
        /// </summary>
        public static string InternetProfile {
            get {
                return ResourceManager.GetString("InternetProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet profile desc.
        /// </summary>
        public static string InternetProfileDesc {
            get {
                return ResourceManager.GetString("InternetProfileDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internet wizard.
        /// </summary>
        public static string InternetWizard {
            get {
                return ResourceManager.GetString("InternetWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logging rate label.
        /// </summary>
        public static string LoggingRateLabel {
            get {
                return ResourceManager.GetString("LoggingRateLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure point auto description.
        /// </summary>
        public static string MeasurePointAutoDescription {
            get {
                return ResourceManager.GetString("MeasurePointAutoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure point auto title.
        /// </summary>
        public static string MeasurePointAutoTitle {
            get {
                return ResourceManager.GetString("MeasurePointAutoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modify geometry.
        /// </summary>
        public static string ModifyGeometry {
            get {
                return ResourceManager.GetString("ModifyGeometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum transformation required.
        /// </summary>
        public static string MsgDatumTransformationRequired {
            get {
                return ResourceManager.GetString("MsgDatumTransformationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter cscs file.
        /// </summary>
        public static string MsgEnterCscsFile {
            get {
                return ResourceManager.GetString("MsgEnterCscsFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter geoid file.
        /// </summary>
        public static string MsgEnterGeoidFile {
            get {
                return ResourceManager.GetString("MsgEnterGeoidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter mountpoint.
        /// </summary>
        public static string MsgEnterMountpoint {
            get {
                return ResourceManager.GetString("MsgEnterMountpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter the port number.
        /// </summary>
        public static string MsgEnterPortNumber {
            get {
                return ResourceManager.GetString("MsgEnterPortNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter server address.
        /// </summary>
        public static string MsgEnterServerAddress {
            get {
                return ResourceManager.GetString("MsgEnterServerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a name for the data server.
        /// </summary>
        public static string MsgEnterServerName {
            get {
                return ResourceManager.GetString("MsgEnterServerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter trans name.
        /// </summary>
        public static string MsgEnterTransName {
            get {
                return ResourceManager.GetString("MsgEnterTransName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter valid value: {0}.
        /// </summary>
        public static string MsgEnterValidValue {
            get {
                return ResourceManager.GetString("MsgEnterValidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed measuring point(s)!.
        /// </summary>
        public static string MsgFailedToMeasurePoint {
            get {
                return ResourceManager.GetString("MsgFailedToMeasurePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed transformation creation.
        /// </summary>
        public static string MsgFailedTransformationCreation {
            get {
                return ResourceManager.GetString("MsgFailedTransformationCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geoid sep invalid.
        /// </summary>
        public static string MsgGeoidSepInvalid {
            get {
                return ResourceManager.GetString("MsgGeoidSepInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid base station id.
        /// </summary>
        public static string MsgInvalidBaseStationID {
            get {
                return ResourceManager.GetString("MsgInvalidBaseStationID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading....
        /// </summary>
        public static string MsgLoading {
            get {
                return ResourceManager.GetString("MsgLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mountpt download failed: {0}.
        /// </summary>
        public static string MsgMountptDownloadFailed {
            get {
                return ResourceManager.GetString("MsgMountptDownloadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No bt device selected.
        /// </summary>
        public static string MsgNoBTDeviceSelected {
            get {
                return ResourceManager.GetString("MsgNoBTDeviceSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No network connection.
        /// </summary>
        public static string MsgNoNetworkConnection {
            get {
                return ResourceManager.GetString("MsgNoNetworkConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile exists.
        /// </summary>
        public static string MsgProfileExists {
            get {
                return ResourceManager.GetString("MsgProfileExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile name required.
        /// </summary>
        public static string MsgProfileNameRequired {
            get {
                return ResourceManager.GetString("MsgProfileNameRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset device to factory default.
        /// </summary>
        public static string MsgResetDeviceToFactoryDefault {
            get {
                return ResourceManager.GetString("MsgResetDeviceToFactoryDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select create datum transformation.
        /// </summary>
        public static string MsgSelectCreateDatumTransformation {
            get {
                return ResourceManager.GetString("MsgSelectCreateDatumTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server name specified already exists.
        /// </summary>
        public static string MsgServerExists {
            get {
                return ResourceManager.GetString("MsgServerExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trans name not valid.
        /// </summary>
        public static string MsgTransNameNotValid {
            get {
                return ResourceManager.GetString("MsgTransNameNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transformation exists.
        /// </summary>
        public static string MsgTransformationExists {
            get {
                return ResourceManager.GetString("MsgTransformationExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multi frequency.
        /// </summary>
        public static string MultiFrequency {
            get {
                return ResourceManager.GetString("MultiFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nmea logging rate setting title.
        /// </summary>
        public static string NMEALoggingRateSettingTitle {
            get {
                return ResourceManager.GetString("NMEALoggingRateSettingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nmea setting title.
        /// </summary>
        public static string NMEASettingTitle {
            get {
                return ResourceManager.GetString("NMEASettingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nmea settings.
        /// </summary>
        public static string NMEASettings {
            get {
                return ResourceManager.GetString("NMEASettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network type.
        /// </summary>
        public static string NetworkType {
            get {
                return ResourceManager.GetString("NetworkType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New rtk profile.
        /// </summary>
        public static string NewRTKProfile {
            get {
                return ResourceManager.GetString("NewRTKProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next button text.
        /// </summary>
        public static string NextButtonText {
            get {
                return ResourceManager.GetString("NextButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna connect msg: {0}.
        /// </summary>
        public static string NfAntennaConnectMsg {
            get {
                return ResourceManager.GetString("NfAntennaConnectMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna connect title.
        /// </summary>
        public static string NfAntennaConnectTitle {
            get {
                return ResourceManager.GetString("NfAntennaConnectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna connection error msg: {0}.
        /// </summary>
        public static string NfAntennaConnectionErrorMsg {
            get {
                return ResourceManager.GetString("NfAntennaConnectionErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna connection error title.
        /// </summary>
        public static string NfAntennaConnectionErrorTitle {
            get {
                return ResourceManager.GetString("NfAntennaConnectionErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna disconnect msg: {0}.
        /// </summary>
        public static string NfAntennaDisconnectMsg {
            get {
                return ResourceManager.GetString("NfAntennaDisconnectMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna disconnect title.
        /// </summary>
        public static string NfAntennaDisconnectTitle {
            get {
                return ResourceManager.GetString("NfAntennaDisconnectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No realtime corrections title.
        /// </summary>
        public static string NfNoRealtimeCorrectionsTitle {
            get {
                return ResourceManager.GetString("NfNoRealtimeCorrectionsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk connect msg: {0}.
        /// </summary>
        public static string NfRTKConnectMsg {
            get {
                return ResourceManager.GetString("NfRTKConnectMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk connect title: {0}.
        /// </summary>
        public static string NfRTKConnectTitle {
            get {
                return ResourceManager.GetString("NfRTKConnectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk connection error msg: {0}.
        /// </summary>
        public static string NfRTKConnectionErrorMsg {
            get {
                return ResourceManager.GetString("NfRTKConnectionErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk connection error title: {0}.
        /// </summary>
        public static string NfRTKConnectionErrorTitle {
            get {
                return ResourceManager.GetString("NfRTKConnectionErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk disconnect msg: {0}.
        /// </summary>
        public static string NfRTKDisconnectMsg {
            get {
                return ResourceManager.GetString("NfRTKDisconnectMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk disconnect title: {0}.
        /// </summary>
        public static string NfRTKDisconnectTitle {
            get {
                return ResourceManager.GetString("NfRTKDisconnectTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtkgps corrections title.
        /// </summary>
        public static string NfRTKGPSCorrectionsTitle {
            get {
                return ResourceManager.GetString("NfRTKGPSCorrectionsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk no corrections received msg.
        /// </summary>
        public static string NfRTKNoCorrectionsReceivedMsg {
            get {
                return ResourceManager.GetString("NfRTKNoCorrectionsReceivedMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk source network.
        /// </summary>
        public static string NfRTKSourceNetwork {
            get {
                return ResourceManager.GetString("NfRTKSourceNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk source single base station.
        /// </summary>
        public static string NfRTKSourceSingleBaseStation {
            get {
                return ResourceManager.GetString("NfRTKSourceSingleBaseStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk stopped receiving corrections msg.
        /// </summary>
        public static string NfRTKStoppedReceivingCorrectionsMsg {
            get {
                return ResourceManager.GetString("NfRTKStoppedReceivingCorrectionsMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N/A.
        /// </summary>
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not connected.
        /// </summary>
        public static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option automatic.
        /// </summary>
        public static string OptionAutomatic {
            get {
                return ResourceManager.GetString("OptionAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other gnss antenna.
        /// </summary>
        public static string OtherGNSSAntenna {
            get {
                return ResourceManager.GetString("OtherGNSSAntenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output.
        /// </summary>
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Predefined coordinate systems.
        /// </summary>
        public static string PredefinedCoordinateSystems {
            get {
                return ResourceManager.GetString("PredefinedCoordinateSystems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Predefined geoid.
        /// </summary>
        public static string PredefinedGeoid {
            get {
                return ResourceManager.GetString("PredefinedGeoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous button text.
        /// </summary>
        public static string PreviousButtonText {
            get {
                return ResourceManager.GetString("PreviousButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile creation success.
        /// </summary>
        public static string ProfileCreationSuccess {
            get {
                return ResourceManager.GetString("ProfileCreationSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile details.
        /// </summary>
        public static string ProfileDetails {
            get {
                return ResourceManager.GetString("ProfileDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile properties.
        /// </summary>
        public static string ProfileProperties {
            get {
                return ResourceManager.GetString("ProfileProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk connection task.
        /// </summary>
        public static string RTKConnectionTask {
            get {
                return ResourceManager.GetString("RTKConnectionTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk correction details.
        /// </summary>
        public static string RTKCorrectionDetails {
            get {
                return ResourceManager.GetString("RTKCorrectionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk correction received.
        /// </summary>
        public static string RTKCorrectionReceived {
            get {
                return ResourceManager.GetString("RTKCorrectionReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk correction waiting.
        /// </summary>
        public static string RTKCorrectionWaiting {
            get {
                return ResourceManager.GetString("RTKCorrectionWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk data server.
        /// </summary>
        public static string RTKDataServer {
            get {
                return ResourceManager.GetString("RTKDataServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk device connect failed.
        /// </summary>
        public static string RTKDeviceConnectFailed {
            get {
                return ResourceManager.GetString("RTKDeviceConnectFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk device connected.
        /// </summary>
        public static string RTKDeviceConnected {
            get {
                return ResourceManager.GetString("RTKDeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk fail save profile.
        /// </summary>
        public static string RTKFailSaveProfile {
            get {
                return ResourceManager.GetString("RTKFailSaveProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk failed.
        /// </summary>
        public static string RTKFailed {
            get {
                return ResourceManager.GetString("RTKFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk status.
        /// </summary>
        public static string RTKStatus {
            get {
                return ResourceManager.GetString("RTKStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio.
        /// </summary>
        public static string Radio {
            get {
                return ResourceManager.GetString("Radio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio beacon.
        /// </summary>
        public static string RadioBeacon {
            get {
                return ResourceManager.GetString("RadioBeacon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio prof name.
        /// </summary>
        public static string RadioProfName {
            get {
                return ResourceManager.GetString("RadioProfName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio profile.
        /// </summary>
        public static string RadioProfile {
            get {
                return ResourceManager.GetString("RadioProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio profile desc.
        /// </summary>
        public static string RadioProfileDesc {
            get {
                return ResourceManager.GetString("RadioProfileDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radio wizard.
        /// </summary>
        public static string RadioWizard {
            get {
                return ResourceManager.GetString("RadioWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading name.
        /// </summary>
        public static string ReadingName {
            get {
                return ResourceManager.GetString("ReadingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading system name.
        /// </summary>
        public static string ReadingSystemName {
            get {
                return ResourceManager.GetString("ReadingSystemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading title.
        /// </summary>
        public static string ReadingTitle {
            get {
                return ResourceManager.GetString("ReadingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Realtime corrections.
        /// </summary>
        public static string RealtimeCorrections {
            get {
                return ResourceManager.GetString("RealtimeCorrections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference antenna.
        /// </summary>
        public static string ReferenceAntenna {
            get {
                return ResourceManager.GetString("ReferenceAntenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset antenna.
        /// </summary>
        public static string ResetAntenna {
            get {
                return ResourceManager.GetString("ResetAntenna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset antenna desc.
        /// </summary>
        public static string ResetAntennaDesc {
            get {
                return ResourceManager.GetString("ResetAntennaDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset success.
        /// </summary>
        public static string ResetSuccess {
            get {
                return ResourceManager.GetString("ResetSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk data format.
        /// </summary>
        public static string RtkDataFormat {
            get {
                return ResourceManager.GetString("RtkDataFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rtk wizard.
        /// </summary>
        public static string RtkWizard {
            get {
                return ResourceManager.GetString("RtkWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sbas auto connect.
        /// </summary>
        public static string SBASAutoConnect {
            get {
                return ResourceManager.GetString("SBASAutoConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Satellite based corrections.
        /// </summary>
        public static string SatelliteBasedCorrections {
            get {
                return ResourceManager.GetString("SatelliteBasedCorrections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save as attribute.
        /// </summary>
        public static string SaveAsAttribute {
            get {
                return ResourceManager.GetString("SaveAsAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save profile.
        /// </summary>
        public static string SaveProfile {
            get {
                return ResourceManager.GetString("SaveProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        public static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select coordinate system.
        /// </summary>
        public static string SelectCoordinateSystem {
            get {
                return ResourceManager.GetString("SelectCoordinateSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Mountpoint.
        /// </summary>
        public static string SelectMountpoint {
            get {
                return ResourceManager.GetString("SelectMountpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select prof type.
        /// </summary>
        public static string SelectProfType {
            get {
                return ResourceManager.GetString("SelectProfType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select radio.
        /// </summary>
        public static string SelectRadio {
            get {
                return ResourceManager.GetString("SelectRadio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select server.
        /// </summary>
        public static string SelectServer {
            get {
                return ResourceManager.GetString("SelectServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select transformation.
        /// </summary>
        public static string SelectTransformation {
            get {
                return ResourceManager.GetString("SelectTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor.
        /// </summary>
        public static string Sensor {
            get {
                return ResourceManager.GetString("Sensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor settings.
        /// </summary>
        public static string SensorSettings {
            get {
                return ResourceManager.GetString("SensorSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number.
        /// </summary>
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service type.
        /// </summary>
        public static string ServiceType {
            get {
                return ResourceManager.GetString("ServiceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set about title.
        /// </summary>
        public static string SetAboutTitle {
            get {
                return ResourceManager.GetString("SetAboutTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set antenna ht.
        /// </summary>
        public static string SetAntennaHt {
            get {
                return ResourceManager.GetString("SetAntennaHt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set antenna subtitle.
        /// </summary>
        public static string SetAntennaSubtitle {
            get {
                return ResourceManager.GetString("SetAntennaSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GNSS Antenna.
        /// </summary>
        public static string SetAntennaTitle {
            get {
                return ResourceManager.GetString("SetAntennaTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set cut off angle.
        /// </summary>
        public static string SetCutOffAngle {
            get {
                return ResourceManager.GetString("SetCutOffAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set gps title.
        /// </summary>
        public static string SetGPSTitle {
            get {
                return ResourceManager.GetString("SetGPSTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set help title.
        /// </summary>
        public static string SetHelpTitle {
            get {
                return ResourceManager.GetString("SetHelpTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setting cat system.
        /// </summary>
        public static string SettingCatSystem {
            get {
                return ResourceManager.GetString("SettingCatSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single frequency.
        /// </summary>
        public static string SingleFrequency {
            get {
                return ResourceManager.GetString("SingleFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        public static string Starting {
            get {
                return ResourceManager.GetString("Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sd-card.
        /// </summary>
        public static string StorageTypeSdCard {
            get {
                return ResourceManager.GetString("StorageTypeSdCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to usb-card.
        /// </summary>
        public static string StorageTypeUsb {
            get {
                return ResourceManager.GetString("StorageTypeUsb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription end.
        /// </summary>
        public static string SubscriptionEnd {
            get {
                return ResourceManager.GetString("SubscriptionEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch on loc access.
        /// </summary>
        public static string SwitchOnLocAccess {
            get {
                return ResourceManager.GetString("SwitchOnLocAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task timed out: {0}.
        /// </summary>
        public static string TaskTimedOut {
            get {
                return ResourceManager.GetString("TaskTimedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position offsets.
        /// </summary>
        public static string TitlePositionOffsets {
            get {
                return ResourceManager.GetString("TitlePositionOffsets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transformation.
        /// </summary>
        public static string Transformation {
            get {
                return ResourceManager.GetString("Transformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade antenna description.
        /// </summary>
        public static string UpgradeAntennaDescription {
            get {
                return ResourceManager.GetString("UpgradeAntennaDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade antenna title.
        /// </summary>
        public static string UpgradeAntennaTitle {
            get {
                return ResourceManager.GetString("UpgradeAntennaTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use unique base station.
        /// </summary>
        public static string UseUniqueBaseStation {
            get {
                return ResourceManager.GetString("UseUniqueBaseStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for connect: {0}.
        /// </summary>
        public static string WaitingForConnect {
            get {
                return ResourceManager.GetString("WaitingForConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X0.
        /// </summary>
        public static string X0 {
            get {
                return ResourceManager.GetString("X0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X rotation.
        /// </summary>
        public static string XRotation {
            get {
                return ResourceManager.GetString("XRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X translation.
        /// </summary>
        public static string XTranslation {
            get {
                return ResourceManager.GetString("XTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y0.
        /// </summary>
        public static string Y0 {
            get {
                return ResourceManager.GetString("Y0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y rotation.
        /// </summary>
        public static string YRotation {
            get {
                return ResourceManager.GetString("YRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y translation.
        /// </summary>
        public static string YTranslation {
            get {
                return ResourceManager.GetString("YTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z0.
        /// </summary>
        public static string Z0 {
            get {
                return ResourceManager.GetString("Z0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z rotation.
        /// </summary>
        public static string ZRotation {
            get {
                return ResourceManager.GetString("ZRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z translation.
        /// </summary>
        public static string ZTranslation {
            get {
                return ResourceManager.GetString("ZTranslation", resourceCulture);
            }
        }
    }
}
