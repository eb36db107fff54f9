/*
 * Acts as the Android application object. On startup it unpacks the bundled help, base map,
 * coordinate-system and geoid assets, loads projects from internal and SD storage, then loads
 * settings, survey systems, measurement systems and the upper toolbar, and serves them to the app
 * through IZenoMobileApp. A map activity is attached through MapActivity. Once its renderer
 * reports initialization, the active project's layers and saved view are pushed into the map, and
 * later map layer events are mirrored back into the project. Switching projects goes through the
 * Project setter, while create, import, move and delete keep m_lstProjects in step and raise the
 * project management events.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using log4net;
using Android.App;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Runtime;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.ZenoMobile;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.MapRenderEngine;
using SysUtil = ALRINOR.SystemUtilities.SysUtil;
using MvxExtensions = ALRINOR.Zeno.Framework.MvxExtensions;
using Notification = ALRINOR.Zeno.Framework.Notification;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;
using Strings = ALRINOR.Zeno.ZenoMobile.Strings;
using AppUtilities = ALRINOR.Zeno.ZenoMobile.AppUtilities;
using ALRINOR.SystemUtilities;

using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno
{
	/// <summary>
	/// Registered with Android as the process Application, so the runtime builds it through the
	/// (IntPtr, JniHandleOwnership) constructor before any activity runs. OnCreate then fills the
	/// app-wide state held in the fields below.
	/// </summary>
	[Application]
	class ZenoMobileApp : Android.App.Application, IZenoMobileApp
    {
        /// <summary>
        /// Names of assets inside the APK. The two zips are unpacked into the Zeno data folder on
        /// demand, while the serial list is read record by record in UpdateEquipmentId.
        /// </summary>
        private const string HELP = "Help.zip";
        private const string SERIALS = "Zeno20.txt";
        private const string BASE_MAP = "BaseMap.zip";

        private const string PROJECTS_FOLDER = "Projects/";

        /// <summary>
        /// Shared-preference keys that store the product version for which the help and
        /// coordinate-system files were last unpacked. A mismatch with the running version triggers
        /// a reinstall.
        /// </summary>
        private const string SP_HELP_FILE_VERSION = "app.HelpFileVersion";
        private const string SP_CRDSYS_FILE_VERSION = "app.CrdSysFileVersion";

        /// <summary>
        /// All known projects from both storage locations, normally kept sorted by SortProjects. A
        /// project is identified by its name plus StorageLocation, and each project added here
        /// removes itself through its OnDelete handler.
        /// </summary>
        private List<IProject> m_lstProjects = new List<IProject>();
        private IList<IToolBar> m_lstToolBars = new List<IToolBar>();
        private List<ISurveySystem> m_lstSurveySystems = new List<ISurveySystem>();
        private IEditor m_Editor;
        /// <summary>
        /// The currently open project, or null before the first Project assignment. The Project
        /// setter replaces it, and the SD unmount handler can clear it.
        /// </summary>
        private IProject m_ActiveProject = null;

        private SystemSettingsManager m_SystemSettings = new SystemSettingsManager();
        private IMapActivity m_MapActivity = null;
        private ISurveySystem m_ActiveSurveySystem = null;
        private MeasurementSystems m_MeasurementSystems = null;
        /// <summary>
        /// Set by OnMapInitialized and cleared by OnMapDestroyed. While it is false, the Map
        /// property returns null and LoadLayers does nothing.
        /// </summary>
        private bool m_bMapInitialized = false;

        const string PREDEFINED_COORD_SYSTEMS = "SpatialReferences.zip";
        private const string DATUMTRANSFORMATION_CATALOG = "DatumTransformations.xml";
        /// <summary>
        /// Threshold in bytes used by CreateProject. The check uses &lt;=, so exactly 1,000,000
        /// free bytes is already refused.
        /// </summary>
        private const int MIN_FREE_PROJECT_MEMORY = 1000000;//1MB

        private static readonly log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ZenoMobileApp(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer) {
            // Native libraries are loaded here, before OnCreate, so that the native-backed classes
            // used during startup can be created. The static guard in LoadNativeLibraries turns
            // later calls into a no-op.
            LoadNativeLibraries();
        }

        public override void OnCreate()
        {
            // The whole startup runs inside one try block. The first step that throws skips every
            // later step, and the error is only logged, so the app can come up with partially
            // loaded state.
            try
            {
                base.OnCreate();

                //install external components if not already installed
                InstallHelp();
                // The help and base map installers return right after starting a worker thread, so
                // their unzipping overlaps the steps below.
                InstallBaseMap();
                InstallPredefinedCoordinateSystems();
                // Hands this instance to the shared application accessor. The worker thread
                // started by InstallHelp calls ZenoApp.GetInstance() later, which relies on this
                // registration.
                ZenoApp.Register(this);

                Utilities.GeoDatabase.Register();
                ZenoUtil.SetApplicationCachePath(Android.App.Application.Context.CacheDir.AbsolutePath);
                GNSSMeasurementEngine.ApplicationType = ProductType.ZenoMobile;

                // Projects from both storages are loaded before the mount receiver is registered,
                // so the receiver only handles later mount changes.
                LoadProjects();

                IntentFilter filter = new IntentFilter();
                filter.AddAction(Intent.ActionMediaMounted);
                filter.AddAction(Intent.ActionMediaUnmounted);
                filter.AddDataScheme(ContentResolver.SchemeFile);
                // On mount, the SD projects are appended and the list is re-sorted. On unmount,
                // every SD project is dropped; if the active project lived on the SD card, it is
                // closed and the user is sent to project management. If Close throws, the
                // assignment to null is skipped and m_ActiveProject keeps pointing at the project.
                Application.Context.RegisterReceiver(new ExternalStorageMountingReceiver(delegate() { 
                    if (MemoryManager.Instance.IsExternalStorageAvailable) {
                        LoadProjects(StorageType.ExternSD);
                        SortProjects();
                    } else {
                        m_lstProjects.RemoveAll(project => project.StorageLocation == StorageType.ExternSD);

                        if (m_ActiveProject != null && m_ActiveProject.StorageLocation == StorageType.ExternSD) {
                            try {
                                m_ActiveProject.Close();
                                m_ActiveProject = null;
                            } catch (Exception exception) {
                                log.Debug(exception.Message, exception);
                            }
                            MvxExtensions.ShowViewModel<ProjectManagementViewModel>(null);

                        }
                    }
                }), filter);

                // Settings are loaded before the survey systems and the toolbar is built last. As
                // a result, each tool's Init(this) runs after the survey system list and the
                // active system are already set.
                LoadSystemSettings();
                LoadSurveySystems();
                LoadMeasurementSystems();
                LoadToolBars();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Rebuilds the map from the active project. LoadLayers first replaces the layers, then the
        /// project's stored initial rotation and position are applied. A NaN angle leaves the
        /// rotation unchanged and a null center leaves the position unchanged. Nothing beyond the
        /// layers is done when Map is null or no project is active.
        /// </summary>
        private void ResetMap() {
            LoadLayers();

            IPoint center;
            double scale, angle;
            IMapView map = this.Map as IMapView;
            if (map != null && m_ActiveProject != null) {
                (m_ActiveProject as Project).GetInitialMapCenter(out center, out scale, out angle);
                if (!Double.IsNaN(angle)) {
                    map.SetRotation(angle, 0);
                }
                if (center != null) {
                    map.SetPositionEx(center, scale, 0);
                }
            }
        }

        /// <summary>
        /// Called after a layer is added or inserted. The project's data extent is compared with
        /// the map's visible extent. When the visible extent reaches beyond the data on any side,
        /// SetInitialMapExtent stores a new initial center and scale derived from the data.
        /// </summary>
        private void UpdateMapExtent() {
            double minx, miny, maxx, maxy;
            IEnvelope queried = (Project as Project).QueryExtent();
            queried.GetCoordinates(out minx, out miny, out maxx, out maxy);
            // Zero width and zero height together give no usable scale, so this case is skipped.
            // An extent that is flat along only one axis still goes on to the comparison.
            if (queried.Height == 0 && queried.Width == 0) { }
            else {
                double mapMinX, mapMinY, mapMaxX, mapMaxY;
                (Map as IMapView).Extent.GetCoordinates(out mapMinX, out mapMinY, out mapMaxX, out mapMaxY);
                if (mapMinX < minx || mapMinY < miny || mapMaxX > maxx || mapMaxY > maxy) {
                    SetInitialMapExtent(queried);
                }
            }
        }

        /// <summary>
        /// Looks up this device's serial number in the serial list asset and writes the matching
        /// equipment id to the hardkey. The asset is read as 17-byte ASCII records split at ';'
        /// into serial and equipment id. The search stops at the first matching serial whether or
        /// not SetEquipmentId succeeds. A record that UInt32.Parse rejects throws, which ends the
        /// search and is only logged.
        /// </summary>
        private void UpdateEquipmentId() {
            try {
                UInt32 serialNumber = SystemInfo.GetSerialNumber();

                using (Stream stream = Application.Context.Assets.Open(SERIALS)) {
                    byte[] buffer = new byte[32];
                    char cSeparator;
                    cSeparator = ';';

                    // Each read fills only the first 17 bytes of the 32-byte buffer, and later
                    // bytes stay zero. The loop ends as soon as a read returns fewer than 17
                    // bytes, so a trailing partial record is ignored.
                    while (17 == stream.Read(buffer, 0, 17)) {
                        string[] serials = System.Text.Encoding.ASCII.GetString(buffer).Split(cSeparator);

                        if (serialNumber == UInt32.Parse(serials[0])) {
                            if (SystemInfo.SetEquipmentId(UInt32.Parse(serials[1]))) {
                                //A new equipmentID is written to hardkey
                                break;
                            }
                            else {
                                log.Debug("EquipmentId not set.");
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }
        
        /// <summary>
        /// Turns a data extent into an initial map center and scale and saves them in the active
        /// project. The measured side of the extent is compared with the device frame size,
        /// converted from pixels to metres using the display density.
        /// </summary>
        private void SetInitialMapExtent(IEnvelope ext) {
            RECT map = (Map as IMapView).DeviceFrame;

            //check size of query extent
            double dWidth;
            double dScale;

            // The extent's larger side is measured. In both branches the screen size in pixels
            // comes from the frame's Right value.
            if (ext.Width > ext.Height) {
                dWidth = ext.Width;
                dScale = map.Right;
            }
            else {
                dWidth = ext.Height;
                dScale = map.Right;
            }
            //project unit might not be 'm', a convert is necessary
            IGeographicCoordinateSystem geoSys = cast<IGeographicCoordinateSystem>.obj((cast<IGeometry>.obj(ext)).SpatialReference);
            // A geographic coordinate system is detected by the cast. In that case the width is
            // converted with the unit of scalar type 501 and multiplied by 6378*1000, so the scale
            // formula below receives a length rather than the system's own XY unit.
            if (geoSys != null) {
                dWidth = (6378 * 1000) * geoSys.XYUnit.Convert(dWidth,
                    new ScalarReferenceFactoryClass().GetScalarReferenceByType(501));
            }


            //calculate scale
            var metrics = this.Resources.DisplayMetrics;
            double ppi = (metrics.Xdpi + metrics.Ydpi) / 2; // pixel per inch
            // Example: Xdpi 320 and Ydpi 320 give a ppi of 320. A frame Right of 1080 px is
            // 1080/320*0.0254 ≈ 0.0857 m on screen, so a 500 m wide extent gives a scale of about
            // 5833.
            double dMapScale = dWidth / (dScale / ppi * 0.0254); // 1inch = 0.0254m

            // Scales below 400 are raised to 400, so a very small extent, such as 10 m giving
            // about 117, does not zoom in further than that.
            if (dMapScale < 400)
                dMapScale = 400;
            (m_ActiveProject as Project).SetInitialMapCenter(ext.CenterPoint, dMapScale,0);
            (m_ActiveProject as Project).Save();
        }

        /// <summary>
        /// Replaces all map layers with the active project's layers and applies the project's
        /// spatial reference and datum transformation. Map layer events are detached first because
        /// OnLayerAdded writes each added layer into the project, which during a reload would call
        /// Project.AddLayer for layers the project already holds. A failing layer is logged and
        /// skipped.
        /// </summary>
        private void LoadLayers() {
            if (!m_bMapInitialized) {
                return;
            }

            try {
                DetachMapViewEvents();

                (Map as MapView).Reset();
                if (Project != null) {
                    Map.SpatialReference = Project.SpatialReference;
                    Map.DatumTransformation = Project.DatumTransformation;
                    foreach (ILayer layer in Project.Layers) {
                        try {
                            Map.AddLayer(layer);
                        }

                        catch (Exception ex) {
                            log.Error(ex);
                        }
                    }
                }

            }

            catch (Exception ex) {
                log.Error(ex);
            }
            // Placed after both catch blocks, so the layer events are re-attached even when the
            // reset or a layer fails. The early return above, taken before the map is initialized,
            // skips both the detach and this attach.
            AttachMapViewEvents();
        }

        /// <summary>
        /// Rebuilds the project list from scratch: internal storage first, then the SD card, then
        /// one sort. A new list object is assigned rather than cleared, so an enumerable handed out
        /// earlier through Projects still refers to the old list.
        /// </summary>
        private void LoadProjects()
        {
            try
            {
                m_lstProjects = new List<IProject>();
                LoadProjects(StorageType.Internal);
                LoadProjects(StorageType.ExternSD);

                SortProjects();
            }
            catch(Exception ex) {
                log.Error(ex);
            }
        }

        private void SortProjects()
        {
            // Orders projects by String.Compare of their names, which is culture-sensitive. Equal
            // names are ordered by the numeric value of StorageLocation, so one name on both
            // storages gives two adjacent entries in a fixed order.
            m_lstProjects.Sort(delegate(IProject p1, IProject p2)
            {
                int iCompare = String.Compare(p1.Name, p2.Name);
                if (iCompare == 0)
                {
                    if (p1.StorageLocation < p2.StorageLocation)
                        iCompare = -1;
                    else if (p1.StorageLocation > p2.StorageLocation)
                        iCompare = 1;
                }

                return iCompare;
            });
        }

        /// <summary>
        /// Treats every subdirectory of the storage's projects folder as a project candidate, and
        /// lists only folders whose LoadProjectInfo returns true. A folder that throws is logged
        /// and skipped without stopping the others, and a missing root folder yields nothing. The
        /// list is appended to, not cleared, and is not sorted here.
        /// </summary>
        private void LoadProjects(StorageType eStorageLocation)
        {
            try
            {
                log.Debug("loading projects from:"+ eStorageLocation.ToString());
                string strRootPath = GetProjectsRootPath(eStorageLocation);
                log.Debug("GetProjectsRootPath:" + strRootPath);
                if (Directory.Exists(strRootPath))
                {
                    log.Debug("root path found:");
                    string[] projectPaths = Directory.GetDirectories(strRootPath);
                    foreach (string path in projectPaths)
                    {
                        try
                        {
                            var prj = new Project(path, InvokeOnProjectDeleted);
                            if (prj.LoadProjectInfo())
                            {
                                m_lstProjects.Add(prj);

                                // The listed project removes itself from m_lstProjects when
                                // deleted. LoadArchive and CreateProject attach the same handler.
                                prj.OnDelete += delegate()
                                {
                                    m_lstProjects.Remove(prj);
                                };
                            }
                        }
                        catch (Exception ex) { log.Error("Failed to load project info.", ex); }
                    }
                }
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Builds the single upper toolbar with five tools in display order, registers it, and then
        /// initializes each tool against this app. A tool whose Init throws is logged and the
        /// remaining tools are still initialized. Any exception outside that loop is swallowed
        /// without logging.
        /// </summary>
        private void LoadToolBars() {
            try {
                log.Debug("Create upper toolbar");
                //Upper toolbar
                IToolBar toolBar = new ToolBar("UpperToolbar");

                //Add tools to the toolbar
                toolBar.AddTool(new ALRINOR.Zeno.ZenoMobile.Tools.MeasureGPSPosition());
                toolBar.AddTool(new ALRINOR.Zeno.ZenoMobile.Tools.ConnectRefStation());
                toolBar.AddTool(new ALRINOR.Zeno.ZenoMobile.Tools.CenterMapOnGPS());
                toolBar.AddTool(new ALRINOR.Zeno.ZenoMobile.Tools.DigitizePoints());
                toolBar.AddTool(new ALRINOR.Zeno.ZenoMobile.Tools.ToggleDistoMode());

                //Register the toobar to the toolbar list
                m_lstToolBars.Add(toolBar);
                for (int i = 0; i < toolBar.NumberOfTools; i++) {
                    try {
                        toolBar.GetTool(i).Init(this);
                    }
                    catch (Exception ex) {
                        log.Error(ex);
                    }
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Static, so the guard holds for the whole process. The libraries load in this fixed
        /// sequence. If any load throws, the flag stays false and the next constructor call starts
        /// again from the first library.
        /// </summary>
        private static bool m_bNativeLibsLoaded = false;
        private void LoadNativeLibraries() {
            try {
                if (m_bNativeLibsLoaded)
                    return;

                Java.Lang.JavaSystem.LoadLibrary("gnustl_shared");
                Java.Lang.JavaSystem.LoadLibrary("SystemUtilities");
                Java.Lang.JavaSystem.LoadLibrary("Atl");
                Java.Lang.JavaSystem.LoadLibrary("SpatialReferences");
                Java.Lang.JavaSystem.LoadLibrary("Geometry");
                Java.Lang.JavaSystem.LoadLibrary("MapGraphics");
                Java.Lang.JavaSystem.LoadLibrary("DataSources");
                Java.Lang.JavaSystem.LoadLibrary("SurveyComputations");

                m_bNativeLibsLoaded = true;
            }
            catch (Exception ex) {
                log.Debug(ex);
            }
        }

        /// <summary>
        /// Besides loading the settings file, this method wires several app-wide services:
        /// low-storage notifications, equipment id lookup, update monitoring on Zeno20 devices, the
        /// Dropbox token and license expiry notifications. An exception from any step propagates to
        /// OnCreate and skips everything after it.
        /// </summary>
        private void LoadSystemSettings() {
            m_SystemSettings.File = MemoryManager.Instance.GetPath(StorageType.Internal) +
                "Alrinor Geosystems/Zeno/Settings/ZenoMobileSettings.cfg";
            m_SystemSettings.Load();

            // Guarantees that an ApplicationSettings entry exists, so the Project setter's cast
            // finds an object in which to record the last used project.
            if (!(SystemSettings.Get(ApplicationSettings.Name) is ApplicationSettings)) {
                m_SystemSettings.Set(ApplicationSettings.Name, new ApplicationSettings());
            }

            //register for low memory actions
            MemoryManager.Instance.StartMemoryMonitoring();
            MemoryManager.Instance.OnMemoryLowEvent += new ALRINOR.SystemUtilities.MemoryManagerEvents.MemoryLowEventHandler(
                delegate(StorageType type, long left) {
                    // Example: left = 5,242,880 bytes gives 5,242,880 / 1024 / 1024 = 5.0 MB. The
                    // value is rounded to two decimals for the message.
                    double freeMemeoryMB = Math.Round((Double)(left / 1024F / 1024F), 2);
                    Notification notification = new Notification();

                    notification.Title = Strings.StorageLowTitle;

                    // Each storage type gets its own notification ID, so internal and SD warnings
                    // are kept apart. Any other type leaves the ID at the Notification default.
                    switch (type) {
                        case StorageType.Internal:
                            notification.ID = 10010;
                            break;
                        case StorageType.ExternSD:
                            notification.ID = 10009;
                            break;
                    }

                    notification.Message = String.Format(Strings.StorageLowMessage,
                        AppUtilities.ToUiString(type), freeMemeoryMB);

                    // The notification is posted through the MvvmCross main thread dispatcher. A
                    // low-memory event raised before that dispatcher exists produces no
                    // notification.
                    if (MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance != null)
                        MvvmCross.Platform.Core.MvxSingleton<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() => {
                            try {
                                NotificationManager.GetInstance().Update(notification);
                            }
                            catch (Exception ex) {
                                log.Error(ex);
                            }
                        });
                });

            // A zero equipment id triggers the lookup in the serial list. The variable keeps the
            // value read here, and that value is what the update manager receives below.
            UInt32 id = SystemInfo.GetEquipmentId();
            if (id == 0) {
                UpdateEquipmentId();
            }

            string version = ALRINOR.Zeno.Product.Info(ProductType.ZenoMobile).Version;
            log.Info(string.Format("Version: {0}", version));

            // Update monitoring starts only on devices that report as Zeno20. The device is
            // identified to the monitor by component name, running version and equipment number.
            if (SystemInfo.IsZeno20()) {
                MyWorldUpdateManager updateMgr = new MyWorldUpdateManager();
                updateMgr.ComponentName = UpdateCode.ZenoMobile_Android;
                updateMgr.CurrentVersion = version;
                updateMgr.EquipmentNumber = id.ToString();
                updateMgr.RegisterEvents();
                updateMgr.StartUpdateMonitoring();
            }

            // A stored Dropbox token is handed to the shared client at startup. When no
            // DropBoxSettings entry exists, the client is not touched.
            DropBoxSettings settings = SystemSettings.Get(DropBoxSettings.Name) as DropBoxSettings;
            if (settings != null)
                CloudStorage.DropBox.DropBoxStorageClient.Instance.Token = settings.Token;

            // License notifications are wired only when the license manager also implements
            // ILicenseManagerEvents. Each handler just adds a notification, with the remaining
            // days filled in where given.
            ILicenseManagerEvents licenseEvents = LicenseManager.GetInstance() as ILicenseManagerEvents;
            if (licenseEvents != null) {
                licenseEvents.OnLicenseExpiring += delegate(int days) {
                    Notification notification = new Notification(
                        AppCore.Strings.LicenseExpiringTitle,
                        String.Format(AppCore.Strings.LicenseExpiringDescription, AppCore.AppUtilities.ToUiString(ProductType.ZenoMobile), days));

                    NotificationManager.GetInstance().Add(notification);
                };

                licenseEvents.OnMaintenanceExpiring += delegate(int days) {
                    Notification notification = new Notification(
                        AppCore.Strings.LicenseMaintenanceExpiringTitle,
                        String.Format(AppCore.Strings.LicenseMaintenanceExpiringDescription, days));

                    NotificationManager.GetInstance().Add(notification);
                };

                licenseEvents.OnMaintenanceExpired += delegate() {
                    Notification notification = new Notification(
                        AppCore.Strings.LicenseMaintenanceExpiredTitle,
                        AppCore.Strings.LicenseMaintenanceExpiredDescription);

                    NotificationManager.GetInstance().Add(notification);
                };
            }
        }

        /// <summary>
        /// Starts up to three survey systems, each in its own try block, so one failure does not
        /// stop the others. Only the GNSS system becomes the active SurveySystem here; Disto and
        /// Digitizer are only added to the list. Startup runs before Add, so a system whose startup
        /// throws is never listed.
        /// </summary>
        private void LoadSurveySystems() {
            //Load GNSSSurveySystem
            ISurveySystem gnssSurveySys = new GNSSSurveySystem();
            try {
                gnssSurveySys.Startup(this);
                m_lstSurveySystems.Add(gnssSurveySys);
                SurveySystem = gnssSurveySys;

            }
            catch (NotLicensedException ex) {
                {
                    log.Debug(ex);
                    /*
                     * Special treatment when GNSSSurveySystem can not be loaded because of
                     * missing license. If this happens it will be checked periodically if
                     * the license is available now and if thats the case the GNSSSurveySystem
                     * will be loaded then.
                     */
                    ILicenseManager licMgr = LicenseManager.GetInstance();
                    ((ILicenseManagerEvents)licMgr).OnLicenseAdded += delegate(ProductType type) {
                        try {
                            ILicenseInfo license = licMgr.QueryLicense(this.Product);
                            if ((license != null) && (!license.IsExpired())) {
                                gnssSurveySys.Startup(this);
                                if (!m_lstSurveySystems.Contains(gnssSurveySys))
                                    m_lstSurveySystems.Add(gnssSurveySys);
                                SurveySystem = SurveySystem ?? gnssSurveySys;

                                foreach (IToolBar toolBar in m_lstToolBars) {
                                    for (int i = 0; i < toolBar.NumberOfTools; i++)
                                        toolBar.GetTool(i).Init(this);
                                }
                            }
                        }
                        catch (Exception lmEx) {
                            log.Debug(lmEx);
                        }
                    };
                }
            }
            catch (System.Exception ex) {
                log.ErrorFormat("Could not load GNSSSurveySystem: {0}",
                    ex.Message);
            }

            //Load MDisto_Tps_SurveySystem
            try {
                ISurveySystem distoSurveySys = new DistoSurveySystem();
                distoSurveySys.Startup(this);
                m_lstSurveySystems.Add(distoSurveySys);
            }
            catch (System.Exception ex) {
                log.ErrorFormat("Could not load DistoTPSSurveySystem: {0}",
                    ex.Message);
            }

            //Load DigitizerSystem
            try {
                ISurveySystem digitizerSys = new DigitizerSystem();
                digitizerSys.Startup(this);
                m_lstSurveySystems.Add(digitizerSys);
            }
            catch (System.Exception ex) {
                log.ErrorFormat("Could not load DigitizerSystem: {0}",
                    ex.Message);
            }
        }

        private void LoadMeasurementSystems() {
            // Every supported measurement system is loaded, and only those already reporting
            // IsActive are activated. An exception from one system is logged and the loop moves on
            // to the next.
            foreach (IMeasurementSystem measurementSys in this.MeasurementSystems.SupportedSystems) {
                try {
                    //IMPORTANT: For loading and activation process the following call should not be in the background thread.
                    measurementSys.Load();

                    //IMPORTANT: Do not call activation the first time when the measurment system gets added but
                    //always if the measurment system is changed (this is done in 'MeasurementDeviceSearchViewModel.SwitchSensor(...)' when a device is chosen).
                    if (measurementSys.IsActive()) {
                        measurementSys.Activate();
                    }
                }
                catch (System.Exception ex) {
                    log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Handler for the active project's OnOpen event; it rebuilds the map from that project.
        /// Errors are logged here rather than passed back to the code that raised the event.
        /// </summary>
        private void OnProjectOpened() {
            try {
                ResetMap();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Handler for OnClose; it clears the map. While Map is null, because the map is not yet
        /// initialized or is already destroyed, the null-conditional call does nothing.
        /// </summary>
        private void OnProjectClosed() {
            try {
                (Map as MapView)?.Reset();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Subscribes to whatever m_ActiveProject currently holds. The Project setter calls
        /// DetachProjectEvents before replacing the field and this method afterwards, so only the
        /// active project drives the map. A project that does not implement IProjectEvents gets no
        /// handlers.
        /// </summary>
        private void AttachProjectEvents() {
            
            IProjectEvents projectEvents = m_ActiveProject as IProjectEvents;
            if (projectEvents != null) {
                projectEvents.OnOpen += OnProjectOpened;
                projectEvents.OnClose += OnProjectClosed;
            }
        }

        private void DetachProjectEvents() {
            IProjectEvents projectEvents = m_ActiveProject as IProjectEvents;
            if (projectEvents != null) {
                projectEvents.OnOpen -= OnProjectOpened;
                projectEvents.OnClose -= OnProjectClosed;
            }
        }

        /// <summary>
        /// Both attach and detach dereference m_MapActivity.Map directly, so they may run only
        /// while a map activity is attached. OnMapDestroyed detaches before it clears
        /// m_MapActivity.
        /// </summary>
        private void AttachMapViewEvents() {
            IMapEvents mapEvents = m_MapActivity.Map as IMapEvents;
            mapEvents.OnLayerAdded += OnLayerAdded;
            mapEvents.OnLayerRemoved += OnLayerRemoved;
            mapEvents.OnLayerChanged += OnLayerChanged;
            mapEvents.OnLayerMoved += OnLayerMoved;
            mapEvents.OnLayerInserted += OnLayerInserted;
        }

        private void DetachMapViewEvents() {
            IMapEvents mapEvents = m_MapActivity.Map as IMapEvents;
            mapEvents.OnLayerAdded -= OnLayerAdded;
            mapEvents.OnLayerRemoved -= OnLayerRemoved;
            mapEvents.OnLayerChanged -= OnLayerChanged;
            mapEvents.OnLayerMoved -= OnLayerMoved;
            mapEvents.OnLayerInserted -= OnLayerInserted;
        }

        private String GetProjectsRootPath(StorageType eStorageSystem)
        {
            // The storage root returned by MemoryManager is used as is, with no separator added,
            // and the result ends with a slash. Project folders are created directly under this
            // path.
            return MemoryManager.Instance.GetPath(eStorageSystem) + "Alrinor Geosystems/Zeno/" + PROJECTS_FOLDER;
        }

        /// <summary>
        /// Prepares a new project's content. Without a base project, it only adds an OpenStreetMap
        /// layer. With a base project, the spatial reference and datum transformation are cloned,
        /// the initial view is copied, and each cloneable layer is cloned. Each feature layer gets
        /// a new shapefile feature class in the new project's root folder, with the base class's
        /// name, Z flag, spatial reference, geometry type and fields; no features are copied here.
        /// </summary>
        private void SetupProject(Project newProject, IProject baseProject) {
            if (baseProject == null) {
                newProject.AddLayer(cast<ILayer>.obj(new OpenStreetMapLayerClass()));
                return;
            }

            // A null spatial reference or datum transformation on the base project stays null.
            // Otherwise the new project receives its own clone of each.
            ISpatialReference spatialRef = baseProject.SpatialReference == null ? null :
                ((ISpatialReference)(cast<IClone>.obj(baseProject.SpatialReference)).Clone());

            IDatumTransformation datumTrf = baseProject.DatumTransformation == null ? null :
                    ((IDatumTransformation)(cast<IClone>.obj(baseProject.DatumTransformation)).Clone());

            newProject.SetSpatialReference(spatialRef, datumTrf);

            IPoint initialCenter;
            double initialScale, initialAngle;
            (baseProject as Project).GetInitialMapCenter(out initialCenter, out initialScale, out initialAngle);
            newProject.SetInitialMapCenter(initialCenter, initialScale,initialAngle);

            IFeatureWorkspace workspace = (IFeatureWorkspace)((IWorkspaceFactory)new ShapefileWorkspaceFactoryClass()).OpenWorkspace(
                newProject.GetPath(ProjectPathType.Root), null);
            foreach (ILayer layer in baseProject.Layers) {
                // Layers that do not support IClone yield null and are left out of the new
                // project. Non-feature layers are added as plain clones.
                ILayer newLayer = ((cast<IClone>.obj(layer)) == null) ? null : (cast<ILayer>.obj((cast<IClone>.obj(layer)).Clone()));
                if (newLayer != null) {
                    IFeatureLayer featureLayer = cast<IFeatureLayer>.obj(newLayer);
                    if (featureLayer != null && featureLayer.FeatureClass != null) {
                        IFeatureClass baseFeatureClass = featureLayer.FeatureClass;
                        IGeoDataset baseFeatureClassExt = (IGeoDataset)baseFeatureClass;

                        IGeometryDefinition geoDef = new GeometryDefinitionClass();
                        geoDef.HasZ = baseFeatureClass.IsZRequired();
                        geoDef.SpatialReference = baseFeatureClassExt.SpatialReference;
                        geoDef.GeometryType = baseFeatureClass.ShapeType;

                        featureLayer.FeatureClass = workspace.CreateFeatureClass(
                            baseFeatureClassExt.Name,
                            geoDef,
                            ((ITable)baseFeatureClass).Fields);

                        //always reset auto value to one
                        IFields fields = ((ITable)featureLayer.FeatureClass).Fields;
                        for (int i = 0; i < fields.NumFields; i++) {
                            IAutoNumberField autoField = cast<IAutoNumberField>.obj(fields.GetField(i));
                            if (autoField != null) {
                                autoField.StartValue = 1;
                            }
                        }

                        // The shapefile code page is copied only when the base class is a
                        // shapefile class. The new class is cast directly, because it comes from
                        // the shapefile workspace opened above.
                        IShapefileClass shapefileClass = cast<IShapefileClass>.obj(baseFeatureClass);
                        if (shapefileClass != null) {
                            ((IShapefileClass)featureLayer.FeatureClass).CodePage = shapefileClass.CodePage;
                        }
                    }
                    newProject.AddLayer(newLayer);
                }
            }
        }

        /// <summary>
        /// Keeps the unpacked help in step with the app version. When the stored version differs
        /// from the running one, including when no version is stored, an existing help folder is
        /// deleted. If the folder still exists after that, the versions match and nothing more is
        /// done. Otherwise a worker thread unzips the help and records the version only afterwards.
        /// An interrupted unzip therefore leaves the old or missing version stored, and the next
        /// start deletes and reinstalls the folder.
        /// </summary>
        private void InstallHelp() {
            string version = ALRINOR.Zeno.Product.Info(ProductType.ZenoMobile).Version;
            string helpVersion = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).GetString(
                SP_HELP_FILE_VERSION, null);

            string helpFolder = AppUtilities.GetHelpFolder();

            //application was updated: remove old help
            if (version != helpVersion && Directory.Exists(helpFolder))
                Directory.Delete(helpFolder, true);

            //No need to install help again
            if (Directory.Exists(AppUtilities.GetHelpFolder()))
                return;

            System.Threading.Thread thread = new System.Threading.Thread(delegate() {
                try {
                    using (Stream stream = Application.Context.Assets.Open(HELP))
                        new CompressionEngine().DecompressToDirectory(stream, AppUtilities.GetZenoFolder(), false);
                    var editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).Edit();
                    editor.PutString(SP_HELP_FILE_VERSION, ALRINOR.Zeno.Product.Info(ZenoApp.GetInstance().Product).Version);
                    editor.Apply();
                    log.Debug("Help installed.");
                }
                catch (Exception ex) {
                    log.Error(ex);
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Unlike the help, the base map is installed only when its cache folder is missing, with
        /// no version check, so an app update keeps an existing base map. The unzip runs on a
        /// worker thread and failures are only logged.
        /// </summary>
        private void InstallBaseMap() {
            //no need to install it again
            if (System.IO.Directory.Exists(AppUtilities.GetMapCacheFolder()))
                return;

            System.Threading.Thread thread = new System.Threading.Thread(delegate() {
                try {
                    using (Stream stream = Application.Context.Assets.Open(BASE_MAP))
                        new CompressionEngine().DecompressToDirectory(stream, AppUtilities.GetZenoFolder(), false);
                    log.Debug("Base map installed.");
                }
                catch (Exception ex) {
                    log.Error(ex);
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Runs on a worker thread started by InstallPredefinedCoordinateSystems. It unpacks the
        /// bundled geoid model into the app's private files folder; failures are only logged.
        /// </summary>
        private void InstallGeoidModel() {
            try {
                using (Stream stream = Android.App.Application.Context.Assets.Open("WGS84_WorldWide_10m_EGM2008.zip"))
                    new CompressionEngine().DecompressToDirectory(stream, Application.Context.FilesDir.AbsolutePath, false);
                log.Debug("Predefined geoid model installed.");
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Replaces the coordinate-system and datum-transformation files with the bundled set while
        /// carrying the existing CrdSys.xml over. The old CrdSys.xml is copied to the Zeno root,
        /// the catalog and the Coordinate Systems folder are deleted, the zip is unpacked into the
        /// Zeno root, and the saved copy is moved back. The version is recorded and the factory
        /// reloaded only when every step succeeds, so a failure leaves the version unchanged and
        /// the next start runs this again.
        /// </summary>
        private void InstallCoordinateSystemFiles() {
            try {
                // With ApplicationDataFolder D and '/' as the separator: rootPath is DAlrinor
                // Geosystems/Zeno/, the coordinate files go to DAlrinor Geosystems/Zeno/Coordinate
                // Systems/, and the catalog is DAlrinor Geosystems/Zeno/Datum
                // Transformations/DatumTransformations.xml.
                string rootPath = String.Format(
                    "{0}Alrinor Geosystems{1}Zeno{1}",
                    SysUtil.ApplicationDataFolder, System.IO.Path.DirectorySeparatorChar);
                string fileTargetPath = String.Format(
                    "{0}Coordinate Systems{1}",
                    rootPath, System.IO.Path.DirectorySeparatorChar);
                string dtcatalogPath = String.Format(
                    "{0}Datum Transformations{1}{2}",
                    rootPath, System.IO.Path.DirectorySeparatorChar, DATUMTRANSFORMATION_CATALOG);

                string node1 = fileTargetPath + "CrdSys.xml";
                string tmp = rootPath + "CrdSys.xml";

                //To preserve projected CRF list between different versions of ZM:
                //Save the file to root folder for later use in Compare and Overwrite operation
                if (System.IO.File.Exists(node1))
                    System.IO.File.Copy(node1, tmp, true);

                //remove old coordinate system and datum transformation files
                if (System.IO.File.Exists(dtcatalogPath))
                    System.IO.File.Delete(dtcatalogPath);
                if (System.IO.Directory.Exists(fileTargetPath))
                    System.IO.Directory.Delete(fileTargetPath, true);

                using (Stream stream = Application.Context.Assets.Open(PREDEFINED_COORD_SYSTEMS)) {
                    new CompressionEngine().DecompressToDirectory(stream,
                        String.Format("{0}Alrinor Geosystems{1}Zeno{1}", SysUtil.ApplicationDataFolder, System.IO.Path.DirectorySeparatorChar), false);
                }

                //restore the previously saved CrdSys file to preserve the projected system list
                if (System.IO.File.Exists(tmp))
                    System.IO.File.Move(tmp, node1, true);

                var editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).Edit();
                editor.PutString(SP_CRDSYS_FILE_VERSION, ALRINOR.Zeno.Product.Info(ZenoApp.GetInstance().Product).Version);
                editor.Apply();
                // Reloading lets the lazily created factory pick up the newly unpacked
                // definitions. It runs on this worker thread while the rest of the app keeps
                // starting.
                this.SpatialReferenceFactory.Reload();

                log.Debug("Predefined coordinate systems installed.");
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Decides which coordinate data to install, each on its own worker thread, and makes sure
        /// the geoid and grid transformation folders exist. Coordinate files are reinstalled when
        /// either the Coordinate Systems or the Datum Transformations folder is missing, or when
        /// the stored version differs. The geoid model is unpacked when the files folder has no
        /// file named after its asset. Both threads run while OnCreate continues.
        /// </summary>
        private void InstallPredefinedCoordinateSystems() {
            try {
                string version = ALRINOR.Zeno.Product.Info(ProductType.ZenoMobile).Version;
                string crdSysVersion = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).GetString(
                    SP_CRDSYS_FILE_VERSION, null);

                string rootPath = String.Format(
                    "{0}Alrinor Geosystems{1}",
                    SysUtil.ApplicationDataFolder, System.IO.Path.DirectorySeparatorChar);
                string crdsysPath = String.Format(
                    "{0}Zeno{1}Coordinate Systems",
                    rootPath, System.IO.Path.DirectorySeparatorChar);
                string dtPath = String.Format(
                    "{0}Zeno{1}Datum Transformations",
                    rootPath, System.IO.Path.DirectorySeparatorChar);

                if (!System.IO.Directory.Exists(crdsysPath) || !System.IO.Directory.Exists(dtPath) || version != crdSysVersion)
                    new System.Threading.Thread(InstallCoordinateSystemFiles).Start();

                if (!System.IO.File.Exists(Application.Context.FilesDir.AbsolutePath + "/WGS84_WorldWide_10m_EGM2008.zip"))
                    new System.Threading.Thread(InstallGeoidModel).Start();

                string geoidPath = ALRINOR.Zeno.Utilities.CoordUtil.GetGeoidModelPath();
                string gridBasedPath = ALRINOR.Zeno.Utilities.CoordUtil.GetGridBasedTransformationModelPath();

                // The two model folders are created synchronously. LoadArchive later moves
                // imported .gem and .csc files into these paths.
                if (!Directory.Exists(geoidPath)) {
                    Directory.CreateDirectory(geoidPath);
                }

                if (!Directory.Exists(gridBasedPath)) {
                    Directory.CreateDirectory(gridBasedPath);
                }
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        private ISpatialReferenceFactory3 m_spatialRefFactory = null;
        /// <summary>
        /// Created on first use. InstallCoordinateSystemFiles reaches it from its worker thread
        /// after unpacking.
        /// </summary>
        private ISpatialReferenceFactory3 SpatialReferenceFactory {
            get {
                if (m_spatialRefFactory == null)
                    m_spatialRefFactory = (ISpatialReferenceFactory3)new SpatialReferenceFactoryClass();
                return m_spatialRefFactory;
            }
        }

        /// <summary>
        /// Subscribed and unsubscribed alongside OnMapDestroyed; it has no body.
        /// </summary>
        private void OnMapCreated() {
            
        }
        /// <summary>
        /// Tears down the link to the map activity. OnShutdown listeners run first and their
        /// exceptions are swallowed. Next, map, project and activity events are unsubscribed, the
        /// activity reference is dropped, and the map is marked uninitialized so Map returns null.
        /// The active project is closed but stays assigned to m_ActiveProject.
        /// </summary>
        private void OnMapDestroyed() {
            if (OnShutdown != null) {
                try {
                    OnShutdown();
                }
                catch  {
                }
            }

            // The detach calls must come before m_MapActivity is cleared, because
            // DetachMapViewEvents dereferences m_MapActivity.Map.
            DetachMapViewEvents();
            DetachProjectEvents();
            m_MapActivity.Map.OnRendererInitialized -= OnMapInitialized;
            ((IMapActivityEvents)m_MapActivity).OnCreated -= OnMapCreated;
            ((IMapActivityEvents)m_MapActivity).OnDestroyed -= OnMapDestroyed;

            m_MapActivity = null;
            m_bMapInitialized = false;

            if (m_ActiveProject != null)
                m_ActiveProject.Close();
        }

        private void OnMapInitialized() {
            // The flag is set before ResetMap, because LoadLayers returns early and Map returns
            // null while it is false. OnInitialized listeners run only after the map has been
            // filled, and their exceptions are ignored.
            m_bMapInitialized = true;
            try {
                ResetMap();
            }
            catch (Exception ex) {
                log.Error(ex);
            }

            if (OnInitialized != null) {
                try {
                    OnInitialized();
                }
                catch  {
                }
            }
        }

        /// <summary>
        /// Each map-to-project handler applies the same change to the active project and logs
        /// failures instead of throwing back into the map. Added and inserted layers can change the
        /// data extent, so the stored initial view is checked again; moves and removals skip that
        /// check.
        /// </summary>
        private void OnLayerAdded(ILayer lyr) {
            try {
                (Project as Project).AddLayer(lyr);
                UpdateMapExtent();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }
        private void OnLayerInserted(int index, ILayer lyr) {
            try {
                (Project as Project).InsertLayer(index, lyr);
                UpdateMapExtent();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }
        private void OnLayerMoved(int index, ILayer lyr) {
            try {
                (Project as Project).MoveLayer(index, lyr);
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }
        private void OnLayerRemoved(ILayer lyr) {
            try {
                (Project as Project).RemoveLayer(lyr);
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }
        /// <summary>
        /// A change to a layer's properties only saves the project; the layer list and the view
        /// stay untouched.
        /// </summary>
        private void OnLayerChanged(ILayer lyr) {
            try {
                Project.Save();
            }
            catch (Exception ex) {
                log.Error(ex);
            }
        }

        public ProductType Product { get { return ProductType.ZenoMobile; } }
        /// <summary>
        /// Throws NullReferenceException while no map activity is attached.
        /// </summary>
        public ViewGroup ActiveView { get { return m_MapActivity.View; } }
        public ISystemSettings SystemSettings { get { return m_SystemSettings; } }
        public IEnumerable<IToolBar> ToolBars { get { return m_lstToolBars; } }

        public int NumProjects { get { return m_lstProjects.Count; } }
        public IEnumerable<IProject> Projects { get { return m_lstProjects; } }


        /// <summary>
        /// Moves a project folder to the other storage, into a new folder named P_ followed by
        /// yyyyMMdd_HHmmss. If the project is already on that storage, nothing happens. If a
        /// project with the same name is already on the target, an exception is thrown before
        /// anything is touched. Failures of the move itself are not rethrown: storage and IO errors
        /// show a not-enough-memory notification and toast, and other errors show a generic
        /// notification. When MoveDirectory fails, the project keeps its old path and storage.
        /// </summary>
        public void MoveProject(IProject prj, StorageType eStorageSystem) {
            if (prj.StorageLocation == eStorageSystem)
                return; //project is on target storage already

            if (m_lstProjects.Find(delegate(IProject x) {
                return x.Name == prj.Name && x.StorageLocation == eStorageSystem;
            }) != null) {
                throw new Exception("Could not move the project, because a project with the same name already exists!");
            }

            String path = GetProjectsRootPath(eStorageSystem) + String.Format("P_{0:yyyyMMdd}_{0:HHmmss}", DateTime.Now);
            try {
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }

                FileOperation.MoveDirectory((prj as Project).GetPath(ProjectPathType.Root), path);
                // The project is taken out and re-added around the path change, which leaves it at
                // the end of the list; SortProjects is not called here.
                m_lstProjects.Remove(prj as Project);

                (prj as Project).Path = path;
                (prj as Project).StorageLocation = eStorageSystem;

                m_lstProjects.Add(prj as Project);

                InvokeOnProjectMoved(prj);
            }
            catch (FileOperationOutOfMemoryException ex) {
                log.Debug(ex.Message, ex);
                NotificationManager.GetInstance().Add(new Notification(Strings.ProjectMoveNotEnoughMemoryTitle, Strings.ProjectMoveNotEnoughMemoryDescription));
                Toast.MakeText(this, Strings.ProjectMoveNotEnoughMemoryTitle + " " + Strings.ProjectMoveNotEnoughMemoryDescription, ToastLength.Long).Show();
            }
            catch (System.IO.IOException ex) {
                log.Debug(ex.Message, ex);
                NotificationManager.GetInstance().Add(new Notification(Strings.ProjectMoveNotEnoughMemoryTitle, Strings.ProjectMoveNotEnoughMemoryDescription));
                Toast.MakeText(this, Strings.ProjectMoveNotEnoughMemoryTitle + " " + Strings.ProjectMoveNotEnoughMemoryDescription, ToastLength.Long).Show();
            }
            catch (Exception ex) {
                log.Debug(ex.Message, ex);
                NotificationManager.GetInstance().Add(new Notification(Strings.ProjectMoveUnknownError,""));

            }
        }

        public IProjectArchive ReadArchive(string strArchive) {
            return ZenoMobile.Project.ReadArchive(strArchive);
        }
        /// <summary>
        /// Imports a project archive into a new folder on the chosen storage and returns the
        /// project. It returns null when the archive cannot be read or the storage lacks room for
        /// the unpacked size. Progress is split into an unpack part and an import part under the
        /// caller's transaction, or under a fresh token when none is given. A
        /// TransactionCanceledException deletes the project and its folder and is rethrown; other
        /// exceptions propagate without cleanup.
        /// </summary>
        public IProject LoadArchive(String strArchive, StorageType eStorageSystem, IProgressTransaction progressTransaction) {
            progressTransaction = progressTransaction ?? new ProgressCancellationToken();
            progressTransaction.Title = Strings.ImportingProjects;

            ProgressCancellationToken progressUnpack = new ProgressCancellationToken() { Title = Strings.UncompressingFiles };
            ProgressCancellationToken progressOperation = new ProgressCancellationToken() { Title = Strings.ImportingProjects };
            progressTransaction.Add(progressUnpack);
            progressTransaction.Add(progressOperation);

            Project prj = null;
            String path = null;
            try {
                int num = 1;
                IProjectArchive archive = ReadArchive(strArchive);
                if (archive == null) {
                    return null;
                }

                // Unpacked project size exceed free memory 
                //this happens when it's unpacked so its temporarily memory that's all 
                if (archive.OriginalSize > MemoryManager.Instance.AvailableMemory(MemoryManager.Instance.GetPath(eStorageSystem))) {
                    log.Debug(string.Format("not enough memory to unpack project project size: {0}, free space: {1}", archive.OriginalSize, MemoryManager.Instance.AvailableMemory(MemoryManager.Instance.GetPath(eStorageSystem))));
                    NotificationManager.GetInstance().Add(new Notification(Strings.ProjectArchiveNotEnoughMemoryTitle, Strings.ProjectArchiveNotEnoughMemoryDescription));
                    return null;
                }

                // A name clash on the target storage is resolved by appending a counter to the
                // archive name. If Survey exists, the next try is Survey1, then Survey2, and so
                // on; the counter is always appended to the original name, never to the previous
                // attempt.
                string strName = archive.Name;
                while (SearchProject(strName, eStorageSystem) != null)
                    strName = archive.Name + (num++);

                DateTime date = DateTime.Now;
                // Starting from the current time, the folder timestamp moves forward one second
                // until no folder with that name exists. Two imports within the same second
                // therefore get distinct folders.
                do {
                    path = GetProjectsRootPath(eStorageSystem) + String.Format("P_{0:yyyyMMdd}_{0:HHmmss}", date);
                    date = date.AddSeconds(1);
                }
                while (Directory.Exists(path));
                Directory.CreateDirectory(path);

                ZenoMobile.Project.UnpackArchive(strArchive, path, progressUnpack);
                prj = new Project(path, InvokeOnProjectDeleted) {
                    Name = strName,
                    StorageLocation = eStorageSystem,
                    CreationDate = archive.CreationDate,
                    ModificationDate = archive.ModificationDate
                };

                string strGeoidModelPath = prj.GetPath(ProjectPathType.Root) + "CrdSys/";
                // First cancellation point, after unpacking. The second one, below, comes before
                // the project is listed, so a cancelled import is never added to m_lstProjects.
                progressTransaction.ThrowIfCancellationRequested();
                // Geoid models (.gem) and grid transformations (.csc) from the archive's CrdSys
                // folder are moved into the shared model folders. A file whose name already exists
                // there is left behind and deleted with the folder below, so existing models are
                // never overwritten. Both upper- and lower-case extensions are listed explicitly.
                if (Directory.Exists(strGeoidModelPath)) {
                    //Move all install geoid model files to profile folder and delete the folder
                    string[] files = Directory.GetFiles(strGeoidModelPath, "*.gem")
                        .Concat(Directory.GetFiles(strGeoidModelPath, "*.GEM")).ToArray();
                    if (files != null) {
                        string strDestination = Utilities.CoordUtil.GetGeoidModelPath();

                        foreach (string file in files) {
                            string strTarget = strDestination + Path.GetFileName(file);
                            if (!File.Exists(strTarget)) {
                                File.Move(file, strTarget);
                            }
                        }
                    }

                    // Progress marks are 40 after the geoid files, 80 after the grid files, and
                    // 100 once the project is saved.
                    progressOperation.Report(40f);

                    //Move all coorinate transformation SC-to-SC GRID file(s) to profile folder
                    files = Directory.GetFiles(strGeoidModelPath, "*.csc")
                        .Concat(Directory.GetFiles(strGeoidModelPath, "*.CSC")).ToArray();
                    if (files != null) {
                        string strDestination = Utilities.CoordUtil.GetGridBasedTransformationModelPath();
                        foreach (String file in files) {
                            string strTarget = strDestination + Path.GetFileName(file);
                            if (!File.Exists(strTarget)) {
                                File.Move(file, strTarget);
                            }
                        }
                    }

                    progressOperation.Report(80f);

                    files = Directory.GetFiles(strGeoidModelPath);
                    foreach (string file in files) {
                        File.Delete(file);
                    }

                    Directory.Delete(strGeoidModelPath);
                }

                progressTransaction.ThrowIfCancellationRequested();
                m_lstProjects.Add(prj);
                prj.OnDelete += delegate() {
                    m_lstProjects.Remove(prj);
                };
                prj.Save();
                progressOperation.Report(100f);

                InvokeOnProjectCreated(prj);
            }
            catch (TransactionCanceledException) {
                log.Debug("cleaning project trash after cancel");
                if (prj != null)
                    prj.Delete();

                if (path != null)
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);

                throw;
            }

            return prj;
        }

        /// <summary>
        /// Exact, case-sensitive name match on the given storage; returns the first hit or null.
        /// CreateProject and LoadArchive rely on it to keep each name unique per storage.
        /// </summary>
        public IProject SearchProject(String strName, StorageType eStorageSystem) {
            return m_lstProjects.Find(delegate(IProject x) {
                return (x.Name == strName) && (x.StorageLocation == eStorageSystem);
            });
        }

        /// <summary>
        /// Creates, saves and lists a new project in a fresh timestamped folder, then raises
        /// OnProjectCreated. A name already used on that storage throws, and so does free space at
        /// or below MIN_FREE_PROJECT_MEMORY, which also shows a toast. When baseProject is given,
        /// crdSys and datumTrf are not applied; SetupProject copies the base project's settings
        /// instead. After the Project object exists, any failure deletes it; every exception is
        /// logged and rethrown.
        /// </summary>
        public IProject CreateProject(String strName, StorageType eStorageSystem, ISpatialReference crdSys, IDatumTransformation datumTrf, IProject baseProject = null) {
            Project prj = null;
            try {
                if ((SearchProject(strName, eStorageSystem) != null))
                    throw new Exception(String.Format("The project: \"{0}\" exists already!", strName));

                // Check storage space
                String path = GetProjectsRootPath(eStorageSystem) + String.Format("P_{0:yyyyMMdd}_{0:HHmmss}", DateTime.Now);
                if (MemoryManager.Instance.AvailableMemory(path) <= MIN_FREE_PROJECT_MEMORY) {
                    log.Debug("memory low throwing exception below 1mb at:" + path);
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, string.Format(Strings.ProjectErrorMemoryLow, AppUtilities.ToUiString(eStorageSystem)), ToastLength.Long).Show();
                    throw new FileOperationOutOfMemoryException();
                }
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
                
                prj = new Project(path, InvokeOnProjectDeleted) {
                    Name = strName,
                    StorageLocation = eStorageSystem,
                    CreationDate = System.DateTime.Now,
                    ModificationDate = System.DateTime.Now,
                };
                if (baseProject == null)
                    prj.SetSpatialReference(crdSys, datumTrf);
                SetupProject(prj, baseProject);

                prj.Save();

                m_lstProjects.Add(prj);
                prj.OnDelete += delegate() {
                    m_lstProjects.Remove(prj);
                };

                InvokeOnProjectCreated(prj);
            }
            catch (Exception ex) {
                log.Error(ex.Message, ex);
                if (prj != null)
                    prj.Delete();

                throw;
            }
            return prj;
        }

        public event ProjectManagementEvents.OnProjectMovedEventHandler OnProjectMoved;
        public virtual void InvokeOnProjectMoved(IProject project) {
            // The handler is copied into a local before the null check, so an unsubscription
            // between the check and the call cannot lead to invoking null. The other two Invoke
            // methods use the same pattern.
            ProjectManagementEvents.OnProjectMovedEventHandler h = OnProjectMoved;
            if (h != null) {
                h(project);
            }
        }

        public event ProjectManagementEvents.OnProjectCreatedEventHandler OnProjectCreated;
        public virtual void InvokeOnProjectCreated(IProject project) {
            ProjectManagementEvents.OnProjectCreatedEventHandler h = OnProjectCreated;
            if (h != null) {
                h(project);
            }
        }

        public event ProjectManagementEvents.OnProjectDeletedEventHandler OnProjectDeleted;
        /// <summary>
        /// This method is passed as a constructor argument to every Project created in this class.
        /// </summary>
        public virtual void InvokeOnProjectDeleted(IProject project) {
            ProjectManagementEvents.OnProjectDeletedEventHandler h = OnProjectDeleted;
            if (h != null) {
                h(project);
            }
        }

        public int NumSurveySystems { get { return m_lstSurveySystems.Count(); } }

        /// <summary>
        /// Index order follows the order in which systems were added. A GNSS system started later
        /// through the license handler therefore comes after Disto and Digitizer. An index outside
        /// the list throws ArgumentOutOfRangeException.
        /// </summary>
        public ISurveySystem GetSurveySystem(int nIndex) {
            return m_lstSurveySystems[nIndex];
        }

        /// <summary>
        /// Compares clsid with the GUID of each listed system's runtime type and returns the first
        /// match, or null when none matches. The SurveySystem setter uses it to fall back to GNSS.
        /// </summary>
        public ISurveySystem GetSurveySystemByClsid(Guid clsid) {
            try {
                foreach (ISurveySystem srvSys in m_lstSurveySystems) {
                    if (clsid == srvSys.GetType().GUID) {
                        return srvSys;
                    }
                }
            }
            catch  {
            }
            return null;
        }

        public IMapActivity MapActivity {
            get { return m_MapActivity; }
            // Assigning an activity subscribes to its created and destroyed events and to its
            // map's renderer initialization; OnMapDestroyed removes these again. The value must be
            // non-null and implement IMapActivityEvents, because it is cast and dereferenced
            // directly.
            set {
                m_MapActivity = value;
                IMapActivityEvents activityEvents = (IMapActivityEvents)m_MapActivity;
                activityEvents.OnCreated += OnMapCreated;
                activityEvents.OnDestroyed += OnMapDestroyed;

                m_MapActivity.Map.OnRendererInitialized += OnMapInitialized;
            }
        }

        /// <summary>
        /// Null until the renderer reports initialization, and whenever no activity is attached.
        /// Callers such as ResetMap and OnProjectClosed check for null.
        /// </summary>
        public IMap Map { get { return m_bMapInitialized && m_MapActivity != null ? m_MapActivity.Map as IMap : null; } }
        /// <summary>
        /// Created on first access and kept for the app's lifetime.
        /// </summary>
        public IEditor Editor { get { return m_Editor ?? (m_Editor = new Editor(this)); } }

        public IProject Project {
            get { return m_ActiveProject; }

            // Switches the active project. The new project must be listed by name and storage;
            // otherwise NotFoundException is thrown before anything changes. The old project is
            // closed and the new one saved as last used. Handlers move to the new project before
            // it opens, so its OnOpen drives ResetMap. OnProjectChanged then receives the previous
            // project, which may be null. Assigning the active project again closes and reopens
            // it.
            set {
                IProject prjNew = value;
                if (prjNew == null) {
                    throw new Exception("The project can not be null.");
                }

                if (m_lstProjects.Find(delegate(IProject x) {
                    return (x.Name == prjNew.Name) && (x.StorageLocation == prjNew.StorageLocation);
                }) == null) {
                    throw new Resources.NotFoundException();
                }

                if (m_ActiveProject != null) {
                    m_ActiveProject.Close();
                }

                IProject prjOld = m_ActiveProject;
                ApplicationSettings appSettings = SystemSettings.Get(ApplicationSettings.Name) as ApplicationSettings;
                if (appSettings != null) {
                    appSettings.LastUsedProject = prjNew.Name;
                    appSettings.LastUsedStorageLocation = prjNew.StorageLocation;
                    appSettings.LastUsedProjectLocation = prjNew.StorageLocation;
                    this.SystemSettings.Save();
                }

                DetachProjectEvents();
                m_ActiveProject = prjNew;
                AttachProjectEvents();
                m_ActiveProject.Open();

                if (OnProjectChanged != null) {
                    try {
                        OnProjectChanged(prjOld);
                    }
                    catch  {
                    }
                }
            }
        }

        public ISurveySystem SurveySystem {
            get { return m_ActiveSurveySystem; }
            // Deactivation is announced only when a system was active. A null value selects the
            // GNSS system from the list, which can still be null if GNSS did not start. The
            // activation event fires with whatever ends up active, null included.
            set {
                if (OnSurveySystemDeactivated != null && m_ActiveSurveySystem != null)
                    OnSurveySystemDeactivated(m_ActiveSurveySystem);

                m_ActiveSurveySystem = value;
                if (m_ActiveSurveySystem == null) {
                    //Load GNSSSurveySystem as default survey system
                    m_ActiveSurveySystem = GetSurveySystemByClsid(GNSSSurveySystem.Clsid);
                }

                if (OnSurveySystemActivated != null)
                    OnSurveySystemActivated(m_ActiveSurveySystem);
            }
        }
        public IMeasurementSystems MeasurementSystems {
            get {
                // Bound to the shared MeasurementSystems instance on first access;
                // LoadMeasurementSystems iterates its supported systems.
                return m_MeasurementSystems ?? (m_MeasurementSystems = Measuring.MeasurementSystems.Instance);
            }
        }

        public event ApplicationEvents.OnShutdownEventHandler OnShutdown;
        public event ApplicationEvents.OnInitializedEventHandler OnInitialized;
        public event ZenoMobileApplicationEvents.OnProjectChangedEventHandler OnProjectChanged;
        public event ZenoMobileApplicationEvents.OnSurveySystemActivatedEventHandler OnSurveySystemActivated;
        public event ZenoMobileApplicationEvents.OnSurveySystemDeactivatedEventHandler OnSurveySystemDeactivated;

        /// <summary>
        /// Posts a mount-state notification and then runs the action supplied by OnCreate, which
        /// updates the project list. The mounted and unmounted states are both posted through
        /// Update with the same ID, 10008.
        /// </summary>
        private class ExternalStorageMountingReceiver : BroadcastReceiver {

            Action m_toExecute;
            public ExternalStorageMountingReceiver(Action action) {
                m_toExecute = action;
            }
            public override void OnReceive(Context context, Intent intent) {
                ZenoMobileApp.log.Debug("storage mounitng changed");

                Notification notification = new Notification();
                notification.ID = 10008;
                if (MemoryManager.Instance.IsExternalStorageAvailable) {
                    ZenoMobileApp.log.Debug("external storage available");
                    notification.Title = Strings.ExternalStorageMounted;
                }
                else {

                    ZenoMobileApp.log.Debug("external storage unavailable");
                    notification.Title = Strings.ExternalStorageUnmounted;
                }
                NotificationManager.GetInstance().Update(notification);

                m_toExecute.Invoke();
            }
        }
    }
}
