using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class NavigationViewModel : MvxViewModel
	{
		/// <summary>
		/// Write-only switch, and IsVisible reads the stored flag. The compass handler is attached
		/// only together with a call to Activate from the inactive state, and detached only
		/// together with Deactivate from the active state.
		/// </summary>
		public bool Visible
		{
			set
			{
				m_bVisible = value;

				if(m_bVisible)
				{
                    if(!IsActive())
                    {
                        Activate();
                        ((ISensorEvents)m_compass).OnValueChanged += OnSensorValueChanged;
                    }
				}
                else
                {
                    if(IsActive())
                    {
                        Deactivate();
                        ((ISensorEvents)m_compass).OnValueChanged -= OnSensorValueChanged;
                    }
                }
			}
		}

        public bool LineModeEnabled
        {
            get
            {
				// True when a feature is set and its shape is not a point. This selects
				// segment-based guidance in RePositionTargetPoint and UpdateActiveSegment.
				return null != m_featureObject && null == cast<IPoint>.obj(AppCore.AppUtilities.GetShape(m_featureObject));
            }
        }

        public Direction WalkingDirection
        {
            get
            {
                return m_eWalkingDirection;
            }
        }

        public IPoint PerpendicularPoint
        {
            get
            {
                return m_perpendicularPoint;
            }

            set
            {
                m_perpendicularPoint = value;
                RaisePropertyChanged(() => PerpendicularPoint);
            }
        }

        public IPoint ReferencePoint
        {
            get
            {
                return m_referencePoint;
            }
            set
            {
                m_referencePoint = value;
                RaisePropertyChanged(() => ReferencePoint);
            }
        }

		public double Azimuth
		{
			get
			{
				return m_azimuth;
			}
			set
			{
                // Changes of one degree or less (Math.PI/180, so the value is taken as radians)
                // are dropped, and so is every change while inactive. For example, going from
                // 1.000 to 1.010 is ignored, while going from 1.000 to 1.020 re-picks the target,
                // recomputes the distances and notifies.
                if(IsActive() && Math.Abs(m_azimuth - value) > Math.PI/180.0)
                {
                    m_azimuth = value;
                    RePositionTargetPoint();
                    UpdateDistanceAndDirection();
                    RaisePropertyChanged(() => Azimuth);
                }
			}
		}

        public ZenoVisibility ArrowXYVisibility
        {
            get
            {
                return m_arrowXyVisibility;
            }
            set
            {
                m_arrowXyVisibility = value;
                RaisePropertyChanged(() => ArrowXYVisibility);
            }
        }

        public ZenoVisibility ArrowZVisibility
        {
            get
            {
                return m_arrowZVisibility;
            }
            set
            {
                m_arrowZVisibility = value;
                RaisePropertyChanged(() => ArrowZVisibility);
            }
        }

        public ZenoVisibility ModeVisibility
        {
            get
            {
                // Uses the same test as LineModeEnabled: Gone unless a feature is set whose shape
                // is not a point. The FeatureObject setter re-raises this property because it
                // depends only on the feature.
                var vis = ZenoVisibility.Gone;

                if(null != m_featureObject)
                {
                    if(!trycast<IPoint>.obj(AppCore.AppUtilities.GetShape(m_featureObject)))
                    {
                        vis = ZenoVisibility.Visible;
                    }
                }

                return vis;
            }
        }

		public IScalarReference UIUnitOfLength
		{
			get
			{
				return m_scalarReference;
			}
			set
			{
				m_scalarReference = value;
				RaisePropertyChanged(() => UIUnitOfLength);
			}
		}

		public ISpatialReference SpatialReference
		{
			get
			{
				// Filled lazily from the map on the first read; the setter and
				// OnSpatialReferenceChanged can replace it later.
				if (m_spatialReference == null)
				{
					m_spatialReference = m_app.Map.SpatialReference;
				}
				return m_spatialReference;
			}
			set
			{
                m_spatialReference = value;
                RaisePropertyChanged(() => SpatialReference);
			}
		}

        public IPoint CurrentPosition
        {
            get
            {
                return m_currentPosition;
            }
            set
            {
                try
                {
                    // A null value or a missing target clears the position, because the projection
                    // below needs the target's point type.
                    if (value != null && m_target != null)
                    {
                        // One PointClass instance is created once and then passed to Project as
                        // its last argument on every fix, instead of allocating a new point each
                        // time.
                        m_currentPosition = m_currentPosition ?? new PointClass();

						lock(m_geometrySync)
	                    {
                            // Projects with the map's spatial reference and datum transformation,
                            // under the same lock that the distance computations take.
                            value.Project(m_target.Type, m_app.Map.SpatialReference,
	                                      m_app.Map.DatumTransformation, m_currentPosition);
	                    }
                    }
                    else
                    {
                        m_currentPosition = null;
                    }

					if(null == m_currentPosition) {
						ArrowZVisibility = ArrowXYVisibility = ZenoVisibility.Invisible;
					}

					// The segment is updated first because a new active segment can move the
					// target through RePositionTargetPoint, so the distances are computed
					// afterwards against the current target.
					UpdateActiveSegment();
					UpdateDistanceAndDirection();
					RaisePropertyChanged(() => CurrentPosition);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        public IPoint Target
        {
            get { return m_target; }
            set
            {
                lock(m_geometrySync) {
                    // The stored target is a clone of the given point. A target in a different
                    // spatial reference is cloned again and projected into the map's reference, so
                    // all distance work happens in map coordinates.
                    m_target = null == value ? null : (IPoint)((IClone)value).Clone();
    
                    if (null != m_target && m_target.SpatialReference != m_app.Map.SpatialReference)
                    {
                        m_target = (IPoint)((IClone)m_target).Clone();
                        m_target.Project(m_app.Map.SpatialReference, m_app.Map.DatumTransformation);
                    }
                }

				if (null == m_target) {
					ArrowZVisibility = ArrowXYVisibility = ZenoVisibility.Invisible;
				}

                RaisePropertyChanged(() => Target);
                // The labels follow the target's coordinate system, or the project's when there is
                // no target. A geographic system shows Longitude and Latitude, and any other
                // system shows Easting and Northing.
                var sys = m_target?.SpatialReference ?? m_app.Project.SpatialReference;
                EastingLabel = trycast<IGeographicCoordinateSystem>.obj(sys) ? Strings.Longitude : Strings.Easting;
                NorthingLabel = trycast<IGeographicCoordinateSystem>.obj(sys) ? Strings.Latitude : Strings.Northing;
                HeightLabel = Strings.Height;
            }
        }

	    public IPoint ActivePosition
	    {
	        get
	        {
	            if (m_activePosition == null)
	            {
	                // Read lazily from the editor. OnTargetPositionChangedHandler and
	                // OnSpatialReferenceChanged overwrite the cached value, and no change
	                // notification is raised for it.
	                m_activePosition = m_featureEditor.ActivePosition;
	            }
	            return m_activePosition;
	        }
	    }

	    public ObservableCollection<List<IPoint>> DrawingPoints
        {
            get
            {
                return m_drawingPoints;
            }
            set
            {
                m_drawingPoints = value;
                RaisePropertyChanged(() => DrawingPoints);
            }
        }

        public string HeightLabel
        {
            get
            {
                return m_heightLabel;
            }
            set
            {
                m_heightLabel = value;
                RaisePropertyChanged(() => HeightLabel);
            }
        }

        public string EastingLabel
        {
            get
            {
                return m_eastingLabel;
            }
            set
            {
                m_eastingLabel = value;
                RaisePropertyChanged(() => EastingLabel);
            }
        }

        public string NorthingLabel
        {
            get
            {
                return m_northingLabel;
            }
            set
            {
                m_northingLabel = value;
                RaisePropertyChanged(() => NorthingLabel);
            }
        }

        public double VerticalDistance
        {
            get
            {
                return m_verticalDistance;
            }
            set
            {
                m_verticalDistance = value;
                RaisePropertyChanged(() => VerticalDistance);
            }
        }

        public double HorizontalDistance
        {
            get
            {
                return m_horizontalDistance;
            }
            set
            {
                m_horizontalDistance = value;
                RaisePropertyChanged(() => HorizontalDistance);
            }
        }

        public double HeightDifference
        {
            get { return m_heightDifference; }
            set
            {
                m_heightDifference = value;
                // A NaN difference, for example from a point without Z, is stored as 0 before
                // notifying.
                if (Double.IsNaN(m_heightDifference))
                {
                    m_heightDifference = 0;
                }
                RaisePropertyChanged(() => HeightDifference);
            }
        }

        public double Sigma2D
        {
            get
            {
                return m_sigma2D;
            }
            set
            {
                m_sigma2D = value;
                RaisePropertyChanged(() => Sigma2D);
            }
        }

        public double SigmaZ
        {
            get
            {
                return m_sigmaZ;
            }
            set
            {
                m_sigmaZ = value;
                RaisePropertyChanged(() => SigmaZ);
            }
        }

        public IObject FeatureObject
        {
            get
            {
                return m_featureObject;
            }
            set
            {
                m_featureObject = value;
                // ModeVisibility is computed from the feature, so it is re-raised along with it.
                RaisePropertyChanged(() => FeatureObject);
                RaisePropertyChanged(() => ModeVisibility);
            }
        }

        public ICommand InsertPointCommand
        {
            get
            {
                return m_insertPointCommand;
            }
            set
            {
                m_insertPointCommand = value;
                RaisePropertyChanged(() => InsertPointCommand);
            }
        }

        internal ISegment ActiveSegment
        {
            get
            {
                return m_activeSegment;
            }
            set
            {
                // Only a different segment re-picks the target. This check also ends the chain
                // RePositionTargetPoint, then OnTargetPositionChanged, RefreshActiveFeature,
                // OnActiveFeatureChanged and UpdateActiveSegment, which sets this property again.
                if (m_activeSegment != value)
                {
                    m_activeSegment = value;
                    RePositionTargetPoint();
                    RaisePropertyChanged(() => ActiveSegment);
                }
            }
        }
		
		public bool IsVisible()
		{
            return m_bVisible;
		}

		public bool IsActive()
		{
			return m_bActive;
		}

		public void Activate()
		{
			try
			{
				// While the editor is streaming, the model stays inactive and subscribes to
				// nothing. The streaming-stopped handler from InitFromBundle calls Activate again
				// if the page is still visible.
				if (m_featureEditor.IsInStreamingMode())
				{
					//don't do anything
					return;
				}

				UIUnitOfLength = m_unitSettings.UnitOfLength;
			
                //Take featureEdiotr's activeposition as target post only if the value is set before.
                //after activate, we want to handle targetPositionChanged signal, we know for sure featureEditor.ActivePosition has been set
                if (null == Target || null == m_featureEditor.ActivePosition || 
                    !ALRINOR.Zeno.Utilities.CoordUtil.SamePosition(Target, m_featureEditor.ActivePosition))
                {
                    OnTargetPositionChanged(m_featureEditor.ActivePosition, true);
                }

                if (m_app is ISurveySystemContainer)
                {
                    // The GNSS system is read once for its current position and then subscribed
                    // to, so later fixes arrive through OnCurrentPositionChanged.
                    var gnssSystem = (GNSSSurveySystem)((ISurveySystemContainer)m_app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid);
                    //CurrentPosition
                    CurrentPosition = gnssSystem.CurrentPosition;
                    OnSurveySystemActivated(gnssSystem);
                }
                // Computed again once the current position is known, because the active segment
                // depends on it.
                UpdateActiveSegment();

				((IPropertySetEvents)m_unitSettings).OnPropertyChanged += UnitChanged;
                ((IFeatureEditorEvents)m_featureEditor).OnActivePositionChanged += OnTargetPositionChangedHandler;
                ((IZenoMobileApplicationEvents)m_app).OnProjectChanged += ProjectChanged;

                var appEvents = m_app as IApplicationEvents;
                if (null != appEvents)
                {
                    appEvents.OnShutdown += OnApplicationShutdown;
                    appEvents.OnInitialized += OnApplicationInitialized;
                }	
				
				// Set only after every subscription has succeeded, so an exception leaves the
				// model reported as inactive.
				m_bActive = true;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		public void Deactivate()
		{
			try
			{
                ((IPropertySetEvents)m_unitSettings).OnPropertyChanged -= UnitChanged;
                ((IFeatureEditorEvents)m_featureEditor).OnActivePositionChanged -= OnTargetPositionChangedHandler;
                ((IZenoMobileApplicationEvents)m_app).OnProjectChanged -= ProjectChanged;
				// Clearing these properties runs their setters, so bound views see the empty state
				// and the arrows are hidden.
				Target = null;
				CurrentPosition = null;
                FeatureObject = null;
				ArrowZVisibility = ArrowXYVisibility = ZenoVisibility.Invisible;
			
                if (m_app is ISurveySystemContainer){
					OnSurveySystemDeactivated(((ISurveySystemContainer)m_app).GetSurveySystemByClsid(GNSSSurveySystem.Clsid));
                }

				var appEvents = m_app as IApplicationEvents;
				if (null != appEvents)
				{
					appEvents.OnShutdown -= OnApplicationShutdown;
					appEvents.OnInitialized -= OnApplicationInitialized;
				}
			}	
			catch (Exception e)
			{
				log.Error(e);
			}
			finally
			{
				// Reset in finally, so a failing unsubscribe still leaves the model inactive and a
				// later Activate can run.
				m_bActive = false;
			}
		}

		/// <summary>
		/// Called when the page is destroyed: the model leaves the editor's, the compass's and the
		/// app's events, so a page opened again is followed by its own model only.
		/// </summary>
		public void Release()
		{
			try
			{
				Visible = false;
				((ISensorEvents)m_compass).OnValueChanged -= OnSensorValueChanged;
				((IFeatureEditorEvents)m_featureEditor).OnStreamingStarted -= m_streamingStarted;
				((IFeatureEditorEvents)m_featureEditor).OnStreamingStopped -= m_streamingStopped;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			try
			{
				base.InitFromBundle(parameters);

                // Resolved from the MvvmCross container; the Visible setter needs it for the
                // compass subscription.
                m_compass = Mvx.Resolve<ICompass>();

				DrawingPoints = new ObservableCollection<List<IPoint>>();
			
				m_app = (IZenoMobileApp)ZenoApp.GetInstance();

				m_unitSettings = (UnitSettings)m_app.SystemSettings.Get(UnitSettings.Name);
                m_scalarReference = m_unitSettings.UnitOfLength;

				m_featureEditor = m_app.Editor as IFeatureEditor;
				
				// The arrows start hidden until a target and a position yield distances.
				ArrowZVisibility = ArrowXYVisibility = ZenoVisibility.Invisible;
		
				((IFeatureEditorEvents)m_featureEditor).OnStreamingStarted += m_streamingStarted = delegate
				{
					// Streaming suspends navigation. This delegate is stored in m_streamingStarted
					// so Release can detach the same instance.
					if(IsActive())
					{
						Deactivate();
					}
				}; 
		
				((IFeatureEditorEvents)m_featureEditor).OnStreamingStopped += m_streamingStopped = delegate
				{
					// Navigation resumes only if the page is still shown and the model is not
					// already active.
					if (IsVisible() && !IsActive())
					{
						Activate();
					} 
				};
				
				((IMapActivityEvents)m_app.MapActivity).OnContextViewChanged += ctxView =>
				{
					try
					{
						// Only stakeout context views drive visibility, and only when their
						// visibility differs from this model's, so Visible is not set redundantly.
						if (null != ctxView && ContextViewType.Stakeout == ctxView.Type && IsVisible() != ctxView.IsVisible())
						{
							Visible = ctxView.IsVisible();
						}	
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				};

                InsertPointCommand = new MvxCommand(() =>
                {
                    try
                    {
                        var unit = (UnitSettings)m_app.SystemSettings.Get(UnitSettings.Name);
                        // The dialog gets a freshly read unit of length and the map's spatial
                        // reference and datum transformation, and an existing target is preloaded
                        // into it.
                        var insertPointDialog = new EnterCoordinatesViewModel(true, m_app.Map.SpatialReference,
                            m_app.Map.DatumTransformation, unit.UnitOfLength);
                        if (Target != null)
                        {
                            insertPointDialog.LoadData(Target);
                        }
                        this.ShowDialogViewModel(insertPointDialog);
                        insertPointDialog.OnClosed += delegate (DialogViewResult result)
                        {
                            // On OK, the entered point is handed to the editor as its active
                            // position. A NotImplementedException from the editor is logged only
                            // at debug level, and other errors are logged as errors.
                            if (result == DialogViewResult.OK)
                            {
                                try
                                {
                                    m_featureEditor.ActivatePosition(insertPointDialog.Point, false);
                                }
                                catch (NotImplementedException exp)
                                {
                                    log.Debug("feature not implemented:" + exp.Message);
                                }
                                catch (Exception exp)
                                {
                                    log.Error(exp);
                                }
                            }
                        };

                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		private void ProjectChanged(IProject prj)
		{
			// A project switch restarts an active model, so its subscriptions and target are
			// rebuilt for the new project.
			if(IsActive())
			{
				Deactivate();
                Activate();
			}

			// The spatial-reference handler is removed from the project passed in and then
			// attached to m_app.Project. When both are the same object, removing it first keeps it
			// from being attached twice.
			DetachFromProjectEvents(prj);
			AttachToProjectEvents(m_app.Project);
		}

        private void OnSensorValueChanged(SensorAccuracy Accuracy, double dValue)
		{
			try
			{
				// A NaN reading is passed on as 0, so this handler never hands NaN to Azimuth.
				Azimuth = double.IsNaN(dValue) ? 0 : dValue;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
        }

        private void OnSpatialReferenceChanged(ISpatialReference newSpatialRef, IDatumTransformation newDatumTrf)
        {
            try
            {
                // The target is re-picked in the new reference and the cached active position is
                // refreshed. Target is re-raised so bound coordinates redraw, and the labels
                // follow the same rule as in the Target setter.
                SpatialReference = newSpatialRef;
                RePositionTargetPoint();
                m_activePosition = m_featureEditor.ActivePosition;
                RaisePropertyChanged(() => Target);
                var sys = m_target?.SpatialReference ?? m_app.Project.SpatialReference;
                EastingLabel = trycast<IGeographicCoordinateSystem>.obj(sys) ? Strings.Longitude : Strings.Easting;
                NorthingLabel = trycast<IGeographicCoordinateSystem>.obj(sys) ? Strings.Latitude : Strings.Northing;
                HeightLabel = Strings.Height;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        private void AttachToProjectEvents(IProject prj)
        {
            // This is a hard cast: a null project gives null and is skipped, but a project that
            // does not implement IProjectEvents throws InvalidCastException.
            // DetachFromProjectEvents behaves the same way.
            var projectEvents = (IProjectEvents)prj;
            if (null != projectEvents)
            {
                projectEvents.OnSpatialReferenceChanged += OnSpatialReferenceChanged;
            }
        }
        private void DetachFromProjectEvents(IProject prj)
        {
            var projectEvents = (IProjectEvents)prj;
            if (null != projectEvents)
            {
                projectEvents.OnSpatialReferenceChanged -= OnSpatialReferenceChanged;
            }
        }

		private void OnCurrentPositionChanged(IPoint pos)
		{
			try
			{
				// Fixes are ignored, and the position is cleared, while there is no target or the
				// model is inactive.
				if (null != pos && null != m_target && IsActive())
				{
					lock (m_geometrySync)
                    {
                        // The CurrentPosition setter takes m_geometrySync again. A C# lock is
                        // reentrant on the same thread, so this does not deadlock.
                        CurrentPosition = pos;
                        // Accuracy values are copied only when the fix carries IPositionQuality;
                        // otherwise Sigma2D and SigmaZ keep their last values.
                        var pq = cast<IPositionQuality>.obj(pos);
                        if (null != pq)
                        {
                            Sigma2D = pq.StdDev2D;
                            SigmaZ = pq.StdDevZ;
                        }
                    }
				}
				else
				{
					CurrentPosition = null;
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		private void OnSurveySystemActivated(ISurveySystem system)
		{
			var events = system as ISurveySystemEvents;
			if (null != events)
			{
				events.OnPositionChanged += OnCurrentPositionChanged;
			}
		}

		private void OnSurveySystemDeactivated(ISurveySystem system)
		{
			var events = system as ISurveySystemEvents;
			if (null != events)
			{
				events.OnPositionChanged -= OnCurrentPositionChanged;
			}
		}

		private void UnitChanged(IProperty prop)
		{
			try
			{
				UIUnitOfLength = m_unitSettings.UnitOfLength;
				// Target is re-raised so bound coordinates are shown again in the new unit.
				RaisePropertyChanged(() => Target);
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}
		private void OnTargetPositionChangedHandler(IPoint newPos)
		{
            // Editor events refresh the cached active position and then take the same path that
            // Activate uses, with automaticMoving false.
            m_activePosition = newPos;
			OnTargetPositionChanged(newPos, false);
		}
		private void OnTargetPositionChanged(IPoint newPos, bool automaticMoving)
		{
			try
			{
                // A missing position, or one of unknown type, clears both the target and the
                // active segment.
                if (null == newPos || newPos.Type == alrinorPointType.alrinorPointTypeUnknown)
                {
                    Target = null;
                    ActiveSegment = null;
				}
				else
				{
                    // SamePosition keeps the update and the feature refresh from running again
                    // when the editor repeats the current target.
                    if (Target == null || !ALRINOR.Zeno.Utilities.CoordUtil.SamePosition(Target, newPos))
                    {
                        Target = newPos;
						
						UpdateDistanceAndDirection();

						RefreshActiveFeature();
                    }
                    // When a feature is active and the new target differs from the editor's active
                    // position, or none is set, the editor is told to activate the feature at that
                    // position. This happens only in stakeout usage with automatic activation, and
                    // it is how an endpoint chosen by RePositionTargetPoint reaches the editor.
                    if (null != m_featureObject)
					{
                        //if not same with active position or activeposition is not set before
                        if(null == m_featureEditor.ActivePosition ||
                           ALRINOR.Zeno.Utilities.CoordUtil.SamePosition(m_featureEditor.ActivePosition, newPos) == false)
                        {
                            if(m_featureEditor.PositionUsageType == PositionUsageType.StakeOutPosition && 
                               m_featureEditor.PositionActivationType == PositionActivationType.Automatic)
							{
                                m_featureEditor.ActivateFeature(m_featureObject, newPos, true);
							}
                        }

					}
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		private void RefreshActiveFeature()
		{
			IObject feature = null;
			var features = ((IFeatureEditor)m_app.Editor).ActiveFeatures;
			if (null != features)
			{
				// Lines and polygons take precedence over points, and among several of one kind
				// the first in the editor's list wins. A null list, or no match, gives null.
				feature = features.FirstOrDefault(item => trycast<IPolyline>.obj(AppCore.AppUtilities.GetShape(item)) ||
                                                          trycast<IPolygon>.obj(AppCore.AppUtilities.GetShape(item)));
				if (null == feature)
				{
					feature = features.FirstOrDefault(item => trycast<IPoint>.obj(AppCore.AppUtilities.GetShape(item)));
				}
			}

			OnActiveFeatureChanged(feature);
		}

        private void RePositionTargetPoint()
		{
			try
			{
                // Outside line mode, the target simply follows the editor's active position.
                if (!LineModeEnabled)
                {
                    OnTargetPositionChanged(m_featureEditor.ActivePosition, true);
                    UpdateDistanceAndDirection();
                }
                else
                {
                    var ptTarget  = Target;
                    var ptCurrent = CurrentPosition;              
                    var activeLayer = ActiveSegment;

                    // activeLayer holds the active segment, and all three values must be present.
                    if (ptCurrent != null && activeLayer != null && ptTarget != null)
                    {
                        IPoint ptChosen = null;
                        double currentDirToTarget;

                        var bExtended = false;
						lock(m_geometrySync) {
							double dirTest;
							double distTest;
	                        // distTest is the straight distance from the current position to the
	                        // present target.
	                        ptCurrent.ComputeDirectionAndDistance(ptTarget, out dirTest, out distTest);

                            //Extend the line to draw segment from target computer position with angle
                            m_PtOnLine = m_PtOnLine ?? new PointClass();
							double distAlong;
							double distToSegment;
	                        // Finds the foot of the perpendicular from the current position onto
	                        // the segment extended at both ends. The checks below treat distAlong
	                        // as the distance from the start point: negative before it and above
	                        // Length past the end.
	                        activeLayer.ComputePointPerpendicular(ptCurrent, alrinorSegmentExtensionType.alrinorExtendAtBothEnds, out distAlong,
                                                                  out distToSegment, m_PtOnLine);

	                        bExtended = (distAlong < 0 || (distAlong > activeLayer.Length));
	                        // By default the start point is chosen when the foot lies before the
	                        // start; otherwise the end point is chosen, including when the foot
	                        // lies on the segment.
	                        ptChosen = ((distAlong < 0) ? activeLayer.StartPoint : activeLayer.EndPoint);

	                        // Within 1.0 of the present target, the target is kept unless the
	                        // chosen end is closer. For example, with distTest 0.6 and distChosen
	                        // 0.8 the method returns without any change.
	                        if (distTest < 1.0)
	                        {
								double distChosen;
	                            ptCurrent.ComputeDirectionAndDistance(ptChosen, out dirTest, out distChosen);

	                            if (distChosen >= distTest)
	                            {
	                                return;
	                            }
	                        }

	                        // distAlong is reused for the distance here; only currentDirToTarget,
	                        // the direction to the foot, is used further on.
	                        ptCurrent.ComputeDirectionAndDistance(m_PtOnLine, out currentDirToTarget, out distAlong);
						}
						
                        //Target and current position angle will changed
                        var angleCurrentTarget = Math.Atan2(Math.Sin(currentDirToTarget - Azimuth), Math.Cos(currentDirToTarget - Azimuth));
                        // Atan2(Sin d, Cos d) wraps a difference into the range -π to π, so 350°
                        // minus 10° becomes -20°. angleCurrentTarget is how far the heading is off
                        // the direction to the foot, and anglePoint is where the segment's end
                        // direction lies relative to that direction.
                        var anglePoint = Math.Atan2(Math.Sin(activeLayer.DirectionAtEndPoint - currentDirToTarget), Math.Cos(activeLayer.DirectionAtEndPoint - currentDirToTarget));
                        // When the foot is on the segment and the heading is more than 20° (π/9)
                        // off, the end is picked by the side the user faces. For example, azimuth
                        // 0 and a foot direction of 0.5 rad give 0.5 > 0.349 and a positive angle,
                        // so a negative anglePoint selects the start point and any other value the
                        // end point.
                        if (!bExtended && Math.Abs(angleCurrentTarget) > Math.PI/9)
                        {
                           if (angleCurrentTarget > 0)
                           {
                                ptChosen = (anglePoint < 0) ? activeLayer.StartPoint : activeLayer.EndPoint;
                            }
                            else
                            {
                                ptChosen = (anglePoint < 0) ? activeLayer.EndPoint : activeLayer.StartPoint;
                            }
                        }

						//only adjust the target when there actually was a change at runtime
				        if (!ALRINOR.Zeno.Utilities.CoordUtil.SamePosition(ptTarget, ptChosen))
				        {
	                        log.Debug("RePositionTargetPoint");
	                        // Going through OnTargetPositionChanged updates Target, the drawn
	                        // feature and, in automatic stakeout, the editor.
	                        OnTargetPositionChanged(ptChosen, true);
							UpdateDistanceAndDirection();
				        }
                    }
                }
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

        private void OnActiveFeatureChanged(IObject feature)
		{
			try
			{
				// DrawingPoints is rebuilt from scratch, as one list per part to draw.
				DrawingPoints.Clear();
                if (feature == null)
                {
                    // Without a feature, only the target, if there is one, is drawn.
                    if (null != Target)
                    {
                        DrawingPoints.Add(new List<IPoint> {Target});
                    }
                }
                else
                {
                    IGeometry shape = AppCore.AppUtilities.GetShape(feature, m_app.Map.SpatialReference, m_app.Map.DatumTransformation);
                    // The shape is projected into the map's reference. Geometry types other than
                    // point, polyline and polygon add nothing.
                    switch (shape.GeometryType)
                    {
                        case alrinorGeometryType.alrinorGeometryPoint:
                            DrawingPoints.Add(new List<IPoint> { (IPoint)shape });
                            break;
                        case alrinorGeometryType.alrinorGeometryPolyline:
                        case alrinorGeometryType.alrinorGeometryPolygon:
                            var geometryCollection = (IGeometryCollection)shape;
                            for (int i = 0; i < geometryCollection.NumGeometries; i++)
                            {
                                var ptList = new List<IPoint>();
                                var pointCollection = (IPointCollection)geometryCollection.get_Geometry(i);
                                for (int iPoint = 0; iPoint < pointCollection.NumPoints; iPoint++)
                                {
                                    ptList.Add(pointCollection.get_Point(iPoint));
                                }
                                // Empty parts are skipped, so every list handed to the view
                                // contains points.
                                if (ptList.Count > 0)
                                {
                                    DrawingPoints.Add(ptList);
                                }
                            }
                            break;
                    }
                }

                // m_featureObject is set before UpdateActiveSegment because that method reads it,
                // and the FeatureObject setter then raises the notifications. An unchanged feature
                // still gets its segment recomputed for the new position.
                if (m_featureObject != feature)
				{
                    m_featureObject = feature;
                    UpdateActiveSegment();
					FeatureObject = m_featureObject;
				}
                else
                {
                    UpdateActiveSegment();
                }
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}

		private void UpdateActiveSegment()
		{
            try
            {
                if (LineModeEnabled && null != m_featureObject)
                {
                    // The segment is chosen by where the current position falls on the curve
                    // extended at both ends, and dist is the distance along the curve to that
                    // foot.
                    var line = AppCore.AppUtilities.GetShape(m_featureObject, m_app.Map.SpatialReference, m_app.Map.DatumTransformation);
                    ICurve curve = cast<ICurve>.obj(line);
                    if (null != curve && null != CurrentPosition)
                    {
						// The shared perpendicular point is filled here without a change
						// notification; UpdateDistanceAndDirection raises PerpendicularPoint
						// later.
						m_perpendicularPoint = m_perpendicularPoint ?? new PointClass();
						double dist, distToSegment;
						lock(m_geometrySync) {
							curve.ComputePointPerpendicular(CurrentPosition, alrinorSegmentExtensionType.alrinorExtendAtBothEnds, out dist,
	                                                        out distToSegment, m_perpendicularPoint);
						}
                        // This cast throws if the projected shape is not a segment collection, and
                        // the catch below logs the error.
                        var segColl = (ISegmentCollection)line;
                        double sumLength = 0;
                        ISegment segment = null;
                        // Segments are walked until the running length passes dist. For example,
                        // lengths 10, 5 and 8 with dist 12 give 10 and then 15 > 12, so the second
                        // segment is chosen. A negative dist selects the first segment, and a dist
                        // at or beyond the total length leaves the last one.
                        for (int i = 0; i < segColl.NumSegments; i++)
                        {
                            segment = segColl.get_Segment(i);
                            sumLength += segment.Length;
                            if (sumLength > dist)
                            {
                                break;
                            }
                        }
                        ActiveSegment = segment;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        public void SaveComputeOffsets(IPoint a, IPoint b, out double deltaX, out double deltaY, out double deltaZ)
        {
            lock(m_geometrySync) {
				// A NaN X or Y in either point throws ArgumentException carrying both points'
				// spatial reference names, coordinates and types, while a NaN Z is allowed.
				if (Double.IsNaN(a.X) || Double.IsNaN(b.X) || Double.IsNaN(a.Y) || Double.IsNaN(b.Y)) {
					throw new ArgumentException(string.Format("a.SpatialReference: {0} b.SpatialReference: {1} x:{2},{3} y:{4},{5} z:{6},{7} type:{8}, {9}", a.SpatialReference.Name,
									b.SpatialReference.Name, a.X, b.X, a.Y, b.Y, a.Z, b.Z, a.Type, b.Type));
				}
                a.ComputeOffsets(b, out deltaX, out deltaY, out deltaZ);
            }
        }
		
		private void OnApplicationInitialized()
		{
			// Detaching before attaching keeps the handler from being added twice if
			// initialization repeats. The editor's active position is then fed in as a new target.
			DetachFromProjectEvents(m_app.Project);
			AttachToProjectEvents(m_app.Project);

			OnTargetPositionChangedHandler(m_featureEditor.ActivePosition);
		}
			
        private void OnApplicationShutdown()
        {
			// Only the project handler is removed here; the other subscriptions are removed by
			// Deactivate.
			DetachFromProjectEvents(m_app.Project);
        }

        #region Private methods
        private void UpdateDistanceAndDirection()
        {
            var worked = false;
            try
            {
                // The update runs at most once per 40 ms. Setting m_lastworked to
                // DateTime.MaxValue while it runs makes UtcNow - m_lastworked negative, so any
                // nested call made during the update is skipped.
                if (DateTime.UtcNow - m_lastworked > m_differenceTimeSpan)
                {
                    if (Target != null && CurrentPosition != null)
                    {
                        var bTraditional = true;
                        m_lastworked = DateTime.MaxValue;
                        worked = true;

						m_perpendicularPoint = m_perpendicularPoint ?? new PointClass();

                        // A feature whose projected shape is a curve switches to line guidance;
                        // otherwise only the heading-based computation further below runs.
                        var featureCurve = m_featureObject == null
                            ? null
                            : cast<ICurve>.obj(AppCore.AppUtilities.GetShape(m_featureObject, m_app.Map.SpatialReference,
								m_app.Map.DatumTransformation));
                        if (featureCurve != null)
                        {
							lock(m_geometrySync)
							{
								double tempVal;
								double targetPosDirection;
								double curPosDirection;
								double curPosToTargetDirection;
								double distPerpendicularToTarget;
								double distCurrentToPerpendicular;
								// Both out values land in tempVal and are discarded; only the foot
								// written into m_perpendicularPoint is used.
								featureCurve.ComputePointPerpendicular(CurrentPosition, alrinorSegmentExtensionType.alrinorExtendAtBothEnds, out tempVal,
	                                                                   out tempVal, m_perpendicularPoint);
	                            
								// targetPosDirection and distPerpendicularToTarget run from the
								// foot to the target. curPosDirection and
								// distCurrentToPerpendicular run from the user to the foot.
								PerpendicularPoint.ComputeDirectionAndDistance(Target, out targetPosDirection, out distPerpendicularToTarget);
	                            CurrentPosition.ComputeDirectionAndDistance(PerpendicularPoint, out curPosDirection, out distCurrentToPerpendicular);
							
								CurrentPosition.ComputeDirectionAndDistance(Target, out curPosToTargetDirection, out tempVal);
								// The heading relative to the direction toward the line, wrapped
								// to the range -π to π.
								double angleForwardPerpendicular = Math.Atan2(Math.Sin(curPosDirection - Azimuth), Math.Cos(curPosDirection - Azimuth));
								m_verticalDistance = distPerpendicularToTarget;
								
								// Tells which side of the foot-to-target direction the user is on,
								// and it flips the sign of the sideways distance below.
								bool bLeftperpendicular = Math.Atan2(Math.Sin(curPosDirection - targetPosDirection), Math.Cos(curPosDirection - targetPosDirection)) > 0;
								// Classifies the heading as 0 when facing the line, 1 or -1 when
								// walking sideways (sign from the side test) and 2 when facing
								// away. For example, 1.0 rad (57°) lies between π/4 and 3π/4, so
								// it counts as sideways.
								int perpendicularDirection;
								//45 degree is the starting point to change direction
								if (Math.Abs(angleForwardPerpendicular) < Math.PI / 4)
								{
									perpendicularDirection = 0;
								}
								else if (Math.Abs(angleForwardPerpendicular) < Math.PI * 3 / 4)
								{
									if ((bLeftperpendicular && angleForwardPerpendicular > 0) || (!bLeftperpendicular && angleForwardPerpendicular < 0))
									{
										perpendicularDirection = 1;
									}
									else
									{
										perpendicularDirection = -1;
									}
								}
								else
								{
									perpendicularDirection = 2;
								}

								switch (perpendicularDirection)
								{
								case 0:
									bTraditional = false;
									m_eWalkingDirection = Direction.ToLine;
									// The vertical value is the distance still to walk to the
									// line, and the horizontal value is the distance along the
									// line to the target, negative on the left side.
									m_verticalDistance = distCurrentToPerpendicular;
									m_horizontalDistance = distPerpendicularToTarget;
									if (bLeftperpendicular)
									{
										m_horizontalDistance = -m_horizontalDistance;
									}
									break;
								case -1:
									m_eWalkingDirection = Direction.ToPoint;
                                    // Sideways and within 1.5 of the line counts as on the line,
                                    // with the two distances swapped. Farther away, the mode stays
                                    // ToPoint and bTraditional stays true, so the heading-based
                                    // computation below runs.
                                    if (Math.Abs(distCurrentToPerpendicular) < 1.5)
									{
										bTraditional = false;
										m_eWalkingDirection = Direction.OnLine;
										m_verticalDistance = -distPerpendicularToTarget;
										m_horizontalDistance = distCurrentToPerpendicular;
										if (bLeftperpendicular)
										{
											m_horizontalDistance = -m_horizontalDistance;
										}
									}
									break;
								case 1:
									m_eWalkingDirection = Direction.ToPoint;
                                    // This mirrors case -1, with the signs reversed.
                                    if (Math.Abs(distCurrentToPerpendicular) < 1.5)
									{
										bTraditional = false;
										m_eWalkingDirection = Direction.OnLine;
										m_verticalDistance = distPerpendicularToTarget;
										m_horizontalDistance = distCurrentToPerpendicular;
										if (!bLeftperpendicular)
										{
											m_horizontalDistance = -m_horizontalDistance;
										}
									}
									break;
								case 2:
									bTraditional = false;
									m_eWalkingDirection = Direction.ToLine;
									// Facing away is handled like case 0, but with the distance to
									// the line negated.
									m_verticalDistance = -distCurrentToPerpendicular;
									m_horizontalDistance = distPerpendicularToTarget;
									if (!bLeftperpendicular)
									{
										m_horizontalDistance = -m_horizontalDistance;
									}
									break;
								}
							}
                        }

                        // Runs when there is no curve, or when a sideways walk is 1.5 or more from
                        // the line. The offsets to the target are computed with the heading
                        // Azimuth as the reference direction.
                        if (bTraditional)
                        {
							lock(m_geometrySync) {
								CurrentPosition.ComputePointPerpendicular(Target, Azimuth, out m_verticalDistance,
		                                                      out m_horizontalDistance, m_perpendicularPoint);
							}
							m_eWalkingDirection = Direction.ToPoint;
						}

						// The fields were filled directly above; the setters then publish all the
						// values in one pass.
						VerticalDistance = m_verticalDistance;
						HorizontalDistance = m_horizontalDistance;
						PerpendicularPoint = m_perpendicularPoint;
						ArrowXYVisibility = ZenoVisibility.Visible;
						
						// The height arrow needs a Z on both points; otherwise it is hidden and
						// HeightDifference keeps its last value.
						if (!Double.IsNaN(Target.Z) && !Double.IsNaN(CurrentPosition.Z))
						{
							double deltaX;
							double deltaY;
							double deltaZ;
							lock(m_geometrySync) {
								// deltaZ runs from the current position to the target, and the X
								// and Y offsets are not used.
								CurrentPosition.ComputeOffsets(Target, out deltaX, out deltaY, out deltaZ);
                            }
                            HeightDifference = deltaZ;
                            ArrowZVisibility = ZenoVisibility.Visible;
						}
						else
						{
							ArrowZVisibility = ZenoVisibility.Invisible;
						}
	                }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            finally
            {
                // Only a call that started the computation, including a failed one, restamps the
                // time, so throttled calls do not push the next allowed update further out.
                if (worked)
                {
                    m_lastworked = DateTime.UtcNow;
                }
            }
        }
        #endregion Private methods

        #region private fields
        private IZenoMobileApp m_app;
        private ICompass m_compass;
        private IScalarReference m_scalarReference;
        private ISpatialReference m_spatialReference;
        private IPoint m_target;
        /// <summary>
        /// The foot point reused by RePositionTargetPoint on every call.
        /// </summary>
        private IPoint m_PtOnLine;
        private IPoint m_referencePoint;
        private IPoint m_activePosition;
        private IPoint m_perpendicularPoint;
        private bool m_bActive;
        private bool m_bVisible;
        private IFeatureEditor m_featureEditor;
        private UnitSettings m_unitSettings;
        private double m_azimuth;
        private double m_verticalDistance;
        private double m_horizontalDistance;
        private double m_heightDifference;
        private IPoint m_currentPosition;
        private ZenoVisibility m_arrowXyVisibility;
        private ZenoVisibility m_arrowZVisibility;
        private string m_eastingLabel;
        private string m_heightLabel;
        private string m_northingLabel;
        private double m_sigma2D;
        private double m_sigmaZ;
        private ObservableCollection<List<IPoint>> m_drawingPoints;
        private IObject m_featureObject;
        private Direction m_eWalkingDirection;
        private ISegment m_activeSegment;
        private ICommand m_insertPointCommand;
        /// <summary>
        /// The streaming delegates are kept so Release removes the same instances that
        /// InitFromBundle added.
        /// </summary>
        private FeatureEditorEvents.OnStreamingStartedEventHandler m_streamingStarted;
        private FeatureEditorEvents.OnStreamingStoppedEventHandler m_streamingStopped;

        /// <summary>
        /// Lock around the geometry calls and target changes. It is internal, so other types in the
        /// assembly can take it too.
        /// </summary>
        internal object m_geometrySync = new object();
        /// <summary>
        /// Time of the last distance update that started, or DateTime.MaxValue while one is
        /// running.
        /// </summary>
        private DateTime m_lastworked = DateTime.UtcNow;
        /// <summary>
        /// Throttle interval for UpdateDistanceAndDirection: 40 milliseconds.
        /// </summary>
        private readonly TimeSpan m_differenceTimeSpan = new TimeSpan(0, 0, 0, 0, 40);
        private DateTime m_debugElapsedTime = DateTime.UtcNow;

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The guidance mode set by UpdateDistanceAndDirection. Unknown is the default value before
		/// the first update, and that method never assigns it.
		/// </summary>
		public enum Direction
		{
			Unknown,
			ToPoint,
			ToLine,
			OnLine
		} ;
        #endregion private fields
    }
}
