/*
 * Converts spatial references between the library's object model and WKT text in .prj files, and
 * picks default geoids and datum transformations, with special grid models for the British and
 * Irish grid codes and a worldwide EGM2008 model as the fallback. On import,
 * ConvertWktToAlrinorSpatialReference reads and parses the file, and
 * ConvertToAlrinorSpatialReference builds the projected or geographic system through the datum,
 * geographic and projection helpers. It then applies any vertical system and attaches a default
 * geoid. On export, ConvertAlrinorSpatialReferenceToWkt builds WKT objects through ConvertToWkt*,
 * GetProjectionParameters and GetVerticalCoordinateSystem, then writes the text. Factories, units,
 * lookup dictionaries and a geoid cache keyed by coordinate system code are static and created on
 * first use, and names switch between space form and underscore form on the way through.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.SystemUtilities;

namespace ALRINOR.Zeno.Utilities
{
    /// <summary>
    /// Static so that SameLocation and SamePosition can act as extension methods on IPoint; every
    /// other member works on the static caches declared below, so their state lives for the whole
    /// process.
    /// </summary>
    public static class CoordUtil
    {
        #region Constant Values

        // Constant to convert degrees to radians
        private const double c_dDegreePerRadiant = 57.29577951308232; //180/PI

        /// <summary>
        /// Folder names that GetGeoidModelPath and GetGridBasedTransformationModelPath append under
        /// the application data folder; the model file names below are concatenated directly onto
        /// those paths.
        /// </summary>
        private const string GEOID_MODEL_PATH = "Geoid Models";
        private const string CSCS_MODEL_PATH = "CSCS Models";

        // Models for OSGB
        private const string CSCS_MODEL_OSGB02 = "Ostn02.csc";
        /// <summary>
        /// Grid transformation file for the British grid; GetDefaultDatumTransformation uses this
        /// file when it exists in the transformation folder and otherwise falls back to
        /// CSCS_MODEL_OSGB02.
        /// </summary>
        private const string CSCS_MODEL_OSGB15 = "OSTN15GB.csc";
        /// <summary>
        /// Geoid files for the British grid; GetDefaultGeoid takes the OSGM15 file when it exists
        /// in the geoid folder and otherwise the OSGM02 file, and GetGeoid returns null if the
        /// chosen file is missing too.
        /// </summary>
        private const string GEOID_MODEL_OSGB02 = "OSGM02GB.gem";
        private const string GEOID_MODEL_OSGB15 = "OSGM15GB.gem";

        // Models for Republic of Ireland
        private const string CSCS_MODEL_OSI = "Rep of Ireland 75.csc";
        /// <summary>
        /// The Republic of Ireland geoid file, used for both the SG26 and SG27 grid codes; there is
        /// no alternative file, so a missing file leads to the EGM2008 fallback.
        /// </summary>
        private const string GEOID_MODEL_OSI = "Rep of Ireland 1975.gem";

        // Models for North Ireland
        private const string CSCS_MODEL_OSNI = "Northern Ireland 75.csc";
        /// <summary>
        /// The only Northern Ireland geoid file; when it is absent GetDefaultGeoid falls through to
        /// the EGM2008 model.
        /// </summary>
        private const string GEOID_MODEL_OSNI = "Northern Ireland 1975.gem";

        // Names of transformation for OSNI and OSGB surveying
        private const string OSI_TRF_NAME = "OS Ireland Surveying";
        /// <summary>
        /// Names under which the grid-based transformations are looked up and, if absent, created
        /// in the datum transformation set; the lookup in GetDatumTransformation compares these
        /// names exactly and case-sensitively.
        /// </summary>
        private const string OSNI_TRF_NAME = "OS Northern Ireland Surveying";
        private const string OSGB_TRF_NAME = "OSGB 1936 Surveying";

        /// <summary>
        /// Base file name of the worldwide model; GetDefaultGeoid appends ".gem" and looks for it
        /// in the Android app's files directory, not in GetGeoidModelPath.
        /// </summary>
        public const string PREDEFINED_GEOID_MODEL = "WGS84_WorldWide_10m_EGM2008";

        // The constants used in the WKT format
        private const string WKT_UNIT_DEGREE = "Degree";
        /// <summary>
        /// Import compares these unit names case-insensitively against the WKT unit; export writes
        /// only the metre, both feet and degree names through FormatWktUnitName, so Grad and Radian
        /// are only read.
        /// </summary>
        private const string WKT_UNITS_GRAD = "Grad";
        private const string WKT_UNIT_RADIANS = "Radian";
        private const string WKT_UNIT_INT_FEET = "Foot";
        private const string WKT_UNIT_METER = "Meter";
        private const string WKT_UNIT_US_SURVEY_FEET = "Foot_US";

        // Named uesed in WKT projections
        private const string PROJ_OBLIQUE_MERCATOR_AZIMUTH_CENTER = "Hotine_Oblique_Mercator_Azimuth_Center";
        /// <summary>
        /// Projection names recognised by the Is*Projection checks (case-insensitive) on import and
        /// chosen by FormatWktProjectionName on export when the object's own name is not already
        /// one of them.
        /// </summary>
        private const string PROJ_MERCATOR = "Mercator";
        private const string PROJ_GAUSS_KRUGER = "Gauss_Kruger";
        private const string PROJ_TRANSVERSE_MERCATOR = "Transverse_Mercator";
        private const string PROJ_TRANSVERSE_MERCATOR_COMPLEX = "Transverse_Mercator_Complex";
        private const string PROJ_CASSINI = "Cassini";
        private const string PROJ_LAMBERT_CONFORMAL_CONIC = "Lambert_Conformal_Conic";
        private const string PROJ_DOUBLE_STEREOGRAPHIC = "Double_Stereographic";
        private const string PROJ_STEREOGRAPHIC = "Stereographic";
        private const string PROJ_RSO = "Rectified_Skew_Orthomorphic_Natural_Origin";

        /// <summary>
        /// Parameter names are matched case-insensitively when reading WKT and written exactly as
        /// spelled here when exporting, so both directions share one vocabulary.
        /// </summary>
        private const string PROJ_FIELD_FALSE_EASTING = "False_Easting";
        private const string PROJ_FIELD_FALSE_NORTHING = "False_Northing";
        private const string PROJ_FIELD_SCALE_FACTOR = "Scale_Factor";
        private const string PROJ_FIELD_AZIMUTH = "Azimuth";
        private const string PROJ_FIELD_LONGITUDE_OF_CENTER = "Longitude_Of_Center";
        private const string PROJ_FIELD_LATITUDE_OF_CENTER = "Latitude_Of_Center";
        private const string PROJ_FIELD_CENTRAL_MERIDIAN = "Central_Meridian";
        private const string PROJ_FIELD_LATITUDE_OF_ORIGIN = "Latitude_Of_Origin";
        private const string PROJ_FIELD_STANDARD_PARALLEL_1 = "Standard_Parallel_1";
        private const string PROJ_FIELD_STANDARD_PARALLEL_2 = "Standard_Parallel_2";
        private const string PROJ_FIELD_XY_PLANE_ROT = "XY_Plane_Rotation";

        // Names used for vertical coordinate systems
        private const string VCRDSYS_FIELD_DIRECTION = "Direction";
        /// <summary>
        /// Vertical_Shift carries the average geoid separation in the vertical unit; Direction is
        /// always written as "1.0" by GetVerticalCoordinateSystem and is never read back.
        /// </summary>
        private const string VCRDSYS_FIELD_VERTICAL_SHIFT = "Vertical_Shift";

        #endregion Constant Values

        #region Private Members

        /// <summary>
        /// Every public conversion method catches exceptions, logs them here and returns null or
        /// false, so callers see failures only through the log and the return value.
        /// </summary>
        static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Predefined ScalarReference objects
        private static IScalarReference m_unitIntFeet;       // International feet
        /// <summary>
        /// The four unit fields stay null until the matching property (UnitFeet, UnitSurveyFeet,
        /// UnitMeter, UnitDegrees) is first read; always go through those properties, never the
        /// fields.
        /// </summary>
        private static IScalarReference m_unitSurveyFeet;    // US Survey feet
        private static IScalarReference m_unitMeters;       // meters
        private static IScalarReference m_unitDegrees;       // degree

        /// <summary>
        /// Built once by GetGeographicCoordinateSystemForWGS84 with the default geoid already
        /// attached, then returned to every later caller as the same object.
        /// </summary>
        private static ISpatialReference m_SpatialRefWGS84;
        /// <summary>
        /// Maps names of the factory's predefined datums to datum objects; filled on the first
        /// ConvertToAlrinorDatum call and used only to copy a known code onto an imported datum of
        /// the same name.
        /// </summary>
        private static Dictionary<String, IDatum> m_dictDatums;
        /// <summary>
        /// Both factories are created on first access through the ScalarReferenceFactory and
        /// SpatialReferenceFactory properties and then reused.
        /// </summary>
        private static IScalarReferenceFactory m_scalarRefFactory;
        private static ISpatialReferenceFactory m_spatialRefFactory;
        /// <summary>
        /// Predefined ellipsoids by name, filled like the datum dictionary and used the same way to
        /// copy codes onto imported ellipsoids.
        /// </summary>
        private static Dictionary<string, IEllipsoid> m_dictEllipsoids;

        // List of projections which are not supported
        private static List<string> m_lstUnsupportedProjections;

        // Dictionary with puchcached geoid models
        private static Dictionary<int, IGeoid> m_dicPredefinedGeoids = new Dictionary<int, IGeoid>();

        #endregion Private Members

        #region Public Methods

        /// <summary>
        /// Checks whether to points have the same location.
        /// </summary>
        /// <param name="pt1">The first point.</param>
        /// <param name="pt2">The second point.</param>
        /// <param name="dTol">The tolerance to be used.</param>
        /// <returns><see langword="true"/> when the two points have the same X and Y values, <see langword="false"/> otherwise.</returns>
        public static bool SameLocation(this IPoint pt1, IPoint pt2, double dTol = 1e-10)
        {
            // Reference equality for interface types, so two nulls or the same instance count as
            // the same location before any coordinate is read.
            if (pt1 == pt2)
                return true;
            // Exactly one side is null here, since both being null was caught above.
            if (pt1 == null || pt2 == null)
                return false;

            // Inclusive box test with half-width dTol on X and Y; Z is ignored. With pt2.X = 1.0
            // and the default 1e-10, pt1.X = 1.00000000005 passes. A negative dTol makes the range
            // empty, and a NaN coordinate fails every comparison, so both give false.
            return
                pt1.X >= pt2.X - dTol && pt1.X <= pt2.X + dTol &&
                pt1.Y >= pt2.Y - dTol && pt1.Y <= pt2.Y + dTol;
        }

        /// <summary>
        /// Checks whether to points have the same position.
        /// Additionally to SameLocation also the availability of a z value and z values are checked.
        /// </summary>
        /// <param name="pt1">The first point.</param>
        /// <param name="pt2">The second point.</param>
        /// <param name="dTol">The tolerance to be used.</param>
        /// <returns><see langword="true"/> when the two points have the same X, Y and Z values, <see langword="false"/> otherwise.</returns>
        public static bool SamePosition(this IPoint pt1, IPoint pt2, double dTol = 1e-10)
        {
            // Same null and identity handling as SameLocation.
            if (pt1 == pt2)
                return true;
            if (pt1 == null || pt2 == null)
                return false;

            // Points of different Type never match, even if all three coordinates agree, so a
            // point with Z and one without are always different positions.
            if (pt1.Type != pt2.Type)
                return false;

            // The same inclusive tolerance box as SameLocation, extended to Z.
            return
                pt1.X >= pt2.X - dTol && pt1.X <= pt2.X + dTol &&
                pt1.Y >= pt2.Y - dTol && pt1.Y <= pt2.Y + dTol &&
                pt1.Z >= pt2.Z - dTol && pt1.Z <= pt2.Z + dTol;
        }

        /// <summary>
        /// Check whether the specifed spatial reference has a predefined geoid asigned. Currently only WGS84
        /// is supported.
        /// </summary>
        /// <param name="spatialRef">The spatial reference.</param>
        /// <returns></returns>
        public static bool HasPredefinedGeoid(ISpatialReference spatialRef)
        {
            // Any failure, including a null spatialRef or a null datum, is logged below and yields
            // false.
            try
            {
                // Stays null unless the datum carries a geoid, so a datum without one skips the
                // lookup and returns false.
                IGeoid geoid = null;

                // Check whether the spatial reference has a geoid assigned currently only WGS84 is supported
                if (spatialRef.Datum.Geoid != null)
                {
                    // Get the default geoid
                    geoid = GetDefaultGeoid(GetGeographicCoordinateSystemForWGS84());
                }

                // The datum's geoid counts as predefined when it equals, via IClone.IsEqual, the
                // geoid that GetDefaultGeoid chooses for the cached WGS84 geographic system.
                if ((geoid != null) && geoid.QueryInterface<IClone>().IsEqual(spatialRef.Datum.Geoid.QueryInterface<IClone>()))
                    return true;
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the method then reports false.
                log.Error(ex);
            }

            // Reached for a datum with no geoid, an unequal geoid, or after an exception.
            return false;
        }

        /// <summary>
        /// Gets the default geoid for a spatial reference. The default geoid will be found for
        /// surveys based on the Ordnance Survey grid (OSGB), Great Britain and Northern Ireland (Republic of Ireland).
        /// For all other spatial references the worldwide EGM2008 geoid will be used.
        /// <para>Normally the geoidmodels are store in the path GetGeoidModelPath()</para> 
        /// </summary>
        /// <param name="spatialRef">The spatial reference the geoid should be found for.</param>
        /// <returns>The default geoid for the spatial reference or <see langword="null"/>, <br />
        /// when it does not exists.</returns>
        public static IGeoid GetDefaultGeoid(ISpatialReference spatialRef)
        {
            // The result is null only if an exception occurs before the fallback creates the
            // EGM2008 geoid.
            IGeoid geoid = null;
            // A null spatialRef throws at the switch, is logged, and null is returned.
            try
            {
                // First of all check whether we have a spatial reference for a survey based on the 
                // Ordnance Survey grid (OSGB) and Great Britain. Use the geoid model OSGM15GB.gem
                // or OSGM02GB.gem in this case.
                switch (spatialRef.Code)
                {
                    // Each grid case asks GetGeoid, which returns null when the model file is
                    // missing; a null here lets the EGM2008 fallback below take over.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_British_National_Grid:
                        // Only the existence of the OSGM15 file decides between the two models; if
                        // OSGM02 is also missing, GetGeoid returns null and the worldwide model is
                        // used.
                        if (File.Exists(string.Format("{0}{1}", GetGeoidModelPath(), GEOID_MODEL_OSGB15)))
                        {
                            geoid = GetGeoid(spatialRef.Code, GEOID_MODEL_OSGB15);
                        }
                        else
                        {
                            geoid = GetGeoid(spatialRef.Code, GEOID_MODEL_OSGB02);
                        }
                        break;
                    // The Irish National Grid code maps to the Northern Ireland model.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_Irish_National_Grid:
                        // Now check whether we have a spatial reference for a survey based on the 
                        // Ordnance Survey grid (OSGB) and Northern Ireland. Use the geoid model 
                        // Northern Ireland 1975.gem in this case.
                        geoid = GetGeoid(spatialRef.Code, GEOID_MODEL_OSNI);
                        break;
                    // Both SG26 and SG27 codes share the Republic of Ireland model and its cache
                    // entry in GetGeoid is keyed by the code, so each code gets its own cached
                    // geoid object.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_IrishGridSG26:
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_IrishGridSG27:
                        // Now check whether we have a spatial reference for a survey based on the 
                        // Ordnance Survey grid (OSGB) and Republic of Ireland. Use the geoid model
                        // Rep of Ireland 1975.gem in this case.
                        geoid = GetGeoid(spatialRef.Code, GEOID_MODEL_OSI);
                        break;
                }

                // Default geoid model
                if ((geoid == null) && !m_dicPredefinedGeoids.TryGetValue(4326, out geoid))
                {
                    // Create a geoid model
                    IGeoidModel geoidModel = new AlrinorGeoidModelClass();
                    // Reached only when no grid model was found and key 4326 is not cached yet; on
                    // a cache hit TryGetValue has already put the stored geoid into the variable.
                    // The dataset lives in the app's files directory and its existence is not
                    // checked here.
                    geoidModel.Dataset = Android.App.Application.Context.FilesDir.Path + Path.DirectorySeparatorChar + PREDEFINED_GEOID_MODEL + ".gem";

                    // A new geoid defined from the model under the fixed name "EGM2008".
                    geoid = new GeoidClass();
                    geoid.DefineEx("EGM2008", geoidModel);
                    // Stored under key 4326 in the same dictionary GetGeoid uses, so every spatial
                    // reference that hits this fallback shares one geoid object after the first
                    // call.
                    m_dicPredefinedGeoids.Add(4326, geoid);
                }
            }
            catch (Exception ex)
            {
                // Failures while reading files or defining the model are logged; the current value
                // of geoid, possibly null, is still returned.
                log.Error(ex);
            }
            // For a grid code with its model present this is the cached grid geoid; otherwise it
            // is the shared EGM2008 geoid or null after an exception.
            return geoid;
        }

        /// <summary>
        /// Get the default datum transformation as a grid based transformation for OSGB, Republic of Ireland 
        /// and Northern Ireland. For other spatial references a standard Bursa Wolf transformation will be return.
        /// <para>Normally the grid based models are store in the path GetGridBasedTransformationModelPath()</para> 
        /// </summary>
        /// <param name="spatialRef">The spatial reference the transformation should be found for.</param>
        /// <returns>The default datum transformation.</returns>
        public static IDatumTransformation GetDefaultDatumTransformation(ISpatialReference spatialRef)
        {
            // Stays null if an exception is thrown, so callers must handle a null transformation.
            IDatumTransformation trf = null;
            try
            {
                // Read once so a null spatialRef fails here and lands in the catch.
                int code = spatialRef.Code;

                switch (code)
                {
                    // The three grid cases delegate to GetDatumTransformation, which creates a
                    // named grid transformation when its CSCS file exists and otherwise returns
                    // the set's default toward WGS84.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_British_National_Grid:
                        // Get grid based transformation for OSGB
                        if (File.Exists(string.Format("{0}{1}", GetGridBasedTransformationModelPath(), CSCS_MODEL_OSGB15)))
                        {
                            // The OSTN15 file is preferred when present in the transformation
                            // folder; otherwise the OSTN02 name is passed and
                            // GetDatumTransformation checks that file itself.
                            trf = GetDatumTransformation(spatialRef,
                                                        OSGB_TRF_NAME,
                                                        CSCS_MODEL_OSGB15);
                        }
                        else
                        {
                            trf = GetDatumTransformation(spatialRef,
                                                        OSGB_TRF_NAME,
                                                        CSCS_MODEL_OSGB02);
                        }
                        break;
                    // Irish National Grid code pairs with the Northern Ireland CSCS file and
                    // transformation name.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_Irish_National_Grid:
                        // Get grid based transformation for OS Northern Ireland
                        trf = GetDatumTransformation(spatialRef,
                                                        OSNI_TRF_NAME,
                                                        CSCS_MODEL_OSNI);
                        break;
                    // SG26 and SG27 share the Republic of Ireland file and transformation name.
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_IrishGridSG26:
                    case (int)alrinorProjectedCoordinateSystemCode.alrinorProjCS_IrishGridSG27:
                        // Get grid based transformation for OS Republic of Ireland
                        trf = GetDatumTransformation(spatialRef,
                                                        OSI_TRF_NAME,
                                                        CSCS_MODEL_OSI);
                        break;
                    // All other codes use whatever the datum's transformation set already holds as
                    // default toward WGS84.
                    default:
                        // Create the Bursa Wolf Transformation instead of the grid based transformation
                        ISpatialReferenceFactory factory = new SpatialReferenceFactoryClass();
                        // A new factory is created for each call here instead of the cached
                        // SpatialReferenceFactory property.
                        IDatumTransformationSet set = factory.GetDatumTransformationSet(spatialRef.Datum);
                        // May return null if the set has no default toward the WGS84 datum.
                        trf = set.GetDefaultDatumTransformation(factory.GetDatumByType((int)alrinorDatumType.alrinorDatumWGS1984));
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // Null after an exception or when no default transformation exists.
            return trf;
        }

        /// <summary>
        /// Return the path to the geoid models.
        /// </summary>
        /// <returns>The path to the geoid model.</returns>
        public static string GetGeoidModelPath()
        {
            // Normalised to end with a separator so the fixed subfolder can be appended without
            // doubling or missing one.
            string basePath = SysUtil.ApplicationDataFolder;
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // The result ends with a separator, so callers append a bare file name; for a base of
            // "/data" the result is "/data/<subfolder>/Geoid Models/".
            return string.Format("{0}Alrinor Valleren{1}{2}{1}", basePath, Path.DirectorySeparatorChar, GEOID_MODEL_PATH);
        }

        /// <summary>
        /// Return the path to the grid based transformation models. 
        /// </summary>
        /// <returns>The path to the grid based geoid model.</returns>
        public static string GetGridBasedTransformationModelPath()
        {
            // Same separator normalisation as GetGeoidModelPath.
            string basePath = SysUtil.ApplicationDataFolder;
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // Built like the geoid path but ending in the CSCS folder, again with a trailing
            // separator for direct file name concatenation.
            return string.Format("{0}Alrinor Valleren{1}{2}{1}", basePath, Path.DirectorySeparatorChar, CSCS_MODEL_PATH);
        }

        /// <summary>
        /// This method will return a spatial reference for a geographic coordinate system base on the WGS84 datum.
        /// </summary>
        /// <returns>The geographic coordinate system for the WGS84 datum.</returns>
        public static ISpatialReference GetGeographicCoordinateSystemForWGS84()
        {
            // Lazily built once; later calls return the same object, including any changes callers
            // make to it.
            if (m_SpatialRefWGS84 == null)
            {
                // Built from the factory's predefined WGS84 datum, so the datum object may be
                // shared with other users of the factory.
                m_SpatialRefWGS84 = SpatialReferenceFactory.CreateGeographicCoordinateSystem("WGS 1984",
                    SpatialReferenceFactory.GetDatumByType((int)alrinorDatumType.alrinorDatumWGS1984));

                ((IVerticalDatum)m_SpatialRefWGS84.Datum).Geoid = GetDefaultGeoid(m_SpatialRefWGS84);
            }

            // The geoid has been attached before the first return, so callers always see a datum
            // with its default geoid set, or null if that lookup failed.
            return m_SpatialRefWGS84;
        }

        /// <summary>
        /// This method returns a transverse mercator projected coordinate system based on the geographic coordinate system.
        /// </summary>
        /// <param name="geographicCrdSys">The geographic coordinate system.</param>
        /// <param name="dLon">center longitude.</param>
        /// <param name="dLat">center latitude.</param>
        /// <returns>The projected coordinate system centered at (longitude, latitude). Return null for invalid parameters.</returns>
        public static ISpatialReference GetProjectedCoordinateSystem(ISpatialReference geographicCrdSys, double dLon, double dLat)
        {
            // cast<...>.obj is relied on to give null for a non-geographic input, which the next
            // check turns into a null result.
            IGeographicCoordinateSystem gcs = cast<IGeographicCoordinateSystem>.obj(geographicCrdSys);
            // NaN for either centre value also yields null rather than a projection with undefined
            // parameters.
            if (gcs == null || double.IsNaN(dLon) || double.IsNaN(dLat))
                return null;

            // Uses the cached factory; the cast assumes the factory returns a transverse Mercator
            // object for this type.
            ITransverseMercatorProjection projTM = (ITransverseMercatorProjection)SpatialReferenceFactory.CreateProjection((int)alrinorProjectionType.alrinorTransverseMercatorProjection);
            // Fixed false origin of 600000 east and 200000 north for every projection this method
            // creates.
            projTM.FalseEasting = 600000;
            projTM.FalseNorthing = 200000;
            // dLon and dLat are taken in radians and multiplied by 180/π to give degrees, for
            // example 0.05 rad becomes 2.864788975654116°.
            projTM.CentralMeridian = dLon * c_dDegreePerRadiant;
            projTM.LatitudeOfOrigin = dLat * c_dDegreePerRadiant;

            // The projected system is named "TM" and wraps the given geographic system unchanged.
            return SpatialReferenceFactory.CreateProjectedCoordinateSystem("TM",
                projTM, gcs);
        }

        /// <summary>
        /// This method return a spatial reference which has already been converted from the WKT text loaded from the prj file.
        /// </summary>
        /// <param name="strPrjFilePath">The path to the .prj file.</param>
        /// <returns>the converted spatial reference.</returns>
        public static ISpatialReference ConvertWktToAlrinorSpatialReference(string strPrjFilePath)
        {
            // Returned as null when the file holds no projected or geographic system or an error
            // occurs before one is built.
            ISpatialReference spatialRef = null;
            try
            {
                // Missing or unreadable files throw from the reader and are logged by the catch
                // below.
                String strWkt = "";
                using (StreamReader reader = new StreamReader(strPrjFilePath))
                {
                    strWkt = reader.ReadToEnd();
                    reader.Close();
                }

                // Convert the WKT to alrinor spatial references. We asume that we have only a
                // projected or geographic coordinate system with a vertical coordinate system
                List<IWellKnowText> pWktObjs = WellKnownTextParser.Parse(strWkt);
                // Objects are handled in file order, so a vertical system is applied only if a
                // horizontal system came before it; a later horizontal system replaces the earlier
                // result.
                foreach (IWellKnowText pWktObj in pWktObjs)
                {
                    // Either kind is converted by ConvertToAlrinorSpatialReference, which throws
                    // for unsupported projections or units.
                    if ((pWktObj is WktProjectedCoordinateSystem) || (pWktObj is WktGeographicCoordinateSystem))
                    {
                        // Convert the WKT geographic coordinate system to a Alrinor spatial reference
                        spatialRef = ConvertToAlrinorSpatialReference(pWktObj);
                    }
                    else if ((pWktObj is WktVerticalCoordinateSystem) && (spatialRef != null))
                    {
                        // The vertical system both sets a geoid separation and decides the Z unit
                        // of the horizontal system built above.
                        WktVerticalCoordinateSystem verticalCS = (WktVerticalCoordinateSystem)pWktObj;
                        IGeoid shiftedGeoid = null;
                        // Only the first Vertical_Shift parameter is used; the loop stops there in
                        // every case.
                        foreach (WktParameter wktParam in verticalCS.Parameters)
                        {
                            // Name match is case-insensitive.
                            if (String.Compare(wktParam.Name, VCRDSYS_FIELD_VERTICAL_SHIFT, true) == 0)
                            {
                                // Parsed with the invariant culture so a "." decimal separator
                                // works in every locale; a malformed value throws and is logged.
                                double geoidSeparation = double.Parse(wktParam.Value, CultureInfo.InvariantCulture); 
                                // A zero shift leaves the datum's geoid untouched, which later
                                // lets the default geoid be assigned.
                                if (geoidSeparation == 0)
                                {
                                    break;
                                }

                                // Create a dummy geoid with the average geoid separation
                                IDatum datum = spatialRef.Datum;
                                // ConvertToAlrinorDatum leaves the geoid null, so a fresh geoid is
                                // created here to hold the average separation.
                                if (datum.Geoid == null)
                                {
                                    ((IVerticalDatum)datum).Geoid = new GeoidClass();
                                }

                                // Stored in the vertical unit for now; it is converted to metres
                                // once the unit is known below.
                                datum.Geoid.AverageGeoidSeparation = geoidSeparation;
                                // Remembered so the unit conversion below touches only a geoid
                                // that this file actually set.
                                shiftedGeoid = datum.Geoid;
                                break;
                            }
                        }

                        // Get the vertical cs unit
                        IScalarReference verticalCsUnit = null;
                        // The unit decides both the Z unit and how the shift is converted, so only
                        // metres, US survey feet and international feet are accepted.
                        string strUnitName = verticalCS.Unit.Name;
                        // Names are compared case-insensitively against the WKT unit constants.
                        if (String.Compare(WKT_UNIT_METER, strUnitName, true) == 0)
                        {
                            verticalCsUnit = UnitMeter;
                        }
                        else if (String.Compare(WKT_UNIT_US_SURVEY_FEET, strUnitName, true) == 0)
                        {
                            verticalCsUnit = UnitSurveyFeet;
                        }
                        else if (String.Compare(WKT_UNIT_INT_FEET, strUnitName, true) == 0)
                        {
                            verticalCsUnit = UnitFeet;
                        }
                        else
                        {
                            // Throwing here ends the import; the catch logs it and returns the
                            // horizontal system built so far, without the default geoid step.
                            throw new Exception("Unit not supported: " + strUnitName);
                        }

                        // The shift is given in the vertical unit, the geoid holds metres
                        if ((shiftedGeoid != null) && (verticalCsUnit != UnitMeter))
                        {
                            // Converts from the vertical unit to metres, for example a shift of 10
                            // in international feet becomes 3.048; in metres no conversion is
                            // needed.
                            shiftedGeoid.AverageGeoidSeparation = verticalCsUnit.Convert(shiftedGeoid.AverageGeoidSeparation, UnitMeter);
                        }

                        // Set the z unit of the spatialRef
                        IProjectedCoordinateSystem projCs = cast<IProjectedCoordinateSystem>.obj(spatialRef);
                        // The Z unit is set on whichever interface the result supports; a
                        // reference that is neither keeps its Z unit.
                        if (projCs != null)
                        {
                            projCs.ZUnit_2 = verticalCsUnit;
                        }
                        else
                        {
                            // Geographic systems get the same Z unit treatment as projected ones.
                            IGeographicCoordinateSystem geogCrdSys = cast<IGeographicCoordinateSystem>.obj(spatialRef);
                            if (geogCrdSys != null)
                            {
                                geogCrdSys.ZUnit_2 = verticalCsUnit;
                            }
                        }
                    }
                }

                // Assign the geoid, the wkt doesn't support these information ...
                if ((spatialRef != null) && (spatialRef.Datum.Geoid == null))
                {
                    ((IVerticalDatum)spatialRef.Datum).Geoid = GetDefaultGeoid(spatialRef);
                }
            }
            catch (Exception ex)
            {
                // Parsing, file and unit errors are logged; the method does not rethrow.
                log.Error(ex);
            }
            // May be a partly built reference if an error occurred after the horizontal system was
            // converted.
            return spatialRef;
        }

        /// <summary>
        /// This method converts from the alrinor spatial reference to WKT string which will be saved to the prj file.
        /// </summary>
        /// <param name="spatialReference">The spatial reference to be converted.</param>
        /// <param name="strPrjFilePath">The path to the .prj file.</param>
        /// <returns><see langword="true"/> when the WKT string has been written to the prj file, <see langword="false"/> otherwise.</returns>
        public static bool ConvertAlrinorSpatialReferenceToWkt(ISpatialReference spatialReference, string strPrjFilePath)
        {
            // Any failure below is logged and reported as false.
            try
            {
                // Stays empty when the reference is neither projected nor geographic, which leads
                // to the false return below.
                string wkt = "";
                // always overwrite the existing file
                if (File.Exists(strPrjFilePath))
                {
                    // The old file is removed before conversion, so any later failure leaves no
                    // .prj file at that path.
                    File.Delete(strPrjFilePath);
                }

                // Check the wkt export for projected or geographic coordinate system
                if (trycast<IProjectedCoordinateSystem>.obj(spatialReference))
                {
                    // Checked first, so a reference implementing both interfaces is written as
                    // projected.
                    IProjectedCoordinateSystem projCoordSys = (IProjectedCoordinateSystem)spatialReference;
                    // Converted to underscore form first so it can be compared with the underscore
                    // names in the unsupported list.
                    string prjName = FormatWktPCSName(projCoordSys.Name);
                    // The list holds underscore names. The Alrinor name is therefore converted to
                    // WKT form before the lookup, whereas the import side checks the WKT name
                    // directly.
                    if (UnsupportedProjections.Contains(prjName))
                    {
                        throw new Exception("Projection not supported: " + prjName);
                    }
                    // The projected export includes its own geographic system and, when needed, a
                    // vertical system.
                    wkt = ConvertToWktProjectedCoordSystem(projCoordSys).ToWkt();
                }
                else if (trycast<IGeographicCoordinateSystem>.obj(spatialReference))
                {
                    // false means the vertical system is written here, since no projected system
                    // will carry it.
                    wkt = ConvertToWktGeographicCoordSystem((IGeographicCoordinateSystem)spatialReference, false).ToWkt();
                }

                // No file is created when there was nothing to write.
                if (String.IsNullOrEmpty(wkt))
                    return false;

                // File.Create makes a new file; the WKT text is written as one line.
                using (FileStream fs = File.Create(strPrjFilePath))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(wkt);
                        sw.Close();
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors during deletion, conversion or writing all end here.
                log.Error(ex);
                return false;
            }
            // Only reached after the text has been written and the streams closed.
            return true;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Names of projected systems refused in both directions; the list is built on first access
        /// and List.Contains compares them case-sensitively.
        /// </summary>
        private static List<string> UnsupportedProjections
        {
            get
            {
                // Filled once and then reused for every later check.
                if (m_lstUnsupportedProjections == null)
                {
                    m_lstUnsupportedProjections = new List<string>();
                    // Entries are in WKT underscore form, matching both the raw import name and
                    // FormatWktPCSName's export form.
                    m_lstUnsupportedProjections.Add("Rassadiran_Nakhl_e_Taqi");
                    m_lstUnsupportedProjections.Add("Bern_1898_Bern_LV03C");
                    m_lstUnsupportedProjections.Add("CH1903_LV03");
                    m_lstUnsupportedProjections.Add("CH1903+_LV95");
                    m_lstUnsupportedProjections.Add("Hungarian_1972_Egyseges_Orszagos_Vetuleti");
                    m_lstUnsupportedProjections.Add("NAD_1927_Michigan_GeoRef_Meters");
                    m_lstUnsupportedProjections.Add("NAD_1927_Michigan_GeoRef_Feet_US");
                    m_lstUnsupportedProjections.Add("NAD_1983_HARN_Michigan_GeoRef_Meters");
                    m_lstUnsupportedProjections.Add("NAD_1983_Michigan_GeoRef_Meters");
                    m_lstUnsupportedProjections.Add("NAD_1983_Michigan_GeoRef_Feet_US");
                    m_lstUnsupportedProjections.Add("Batavia_NEIEZ");
                    m_lstUnsupportedProjections.Add("Gunung_Segara_NEIEZ");
                    m_lstUnsupportedProjections.Add("Makassar_NEIEZ");
                    m_lstUnsupportedProjections.Add("RD_New");
                    m_lstUnsupportedProjections.Add("RD_Old");
                    m_lstUnsupportedProjections.Add("GD_1949_New_Zealand_Map_Grid");
                }
                return m_lstUnsupportedProjections;
            }
        }

        /// <summary>
        /// Metres unit fetched from the scalar factory on first use, then cached; other code
        /// compares against it by reference and by Code.
        /// </summary>
        private static IScalarReference UnitMeter
        {
            get
            {
                // Created only once, so reference comparisons such as verticalCsUnit != UnitMeter
                // work against this instance.
                if (m_unitMeters == null)
                {
                    m_unitMeters = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);
                }
                return m_unitMeters;
            }
        }

        /// <summary>
        /// Degrees unit, cached like UnitMeter; projection angles are stored in degrees and
        /// converted to or from the geographic system's unit.
        /// </summary>
        private static IScalarReference UnitDegrees
        {
            get
            {
                if (m_unitDegrees == null)
                {
                    m_unitDegrees = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitDegrees);
                }
                return m_unitDegrees;
            }
        }

        /// <summary>
        /// International feet unit, cached on first use.
        /// </summary>
        private static IScalarReference UnitFeet
        {
            get
            {
                if (m_unitIntFeet == null)
                {
                    m_unitIntFeet = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitInternationalFeet);
                }
                return m_unitIntFeet;
            }
        }

        /// <summary>
        /// US survey feet unit, cached on first use.
        /// </summary>
        private static IScalarReference UnitSurveyFeet
        {
            get
            {
                if (m_unitSurveyFeet == null)
                {
                    m_unitSurveyFeet = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitUSSurveyFeet);
                }
                return m_unitSurveyFeet;
            }
        }

        /// <summary>
        /// Shared factory used by the import and WKT helpers; GetDefaultDatumTransformation and
        /// GetDatumTransformation create their own factories instead.
        /// </summary>
        private static ISpatialReferenceFactory SpatialReferenceFactory
        {
            get
            {
                if (m_spatialRefFactory == null)
                {
                    m_spatialRefFactory = new SpatialReferenceFactoryClass();
                }
                return m_spatialRefFactory;
            }
        }

        /// <summary>
        /// Shared scalar factory from which all cached units are obtained.
        /// </summary>
        private static IScalarReferenceFactory ScalarReferenceFactory
        {
            get
            {
                if (m_scalarRefFactory == null)
                {
                    m_scalarRefFactory = new ScalarReferenceFactoryClass();
                }
                return m_scalarRefFactory;
            }
        }

        /// <summary>
        /// Returns a cached or newly created geoid for a grid code, or null when the model file
        /// does not exist in the geoid folder.
        /// </summary>
        private static IGeoid GetGeoid(int nSpatialRefCode, string strGeoidFile)
        {
            IGeoid geoid = null;
            // GetGeoidModelPath already ends in a separator, so a plain concatenation forms the
            // full path.
            string filename = string.Format("{0}{1}", GetGeoidModelPath(), strGeoidFile);

            // The file check runs first, so a missing file returns null even if a geoid for this
            // code was cached earlier; on a cache hit TryGetValue fills geoid and nothing is
            // created.
            if (File.Exists(filename) && !m_dicPredefinedGeoids.TryGetValue(nSpatialRefCode, out geoid))
            {
                // Create a geoid model
                IGeoidModel geoidModel = new AlrinorGeoidModelClass();
                // The dataset is the full path of the model file.
                geoidModel.Dataset = filename;

                geoid = new GeoidClass();
                // The geoid takes the model's own name, unlike the fixed "EGM2008" name of the
                // fallback.
                geoid.DefineEx(geoidModel.Name, geoidModel);
                // Keyed by spatial reference code, so each grid code keeps one geoid for the rest
                // of the process.
                m_dicPredefinedGeoids.Add(nSpatialRefCode, geoid);
            }
            return geoid;
        }

        /// <summary>
        /// Finds or creates a named grid-based transformation from WGS84 to the reference's datum,
        /// or returns the set's default toward WGS84.
        /// </summary>
        private static IDatumTransformation GetDatumTransformation(ISpatialReference spatialRef, string strTrfName, string strCSCFile)
        {
            // A new factory per call, so the transformation set is fetched fresh each time.
            ISpatialReferenceFactory factory = new SpatialReferenceFactoryClass();
            IDatumTransformationSet set = factory.GetDatumTransformationSet(spatialRef.Datum);

            // The CSCS folder path already ends in a separator.
            string crdsysFilePath = string.Format("{0}{1}", GetGridBasedTransformationModelPath(), strCSCFile);
            // Without the grid file nothing is created and the set's default toward WGS84 is
            // returned.
            if (File.Exists(crdsysFilePath))
            {
                IDatumTransformation trf = null;
                IEnumDatumTransformation enumTrf = set.GetDatumTransformations();
                // Walks the set until a transformation with exactly this name appears or the
                // enumerator returns null.
                do
                {
                    trf = enumTrf.Next();

                } while ((trf != null) && (trf.Name != strTrfName));

                // Only a missing name leads to creation; an existing entry falls through to the
                // final return.
                if (trf == null)
                {
                    // Create the transformation
                    trf = (IDatumTransformation)new BursaWolfTransformationClass();

                    // The name is what the lookup above matches on later calls.
                    trf.Name = strTrfName;
                    // Datum1 is WGS84 and Datum2 the grid's datum, applied in the forward
                    // direction.
                    trf.Datum1 = factory.GetDatumByType((int)alrinorDatumType.alrinorDatumWGS1984);
                    trf.Datum2 = spatialRef.Datum;
                    trf.TransformationDirection = alrinorTransformationDirection.alrinorTransformForward;
                    // The transformation object is cast to IGridBasedTransformation to attach the
                    // CSCS grid model.
                    IGridBasedTransformationModel gridTransformationModel = new AlrinorCSCSModelClass();
                    gridTransformationModel.Dataset = crdsysFilePath;
                    ((IGridBasedTransformation)trf).Model = gridTransformationModel;

                    // Save the new transformation to the set and set it as the datum transformation
                    set.SaveDatumTransformation(trf);
                    // Saved and made default, so later calls find it by name and the default
                    // lookup below returns it.
                    set.SetDefaultDatumTransformation(trf);

                    return trf;
                }
            }
            // Reached when the grid file is missing or a transformation of this name already
            // exists; the result may be null if the set has no default.
            return set.GetDefaultDatumTransformation(factory.GetDatumByType((int)alrinorDatumType.alrinorDatumWGS1984));
        }

        /// <summary>
        /// Convert between the Alrinor spatial reference and the WKT spatial reference system. The method uses the <br />
        /// helper function ConvertToAlrinorGeogCrdSys and ConvertToAlrinorProjection.
        /// </summary>
        /// <param name="coordinateSystem">The WKT spatial reference.</param>
        /// <returns>The alrinor spatial reference.</returns>
        private static ISpatialReference ConvertToAlrinorSpatialReference(IWellKnowText coordinateSystem)
        {
            // Stays null for any WKT object that is neither projected nor geographic.
            ISpatialReference spatialRef = null;

            // Projected systems build their geographic part in place, then set units and the
            // projection.
            if (coordinateSystem is WktProjectedCoordinateSystem)
            {
                // Convert the WKT projected coordinate system to a Alrinor spatial reference
                WktProjectedCoordinateSystem wktPCS = coordinateSystem as WktProjectedCoordinateSystem;

                // Unsupported names are checked as they appear in the WKT, before any object is
                // built, and raise an exception.
                if (UnsupportedProjections.Contains(wktPCS.Name))
                {
                    throw new Exception("Projection not supported: " + wktPCS.Name);
                }

                // A new projected system whose geographic part is filled in place below.
                IProjectedCoordinateSystem alrinorProjCS = new ProjectedCoordinateSystemClass();
                // Underscores become spaces, for example "British_National_Grid" becomes "British
                // National Grid".
                alrinorProjCS.Name = FormatPCSName(wktPCS.Name);

                // The projected system's own geographic object is passed by ref and edited in
                // place.
                IGeographicCoordinateSystem alrinorGeoCs = alrinorProjCS.GeographicCoordinateSystem;
                // Must run before the projection conversion, which reads the geographic system's
                // angular unit.
                ConvertToAlrinorGeogCrdSys(wktPCS.GeographicCoordinateSystem, ref alrinorGeoCs);

                // A meter unit keeps the projected system's default XY and Z units; feet units
                // replace both; anything else throws.
                string linearUnit = wktPCS.Unit.Name;
                if (String.Compare(WKT_UNIT_METER, linearUnit, true) != 0)
                {
                    // Set the default xy and z unit of the projected cs to the unit
                    if (String.Compare(WKT_UNIT_US_SURVEY_FEET, linearUnit, true) == 0)
                    {
                        // Both XY and Z units follow the linear unit, so heights are read in the
                        // same unit as coordinates unless a vertical system later overrides Z.
                        alrinorProjCS.ZUnit_2 = UnitSurveyFeet;
                        alrinorProjCS.XYUnit_2 = UnitSurveyFeet;
                    }
                    else if (String.Compare(WKT_UNIT_INT_FEET, linearUnit, true) == 0)
                    {
                        alrinorProjCS.ZUnit_2 = UnitFeet;
                        alrinorProjCS.XYUnit_2 = UnitFeet;
                    }
                    else
                    {
                        // Unknown linear units abort the import through the caller's catch.
                        throw new Exception("Unit not supported: " + linearUnit);
                    }
                }
                // Passes the units just set, so projection parameters are converted from the
                // file's units into metres and degrees.
                IProjection projection =
                    ConvertToAlrinorProjection(wktPCS, alrinorProjCS.XYUnit, alrinorGeoCs.XYUnit);
                alrinorProjCS.Projection = projection;

                spatialRef = (ISpatialReference)alrinorProjCS;
            }
            else if (coordinateSystem is WktGeographicCoordinateSystem)
            {
                // Geographic systems are built from scratch rather than from a projected system's
                // part.
                WktGeographicCoordinateSystem wktGCS = coordinateSystem as WktGeographicCoordinateSystem;

                // Convert the WKT geographic coordinate system to a Alrinor spatial reference
                IGeographicCoordinateSystem alrinorGcs = new GeographicCoordinateSystemClass();
                // Fills name, prime meridian, datum and angular unit in place.
                ConvertToAlrinorGeogCrdSys(wktGCS, ref alrinorGcs);
                // Geographic imports always start with a metre Z unit, which a following vertical
                // system can change.
                alrinorGcs.ZUnit_2 = UnitMeter;
                spatialRef = (ISpatialReference)alrinorGcs;
            }

            return spatialRef;
        }

        /// <summary>
        /// Generate the Alrinor geographic coordinate system object from the WKT geographic coordinate system object.
        /// </summary>
        /// <param name="wktGcs">WKT geographic coordinate system.</param>
        /// <param name="geogCrdSys">The alrinor geographic coordinate system (Should be the geographic coordinate system <br />
        /// of the projected coordinate system).</param>
        private static void ConvertToAlrinorGeogCrdSys(WktGeographicCoordinateSystem wktGcs, ref IGeographicCoordinateSystem geogCrdSys)
        {
            // A null input is ignored silently and leaves the target unchanged.
            if ((wktGcs == null) || (geogCrdSys == null))
            {
                return;
            }

            // Set the name of the SpatialReference
            geogCrdSys.Name = FormatGCSName(wktGcs.Name);

            // Set the value of the PrimeMeridian
            geogCrdSys.PrimeMeridian = wktGcs.PrimeMeridian.Longitude;

            // Handle the datum of spatial references
            IDatum datum = ConvertToAlrinorDatum(wktGcs.Datum);
            // The datum comes back with no geoid, so the caller's vertical shift or default geoid
            // step decides it later.
            geogCrdSys.Datum_2 = datum;

            // A missing angular unit leaves the target's existing XY unit in place.
            WktUnit angularUnit = wktGcs.Unit;
            if (angularUnit != null)
            {
                // Set the angular unit of the spatial reference
                IScalarReference unit = null;
                // Degree, Grad and Radian are matched case-insensitively; any other angular unit
                // throws.
                if (String.Compare(WKT_UNIT_DEGREE, angularUnit.Name, true) == 0)
                {
                    unit = UnitDegrees;
                }
                else if (String.Compare(WKT_UNITS_GRAD, angularUnit.Name, true) == 0)
                {
                    unit = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitGrads);
                }
                else if (String.Compare(WKT_UNIT_RADIANS, angularUnit.Name, true) == 0)
                {
                    unit = ScalarReferenceFactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitRadians);
                }
                else
                {
                    // Aborts the whole import through the caller's catch.
                    throw new Exception("Unit not supported: " + angularUnit.Name);
                }

                // Projection angles are later converted from this unit into degrees.
                geogCrdSys.XYUnit_2 = unit;
            }
        }

        /// <summary>
        /// Generate the Alrinor projection object from the WKT projected coordinate system object.
        /// </summary>
        /// <param name="wktProjCoordSys">WKT projected coordinate system.</param>
        /// <param name="linearUnit">The linear unit of the project coordinate system.</param>
        /// <param name="angularUnit">The angular unit of the geographic coordinate system.</param>
        /// <returns>The alrinor projection object.</returns>
        private static IProjection ConvertToAlrinorProjection(WktProjectedCoordinateSystem wktProjCoordSys, IScalarReference linearUnit, IScalarReference angularUnit)
        {
            // Returns null only for a null input; any unrecognised projection name throws below.
            if (wktProjCoordSys == null)
                return null;

            IProjection proj = null;

            // Each projection branch below reads only the parameter names it knows and ignores the
            // rest.
            List<WktParameter> wktParams = wktProjCoordSys.Parameters;
            string projName = wktProjCoordSys.Projection.Name;

            // Check the projection and set the parameters of the projection
            if (IsMercatorProjection(projName))
            {
                // Mercator Projection
                proj = new MercatorProjectionClass();
                proj.Name = FormatProjectionName(projName);
                IMercatorProjection mercProj = (IMercatorProjection)proj;
                // The loop stops at the first null entry, so parameters after a null are never
                // read.
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    // Every value is parsed with the invariant culture; a non-numeric value throws
                    // FormatException, which aborts the import.
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        // Distances are read in the projected unit and stored in metres, rounded
                        // to 9 decimals; in international feet, 1000 becomes 304.8.
                        mercProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        mercProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_CENTRAL_MERIDIAN, true) == 0)
                    {
                        // Angles are converted from the geographic system's unit into degrees, so
                        // 100 grads becomes 90.
                        mercProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                }
            }
            else if (IsTransverseMercatorProjection(projName))
            {
                // Transverse Mercator Projection
                proj = new TransverseMercatorProjectionClass();
                proj.Name = FormatProjectionName(projName);
                ITransverseMercatorProjection transProj = (ITransverseMercatorProjection)proj;
                // Transverse Mercator covers the Gauss_Kruger, Transverse_Mercator and
                // Transverse_Mercator_Complex names; all read the same five parameters.
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        // Same unit handling as the Mercator branch: metres kept as is, other
                        // units converted to metres and rounded to 9 decimals.
                        transProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        transProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_SCALE_FACTOR, true) == 0)
                    {
                        // Scale factor is unitless and copied without conversion.
                        transProj.Scale = dValue;
                    }
                    else if (String.Compare(strName, PROJ_FIELD_CENTRAL_MERIDIAN, true) == 0)
                    {
                        // Central meridian and latitude of origin are converted into degrees.
                        transProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LATITUDE_OF_ORIGIN, true) == 0)
                    {
                        transProj.LatitudeOfOrigin = angularUnit.Convert(dValue, UnitDegrees);
                    }
                }
            }
            else if (IsCassiniSoldnerProjection(projName))
            {
                // Cassin Projection
                proj = new CassiniSoldnerProjectionClass();
                proj.Name = FormatProjectionName(projName);
                ICassiniSoldnerProjection cassinProj = (ICassiniSoldnerProjection)proj;
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        cassinProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        cassinProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_SCALE_FACTOR, true) == 0)
                    {
                        cassinProj.Scale = dValue;
                    }
                    else if (String.Compare(strName, PROJ_FIELD_CENTRAL_MERIDIAN, true) == 0)
                    {
                        cassinProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LATITUDE_OF_ORIGIN, true) == 0)
                    {
                        cassinProj.LatitudeOfOrigin = angularUnit.Convert(dValue, UnitDegrees);
                    }
                }
            }
            else if (IsLambertProjection(projName))
            {
                // Lambert Conformal Conic Projection
                proj = new LambertProjectionClass();
                proj.Name = FormatProjectionName(projName);
                ILambertProjection lambertProj = (ILambertProjection)proj;
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        lambertProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        lambertProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_SCALE_FACTOR, true) == 0)
                    {
                        lambertProj.Scale = dValue;
                    }
                    else if (String.Compare(strName, PROJ_FIELD_CENTRAL_MERIDIAN, true) == 0)
                    {
                        lambertProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LATITUDE_OF_ORIGIN, true) == 0)
                    {
                        lambertProj.LatitudeOfOrigin = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_STANDARD_PARALLEL_1, true) == 0)
                    {
                        lambertProj.Parallel1 = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_STANDARD_PARALLEL_2, true) == 0)
                    {
                        lambertProj.Parallel2 = angularUnit.Convert(dValue, UnitDegrees);
                    }
                }

                // Uses an exact, case-sensitive name match, unlike the loop: no
                // Standard_Parallel_2 means one standard parallel, otherwise two.
                if (wktParams.Find(x => x.Name == PROJ_FIELD_STANDARD_PARALLEL_2) == null)
                {
                    // With one parallel, Parallel2 keeps whatever default the projection object
                    // has; export omits it only when that value is NaN.
                    lambertProj.LambertProjectionType = alrinorLambertProjectionType.alrinorLambertProjectionType1;
                }
                else
                {
                    lambertProj.LambertProjectionType = alrinorLambertProjectionType.alrinorLambertProjectionType2;
                }
            }
            else if (IsStereographicProjection(projName) || IsDoubleStereographicProjection(projName))
            {
                // Stereographic or Double Stereographic Projection
                proj = new StereographicProjectionClass();
                proj.Name = FormatProjectionName(projName);
                IStereographicProjection stereoProj = (IStereographicProjection)proj;
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        stereoProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        stereoProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_SCALE_FACTOR, true) == 0)
                    {
                        stereoProj.Scale = dValue;
                    }
                    else if (String.Compare(strName, PROJ_FIELD_CENTRAL_MERIDIAN, true) == 0)
                    {
                        stereoProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LATITUDE_OF_ORIGIN, true) == 0)
                    {
                        stereoProj.LatitudeOfOrigin = angularUnit.Convert(dValue, UnitDegrees);
                    }
                }

                // Both names use the same class; the type decides the WKT name chosen again on
                // export.
                if (IsStereographicProjection(projName))
                {
                    stereoProj.StereographicProjectionType = alrinorStereographicProjectionType.alrinorStereographicProjectionTypePolar;
                }
                else
                {
                    stereoProj.StereographicProjectionType = alrinorStereographicProjectionType.alrinorStereographicProjectionTypeDouble;
                }
            }
            else if (IsRSOProjection(projName))
            {
                // Rectified Skew Orthomorphic Natural Origin
                proj = new RSOProjectionClass();
                proj.Name = FormatProjectionName(projName);
                IRSOProjection rsoProj = (IRSOProjection)proj;
                // RSO reads center longitude and latitude into CentralMeridian and
                // LatitudeOfOrigin, matching the names GetProjectionParameters writes back.
                for (int i = 0; i < wktParams.Count && wktParams[i] != null; i++)
                {
                    string strName = wktParams[i].Name;
                    double dValue = double.Parse(wktParams[i].Value, CultureInfo.InvariantCulture); // Is always given in metres

                    if (String.Compare(strName, PROJ_FIELD_FALSE_EASTING, true) == 0)
                    {
                        rsoProj.FalseEasting = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_FALSE_NORTHING, true) == 0)
                    {
                        rsoProj.FalseNorthing = (linearUnit.Code == (int)alrinorScalarReferenceType.alrinorUnitMeters) ? dValue : Math.Round(linearUnit.Convert(dValue, UnitMeter), 9);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_SCALE_FACTOR, true) == 0)
                    {
                        rsoProj.Scale = dValue;
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LONGITUDE_OF_CENTER, true) == 0)
                    {
                        // Longitude_Of_Center fills the same property other branches fill from
                        // Central_Meridian.
                        rsoProj.CentralMeridian = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_LATITUDE_OF_CENTER, true) == 0)
                    {
                        rsoProj.LatitudeOfOrigin = angularUnit.Convert(dValue, UnitDegrees);
                    }
                    else if (String.Compare(strName, PROJ_FIELD_AZIMUTH, true) == 0)
                    {
                        // Azimuth is converted into degrees like the other angles.
                        rsoProj.Angle = angularUnit.Convert(dValue, UnitDegrees);
                        // An Azimuth parameter also fixes the rectification to azimuth and the
                        // oblique axis off; without it these keep their defaults.
                        rsoProj.ObliqueAxis = false;
                        rsoProj.RectifyType = alrinorRectifyProjectionType.alrinorRectifyTypeAzimuth;
                    }
                }
            }

            // Names matching none of the checks, including the Hotine oblique Mercator name the
            // export side can write, end here.
            if (proj == null)
            {
                throw new Exception("Projection not supported: " + projName);
            }

            return proj;
        }

        /// <summary>
        /// Builds the vertical WKT block written alongside a geographic or projected system when
        /// its Z unit is not metres or its geoid is of offset type.
        /// </summary>
        private static WktVerticalCoordinateSystem GetVerticalCoordinateSystem(IScalarReference ZUnit, IDatum Datum)
        {
            // System and datum names are fixed to "Unknown"; import does not read them.
            WktVerticalCoordinateSystem vSys = new WktVerticalCoordinateSystem() { Name = "Unknown" };

            // Set the vertical unit
            WktUnit unit = new WktUnit();
            // Mapped to a WKT unit name, which the import accepts only for metres and the two feet
            // units.
            unit.Name = FormatWktUnitName(ZUnit.Name);
            unit.ConversionFactor = ZUnit.ConversionFactor;
            vSys.Unit = unit;

            // Set the vertical datum
            vSys.Datum = new WktVerticalDatum();
            vSys.Datum.Name = "Unknown";

            // Get the vertical shift for the geoid
            IGeoid geoid = Datum.Geoid;
            vSys.Parameters = new List<WktParameter>();
            // Only offset-type geoids export a shift, converted from metres into the Z unit; 3.048
            // m with international feet becomes "10". Any other case writes "0.0", which import
            // treats as no shift.
            string strShift = (geoid != null && geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset) ?
                (UnitMeter.Convert(geoid.AverageGeoidSeparation, ZUnit)).
                ToString(CultureInfo.InvariantCulture) : "0.0";
            // Import reads this value back and converts it to metres, so the shift round-trips
            // through the Z unit.
            vSys.Parameters.Add(new WktParameter() { Name = VCRDSYS_FIELD_VERTICAL_SHIFT, Value = strShift });
            // Always written as 1.0; nothing in the import reads it.
            vSys.Parameters.Add(new WktParameter() { Name = VCRDSYS_FIELD_DIRECTION, Value = "1.0" });
            return vSys;
        }

        /// <summary>
        /// Inverse of ConvertToAlrinorProjection: stored metres are converted into the projected
        /// unit and stored degrees into the geographic unit, written with the invariant culture.
        /// </summary>
        private static List<WktParameter> GetProjectionParameters(IProjection alrinorProjection, IScalarReference linearUnit, IScalarReference angularUnit)
        {
            // Set the projection parameters
            List<WktParameter> parameters = new List<WktParameter>();
            // Checks run in order and the first matching interface decides, so oblique Mercator is
            // tested before the other Mercator kinds.
            if (trycast<IObliqueMercatorProjection>.obj(alrinorProjection))
            {
                // Hotine Oblique Mercator Azimuth Center
                IObliqueMercatorProjection obliqueMerc = (IObliqueMercatorProjection)alrinorProjection;

                // Writes false easting in the projected unit; with international feet, 304.8 m
                // becomes "1000".
                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(obliqueMerc.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(obliqueMerc.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                // Oblique Mercator writes centre longitude, centre latitude and azimuth, the same
                // names the RSO import branch reads.
                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = obliqueMerc.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LONGITUDE_OF_CENTER,
                    Value = UnitDegrees.Convert(obliqueMerc.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_CENTER,
                    Value = UnitDegrees.Convert(obliqueMerc.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_AZIMUTH,
                    Value = UnitDegrees.Convert(obliqueMerc.Angle, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });
            }
            else if (trycast<ITransverseMercatorProjection>.obj(alrinorProjection))
            {
                // Transverse Mercator
                ITransverseMercatorProjection transverseMerc = (ITransverseMercatorProjection)alrinorProjection;

                // Transverse Mercator writes the same five parameters the import branch reads, so
                // a round trip keeps them.
                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(transverseMerc.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(transverseMerc.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_CENTRAL_MERIDIAN,
                    Value = UnitDegrees.Convert(transverseMerc.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = transverseMerc.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_ORIGIN,
                    Value = UnitDegrees.Convert(transverseMerc.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

            }
            else if (trycast<IMercatorProjection>.obj(alrinorProjection))
            {
                // Mercator
                IMercatorProjection mercator = (IMercatorProjection)alrinorProjection;

                // Mercator writes only false easting, false northing and central meridian,
                // matching what the import reads.
                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(mercator.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(mercator.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });


                // Converted from degrees into the geographic system's angular unit.
                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_CENTRAL_MERIDIAN,
                    Value = UnitDegrees.Convert(mercator.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });
            }
            else if (trycast<ICassiniSoldnerProjection>.obj(alrinorProjection))
            {
                // Cassini Soldner
                ICassiniSoldnerProjection cassini = (ICassiniSoldnerProjection)alrinorProjection;

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(cassini.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(cassini.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = cassini.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_CENTRAL_MERIDIAN,
                    Value = UnitDegrees.Convert(cassini.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_ORIGIN,
                    Value = UnitDegrees.Convert(cassini.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });
            }
            else if (trycast<ILambertProjection>.obj(alrinorProjection))
            {
                // Lambert Conformal Conic
                ILambertProjection lambert = (ILambertProjection)alrinorProjection;

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(lambert.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(lambert.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = lambert.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_CENTRAL_MERIDIAN,
                    Value = UnitDegrees.Convert(lambert.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_ORIGIN,
                    Value = UnitDegrees.Convert(lambert.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_STANDARD_PARALLEL_1,
                    Value = UnitDegrees.Convert(lambert.Parallel1, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                // A NaN second parallel is left out, which makes a later import choose the
                // one-parallel Lambert type.
                if (!double.IsNaN(lambert.Parallel2))
                {
                    parameters.Add(new WktParameter()
                    {
                        Name = PROJ_FIELD_STANDARD_PARALLEL_2,
                        Value = UnitDegrees.Convert(lambert.Parallel2, angularUnit).
                        ToString(CultureInfo.InvariantCulture)
                    });
                }
            }
            else if (trycast<IStereographicProjection>.obj(alrinorProjection))
            {
                // Stereographic
                IStereographicProjection stereographic = (IStereographicProjection)alrinorProjection;

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(stereographic.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(stereographic.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = stereographic.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_CENTRAL_MERIDIAN,
                    Value = UnitDegrees.Convert(stereographic.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_ORIGIN,
                    Value = UnitDegrees.Convert(stereographic.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });
            }
            else if (trycast<IRSOProjection>.obj(alrinorProjection))
            {
                // RSO
                IRSOProjection rso = (IRSOProjection)alrinorProjection;

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_EASTING,
                    Value = UnitMeter.Convert(rso.FalseEasting, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_FALSE_NORTHING,
                    Value = UnitMeter.Convert(rso.FalseNorthing, linearUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_SCALE_FACTOR,
                    Value = rso.Scale.ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LONGITUDE_OF_CENTER,
                    Value = UnitDegrees.Convert(rso.CentralMeridian, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_LATITUDE_OF_CENTER,
                    Value = UnitDegrees.Convert(rso.LatitudeOfOrigin, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });

                parameters.Add(new WktParameter()
                {
                    Name = PROJ_FIELD_AZIMUTH,
                    Value = UnitDegrees.Convert(rso.Angle, angularUnit).
                    ToString(CultureInfo.InvariantCulture)
                });
            }
            else
            {
                // A projection type with no branch aborts the export; the caller logs it and
                // returns false.
                throw new Exception("Alrinor projection not supported.");
            }

            return parameters;
        }

        /// <summary>
        /// Builds a datum and ellipsoid from WKT, copying the code of a predefined item with the
        /// same name; a null spheroid or name throws.
        /// </summary>
        private static IDatum ConvertToAlrinorDatum(WktDatum wktDatum)
        {
            if (wktDatum == null)
                return null;

            // Both lookup dictionaries are built on the first call and reused for the process
            // lifetime.
            if (m_dictDatums == null)
            {
                CreatePredefinedDatums();
            }

            if (m_dictEllipsoids == null)
            {
                CreatePredefinedEllipsoids();
            }

            // First create the ellipsoid
            string ellipsoidName = FormatEllipsoidName(wktDatum.Spheroid.Name);
            // The name is converted to space form first, so it matches the predefined names in the
            // ellipsoid dictionary.
            IEllipsoid ellipsoid = SpatialReferenceFactory.CreateEllipsoid(ellipsoidName);
            // Flattening is derived from the WKT inverse flattening, for example 298.257223563
            // gives about 0.0033528; an inverse flattening of 0 gives positive infinity.
            ellipsoid.Define(ellipsoidName,
                             wktDatum.Spheroid.SemiMajorAxis,
                             1.0 / wktDatum.Spheroid.InverseFlattening);

            // Set the predefined ellipsoid code from previous import
            if (m_dictEllipsoids.ContainsKey(ellipsoidName))
            {
                ((ISpatialReferenceEdit)ellipsoid).Code = m_dictEllipsoids[ellipsoidName].Code;
            }

            // Then we create the datum
            string datumName = FormatDatumName(wktDatum.Name);

            // Create the geoid for the vertical datum
            IGeoid geoid = new GeoidClass();
            // The geoid passed here is replaced by null on the next line, leaving the geoid
            // decision to the import caller.
            IDatum datum = SpatialReferenceFactory.CreateDatum(datumName, ellipsoid, geoid);

            // We need to remove the geoid which will be created by default
            ((IVerticalDatum)datum).Geoid = null;

            // Set the predefined datum code from the previous import
            if (m_dictDatums.ContainsKey(datumName))
            {
                ((ISpatialReferenceEdit)datum).Code = m_dictDatums[datumName].Code;
            }

            // The datum's code equals a predefined datum's code only when its formatted name
            // matches exactly.
            return datum;
        }

        /// <summary>
        /// Generate the WKT projected coordinate system object from the Alrinor projected coordinate system object.
        /// </summary>
        /// <param name="alrinorPcs">Alrinor projected coordinate system</param>
        /// <returns>WKT projected coordinate system</returns>
        private static WktProjectedCoordinateSystem ConvertToWktProjectedCoordSystem(IProjectedCoordinateSystem alrinorPcs)
        {
            // Export counterpart of the projected import; names go back to underscore form.
            WktProjectedCoordinateSystem wktPcs = new WktProjectedCoordinateSystem();

            // Set the name of the WKT Pcs
            wktPcs.Name = FormatWktPCSName(alrinorPcs.Name);

            // Set the geographic coordinate system
            wktPcs.GeographicCoordinateSystem = ConvertToWktGeographicCoordSystem(alrinorPcs.GeographicCoordinateSystem, true);

            // Set the projection
            WktProjection wktProj = new WktProjection();
            // Chooses a WKT projection name matching the projection's type, keeping the object's
            // own name when it is already valid.
            wktProj.Name = FormatWktProjectionName(alrinorPcs.Projection);
            wktPcs.Projection = wktProj;

            // Set the unit of the projection
            WktUnit wktUnit = new WktUnit();
            // Unit names are mapped to WKT names; other units keep their own name.
            wktUnit.Name = FormatWktUnitName(alrinorPcs.XYUnit.Name); // Get the name of the unit
            // The conversion factor is copied from the unit object as it is.
            wktUnit.ConversionFactor = alrinorPcs.XYUnit.ConversionFactor; // Use the c# implementation of the converion factor
            wktPcs.Unit = wktUnit;

            // Set the parameters
            wktPcs.Parameters = GetProjectionParameters(alrinorPcs.Projection, alrinorPcs.XYUnit,
                alrinorPcs.GeographicCoordinateSystem.XYUnit);

            // Set the vertical coordinate system (geoid) in case of not standard z unit = metre or a user specified geoid model, 
            // note: internal datumtrafo is handled by this code as well...
            IGeoid geoid = alrinorPcs.GeographicCoordinateSystem.Datum.Geoid;
            // Written when Z is not metres or the geoid is an offset model, so the import can
            // restore both; the geographic part was built with its own vertical block switched
            // off.
            if ((alrinorPcs.ZUnit.Code != (int)alrinorScalarReferenceType.alrinorUnitMeters) || (geoid != null && geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset))
            {
                // Uses the projected system's Z unit, not the geographic system's.
                wktPcs.VerticalCoordinateSystem = GetVerticalCoordinateSystem(alrinorPcs.ZUnit, alrinorPcs.GeographicCoordinateSystem.Datum);
            }
            return wktPcs;
        }

        /// <summary>
        /// Generate the WKT geographic coordinate system object from the Alrinor geographic coordinate system object.
        /// </summary>
        /// <param name="alrinorGcs">Alrinor geographic coordinate system</param>
        /// <returns>WKT geographic coordinate system</returns>
        private static WktGeographicCoordinateSystem ConvertToWktGeographicCoordSystem(IGeographicCoordinateSystem alrinorGcs, bool bIgnoreVerticalCrdSys)
        {
            // Export counterpart of ConvertToAlrinorGeogCrdSys.
            WktGeographicCoordinateSystem wktGcs = new WktGeographicCoordinateSystem();

            // Set the name of the Wkt GCS
            wktGcs.Name = FormatWktGCSName(alrinorGcs.Name);

            // Convert the Datum
            wktGcs.Datum = ConvertToWktDatum(alrinorGcs.Datum);

            // Set the prime meridian
            WktPrimeMeridian pm = new WktPrimeMeridian();
            // The prime meridian is written with an empty name and the stored longitude
            // unconverted.
            pm.Name = "";
            // Import copies this longitude back as it is, so the value round-trips without unit
            // conversion.
            pm.Longitude = alrinorGcs.PrimeMeridian;
            wktGcs.PrimeMeridian = pm;

            // Set the angular unit
            WktUnit wktUnit = new WktUnit();
            wktUnit.Name = FormatWktUnitName(alrinorGcs.XYUnit.Name);
            wktUnit.ConversionFactor = alrinorGcs.XYUnit.ConversionFactor;
            wktGcs.Unit = wktUnit;

            // True when called from the projected export, which writes a single vertical block of
            // its own.
            if (!bIgnoreVerticalCrdSys)
            {
                // Set the vertcal coordiante system (geoid) 
                IGeoid geoid = alrinorGcs.Datum.Geoid;
                // Same condition as in the projected export, using the geographic system's own Z
                // unit.
                if ((alrinorGcs.ZUnit.Code != (int)alrinorScalarReferenceType.alrinorUnitMeters) || (geoid != null && geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset))
                {
                    wktGcs.VerticalCoordinateSystem = GetVerticalCoordinateSystem(alrinorGcs.ZUnit, alrinorGcs.Datum);

                }
            }
            return wktGcs;
        }

        /// <summary>
        /// Generate the WKT datum object from the Alrinor datum object.
        /// </summary>
        /// <param name="alrinorDatum">Alrinor datum</param>
        /// <returns>WKT datum</returns>
        private static WktDatum ConvertToWktDatum(IDatum alrinorDatum)
        {
            // Datum names get the "D_" prefix and underscores, reversing FormatDatumName on
            // import.
            WktDatum wktDatum = new WktDatum() { Name = FormatWktDatumName(alrinorDatum.Name) };

            // Set the spheriod
            WktSpheroid spheroid = new WktSpheroid();
            IEllipsoid ellipsoid = alrinorDatum.Ellipsoid;
            spheroid.Name = FormatWktEllipsoidName(ellipsoid.Name);
            spheroid.SemiMajorAxis = ellipsoid.SemiMajorAxis;
            // Inverse flattening is derived back from flattening; a flattening of 0 gives positive
            // infinity here.
            spheroid.InverseFlattening = 1.0 / ellipsoid.Flattening;

            wktDatum.Spheroid = spheroid;

            return wktDatum;
        }

        #region Format methods

        /// <summary>
        /// The Is*Projection checks compare the WKT name case-insensitively and are used by both
        /// import and export.
        /// </summary>
        private static bool IsMercatorProjection(string strName)
        {
            return (String.Compare(strName, PROJ_MERCATOR, true) == 0);
        }

        private static bool IsObliqueMercatorProjection(string strName)
        {
            return (String.Compare(strName, PROJ_OBLIQUE_MERCATOR_AZIMUTH_CENTER, true) == 0);
        }

        /// <summary>
        /// Three WKT names all map to the transverse Mercator class.
        /// </summary>
        private static bool IsTransverseMercatorProjection(string strName)
        {
            return (String.Compare(strName, PROJ_GAUSS_KRUGER, true) == 0 ||
                    String.Compare(strName, PROJ_TRANSVERSE_MERCATOR, true) == 0 ||
                    String.Compare(strName, PROJ_TRANSVERSE_MERCATOR_COMPLEX, true) == 0);
        }

        private static bool IsCassiniSoldnerProjection(string strName)
        {
            return (String.Compare(strName, PROJ_CASSINI, true) == 0);
        }

        private static bool IsLambertProjection(string strName)
        {
            return (String.Compare(strName, PROJ_LAMBERT_CONFORMAL_CONIC, true) == 0);
        }

        private static bool IsStereographicProjection(string strName)
        {
            return (String.Compare(strName, PROJ_STEREOGRAPHIC, true) == 0);
        }

        private static bool IsDoubleStereographicProjection(string strName)
        {
            return (String.Compare(strName, PROJ_DOUBLE_STEREOGRAPHIC, true) == 0);
        }

        private static bool IsRSOProjection(string strName)
        {
            return (String.Compare(strName, PROJ_RSO, true) == 0);
        }

        /// <summary>
        /// Strips a leading "GCS_" and turns underscores into spaces, so "GCS_WGS_1984" becomes
        /// "WGS 1984".
        /// </summary>
        private static string FormatGCSName(string strName)
        {
            System.Text.StringBuilder strBuilder = null;
            // The prefix check is case-sensitive, so "gcs_" stays part of the name.
            if (strName.StartsWith("GCS_"))
            {
                strBuilder = new System.Text.StringBuilder(strName.Substring(4));
            }
            else
            {
                strBuilder = new System.Text.StringBuilder(strName);
            }

            // Replace underscore with a space "_" -> " "
            strBuilder.Replace("_", " ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Underscores become spaces; names that contained spaces and underscores cannot be told
        /// apart after a round trip.
        /// </summary>
        private static string FormatPCSName(string strName)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(strName);

            // Replace underscore with a space "_" -> " "
            strBuilder.Replace("_", " ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Same underscore-to-space rule, so imported ellipsoid names can match predefined ones.
        /// </summary>
        private static string FormatEllipsoidName(string strEllipsoidName)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(strEllipsoidName);

            // Replace underscore with a space "_" -> " "
            strBuilder.Replace("_", " ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Projection names are stored in space form and turned back by FormatWktProjectionName.
        /// </summary>
        private static string FormatProjectionName(string strName)
        {
            return strName.Replace("_", " ");
        }

        /// <summary>
        /// Strips a leading "D_" and turns underscores into spaces, so "D_WGS_1984" becomes "WGS
        /// 1984".
        /// </summary>
        private static string FormatDatumName(string strDatumName)
        {
            System.Text.StringBuilder strBuilder = null;
            // Case-sensitive prefix check, like FormatGCSName.
            if (strDatumName.StartsWith("D_"))
            {
                strBuilder = new System.Text.StringBuilder(strDatumName.Substring(2));
            }
            else
            {
                strBuilder = new System.Text.StringBuilder(strDatumName);
            }

            // Replace underscore with a space "_" -> " "
            strBuilder.Replace("_", " ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Adds "GCS_" when missing and turns spaces into underscores, so "WGS 1984" becomes
        /// "GCS_WGS_1984".
        /// </summary>
        private static string FormatWktGCSName(string strName)
        {
            // A name that already starts with "GCS_" is not prefixed a second time.
            if (!strName.StartsWith("GCS_"))
            {
                strName = "GCS_" + strName;
            }

            // Replace the empty space " " -> "_"
            strName = strName.Replace(" ", "_");

            return strName;
        }

        /// <summary>
        /// Spaces become underscores, which is the form the unsupported list uses.
        /// </summary>
        private static string FormatWktPCSName(string strName)
        {
            // Replace the empty space " " -> "_"
            return strName.Replace(" ", "_");
        }

        /// <summary>
        /// Ellipsoid names go back to underscore form.
        /// </summary>
        private static string FormatWktEllipsoidName(string strName)
        {
            // Replace the empty space " " -> "_"
            return strName.Replace(" ", "_");
        }

        /// <summary>
        /// Keeps the object's name when it is already a WKT name valid for its type; otherwise
        /// replaces it by the canonical name for that type.
        /// </summary>
        private static string FormatWktProjectionName(IProjection prj)
        {
            // Underscore form is needed before the Is* checks, since they compare against
            // underscore names.
            string strName = prj.Name;

            // Replace the empty space " " -> "_"
            strName = strName.Replace(" ", "_");

            // Check whether this is a projection in WKT as well
            if (trycast<IObliqueMercatorProjection>.obj(prj))
            {
                // An oblique Mercator named anything else is written with the Hotine
                // azimuth-center name.
                if (!IsObliqueMercatorProjection(strName))
                {
                    strName = PROJ_OBLIQUE_MERCATOR_AZIMUTH_CENTER;
                }
            }
            else if (trycast<ITransverseMercatorProjection>.obj(prj))
            {
                // "Gauss Kruger" becomes "Gauss_Kruger" and is kept; a name such as "TM" becomes
                // "Transverse_Mercator".
                if (!IsTransverseMercatorProjection(strName))
                {
                    strName = PROJ_TRANSVERSE_MERCATOR;
                }
            }
            else if (trycast<IMercatorProjection>.obj(prj))
            {
                if (!IsMercatorProjection(strName))
                {
                    strName = PROJ_MERCATOR;
                }
            }
            else if (trycast<ICassiniSoldnerProjection>.obj(prj))
            {
                if (!IsCassiniSoldnerProjection(strName))
                {
                    strName = PROJ_CASSINI;
                }
            }
            else if (trycast<ILambertProjection>.obj(prj))
            {
                if (!IsLambertProjection(strName))
                {
                    strName = PROJ_LAMBERT_CONFORMAL_CONIC;
                }
            }
            else if (trycast<IRSOProjection>.obj(prj))
            {
                if (!IsRSOProjection(strName))
                {
                    strName = PROJ_RSO;
                }
            }
            else if (trycast<IStereographicProjection>.obj(prj))
            {
                IStereographicProjection stereoProj = (IStereographicProjection)prj;
                // The stereographic type, not the name, decides between the two WKT names; any
                // other type keeps the converted name.
                if (stereoProj.StereographicProjectionType == alrinorStereographicProjectionType.alrinorStereographicProjectionTypePolar)
                {
                    if (!IsStereographicProjection(strName))
                    {
                        strName = PROJ_STEREOGRAPHIC;
                    }
                }
                else if (stereoProj.StereographicProjectionType == alrinorStereographicProjectionType.alrinorStereographicProjectionTypeDouble)
                {
                    if (!IsDoubleStereographicProjection(strName))
                    {
                        strName = PROJ_DOUBLE_STEREOGRAPHIC;
                    }
                }
            }
            // A projection matching none of the interfaces keeps its underscore name.
            return strName;
        }

        /// <summary>
        /// Adds "D_" when missing and turns spaces into underscores.
        /// </summary>
        private static string FormatWktDatumName(string strName)
        {
            if (!strName.StartsWith("D_"))
            {
                strName = "D_" + strName;
            }

            // Replace the empty space " " -> "_"
            strName = strName.Replace(" ", "_");

            return strName;
        }

        private static string FormatWktUnitName(string strName)
        {
            // Is there a common mapping from alrinor unit to the unit used by WKT ?
            string strUnitWkt = strName;
            // Units are matched by the predefined unit names. Any other unit keeps its Alrinor
            // name, which the WKT import accepts only if it matches a known WKT unit name.
            if (strName == UnitMeter.Name)
            {
                // Names are compared exactly with the cached units' names; only metres, both feet
                // units and degrees get a WKT name.
                strUnitWkt = WKT_UNIT_METER;
            }
            else if (strName == UnitFeet.Name)
            {
                strUnitWkt = WKT_UNIT_INT_FEET;
            }
            else if (strName == UnitSurveyFeet.Name)
            {
                strUnitWkt = WKT_UNIT_US_SURVEY_FEET;
            }
            else if (strName == UnitDegrees.Name)
            {
                strUnitWkt = WKT_UNIT_DEGREE;
            }
            return strUnitWkt;
        }

        #endregion Format methods

        /// <summary>
        /// Builds the name to datum lookup from the factory's predefined datums.
        /// </summary>
        private static void CreatePredefinedDatums()
        {
            // Reset ensures enumeration starts from the first datum.
            IEnumDatum enumDatum = SpatialReferenceFactory.GetDatums();
            enumDatum.Reset();

            IDatum datum = null;
            string strName = "";
            m_dictDatums = new Dictionary<string, IDatum>();
            // Next returns null at the end, which stops the loop.
            while ((datum = enumDatum.Next()) != null)
            {
                strName = datum.Name;
                if (!String.IsNullOrEmpty(strName))
                {
                    // Empty names are skipped and the first datum of a repeated name wins.
                    if (!m_dictDatums.ContainsKey(strName))
                        m_dictDatums.Add(strName, datum);
                }
            }
        }

        /// <summary>
        /// Builds the name to ellipsoid lookup the same way as the datum lookup.
        /// </summary>
        private static void CreatePredefinedEllipsoids()
        {
            IEnumEllipsoid enumEllipsoids = SpatialReferenceFactory.GetEllipsoids();
            enumEllipsoids.Reset();

            IEllipsoid ellipsoid = null;
            string strName = "";
            m_dictEllipsoids = new Dictionary<string, IEllipsoid>();
            // Iterates until Next returns null after Reset.
            while ((ellipsoid = enumEllipsoids.Next()) != null)
            {
                strName = ellipsoid.Name;
                if (!String.IsNullOrEmpty(strName))
                {
                    // Duplicate names keep the first ellipsoid seen.
                    if (!m_dictEllipsoids.ContainsKey(strName))
                        m_dictEllipsoids.Add(strName, ellipsoid);
                }
            }
        }

        #endregion Private Methods

    }
}
