/*
 * Connects a GNSS receiver, reached through a shared survey engine, to the map, the feature editor
 * and raw-observation logging. Startup wires application, device and position events; the device
 * and engine events then keep a position marker on the map and re-raise positions as
 * OnPositionChanged. Raw observations are logged to a per-day file in the open project's
 * observation folder, and logging is restarted whenever the device or project changes.
 * MeasurePoint stores either a single fix or a weighted average of several fixes as a survey
 * point. When raw logging is active it brackets the fix with a point occupation. Shutdown undoes
 * the wiring so that Startup can run again.
 */
using log4net;
using StringResources = ALRINOR.Zeno.SurveySystems.Strings;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Location = Android.Locations.Location;
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Survey;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SurveyDevices;
using Spatial = ALRINOR.Zeno.SpatialReferences;
using System.Timers;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using ALRINOR.Zeno.AppCore;
using Android.Content;
using Android.Widget;

namespace ALRINOR.Zeno.GNSS
{
	[Guid(clsid)]
	public class GNSSSurveySystem : ISurveySystem, IGNSSSurveySystem, ISurveySystemEvents, IGNSSSurveySystemEvents
	{
		private const string clsid = "006FAFDB-4842-4176-94E0-869AB9E15ADD";
        /// <summary>
        /// Builds a new Guid from the class id string on each call.
        /// </summary>
        public static Guid Clsid { get { return new Guid(clsid); } }

        private readonly static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IMapView m_map;
        IMapView Map { get { return m_map; } }
		private IFeatureEditor m_editor;
		private IZenoMobileApplication m_app;
		private SurveySettings m_SurveySettings;
		private SurveySettings m_SettingsListenerOwner;
		/// <summary>
		/// Static, so one engine and device pair is shared by every instance; Startup does nothing
		/// while the engine is non-null, and Shutdown clears it.
		/// </summary>
		private static ISurveyEngine m_SurveyEngine;
        private static ISurveyDevice m_SurveyDevice;
        /// <summary>
        /// Non-null only while raw observation logging was set up for the current project and a
        /// connected data-logging device; MeasurePoint uses a null value to skip point occupation.
        /// </summary>
        private IGNSSRawDataLogging m_gnssObsLogging;
        /// <summary>
        /// Reused by CurrentPosition and OnNewPosition, which pass it back into ToPoint so the same
        /// instance is refreshed instead of replaced.
        /// </summary>
        private IPoint m_gpsPoint;
        private System.Timers.Timer m_tmOccupyPt;
        private bool m_bStreaming;
        private bool m_bMeasuring;
        private bool m_bAutoPan = true;
        /// <summary>
        /// Set by any map extent change and cleared once a fix falls back inside the inner part of
        /// the view; while set, DisplayGPSMarker does not pan the map.
        /// </summary>
        private bool m_bAutoPanSuspended;
        /// <summary>
        /// Tracks whether the application has activated this survey system; DisplayGPSMarker draws
        /// nothing while it is false.
        /// </summary>
        private bool m_bSurveySystemActive;
        private string m_strGPSMarkerImageFile;
        private string m_strNoPosGPSMarkerImageFile;
        private ISymbol m_symGPSMarker;
        private ISimpleGraphicObject m_spGPSMarker;

        private ProgressIndicatorDialogViewModel m_averagingDialog;
        /// <summary>
        /// Clones of the fixes gathered while the averaging dialog is open; AveragePositions reads
        /// them when the dialog closes.
        /// </summary>
        private List<IGNSSPosition> m_lstPtsToAverage;

		public GNSSSurveySystem()
		{
		}

		/// <summary>
		/// Subscribes to shutdown, initialization, project change and survey system activation;
		/// DetachApplicationEvents removes the same five handlers.
		/// </summary>
		private void AttachApplicationEvents()
		{
			if (m_app != null)
			{
				((IApplicationEvents)m_app).OnShutdown += OnApplicationShutdown;
				((IApplicationEvents)m_app).OnInitialized += OnApplicationInitialized;
                ((IZenoMobileApplicationEvents)m_app).OnProjectChanged += OnProjectChanged;
                ((IZenoMobileApplicationEvents)m_app).OnSurveySystemActivated += OnSurveySystemActivated;
                ((IZenoMobileApplicationEvents)m_app).OnSurveySystemDeactivated += OnSurveySystemDeactivated;
			}
		}
		private void DetachApplicationEvents()
		{
			if (m_app != null)
			{
				((IApplicationEvents)m_app).OnShutdown -= OnApplicationShutdown;
				((IApplicationEvents)m_app).OnInitialized -= OnApplicationInitialized;
                ((IZenoMobileApplicationEvents)m_app).OnProjectChanged -= OnProjectChanged;
                ((IZenoMobileApplicationEvents)m_app).OnSurveySystemActivated -= OnSurveySystemActivated;
                ((IZenoMobileApplicationEvents)m_app).OnSurveySystemDeactivated -= OnSurveySystemDeactivated;
			}
		}
		private void AttachSurveyDeviceEvents(ISurveyDevice SurveyDevice)
		{
			// Both helpers do nothing for a null device, which Startup and OnSurveyDeviceChanged
			// rely on when the engine has no device.
			if (SurveyDevice != null)
			{
                ((ISurveyDeviceEvents)SurveyDevice).OnConnected += OnSurveyDeviceConnected;
                ((ISurveyDeviceEvents)SurveyDevice).OnDisconnected += OnSurveyDeviceDisconnected;
			}
		}
		private void DetachSurveyDeviceEvents(ISurveyDevice SurveyDevice)
		{
			if (SurveyDevice != null)
			{
                ((ISurveyDeviceEvents)SurveyDevice).OnConnected -= OnSurveyDeviceConnected;
                ((ISurveyDeviceEvents)SurveyDevice).OnDisconnected -= OnSurveyDeviceDisconnected;
			}
		}

		/// <summary>
		/// The project is cast to its events interface; a null project or one without events is
		/// skipped silently.
		/// </summary>
		private void AttachToProjectEvents(IProject prj)
		{
			var prjEvt = prj as IProjectEvents;
			if (prjEvt != null)
			{
				prjEvt.OnOpen += OnProjectOpened;
				prjEvt.OnClose += OnProjectClosed;
			}
		}
		private void DetachFromProjectEvents(IProject prj)
		{
			var prjEvt = prj as IProjectEvents;
			if (prjEvt != null)
			{
				prjEvt.OnOpen -= OnProjectOpened;
				prjEvt.OnClose -= OnProjectClosed;
			}
		}

		/// <summary>
		/// Callers detach before attaching here so a handler is never subscribed twice to the same
		/// device.
		/// </summary>
		private void AttachPositionEvents(ISurveyDevice SurveyDevice)
		{
			if (SurveyDevice != null)
			{
				((IGNSSPositioningSystemEvents)SurveyDevice).OnNewPosition += OnNewPosition;
				((IGNSSPositioningSystemEvents)SurveyDevice).OnPositionLost += OnPositionLost;
			}
		}
		private void DetachPositionEvents(ISurveyDevice SurveyDevice)
		{
			if (SurveyDevice != null)
			{
				((IGNSSPositioningSystemEvents)SurveyDevice).OnNewPosition -= OnNewPosition;
				((IGNSSPositioningSystemEvents)SurveyDevice).OnPositionLost -= OnPositionLost;
			}
		}

		public event GNSSSurveySystemEvents.OnPointMeasuredEventHandler OnPointMeasured;
		/// <summary>
		/// Subscriber exceptions are logged and swallowed so a failing listener cannot abort a
		/// measurement in progress.
		/// </summary>
		private void InvokeOnPointMeasured(IGNSSPosition gnssPos)
		{
			try
			{
				if (OnPointMeasured != null)
					OnPointMeasured(gnssPos);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
		
		/// <summary>
		/// Clears the field after removing the graphic so that the next DisplayGPSMarker call
		/// creates a new marker.
		/// </summary>
		private void RemoveGPSMarker()
		{
			if (m_spGPSMarker != null)
			{
				IMapGraphics mg = cast<IMapGraphics>.obj(Map);
				if (mg != null)
					mg.RemoveObject(m_spGPSMarker);
				m_spGPSMarker = null;
			}
		}

		/// <summary>
		/// Pans the map when needed, then moves, creates or removes the marker; a null point only
		/// removes the marker.
		/// </summary>
		private void DisplayGPSMarker(IPoint pt)
		{
			if (!m_bSurveySystemActive || Map == null)
				return;

			try
			{
				if (m_bAutoPan && pt != null)
				{
					// The view extent is shrunk to 95% before the test, so panning starts just
					// before the fix reaches the screen edge.
					IEnvelope extent = Map.Extent;
					extent.Expand(0.95, 0.95, true);

					try
					{
						// The extent is projected into the point's spatial reference so that the
						// containment test compares like coordinates; a projection failure is
						// logged and the test runs on the unprojected extent.
						extent.Project(pt.SpatialReference, ((IMap)Map).DatumTransformation);
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}

					// A fix inside the inner extent lifts an auto-pan suspension; a fix outside
					// recentres the map only when no suspension is pending.
					if (((IRelationalOperator)extent).Contains(pt))
					{
						if (m_bAutoPanSuspended)
							m_bAutoPanSuspended = false;
					}
					else if (!m_bAutoPanSuspended)
					{
						Map.SetPosition(pt, 250);
					}
				}

				if (pt == null)
				{
					RemoveGPSMarker();
					return;
				}

				if (m_spGPSMarker != null)
				{
					m_spGPSMarker.Shape = pt;
				}
				else
				{
					// Created lazily on the first fix; the image symbol is built once and cached
					// in m_symGPSMarker for later markers.
					m_spGPSMarker = new SimpleGraphicObjectClass
					{
						ZIndex = 2147483147
					};
					if (m_symGPSMarker == null)
					{
						IImageSymbol img = new ImagePointSymbolClass();
						img.Image = m_strGPSMarkerImageFile;
						m_symGPSMarker = (ISymbol)img;
					}
					m_spGPSMarker.Symbol = m_symGPSMarker;
					m_spGPSMarker.Shape = pt;

					var mg = cast<IMapGraphics>.obj(Map);
					if (mg != null)
						mg.AddObject(m_spGPSMarker);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

        /// <summary>
        /// Weights each coordinate by the inverse of its own standard deviation, with a zero
        /// deviation weighted 1. For longitudes 10.0 and 10.5 with deviations 0.5 and 2, the
        /// weights are 2 and 0.5, giving (20 + 5.25) / 2.5 = 10.1.
        /// </summary>
        private IGNSSPosition AveragePositions()
        {
            IGNSSPosition posAvg = null;
            try
            {
                double lng=0, lat=0, ht=0;
                double sumWeight_Lng=0, sumWeight_Lat=0, sumWeight_H=0;
                double sumStdDevLng=0, sumStdDevLat=0, sumStdDevH=0;

                foreach (IGNSSPosition p in m_lstPtsToAverage)
                {
                    IGNSSPositionQuality gpq = p as IGNSSPositionQuality;
                    double dvLng = gpq.StdDevLongitude;
                    double wLng = dvLng == 0 ? 1 : 1.0/dvLng;
                    sumWeight_Lng += wLng;
	                sumStdDevLng += dvLng;
	                lng += (wLng * p.Longitude);

                    double dvLat = gpq.StdDevLatitude;
                    double wLat = dvLat == 0 ? 1 : 1.0/dvLat;
                    sumWeight_Lat += wLat;
	                sumStdDevLat += dvLat;
                    lat += (wLat * p.Latitude);

                    double dvH = gpq.StdDevHeight;
                    double wH = dvH == 0 ? 1 : 1.0/dvH;
                    sumWeight_H += wH;
	                sumStdDevH += dvH;
                    ht += (wH * p.Height);
                }

                // Each axis is divided by its own weight sum because the weights differ per axis.
                lng /= sumWeight_Lng;
                lat /= sumWeight_Lat;
                ht /= sumWeight_H;

                // The first sample is cloned so the result keeps that sample's other properties,
                // such as its solution type; only the coordinates and deviations are replaced.
                posAvg = (IGNSSPosition)(m_lstPtsToAverage[0] as ICloneable).Clone();
                posAvg.Longitude = lng;
                posAvg.Latitude = lat;
                posAvg.Height = ht;
                IGNSSPositionQuality gpqAvg = posAvg as IGNSSPositionQuality;
                int count = m_lstPtsToAverage.Count;
                // The reported deviation is the plain mean of the input deviations, not a weighted
                // one; deviations 0.5 and 2 give 1.25.
                gpqAvg.StdDevLongitude = sumStdDevLng/count;
                gpqAvg.StdDevLatitude = sumStdDevLat/count;
                gpqAvg.StdDevHeight = sumStdDevH/count;
	        }
	        catch (Exception ex)
	        {
		        // Any failure, for example a sample without quality data, is logged and yields
		        // null, which the averaging dialog treats as nothing to store.
		        log.Error(ex);
	        }
	        return posAvg;
        }

        /// <summary>
        /// Returns true at once when the quality gates pass; otherwise the user is asked whether to
        /// accept the fix, and only an OK answer returns true.
        /// </summary>
        private async Task<bool> CheckLimits(IGNSSPosition gnssPos)
        {
            bool bOK = ((IInspectQualityGates)m_SurveyEngine).QualityGatesInspector.CheckLimits(gnssPos);
            if (!bOK)
            {
                var result = await ZenoApp.ShowMessage(StringResources.ConfirmLimitsExceededTitle,
                                            StringResources.ConfirmLimitsExceededMessage,
                                            SurveyEngines.Strings.Yes,
                                            SurveyEngines.Strings.No);

                return result == DialogViewResult.OK;
            }
            return bOK;
        }

        /// <summary>
        /// The point is named from the current UTC time as P, then yyMMdd, an underscore and
        /// HHmmss, and its position type holds the solution type as a short.
        /// </summary>
        private ISurveyPoint CreateSurveyPoint(GNSSSolutionType eGNSSSolType)
        {
            Survey.SurveyPoint newSIpt = new Survey.SurveyPoint(m_app.Project.StorageSystem,
                                            new SDB_SurveyPoint { Name = "P" + DateTime.Now.ToUniversalTime().ToString("yyMMdd_HHmmss"),
                                                                  PositionType = (short)eGNSSSolType
                                            }
                                    );
            return newSIpt;
        }

		/// <summary>
		/// Handler for the averaging dialog. It clones fixes until Max samples are held, and the
		/// next fix after that closes the dialog. With Max 5, the fifth fix shows 5/5 and the sixth
		/// closes the dialog. If the dialog is already gone, the handler unsubscribes itself.
		/// </summary>
		private void OnNewPositionMeasured(IGNSSPosition point)
		{
            if (point == null)
                return;

            if (m_averagingDialog != null)
            {
                m_lstPtsToAverage = m_lstPtsToAverage ?? new List<IGNSSPosition>();
                if (m_lstPtsToAverage.Count < m_averagingDialog.Max)
                {
				    // Each fix is cloned because the device may reuse or change the instance it
				    // raises.
				    m_lstPtsToAverage.Add((IGNSSPosition)((ICloneable)point).Clone());
				    m_averagingDialog.Progress = (float)m_lstPtsToAverage.Count;
                    m_averagingDialog.AfterProgressInfo = $"{m_averagingDialog.Progress}/{m_averagingDialog.Max}";
                }
                else
                    m_averagingDialog.Close();
            }
            else
                ((IGNSSPositioningSystemEvents)m_SurveyDevice).OnNewPosition -= OnNewPositionMeasured;
        }

        private void StartPointOccupation()
        {
            try
            {
                // The three occupation helpers do nothing without raw logging and log failures
                // instead of throwing, so measurement continues without occupation data.
                if (m_gnssObsLogging != null)
                    m_gnssObsLogging.StartPointOccupation();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void AbortPointOccupation()
        {
            try
            {
                if (m_gnssObsLogging != null)
                    m_gnssObsLogging.AbortPointOccupation();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Passes the survey point's id and name so the stored occupation can be matched to the
        /// point; gnssPos stays null when there is no logger or the stop fails.
        /// </summary>
        private void StopPointOccupation(ISurveyPoint spt, out IGNSSPosition gnssPos)
        {
	        gnssPos = null;

            try
            {
                if (m_gnssObsLogging == null)
                    return;

                IGNSSObservation gnssObs;
                m_gnssObsLogging.StopPointOccupation((uint)spt.Id, spt.Name, out gnssPos, out gnssObs);
            }
            catch (Exception ex)
            {
		        log.Error(ex);
            }
        }

		private void StartLoggingObservations()
		{
			try
			{
				// Cleared first so that any early return leaves the class in the not-logging state
				// that MeasurePoint tests for.
				m_gnssObsLogging = null;
				// Logging needs an open project and a connected device that supports data logging.
				if (m_app.Project == null || !(m_SurveyDevice is IGNSSDataLoggingSystem) || !m_SurveyDevice.IsConnected())
					return;
                m_gnssObsLogging = m_SurveyEngine as IGNSSRawDataLogging;
				// If the engine is already logging, the running session and its storage name are
				// kept.
				if (!m_gnssObsLogging.IsLogging())
				{
					var now = DateTime.Now;
					string path = m_app.Project.GetPath(ProjectPathType.Observations);
					if(!Directory.Exists(path))
						Directory.CreateDirectory(path);
					// The observations path is followed directly by GNSS, the year and the day of
					// the year, so the name changes once per day; day 45 gives a name ending in
					// -45.
					m_gnssObsLogging.StorageName = string.Format("{0}GNSS-{1}-{2}", path, now.Year, now.DayOfYear);
					m_gnssObsLogging.StartLogging();
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void StopLoggingObservations()
		{
			try
			{
                if (m_gnssObsLogging != null)
                {
                    if (m_gnssObsLogging.IsLogging())
						m_gnssObsLogging.StopLogging();
					m_gnssObsLogging = null;
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnMapExtentChanged()
		{
			m_bAutoPanSuspended = true;
		}

		private void OnSurveyDeviceConnected()
		{
			try
			{
				// Detaching first keeps a reconnect from adding a second pair of position
				// handlers.
				DetachPositionEvents(m_SurveyDevice);
                AttachPositionEvents(m_SurveyDevice);
				DisplayGPSMarker(CurrentPosition);
				StartLoggingObservations();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnSurveyDeviceDisconnected()
		{
			try
			{
				DetachPositionEvents(m_SurveyDevice);
				RemoveGPSMarker();
				StopLoggingObservations();

				// Subscribers receive null to signal that no position is available.
				if (OnPositionChanged != null)
					OnPositionChanged(null);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Moves every subscription from the old device to the new one. Logging is then restarted
		/// so it follows the new device. Finally the new device's current position is pushed to the
		/// marker and to subscribers.
		/// </summary>
		private void OnSurveyDeviceChanged(ISurveyDevice NewDevice)
		{
			try
			{
				DetachPositionEvents(m_SurveyDevice);
				DetachSurveyDeviceEvents(m_SurveyDevice);
				m_SurveyDevice = NewDevice;
                AttachPositionEvents(m_SurveyDevice);
                AttachSurveyDeviceEvents(m_SurveyDevice);
                StopLoggingObservations();
				StartLoggingObservations();

                IPoint pos = CurrentPosition;
				DisplayGPSMarker(pos);

				if (OnPositionChanged != null)
					OnPositionChanged(pos);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnPositionLost()
		{
			try
			{
				DisplayGPSMarker(null);

				if (OnPositionChanged != null)
					OnPositionChanged(null);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		void OnNewPosition(IGNSSPosition pos)
		{
			try
			{
				// A null fix clears the cached point, which removes the marker and is passed on to
				// subscribers as null.
				m_gpsPoint = pos == null ? null : pos.ToPoint(m_gpsPoint);
				DisplayGPSMarker(m_gpsPoint);

                // Streaming adds a fresh point to the editor only while this is the application's
                // active survey system.
                if (m_bStreaming && m_app.SurveySystem.Equals(this))
					m_editor.AddPosition(pos.ToPoint());

				if (OnPositionChanged != null)
					OnPositionChanged(m_gpsPoint);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Unhooks the map and project, disposes the occupation timer and stops logging; the timer
		/// is recreated by the next single-point measurement.
		/// </summary>
		private void OnApplicationShutdown()
		{
			try
			{
				if (m_map != null)
					((IMapViewEvents)m_map).OnExtentChanged -= OnMapExtentChanged;
				m_map = null;

				m_spGPSMarker = null;
				if (m_tmOccupyPt != null)
					m_tmOccupyPt.Dispose();
				m_tmOccupyPt = null;

				DetachFromProjectEvents(m_app.Project);
				StopLoggingObservations();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnApplicationInitialized()
		{
			try
			{
				m_map = m_app.Map as ALRINOR.Zeno.Map.IMapView;

				if (m_map != null)
					((IMapViewEvents)m_map).OnExtentChanged += OnMapExtentChanged;
				var prj = m_app.Project;
				// Detaching before attaching prevents duplicate project handlers when
				// initialization is raised more than once.
				DetachFromProjectEvents(prj);
				AttachToProjectEvents(prj);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnProjectOpened()
		{
			try
			{
				StartLoggingObservations();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		private void OnProjectClosed()
		{
			try
			{
				StopLoggingObservations();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// The old project's handlers move to the new project, and logging restarts so observations
		/// go to the new project's folder, or stop if no project is open.
		/// </summary>
		private void OnProjectChanged(IProject oldPrj)
		{
			try
			{
                DetachFromProjectEvents(oldPrj);
                AttachToProjectEvents(m_app.Project);
                StopLoggingObservations();
				StartLoggingObservations();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

        private void OnSurveySystemDeactivated(ISurveySystem System)
        {
            // Activation events are raised for every survey system, so each handler acts only when
            // it names this instance.
            if (this.Equals(System))
            {
                RemoveGPSMarker();
                m_bSurveySystemActive = false;
            }
        }

        private void OnSurveySystemActivated(ISurveySystem System)
        {
            if (this.Equals(System))
                m_bSurveySystemActive = true;
        }

        public event SurveySystemEvents.OnPositionChangedEventHandler OnPositionChanged;

        public string Name { get { return "GNSS Survey System"; } }

        public SurveySystemType Type { get { return SurveySystemType.GNSS; } }

		public ISurveyEngine Engine { get { return m_SurveyEngine; } }

        /// <summary>
        /// Reads the device's current fix into the cached point. Any failure, including a device
        /// that is null or lacks positioning, is swallowed and returns the last cached point.
        /// </summary>
        public IPoint CurrentPosition
        {
            get
            {
                try
                {
                    IGNSSPosition gnssPos = (m_SurveyDevice as IGNSSPositioningSystem).Position;
                    m_gpsPoint = gnssPos == null ? null : gnssPos.ToPoint(m_gpsPoint);
                }
                catch { }
                return m_gpsPoint;
            }
        }

        [DllImport("mMap", EntryPoint = "_ZN4myVR10getVersionEv")]
        public extern static int GetVersion();
				
		/// <summary>
		/// Returns at once if the shared engine is already running. Otherwise it loads the marker
		/// images, starts the engine and location service, applies the antenna height and attaches
		/// device events. On any failure it calls Shutdown and rethrows.
		/// </summary>
		public void Startup(IApplication app)
		{
			try
			{
				if (m_SurveyEngine != null)
					return;

				m_app = app as IZenoMobileApplication;
				m_editor = m_app.Editor as IFeatureEditor;

                m_strGPSMarkerImageFile = SysUtil.GetImageFile(
                                            ALRINOR.Zeno.SurveySystems.Resource.Raw.GNSSCursor,
                                            @"Icons/GNSSCursor.png");
                m_strNoPosGPSMarkerImageFile = SysUtil.GetImageFile(
                                                ALRINOR.Zeno.SurveySystems.Resource.Raw.GNSSCursorNoPosition,
                                                @"Icons/GNSSCursorNoPosition.png");
                AttachApplicationEvents();
				m_SurveyEngine = GNSSSurveyEngine.GetInstance();
				m_SurveyEngine.Startup();

				// start the location service
                Android.App.Application.Context.StartService(new Android.Content.Intent(Zeno.ZenoUtil.GetLocationServiceName()));
                
				ISystemSettings SysSettings = m_app.SystemSettings;
				m_SurveySettings = SysSettings.Get(SurveySettings.Name) as SurveySettings;
				IGNSSPositioningSystem devIGNSSPos = m_SurveyEngine.Device as IGNSSPositioningSystem;
				if (devIGNSSPos != null)
					devIGNSSPos.AntennaHeight = m_SurveySettings.AntennaHeight;
                // The settings listener is added once per settings object, so a repeated Startup
                // with the same settings does not stack handlers.
                if (!ReferenceEquals(m_SettingsListenerOwner, m_SurveySettings))
                {
                    m_SettingsListenerOwner = m_SurveySettings;
                    m_SurveySettings.OnPropertyChanged += (prop) =>
                    {
                        try
                        {
                            // Only antenna height changes are forwarded to the engine, and a null
                            // value is ignored.
                            if (prop.Name == PropertySet.GetPropertyName<SurveySettings>( x => x.AntennaHeight))
                            {
                                if (prop.Value != null)
                                    ((IGNSSSurveyEngine)m_SurveyEngine).AntennaHeight = (double)prop.Value;
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
                }
        	
				if (m_SurveyEngine as IInspectQualityGates != null)
        			(m_SurveyEngine as IInspectQualityGates).QualityGatesInspector.Init(SysSettings);
				
				m_SurveyDevice = m_SurveyEngine.Device;
				if (m_SurveyDevice != null)
				{
					AttachSurveyDeviceEvents(m_SurveyDevice);
                    // Position events are attached now only for a connected device;
                    // OnSurveyDeviceConnected attaches them later otherwise.
                    if (m_SurveyDevice.IsConnected())
                        AttachPositionEvents(m_SurveyDevice);
				}

				((ISurveyEngineEvents)m_SurveyEngine).OnSurveyDeviceChanged += OnSurveyDeviceChanged;
			}
			catch (Exception ex)
			{
                Shutdown();
				log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Each detach runs before the shared engine is cleared in finally. The cleared engine lets
		/// a later Startup run its full setup again, even if a detach step threw.
		/// </summary>
		public void Shutdown()
		{
			try
            {
                DetachApplicationEvents();
                DetachPositionEvents(m_SurveyDevice);
                DetachSurveyDeviceEvents(m_SurveyDevice);
                Android.App.Application.Context.StopService(new Android.Content.Intent(Zeno.ZenoUtil.GetLocationServiceName()));
                ((ISurveyEngineEvents)m_SurveyEngine).OnSurveyDeviceChanged -= OnSurveyDeviceChanged;
			}
			catch (Exception ex)
            {
				log.Error(ex);
			}
			finally {
				m_SurveyEngine = null;
			}
		}

        public ISimpleGraphicObject Marker { get { return m_spGPSMarker; } }

		/// <summary>
		/// Single-fix path when the occupation setting is at most 1, averaging path otherwise.
		/// Errors anywhere are reported as a toast on the main thread, and the busy flag is
		/// cleared.
		/// </summary>
		public async void MeasurePoint()
		{
			try
			{
				if (m_bMeasuring)
				{
					// Toasts are posted to the main thread because this method and the timer
					// callback may run off the UI thread.
					MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                        () => { Toast.MakeText(m_app.ActiveView.Context, StringResources.MsgFailedToMeasurePointBusy, ToastLength.Long).Show(); }
                    );
					return;
				}

				var gnssPos = ((IGNSSPositioningSystem)m_SurveyDevice).Position;
				if(gnssPos == null) 
					throw new Exception(StringResources.NoPosition);

				
				IEnumerable<IObject> aboveSRrequirements;
				if (!m_editor.ValidateRequiredAttributes(new[] { alrinorGeometryType.alrinorGeometryPoint }, out aboveSRrequirements))
				{
					ZenoApp.ShowInfo(StringResources.MeasurePositionTitle, StringResources.MsgProvideValueForRequiredAttributes);
					return;
				}

                // OccupationTime is used as a number of fixes: values of 0 or 1 take a single fix,
                // and 10 collects ten fixes to average.
                int numPtsToMeasure = (ZenoApp.GetInstance().SystemSettings.Get(SurveySettings.Name) as SurveySettings).OccupationTime;
                if (numPtsToMeasure <= 1)
                {
                    bool bOk = await CheckLimits(gnssPos);
                    if (!bOk)
                        return;

					// When another survey system is active, the fix is only reported through
					// OnPointMeasured and nothing is added to the editor.
					if (!m_app.SurveySystem.Equals(this))
		            {
						InvokeOnPointMeasured(gnssPos);
						return;
		            }

					m_bMeasuring = true;
					// Without raw logging the fix is stored at once through a new survey point;
					// otherwise it is stored after an occupation interval.
					if (m_gnssObsLogging == null)
					{
					    m_editor.AddPosition(gnssPos.ToPoint((IPoint)CreateSurveyPoint(gnssPos.Type)));
						InvokeOnPointMeasured(gnssPos);
					    m_bMeasuring = false;
					}
					else
					{
		                StartPointOccupation();
		                if (m_tmOccupyPt == null)
		                {
			                // A one-shot one-second timer, created once with its handler attached
			                // once, so later measurements only restart it.
			                m_tmOccupyPt = new System.Timers.Timer(1000);//msec
			                m_tmOccupyPt.AutoReset = false;
			                m_tmOccupyPt.Elapsed += (sender, args) =>
                            {
				                try
                                {
					                // The Navigated solution type is overwritten below with the
					                // type of the acquired position when the occupation returns
					                // one.
					                SurveyPoint spt = CreateSurveyPoint(GNSSSolutionType.Navigated) as SurveyPoint;
					                IGNSSPosition gnssPosAcquired;
					                StopPointOccupation(spt, out gnssPosAcquired);
					                if (gnssPosAcquired == null)
                                    {
                                        log.Debug("failed to store raw observations");
					                }
					                else
					                {
						                spt.PositionType = (PositionType)gnssPosAcquired.Type;
						                IGNSSPositionQuality gpq = gnssPosAcquired as IGNSSPositionQuality;
						                spt.SetAccuracy(gpq.StdDevPos2D, gpq.StdDevHeight);
                                        spt.SetCoordinates(gnssPosAcquired.Longitude, gnssPosAcquired.Latitude, gnssPosAcquired.Height);
						                spt.Save();
					                }
					                // If the occupation returned no position, a clone of the
					                // current position is stored instead so the measurement still
					                // produces a feature.
					                m_editor.AddPosition(gnssPosAcquired != null ? gnssPosAcquired.ToPoint(spt) : (IPoint)((IClone)CurrentPosition).Clone());
							        InvokeOnPointMeasured(gnssPosAcquired != null ? gnssPosAcquired : ((IGNSSPositioningSystem)m_SurveyDevice).Position);
			                    }
			                    catch (Exception ex)
			                    {
                                    log.Error(ex);
				                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                                        () => { Toast.MakeText(m_app.ActiveView.Context, StringResources.MsgFailedToMeasurePoint + "\r\n" + ex.Message, ToastLength.Long).Show(); }
                                    );
			                    }
			                    finally
			                    {
				                    // Clearing the busy flag in finally lets the next MeasurePoint
				                    // run even after a failure.
				                    m_bMeasuring = false;
			                    }
            	            };
                		}
                		m_tmOccupyPt.Start();
            		}
                }
                else
                {
                    // A second request while the averaging dialog is open is ignored.
                    if (m_averagingDialog != null)
                        return;

        			// Occupation starts only when raw logging is on and this is the active system,
        			// matching the stop in the close handler.
        			if(m_gnssObsLogging != null && m_app.SurveySystem.Equals(this))
        				StartPointOccupation();

                    m_averagingDialog = new ProgressIndicatorDialogViewModel()
                    {
                        Max = numPtsToMeasure,
                        Title = StringResources.MeasurePositionTitle,
                        AcceptCancelMenubarViewModel = { IsOkVisible = false },
                        Type = ProgressIndicatorDialogViewModel.IndicatorType.Bar
                    };

                    m_lstPtsToAverage = new List<IGNSSPosition>();
                    m_averagingDialog.Progress = (float)m_lstPtsToAverage.Count;
                    m_averagingDialog.AfterProgressInfo = $"{m_averagingDialog.Progress}/{m_averagingDialog.Max}";
                    // Cancel just closes the dialog; the close handler reads Canceled to skip
                    // storing.
                    m_averagingDialog.OnCancelButtonClick += (sender, args) => m_averagingDialog.Close();
                    m_averagingDialog.OnClose += async (sender, args) =>
                    {
                        // Stays true unless the occupation was stopped, so cancel, failed limits
                        // or an inactive system all abort the occupation.
                        bool bAbortPntOccupation = true;
                        ((IGNSSPositioningSystemEvents)m_SurveyDevice).OnNewPosition -= OnNewPositionMeasured;
                        if (!m_averagingDialog.Canceled)
                        {
                            // Averaging is done only when the dialog closed without cancel.
                            IGNSSPosition gnssPosAveraged = AveragePositions();
                            if (gnssPosAveraged != null)
                            {
                                try
                                {
                                    bool bOkAveraged = await CheckLimits(gnssPosAveraged);
                                    if (bOkAveraged)
                                    {
                                        // As in the single-fix path, an inactive system only
                                        // raises OnPointMeasured with the averaged fix.
                                        if (m_app.SurveySystem.Equals(this))
                                        {
                                            var spt = CreateSurveyPoint(GNSSSolutionType.Navigated) as SurveyPoint;
                                            IGNSSPosition gnssPosAcquired;
                                            StopPointOccupation(spt, out gnssPosAcquired);

                                            // Set right after the stop call so the occupation is
                                            // not aborted as well, even if storing the point fails
                                            // later.
                                            bAbortPntOccupation = false;

                                            if (gnssPosAcquired == null)
                                            {
                                                log.Debug("failed to store raw observations");
                                            }
                                            else
                                            {
                                                spt.PositionType = (PositionType)gnssPosAcquired.Type;
                                                IGNSSPositionQuality gpq = gnssPosAcquired as IGNSSPositionQuality;
                                                spt.SetAccuracy(gpq.StdDevPos2D, gpq.StdDevHeight);
                                                spt.SetCoordinates(gnssPosAcquired.Longitude, gnssPosAcquired.Latitude, gnssPosAcquired.Height);
                                                spt.Save();
                                            }
                                            // The feature is placed at the averaged fix, while the
                                            // saved survey point carries the coordinates from the
                                            // occupation.
                                            m_editor.AddPosition(gnssPosAveraged.ToPoint(spt));
                                        }
                                        InvokeOnPointMeasured(gnssPosAveraged);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                                        () => { Toast.MakeText(m_app.ActiveView.Context, StringResources.MsgFailedToMeasurePoint + "\r\n" + ex.Message, ToastLength.Long).Show(); }
                                    );
                                }
                            }
                        }

                        if (bAbortPntOccupation)
                            AbortPointOccupation();
                        
                        // Clearing the dialog reference lets the next MeasurePoint start a new
                        // averaging run.
                        m_averagingDialog = null;
                        m_lstPtsToAverage.Clear();
                    };

                    // Samples are subscribed after the dialog is shown, so the count starts at
                    // zero with the dialog visible.
                    MvxExtensions.ShowDialogViewModel(null, m_averagingDialog);
                
				    ((IGNSSPositioningSystemEvents)m_SurveyDevice).OnNewPosition += OnNewPositionMeasured;
                }
                
			}
			catch (Exception ex)
			{
                m_bMeasuring = false;
				MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                                        () => { Toast.MakeText(m_app.ActiveView.Context, StringResources.MsgFailedToMeasurePoint + "\r\n" + ex.Message, ToastLength.Long).Show(); }
                                    );
			}
		}

		/// <summary>
		/// Needs a current fix to start the editor's stream. On failure it shows a toast and
		/// returns the previous streaming state.
		/// </summary>
		public async Task<bool> StartStreaming()
		{
			try
			{
				IGNSSPosition gnssPos = ((IGNSSPositioningSystem)m_SurveyDevice).Position;
				if (gnssPos == null)
					throw new Exception(StringResources.NoPosition);
                m_bStreaming = await m_editor.StartStreaming(gnssPos.ToPoint());
			}
			catch (Exception ex)
            {
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(
                    () => { Toast.MakeText(m_app.ActiveView.Context, StringResources.MsgFailedToMeasurePoint + "\r\n" + ex.Message, ToastLength.Long).Show(); }
                );
			}
			return m_bStreaming;
		}

		/// <summary>
		/// Clears the flag first so OnNewPosition stops adding points before the editor ends the
		/// stream.
		/// </summary>
		public void StopStreaming()
		{
			m_bStreaming = false;
			m_editor.StopStreaming();
		}
	}
}
