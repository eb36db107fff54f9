/*
 * Fills a point-information dialog with the coordinates of an editor feature's active vertex.
 * Setting FeatureItem reads the project's spatial reference and datum transformation from the
 * application singleton, formats the vertex through a coordinate converter, and fills two bound
 * lists: one in the project's own system and one in geographic coordinates from a projected copy
 * of the vertex. The title and visibility setters raise change notifications so bound views
 * refresh. The Apply command reports an OK result to OnClosed subscribers and then closes the view
 * model. Errors in the constructor, the FeatureItem setter and the close handler are logged and
 * swallowed rather than thrown.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Exceptions;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Acts as a dialog view model: callers subscribe to OnClosed to learn the result when the user
    /// confirms.
    /// </summary>
    class PointInfoViewModel : MvxViewModel, ALRINOR.Zeno.Framework.IDialogEvents
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public const string PARAMETER_INDEX = "Index";
        #region DialogEvents EventHandler

        /// <summary>
        /// Raised only from the OK handler, with DialogViewResult.OK; no other result is raised
        /// here.
        /// </summary>
        public event DialogEvents.OnClosedEventHandler OnClosed;

        #endregion


        private string m_strMsg = ALRINOR.Zeno.ZenoMobile.Strings.PointInfo;
        private string m_strTitle = ALRINOR.Zeno.ZenoMobile.Strings.PointInfo;
        private ICommand m_cmdOkBtnClicked;
        private const string c_strNumFormat = "F6";
        private ZenoVisibility m_eProjCoordVisibility;
        private string m_strProjCoordTitle;
        private string m_strGeoCoordTitle;
        /// <summary>
        /// The geographic and projected lists are created once and then cleared and refilled in
        /// place, so bound views keep the same instances unless the public setters replace them.
        /// </summary>
        private ObservableCollection<PointInfoTemplate> m_lstGeoCoordInfo;
        private ObservableCollection<PointInfoTemplate> m_lstProjCoordInfo;

        public PointInfoViewModel()
        {
            try
            {
                m_cmdOkBtnClicked = new MvxCommand(OnOkButtonClicked);
                m_lstProjCoordInfo = new ObservableCollection<PointInfoTemplate>();
                m_lstGeoCoordInfo = new ObservableCollection<PointInfoTemplate>();
            }
            catch (Exception ex)
            {

                log.Error(ex);
            }
        }
        /// <summary>
        /// Write-only; the whole panel is rebuilt each time a feature is assigned. A null value, or
        /// an application instance that is not an IZenoMobileApplication, throws inside the try and
        /// is only logged, leaving the lists as they were.
        /// </summary>
        public Editor.FeatureItem FeatureItem
        {
            set
            {
                try
                {
                    IZenoMobileApplication app = ZenoApp.GetInstance() as IZenoMobileApplication;
                    ISpatialReference pjSR = app.Project.SpatialReference;
                    IDatumTransformation transformation = app.Project.DatumTransformation;
                    AppCore.FormatCoordinateValueConverter conv = new AppCore.FormatCoordinateValueConverter();
                    IPoint ptActvVertex = value.ActiveVertex;
                    ISpatialReference defGeoSR = CoordUtil.GetGeographicCoordinateSystemForWGS84();
                    // The height string is formatted once and reused as the third row of both
                    // lists.
                    string zValue = (string)conv.Convert(ptActvVertex, typeof(string), "Z:3", CultureInfo.CurrentCulture);
                    // Which branch runs sets the projected section: a projected system shows
                    // easting, northing and height; a geographic system shows latitude, longitude
                    // and height unless its datum code is 6326. Any other kind of spatial
                    // reference leaves the projected list and visibility untouched.
                    if (trycast<IProjectedCoordinateSystem>.obj(pjSR))
                    {
                        m_lstProjCoordInfo.Clear();
                        /*******Projected Coords*********/
                        m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Easting + ":", Value = (string)conv.Convert(ptActvVertex, typeof(string), "X:3", CultureInfo.CurrentCulture) });
                        m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Northing + ":", Value = (string)conv.Convert(ptActvVertex, typeof(string), "Y:3", CultureInfo.CurrentCulture) });
                        m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Height + ":", Value = zValue });
                        ((IPoint)((IClone)ptActvVertex).Clone()).Project(defGeoSR, transformation);
                        ProjectedCoordinateTitle = pjSR.Name;
                        ProjectedCoordinateSystemVisibility = ZenoVisibility.Visible;
                    }
                    else if (trycast<IGeographicCoordinateSystem>.obj(pjSR))
                    {
                        // With datum code 6326 the projected section is hidden, and its list is
                        // not cleared, so rows from an earlier feature stay in the collection
                        // behind the hidden section.
                        if ((cast<IGeographicCoordinateSystem>.obj(pjSR)).Datum.Code == 6326)
                        {
                            ProjectedCoordinateSystemVisibility = ZenoVisibility.Gone;
                        }
                        else
                        {
                            // Latitude is read from the Y axis and longitude from the X axis, so Y
                            // comes first here, unlike the easting-then-northing order above.
                            m_lstProjCoordInfo.Clear();
                            /******Projected Coords********/
                            m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Latitude + ":", Value = (string)conv.Convert(ptActvVertex, typeof(string), "Y:5", CultureInfo.CurrentCulture) });
                            m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Longitude + ":", Value = (string)conv.Convert(ptActvVertex, typeof(string), "X:5", CultureInfo.CurrentCulture) });
                            m_lstProjCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Height + ":", Value = zValue });
                            ProjectedCoordinateTitle = pjSR.Name;
                            ProjectedCoordinateSystemVisibility = ZenoVisibility.Visible;
                        }
                    }
                    // Projecting a clone rather than the vertex itself keeps the feature's active
                    // vertex in its original coordinates, because Project is used for its effect
                    // on the point and its return value is ignored.
                    var clonePt = (IPoint)((IClone)ptActvVertex).Clone();
                    clonePt.Project(defGeoSR, transformation);
                    /******geographic coordinates*********/
                    m_lstGeoCoordInfo.Clear();
                    // If a conversion below throws, the list has already been cleared and may be
                    // left with fewer than three rows.
                    GeographicCoordinateTitle = defGeoSR.Name;
                    m_lstGeoCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Latitude + ":", Value = (string)conv.Convert(clonePt, typeof(string), "Y:5", CultureInfo.CurrentCulture) });
                    m_lstGeoCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Longitude + ":", Value = (string)conv.Convert(clonePt, typeof(string), "X:5", CultureInfo.CurrentCulture) });
                    m_lstGeoCoordInfo.Add(new PointInfoTemplate() { Title = Zeno.ZenoMobile.Strings.Height + ":", Value = zValue });
                }
                catch (Exception ex)
                {

                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Sets the value that indicates whether the Projcoordinate System is displayed or not.
        /// </summary>
        public ZenoVisibility ProjectedCoordinateSystemVisibility
        {
            get
            {
                return m_eProjCoordVisibility;

            }
            // Every assignment raises the notification, even when the value is unchanged.
            set
            {
                m_eProjCoordVisibility = value;
                RaisePropertyChanged(() => ProjectedCoordinateSystemVisibility);
            }
        }

        /// <summary>
        /// Sets the value that indicates the Projected coordinate points.
        /// </summary>
        public ObservableCollection<PointInfoTemplate> ProjectedCoordinateInfo
        {
            get
            {
                return m_lstProjCoordInfo; 
            }
            // Replacing the collection makes later FeatureItem assignments fill the new instance,
            // since the setter works through the field.
            set
            {
                m_lstProjCoordInfo = value;
                RaisePropertyChanged(() => ProjectedCoordinateInfo);
            }
        }

        public ObservableCollection<PointInfoTemplate> GeographicCoordinateInfo
        {
            get { return m_lstGeoCoordInfo; }
            set
            {
                m_lstGeoCoordInfo = value;
                RaisePropertyChanged(() => GeographicCoordinateInfo);
            }
        }

        public string ProjectedCoordinateTitle
        {
            get
            {
                return m_strProjCoordTitle;
            }
            set
            {
                m_strProjCoordTitle = value;
                RaisePropertyChanged(() => ProjectedCoordinateTitle);
            }
        }

        public string GeographicCoordinateTitle
        {
            get { return m_strGeoCoordTitle; }
            set
            {
                m_strGeoCoordTitle = value;
                RaisePropertyChanged(() => GeographicCoordinateTitle);
            }
        }

        /// <summary>
        /// Gets the text assigned to show on the ok button.
        /// </summary>
        public string OKButtonText
        {
            get
            {
                return Strings.OK;
            }
        }

        /// <summary>
        /// Gets the ok button ic command.
        /// </summary>
        public ICommand Apply
        {
            // Bound as the OK button's command; created once in the constructor.
            get { return m_cmdOkBtnClicked; }
        }

        private void OnOkButtonClicked()
        {
            try
            {
                // The result is delivered before Close so subscribers act while the view model is
                // still open; with no subscribers only the close happens.
                if (OnClosed != null)
                    OnClosed(DialogViewResult.OK);

                Close(this);
            }
            catch (Exception ex)
            {

                log.Error(ex);
            }
        }

        /// <summary>
        /// One display row: a localized label ending in a colon and the converter's formatted
        /// coordinate text.
        /// </summary>
        internal class PointInfoTemplate
        {
            public string Title { get; set; }
            public string Value { get; set; }
        }
    }

}
