/*
 * Holds the map-editing state of the mobile app (the map, license, survey system, selected feature
 * node, streaming and tracking flags) and the helpers built on that state. The constructor
 * subscribes to application, project and license events. Later the Attach/Detach pairs connect and
 * disconnect map, tag, selector, context-menu, survey-system and measurement-system events. Map
 * symbols are built lazily and cached in static fields, so every Editor instance shares them.
 * GetNode decides whether a new feature node needs a target layer and, if none exists, opens a
 * feature-class creation view and waits for it to close before returning.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
	using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using log4net;
    using SystemUtilities;
    using Framework;
    using Geometry;
    using Utilities;
    using Map;
    using SpatialReferences;
    using GeoDatabase;
    using DataSources;
    using SurveyDevices;
    using SurveyEngines;
    using Measuring;
    using AppCore;
    using DataExchange;
    using MvvmCross.Plugins.Messenger;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Droid.Views;
    using MvvmCross.Platform;
    using UIControls;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Core.Views;
    using Zeno.Framework;
    using Application = Android.App.Application;

	internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
	{	
		#region members
		private IMap m_map;
        private ILicenseInfo m_licInfo;

		private ITool m_toolDigitizePoints;

        private IZenoMobileApplication m_app;
		private ISurveySystem m_activeSurveySystem;

		/// <summary>
		/// Starts true, so the position counts as lost until a position update clears it.
		/// </summary>
		private bool m_bPosLost = true;
        private bool m_bMetaDataValidated = true;

	    private bool m_bShowTagAutomatically = true;

		private bool m_bObjMoved;

		private bool m_bStreaming;

		private bool m_bModifyNewPoint;
		private bool m_bFeatureSelected;
        private bool m_bMultiFeatureEditing;

		private IPoint m_ptLastPointStreamed;
		private DateTime m_dtLastPointStreamed;

		private IPoint m_ptTrackingStart;
		private IGraphicObject m_gObjTracked;

		private TrackingContext m_eTrackingContext = TrackingContext.Vertex;

		private FeatureNode m_SelectedNode;
		private FeatureNode m_SelectedNodeBeforeMove;
		private FeatureNode SelectedNode 
		{
			get { return m_SelectedNode; }
			set
			{
				if (m_SelectedNode != null && m_SelectedNode != value)
					m_SelectedNode.ClearSelection();
				m_SelectedNode = value;
			}
		}
		private FeatureItem SelectedItem { get; set; }
		private IFeatureTag m_ftTag;
		private IContextMenu m_ctxMenu;
		private IFeatureSelector m_ftSelector;

		private IPanGesture m_panGesture = new PanGesture();

        private PositionActivationType m_ePositionActivationType;
        private UnitSettings m_UnitSettings;
		/// <summary>
		/// Loaded from the system settings on first read and cached for the life of this instance,
		/// so later changes to the settings object are not reloaded here.
		/// </summary>
		private UnitSettings DistanceUnit{get
			{
				if(m_UnitSettings == null)
					m_UnitSettings = (UnitSettings)((IPropertySet)ZenoApp.GetInstance().SystemSettings).Get(UnitSettings.Name);
				return m_UnitSettings;
			}}
        /// <summary>
        /// Static, so the settings object and its change handler are set up once per process, on
        /// the first access from any Editor.
        /// </summary>
        private static PositionSettings m_PositionSettings;
        private static PositionSettings PositionSettings
        {
            get
            {
                if (m_PositionSettings == null)
                {
                    m_PositionSettings = (PositionSettings)((IPropertySet)ZenoApp.GetInstance().SystemSettings).Get(PositionSettings.Name);
                    ((PropertySet)m_PositionSettings).OnPropertyChanged += prop =>
                        {
                            try
                            {
                                if (prop.Name == PropertySet.GetPropertyName<PositionSettings>(x => x.PositionUsage) && prop.Value != null)
                                    m_ftManager.ActiveNode.UpdateFeaturePreview(((IZenoMobileApp)ZenoApp.GetInstance()).SurveySystem, true);
                            }
                            catch (Exception e)
                            {
                                log.Error(e);
                            }
                        };
                }
                return m_PositionSettings;
            }
        }
        private IZenoMobileApplication Application
        {
            get { return m_app; }
        }

	    private MvxSubscriptionToken m_mvxSubToken;
	    private FeatureSelectionViewModelBase m_fcSelectionViewModel;

	    private static IFeatureLayer m_PointVerificationLayer = null;

		private static ISnappingEnvironment m_snapEnvironment;

		public IFeatureObject FeatureToEdit;

		private object m_objLock = new object();
		#endregion

		/// <summary>
		/// Subscribes to shutdown, initialization and project-change events, then queries the
		/// license. Any exception is logged, and the instance is still created with whatever was
		/// set before the failure.
		/// </summary>
		public Editor(IZenoMobileApplication app)
		{
			try
			{
				m_app = app;
				var appEvents = (IApplicationEvents)m_app;
				appEvents.OnShutdown += OnApplicationShutdown;
				appEvents.OnInitialized += OnApplicationInitialized;
				((IZenoMobileApplicationEvents)m_app).OnProjectChanged += OnProjectChanged;

				if (m_licInfo == null)
				{
					m_licInfo = LicenseManager.GetInstance().QueryLicense(ProductType.ZenoMobile);
					m_bMultiFeatureEditing = m_licInfo != null && m_licInfo.Edition == EditionType.Professional;
					((ILicenseManagerEvents)LicenseManager.GetInstance()).OnLicenseAdded += eProductType =>
						{
							if (eProductType == ProductType.ZenoMobile)
							{
								m_licInfo = LicenseManager.GetInstance().QueryLicense(ProductType.ZenoMobile);
								m_bMultiFeatureEditing = m_licInfo != null && m_licInfo.Edition == EditionType.Professional;
							}
						};
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		#region private functions
		private IMap Map
		{
			get { return m_map; }
		}

		private List<IReading> m_lstSensorMeasurements = null;

		#region SymbolManagement
		private static ISymbol m_symLine = null;
		private static ISymbol m_symFill = null;
		private static ISymbol m_symActiveLine = null;
		private static ISymbol m_symInactivePin = null;
		private static ISymbol m_symVertex = null;
		private static ISymbol m_symMovingVertex = null;
		private static ISymbol m_symActiveVertex = null;
		private static ISymbol m_symDigitizeVertex = null;

	    /// <summary>
	    /// Each symbol getter builds its symbol on the first call and then returns the cached
	    /// static instance. Changing a returned symbol therefore changes it for every later caller.
	    /// SetARGB takes alpha first, and 255 makes the line fully opaque.
	    /// </summary>
	    private static ISymbol GetLineSymbol()
	    {
	        if (m_symLine == null)
	        {
	            var symLine = new SimpleLineSymbolClass();

	            IRgbColor red = new RgbColorClass();
	            red.SetARGB(255, 0, 255, 255);
	            symLine.Color = red;
	            symLine.Width = 7;
	            symLine.OutlineWidth = 8;

	            m_symLine = (ISymbol)symLine;
	        }
	        return m_symLine;
	    }

		/// <summary>
		/// Has the same width and outline as the plain line symbol and differs only in color, so
		/// active and inactive lines line up when drawn.
		/// </summary>
		private static ISymbol GetActiveLineSymbol()
		{
			if (m_symActiveLine == null)
			{
                var symLine = new SimpleLineSymbolClass();

                IRgbColor red = new RgbColorClass();
                red.SetARGB(255, 25, 225, 0);
                symLine.Color = red;
                symLine.Width = 7;
                symLine.OutlineWidth = 8;

                m_symActiveLine = (ISymbol)symLine;
			}
			return m_symActiveLine;
		}

		private static ISymbol GetFillSymbol()
		{
			if (m_symFill == null)
			{
                var symFill = new SimpleFillSymbolClass();

				IRgbColor red = new RgbColorClass();
				// Alpha 128 makes the fill about half transparent, so features under a polygon
				// stay visible.
				red.SetARGB(128, 0, 255, 255);
				symFill.Color = red;
				m_symFill = (ISymbol)symFill;
			}
			return m_symFill;
		}

		/// <summary>
		/// Returns values ordered Moving (int.MaxValue) &gt; Active (int.MaxValue - 1000) &gt;
		/// Normal (500). Any other state, such as Inactive, returns 0 because the switch has no
		/// case for it.
		/// </summary>
		private static int GetVertexImageIndex(VertexState eState)
		{
			int nIndex = 0;
			switch (eState)
			{
				case VertexState.Normal:
					nIndex = 500;
					break;

				case VertexState.Active:
					nIndex = int.MaxValue - 1000;
					break;

				case VertexState.Moving:
					nIndex = int.MaxValue;
					break;
			}

			return nIndex;
		}

	    /// <summary>
	    /// Normal and Active vertices share one pin image, chosen by the current PositionUsage
	    /// setting. Each usage has its own slot in m_symActivePin, indexed by the enum's integer
	    /// value, and each slot is built once. A usage without a case leaves the result null.
	    /// Inactive uses a separate pin. Moving and any other state return null.
	    /// </summary>
	    private static ISymbol GetPinImageSymbol(VertexState eState)
	    {
	        switch (eState)
	        {
	            case VertexState.Normal:
	            case VertexState.Active:

	                ISymbol pinImageSymbol = null;
	                switch (PositionSettings.PositionUsage)
	                {
	                    case PositionUsageType.NewPosition:
	                        if (m_symActivePin[(int) PositionUsageType.NewPosition] == null)
	                        {
	                            /* IImageSymbol */
	                            var symImage = new ImagePointSymbolClass();
	                            symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_pin_active,
	                                "Icons/map_pin_active_new.png");
	                            // The offset is scaled by the symbol scale factor. For example, a
	                            // factor of 2 gives -88, which keeps the image's tip on the point
	                            // at any display density.
	                            symImage.YOffset = -44d*m_dSymbolScaleFactor;

	                            m_symActivePin[(int) PositionUsageType.NewPosition] = (ISymbol)symImage;
	                        }
	                        pinImageSymbol = m_symActivePin[(int) PositionUsageType.NewPosition];
	                        break;

	                    case PositionUsageType.ResetPosition:
	                        if (m_symActivePin[(int) PositionUsageType.ResetPosition] == null)
	                        {
	                            /* IImageSymbol */
	                            var symImage = new ImagePointSymbolClass();
	                            symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_pin_active_reset,
	                                "Icons/map_pin_active_reset.png");
	                            symImage.YOffset = -44*m_dSymbolScaleFactor;

	                            m_symActivePin[(int) PositionUsageType.ResetPosition] = (ISymbol)symImage;
	                        }
	                        pinImageSymbol = m_symActivePin[(int) PositionUsageType.ResetPosition];
	                        break;

	                    case PositionUsageType.VerifyPosition:
	                        if (m_symActivePin[(int) PositionUsageType.VerifyPosition] == null)
	                        {
	                            /* IImageSymbol */
	                            var symImage = new ImagePointSymbolClass();
	                            symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_pin_active_verify,
	                                "Icons/map_pin_active_verify.png");
	                            symImage.YOffset = -44*m_dSymbolScaleFactor;

	                            m_symActivePin[(int) PositionUsageType.VerifyPosition] = (ISymbol)symImage;
	                        }
	                        pinImageSymbol = m_symActivePin[(int) PositionUsageType.VerifyPosition];
	                        break;
	                }

	                return pinImageSymbol;

	            // The inactive pin has no offset, unlike the active pins.
	            case VertexState.Inactive:
	                if (m_symInactivePin == null)
	                {
	                    /* IImageSymbol */
	                    var symImage = new ImagePointSymbolClass();
	                    symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_pin_inactive,
	                        "Icons/map_pin_inactive.png");

	                    m_symInactivePin = (ISymbol)symImage;
	                }
	                return m_symInactivePin;
	        }

	        return null;
	    }

	    /// <summary>
	    /// Returns a cached image for Normal, Active and Moving. Any other state, including
	    /// Inactive, returns null, so callers must handle a null symbol.
	    /// </summary>
	    private static ISymbol GetVertexImageSymbol(VertexState eState)
	    {
	        switch (eState)
	        {
	            case VertexState.Normal:
	                if (m_symVertex == null)
	                {
	                    /* IImageSymbol */
	                    var symImage = new ImagePointSymbolClass();
	                    symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_vertex, "Icons/map_vertex.png");
	                    m_symVertex = (ISymbol)symImage;
	                }
	                return m_symVertex;

	            case VertexState.Active:
	                if (m_symActiveVertex == null)
	                {
	                    /* IImageSymbol */
	                    var symImage = new ImagePointSymbolClass();
	                    symImage.Image = SysUtil.GetImageFile(Resource.Drawable.map_vertex_active,
	                        "Icons/map_vertex_active.png");
	                    m_symActiveVertex = (ISymbol)symImage;
	                }
	                return m_symActiveVertex;

	            case VertexState.Moving:
	                if (m_symMovingVertex == null)
	                {
	                    /* IImageSymbol */
	                    var symImage = new ImagePointSymbolClass();
	                    symImage.Image = SysUtil.GetImageFile(Resource.Drawable.editor_move_vertex,
	                        "Icons/editor_move_vertex.png");
	                    m_symMovingVertex = (ISymbol)symImage;
	                }
	                return m_symMovingVertex;
	        }
	        return null;
	    }

		private static ISymbol GetDigitizerImageSymbol()
		{
			if (m_symDigitizeVertex == null)
			{
                var symImage = new ImagePointSymbolClass();
                symImage.Image = SysUtil.GetImageFile(Resource.Drawable.editor_digitize_point, "Icons/editor_digitize_point.png");
                // Both offsets are scaled by the same factor as the pin offsets, so the digitizer
                // image keeps its position relative to the point on any screen.
                symImage.XOffset = -28*m_dSymbolScaleFactor;
                symImage.YOffset = -36*m_dSymbolScaleFactor;
				
                m_symDigitizeVertex = (ISymbol)symImage;
			}
			return m_symDigitizeVertex;
		}
		#endregion

		/// <summary>
		/// For each point of pts2 in order, returns the index of the first point in pts1 with
		/// exactly equal X and Y, or -1 if there is none. For example, with pts1 = (0,0),(1,1) and
		/// pts2 = (1,1),(2,2), the result is [1, -1]. The list always has one entry per point of
		/// pts2, unless an exception stops the loop, in which case the partial list is returned.
		/// Comparison uses exact double equality, with no tolerance.
		/// </summary>
		private static List<int> CompareGeometries(IPointCollection pts1, IPointCollection pts2)
		{
			var lstIndices = new List<int>();
			try
			{
				int nPoints1 = pts1.NumPoints;
				int nPoints2 = pts2.NumPoints;
				for (int i = 0; i < nPoints2; i++)
				{
					IPoint pt2 = pts2.get_Point(i);
					int nIndex = -1;
					for (int j = 0; j < nPoints1; j++)
					{
						IPoint pt1 = pts1.get_Point(j);
						if (pt1.X == pt2.X && pt1.Y == pt2.Y)
						{
							nIndex = j;
							break;
						}
					}
					lstIndices.Add(nIndex);
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return lstIndices;
		}

		/// <summary>
		/// Clears the cached sensor readings and the values held by each supported measurement
		/// system's device. Systems without a device are skipped.
		/// </summary>
		private void ClearMeasuredValues()
		{
			try
			{
				if (m_lstSensorMeasurements != null)
					m_lstSensorMeasurements.Clear();

				foreach (IMeasurementSystem system in m_app.MeasurementSystems.SupportedSystems)
				{
					if (system.Device != null)
						system.Device.ClearValues();
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		/// <summary>
		/// Returns the manager's new node, possibly null. A selection or layer-creation step runs
		/// first when bSelectObjects is true or when the node holds no existing (non-new) feature.
		/// If neither is true, the node is returned unchanged. Exceptions are logged, and whatever
		/// node was assigned so far is returned.
		/// </summary>
		private async Task<FeatureNode> GetNode(bool bSelectObjects)
		{
			FeatureNode ftNewNode = null;
			try
			{
				ftNewNode = m_ftManager.NewNode;

				// Stays true when the item list is empty or when every item's feature is null or
				// new. The loop stops at the first stored feature.
				bool bNew = true;
				var lstFeatureItems = ftNewNode.FeatureItems;
				for (var i = 0; (i < lstFeatureItems.Count()) && bNew; i++)
				{
					if (lstFeatureItems[i].Feature != null && !lstFeatureItems[i].Feature.IsNew())
						bNew = false;
				}

				if (bSelectObjects || bNew)
				{
					IFeatureLayer fLayer = null;
					// Walks the layers from the highest index down and takes the first feature
					// layer that is not the point verification layer. If there is none, a point
					// feature class has to be created before a node can be used.
					for (int i = m_map.NumLayers - 1; (i >= 0) && (fLayer == null); i--)
					{
						fLayer = cast<IFeatureLayer>.obj(m_map.GetLayer(i));
						if (fLayer == m_PointVerificationLayer)
							fLayer = null; // exclude point verificationLayer
					}
					if(fLayer != null)
						return await SelectObjectsToBeCreated(bSelectObjects) ? m_ftManager.NewNode : null;
					
					bool bFeatureClassCreationViewClosed = false;
					var request = new MvxViewModelRequest(typeof(FeatureClassCreationViewModel), 
						new MvxBundle(new Dictionary<string, string>()
						{
						    { "AliasName",  "Point" }, 
						    { "GeometryType", ((int)alrinorGeometryType.alrinorGeometryPoint).ToString() } 
						}), 
						null, 
						new MvxRequestedBy(MvxRequestedByType.Other));

					// The subscription must exist before the view is shown so the close message is
					// not missed. The token is kept in a field so the handler can unsubscribe
					// itself.
					m_mvxSubToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MvxNotificationMessage>(message =>
					    {
					        if (message.Id == MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed)
					        {
                                try
                                {
                                    bFeatureClassCreationViewClosed = true;
                                    object[] Parameters = message.Parameters as object[];
                                    // A missing parameter array or a Cancel result makes GetNode
                                    // return null. Otherwise, Parameters[1] is taken as the
                                    // created layer and a new item for it is added to the node.
                                    if (Parameters == null || (DialogViewResult)Parameters[0] == DialogViewResult.Cancel)
                                        ftNewNode = null;
                                    else
                                        ftNewNode.FeatureItems.Add(new FeatureItem(this, cast<ILayer>.obj(Parameters[1]), null));
                                }
                                catch (Exception e)
                                {
                                    log.Error(e);
                                }
                                finally
                                {
                                    // Runs in finally, so the handler is removed after the first
                                    // close message even if reading the parameters throws.
                                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
                                    m_mvxSubToken.Dispose();
                                }
					        }
					    });

					Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
                    // Polls the flag every 100 ms on a pool thread, so the caller's await only
                    // resumes after the close message has set the flag and settled ftNewNode.
                    await Task.Run(() =>
                    {
                        while(!bFeatureClassCreationViewClosed)
                            Task.Delay(100).Wait();
                    });
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return ftNewNode;
		}
		#endregion

		/// <summary>
		/// Each Attach method returns early when its target is null. Because C# events allow the
		/// same handler to be added more than once, each Attach must be balanced by its Detach
		/// before it is called again, or handlers will run more than once.
		/// </summary>
		private void AttachToFeatureTagEvents()
		{
			if (m_ftTag == null)
				return;
			var ftTagEvents = (IFeatureTagEvents)m_ftTag;
			ftTagEvents.OnClosed += OnFeatureTagClosed;
			ftTagEvents.OnClicked += OnFeatureTagClicked;
			ftTagEvents.OnAddItem += OnAddFeatureTagClicked;
			ftTagEvents.OnRemoveItem += OnRemoveFeatureTagClicked;
		}

		private void AttachToFeatureSelectorEvents()
		{
			if (m_ftSelector == null)
				return;
			var ftSelectorEvents = (IFeatureSelectorEvents)m_ftSelector;
			ftSelectorEvents.OnClosed += OnFeatureSelectorClosed;
			ftSelectorEvents.OnItemChanged += OnFeatureSelectorChanged;
			ftSelectorEvents.OnItemClicked += OnFeatureSelectorClicked;
		}

		private void AttachToContextMenuEvents()
		{
			if (m_ctxMenu == null)
				return;
			((IContextMenuEvents)m_ctxMenu).OnMenuClosed += OnContextMenuClosed;
		}

		/// <summary>
		/// Subscribes both to gesture events (long press, single tap, double tap) and to layer-list
		/// changes on the same map object.
		/// </summary>
		private void AttachToMapEvents()
		{
			if (m_map == null)
				return;
			var mapEvents = (IMapGraphicEvents)m_map;
			mapEvents.OnLongPress += OnMapLongPress;
			mapEvents.OnSingleTap += OnMapSingleTap;
			mapEvents.OnDoubleTap += OnMapDoubleTap;

		    var events = (IMapEvents) m_map;
		    events.OnLayerAdded += OnLayerAdded;
		    events.OnLayerRemoved += OnLayerRemoved;
		    events.OnLayerInserted += OnLayerInserted;
		}

		/// <summary>
		/// Always detaches from the previous system first. The system is stored only when it raises
		/// position events, so m_activeSurveySystem is either null or a system that has this
		/// handler attached.
		/// </summary>
		private void AttachToSurveySystemEvents(ISurveySystem System)
		{
			DetachFromSurveySystemEvents();

			if (System is ISurveySystemEvents)
			{
				m_activeSurveySystem = System;
				((ISurveySystemEvents)m_activeSurveySystem).OnPositionChanged += OnPositionChanged;
			}
		}

	    private void AttachToMeasurementSystemEvents()
	    {
            // Returns when there is no application or no measurement-system collection. Otherwise
            // it subscribes to value changes on every supported system.
            if (m_app == null || m_app.MeasurementSystems == null)
                return;

            foreach (IMeasurementSystem sys in m_app.MeasurementSystems.SupportedSystems)
                ((IMeasurementSystemEvents)sys).OnValuesChanged += OnMetaDataValuesChanged;
		}

		private void AttachToApplicationEvents()
		{
			// Returns early when no map is set, so none of the survey-system or context-view
			// handlers are attached before a map exists.
			if (m_map == null)
				return;

			IZenoMobileApplicationEvents appEvents1 = (IZenoMobileApplicationEvents)m_app;
		    appEvents1.OnSurveySystemActivated += OnSurveySystemActivated;
		    appEvents1.OnSurveySystemDeactivated += OnSurveySystemDeactivated;

            IZenoMobileApp ZenoMobileApp = (IZenoMobileApp)m_app;
            ((IMapActivityEvents)ZenoMobileApp.MapActivity).OnContextViewChanged += OnContextViewChanged;
		}

		/// <summary>
		/// A null project skips the subscription, so no open, close or spatial-reference handlers
		/// are attached.
		/// </summary>
		private void AttachToProjectEvents(IProject prj)
		{
			IProjectEvents pEvents = (IProjectEvents)prj;
			if (pEvents != null)
			{
				pEvents.OnOpen += OnProjectOpened;
				pEvents.OnClose += OnProjectClosed;
				pEvents.OnSpatialReferenceChanged += OnProjectsSpatialReferenceChanged;
			}
		}

		private void DetachFromFeatureTagEvents()
		{
			if (m_ftTag == null)
				return;
			var ftTagEvents = (IFeatureTagEvents)m_ftTag;
			ftTagEvents.OnClosed -= OnFeatureTagClosed;
			ftTagEvents.OnClicked -= OnFeatureTagClicked;
			ftTagEvents.OnAddItem -= OnAddFeatureTagClicked;
			ftTagEvents.OnRemoveItem -= OnRemoveFeatureTagClicked;
		}

		private void DetachFromFeatureSelectorEvents()
		{
			if (m_ftSelector == null)
				return;
			var ftSelectorEvents = (IFeatureSelectorEvents)m_ftSelector;
			ftSelectorEvents.OnClosed -= OnFeatureSelectorClosed;
			ftSelectorEvents.OnItemChanged -= OnFeatureSelectorChanged;
			ftSelectorEvents.OnItemClicked -= OnFeatureSelectorClicked;
		}

		private void DetachFromContextMenuEvents()
		{
			if (m_ctxMenu == null)
				return;
			((IContextMenuEvents)m_ctxMenu).OnMenuClosed -= OnContextMenuClosed;
		}

		private void DetachFromMapEvents()
		{
			if (m_map == null)
				return;
			var mapEvents = (IMapGraphicEvents)m_map;
			mapEvents.OnLongPress -= OnMapLongPress;
			mapEvents.OnSingleTap -= OnMapSingleTap;
            mapEvents.OnDoubleTap -= OnMapDoubleTap;

            var events = (IMapEvents) m_map;
		    events.OnLayerAdded -= OnLayerAdded;
		    events.OnLayerRemoved -= OnLayerRemoved;
		    events.OnLayerInserted -= OnLayerInserted;
		}

		private void DetachFromSurveySystemEvents()
		{
			// Only a stored system that raises position events gets its handler removed, and the
			// field is then cleared so a second call does nothing.
			if (m_activeSurveySystem is ISurveySystemEvents)
			{
                ((ISurveySystemEvents)m_activeSurveySystem).OnPositionChanged -= OnPositionChanged;
				m_activeSurveySystem = null;
			}
		}
	}
}
