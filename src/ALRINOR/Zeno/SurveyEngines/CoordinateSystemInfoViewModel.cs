/*
 * Builds a read-only, multi-line text description of one spatial reference for an info dialog, and
 * exposes OK and Cancel commands that close the dialog. Setting SpatialReference, whether in the
 * constructor or later, is the only thing that runs GetSpatialReferenceDetails. Its result is
 * cached in m_strInfo and read back through Info. The text gives the coordinate system kind and
 * name, then per-projection parameters for projected systems, then datum, ellipsoid, optional
 * geoid and XY/height units, each level on a CR-LF line indented two more spaces. Both close
 * handlers raise OnClosed with their result before calling Close, and exceptions along the way are
 * logged rather than thrown.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Text;
using System.Windows.Input;
using System.Reflection;

using log4net;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// Implements IDialogViewModel and IDialogEvents so a dialog host can bind Title, Message,
    /// Apply and Cancel and listen for OnClosed; the class only reads properties of the spatial
    /// reference it is given.
    /// </summary>
    class CoordinateSystemInfoViewModel:MvxViewModel, IDialogViewModel, IDialogEvents
    {
        #region Member Variables

        /// <summary>
        /// Raised with DialogViewResult.OK or Cancel just before the dialog closes; handlers run
        /// inside a try, so an exception from one is logged and the dialog still closes.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection when the
        /// type is initialised.
        /// </summary>
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Six-decimal fixed-point format for projection parameters, e.g. a central meridian of 15
        /// prints as 15.000000; ellipsoid values and unit factors use F12 and the geoid separation
        /// F3 instead.
        /// </summary>
        private const string c_strNumFormat = "F6";
        
        /// <summary>
        /// Kept only for the IDialogViewModel contract; nothing in this class reads or writes it
        /// besides the Message property.
        /// </summary>
        private string m_strMsg;

        /// <summary>
        /// Cached description, written only by the SpatialReference setter; Info returns it without
        /// rebuilding, so it reflects the reference as it was when it was set.
        /// </summary>
        private string m_strInfo;

        private string m_strTitle;

        /// <summary>
        /// Created lazily on the first read of Apply and then reused, so every binding gets the
        /// same command instance.
        /// </summary>
        private MvxCommand m_cmdOkBtnClicked = null;

        private MvxCommand m_cmdCancelBtnClicked = null;

        private ISpatialReference m_spatialRef;
        #endregion

        #region Public Methods

        /// <summary>
        /// Assigns through the property rather than the field so the description is built at once;
        /// this catch only sees failures that escape the setter, since GetSpatialReferenceDetails
        /// already logs its own.
        /// </summary>
        public CoordinateSystemInfoViewModel(ISpatialReference spatialReference)
        {
            try
            {
                SpatialReference = spatialReference;
               
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        #endregion

        #region Public Properties

        public ISpatialReference SpatialReference
        {
            get
            {
                return this.m_spatialRef;
            }
            set
            {
                this.m_spatialRef = value;
                // Rebuilt on every assignment, including reassigning the same object; a null or
                // failing reference leaves an empty or partial string instead of throwing.
                m_strInfo = GetSpatialReferenceDetails();
            }
        }

        /// <summary>
        /// Returns the cached text without recomputing it.
        /// </summary>
        public string Info
        {
            get
            {
                return m_strInfo;
            }
        }

        public string OKButtonText
        {
            get
            {
                return Strings.Ok;
            }
        }

        #endregion

        /// <summary>
        /// Builds the text in three stages: a type line (projected, geographic or unknown) with
        /// projection parameters, then datum/ellipsoid/geoid, then units. strInfo is first assigned
        /// after the projection block, so an exception before that returns an empty string and a
        /// later one returns the text built so far. A null m_spatialRef ends in the catch with an
        /// empty result.
        /// </summary>
        string GetSpatialReferenceDetails()
        {
            string strInfo = "";
            try
            {
                string strSpatialRefType = "";
                string strSpatialRefParams = "";
                // Projected systems are tested first and only they fill strSpatialRefParams;
                // geographic and unknown systems leave it empty, so the later IsNullOrEmpty check
                // adds nothing for them.
                if (trycast<IProjectedCoordinateSystem>.obj(m_spatialRef))
                {
                    strSpatialRefType = Strings.InfoPrjCrdSystem;
                    IProjectedCoordinateSystem prjCoordSys = (IProjectedCoordinateSystem)m_spatialRef;
                    // projectionUnit is the degrees scalar reference. False easting and northing
                    // are passed through projectionUnit.Convert with the system's XY unit, while
                    // central meridian, latitude of origin, angle and scale are printed as stored.
                    IScalarReferenceFactory lfactory = new ScalarReferenceFactoryClass();
                    IScalarReference xyUnit = prjCoordSys.XYUnit;
                    IScalarReference projectionUnit = lfactory.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitDegrees);
                    // A projection type matched by no case leaves strSpatialRefParams empty, so
                    // only the type-and-name line appears above the datum.
                    switch (prjCoordSys.Projection.Type)
                    {
                        // UTM prints zone, hemisphere, central meridian and scale, with no false
                        // easting or northing and no unit conversion. Example: zone 33 with
                        // central meridian 15 and scale 0.9996 gives lines ending 33, the
                        // hemisphere label, 15.000000 and 0.999600.
                        case alrinorProjectionType.alrinorUTMProjection:
                            IUTMProjection utmProj = (IUTMProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeUTM);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoZoneNumber, utmProj.ZoneNumber);
                            // Any hemisphere value other than northern is shown with the south
                            // label.
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoHemisphere, (utmProj.Hemisphere== alrinorHemisphere.alrinorNorthernHemisphere ? Strings.InfoHemisphereNorth : Strings.InfoHemisphereSouth));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, utmProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, utmProj.Scale.ToString(c_strNumFormat));
                            break;
                        case alrinorProjectionType.alrinorMercatorProjection:
                        {
                            IMercatorProjection mercatorProj = (IMercatorProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeMercator);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(mercatorProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(mercatorProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, mercatorProj.CentralMeridian.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorObliqueMercatorProjection:
                        {
                            IObliqueMercatorProjection obliqueProj = (IObliqueMercatorProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeObliqueMercator);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(obliqueProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(obliqueProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, obliqueProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoLatitudeOfOrigin, obliqueProj.LatitudeOfOrigin.ToString(c_strNumFormat));
                            // ObliqueAxis picks both the value of this angle-type line (skew when
                            // true, azimuth when false) and the label of the next angle line, so
                            // false shows the azimuth label in both places.
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoAngleType, (obliqueProj.ObliqueAxis ? Strings.InfoSkew : Strings.InfoAzimuth));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", (obliqueProj.ObliqueAxis ? Strings.InfoAngle : Strings.InfoAzimuth), obliqueProj.Angle.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, obliqueProj.Scale.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorTransverseMercatorProjection:
                        {
                            ITransverseMercatorProjection transverseMercatorProj = (ITransverseMercatorProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeTM);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(transverseMercatorProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(transverseMercatorProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, transverseMercatorProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoLatitudeOfOrigin, transverseMercatorProj.LatitudeOfOrigin.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, transverseMercatorProj.Scale.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorCassiniSoldnerProjection:
                        {
                            ICassiniSoldnerProjection cassiniSoldnerProj = (ICassiniSoldnerProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeCassiniSoldner);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(cassiniSoldnerProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(cassiniSoldnerProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, cassiniSoldnerProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoLatitudeOfOrigin, cassiniSoldnerProj.LatitudeOfOrigin.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, cassiniSoldnerProj.Scale.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorStereographicProjection:
                        {
                            IStereographicProjection stereographicProj = (IStereographicProjection)prjCoordSys.Projection;
                            // Only the polar stereographic type gets the stereographic label;
                            // every other stereographic type is labelled double stereographic.
                            string strProjectionType = (stereographicProj.StereographicProjectionType == alrinorStereographicProjectionType.alrinorStereographicProjectionTypePolar ? Strings.InfoProjectionTypeStereographic : Strings.InfoProjectionTypeDoubleStereographic);
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, strProjectionType);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(stereographicProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(stereographicProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, stereographicProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoLatitudeOfOrigin, stereographicProj.LatitudeOfOrigin.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, stereographicProj.Scale.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorRSOProjection:
                        {
                            IRSOProjection rsoProj = (IRSOProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypeRSO);
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseEasting, projectionUnit.Convert(rsoProj.FalseEasting, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoFalseNorthing, projectionUnit.Convert(rsoProj.FalseNorthing, xyUnit).ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoCentralMeridian, rsoProj.CentralMeridian.ToString(c_strNumFormat));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoLatitudeOfOrigin, rsoProj.LatitudeOfOrigin.ToString(c_strNumFormat));
                            // Uses the same skew/azimuth labelling as the oblique Mercator case,
                            // driven here by rsoProj.ObliqueAxis.
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoAngleType, (rsoProj.ObliqueAxis ? Strings.InfoSkew : Strings.InfoAzimuth));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", (rsoProj.ObliqueAxis ? Strings.InfoAngle : Strings.InfoAzimuth), rsoProj.Angle.ToString(c_strNumFormat));
                            // Only alrinorRectifyWithSkew shows as skew; any other rectify type is
                            // shown as azimuth.
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoRectifyType, (rsoProj.RectifyType == alrinorRectifyProjectionType.alrinorRectifyTypeSkew ? Strings.InfoSkew : Strings.InfoAzimuth));
                            strSpatialRefParams += string.Format("\r\n    {0}: {1}", Strings.InfoScale, rsoProj.Scale.ToString(c_strNumFormat));
                            break;
                        }
                        case alrinorProjectionType.alrinorPredefinedProjection:
                        {
                            IPredefinedProjection predefProj = (IPredefinedProjection)prjCoordSys.Projection;
                            strSpatialRefParams = string.Format("\r\n  {0}: \"{1}\"", Strings.InfoProjection, Strings.InfoProjectionTypePredefined);
                            string strPredefinedProjection = "";
                            // Predefined projection names are fixed literals rather than localized
                            // Strings entries; any type not listed falls to the localized unknown
                            // label.
                            switch(predefProj.PredefinedProjectionType)
                            {
                                case alrinorPredefinedProjectionType.alrinorSwissProjection:
                                    strPredefinedProjection = "Swiss";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorNewZealandProjection:
                                    strPredefinedProjection = "New Zealand";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorMalayanRsoProjection:
                                    strPredefinedProjection = "Malayan";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorHungarianProjection:
                                    strPredefinedProjection = "Hungarian";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorBerlinSoldnerProjection:
                                    strPredefinedProjection = "Berlin";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDutchProjection:
                                    strPredefinedProjection = "Dutch";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorFinnishKKJProjection:
                                    strPredefinedProjection = "Finnish KKJ";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorSwiss95Projection:
                                    strPredefinedProjection = "Swiss95";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkBornholmProjection:
                                    strPredefinedProjection = "DK Bornholm";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkJyllandProjection:
                                    strPredefinedProjection = "DK Jylland";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkSjellandProjection:
                                    strPredefinedProjection = "DK Sjelland";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorSlovakKrovakProjection:
                                    strPredefinedProjection = "Slovak Krovak";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorRomaniaStereo70Projection:
                                    strPredefinedProjection = "Romania Stereo 70";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkBornholmS34Projection:
                                    strPredefinedProjection = "DK Bornolm S34";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkJyllandS34Projection:
                                    strPredefinedProjection = "DK Jylland S34";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorDenmarkSjellandS34Projection:
                                    strPredefinedProjection = "DK Sjelland S34";
                                    break;
                                case alrinorPredefinedProjectionType.alrinorCzechJTSKProjection:
                                    strPredefinedProjection = "Czech JTSK";
                                    break;
                                default:
                                    strPredefinedProjection = Strings.InfoUnknown;
                                    break;
                            }
                            // This block ends with its own CR-LF, and the datum text appended
                            // later starts with another one, so an empty line separates them in
                            // the output.
                            strSpatialRefParams += string.Format("\r\n    {0}: \"{1}\"\r\n", Strings.InfoPredefinedPrjType, strPredefinedProjection);
                            break;
                        }
                    }
                }
                else if (trycast<IGeographicCoordinateSystem>.obj(m_spatialRef))
                {
                    strSpatialRefType = Strings.InfoGeoCrdSystem;
                }
                else
                {
                    strSpatialRefType = Strings.InfoUnkCrdSystem;
                }

                // First line is the type label, a colon, then the quoted name, or nothing after
                // the colon when the name is null or empty; e.g. a name ABC gives <type>: "ABC".
                strInfo = string.Format("{0}: {1}", 
                    strSpatialRefType, 
                    (string.IsNullOrEmpty(m_spatialRef.Name) ? "" : string.Format("\"{0}\"", m_spatialRef.Name)));
                if (!string.IsNullOrEmpty(strSpatialRefParams))
                {
                    strInfo += strSpatialRefParams;
                }
                // Datum, ellipsoid and units are read for every kind of reference, so a missing
                // datum or ellipsoid throws here and the returned text stops after the projection
                // block.
                IEllipsoid ellipsoid = m_spatialRef.Datum.Ellipsoid;
                // The ellipsoid is shown by semi-major axis and inverse flattening, computed as
                // 1/Flattening in double arithmetic. A flattening of 1/298.257223563 prints as
                // about 298.257223563 to 12 decimals, and a flattening of zero gives infinity
                // rather than an exception.
                strInfo += string.Format("\r\n  {0}: {1}\r\n    {2}: {3}\r\n      {4}: {5}\r\n      {6}: {7}",
                    Strings.InfoDatum,
                    (string.IsNullOrEmpty(m_spatialRef.Datum.Name) ? "" : string.Format("\"{0}\"", m_spatialRef.Datum.Name)),
                    Strings.InfoEllipsoid,
                    (string.IsNullOrEmpty(ellipsoid.Name) ? "" : string.Format("\"{0}\"", ellipsoid.Name)),
                    Strings.InfoSemiMajorAxis,
                    ellipsoid.SemiMajorAxis.ToString("F12"),
                    Strings.InfoInverseFlattening,
                    (1/ellipsoid.Flattening).ToString("F12"));
                IGeoid geoid = m_spatialRef.Datum.Geoid;
                // Geoid lines appear only when the datum has a geoid. The offset model shows one
                // average separation to three decimals; any other model shows only the last
                // segment of its dataset path, taken with Path.GetFileName.
                if (geoid != null)
                {
                    strInfo += string.Format("\r\n    {0}: {1}",
                        Strings.InfoGeoid,
                        (string.IsNullOrEmpty(geoid.Name) ? "" : string.Format("\"{0}\"", geoid.Name)));
                    if (geoid.Type == alrinorGeoidModelType.alrinorGeoidModelTypeOffset)
                    {
                       strInfo += string.Format("\r\n      {0}: {1}", Strings.InfoAverageGeoidSeparation, geoid.AverageGeoidSeparation.ToString("F3"));
                     }
                    else
                    {
                        strInfo += string.Format("\r\n      {0}: {1}", Strings.InfoModel, System.IO.Path.GetFileName(geoid.GeoidModel.Dataset));
                    }
                }
                // Units are taken from the spatial reference itself, not from the projection. Each
                // is shown as its name plus its conversion factor to 12 decimals, e.g. a factor of
                // 1 prints as (1.000000000000). The XY label is a literal, while the height label
                // is localized.
                IScalarReference zUnit = m_spatialRef.ZUnit;
                IScalarReference xyUnit1 = m_spatialRef.XYUnit;
                strInfo += string.Format("\r\n  {0}\r\n    {1}: {2} ({3})\r\n    {4}: {5} ({6})",
                    Strings.InfoUnits,
                    "XY",
                    xyUnit1.Name,
                    xyUnit1.ConversionFactor.ToString("F12"),
                    Strings.InfoHeight,
                    zUnit.Name,
                    zUnit.ConversionFactor.ToString("F12"));
            }
            catch (Exception ex)
            {
                // Logged and swallowed so the dialog can still open; the caller gets whatever text
                // was built before the failure.
                log.Error(ex);
            }
            return strInfo;
        }


        #region Event Handlers

        /// <summary>
        /// Handles the Clicked event of the okButton control.
        /// Closes the dialog and reports DialogViewResult.OK
        /// </summary>
        private void OnOkButtonClicked()
        {
            try
            {
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.OK);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            // Close is outside the try, so the dialog closes even when an OnClosed handler throws;
            // OnClosed fires first, while the view model is still open.
            Close(this);
        }

        /// <summary>
        /// Handles the Clicked event of the cancel button.
        /// Closes the dialog and reports DialogViewResult.Cancel
        /// </summary>
        private void OnCancelButtonClicked()
        {
            try
            {
                // The null check skips the event when nothing is subscribed; the dialog still
                // closes with no result reported.
                if (this.OnClosed != null)
                {
                    this.OnClosed(DialogViewResult.Cancel);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            Close(this);
        }

        #endregion Event Handlers


        #region IDialogViewModel Members

        /// <summary>
        /// Title and Message are plain storage for the dialog host; setting them raises no
        /// property-change notification.
        /// </summary>
        public string Title 
        {
            get 
            {
                return (this.m_strTitle);
            }
            set
            {
                this.m_strTitle = value;
            }
        }

        public string Message
        { 
            get
            {
                return (this.m_strMsg);
            }
            set
            {
                this.m_strMsg = value;
            }
        }

        public ICommand Apply
        {
            get
            {
                // Apply is the OK command here; the ?? operator builds it on first access and
                // caches it in the field.
                this.m_cmdOkBtnClicked = this.m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
                return this.m_cmdOkBtnClicked;
            }
        }

        public ICommand Cancel
        {
            get
            {
                // Cached the same way as Apply, but wired to the handler that reports Cancel.
                this.m_cmdCancelBtnClicked = this.m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
                return this.m_cmdCancelBtnClicked;
            }
        }

        #endregion IDialogViewModel Members
    }
}
