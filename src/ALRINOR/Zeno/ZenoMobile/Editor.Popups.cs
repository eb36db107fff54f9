/*
 * Handles the editor's popups and the helper steps around them: unhooking event handlers,
 * reloading the feature manager, showing the feature tag, selector and context menu views, raising
 * editor events, and writing orthogonal offsets to the project's SQLite storage. The popup views
 * are built on first use, wired to their events once, and then cleared and reused on later calls,
 * always on the main thread. User choices end up as changes to m_ftManager's NewNode, ActiveNode
 * and PinnedNodes, then SelectedNode is adjusted. After a change, InvokeOnActivePositionChanged
 * raises the position and feature events and refreshes the map's context view. Most steps catch
 * and log their own exceptions, so a failing popup or subscriber does not reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;
using System.Threading.Tasks;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Survey;
using ALRINOR.Zeno.SurveyDevices;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using SQLite.Net;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        /// <summary>
        /// Unsubscribes OnMetaDataValuesChanged from each supported measurement system; each system
        /// is cast to IMeasurementSystemEvents directly, so one that lacks it throws
        /// InvalidCastException.
        /// </summary>
        private void DetachFromMeasurementSystemEvents()
        {
            if (m_app == null || m_app.MeasurementSystems == null) return;
            foreach (IMeasurementSystem sys in m_app.MeasurementSystems.SupportedSystems)
                ((IMeasurementSystemEvents)sys).OnValuesChanged -= OnMetaDataValuesChanged;
        }

        private void DetachFromApplicationEvents()
        {
            // The guard tests the map, not the app; once a map is set, m_app is cast straight to
            // the event interfaces, so it must be non-null and implement them.
            if (m_map == null) return;
            var appEvents = (IZenoMobileApplicationEvents)m_app;
            appEvents.OnSurveySystemActivated -= OnSurveySystemActivated;
            appEvents.OnSurveySystemDeactivated -= OnSurveySystemDeactivated;
            ((IMapActivityEvents)((IZenoMobileApp)m_app).MapActivity).OnContextViewChanged -= OnContextViewChanged;
        }

        private void DetachFromProjectEvents(IProject prj)
        {
            // The 'as' cast makes a null project or one without IProjectEvents a silent no-op.
            var prjEvents = prj as IProjectEvents;
            if (prjEvents != null)
            {
                prjEvents.OnOpen -= OnProjectOpened;
                prjEvents.OnClose -= OnProjectClosed;
                prjEvents.OnSpatialReferenceChanged -= OnProjectsSpatialReferenceChanged;
            }
        }

        /// <summary>
        /// Rebuilds the feature manager's state: it always clears, but reloads and re-announces the
        /// active position only when a map is present.
        /// </summary>
        private void Reset()
        {
            try
            {
                m_ftManager.Clear();
                if (m_map != null)
                {
                    ((IMapGraphics)m_map).SuspendUpdates();
                    m_ftManager.Load();
                    InvokeOnActivePositionChanged();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                if (m_map != null)
                    ((IMapGraphics)m_map).ResumeUpdates();
            }
        }

        private void ShowFeatureTag(Android.Graphics.Point pt)
        {
            // The whole body runs on the main thread because it creates and changes Android views.
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        // The tag view is created once and reused, and its events are attached
                        // only at creation, so repeated calls do not add duplicate handlers.
                        if (m_ftTag != null)
                            m_ftTag.Clear();
                        else
                        {
                            m_ftTag = new FeatureTagView(m_app.ActiveView);
                            AttachToFeatureTagEvents();
                        }
                        // Add and remove buttons appear only in multi-feature editing, and then
                        // only while a new point is being changed or the selected node is the
                        // active one.
                        bool bVisible = false;
                        if (m_bMultiFeatureEditing)
                            bVisible = m_bModifyNewPoint || IsNodeActive(SelectedNode);
                        m_ftTag.SetAddButtonVisible(bVisible);
                        m_ftTag.SetRemoveButtonVisible(bVisible);
                        // One tag per feature item of the selected node, showing the item's name
                        // and its layer's symbol.
                        foreach (var fi in this.SelectedNode.FeatureItems)
                            m_ftTag.AddItem(new FeatureTag(fi.Name, AppUtilities.GetLayerSymbolImage(fi.Layer), fi.Feature));
                        ((IGestures)m_map).Add(m_panGesture);
                        m_ftTag.Show(pt);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
            );
        }

        private void InvokeOnStreamingStarted()
        {
            // Each Invoke wrapper checks for subscribers and logs any exception a subscriber
            // throws, so event handlers cannot break the editor's own flow.
            try { if (this.OnStreamingStarted != null) OnStreamingStarted(); }
            catch (Exception ex) { log.Error(ex); }
        }

        private void InvokeOnStreamingStopped()
        {
            try { if (this.OnStreamingStopped != null) OnStreamingStopped(); }
            catch (Exception ex) { log.Error(ex); }
        }

        private void InvokeOnActiveFeaturesChanged()
        {
            try { if (this.OnActiveFeaturesChanged != null) OnActiveFeaturesChanged(); }
            catch (Exception ex) { log.Error(ex); }
        }

        private void InvokeOnActivePositionChanged()
        {
            try
            {
                // Subscribers get the active node's position only when that node's vertex state is
                // Active; with no active node or an inactive vertex they get null.
                if (this.OnActivePositionChanged != null)
                {
                    var node = m_ftManager.ActiveNode;
                    OnActivePositionChanged(node == null || node.VertexState != VertexState.Active ? null : node.Position);
                }
                // These two steps run even when nobody listens for position changes, so the
                // feature event and the context view refresh always follow.
                InvokeOnActiveFeaturesChanged();
                ((MapActivity)((IZenoMobileApp)m_app).MapActivity).RefreshActiveContextView();
            }
            catch (Exception ex) { log.Error(ex); }
        }

        private void LoadPointVerificationLayer()
        {
            try
            {
                // Cleared first so a layer from an earlier map is not kept; it stays null when
                // there is no map or no layer implements IPointVerificationLayer.
                m_PointVerificationLayer = null;
                if (m_map != null)
                    for (var i = 0; i < m_map.NumLayers && m_PointVerificationLayer == null; i++)
                    {
                        var lyr = m_map.GetLayer(i);
                        if (trycast<IPointVerificationLayer>.obj(lyr))
                            m_PointVerificationLayer = (IFeatureLayer)lyr;
                    }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void ActivateNode(FeatureNode ftNode)
        {
            // The manager must switch the active node first, because InvokeOnActivePositionChanged
            // reads m_ftManager.ActiveNode.
            m_ftManager.ActivateNode(ftNode);
            InvokeOnActivePositionChanged();
        }

        private void StorePositionOffsets(ISurveyPoint pt, double[] arrOffsets)
        {
            // Null inputs are ignored; arrOffsets needs at least three values (X, Y, Z), and a
            // shorter array throws inside the try and is only logged.
            if (pt == null || arrOffsets == null) return;
            try
            {
                // The point's id is used as both reference and target, so the row holds offsets of
                // the point against itself; the time is stored in UTC.
                var geoOffsets = new SDB_OrthoOffsets
                                     {
                                         RefPtId = pt.Id,
                                         TgtPtId = pt.Id,
                                         DX = arrOffsets[0],
                                         DY = arrOffsets[1],
                                         DZ = arrOffsets[2],
                                         Date = DateTime.Now.ToUniversalTime()
                                     };
                ((SQLiteConnection)m_app.Project.StorageSystem).Insert(geoOffsets);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void UpdatePositionOffsets(ISurveyPoint pt, double[] arrOffsets)
        {
            if (pt == null || arrOffsets == null) return;
            try
            {
                // The table name is taken from the record type's name, matching SQLite.Net's
                // default table mapping for SDB_OrthoOffsets.
                var strTbl = typeof (SDB_OrthoOffsets).Name;
                // The parameters bind in placeholder order: the three offsets, the UTC time, then
                // the point id twice; when no row matches, nothing is changed and nothing is
                // inserted.
                var strSql = string.Format("UPDATE {0} SET DelatX=?,DelatY=?,DelatZ=?,Date=? WHERE RefPtId=? AND TgtPtId=?", strTbl);
                ((SQLiteConnection)m_app.Project.StorageSystem).CreateCommand(strSql, arrOffsets[0], arrOffsets[1], arrOffsets[2],
                                                                               DateTime.Now.ToUniversalTime(), pt.Id, pt.Id).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }


        private void ShowFeatureSelector(Android.Graphics.Point pt, List<FeatureItem> lstFeatures)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        // An open selector is hidden and emptied before reuse; a new one is wired
                        // to its events only once, at creation.
                        if (m_ftSelector != null)
                        {
                            if (m_ftSelector.IsVisible())
                                m_ftSelector.Hide();
                            m_ftSelector.Clear();
                        }
                        else
                        {
                            m_ftSelector = new FeatureSelector(m_app.ActiveView);
                            AttachToFeatureSelectorEvents();
                        }
                        var lstTags = new List<IFeatureTagItem>();
                        foreach (var item in lstFeatures)
                        {
                            IObject fobj = item.Feature;
                            // Entries without a feature object get no tag.
                            if (fobj == null) continue;
                            var strName = item.Layer.Name;
                            // The layer name alone is used unless the input list has several
                            // entries on that layer; e.g. two features of layer "Pipes" with
                            // ObjIds 12 and 15 become "Pipes (12)" and "Pipes (15)".
                            if (lstFeatures.Count(x => x.Layer.Name == strName) > 1)
                                strName = String.Format("{0} ({1})", item.Layer.Name, fobj.ObjId);
                            lstTags.Add(new FeatureTag(strName, AppUtilities.GetLayerSymbolImage(item.Layer), fobj));
                        }
                        // With a non-empty input list, the first entry's feature is selected
                        // before the tags are shown; an empty list shows nothing.
                        if (lstFeatures.Count > 0)
                        {
                            lstFeatures[0].SelectFeature();
                            m_ftSelector.AddItems(lstTags);
                            m_ftSelector.Show(pt, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
        }

        private void ShowContextMenu(string strNameOfFeature, IObject ftObj)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                {
                    try
                    {
                        // The feature tag is hidden so it does not stay open beside the menu.
                        if (m_ftTag != null)
                            m_ftTag.Hide();
                        if (m_ctxMenu != null)
                            m_ctxMenu.Clear();
                        else
                        {
                            m_ctxMenu = new ContextMenuView(((Android.Views.View)m_app.ActiveView).Context);
                            AttachToContextMenuEvents();
                        }
                        // Items that act on a feature object pass ftFeature != null as their flag,
                        // so they depend on ftObj being an IFeatureObject; the other items pass
                        // true.
                        var ftFeature = cast<IFeatureObject>.obj(ftObj);
                        m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuEditAttributes, ftObj, OnEditAttributesMenuSelected,ftFeature != null));
                        // Two menu layouts: one for a selected feature, one for the selected
                        // node's position.
                        if (m_bFeatureSelected)
                        {
                            m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuDeleteFeature, ftObj, OnDeleteFeatureMenuSelected,ftFeature != null));
                            // Activate is offered only when there is no active node or the active
                            // node does not contain this object.
                            if ((m_ftManager.ActiveNode == null) || (m_ftManager.ActiveNode.FindFeature(ftObj) < 0))
                                m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuActivateFeature, ftObj, OnActivateFeatureMenuSelected, true));
                            // A null object maps to the unknown type, so it never gets the
                            // finalize item.
                            var ftType = ftObj == null? alrinorGeometryType.alrinorGeometryUnknown: ftObj.ObjectClass.GetShapeType();
                            // Finalize is offered only for a line or polygon that is already part
                            // of a pinned node.
                            if ((m_ftManager.FindPinnedFeatures(ftObj) != null) &&
                                ((ftType == alrinorGeometryType.alrinorGeometryPolyline) || (ftType == alrinorGeometryType.alrinorGeometryPolygon)))
                                    m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuFinalizeFeature, ftObj, OnFinalizeFeatureMenuSelected, true));
                            m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuCloneFeature, ftObj, OnCloneFeatureMenuSelected, ftFeature != null));
                        }
                        else
                        {
                            // While a new point is being changed, the only edit item offered is
                            // the "not a" entry.
                            if (m_bModifyNewPoint)
                                m_ctxMenu.AddItem(new ContextMenuItem(string.Format(Strings.MenuNotA, strNameOfFeature), ftObj, OnNotAMenuSelected, true));
                            else
                            {
                                // An inactive node can be activated; an active node instead offers
                                // deleting the point and the "not a" entry; finalize is added
                                // either way.
                                if (!IsNodeActive(this.SelectedNode))
                                    m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuActivateFeature, ftObj, OnActivateFeatureMenuSelected, true));
                                else
                                {
                                    m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuDeletePoint, ftObj, RemoveActiveFeature, ftFeature != null));
                                    m_ctxMenu.AddItem(new ContextMenuItem(string.Format(Strings.MenuNotA, strNameOfFeature), ftObj, OnNotAMenuSelected, ftFeature != null));
                                }
                                m_ctxMenu.AddItem(new ContextMenuItem(Strings.MenuFinalizeFeature, ftObj, OnFinalizeFeatureMenuSelected, true));
                            }
                            // Accuracy is shown as "?" when NaN, otherwise as a distance string
                            // converted by DistanceUnit, drawn in green.
                            var errVal = this.SelectedNode.Accuracy;
                            var strErrVal = double.IsNaN(errVal)? "?": DistanceUnit.ConvertDistanceToString(errVal, true);
                            m_ctxMenu.AddItem(new ContextMenuItem(strErrVal, ftObj, OnPositionAccuracyMenuSelected, true, 
                                new []{ Android.Graphics.Color.Rgb(0, 128, 0), Android.Graphics.Color.Rgb(0, 128, 0)}));
                        }
                        m_ctxMenu.Show(m_app.ActiveView, 500);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                });
        }

        private void DeleteActiveVertex(IFeatureObject ftObj)
        {
            FeatureItem fItem;
            // Does nothing when the feature is not on the selected node.
            var fIdx = SelectedNode.FindFeature(ftObj, out fItem);
            if (fIdx < 0 || fItem == null) return;
            // The active vertex is read before DeleteVertex changes it, and only when a
            // verification layer exists, since only then is a verified point removed.
            var vtxPos = m_PointVerificationLayer == null ? null : fItem.ActiveVertex;
            fItem.DeleteVertex();
            // Deleting the last vertex deletes the feature, so its verified point and the feature
            // itself are removed as well.
            if (ftObj.IsDeleted())
            {
                DeleteVerifiedPoint(m_map, vtxPos);
                var nodeActive = m_ftManager.ActiveNode;
                RemoveFeature(ftObj, true);
                // When pins remain and removal moved the active node, the selection follows the
                // new active node and its preview is redrawn.
                if (m_ftManager.PinnedNodes.Count() > 0)
                    if (nodeActive != m_ftManager.ActiveNode)
                    {
                        this.SelectedNode = m_ftManager.ActiveNode;
                        this.SelectedNode.UpdateFeaturePreview(m_app.SurveySystem, true);
                    }
            }
            else if (this.SelectedNode.FeatureItems != null && this.SelectedNode.FeatureItems.Count > 0)
            {
                // With a single feature on the node, the node loses its pin and the selection
                // moves to the feature's node at its active index.
                if (this.SelectedNode.FeatureItems.Count == 1)
                {
                    this.SelectedNode.RemovePin();
                    m_ftManager.ActiveNode = this.SelectedNode = fItem.Nodes[fItem.ActiveIndex];
                    this.SelectedNode.UpdateFeaturePreview(m_app.SurveySystem, true);
                }
                else
                {
                    // With several features, only this feature leaves the node; its current node
                    // is pinned if it is not already.
                    this.SelectedNode.FeatureItems.RemoveAt(fIdx);
                    var node = fItem.Nodes[fItem.ActiveIndex];
                    if (node != null)
                    {
                        var bExists = false;
                        for (var i = 0; i < m_ftManager.PinnedNodes.Count && !bExists; i++)
                            bExists = m_ftManager.PinnedNodes[i] == node;
                        if (!bExists)
                            m_ftManager.PinnedNodes.Insert(m_ftManager.PinnedNodes.Count - 1, node);
                        node.UpdatePin();
                        // The detached feature's preview is drawn inactive because it is no longer
                        // on the selected node.
                        fItem.UpdateFeaturePreview(null, VertexState.Inactive);
                    }
                    m_ftManager.Save();
                }
            }
            // Any pending new node is dropped, then the position and feature events are raised.
            m_ftManager.NewNode = null;
            InvokeOnActivePositionChanged();
        }

        private async Task<bool> SelectObjectsToBeCreated(bool bSelectObjects)
        {
            var bret = true;
            try
            {
                var activeFeatures = ActiveFeatures;
                // The dialog runs when forced or when nothing is active; otherwise the method
                // returns true and leaves NewNode unchanged.
                if (bSelectObjects || activeFeatures == null || activeFeatures.Count() == 0)
                {
                    var nodeCount = m_ftManager.PinnedNodes.Count;
                    // Default choices come from the last pinned node's features; with no pins
                    // there are none.
                    var featureItems = nodeCount == 0 ? null : m_ftManager.PinnedNodes[nodeCount - 1].FeatureItems;
                    // The Professional edition gets multiple selection; every other edition, or no
                    // licence info, gets single selection.
                    FeatureSelectionViewModelBase ftSelectionViewModel = (m_licInfo != null) && (m_licInfo.Edition == EditionType.Professional)
                        ? Mvx.IocConstruct<FeatureMultiSelectionViewModel>()
                        : (FeatureSelectionViewModelBase)Mvx.IocConstruct<FeatureSingleSelectionViewModel>();
                    
                    ftSelectionViewModel.Title = Strings.SelectFeaturesTitle;
                    // Layers are listed from the highest index down, skipping hidden layers,
                    // non-feature layers and the point verification layer.
                    for (var i = m_map.NumLayers - 1; i >= 0; i--)
                    {
                        var lyr = m_map.GetLayer(i);
                        if (!lyr.Visible) continue;
                        var ftLyr = cast<IFeatureLayer>.obj(lyr);
                        if (ftLyr == null) continue;
                        var strName = lyr.Name;
                        if (ftLyr != m_PointVerificationLayer)
                        {
                            IFeatureObject selFeature = null;
                            if (featureItems != null)
                            {
                                var idx = featureItems.FindIndex(x => x.Layer == lyr);
                                if (idx >= 0)
                                    selFeature = cast<IFeatureObject>.obj(featureItems[idx].Feature);
                            }
                            // Point layers never carry an existing feature, so choosing one always
                            // means a new point feature.
                            var bPoint = ftLyr.FeatureClass.ShapeType == alrinorGeometryType.alrinorGeometryPoint;
                            var fcItem = new FeatureClassSelectionItem
                            {
                                Name = strName,
                                Image = AppUtilities.GetLayerSymbolImage(lyr),
                                Value = lyr,
                                Feature = bPoint ? null : selFeature,
                                IsSelected = !(selFeature == null && nodeCount > 0) &&
                                             (selFeature != null || ftSelectionViewModel.FeatureClassItems.Count == 0)
                            };
                            ftSelectionViewModel.FeatureClassItems.Add(fcItem);
                            if (!bPoint)
                                for (var j = 0; j < nodeCount - 1; j++) // preceding pin nodes
                                {
                                    var ftIdx = m_ftManager.PinnedNodes[j].FeatureItems.FindIndex(x => x.Layer == lyr);
                                    if (ftIdx < 0) continue;
                                    selFeature = cast<IFeatureObject>.obj(m_ftManager.PinnedNodes[j].FeatureItems[ftIdx].Feature);
                                    if (selFeature == null || selFeature.IsNew()) continue;
                                    fcItem = new FeatureClassSelectionItem
                                    {
                                        Name = string.Format("{0} ({1})", strName, selFeature.ObjId),
                                        Image = null,
                                        Value = lyr,
                                        Feature = selFeature,
                                        IsButtonVisible = true,
                                        IsButtonClickable = true,
                                        ButtonImage = "Pause",
                                        ParentModel = ftSelectionViewModel
                                    };
                                    ftSelectionViewModel.FeatureClassItems.Add(fcItem);
                                }
                        }
                    }
                    var bDialogClosed = false;
                    // The closing handler writes its result into the captured bret, which this
                    // method returns after the wait.
                    ftSelectionViewModel.OnClosed += (DialogViewResult dlgRes) =>
                        {
                            try
                            {
                                if (dlgRes == DialogViewResult.Cancel)
                                    bret = false;
                                else if (dlgRes == DialogViewResult.OK)
                                {
                                    var newNode = new FeatureNode(this);
                                    foreach (FeatureClassSelectionItem item in ftSelectionViewModel.FeatureClassItems)
                                    {
                                        if (!item.IsSelected) continue;
                                        // A selected feature already on a pin reuses that pin's
                                        // FeatureItem (first match, given as pin index and item
                                        // index); otherwise a new item is made for the layer.
                                        var lstFeatIdx = m_ftManager.FindPinnedFeatures(item.Feature);
                                        var fItem = (lstFeatIdx != null) && (lstFeatIdx.Count > 0)
                                            ? m_ftManager.PinnedNodes[lstFeatIdx[0][0]].FeatureItems[lstFeatIdx[0][1]]
                                            : new FeatureItem(this, cast<ILayer>.obj(item.Value));
                                        newNode.FeatureItems.Add(fItem);
                                    }
                                    // OK with nothing selected counts as a refusal; results other
                                    // than OK and Cancel keep bret true and leave NewNode
                                    // unchanged.
                                    if (newNode.FeatureItems.Count == 0)
                                        bret = false;
                                    else
                                        m_ftManager.NewNode = newNode;
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                            finally
                            {
                                // Set in finally so the wait below ends even when building the
                                // node throws.
                                bDialogClosed = true;
                            }
                        }; 
                    MvxExtensions.ShowDialogViewModel(null, ftSelectionViewModel);
                    // Polls on a pool thread every 100 ms until the dialog has closed and its
                    // handler has run, so the caller awaits the user's choice.
                    await Task.Run(() => 
                        {
                            while (!bDialogClosed)
                                Task.Delay(100).Wait();
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are logged and the current bret is returned.
                log.Error(ex);
            }
            return bret;
        }

        private void AddFeatureClass(DialogViewResult result)
        {
            // Cancel returns before anything changes, so Save is not called.
            if (result == DialogViewResult.Cancel)
                return;
            try
            {
                foreach (FeatureClassSelectionItem item in m_fcSelectionViewModel.FeatureClassItems)
                {
                    if (!item.IsSelected) continue;
                    FeatureItem fItem = null;
                    bool bInactive, bDoUpdatePreview;
                    // Item.Value is either a layer, which gets a new inactive item, or an int pair
                    // [pinned node index, item index] pointing at an existing item; any other
                    // value returns at once, skipping Save and the event, though finally still
                    // runs.
                    switch (item.Value)
                    {
                        case IFeatureLayer lyr:
                            bInactive = true;
                            fItem = new FeatureItem(this, cast<ILayer>.obj(lyr));
                            break;

                        case int[] node:
                            bInactive = false;
                            var fItems = m_ftManager.PinnedNodes[node[0]].FeatureItems;
                            fItem = fItems[node[1]];
                            break;

                        default:
                            return;
                    }
                    // When a new point is being changed, the item joins NewNode (its object is
                    // created first if missing), and the preview is updated only for features that
                    // are not new.
                    if (m_bModifyNewPoint)
                    {
                        if (fItem.Feature == null)
                            fItem.Feature = fItem.CreateObject();
                        m_ftManager.NewNode.FeatureItems.Add(fItem);
                        bDoUpdatePreview = !fItem.Feature.IsNew();
                    }
                    else
                    {
                        // Otherwise the selected node's position and linked survey point are added
                        // to the item, and the preview is updated only when the selected node is
                        // the active one.
                        m_ftManager.NewNode = null;
                        fItem.AddPosition(this.SelectedNode.Position, this.SelectedNode, this.SelectedNode.GetLinkedSurveyPoint());
                        bDoUpdatePreview = this.SelectedNode == m_ftManager.ActiveNode;
                        // Reusing an existing item removes abandoned nodes; a new item is passed
                        // to TransferValues along with another feature of the same class on this
                        // node, when one exists.
                        if (!bInactive)
                            m_ftManager.RemoveAbandonedNodes();
                        else
                        {
                            var featOther = this.SelectedNode.FeatureItems.Find(x => x.Feature.ObjectClass.Equals(fItem.Feature.ObjectClass) && x.Feature.ObjId != fItem.Feature.ObjId);
                            if (featOther != null)
                                TransferValues(featOther.Feature, fItem.Feature);
                        }
                    }
                    // If a tag already has the layer's plain name, both tags get an ObjId suffix;
                    // e.g. "Pipes" (ObjId 7) and a new Pipes feature 9 become "Pipes (7)" and
                    // "Pipes (9)". Only the first match is renamed.
                    if (m_ftTag != null)
                    {
                        var strName = fItem.Layer.Name;
                        for (var i = 0; i < m_ftTag.Count; i++)
                            if (strName == m_ftTag[i].Name)
                            {
                                strName = string.Format("{0} ({1})", fItem.Layer.Name, fItem.Feature.ObjId);
                                m_ftTag[i].Name = string.Format("{0} ({1})", m_ftTag[i].Name, m_ftTag[i].Feature.ObjId);
                                break;
                            }
                        m_ftTag.AddItem(new FeatureTag(strName, AppUtilities.GetLayerSymbolImage(fItem.Layer), cast<IFeatureObject>.obj(fItem.Feature)));
                    }
                    // The preview uses the survey system's current position and draws the vertex
                    // as active.
                    if (bDoUpdatePreview)
                        fItem.UpdateFeaturePreview(m_app.SurveySystem.CurrentPosition, VertexState.Active);
                }
                InvokeOnActiveFeaturesChanged();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                // The closing handler is removed in finally, whether or not an item failed.
                if (m_fcSelectionViewModel != null)
                    m_fcSelectionViewModel.SetOnClosedHandler(null);
            }
            // Persists the manager's state after every path except Cancel and an unknown item
            // value.
            m_ftManager.Save();
        }
    }
}
