/*
 * Handles the editor's reactions to application, project, survey-system, measurement-system and
 * map-touch events. SelectFeatureClass fills a shared selection view model and registers a close
 * handler, while ChangeFeatureClass reads the chosen entries back from that same model, applies
 * them to the selected node and unregisters the handler. The lifecycle handlers attach and detach
 * subscriptions, reset state and hide open popups. Position handlers update the feature previews
 * of the active node or, while streaming, create new nodes by time or distance. Touch helpers
 * hit-test the map to select features, pins or vertices. Most of this state is shared through
 * m_ftManager, SelectedNode and SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Measuring;
using MvvmCross.Platform;


namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        /// <summary>
        /// Each checked dialog entry holds either a feature layer (start a new feature of that
        /// class) or an Int32[] pair of indices into the pinned nodes (continue an existing pinned
        /// line or polygon feature). With m_bModifyNewPoint set, the new item replaces SelectedItem
        /// inside the new node. Otherwise the selected node's position is added to the new item and
        /// the old feature's vertex is deleted, which moves the node to the other class.
        /// </summary>
        private void ChangeFeatureClass(DialogViewResult result)
        {
            // Returning before the try skips the finally block, so on cancel the close handler
            // stays registered and SelectedItem and the feature manager are left as they were.
            if (result == DialogViewResult.Cancel)
            {
                return;
            }
            try
            {
                var items = m_fcSelectionViewModel.FeatureClassItems;
                foreach (FeatureClassSelectionItem item in items)
                {
                    if (!item.IsSelected)
                    {
                        continue;
                    }
                    IFeatureLayer lyrFt = null;
                    Int32[] nPinIndices = null;
                    ILayer lyr = null;
                    object value = item.Value;
                    if (value is IFeatureLayer)
                    {
                        lyrFt = value as IFeatureLayer;
                        lyr = cast<ILayer>.obj(lyrFt);
                    }
                    else if (typeof(Int32[]) == value.GetType())
                    {
                        // The pair is [pinned node index, feature item index], so {2, 0} resolves
                        // to PinnedNodes[2].FeatureItems[0].
                        nPinIndices = value as Int32[];
                        lyr = m_ftManager.PinnedNodes[nPinIndices[0]].FeatureItems[nPinIndices[1]].Layer;
                    }
                    else
                    {
                        // Any other value type ends the method here. The finally block still
                        // detaches the handler, but clearing SelectedItem and saving the manager
                        // after the try are skipped, as are any remaining selections.
                        return;
                    }
                    FeatureItem newItem = null;

                    // If the layer does not cast back to a feature layer, the entry is passed over
                    // without any change.
                    IFeatureLayer lyrFtItem = cast<IFeatureLayer>.obj(lyr);
                    if (null != lyrFtItem)
                    {
                        // Point classes always get a fresh FeatureItem, even when reached through
                        // pin indices. Lines and polygons picked through pin indices reuse the
                        // pinned item, so the position extends that feature instead of starting a
                        // new one.
                        switch (lyrFtItem.FeatureClass.ShapeType)
                        {
                            case alrinorGeometryType.alrinorGeometryPoint:
                                newItem = new FeatureItem(this, lyr);
                                break;
                            case alrinorGeometryType.alrinorGeometryPolyline:
                            case alrinorGeometryType.alrinorGeometryPolygon:
                                if (nPinIndices == null)
                                {
                                    newItem = new FeatureItem(this, lyr);
                                }
                                else
                                {
                                    newItem = m_ftManager.PinnedNodes[nPinIndices[0]].FeatureItems[nPinIndices[1]];
                                }
                                break;
                            default:
                                // The exception is caught below and logged, and any later
                                // selections in the list are not processed.
                                throw (new Exception("Shape type not supported."));
                        }
                        if (m_bModifyNewPoint)
                        {
                            //Feature attribute (via feature tag) was changed shortly after a new point has been digitized.
                            //As a result, a new feature (row) was created in the DB using the newly selected featureclass.

                            var node = m_ftManager.NewNode; // it is expected that node is new one
                            // The index of the previously selected feature is looked up so that
                            // the new node holds the newly chosen class in its place.
                            int nIndex = node.FindFeature(SelectedItem.Feature);
                            node.FeatureItems.RemoveAt(nIndex);  //remove the previously selected items
                            if ((null != (SelectedItem.Feature)) && (SelectedItem.GetShapeTypeFromLayer() != alrinorGeometryType.alrinorGeometryPoint))
                            {
                                //remove the preview for polyline or polygon if any. 
                                SelectedItem.UpdateFeaturePreview(null, VertexState.Inactive);  
                            }

                            node.FeatureItems.Add(newItem);

                    
                            // The preview is re-anchored at the live survey position, or at null
                            // when no survey system exists.
                            if (null != newItem.Feature)
                            {
                                //Update the preview feature vertex with the last updated point measured
                                newItem.UpdateFeaturePreview(null == m_app.SurveySystem ? null : m_app.SurveySystem.CurrentPosition, VertexState.Active);
                            }
                        }
                        else
                        {
                            m_ftManager.NewNode = null; // it is expected that node is new one, set it to null to before AddPosition
                            // The selected node's position and its linked survey point go into the
                            // new item before the old feature's active vertex is deleted, so the
                            // position is carried over to the new class.
                            IPoint pt = SelectedNode.Position;
                            newItem.AddPosition(pt, SelectedNode, SelectedNode.GetLinkedSurveyPoint()); 
                            DeleteActiveVertex(cast<IFeatureObject>.obj(SelectedItem.Feature));

                            if (nPinIndices != null)
                            {
                                //If the selected node does not have any other features, then delete it from the pinned nodes list
                                m_ftManager.RemoveAbandonedNodes();
                            }
                            // The preview vertex is shown as active only when the selected node is
                            // the active node.
                            newItem.UpdateFeaturePreview(null ==m_app.SurveySystem ? null : m_app.SurveySystem.CurrentPosition, (IsNodeActive(SelectedNode)) ? VertexState.Active : VertexState.Inactive);
                        }
                    }
                }
                // Raised once after all selections are applied rather than once per item.
                InvokeOnActiveFeaturesChanged(); // Update Active features renderlayer
            } 
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
            finally
            {
                // This runs on success and on a logged error alike, so a later close of the dialog
                // does not run this change a second time.
                if (null != m_fcSelectionViewModel)
                {
                    m_fcSelectionViewModel.SetOnClosedHandler(null);
                }
            }
            // Because the catch block swallows errors, the selection is cleared and the manager is
            // saved even after a failed change.
            SelectedItem = null;
            m_ftManager.Save();
        }

        /// <summary>
        /// Professional editions get the multi-selection model; any other edition, or a null
        /// license, gets the single-selection one. The title compares delegates: two delegates are
        /// equal when they share target and method, so the add title appears only when the handler
        /// wraps this instance's AddFeatureClass.
        /// </summary>
        private void SelectFeatureClass(DialogEvents.OnClosedEventHandler handler)
        {
            if (((null != m_licInfo) && (EditionType.Professional == m_licInfo.Edition)))
            {
                m_fcSelectionViewModel = Mvx.IocConstruct<FeatureMultiSelectionViewModel>();
            }
            else
            {
                m_fcSelectionViewModel = Mvx.IocConstruct<FeatureSingleSelectionViewModel>();
            }
            m_fcSelectionViewModel.SetOnClosedHandler(handler);
            m_fcSelectionViewModel.Title = (handler == new DialogEvents.OnClosedEventHandler(AddFeatureClass))
                ? Strings.AddFeatureTitle : Strings.ChangeFeatureTitle;
            
            // Layers are visited by descending index, so with three layers the entries are built
            // for indices 2, 1, 0.
            for (int i = m_map.NumLayers - 1; i >= 0; i--)
            {
                var lyr = m_map.GetLayer(i);
                var lyrFt = cast<IFeatureLayer>.obj(lyr);

                if (null != lyrFt)
                {
                    var lyrName = lyr.Name;
                    var pinIndices = m_ftManager.FindPinnedFeatures(lyr);
                    // Layers without pinned features, and point layers in every case, get a single
                    // entry.
                    if ((null == pinIndices) || (lyrFt.FeatureClass.ShapeType == alrinorGeometryType.alrinorGeometryPoint))
                    {
                        // The point verification layer and any layer in which the selected node
                        // already has a feature are not offered. These two exclusions are not
                        // applied in the pinned branch below.
                        if ((!object.ReferenceEquals(lyrFt,m_PointVerificationLayer)) && (null == SelectedNode.FeatureItems.Find(x => object.ReferenceEquals(x.Layer,lyr))))
                        {
                            var item = new FeatureClassSelectionItem
                            {
                                Name = lyrName,
                                Image = AppUtilities.GetLayerSymbolImage(lyr),
                                Value = lyrFt,
	                            IsButtonVisible = false,
                            };

                            m_fcSelectionViewModel.FeatureClassItems.Add(item);
                        }
                    }
                    else
                    {
                        // For a line or polygon layer with pinned features, the layer entry is
                        // added first, followed by one entry per pinned feature.
                        var item = new FeatureClassSelectionItem()
                        {
                            Name = lyrName,
                            Image = AppUtilities.GetLayerSymbolImage(lyr),
                            Value = lyrFt,
	                        IsButtonVisible = false,
                        };
                        m_fcSelectionViewModel.FeatureClassItems.Add(item);
                        // sImageSource is never assigned, so the pinned-feature entries carry no
                        // image.
                        string sImageSource = null;

                        //Add all other pinned features from the same feature class 
                        for (int j = 0; j < pinIndices.Count(); j++)
                        {
                            //Do not list the features already linked with the surveypoint, if any
                            var ft = cast<IFeatureObject>.obj((m_ftManager.PinnedNodes[pinIndices[j][0]].FeatureItems[pinIndices[j][1]].Feature));
                            // Entries with object id -1, and features the selected node already
                            // contains, are skipped. Each remaining entry is named like "Roads
                            // (17)" and stores the index pair that ChangeFeatureClass resolves.
                            if (null != ft && ft.ObjId != -1)
                            {
                                if (SelectedNode.FindFeature(ft) < 0)
                                {
                                    item = new FeatureClassSelectionItem()
                                    {
                                        Name = string.Format("{0} ({1})", lyrName, ft.ObjId),
                                        Image = sImageSource,
                                        Value = pinIndices[j],
                                        IsButtonVisible = true,
                                        IsButtonClickable = true,
                                        ButtonImage = "Pause",
                                        Feature = ft,
                                        ParentModel = m_fcSelectionViewModel

                                    };
                                    m_fcSelectionViewModel.FeatureClassItems.Add(item);
                                }
                            } 
                        }
                    }                                                
                }
            }
            // The choice the user makes is read by the close handler registered above.
            MvxExtensions.ShowDialogViewModel(null, m_fcSelectionViewModel);
        }

        /// <summary>
        /// Unsubscribe all events from app
        /// </summary>
        private void OnApplicationShutdown()
        {
            // All subscriptions are removed before the references they use are nulled. The project
            // is detached through m_app.Project, which is the current project.
            DetachFromFeatureTagEvents();
            DetachFromFeatureSelectorEvents();
            DetachFromContextMenuEvents();
            DetachFromMapEvents();
            DetachFromApplicationEvents();
            DetachFromSurveySystemEvents();
            DetachFromMeasurementSystemEvents();
            DetachFromProjectEvents(m_app.Project);
            // Pinned nodes are dropped and the map, tag, menu, selector, tool and verification
            // layer references are released.
            m_ftManager.PinnedNodes.Clear();
            m_map = null;
            m_ftTag = null;
            m_ctxMenu = null;
            m_ftSelector = null;
            m_toolDigitizePoints = null;
            m_PointVerificationLayer = null;
        }

        /// <summary>
        /// Initializing Point Editor
        /// </summary>
        private void OnApplicationInitialized()
        {
            m_map = m_app.Map;
            // This is a direct cast, so a map that does not implement ISnappingEnvironment throws
            // here.
            m_snapEnvironment = (ISnappingEnvironment)m_map;

            foreach (IToolBar toolbar in m_app.ToolBars)
            {
                // The assignment sits inside the condition, so the first toolbar that has the tool
                // wins. If none has it, m_toolDigitizePoints stays null and IsInDigitizeMode
                // reports false.
                if (null != (m_toolDigitizePoints = toolbar.FindTool(Tools.DigitizePoints.GUID)))
                {
                    break;
                }
            }

            LoadPointVerificationLayer();

            //Initialize Feature Manager
            m_ftManager.Initialize(this);

            // The active-position change is raised once the feature manager is initialized.
            InvokeOnActivePositionChanged();

            //Subscribe to events
            AttachToMapEvents();
            AttachToMeasurementSystemEvents();
            AttachToSurveySystemEvents(m_app.SurveySystem);
            AttachToApplicationEvents();
            IProject prj = m_app.Project;
            // Detaching first keeps the project subscription from being doubled if it is already
            // attached.
            DetachFromProjectEvents(prj);
            AttachToProjectEvents(prj);
        }

        /// <summary>
        /// The preview update runs on a pool thread. The try/catch inside the lambda keeps
        /// exceptions from escaping this async void method.
        /// </summary>
        private async void OnContextViewChanged(IContextView ctxView)
        {
            await Task.Run(() =>
            {
                try
                {
                    if (null != m_ftManager.ActiveNode)
                    {
                        m_ftManager.ActiveNode.UpdateFeaturePreview(((IZenoMobileApp)ZenoApp.GetInstance()).SurveySystem, false);
                    }
                }
                catch(Exception ex1)
                {
                    log.Error(ex1);
                }            
            });
        }

        /// <summary>
        /// Re-initialize Editor on project change
        /// </summary>
        /// <param name="oldPrj"></param>
        private void OnProjectChanged(IProject oldPrj)
        {
            // Subscriptions move from the old project to the current one, editor state is reset,
            // and the feature tag, context menu and feature selector are hidden if they are open.
            try
            {
                DetachFromProjectEvents(oldPrj);
                AttachToProjectEvents(m_app.Project);
                Reset();

                if ((null != m_ftTag) && (m_ftTag.IsVisible()))
                {
                    m_ftTag.Hide();
                }

                if ((null != m_ctxMenu) && (m_ctxMenu.IsVisible()))
                {
                    ((View)m_ctxMenu).Visibility = ViewStates.Invisible;
                }

                if ((null != m_ftSelector) && (m_ftSelector.IsVisible()))
                {
                    m_ftSelector.Hide();
                }
            }
            catch(Exception ex1)
            {
                log.Error(ex1);
            }
        } 
        
        /// <summary>
        /// After subscribing, the GNSS marker position is pushed through OnPositionChanged. A
        /// non-GNSS system or a missing marker passes null, which is handled as a lost position.
        /// </summary>
        private void OnSurveySystemActivated(ISurveySystem System)
        {
            try
            {
                AttachToSurveySystemEvents(System);
                IGNSSSurveySystem sys = System as IGNSSSurveySystem;
                OnPositionChanged((null == sys || null == sys.Marker) ? (IPoint)null : (IPoint)sys.Marker.Shape);
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }

        private void OnSurveySystemDeactivated(ISurveySystem System)
        {
            try
            {
                DetachFromSurveySystemEvents();
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }

        private void OnProjectOpened()
        {
            try
            {
                // Reset runs first, then the verification layer is reloaded, because
                // OnProjectClosed set it to null.
                Reset();
                LoadPointVerificationLayer();
            }
            catch(Exception ex1)
            {
                log.Error(ex1);
            }
        }

        private void OnProjectClosed()
        {
            try
            {
                // Feature nodes are cleared and the verification layer reference is dropped, so
                // nothing from the closed project remains.
                m_ftManager.Clear();
                m_PointVerificationLayer = null;
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }

        private void OnProjectsSpatialReferenceChanged(ISpatialReference newSpatialRef, IDatumTransformation newDatumTrf)
        {
            try
            {
                // Any change of spatial reference or datum transformation resets the editor.
                Reset();
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }

        private void OnPositionChanged(IPoint ptNewPos)
        {
            try
            {
                // Only a change between having and lacking a position passes this check. For
                // example, with m_bPosLost false a non-null point returns at once, while null goes
                // on and marks the position lost.
                if ((m_bPosLost && (null == ptNewPos)) || (!m_bPosLost && (null != ptNewPos)))
                {
                    return;
                }
                FeatureNode node = m_ftManager.ActiveNode;
                if (null == node)
                {
                    // Without an active node the method returns before m_bPosLost is updated, so
                    // the same transition is evaluated again on the next call.
                    return;
                }
                m_bPosLost = (null == ptNewPos);
                var items = node.FeatureItems;
                for (int i = 0; i < items.Count; i++)
                {
                    int nPreviewVertexIndex = -1;
                    IPointCollection pptCol = null;
                    ISimpleGraphicObject preview = null;
                    FeatureItem item = items[i];
                    // When the position is null, no shape is inspected. nPreviewVertexIndex stays
                    // -1, so every item, points included, gets UpdateFeaturePreview(null, Active).
                    if (null != ptNewPos)
                    {
                        var ft = ((null == item.Feature) ? null : ALRINOR.Zeno.AppCore.AppUtilities.GetShape(item.Feature));
                        // When a position exists, items without a feature and point features have
                        // no preview to move.
                        if (null == ft || ft.GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                        {
                            continue;
                        }
                        if (ft.GeometryType == alrinorGeometryType.alrinorGeometryPolygon)
                        {
                            if (null != item.PolygonPreview)
                            {
                                // For polygons, vertex 1 of the polygon preview follows the
                                // position.
                                nPreviewVertexIndex = 1;
                                preview = item.PolygonPreview;
                                pptCol = cast<IPointCollection>.obj(preview.Shape);
                            }
                        }
                        else
                        {
                            preview = cast<ISimpleGraphicObject>.obj(item.FeaturePreview);
                            if (null != preview)
                            {
                                pptCol = cast<IPointCollection>.obj(preview.Shape);
                                // A polyline preview has one more vertex than its feature only
                                // while the floating vertex is shown. That vertex sits at
                                // ActiveIndex when inserting before, otherwise at ActiveIndex + 1;
                                // for example, ActiveIndex 2 with InsertBefore false gives index
                                // 3.
                                if (pptCol.NumPoints > ((IPointCollection)ft).NumPoints)
                                {
                                    nPreviewVertexIndex = (item.InsertBefore) ? item.ActiveIndex : item.ActiveIndex + 1;
                                }
                            }
                        }
                    }
                    // When no preview vertex was found, such as a polygon without a preview or a
                    // line without the extra vertex, the item rebuilds its preview itself.
                    if (nPreviewVertexIndex < 0)
                    {
                        item.UpdateFeaturePreview(ptNewPos, VertexState.Active);
                    }
                    else if (null != pptCol && null != preview)
                    {
                        pptCol.UpdatePoint(nPreviewVertexIndex, ptNewPos);
                        // The modified point collection is assigned back to the preview's shape.
                        preview.Shape = (IGeometry)pptCol;
                    }
                }
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }

        /// <summary>
        ///     Called by the measurement system, whenever a new position is available when streaming is active
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private bool OnPositionStreamed(IPoint pt)
        {
            lock (m_objLock)
            {
                try
                {
                    // Nothing is recorded until a last streamed point has been set.
                    if (null == m_ptLastPointStreamed)
                    {
                        return (false);
                    }
                    IPoint ptNew = null;
                    IStraightLine line = null;
                    double dbLineLength = double.NaN;
                    var dtNow = DateTime.Now;
                    var dbDistanceInterval = PositionSettings.Streaming.DistanceInterval;
                    // The distance rule is active only for a positive, non-NaN interval. The same
                    // check is applied to the time interval below.
                    var bLength = (!Double.IsNaN(dbDistanceInterval) && dbDistanceInterval > 0);
                    if (bLength)
                    {
                        line = new StraightLineClass();
                        line.EndPoint = pt;
                        line.StartPoint = m_ptLastPointStreamed;
                        // The line takes the last point's spatial reference, so its length is
                        // measured in that reference.
                        line.SpatialReference = m_ptLastPointStreamed.SpatialReference;
                        dbLineLength = line.Length;
                        // A position closer to the last accepted point than the interval is
                        // rejected, whether or not time recording is enabled.
                        if (line.Length < dbDistanceInterval)
                        {
                            return (false);
                        }
                    }
                    var dbReocrdingInterval = PositionSettings.Streaming.TimeInterval;
                    var bTime = (!Double.IsNaN(dbReocrdingInterval) && dbReocrdingInterval > 0);
                    if (bTime)
                    {
                        TimeSpan ts = dtNow - m_dtLastPointStreamed;
                        // Elapsed seconds are rounded while the interval is truncated. With an
                        // interval of 5.0, 4.6 s rounds to 5 and is accepted, while 4.4 s rounds
                        // to 4 and is rejected.
                        if ((int)Math.Round(ts.TotalSeconds, 0) < (int)dbReocrdingInterval)
                        {
                            return (false);
                        }
                        // When time recording is on, exactly one node is created at the raw point,
                        // even if the distance would allow several. Survey points keep their id;
                        // any other point gets 0.
                        FeatureNode node = m_ftManager.NewNode;
                        ptNew = pt;
                        node.AddPosition(pt, (pt as Survey.ISurveyPoint) == null ? 0 : ((Survey.ISurveyPoint)pt).Id);
                        m_ftManager.ActiveNode = SelectedNode = node;
                    }
                    else if (bLength)
                    {
                        // Distance-only streaming fills the gap with evenly spaced nodes. A length
                        // of 7.5 with an interval of 2 gives 3 nodes at 2, 4 and 6 along the line.
                        int nCount = (int)(dbLineLength / dbDistanceInterval);
                        for (int i = 0; i < nCount; i++)
                        {
                            var node = m_ftManager.NewNode;
                            ptNew = new PointClass();
                            line.ComputePointAtDistance((i + 1) * dbDistanceInterval, 0, alrinorSegmentExtensionType.alrinorExtendTangentAtEnd, null, ptNew);
                            double dbSDEasting;
                            double dbSDNorthing;
                            double dbSDHeight;
                            ((IPositionQuality)pt).GetStandardDeviations(out dbSDEasting, out dbSDNorthing, out dbSDHeight);
                            ((IPositionQuality)ptNew).SetStandardDeviations(dbSDEasting, dbSDNorthing, dbSDHeight);
                            // Computed points are not survey points, so they are stored with id 0.
                            node.AddPosition(ptNew, 0);
                            m_ftManager.ActiveNode = SelectedNode = node;
                        }
                    }
                    if (null != ptNew)
                    {
                        // The last point and time advance only when a node was added. In the
                        // example above the point at 6 becomes the new start, so the remaining 1.5
                        // counts toward the next interval.
                        m_ptLastPointStreamed = ptNew;
                        m_dtLastPointStreamed = dtNow;
                        InvokeOnActivePositionChanged();
                        return (true);
                    }
                }
                catch (Exception ex1)
                {
                    log.Error(ex1);
                }
            }   //lock (m_objLock)
            // Returns false when the position was rejected, when neither interval is enabled, or
            // after a logged error.
            return (false);
        }

        private void OnMetaDataValuesChanged(IMeasurementSystem measSys)
        {
            try
            {
                // Any change of sensor values invalidates the earlier validation.
                m_bMetaDataValidated = false;
                // A measurement system that measures position triggers a GNSS point measurement.
                // Without a GNSS survey system the exception is logged and nothing else happens.
                if (measSys.MeasurePosition)
                {
                    IGNSSSurveySystem sys = m_app.SurveySystem as IGNSSSurveySystem;
                    if (null == sys)
                    {
                        throw (new Exception("GNSSSurveySystem not active"));
                    }
                    sys.MeasurePoint();

                }
                else //sensor measurement found 
                {
                    var node = m_ftManager.ActiveNode;
                    if (null == node)
                    {
                        // Sensor values need an active node to apply to.
                        NotificationManager.GetInstance().ShowLong(Strings.MetaDataNoActiveFeatureMessage);
                        return;
                    }

                    //use initial height while returning the null messages in MetaDataSensor_MeasuringFinished() in case vertex is active
                    node.Position.Z = node.InitialHeight; 
                    double[] pPos;
                    string sMsg;
                    // pPos and sMsg are filled by the validation. Only on success are the values
                    // written and the measured values cleared.
                    if (ValidateValuesMeasuredByMetaDataSensors(node.Position, node, out pPos, out sMsg))
                    {
                        NotificationManager.GetInstance().ShowShort(string.Format("{0} \"{1}\"", Strings.MetaDataValueReceivedMessage, measSys.Name));
                    }
                    else
                    {
                        // The same notification object is added with a long lifetime, then
                        // switched to permanent and added again.
                        Notification nfn = new Notification(Strings.UpdateFeatureTitle, sMsg);
                        nfn.Lifetime = NotificationLifetime.Long;
                        NotificationManager.GetInstance().Add(nfn);
                        nfn.Lifetime = NotificationLifetime.Permanent;
                        NotificationManager.GetInstance().Add(nfn);
                        return;
                    }
                    // For each feature of the node, the metadata values are set, the shape is
                    // written back, and the row is saved.
                    foreach (FeatureItem item in node.FeatureItems)
                    {
                        item.SetMetaDataValues();
                        //Fix for SET-3655 after calling SetMetaDataValues(), the shape object is updated in the row object but is not reflected in the actual row cache defined in the row object that is updated during the save of the row object.
                        //As a result, after meta data values are set, the point shape object is restored back to old shape object when row is saved.
                        ALRINOR.Zeno.AppCore.AppUtilities.SetShape(item.Feature, ALRINOR.Zeno.AppCore.AppUtilities.GetShape(item.Feature));
                        (cast<IRow>.obj(item.Feature)).Save();
                    }
                    ClearMeasuredValues();
                    // Measured values are cleared before the active-position change is raised.
                    InvokeOnActivePositionChanged();
                }
            }                     
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
        }


        /// <summary>
        /// Returns true only while the digitize tool exists and is pressed.
        /// </summary>
        private bool IsInDigitizeMode()
        {
            if (null == m_toolDigitizePoints)
            {
                return (false);
            }
            return (m_toolDigitizePoints.State == ToolState.Pressed);
        }

        private bool IsStakeoutViewVisible()
        {
            var view = ((IZenoMobileApp)m_app).MapActivity.ActiveContextView;
            return (null != view && view.Type == ContextViewType.Stakeout && view.IsVisible());
        }

        /// <summary>
        /// A preview is shown only when positions are used as new positions and the stakeout view
        /// is not visible.
        /// </summary>
        private bool IsFeaturePreviewVisible()
        {
            if (PositionUsageType.NewPosition != PositionSettings.PositionUsage)
            {
                return (false);
            }
            return (!IsStakeoutViewVisible());
        }

        /// <summary>
        /// The search tolerance is 50 times the display density, for example 100 at density 2.
        /// Every object hit becomes an item of a fresh node, which replaces SelectedNode even when
        /// nothing was hit.
        /// </summary>
        private bool FeatureSelected(float x, float y)
        {
            try
            {
                var objCursor = m_map.SearchObjects(((IMapView)m_map).ToMapPoint((int)x, (int)y),
                                                50 * Resources.System.DisplayMetrics.Density,
                                                alrinorGeometryHitType.alrinorGeometryHitTypeAll);
                if (null != objCursor)
                {
                    IObject ftObj = null;
                    FeatureNode node = new FeatureNode(this, null);
                    //Mark new node as selected
                    List<FeatureItem> items = node.FeatureItems;
                    while (null != (ftObj = objCursor.Next()))
                    {
                        items.Add(new FeatureItem(this, GetLayer(m_map, ftObj), ftObj));
                    }
                    SelectedNode = node;
                    // Any hit vibrates for 250 ms. A single hit is selected and opens the context
                    // menu, while several hits open the feature selector at the touch point.
                    if (0 < items.Count())
                    {
                        Vibrator vibrator = ((Android.App.Application)ZenoApp.GetInstance()).ApplicationContext.GetSystemService(Context.VibratorService) as Vibrator;
                        if (null != vibrator && vibrator.HasVibrator)
                        {
                            vibrator.Vibrate(250);
                        }
                        if (items.Count == 1)
                        {
                            FeatureItem item = node.FeatureItems[0];
                            item.SelectFeature();
                            m_bFeatureSelected = true;
                            ShowContextMenu(item.Layer.Name, item.Feature);
                        }
                        else if (items.Count > 1)
                        {
                            ShowFeatureSelector(new Android.Graphics.Point((int)x, (int)y), node.FeatureItems);
                        }
                        return (true);
                    }
                }
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
            // Returns false when the cursor is null, nothing was hit, or an error was logged.
            return (false);
        }

        /// <summary>
        /// Walks the graphic objects under the touch until the pin is chosen. Objects that belong
        /// to no pinned node or feature are counted in nNumOtherObjects. A pin hit starts pin
        /// tracking; in digitize mode any node hit starts vertex tracking.
        /// </summary>
        private bool PinOrVertexSelected(float x, float y, IGraphicObjectCursor objCursor, out int nNumOtherObjects)
        {
            nNumOtherObjects = 0;
            var bFound = false;
            if (null == objCursor)
            {
                return (false);
            }
            try
            {
                var sys = m_app.SurveySystem as IGNSSSurveySystem;
                var nActiveMarkerID = (null == sys || null == sys.Marker) ? -1 : sys.Marker.ObjId;
                // The selection is cleared first, so a touch that hits no node leaves nothing
                // selected.
                SelectedNode = null;
                bool bSelPin = false;
                bool bOtherPin = false;
                var bInDigitiMode = IsInDigitizeMode();
                IGraphicObject obj = null;
                ISimpleGraphicObject pin = null;
                ISimpleGraphicObject active = null;
                var node = m_ftManager.ActiveNode;
                // The pin and pinned vertex of the active node are considered only while that
                // node's vertex is active.
                if (null != node
                    && node.VertexState == VertexState.Active)
                {
                    pin = node.Pin;
                    active = node.PinnedVertex;
                }
                while ((null != (obj = objCursor.NextObject())) && (false == bSelPin))
                {
                    var vtx = cast<ISimpleGraphicObject>.obj(obj);
                    if (null != vtx)
                    {
                        if (vtx == pin || vtx == active)
                        {
                            if (false == bInDigitiMode)
                            {
                                if ((bSelPin = (vtx == pin)))
                                {
                                    SelectedNode = node;
                                }
                            }
                            else
                            {
                                int nPinX, nPinY;
                                ((IMapView)m_map).FromMapPoint((IPoint)vtx.Shape, out nPinX, out nPinY);
                                // In digitize mode, a touch above the pin's screen point (a
                                // smaller y) picks the pin, and a touch elsewhere picks the
                                // vertex.
                                bSelPin = (y < nPinY);
                                if (bSelPin || (false == bOtherPin))
                                {
                                    SelectedNode = node;
                                }
                            }
                        }
                        else if (null == sys || nActiveMarkerID != obj.ObjId)
                        {
                            FeatureNode nodeFt = null;
                            var bFtFound = false;
                            var nodes = m_ftManager.PinnedNodes;
                            for (int i = 0; i < nodes.Count && null == nodeFt && false == bFtFound; i++)
                            {
                                var n = nodes[i];
                                if (n.IsPartOf(vtx))
                                {
                                    bFtFound = true;
                                    // A hit on a pinned node that is not its vertex counts as
                                    // found but selects nothing.
                                    if (object.ReferenceEquals(vtx,n.Vertex))
                                    {
                                        nodeFt = n;
                                    }
                                }
                                else
                                {
                                    var items = n.FeatureItems;
                                    for (int j = 0; j < items.Count && null == nodeFt && false == bFtFound; j++)
                                    {
                                        var item = items[j];
                                        if (item.IsPartOf(obj))
                                        {
                                            // Touching a feature item's own geometry counts as
                                            // found without selecting a node.
                                            bFtFound = true;
                                            //There is no need to iterate point nodes for the feature which is already belong to the nodeFt, since the point cannot be featureItem.Vertex. 
                                        }
                                        else
                                        {
                                            var nodes2 = item.Nodes;
                                            for (int k = 0; k < nodes2.Count && null == nodeFt; k++)
                                            {
                                                if (object.ReferenceEquals(vtx,nodes2[k].Vertex))
                                                {
                                                    nodeFt = nodes2[k];
                                                    bFtFound = true;
                                                }
                                            }
                                        }
                                    }
                                }                            
                            }
                            if(false == bFtFound)
                            {
                                nNumOtherObjects++;
                            }
                            if ((null != nodeFt) && (false == bOtherPin))
                            {
                                if (null == SelectedNode || nodeFt == SelectedNode)
                                {
                                    SelectedNode = nodeFt;
                                }
                                else
                                {
                                    IPoint pt = nodeFt.Position;
                                    IPoint pt2 = SelectedNode.Position;
                                    // Hits on two nodes at different X/Y make the choice
                                    // ambiguous, so the selection is dropped and bOtherPin blocks
                                    // any further node from being chosen. Nodes at the same X/Y
                                    // keep the first one.
                                    if (null == pt || null == pt2 || pt.X != pt2.X || pt.Y != pt2.Y)
                                    {
                                        SelectedNode = null;
                                        bOtherPin = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (null != SelectedNode)
                {
                    if (bSelPin)
                    {
                        bFound = true;
                        m_SelectedNodeBeforeMove = SelectedNode;
                        m_eTrackingContext = TrackingContext.Pin;
                        // Pin tracking keeps the node from before the move and detaches its pinned
                        // vertex.
                        SelectedNode.PinnedVertex = null;
                    }
                    else if (bInDigitiMode)
                    {
                        bFound = true;
                        // Vertex tracking removes the node's pin.
                        SelectedNode.RemovePin();
                        m_eTrackingContext = TrackingContext.Vertex;
                    }
                }
            }
            catch (Exception ex1)
            {
                log.Error(ex1);
            }
            return (bFound);
        }

        /// <summary>
        /// Returns false at the first required field whose value is null. Otherwise it returns
        /// true, including after a logged exception.
        /// </summary>
        private bool ValidateRequiredAttributes(IObject ftObj)
        {
            bool bValidated = true;
            try
            {
                IFields flds = ((IRow)ftObj).Table.Fields;
                for (int i = 0; i < flds.NumFields; i++)
                {
                    if (flds.GetField(i).IsRequired() && null == ((IRow)ftObj).GetValue(i))
                    {
                        return (false);
                    }
                }
            }
            catch(Exception ex1)
            {
                log.Error(ex1);
            }
            return (bValidated);
        }

    }
}
