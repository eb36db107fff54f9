/*
 * Links map features to shared FeatureNode objects, one per point or vertex location, and keeps
 * each node's pin and vertex graphics on the map in step with its state.
 * FeatureNodeManager.ActivateFeature looks up or builds a FeatureItem for a map object and
 * attaches it to nodes found by SearchNode, so features meeting at one location share a node. It
 * then hands one node to ActivateNode. A FeatureNode keeps the items that meet at it and derives
 * its position from the first of them. It also caches accuracy and initial height, writes and
 * reads a versioned binary record, and passes position edits, verification and deletion on to its
 * items and to the manager's PinnedNodes list.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : ALRINOR.Zeno.Framework.IEditor, ALRINOR.Zeno.Framework.IFeatureEditor, ALRINOR.Zeno.Map.IGraphicObjectTracker, ALRINOR.Zeno.Framework.IFeatureEditorEvents
    {
        #region Nested types

        internal partial class FeatureNodeManager
        {
            #region Public methods

            /// <summary>
            /// A selected feature could have had one or more nodes.
            /// The same holds for a desktop object.
            /// The active node index can be negative; in this case, the last shape node is active.
            /// </summary>
            public async Task ActivateFeature(IObject ftObj, int nActiveIndex = -1)
            {
            // The work runs on a thread-pool thread, and every exception is logged inside the
            // lambda, so awaiting this method does not surface errors from the body.
            await Task.Run(() => {
                IMap map = null;
                try
                {
                    // A null object or an object without a shape ends the call quietly, with
                    // nothing activated.
                    IGeometry geoNew = AppCore.AppUtilities.GetShape(ftObj);
                    if (ftObj == null || geoNew == null)
                        return;

                    // map is assigned just before SuspendUpdates, so the finally block resumes
                    // updates only on paths that reached the suspend call.
                    map = m_edt.Map;
                    ((IMapGraphics)map).SuspendUpdates();
                    FeatureNode fnActive = null;
                    var ft = FindFeature(ftObj);
                    // An item already known with nodes is reused as it is; only its active index
                    // changes and no nodes are rebuilt.
                    if (ft != null && ft.Nodes.Count > 0)
                    {
                        // A negative index selects the last vertex: a polyline of 5 points gives
                        // 4, and a shape that is not a point collection gives 0.
                        if (nActiveIndex < 0)
                        {
                            var ptc = cast<IPointCollection>.obj(AppCore.AppUtilities.GetShape(ft.Feature));
                            nActiveIndex = ptc == null ? 0 : ptc.NumPoints - 1;
                        }
                        ft.ActiveIndex = nActiveIndex;
                        fnActive = ft.ActiveNode;
                    }
                    else
                    {
                        // A new or node-less item needs its layer; without one the method returns
                        // and nothing is activated.
                        var layer = GetLayer(map, ftObj);
                        if (layer == null)
                            return;
                        if (ft == null)
                            ft = new FeatureItem(m_edt, layer, ftObj);

                        // Geometry types other than point, polygon and polyline leave fnActive
                        // null, so no node is activated for them.
                        switch (geoNew.GeometryType)
                        {
                            case alrinorGeometryType.alrinorGeometryPoint:
                                IPoint pt = (IPoint)geoNew;
                                // Reusing the node found at this location is what lets several
                                // features share one node and move together.
                                FeatureNode fn = SearchNode(pt);
                                if (fn == null)
                                {
                                    fn = new FeatureNode(m_edt);
                                }
                                // The Contains check keeps an item from being listed twice on the
                                // same node.
                                if (!fn.FeatureItems.Contains(ft))
                                    fn.FeatureItems.Add(ft);
                                ft.Nodes.Add(fn); // ft.Nodes = { fn }

                                // A verified point found at the same location is attached to the
                                // node. RemoveVerifiedFeatures runs first, so after this step the
                                // node holds at most one verification item.
                                if (!ft.IsVerifiedPointFeature())
                                {
                                    IFeatureObject ftVerifiedPt = SearchVerifiedPoint(map, pt);
                                    if (ftVerifiedPt != null)
                                    {
                                        fn.RemoveVerifiedFeatures();
                                        var ftVerification = new FeatureItem(m_edt, cast<ALRINOR.Zeno.Map.ILayer>.obj(PointVerificationLayer), (IObject)ftVerifiedPt);
                                        ftVerification.Nodes.Add(fn); // ftVerification.Nodes = { fn }
                                        fn.FeatureItems.Add(ftVerification);// fn.FeatureItems = { ft (polyline,charpoint,point,etc), ftVerification (verified point) }
                                    }
                                }

                                // Accuracy is read from the feature attributes only when the
                                // lazily derived value is still NaN, so a known accuracy is never
                                // overwritten here.
                                if (double.IsNaN(fn.Accuracy))
                                {
                                    double[] dAccs = { double.NaN, double.NaN, double.NaN };
                                    GetAccuracy(ftObj, dAccs);
                                    fn.SetAccuracy(dAccs[0], dAccs[1], dAccs[2]);
                                }
                                fnActive = fn;
                                break;

                            case alrinorGeometryType.alrinorGeometryPolygon:
                            case alrinorGeometryType.alrinorGeometryPolyline:
                                var ptc = cast<IPointCollection>.obj(geoNew);

                                // The default active index is the last vertex. The loop below can
                                // replace it with the vertex whose existing node is already
                                // Active, unless the caller passed an index. For example, with 4
                                // vertices, an index of -1 and the node of vertex 1 active,
                                // ActiveIndex ends as 1.
                                ft.ActiveIndex = nActiveIndex >= 0 ? nActiveIndex : ptc.NumPoints - 1;
                                for (int n = 0; n < ptc.NumPoints; n++)
                                {
                                    var ptVertex = ptc.get_Point(n);
                                    FeatureNode fnVertex = SearchNode(ptVertex);
                                    if (fnVertex == null)
                                    {
                                        fnVertex = new FeatureNode(m_edt);
                                    }
                                    else if (fnVertex.VertexState == VertexState.Active)
                                    {
                                        ft.ActiveIndex = nActiveIndex >= 0 ? nActiveIndex : n;
                                    }
                                    if (!fnVertex.FeatureItems.Contains(ft))
                                        fnVertex.FeatureItems.Add(ft);
                                    // Nodes are added in vertex order, so a node's index in
                                    // ft.Nodes is its vertex index, which Position and SetActive
                                    // depend on.
                                    ft.Nodes.Add(fnVertex); // ft.Nodes = { fn0, fn1, ..., fnN (polyline's points, polygon's points) }
                                }
                                fnActive = ft.ActiveNode;
                                break;
                        }
                    }
                    if (fnActive != null)
                    {
                        ActivateNode(fnActive);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                finally
                {
                    if (map != null)
                    {
                        ((IMapGraphics)map).ResumeUpdates();
                    }
                }
            });
            }

            #endregion
        }


        internal partial class FeatureNode
        {
            #region Private Members
            /// <summary>
            /// Save writes this version first, and Load reads fields by version: 1 has ID and
            /// accuracy, 2 adds point type and coordinates, 3 adds initial height.
            /// </summary>
            const ushort sCurrentVersion = 3;

            /// <summary>
            /// Taken from the shared counter on construction and replaced by the stored value on
            /// Load.
            /// </summary>
            ushort m_nID;

            Editor m_edt;

            /// <summary>
            /// The editor's map seen as a graphics surface; every pin and vertex object is added to
            /// and removed from it.
            /// </summary>
            ALRINOR.Zeno.Map.IMapGraphics m_map;

            VertexState m_eVertexState;

            /// <summary>
            /// Fallback position used only when the node has no feature items; set by SetPin,
            /// cleared by RemovePin and restored by Load.
            /// </summary>
            ALRINOR.Zeno.Geometry.IPoint m_ptPosition;
            /// <summary>
            /// Pin marker; drawn at z-index int.MaxValue when active and 750 otherwise.
            /// </summary>
            ALRINOR.Zeno.Map.ISimpleGraphicObject m_gobjPin;
            ALRINOR.Zeno.Map.ISimpleGraphicObject m_gobjVertex;
            /// <summary>
            /// Extra vertex marker shown only while the node is active and has items; see
            /// UpdatePin.
            /// </summary>
            ALRINOR.Zeno.Map.ISimpleGraphicObject m_gobjPinnedVertex;

            /// <summary>
            /// NaN means not yet known; Accuracy and InitialHeight fill these lazily, and explicit
            /// updates overwrite them.
            /// </summary>
            double m_dAccuracy = double.NaN;
            double m_dInitialHeight = double.NaN;

            /// <summary>
            /// Feature items meeting at this node; the first one decides Position.
            /// </summary>
            List<FeatureItem> m_lstItems =
                new List<FeatureItem>();
            #endregion

            #region Public methods
            public FeatureNode(Editor edt, FeatureItem ftItem = null)
            {
                m_edt = edt;
                // Post-increment: this node takes the current counter value and the counter moves
                // one past it.
                m_nID = m_sNextNodeID++;
                m_map = (ALRINOR.Zeno.Map.IMapGraphics)edt.Map;
                if (ftItem != null)
                    m_lstItems.Add(ftItem);
            }

            public ushort ID { get { return m_nID; } }

            /// <summary>
            /// When the cache is NaN, the value is read from StdDev2D of Position if that point
            /// carries position quality. Otherwise it stays NaN and the lookup is tried again on
            /// the next get.
            /// </summary>
            public double Accuracy
            {
                get
                {
                    try
                    {
                        if (double.IsNaN(m_dAccuracy))
                        {
                            var pqs = cast<IPositionQuality>.obj(this.Position);
                            if (pqs != null)
                            {
                                m_dAccuracy = pqs.StdDev2D;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex);
                    }

                    return m_dAccuracy;
                }
            }

            /// <summary>
            /// Caches the Z of the first position read; a null Position raises an exception that is
            /// logged, and NaN is returned.
            /// </summary>
            public double InitialHeight
            {
                get
                {
                    try
                    {
                        if (double.IsNaN(m_dInitialHeight))
                        {
                            m_dInitialHeight = this.Position.Z;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex);
                    }
                    return m_dInitialHeight;
                }
            }

            /// <summary>
            /// The first item's shape is used directly when it is a point; otherwise the vertex at
            /// this node's index in that item's Nodes is used. For a node third in Nodes, that is
            /// get_Point(2).
            /// </summary>
            public IPoint Position
            {
                get
                {
                    ALRINOR.Zeno.Geometry.IPoint pt = null;
                    try
                    {
                        if (m_lstItems == null ||
                            m_lstItems.Count == 0 ||
                            m_lstItems[0].Feature == null)
                        {
                            pt = m_ptPosition;
                        }
                        else
                        {
                            var geo = AppCore.AppUtilities.GetShape(m_lstItems[0].Feature);
                            if (geo.GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                            {
                                pt = (ALRINOR.Zeno.Geometry.IPoint)geo;
                            }
                            else
                            {
                                var ptc = (ALRINOR.Zeno.Geometry.IPointCollection)geo;
                                pt = ptc.get_Point(m_lstItems[0].Nodes.FindIndex(x => x == this));
                            }
                        }
                        var map = (IMap)m_map;

                        // When spatial references differ by reference, a projected copy is
                        // returned, so the stored feature geometry is left as it is.
                        if (pt != null && pt.SpatialReference != map.SpatialReference)
                        {
                            // do not modify shapes!
                            pt = (IPoint)((IClone)pt).Clone();
                            pt.Project(map.SpatialReference, map.DatumTransformation);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(ex);
                    }
                    return pt;
                }
            }

            /// <summary>
            /// Counts the items for which trycast to ICadObject on the feature holds.
            /// </summary>
            public int NumCadObjects
            {
                get
                {
                    return m_lstItems.Count(x => trycast<ICadObject>.obj(x.Feature));
                }
            }

            public VertexState VertexState
            {
                get { return m_eVertexState; }
                set { m_eVertexState = value; }
            }

            /// <summary>
            /// Index of the node's active vertex in its features.
            /// </summary>
            public int VertexIndex { get; set; }

            /// <summary>
            /// A new node (with an ID of its own) holding the same feature items.
            /// </summary>
            public FeatureNode Clone()
            {
                // The new node gets a fresh ID and no graphics, position or accuracy. The items
                // are the same instances, and their Nodes lists do not include the clone.
                var node = new FeatureNode(m_edt);
                node.FeatureItems.AddRange(FeatureItems);
                return node;
            }

            public ALRINOR.Zeno.Map.ISimpleGraphicObject Pin
            {
                get { return m_gobjPin; }
            }

            public ALRINOR.Zeno.Map.ISimpleGraphicObject Vertex
            {
                get { return m_gobjVertex; }
                set { m_gobjVertex = value; }
            }

            public ALRINOR.Zeno.Map.ISimpleGraphicObject PinnedVertex
            {
                get { return m_gobjPinnedVertex; }
                set
                {
                    // The old object leaves the map only when it is being replaced by a different
                    // one or cleared; setting the same object again keeps it shown.
                    if (m_gobjPinnedVertex != null)
                    {
                        if (value == null || !m_gobjPinnedVertex.Equals(value))
                            m_map.RemoveObject(m_gobjPinnedVertex);
                    }
                    m_gobjPinnedVertex = value;
                }
            }

            public List<FeatureItem> FeatureItems
            {
                get { return m_lstItems; }
            }

            /// <summary>
            /// The record is 44 bytes: version 2, ID 2, accuracy 8, point type 2, x, y and z 8
            /// each, initial height 8. BitConverter uses the machine's byte order.
            /// </summary>
            public void Save(Stream stm)
            {
                stm.Write(BitConverter.GetBytes(sCurrentVersion), 0, 2);
                stm.Write(BitConverter.GetBytes(m_nID), 0, 2);
                stm.Write(BitConverter.GetBytes(m_dAccuracy), 0, 8);

                double x = double.NaN, y = double.NaN, z = double.NaN;
                alrinorPointType tyPt = default(alrinorPointType);
                // Coordinates are stored only for a node without items. Otherwise the default type
                // and NaN coordinates are written, and Load then leaves the position null.
                if (m_ptPosition != null)
                {
                    if (m_lstItems == null || m_lstItems.Count == 0)
                    {
                        m_ptPosition.GetCoordinates(out x, out y, out z, out tyPt);
                    }
                }

                stm.Write(BitConverter.GetBytes((short)tyPt), 0, 2);
                stm.Write(BitConverter.GetBytes(x), 0, 8);
                stm.Write(BitConverter.GetBytes(y), 0, 8);
                stm.Write(BitConverter.GetBytes(z), 0, 8);
                stm.Write(BitConverter.GetBytes(m_dInitialHeight), 0, 8);
            }

            public void Load(Stream stm)
            {
                // One 8-byte buffer is reused for every field; 2-byte fields use only its first
                // two bytes.
                var buf = new byte[8];
                stm.Read(buf, 0, 2);
                ushort nVersion = BitConverter.ToUInt16(buf, 0);

                stm.Read(buf, 0, 2);
                m_nID = BitConverter.ToUInt16(buf, 0);
                // A loaded ID at or above the shared counter moves the counter to one past that ID.
                // With the counter at 5, loading ID 5 sets it to 6.
                if (m_nID >= m_sNextNodeID)
                    m_sNextNodeID = (ushort)(m_nID + 1);

                stm.Read(buf, 0, 8);
                m_dAccuracy = BitConverter.ToDouble(buf, 0);

                // For a version-1 record the existing fallback position is left unchanged; from
                // version 2 it is rebuilt, or cleared when the stored type is the default.
                if (nVersion >= 2)
                {
                    m_ptPosition = null;
                    stm.Read(buf, 0, 2);
                    var tyPt = (alrinorPointType)BitConverter.ToInt16(buf, 0);
                    stm.Read(buf, 0, 8);
                    double x = BitConverter.ToDouble(buf, 0);
                    stm.Read(buf, 0, 8);
                    double y = BitConverter.ToDouble(buf, 0);
                    stm.Read(buf, 0, 8);
                    double z = BitConverter.ToDouble(buf, 0);
                    if (tyPt != default(alrinorPointType))
                    {
                        m_ptPosition = new ALRINOR.Zeno.Geometry.PointClass();
                        m_ptPosition.SetCoordinates(tyPt, x, y, z);
                        // The loaded point is tagged with the map's current spatial reference,
                        // since the record stores none.
                        m_ptPosition.SpatialReference = ((IMap)m_map).SpatialReference;
                    }
                }
                // For records older than version 3 the initial height keeps its current value.
                if (nVersion >= 3)
                {
                    stm.Read(buf, 0, 8);
                    m_dInitialHeight = BitConverter.ToDouble(buf, 0);
                }
            }

            /// <summary>
            /// In case this node ist part of an active feature adjusts the active index of this feature.
            /// </summary>
            public void SetActive()
            {
                if (m_lstItems == null)
                {
                    return;
                }

                // Only items with a non-negative ActiveIndex that list this node get their index
                // moved to this node's position in their Nodes.
                foreach (var ft in m_lstItems)
                {
                    var fns = ft.Nodes;
                    if (fns != null && ft.ActiveIndex >= 0)
                    {
                        int nIndex = fns.FindIndex(x => x == this);
                        if (nIndex >= 0)
                            ft.ActiveIndex = nIndex;
                    }
                }

                // When accuracy is unknown, features at the node's position are searched with
                // tolerance 0. The same array goes to each of them, so all feed one SetAccuracy
                // call.
                if (double.IsNaN(Accuracy))
                {
                    var fc = SearchFeatures((IMap)m_map, this.Position, 0);
                    if (fc != null)
                    {
                        IFeatureObject ftObj = null;
                        double[] dAccs = { double.NaN, double.NaN, double.NaN };
                        while ((ftObj = fc.NextFeature()) != null)
                        {
                            GetAccuracy((IObject)ftObj, dAccs);
                        }
                        SetAccuracy(dAccs[0], dAccs[1], dAccs[2]);
                    }
                }
            }

            public void SetPin(ALRINOR.Zeno.Geometry.IPoint pt, VertexState eVertexState)
            {
                // The pin is created once; later calls only move it, so the z-index and symbol
                // keep the values from the first call even if eVertexState differs.
                if (m_gobjPin != null)
                {
                    m_gobjPin.Shape = pt;
                }
                else
                {
                    m_gobjPin = new ALRINOR.Zeno.Map.SimpleGraphicObjectClass();
                    m_gobjPin.ZIndex = (eVertexState == VertexState.Active) ? int.MaxValue : 750;
                    m_gobjPin.Shape = pt;
                    m_gobjPin.Symbol = GetPinImageSymbol(eVertexState);
                    m_map.AddObject(m_gobjPin);
                }
                // A copy is stored, so later changes to pt do not move the fallback position.
                m_ptPosition = (ALRINOR.Zeno.Geometry.IPoint)((IClone)pt).Clone();
                m_eVertexState = eVertexState;
            }

            public void RemovePin()
            {
                try
                {
                    // With the fallback position gone, a node without items has a null Position,
                    // and UpdatePin will not redraw it.
                    m_ptPosition = null;
                    if (m_gobjPin != null)
                    {
                        m_map.RemoveObject(m_gobjPin);
                        m_gobjPin = null;
                    }
                    if (m_gobjPinnedVertex != null)
                    {
                        m_map.RemoveObject(m_gobjPinnedVertex);
                        m_gobjPinnedVertex = null;
                    }
                    // The vertex symbol is removed only when all items are points, which includes
                    // a node with no items.
                    if (ContainsPointFeaturesOnly())
                    {
                        this.RemoveVertexSymbol();
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }

            public void UpdatePin(bool bForceSymbolUpdate = false)
            {
                try
                {
                    // A node without a position cannot be drawn, so its graphics are removed
                    // instead.
                    var pt = Position;
                    if (pt == null)
                    {
                        RemovePin();
                        return;
                    }
                    // do not modify shapes!
                    pt = (IPoint)((IClone)pt).Clone();

                    // Active or inactive is decided by the manager's IsNodeActive, not by the
                    // state stored here.
                    var veState = IsNodeActive(this) ? VertexState.Active : VertexState.Inactive;

                    bool bRecomputeSymbol = true;
                    ISymbol symPinImage = GetPinImageSymbol(veState);
                    if (m_gobjPin != null)
                    {
                        var ptPrev = cast<IPoint>.obj(m_gobjPin.Shape);
                        alrinorPointType tyPt;
                        double dfx, dfy, dfz, dox, doy, doz;
                        pt.GetCoordinates(out dfx, out dfy, out dfz, out tyPt);
                        ptPrev.GetCoordinates(out dox, out doy, out doz, out tyPt);
                        // Only x and y are compared, so a change in z alone neither moves the pin
                        // nor the pinned vertex.
                        bRecomputeSymbol = dfx != dox || dfy != doy;
                        if (bRecomputeSymbol)
                        {
                            m_gobjPin.Shape = pt;
                        }
                        // Symbol and z-index are refreshed when forced or when the state changed;
                        // m_eVertexState still holds the previous state here because it is updated
                        // only at the end.
                        if (bForceSymbolUpdate || m_eVertexState != veState)
                        {
                            m_gobjPin.ZIndex = (veState == VertexState.Active) ? int.MaxValue : 750;
                            m_gobjPin.Symbol = symPinImage;
                        }
                    }
                    else
                    {
                        m_gobjPin = new ALRINOR.Zeno.Map.SimpleGraphicObjectClass();
                        m_gobjPin.ZIndex = (veState == VertexState.Active) ? int.MaxValue : 750;
                        m_gobjPin.Shape = pt;
                        m_gobjPin.Symbol = symPinImage;
                        m_map.AddObject(m_gobjPin);
                    }

                    if (m_lstItems.Count == 0)
                    {
                        if (m_gobjPinnedVertex != null)
                        {
                            m_map.RemoveObject(m_gobjPinnedVertex);
                            m_gobjPinnedVertex = null;
                        }
                    }
                    else
                    {
                        // An inactive node loses its pinned vertex, and a point-only node also
                        // loses its vertex symbol; an active node with items gets or keeps the
                        // pinned vertex.
                        if (veState != VertexState.Active)
                        {
                            if (m_gobjPinnedVertex != null)
                            {
                                m_map.RemoveObject(m_gobjPinnedVertex);
                                m_gobjPinnedVertex = null;
                            }
                            if (m_gobjVertex != null && ContainsPointFeaturesOnly())
                            {
                                m_map.RemoveObject(m_gobjVertex);
                                m_gobjVertex = null;
                            }
                        }
                        else
                        {
                            var symVertexImageActive = GetVertexImageSymbol(VertexState.Active);
                            if (m_gobjPinnedVertex != null)
                            {
                                if (bRecomputeSymbol)
                                {
                                    m_gobjPinnedVertex.Shape = pt;
                                }
                                if (m_eVertexState != veState)
                                {
                                    m_gobjPinnedVertex.Symbol = symVertexImageActive;
                                }
                            }
                            else
                            {
                                m_gobjPinnedVertex = new ALRINOR.Zeno.Map.SimpleGraphicObjectClass();
                                m_gobjPinnedVertex.ZIndex = GetVertexImageIndex(VertexState.Active);
                                m_gobjPinnedVertex.Shape = pt;
                                m_gobjPinnedVertex.Symbol = symVertexImageActive;
                                m_map.AddObject(m_gobjPinnedVertex);
                            }
                        }
                    }

                    // Stored last so the comparisons above see the previous state.
                    m_eVertexState = veState;
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }

            public void FlashPosition()
            {
                try
                {
                    var map2 = m_map;
                    // Flashes the pinned vertex of the manager's active node, hiding it for 500
                    // ms. The sleep blocks the calling thread.
                    var go = m_ftManager.ActiveNode.PinnedVertex;
                    map2.RemoveObject(go);
                    System.Threading.Thread.Sleep(500);
                    map2.AddObject(go);
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }

            public void AddPosition(ALRINOR.Zeno.Geometry.IPoint pt, int nSurveyPtId)
            {
                for (int n = 0; n < m_lstItems.Count; n++)
                {
                    var ft = m_lstItems[n];
                    // Items whose layer holds points are replaced by a new FeatureItem for the
                    // same layer and feature before the position is added.
                    if (ft.GetShapeTypeFromLayer() == alrinorGeometryType.alrinorGeometryPoint)
                    {
                        m_lstItems[n] = new FeatureItem(m_edt, ft.Layer, ft.Feature);
                    }
                    m_lstItems[n].AddPosition(pt, this, nSurveyPtId);
                }

                var pqs = cast<IPositionQuality>.obj(pt);
                if (pqs != null)
                {
                    m_dAccuracy = pqs.StdDev2D;
                }
            }

            public void UpdatePosition(ALRINOR.Zeno.Geometry.IPoint pt)
            {
                var sp = pt as ALRINOR.Zeno.Survey.ISurveyPoint;
                // A point that is not a survey point is passed on with survey id 0.
                int nSurveyPtId = sp == null ? 0 : sp.Id;

                int nVerifiedPointIndex = -1;
                for (int n = 0; n < m_lstItems.Count; n++)
                {
                    var ftItem = m_lstItems[n];
                    // Verification items are not moved; the index of the last one found is kept,
                    // and that feature is deleted and dropped after the loop.
                    if (ftItem.IsVerifiedPointFeature())
                    {
                        nVerifiedPointIndex = n;
                    }
                    else
                    {
                        ftItem.UpdatePosition(pt, nSurveyPtId);
                    }
                }

                if (nVerifiedPointIndex >= 0)
                {
                    m_lstItems[nVerifiedPointIndex].Feature.Delete();
                    m_lstItems.RemoveAt(nVerifiedPointIndex);
                }

                // The pin is redrawn before the cached height and accuracy are reset to the new
                // point's values.
                UpdatePin();
                m_dInitialHeight = pt.Z;

                var pqs = cast<IPositionQuality>.obj(pt);
                if (pqs != null)
                {
                    m_dAccuracy = pqs.StdDev2D;
                }
            }

            public void VerifyPosition(ALRINOR.Zeno.Geometry.IPoint pt)
            {
                // The cast requires pt to carry position quality; any other point throws here.
                var pqs = (IPositionQuality)pt;
                // Works on a copy of the current position that takes the measured point's standard
                // deviations, so the stored shape is not changed directly.
                var ptShape = (ALRINOR.Zeno.Geometry.IPoint)((IClone)this.Position).Clone();
                var ptShapeEx = (IPositionQuality)ptShape;
                ptShapeEx.SetStandardDeviations(pqs.StdDevX, pqs.StdDevY, pqs.StdDevZ);

                var layer = PointVerificationLayer;
                // When no verification layer exists, one is created and inserted into the map
                // before use.
                if (layer == null)
                {
                    layer = (IFeatureLayer)CreatePointVerificationLayer();
                    AppUtilities.InsertLayer(layer, (IMap)m_map);
                }

                double dofX_, dofY_, dofZ_;

                // Offsets between the current position and the measured point; they are written to
                // every item below.
                ptShape.ComputeOffsets(pt, out dofX_, out dofY_, out dofZ_);

                // A missing Z is filled from pt, or 0 when pt has none too. The height type is
                // chosen by whether the datum has a geoid.
                if (double.IsNaN(ptShape.Z))
                {
                    ptShape.Z = double.IsNaN(pt.Z) ? 0d : pt.Z;
                    ptShape.Type |= ptShape.SpatialReference.Datum.Geoid == null ? alrinorPointType.alrinorPointTypeEllipsoidalHeight : alrinorPointType.alrinorPointTypeOrthometricHeight;
                }

                // assign offsets to all point variation features
                foreach (var ft in this.FeatureItems)
                {
                    var ftObj = ft.Feature;
                    SetOffsets(ftObj, dofX_, dofY_, dofZ_);

                    // When an item is already a verified point, its shape is replaced, and
                    // clearing layer stops a second verification feature from being created below.
                    if (ft.IsVerifiedPointFeature())
                    {
                        layer = null;

                        AppCore.AppUtilities.SetShape(ftObj, ptShape);
                    }

                    ((IRow)ftObj).Save();
                }

                // Only reached with a layer when no verified item existed: a new verification
                // feature is saved, attached to this node as its only vertex, and the manager
                // state is saved.
                if (layer != null)
                {
                    var ft = layer.FeatureClass.CreateFeature();
                    ft.Shape = ptShape;
                    SetOffsets((IObject)ft, dofX_, dofY_, dofZ_);
                    ((IRow)ft).Save();
                    var ftVerification = new FeatureItem(m_edt, (ALRINOR.Zeno.Map.ILayer)layer, (IObject)ft);
                    ftVerification.Nodes.Add(this);
                    ftVerification.ActiveIndex = 0;
                    this.FeatureItems.Add(ftVerification);
                    m_ftManager.Save();
                }
            }

            public void DeleteVertex()
            {
                for (int n = 0; n < m_lstItems.Count; n++)
                {
                    // Each item first deletes its own vertex; items whose feature became deleted
                    // are collected next.
                    m_lstItems[n].DeleteVertex();
                }
                var nrmvds = new List<int>();
                for (int n = 0; n < m_lstItems.Count; n++)
                {
                    if (((IRow)m_lstItems[n].Feature).IsDeleted())
                    {
                        nrmvds.Add(n);
                    }
                }
                // Removal runs back to front so earlier indices stay valid; with deleted items at
                // 0 and 2, index 2 goes first, then 0.
                for (int n = nrmvds.Count() - 1; n >= 0; n--)
                {
                    m_lstItems[nrmvds[n]].RemoveFeaturePreview(true);
                    m_lstItems.RemoveAt(nrmvds[n]);
                }
            }

            public void RemoveVertexSymbol()
            {
                try
                {
                    if (m_gobjVertex != null)
                    {
                        m_map.RemoveObject(m_gobjVertex);
                        m_gobjVertex = null;
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
            }

            public void RemoveFeature(int nIndex)
            {
                // An out-of-range index removes nothing, but the pin is still removed if the node
                // has no items.
                if (nIndex >= 0 && nIndex < m_lstItems.Count)
                {
                    var ftItem = m_lstItems[nIndex];
                    // The item is taken off every node it lists, which may include this node, so
                    // the second lookup below removes it here only if it is still present.
                    foreach (var fn in ftItem.Nodes)
                    {
                        int nFtIdx = fn.FeatureItems.IndexOf(ftItem);
                        if (nFtIdx >= 0)
                        {
                            fn.FeatureItems.RemoveAt(nFtIdx);
                        }
                    }
                    int nMiscFtItem = m_lstItems.IndexOf(ftItem);
                    if (nMiscFtItem >= 0)
                        m_lstItems.RemoveAt(nMiscFtItem);
                    ftItem.RemoveFeaturePreview(true);
                }

                if (m_lstItems.Count == 0)
                {
                    RemovePin();
                }
            }

            public void RemoveVerifiedFeatures()
            {
                // Walks backwards so removing an entry does not skip the next one; the features
                // themselves are not deleted, only dropped from this node.
                for (int n = m_lstItems.Count() - 1; n >= 0; n--)
                {
                    if (m_lstItems[n].IsVerifiedPointFeature())
                    {
                        m_lstItems.RemoveAt(n);
                    }
                }
            }

            public void RemoveGraphicObjects()
            {
                try
                {
                    // Updates are suspended so the pin, pinned vertex and vertex symbol disappear
                    // in one redraw.
                    m_map.SuspendUpdates();
                    RemovePin();
                    RemoveVertexSymbol();
                }
                catch (System.Exception ex)
                {
                    log.Error(ex);
                }
                finally
                {
                    m_map.ResumeUpdates();
                }
            }

            public void MergeNode(FeatureNode fnOther)
            {
                // Items of the other node are added unless already present, compared by reference.
                foreach (var ft in fnOther.FeatureItems)
                {
                    // There must not occur duplicates
                    if (m_lstItems.Find(x => x == ft) == null)
                    {
                        m_lstItems.Add(ft);
                    }
                }

                int nIdx = m_ftManager.PinnedNodes.IndexOf(fnOther);
                // When fnOther is the last pinned node, this node is activated. When PinnedNodes
                // is empty and fnOther is not in it, nIdx -1 equals Count - 1, which is -1, so
                // this node is activated as well.
                if (nIdx == m_ftManager.PinnedNodes.Count() - 1)
                {
                    m_ftManager.ActivateNode(this);
                }
                else if (nIdx >= 0)
                {
                    // Otherwise this node goes to the front of PinnedNodes and gets its pin, so
                    // the merged node keeps a pin while fnOther's is removed.
                    m_ftManager.PinnedNodes.Insert(0, this);
                    this.UpdatePin();
                }

                fnOther.RemovePin();
                fnOther.RemoveVertexSymbol();

                // The index is searched again because the insert above can shift fnOther's
                // position.
                int nPinIdx = m_ftManager.PinnedNodes.FindIndex(x => x == fnOther);
                if (nPinIdx >= 0)
                    m_ftManager.PinnedNodes.RemoveAt(nPinIdx);
            }

            public bool IsPartOf(ALRINOR.Zeno.Map.ISimpleGraphicObject go)
            {
                // Compares by reference against the pin, vertex and pinned vertex objects; null
                // never matches.
                return go != null && (go == this.m_gobjPin || go == this.m_gobjVertex || go == this.m_gobjPinnedVertex);
            }

            public bool ContainsPointFeaturesOnly()
            {
                // Starts true, so a node with no items counts as point-only; the loop stops at the
                // first non-point item.
                bool bRet = true;
                try
                {
                    for (int n = 0; n < m_lstItems.Count() && bRet; n++)
                    {
                        bRet = AppCore.AppUtilities.GetShape(m_lstItems[n].Feature).GeometryType == alrinorGeometryType.alrinorGeometryPoint;
                    }
                }
                catch (System.Exception ex)
                {
                    // On an exception the value reached so far is returned, which is true if the
                    // first shape lookup fails.
                    log.Error(ex);
                }
                return bRet;
            }

            #endregion
        }
        #endregion
    }
}
