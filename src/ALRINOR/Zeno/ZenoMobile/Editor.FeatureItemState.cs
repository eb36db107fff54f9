/*
 * Extends the editor with vertex and feature bookkeeping for pinned features. A FeatureNode stands
 * for one vertex shared by several FeatureItems, and a FeatureItem wraps one feature on a layer
 * together with its ordered node list. The two are linked both ways: a node's position in an
 * item's Nodes list is used as the vertex index into that feature's shape when reading survey
 * links, writing accuracy or deleting vertices. FeatureItem can write itself to a stream and read
 * itself back. On reading, layers are found by dataset name and nodes are resolved through a
 * dictionary of nodes rebuilt beforehand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.DataSources;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        #region class FeatureNode
        internal partial class FeatureNode
        {
            /// <summary>
            /// Asks the storage system for a survey point id for each feature holding this node,
            /// using this node's index in that item's Nodes as the vertex index. It stops at the
            /// first nonzero id. It returns 0 when no item yields one or when any lookup throws,
            /// and the exception is only logged.
            /// </summary>
            public int GetLinkedSurveyPoint()
            {
                int nSvyId = 0;
                StorageSystem stm = m_edt.m_app.Project.StorageSystem;
                try
                {
                    // The loop condition ends the search as soon as an id other than 0 is found,
                    // so earlier items win.
                    for (int i = 0; i < FeatureItems.Count && nSvyId == 0; ++i)
                    {
                        nSvyId = stm.GetLinkedSurveyPointId(
                            FeatureItems[i].Feature,
                            FeatureItems[i].Nodes.FindIndex(x => x == this));
                    }
                }
                catch (Exception x)
                {
                    log.Error(x);
                }
                return nSvyId;
            }

            /// <summary>
            /// Matches on both object class and ObjId, because ObjIds repeat across classes. When
            /// nothing matches, FirstOrDefault yields null and reading Index throws; the empty
            /// catch turns that into -1. A null ftObj also ends up as -1.
            /// </summary>
            public int FindFeature(IObject ftObj)
            {
                int idx = -1;
                try
                {
                    idx = m_lstItems.Select((item, i) => { return new { Item = item, Index = i }; })
                        .Where(x => { return x.Item.Feature.ObjectClass.Equals(ftObj.ObjectClass) && x.Item.Feature.ObjId == ftObj.ObjId; })
                        .FirstOrDefault().Index;
                }
                catch { }
                return idx;
            }

            /// <summary>
            /// Same lookup as the overload above, and it also returns the matching item. ftItem
            /// stays null whenever the result is -1.
            /// </summary>
            public int FindFeature(IObject ftObj, out FeatureItem ftItem)
            {
                ftItem = null;
                int idx = -1;
                try
                {
                    idx = FindFeature(ftObj);
                    if (idx >= 0)
                        ftItem = m_lstItems[idx];
                }
                catch { }
                return idx;
            }

            public void ClearSelection()
            {
                foreach (var item in FeatureItems)
                    item.ClearSelection();
            }

            /// <summary>
            /// Static, so the counter is shared by every FeatureNode in the process rather than
            /// kept per editor.
            /// </summary>
            static ushort m_sNextNodeID = 1;

            /// <summary>
            /// Writes the standard deviations into the position quality of this node's vertex in
            /// every feature holding the node. For a point feature that is the shape itself;
            /// otherwise it is the vertex at this node's index in the item's Nodes.
            /// </summary>
            public void SetAccuracy(double dStdDev1D, double dStdDev2D, double dStdDev3D)
            {
                try
                {
                    if (m_lstItems != null)
                    {
                        foreach (FeatureItem item in m_lstItems)
                        {
                            IPositionQuality qty = null;
                            IGeometry shp = AppCore.AppUtilities.GetShape(item.Feature);
                            if (shp.GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                            {
                                qty = cast<IPositionQuality>.obj(shp);
                            }
                            else
                            {
                                // If this node is missing from item.Nodes, FindIndex gives -1 and
                                // get_Point is asked for index -1. Any exception from this lands
                                // in the catch below and stops the remaining items.
                                qty = cast<IPositionQuality>.obj(((IPointCollection)shp).get_Point(item.Nodes.FindIndex(x => x == this)));
                            }
                            if (qty != null)
                            {
                                // The 1D deviation goes to StdDevZ, so 1D here means the height
                                // component.
                                qty.StdDev3D = dStdDev3D;
                                qty.StdDev2D = dStdDev2D;
                                qty.StdDevZ = dStdDev1D;
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    log.Error(x);
                }
                // Runs even after an exception, so the node keeps the 2D deviation as its accuracy
                // whatever happened to the features.
                m_dAccuracy = dStdDev2D;
            }

            /// <summary>
            /// Redraws every item's preview with the current survey position, styled active or
            /// inactive depending on whether this node is the active one. A null survey system
            /// passes a null position to each item.
            /// </summary>
            public void UpdateFeaturePreview(ISurveySystem surveySystem, bool bUpdatePin = false)
            {
                try
                {
                    // Suspending first lets all item previews and the pin change in one redraw.
                    // The finally block resumes even after an exception, so the map is never left
                    // suspended.
                    m_map.SuspendUpdates();
                    VertexState state = IsNodeActive(this) ? VertexState.Active : VertexState.Inactive;
                    for (int i = 0; i < m_lstItems.Count; ++i)
                        m_lstItems[i].UpdateFeaturePreview(surveySystem == null ? null : surveySystem.CurrentPosition, state);
                    if (bUpdatePin)
                        UpdatePin(true);
                }
                catch (Exception x)
                {
                    log.Error(x);
                }
                finally
                {
                    m_map.ResumeUpdates();
                }
}

            /// <summary>
            /// Builds a point layer for verified points as a shapefile in the project root, in the
            /// map's spatial reference. It has fields for automatic X/Y/Z offsets, height and
            /// position accuracy, a date stamped on object change, and an image reference. It
            /// returns null if any step throws.
            /// </summary>
            IPointVerificationLayer CreatePointVerificationLayer()
            {
                IPointVerificationLayer lyrPV = null;
                try
                {
                    IGeometryDefinition geomDef = new GeometryDefinitionClass();
                    geomDef.SpatialReference = ((IMap)m_map).SpatialReference;
                    geomDef.GeometryType = alrinorGeometryType.alrinorGeometryPoint;
                    // The field names set below are the ones SetOffsets and the accuracy fields
                    // are matched against by their auto type, not by name.
                    IFields flds = new FieldsClass();

                    IField fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoOffsetFieldClass();
                    fld.Name = "dX";
                    fld.AliasName = Strings.OffsetFieldDeltaX;
                    ((IAutoOffsetField)fld).OffsetType = alrinorAutoOffsetFieldType.alrinorAutoOffsetX;
                    flds.AddField(fld);

                    fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoOffsetFieldClass();
                    fld.Name = "dY";
                    fld.AliasName = Strings.OffsetFieldDeltaY;
                    ((IAutoOffsetField)fld).OffsetType = alrinorAutoOffsetFieldType.alrinorAutoOffsetY;
                    flds.AddField(fld);

                    fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoOffsetFieldClass();
                    fld.Name = "dZ";
                    fld.AliasName = Strings.OffsetFieldDeltaZ;
                    ((IAutoOffsetField)fld).OffsetType = alrinorAutoOffsetFieldType.alrinorAutoOffsetZ;
                    flds.AddField(fld);

                    fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoAccuracyFieldClass();
                    fld.Name = "StdDevHgt";
                    fld.AliasName = Strings.StdDevFieldHgt;
                    ((IAutoAccuracyField)fld).AccuracyType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D;
                    flds.AddField(fld);

                    fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoAccuracyFieldClass();
                    fld.Name = "StdDevPos";
                    fld.AliasName = Strings.StdDevFieldPos;
                    ((IAutoAccuracyField)fld).AccuracyType = alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D;
                    flds.AddField(fld);

                    fld = (global::ALRINOR.Zeno.GeoDatabase.IField)new AutoDateFieldClass();
                    fld.Name = "Date";
                    fld.AliasName = Strings.ModDateField;
                    ((IAutoDateField)fld).EventType = alrinorObjectModificationEvent.alrinorOnObjectChanged;
                    flds.AddField(fld);

                    // A plain string field whose content domain marks it as holding image content.
                    fld = new FieldClass();
                    fld.Name = "Image";
                    fld.AliasName = Strings.Picture;
                    fld.Type = alrinorFieldType.alrinorFieldTypeString;
                    IContentDomain domain = new ContentDomainClass();
                    domain.Type = alrinorContentDomainType.alrinorContentTypeImage;
                    fld.Domain = (IDomain)domain;
                    flds.AddField(fld);

                    lyrPV = new PointVerificationLayerClass();
                    IFeatureLayer feaLyr = (IFeatureLayer)lyrPV;
                    cast<ILayer>.obj(feaLyr).Name = Strings.PointVerificationLayerName;
                    // The feature class is created in the project root folder and gets the same
                    // name as the layer.
                    IWorkspaceFactory wsFtr = (global::ALRINOR.Zeno.GeoDatabase.IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
                    IFeatureWorkspace feaWs = (IFeatureWorkspace)wsFtr.OpenWorkspace(
                        ((IZenoMobileApplication)ZenoApp.GetInstance()).Project.GetPath(ProjectPathType.Root), null);
                    feaLyr.FeatureClass = feaWs.CreateFeatureClass(Strings.PointVerificationLayerName, geomDef, flds);
                    ISimplePointSymbol sym = new SimplePointSymbolClass();
                    IRgbColor clrRed = new RgbColorClass();
                    // Arguments follow the ARGB order of the method name: fully opaque, full red,
                    // no green, no blue.
                    clrRed.SetARGB(0xff, 0xff, 0x00, 0x00);
                    sym.Size = 12;
                    sym.Color = clrRed;
                    feaLyr.Symbol = (global::ALRINOR.Zeno.Map.ISymbol)sym;
                }
                catch (Exception x)
                {
                    log.Error(x);
                }
                return lyrPV;
            }


            #region private
            /// <summary>
            /// Writes offsets into every field of the object's class that is an auto-offset field,
            /// picking dX, dY or dZ by the field's offset type. The value is scaled by the inverse
            /// of the field unit's conversion factor and rounded to three decimals. For example, a
            /// factor of 0.5 gives dUnit 2, so dX 1.23456 becomes 2.46912 and is stored as 2.469. A
            /// field with no unit stores the value unscaled.
            /// </summary>
            void SetOffsets(IObject ftObj, double dX, double dY, double dZ)
            {
                IFields flds = ((ITable)ftObj.ObjectClass).Fields;
                for (int i = 0; i < flds.NumFields; ++i)
                {
                    IField fld = flds.GetField(i);
                    IAutoOffsetField fldAutoOffset = cast<IAutoOffsetField>.obj(fld);
                    if (fldAutoOffset != null)
                    {
                        IScalarReference unit = fld.Unit;
                        double dUnit = unit == null ? 1.0 : 1.0 / unit.ConversionFactor;
                        switch (fldAutoOffset.OffsetType)
                        {
                            case alrinorAutoOffsetFieldType.alrinorAutoOffsetX:
                                ftObj.SetValue(i, Math.Round(dX * dUnit, 3));
                                break;
                            case alrinorAutoOffsetFieldType.alrinorAutoOffsetY:
                                ftObj.SetValue(i, Math.Round(dY * dUnit, 3));
                                break;
                            case alrinorAutoOffsetFieldType.alrinorAutoOffsetZ:
                                ftObj.SetValue(i, Math.Round(dZ * dUnit, 3));
                                break;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region class FeatureItem
        internal partial class FeatureItem
        {
            /// <summary>
            /// Written first by Save. Load reads it and discards it.
            /// </summary>
            const ushort sCurrentVersion = 1;

            Editor m_edt;
            IMapGraphics m_map;
            int m_nActiveIndex;
            List<FeatureNode> m_lstNodes = new List<FeatureNode>();
            IGraphicObject m_gobjSelection;
            IGraphicObject m_gobjInsertionLine;
            IGraphicObject m_gobjFeaturePreview;
            ISimpleGraphicObject m_gobjPolygonPreview;

            /// <summary>
            /// The pinned node that holds this item, if any.
            /// </summary>
            public FeatureNode Node
            {
                // Searches the manager's pinned nodes and returns the first whose FeatureItems
                // contain this item, or null if none does.
                get { return m_ftManager.PinnedNodes.Find(x => x.FeatureItems.Contains(this)); }
            }

            public FeatureItem(Editor edt, ILayer lyr, IObject ftObj = null)
            {
                m_edt = edt;
                Feature = ftObj;
                Layer = lyr;
                m_map = edt.Map as IMapGraphics;
            }

            /// <summary>
            /// The layer name, with the ObjId appended in parentheses when the layer's pinned
            /// features belong to more than one FeatureItem.
            /// </summary>
            public string Name
            {
                get
                {
                    ILayer lyr = Layer as ILayer;
                    string sName = lyr == null ? null : lyr.Name;
                    try
                    {
                        // Add the ObjId if more than one feature of this layer is pinned
                        bool bMulti = false;
                        // Each entry is a pair: a pinned node index and an item index within that
                        // node. The first entry's item is taken as the reference.
                        var lst = m_ftManager.FindPinnedFeatures(Layer);
                        if (lst != null && lst.Count > 0)
                        {
                            int[] items = lst[0];
                            FeatureItem ftItem = m_ftManager.PinnedNodes[items[0]].FeatureItems[items[1]];
                            // The same item pinned under several nodes still counts as one. With
                            // two distinct items on a layer named Roads, the name becomes
                            // something like "Roads (17)".
                            for (int i = 1; i < lst.Count && !bMulti; ++i)
                            {
                                items = lst[i];
                                bMulti = ftItem != m_ftManager.PinnedNodes[items[0]].FeatureItems[items[1]];
                            }
                        }
                        if (bMulti)
                            sName = string.Format("{0} ({1})", sName, Feature.ObjId);
                    }
                    catch (Exception x)
                    {
                        log.Error(x);
                    }
                    return sName;
                }
            }

            public int ActiveIndex
            {
                get { return m_nActiveIndex; }
                set { m_nActiveIndex = value; }
            }

            /// <summary>
            /// The vertex at ActiveIndex, or the shape itself for a point feature. It is null when
            /// there is no feature or the index is out of range, since the empty catch swallows the
            /// failure.
            /// </summary>
            public IPoint ActiveVertex
            {
                get 
                {
                    IPoint pt = null;
                    try
                    {
                        if (Feature != null)
                        {
                            IGeometry shp = AppCore.AppUtilities.GetShape(Feature);
                            if (shp.GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                                pt = cast<IPoint>.obj(shp);
                            else
                                pt = ((IPointCollection)shp).get_Point(m_nActiveIndex);
                        }
                    }
                    catch { }
                    return pt; 
                }
            }

            public FeatureNode ActiveNode
            {
                get
                {
                    FeatureNode node = null;
                    try
                    {
                        if (m_lstNodes != null && m_lstNodes.Count > 0)
                        {
                            // With a single node, an active index of 1 is mapped to 0. An index of
                            // -1 gives null, and any other out-of-range index throws and is
                            // swallowed, also giving null.
                            int i = m_nActiveIndex == 1 && m_lstNodes.Count == 1 ? 0 : m_nActiveIndex;
                            if (i != -1)
                                node = m_lstNodes[i];
                        }
                    }
                    catch { }
                    return node;

                }
            }
            public bool IsSelected()
            {
                return m_gobjSelection != null;
            }

            public bool IsPartOf(IGraphicObject go)
            {
                // Only the selection, insertion line and feature preview graphics count. The
                // polygon preview is not checked.
                return go != null && (go == m_gobjSelection || go == m_gobjInsertionLine || go == m_gobjFeaturePreview);
            }

            public Boolean InsertBefore { get; set; }

            public bool IsVerifiedPointFeature()
            {
                // Compares by reference with the editor's verification layer, so a different layer
                // over the same data does not match.
                return m_PointVerificationLayer != null && m_PointVerificationLayer == cast<IFeatureLayer>.obj(Layer);
            }

            public List<FeatureNode> Nodes
            {
                get
                {
                    // Recreated on demand, so callers always get a list and never null.
                    if (m_lstNodes == null)
                        m_lstNodes = new List<FeatureNode>();
                    return m_lstNodes;
                }
            }

            public ILayer Layer { get; set; }
            public IObject Feature { get; set; }

            /// <summary>
            /// Creates a new object with all values of the Feature
            /// </summary>
            public IObject CreateObject()
            {
                // Only feature layers can create objects. CAD and virtual CAD layers throw here.
                IFeatureLayer flyr = cast<IFeatureLayer>.obj(Layer);
                if (flyr == null)
                    throw new Exception("CreateObject supported on feature layer only!");
                IFeatureObject fto = flyr.FeatureClass.CreateFeature();
                // When a source feature exists, its values are copied into the new feature.
                // Otherwise the new feature keeps its defaults.
                if (Feature != null)
                    Editor.TransferValues(Feature, (IObject)fto);
                return (IObject)fto;
            }

            /// <summary>
            /// Tries feature, CAD and virtual CAD layers in that order and returns Unknown for any
            /// other layer type.
            /// </summary>
            public alrinorGeometryType GetShapeTypeFromLayer()
            {
                IFeatureLayer flyr = cast<IFeatureLayer>.obj(Layer);
                if (flyr != null)
                    return flyr.FeatureClass.ShapeType;
                ICadLayer clyr = cast<ICadLayer>.obj(Layer);
                if (clyr != null)
                    return AppCore.AppUtilities.GetShapeType(clyr.ObjectClass);
                IVirtualCadLayer vlyr = cast<IVirtualCadLayer>.obj(Layer);
                if (vlyr != null)
                    return AppCore.AppUtilities.GetShapeType(vlyr.ObjectClass);
                return alrinorGeometryType.alrinorGeometryUnknown;
            }

            public IGraphicObject FeaturePreview
            {
                get { return m_gobjFeaturePreview; }
            }

            public IGraphicObject FeatureSelection
            {
                get { return m_gobjSelection; }
            }

            public ISimpleGraphicObject PolygonPreview
            {
                get { return m_gobjPolygonPreview; }
            }



            /// <summary>
            /// Writes, in order: the version as a ushort, the ObjId as an int, the byte length of
            /// the dataset name as a ushort followed by its UTF-16 bytes, the active index as an
            /// int, InsertBefore as one byte, the node count as a short, and each node's ID as a
            /// ushort. For example, a class named Pts takes 6 name bytes. Feature must not be null,
            /// and Load must read exactly this order.
            /// </summary>
            public void Save(Stream stm)
            {
                stm.Write(BitConverter.GetBytes(sCurrentVersion), 0, sizeof(ushort));

                stm.Write(BitConverter.GetBytes((int)Feature.ObjId), 0, sizeof(int));

                byte[] bytes = Encoding.Unicode.GetBytes(((IDataset)GetObjectClass()).Name);
                stm.Write(BitConverter.GetBytes((ushort)bytes.Length), 0, sizeof(ushort));
                if (bytes.Length > 0)
                    stm.Write(bytes, 0, bytes.Length);

                stm.Write(BitConverter.GetBytes(ActiveIndex), 0, sizeof(int));
                stm.Write(BitConverter.GetBytes(InsertBefore), 0, 1);
                stm.Write(BitConverter.GetBytes((short)Nodes.Count), 0, sizeof(short));
                foreach (FeatureNode node in Nodes)
                {
                    stm.Write(BitConverter.GetBytes(node.ID), 0, sizeof(ushort));
                }
            }

            /// <summary>
            /// Reads the layout written by Save. The layer is taken as the first feature layer
            /// whose dataset name equals the stored name, and the feature is fetched by ObjId. The
            /// stored node IDs are then turned back into nodes through dicNodes.
            /// </summary>
            public void Load(Stream stm, IEnumerable<ILayer> lyrs, Dictionary<int, FeatureNode> dicNodes)
            {
                byte[] bytes = new byte[1024];
                // The version is read into the buffer and never used.
                stm.Read(bytes, 0, sizeof(ushort));
                stm.Read(bytes, 0, sizeof(int));
                int objId = BitConverter.ToInt32(bytes, 0);

                string alias = "";
                stm.Read(bytes, 0, sizeof(ushort));
                ushort nUniSize = BitConverter.ToUInt16(bytes, 0);
                // Names of 0 bytes, or of 1024 bytes or more, are not read. Layer then stays
                // unresolved and the check below throws.
                if (nUniSize > 0 && nUniSize < 1024)
                {
                    stm.Read(bytes, 0, nUniSize);
                    alias = Encoding.Unicode.GetString(bytes, 0, nUniSize);
                    foreach (var lyr in lyrs)
                    {
                        IFeatureLayer fly = cast<IFeatureLayer>.obj(lyr);
                        if (fly != null && ((IDataset)fly.FeatureClass).Name == alias)
                        {
                            Layer = lyr;
                            Feature = (IObject)fly.FeatureClass.GetFeature(objId);
                            break;
                        }
                    }
                }
                // Throws when no layer has the stored name or the object cannot be fetched. The
                // remaining bytes of this item are then left unread.
                if (Layer == null || Feature == null)
                    throw new Exception(string.Format("layer: \"{0}\" or object: {1} does not exist!", alias, objId));

                stm.Read(bytes, 0, sizeof(int));
                ActiveIndex = BitConverter.ToInt32(bytes, 0);
                stm.Read(bytes, 0, 1);
                InsertBefore = BitConverter.ToBoolean(bytes, 0);

                stm.Read(bytes, 0, sizeof(short));
                short nNodes = BitConverter.ToInt16(bytes, 0);
                for (int i = 0; i < nNodes; ++i)
                {
                    stm.Read(bytes, 0, sizeof(ushort));
                    ushort nodeId = BitConverter.ToUInt16(bytes, 0);
                    // Every node ID must already be a key of dicNodes, or the indexer throws. The
                    // link is added on both sides so node and item stay consistent.
                    FeatureNode node = dicNodes[nodeId];
                    Nodes.Add(node);
                    node.FeatureItems.Add(this);
                }
            }

            /// <summary>
            /// Removes the vertex at ActiveIndex together with its survey point link. A point
            /// feature is deleted outright. A two-vertex feature is collapsed or deleted. Longer
            /// features lose one vertex and the active index moves back by one.
            /// </summary>
            public void DeleteVertex()
            {
                // The link is dropped before any geometry check, so it is removed even when the
                // index later proves out of range and nothing else changes.
                m_edt.m_app.Project.StorageSystem.RemoveSurveyPointLink(Feature, m_nActiveIndex, true);
                if (AppCore.AppUtilities.GetShapeType(Feature.ObjectClass) == alrinorGeometryType.alrinorGeometryPoint)
                {
                    Nodes.Clear();
                    Feature.Delete();
                    m_nActiveIndex = -1;
                }
                else
                {
                    IPointCollection ptCol = cast<IPointCollection>.obj(AppCore.AppUtilities.GetShape(Feature));
                    if (ptCol != null && m_nActiveIndex >= 0 && m_nActiveIndex < ptCol.NumPoints)
                    {
                        // A line cannot drop below two vertices, so the removed vertex is
                        // overwritten with the remaining one. For example, A,B with index 1
                        // becomes A,A. A later delete then finds the two points equal and deletes
                        // the feature.
                        if (ptCol.NumPoints == 2)
                        {
                            IPoint pt0 = ptCol.get_Point(0);
                            IPoint pt1 = ptCol.get_Point(1);
                            // Equal means the same reference or identical X, Y and Z. In that case
                            // the whole feature is deleted and the active index becomes -1.
                            if (pt0 == pt1 || (pt0.X == pt1.X && pt0.Y == pt1.Y && pt0.Z == pt1.Z))
                            {
                                RemoveNode(0);
                                Feature.Delete();
                                m_nActiveIndex = -1;
                                return;
                            }
                            if (m_nActiveIndex == 0)
                            {
                                RemoveNode(0);
                                ptCol.UpdatePoint(0, pt1);
                            }
                            else
                            {
                                RemoveNode(1);
                                ptCol.UpdatePoint(1, pt0);
                            }
                            m_nActiveIndex = 0;
                        }
                        else
                        {
                            // The node is removed at the same index as the point, keeping Nodes
                            // aligned with the vertices.
                            RemoveNode(m_nActiveIndex);
                            IPoint pt;
                            ptCol.RemovePoint(m_nActiveIndex, out pt);
                            // Moves the active vertex to the previous one. Index 0 stays 0, which
                            // is now the former second vertex.
                            if (m_nActiveIndex > 0)
                                m_nActiveIndex--;
                        }
                        // The changed point collection is written back as the shape before saving.
                        AppCore.AppUtilities.SetShape(Feature, cast<IGeometry>.obj(ptCol));
                        Feature.Save();
                    }
                }
            }

            /// <summary>
            /// Copies each of the editor's sensor readings into the feature field whose alias
            /// equals the reading's alias name, converting to that field's type. Readings with no
            /// matching field are skipped. Readings that fail to convert, or whose field type is
            /// not handled, are gathered as quoted aliases and shown once in a short notification.
            /// </summary>
            public void SetMetaDataValues()
            {
                try
                {
                    string sErrFlds = "";
                    IObject ftObj = Feature;
                    if (m_edt.m_lstSensorMeasurements != null)
                    {
                        IFields flds = ((ITable)ftObj.ObjectClass).Fields;
                        foreach (IReading rdg in m_edt.m_lstSensorMeasurements)
                        {
                            IField fld = null;
                            try
                            {
                                fld = flds.FindFieldByAlias(rdg.Definition.AliasName);
                                if (fld == null) continue;
                                int idx = flds.GetFieldIndex(fld.Name);
                                switch (fld.Type)
                                {
                                    // Bool fields receive an Int16 rather than a bool.
                                    case alrinorFieldType.alrinorFieldTypeBool:
                                        ftObj.SetValue(idx, Convert.ToInt16(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeShort:
                                        ftObj.SetValue(idx, Convert.ToInt32(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeLong:
                                        ftObj.SetValue(idx, Convert.ToInt64(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeFloat:
                                        ftObj.SetValue(idx, Convert.ToSingle(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeDouble:
                                        ftObj.SetValue(idx, Convert.ToDouble(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeDate:
                                        ftObj.SetValue(idx, Convert.ToDateTime(rdg.Value));
                                        break;
                                    case alrinorFieldType.alrinorFieldTypeString:
                                        {
                                            string sValue = Convert.ToString(rdg.Value);
                                            double dVal;
                                            bool b = rdg.Definition.MeasurementType != MeasurementType.Unknown;
                                            // Text is formatted with a unit only if the
                                            // measurement type is known and the value parses as a
                                            // number. Otherwise the raw string is stored. TryParse
                                            // runs in both cases because &= does not
                                            // short-circuit.
                                            if (b &= double.TryParse(sValue, out dVal))
                                            {
                                                switch (rdg.Definition.MeasurementUnit)
                                                {
                                                    case MeasurementUnit.Meters:
                                                        // For example, 1.23456 in meters is stored as "1.235
                                                        // m".
                                                        sValue = string.Format("{0:0.###} m", dVal);
                                                        break;
                                                    case MeasurementUnit.Centimeters:
                                                        sValue = string.Format("{0:0.#} cm", dVal);
                                                        break;
                                                    case MeasurementUnit.Feet:
                                                        sValue = string.Format("{0:0.##} ft", dVal);
                                                        break;
                                                    case MeasurementUnit.Inches:
                                                        sValue = string.Format("{0:0.#} in", dVal);
                                                        break;
                                                    case MeasurementUnit.UsSurveyFeet:
                                                        // Whole part, then the fraction times 100, rounded
                                                        // to one decimal and truncated. For example, 5.25
                                                        // becomes "5'25''" and 5.07 becomes "5'07''".
                                                        sValue = sValue =
                                                            string.Format("{0}'{1:00.#}''",
                                                            Math.Truncate(dVal),
                                                            Math.Truncate(Math.Round(100 * (dVal - Math.Truncate(dVal)), 1)));
                                                        break;
                                                }
                                            }
                                            ftObj.SetValue(idx, sValue);
                                            break;
                                        }
                                    default:
                                        // Any other field type goes through the catch below, so
                                        // its alias is reported as a mismatch.
                                        throw new Exception("Data type mismatch");
                                }
                            }
                            catch (Exception)
                            {
                                // Separates entries with a comma, giving text such as "A", "B".
                                if (!string.IsNullOrEmpty(sErrFlds))
                                    sErrFlds += ", ";
                                sErrFlds += string.Format("\"{0}\"", fld.AliasName);
                            }
                        }
                        if (!string.IsNullOrEmpty(sErrFlds))
                            NotificationManager.GetInstance().ShowShort(Strings.FieldDataTypeMismatch + "\r\n" + sErrFlds);
                    }
                }
                catch (Exception x)
                {
                    log.Error(x);
                }
            }
        }
        #endregion
    }
}
