/*
 * Turns measured positions into edits of feature nodes on the map, and lets the user pick and drag
 * positions, pins and vertices. AddPosition checks the license and projects the point into the
 * map's spatial reference. It then either streams the point or, depending on the configured usage,
 * resets, verifies or stores it in a node; after that it prunes old pins, recenters the view and
 * refreshes the preview. Node state lives in one static FeatureNodeManager shared by every Editor.
 * During a drag, OnObjectMoving waits for real movement and may reselect the node under the point,
 * while the Object getter lazily builds and caches the graphic being tracked for the current
 * tracking context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using System.Json;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.PictureChooser;

using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.MapRenderEngine;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Survey;
using ALRINOR.Zeno.UIControls;

using Resources = ALRINOR.Zeno.SurveyEngines.Strings;


namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        #region Feature Node Manager

        internal partial class FeatureNodeManager
        {
            private const string FILE = "edt.zmsys";
            private const ushort sCurrentVersion = 1;
            /// <summary>
            /// Editor handed to every FeatureNode that NewNode creates.
            /// </summary>
            private Editor m_edt;
            private FeatureNode m_NewNode;
            private List<FeatureNode> m_lstPinnedNodes;

            /// <summary>
            /// Lazily builds the node that the next stored position goes into, seeding it with the
            /// active node's feature items that are not verified point features. Setting it to null
            /// discards that preview, so the next read rebuilds it from whatever node is active
            /// then.
            /// </summary>
            public FeatureNode NewNode
            {
                get
                {
                    if (m_NewNode == null)
                    {
                        m_NewNode = new FeatureNode(m_edt);

                        var nodtmp = ActiveNode;

                        if (nodtmp != null)
                        {
                            foreach (var ftItem in nodtmp.FeatureItems)
                            {
                                // Verified point features stay with the active node and are not
                                // carried into the new node.
                                if (!ftItem.IsVerifiedPointFeature())
                                {
                                    m_NewNode.FeatureItems.Add(ftItem);
                                }
                            }
                        }
                    }

                    return m_NewNode;
                }
                set
                {
                    m_NewNode = value;
                }
            }
        }

        /// <summary>
        /// Static, so every Editor instance reads and changes the same active, new and pinned
        /// nodes.
        /// </summary>
        private static FeatureNodeManager m_ftManager = new FeatureNodeManager();

        #endregion

        private static ISymbol[] m_symActivePin = new ISymbol[3];
        /// <summary>
        /// Scales symbols relative to a density of 1.5: a density of 3.0 gives a factor of 2.0, and
        /// a density of 1.5 gives 1.0.
        /// </summary>
        private static double m_dSymbolScaleFactor = Android.Content.Res.Resources.System.DisplayMetrics.Density / 1.5f;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region IEditor

        /// <summary>
        /// Declared async void, so callers cannot await it or see its errors. Every exception is
        /// caught here and shown as a toast, and the finally block clears the sensor values on
        /// every exit, including the early returns.
        /// </summary>
        public async void AddPosition(IPoint pt)
        {
            try
            {
                if (pt == null)
                {
                    return;
                }

                // A missing license and an expired non-unlimited license both abort through the
                // outer catch, which turns the message into a toast. Unlimited licenses skip the
                // expiry check.
                if (m_licInfo == null)
                {
                    throw new Exception(string.Format(AppCore.Strings.LicenseNotValidMsg, AppCore.AppUtilities.ToUiString(ZenoApp.GetInstance().Product)));
                }
                else if (m_licInfo.License != LicenseType.Unlimited && m_licInfo.IsExpired())
                {
                    throw new Exception(string.Format(AppCore.Strings.LicensedExpiredMsg, AppCore.AppUtilities.ToUiString(ZenoApp.GetInstance().Product)));
                }

                try
                {
                    // Any projection error is replaced by one fixed message, so the original
                    // exception text is not shown or logged.
                    pt.Project(m_map.SpatialReference, m_map.DatumTransformation); // project point to target SRS
                }
                catch (Exception)
                {   // in case projecting failed
                    throw new Exception(Strings.MsgFailedToProjectToTargetCoordinateSystem);
                }

                // Streaming mode overrides the configured usage, so a streamed point always counts
                // as a new position for the tag check near the end.
                PositionUsageType ePosUsageType = Editor.PositionSettings.PositionUsage;

                #region Stream Position

                if (IsInStreamingMode())
                {
                    ePosUsageType = PositionUsageType.NewPosition;

                    // When the streaming handler rejects the point, nothing else happens apart
                    // from clearing the measured values in finally.
                    if (!OnPositionStreamed(pt))
                    {
                        return;
                    }
                }

                #endregion

                #region NOT Streaming

                else
                {
                    IEnumerable<IObject> Objs;
                    // Only point features of the active node are checked here; the returned
                    // objects are not used, only the pass or fail result.
                    if (!ValidateRequiredAttributes(new alrinorGeometryType[] { alrinorGeometryType.alrinorGeometryPoint }, out Objs))
                    {
                        ZenoApp.ShowInfo(SurveySystems.Strings.MeasurePositionTitle, SurveySystems.Strings.MsgProvideValueForRequiredAttributes);
                        return;
                    }

                    // Only a new position asks GetNode for a fresh node; reset and verify work on
                    // the node that is already active.
                    var ftNewNode = (ePosUsageType == PositionUsageType.NewPosition) ? await GetNode(false) : m_ftManager.ActiveNode;

                    // For reset and verify, a missing node, pin or feature item is an error. For a
                    // new position only a missing node stops the call, so a node without pin or
                    // items still gets the point.
                    if (ftNewNode == null || ftNewNode.Pin == null || ftNewNode.FeatureItems.Count == 0)
                    {
                        if (ePosUsageType != PositionUsageType.NewPosition)
                        {
                            throw new Exception(Strings.MsgActivatePointOrChangeSettings);
                        }
                        else if (ftNewNode == null)
                        {
                            return;
                        }
                    }

                    double[] arrOffsets = null;
                    string sMsg;
                    // The sensor check runs only while metadata is not yet validated. When it is
                    // skipped or passes without offsets, arrOffsets stays null and is handed on as
                    // null to the offset methods below.
                    if (!m_bMetaDataValidated && !ValidateValuesMeasuredByMetaDataSensors(pt, ftNewNode, out arrOffsets, out sMsg))
                    {
                        sMsg = sMsg + "\r\n\r\n" + Strings.ConfirmStorePointAnywayMessage;
                        DialogViewResult eResult = await ZenoApp.ShowMessage(Strings.AddFeatureTitle, sMsg, Resources.Yes, Resources.No);

                        // OK is the result of the first button, labelled Yes; any other answer
                        // drops the point.
                        if (eResult != DialogViewResult.OK) // "Yes"
                        {
                            return;
                        }
                    }

                    #region Manage Pins

                    // Pin cleanup runs for every usage except verification, which must leave the
                    // existing nodes untouched.
                    if (ePosUsageType != PositionUsageType.VerifyPosition)
                    {
                        #region Clear Preview

                        // Nodes holding CAD objects cannot take a position: the pending preview
                        // node is dropped before the error is raised.
                        if (ftNewNode.NumCadObjects > 0)
                        {
                            m_ftManager.NewNode = null; // Remove Preview
                            throw new Exception(Strings.MsgCadObjectsNotModified);
                        }

                        #endregion

                        #region Clear Pins with only Point Feature

                        // Walks every pinned node except the last one, which is kept. A node is
                        // removed when each of its feature objects is either a point or already in
                        // the new node; items whose feature is not an IFeatureObject do not change
                        // the verdict, and a node with no items is removed. Example: for [A, B,
                        // C], A with a polyline missing from the new node stays, B holding only
                        // points goes, and C is never examined.
                        List<FeatureNode> ftHistory = m_ftManager.PinnedNodes;
                        if (ftHistory.Count > 1)// Do retain the new pin
                        {
                            List<int> lstFtNodesToRemove = new List<int>();

                            for (int iNode = 0; iNode < ftHistory.Count - 1; iNode++)
                            {
                                bool bSinglePoints = true;

                                var ftItems = ftHistory[iNode].FeatureItems;
                                for (int iItem = 0; iItem < ftItems.Count && bSinglePoints; iItem++)
                                {
                                    var ftItem = cast<IFeatureObject>.obj(ftItems[iItem].Feature);
                                    if (ftItem != null)
                                    {
                                        // !(0 > FindFeature(...)) means the feature was found in
                                        // the new node, at index 0 or higher.
                                        bSinglePoints = (ftItem.Shape.GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                                            || !(0 > ftNewNode.FindFeature(ftItem));
                                    }
                                }

                                if (bSinglePoints)
                                {
                                    lstFtNodesToRemove.Add(iNode);
                                }
                            }

                            // Removing from the highest index down keeps the remaining indices
                            // valid: for indices [0, 2], entry 2 goes first, then entry 0.
                            for (int i = lstFtNodesToRemove.Count - 1; i >= 0; i--)
                            {
                                ftHistory[lstFtNodesToRemove[i]].RemovePin(); // remove symbol
                                ftHistory.RemoveAt(lstFtNodesToRemove[i]);
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region Store Measured Point

                    // Any other usage type returns here, which skips recentering, the preview
                    // refresh and the tag; finally still clears the sensor values.
                    switch (ePosUsageType)
                    {
                        default:
                            {
                                return;
                            }
                        #region Measurement

                        case PositionUsageType.ResetPosition:
                            {
                                // The hard cast throws when pt carries no quality data, and the
                                // outer catch reports that as a toast.
                                IPositionQuality iSurveyPoint = (IPositionQuality)pt;
                                ftNewNode.SetAccuracy(iSurveyPoint.StdDevZ, iSurveyPoint.StdDev2D, iSurveyPoint.StdDev3D);

                                ftNewNode.UpdatePosition(pt);
                                // pt as ISurveyPoint yields null for plain points, so the offset
                                // update gets null in that case.
                                UpdatePositionOffsets(pt as ISurveyPoint, arrOffsets);

                                ftNewNode.FlashPosition();

                                InvokeOnActivePositionChanged();
                                break;
                            }
                        #endregion

                        #region Verification

                        case PositionUsageType.VerifyPosition:
                            {
                                // Returns straight away, so the view is not recentered and the
                                // selection and flags below are left as they are.
                                ftNewNode.VerifyPosition(pt);

                                ftNewNode.FlashPosition();
                                InvokeOnActivePositionChanged();
                                return; // DO NOT Change selected feature
                            }
                        #endregion

                        #region Storage

                        case PositionUsageType.NewPosition:
                            {
                                var fc = pt as ISurveyPoint;
                                // Plain points without a survey id are stored with id 0.
                                ftNewNode.AddPosition(pt, (fc == null) ? 0 : fc.Id);
                                StorePositionOffsets(fc, arrOffsets);

                                // The previous active node is read before the switch, because the
                                // next line replaces it with the node that just got the point.
                                var ftOldNode = m_ftManager.ActiveNode;

                                m_ftManager.ActiveNode = SelectedNode = ftNewNode;

                                // The old node is pinned if it has any non-point feature missing
                                // from the new node. It is inserted just ahead of the last pinned
                                // entry and saved, and the break makes this happen at most once
                                // per call.
                                if (ftOldNode != null)
                                {
                                    foreach (var ftItem in ftOldNode.FeatureItems)
                                    {
                                        if (AppCore.AppUtilities.GetShape(ftItem.Feature).GeometryType != alrinorGeometryType.alrinorGeometryPoint
                                            && 0 > ftNewNode.FindFeature(ftItem.Feature))
                                        { // Keep active node, but not points
                                            m_ftManager.PinnedNodes.Insert(m_ftManager.PinnedNodes.Count - 1, ftOldNode);
                                            ftOldNode.UpdatePin(false);

                                            m_ftManager.Save();
                                            break;
                                        }
                                    }
                                }
                                InvokeOnActivePositionChanged();
                                break;
                            }

                        #endregion

                    }

                    #endregion

                }

                #endregion

                #region Ensure pt is visible

                // Recenters only when the point's screen position falls outside the central 75
                // percent of the view. For a width of 1080, dx is (1080 - 810) / 2 = 135, so x
                // must stay between Left + 135 and Right - 135.
                int x = 0;
                int y = 0;
                ((IMapView)m_map).FromMapPoint(pt, out x, out y);

                int dx = (int)(m_app.ActiveView.Width - m_app.ActiveView.Width * 0.75) / 2;
                int dy = (int)(m_app.ActiveView.Height - m_app.ActiveView.Height * 0.75) / 2;

                if (x < m_app.ActiveView.Left + dx || x > m_app.ActiveView.Right - dx ||
                    y < m_app.ActiveView.Top + dy || y > m_app.ActiveView.Bottom - dy)
                {
                    ((IMapView)m_map).SetPosition(pt, 750);
                    // After recentering, the tag anchor moves to the view centre, computed from
                    // width and height only.
                    x = m_app.ActiveView.Width / 2;
                    y = m_app.ActiveView.Height / 2;
                }

                #endregion


                #region We need to update the feature preview as well, so that we can see...
                // Runs for streamed, reset and new points alike, on whatever node is active after
                // the switch.
                m_ftManager.ActiveNode.UpdateFeaturePreview(m_app.SurveySystem);
                #endregion

                #region Flag all active local node variables

                m_bModifyNewPoint = false;
                m_bFeatureSelected = false;

                #endregion

                #region Show measurement and quality of 'freshly' measured point

                // The tag pops up only for a newly stored point, and only outside streaming and
                // digitize mode, anchored at the point's screen position or at the view centre.
                if (m_bShowTagAutomatically && ePosUsageType == PositionUsageType.NewPosition && !IsInStreamingMode() && !IsInDigitizeMode())
                {
                    ShowFeatureTag(new Point(x, y));
                }

                #endregion
            }
            catch (Exception ex)
            {
                log.Error(ex);

                // The toast is posted through the MvvmCross main thread dispatcher, because an
                // async void method may resume on another thread after an await.
                MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() => Toast.MakeText(m_app.ActiveView.Context, ex.Message, ToastLength.Long).Show());
            }
            finally // clear position sensor measure, quality and verification
            {
                ClearMeasuredValues();
            }
        }

        /// <summary>
        /// Checks the active node's features that are not new and whose geometry type is listed; a
        /// null list accepts every type. The loop stops at the first object that fails, so Objs
        /// holds at most one object, and the result is true when it is empty. If an exception is
        /// thrown, it is logged and whatever was collected so far decides the result.
        /// </summary>
        public bool ValidateRequiredAttributes(alrinorGeometryType[] arrTypes, out IEnumerable<IObject> Objs)
        {
            var result = new List<IObject>();
            try
            {
                foreach (var item in m_ftManager.ActiveNode.FeatureItems)
                {
                    IObject o = item.Feature;

                    if (!o.IsNew())
                    {
                        if (arrTypes == null || arrTypes.Contains(AppCore.AppUtilities.GetShape(o).GeometryType))
                        {
                            if (!ValidateRequiredAttributes(o))
                            {
                                result.Add(o);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            Objs = result;
            return result.Count() == 0;
        }

        public void ActivatePosition(IPoint pt, bool bSnap)
        {
            if (bSnap)
            {
                throw new NotImplementedException();
            }

            // Suspending map updates groups the removals and the activation into one redraw, which
            // ResumeUpdates in finally triggers.
            try
            {
                ((IMapGraphics)m_map).SuspendUpdates();

                var atPosition = m_ftManager.ActiveNode;
                if (atPosition != null)
                {
                    // Iterates over a copy of the item list, so RemoveFeature can change the
                    // node's list during the loop.
                    foreach (var item in new List<FeatureItem>(atPosition.FeatureItems))
                    {
                        var feature = item.Feature;
                        // Only features whose geometry can be finalized are removed from the
                        // position being left; the other features stay on it.
                        if (feature != null && AppUtilities.IsFeatureFinalizable(feature.GetShape()))
                        {
                            RemoveFeature(feature);
                        }
                    }
                }

                m_ftManager.ActivatePosition(pt);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            finally
            {
                ((IMapGraphics)m_map).ResumeUpdates();
            }

            // InvokeOnActivePositionChanged() should be outside of the ResumeUpdate() function to force a map view refresh.
            InvokeOnActivePositionChanged();
        }

        /// <summary>
        /// Also async void: callers get control back at the first await, before the activation is
        /// finished. A null vertex is passed to the manager as index -1.
        /// </summary>
        async public void ActivateFeature(IObject ftObj, IPoint ptVertex, bool bAllOnVertex)
        {
            await m_ftManager.ActivateFeature(ftObj, (ptVertex == null) ? -1 : HitTest(ptVertex, ftObj));

            // With bAllOnVertex, every other feature found at the active position with zero
            // tolerance is activated as well. Features count as the same when both object class
            // and ObjId match.
            if (bAllOnVertex)
            {
                IPoint pt = m_ftManager.ActiveNode.Position;

                IFeatureCursor fc = SearchFeatures(m_map, pt, 0.0);
                if (fc != null)
                {
                    IFeatureObject ft = null;
                    while ((ft = fc.NextFeature()) != null)
                    {
                        if (!ft.ObjectClass.Equals(ftObj.ObjectClass)
                            || ft.ObjId != ftObj.ObjId)
                        {
                            await m_ftManager.ActivateFeature(ft, HitTest(pt, ft));
                        }
                    }
                }
            }

            // Set only after all activations have finished, right before listeners hear of the
            // change.
            PositionActivationType = PositionActivationType.Manual;
            InvokeOnActivePositionChanged();
        }

        #endregion

        #region FeatureEditorEvents

        public event FeatureEditorEvents.OnStreamingStartedEventHandler OnStreamingStarted;
        public event FeatureEditorEvents.OnStreamingStoppedEventHandler OnStreamingStopped;
        public event FeatureEditorEvents.OnActiveFeaturesChangedEventHandler OnActiveFeaturesChanged;
        public event FeatureEditorEvents.OnActivePositionChangedEventHandler OnActivePositionChanged;

        #endregion

        #region IGraphicObjectTracker

        /// <summary>
        /// Built on first read for the current tracking context and then cached in m_gObjTracked,
        /// so later reads return the same graphic until that field is reset elsewhere. A None or
        /// unknown context yields null. If anything throws, a graphic that was already added is
        /// taken off the map and null is returned.
        /// </summary>
        public IGraphicObject Object
        {
            get
            {
                try
                {
                    if (m_gObjTracked == null)
                    {
                        switch (m_eTrackingContext)
                        {
                            #region Digitizer

                            case TrackingContext.Digitizer:
                                {
                                    // The digitizer graphic starts at the tracking start point and
                                    // is added to the map before the active node's previews are
                                    // moved to that point.
                                    m_gObjTracked = new SimpleGraphicObjectClass
                                    {
                                        Shape = m_ptTrackingStart,
                                        ZIndex = GetVertexImageIndex(VertexState.Moving),
                                        Symbol = GetDigitizerImageSymbol()
                                    };

                                    ((IGraphicObjectContainer)m_map).AddObject(m_gObjTracked);

                                    var ftNode = m_ftManager.ActiveNode;

                                    if (ftNode != null)
                                    {
                                        foreach (var ftItem in ftNode.FeatureItems)
                                        {
                                            ftItem.UpdateFeaturePreview(m_ptTrackingStart, VertexState.Active);
                                        }
                                    }
                                }
                                break;
                            #endregion

                            #region Feature Pin

                            case TrackingContext.Pin:
                                {
                                    // The pin context drags the selected node's existing pin, so
                                    // it needs a selection.
                                    if (SelectedNode == null)
                                    {
                                        return null;
                                    }

                                    m_gObjTracked = SelectedNode.Pin;
                                }
                                break;
                            #endregion

                            #region Feature Vertex

                            case TrackingContext.Vertex:
                                {
                                    // Nodes holding CAD objects cannot have their vertex dragged.
                                    if (SelectedNode == null || SelectedNode.NumCadObjects > 0)
                                    {
                                        return null;
                                    }

                                    // A point-only node gets its vertex graphic on first drag,
                                    // placed on its first feature's shape.
                                    if (SelectedNode.ContainsPointFeaturesOnly() && SelectedNode.Vertex == null)
                                    {
                                        SelectedNode.Vertex = new SimpleGraphicObjectClass();

                                        SelectedNode.Vertex.ZIndex = GetVertexImageIndex(VertexState.Moving);
                                        SelectedNode.Vertex.Symbol = GetVertexImageSymbol(VertexState.Moving);
                                        SelectedNode.Vertex.Shape = SelectedNode.FeatureItems[0].Feature.GetShape();

                                        ((IGraphicObjectContainer)m_map).AddObject(SelectedNode.Vertex);
                                    }

                                    // The vertex works on a clone, so changes to the tracked point
                                    // do not reach whatever object its shape came from.
                                    var ptSnapped = (IPoint)((IClone)SelectedNode.Vertex.Shape).Clone();
                                    SelectedNode.Vertex.Shape = ptSnapped;

                                    foreach (var ftItem in SelectedNode.FeatureItems)
                                    {
                                        // The selected node's position in the item's node list is
                                        // the index of the vertex being dragged.
                                        int iActiveIndex = ftItem.Nodes.FindIndex(x => x == SelectedNode);

                                        //  Vertex must belong to the feature item
                                        var feature = cast<ISimpleGraphicObject>.obj(ftItem.FeaturePreview);
                                        if (iActiveIndex < 0 || feature == null)
                                        {
                                            continue;
                                        }

                                        var fg = ftItem.Feature.GetShape();
                                        alrinorGeometryType ge = fg.GeometryType;

                                        if (ge == alrinorGeometryType.alrinorGeometryPoint)
                                        {
                                            feature.Shape = ptSnapped;
                                            continue;
                                        }

                                        // Feature must contain a point collection
                                        if (ge != alrinorGeometryType.alrinorGeometryPolyline && ge != alrinorGeometryType.alrinorGeometryPolygon)
                                        {
                                            continue;
                                        }

                                        var ptColOrg = (IPointCollection)fg;
                                        var ptCol = (IPointCollection)((IClone)feature.Shape).Clone();

                                        // A polyline preview whose point count differs from the
                                        // stored geometry has an inserted point, so indices at or
                                        // past the insertion point shift by one. With ActiveIndex
                                        // 2 and InsertBefore, index 3 becomes 4; without
                                        // InsertBefore, index 2 stays 2.
                                        if (ge == alrinorGeometryType.alrinorGeometryPolyline && ptCol.NumPoints != ptColOrg.NumPoints)
                                        {
                                            if (ftItem.InsertBefore && iActiveIndex >= ftItem.ActiveIndex
                                                || !ftItem.InsertBefore && iActiveIndex > ftItem.ActiveIndex)
                                            {
                                                ++iActiveIndex;
                                            }
                                        }
                                        else if (ge == alrinorGeometryType.alrinorGeometryPolygon)
                                        {
                                            // For polygons the vertex index counts within its
                                            // part, so the part's start is added: with start 5,
                                            // index 2 becomes 7.
                                            int iStart, iLen, iPart;
                                            FeatureItem.GetGeometryPartInfo(fg, iActiveIndex, out iStart, out iLen, out iPart);

                                            // index relative to whole geometry
                                            if (iStart > 0)
                                            {
                                                iActiveIndex += iStart;
                                            }
                                        }

                                        IPoint ptAct = ptCol.get_Point(iActiveIndex);

                                        // Every point equal to the active one is moved, so
                                        // coincident copies of the vertex stay together.
                                        for (int iter = 0; iter < ptCol.NumPoints; ++iter)
                                        {
                                            if (ptAct.Equals(ptCol.get_Point(iter)))
                                            {
                                                ptCol.UpdatePoint(iter, ptSnapped);
                                            }
                                        }

                                        IGeometry geoPreview = (global::ALRINOR.Zeno.Geometry.IGeometry)ptCol;

                                        feature.Shape = geoPreview;

                                        ftItem.UpdateActiveSegment(geoPreview);

                                        // The extra polygon preview follows the drag only at two
                                        // of its points. Point 0 moves when the vertex is the
                                        // item's active index; point 2 moves when the vertex is
                                        // the neighbour on the insert side, with the index
                                        // wrapping around. Example: ActiveIndex 0, InsertBefore, 5
                                        // points gives target -1, which wraps to 4, so dragging
                                        // vertex 4 updates point 2.
                                        if (ftItem.PolygonPreview != null)
                                        {
                                            int iAssoc = -1;
                                            var ptColAssoc = (IPointCollection)ftItem.PolygonPreview.Shape;

                                            if (iActiveIndex == ftItem.ActiveIndex)
                                            {
                                                iAssoc = 0;
                                            }
                                            else
                                            {
                                                int eNumPoints = ptColOrg.NumPoints; // protection, no assert
                                                int iTarget = ftItem.InsertBefore ? ftItem.ActiveIndex - 1 : ftItem.ActiveIndex + 1;
                                                if (iTarget < 0)
                                                {
                                                    iTarget = eNumPoints - 1;
                                                }
                                                else if (iTarget >= eNumPoints)
                                                {
                                                    iTarget = 0;
                                                }

                                                if (iActiveIndex == iTarget)
                                                {
                                                    iAssoc = 2;
                                                }
                                            }

                                            if (iAssoc >= 0)
                                            {
                                                ptColAssoc.UpdatePoint(iAssoc, ptSnapped);

                                                ftItem.PolygonPreview.Shape = (IGeometry)ptColAssoc;
                                            }
                                        }
                                    }

                                    // Applied on every fresh build, including for a vertex graphic
                                    // that already existed, so it always shows the moving state.
                                    SelectedNode.Vertex.ZIndex = GetVertexImageIndex(VertexState.Moving);
                                    SelectedNode.Vertex.Symbol = GetVertexImageSymbol(VertexState.Moving);

                                    m_gObjTracked = SelectedNode.Vertex;
                                }
                                break;
                            #endregion

                            case TrackingContext.None:
                            default:
                                {
                                    return null;
                                }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);

                    try
                    {
                        if (m_gObjTracked != null)
                        {
                            ((IGraphicObjectContainer)m_map).RemoveObject(m_gObjTracked);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                    finally
                    {
                        // Cleared even if removal fails, so the next read tries to build the
                        // graphic again.
                        m_gObjTracked = null; // just in case this is maintained
                    }
                }

                return m_gObjTracked;
            }
        }

        private bool IsSelectedNode(FeatureNode x)
        {
            return x == SelectedNode;
        }

        private bool MatchesSelectedNode(FeatureNode x)
        {
            return x == SelectedNode;
        }

        private bool EqualsSelectedNode(FeatureNode x)
        {
            return x == SelectedNode;
        }

        #endregion

        #region ObjMoveListener

        /// <summary>
        /// Nothing moves until the pointer has travelled more than 25 screen pixels from where
        /// tracking began. Example: a start at (100, 100) and a current position at (115, 120) are
        /// sqrt(225 + 400) = 25 apart, which is still not a move.
        /// </summary>
        public void OnObjectMoving(IPoint pt)
        {
            try
            {
                ((IMapGraphics)m_map).SuspendUpdates();

                if (!m_bObjMoved)
                {
                    if (m_ptTrackingStart == null)
                    { // just save position
                        // The first call only records where tracking began.
                        m_ptTrackingStart = pt;
                    }
                    else
                    { // check for real movement, regardless of the click
                        IMapView vw = (IMapView)m_map;
                        int x1, y1;
                        vw.FromMapPoint(pt, out x1, out y1);
                        int x0, y0;
                        vw.FromMapPoint(m_ptTrackingStart, out x0, out y0);
                        m_bObjMoved = System.Math.Sqrt((double)((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0))) > 25.0;

                        ((IClone)pt).Assign((IClone)m_ptTrackingStart);
                    }

                    if (!m_bObjMoved)
                    {
                        return;
                    }
                }

                // The snap tolerance scales with screen density: density 2.0 gives 30 pixels.
                var arrSnapObjs = SnapObjects(pt, 15 * Android.Content.Res.Resources.System.DisplayMetrics.Density);

                switch (m_eTrackingContext)
                {
                    case TrackingContext.Pin:
                        break;
                    case TrackingContext.Vertex:
                        break;
                    // With no pin or vertex being tracked, the movement chooses which node is
                    // selected.
                    case TrackingContext.None:
                        {
                            var ftNodeActive = SelectedNode;
                            var ftNodeSearch = m_ftManager.SearchNode(pt);
                            if (ftNodeSearch != null)
                            { // check if insert before control points has changed
                                // For polylines hit at pt, a hit index equal to the part length
                                // sets InsertBefore, and a hit index equal to the part number
                                // clears it.
                                foreach (var ftItem in ftNodeSearch.FeatureItems)
                                {
                                    var featgeo = ftItem.Feature.GetShape();
                                    if (trycast<IPolyline>.obj(featgeo))
                                    {
                                        int iStart, iLen, iPart;
                                        int iActiveIndex = HitTest(pt, ftItem.Feature);
                                        FeatureItem.GetGeometryPartInfo(featgeo, iActiveIndex, out iStart, out iLen, out iPart);

                                        if (iActiveIndex == iLen)
                                        {
                                            ftItem.InsertBefore = true;
                                        }
                                        else if (iActiveIndex == iPart)
                                        {
                                            ftItem.InsertBefore = false;
                                        }
                                    }
                                }
                            }

                            if (arrSnapObjs != null)
                            {
                                // Without a node at pt, the selected node is reused if pt hits its
                                // first feature; otherwise a fresh empty node collects the snapped
                                // objects.
                                if (ftNodeSearch == null)
                                {
                                    ftNodeSearch = HitTest(pt, ftNodeActive?.FeatureItems?[0].Feature) >= 0 ? ftNodeActive : new FeatureNode(this);
                                }

                                foreach (IObject o in arrSnapObjs)
                                {
                                    // Adds only snapped objects that pt actually hits and that the
                                    // node does not already hold.
                                    if (ftNodeSearch.FindFeature(o) < 0 && HitTest(pt, o) >= 0)
                                    {
                                        ftNodeSearch.FeatureItems.Add(new FeatureItem(this, GetLayer(m_map, o), o));
                                    }
                                }
                            }

                            var arrFitemsSearch = ftNodeSearch == null ? null : ftNodeSearch.FeatureItems;
                            var arrFitemsActive = ftNodeActive == null ? null : ftNodeActive.FeatureItems;

                            if (arrFitemsActive != null)
                            {
                                var lstFitemsVisible = new List<FeatureItem>();
                                for (int iFitem = 0; iFitem < arrFitemsActive.Count(); ++iFitem)
                                {
                                    var ftItem = arrFitemsActive[iFitem];
                                    var ftObj = ftItem.Feature;
                                    // Items also found in the searched node are matched by object
                                    // class and ObjId and are left alone. Other selected items are
                                    // deselected and removed from the active node after the loop,
                                    // so the list is not changed while it is being indexed.
                                    if (arrFitemsSearch != null && arrFitemsSearch.Find(x => x.Feature.ObjectClass.Equals(ftObj.ObjectClass)
                                        && x.Feature.ObjId == ftObj.ObjId) != null)
                                    { // already active and visible
                                        ftItem = null;
                                    }

                                    if (ftItem != null && ftItem.IsSelected())
                                    { // already active and visible
                                        ftItem.ClearSelection();
                                        lstFitemsVisible.Add(ftItem);
                                    }
                                }
                                foreach (var ftItem in lstFitemsVisible)
                                {
                                    arrFitemsActive.Remove(ftItem);
                                }
                            }

                            if (arrFitemsSearch != null)
                            {
                                for (int iFitem = 0; iFitem < arrFitemsSearch.Count(); ++iFitem)
                                {
                                    // Only items without a preview are selected, so existing
                                    // previews are not built twice.
                                    if (arrFitemsSearch[iFitem].FeaturePreview == null)
                                    {
                                        arrFitemsSearch[iFitem].SelectFeature();
                                    }
                                }
                            }

                            // May set the selection to null when nothing lies under the point and
                            // nothing snapped.
                            SelectedNode = ftNodeSearch;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. ResumeUpdates in finally balances SuspendUpdates on
                // every path, including the early return while the movement is still below the
                // threshold.
                log.Error(ex);
            }
            finally
            {
                ((IMapGraphics)m_map).ResumeUpdates();
            }
        }

        #endregion

    }
}
