/*
 * Handles map gestures and the pinned feature nodes held by m_ftManager for the editor. The tap,
 * double-tap and long-press handlers walk a cursor of graphic objects hit on the map and match
 * each one against the Pin of every pinned node. Depending on the match they then select a node,
 * open a dialog, show a feature tag or context menu, or start tracking. Static helpers find a
 * feature's layer, the vertex under a point, accuracy fields, and points in the shared
 * m_PointVerificationLayer, which the layer added, inserted and removed handlers keep up to date.
 * Pinned nodes form an ordered list whose last entry is the active node, a rule that IsNodeActive,
 * RemoveFeature and OnMapDoubleTap rely on.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Widget;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Measuring;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

#endregion

namespace ALRINOR.Zeno.ZenoMobile
{
    internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        /// <summary>
        /// Walks every active measurement system and collects readings flagged as attributes into
        /// m_lstSensorMeasurements when some feature item in ftNode has a field with the reading's
        /// alias. The first receiver-height or depth reading becomes the height. Returns false with
        /// strErrorMsg naming systems that returned no values, or else aliases with no matching
        /// field; the no-values message takes priority. arrOffsets stays null unless offsets or a
        /// height are applied, in which case pt itself is moved.
        /// </summary>
        private bool ValidateValuesMeasuredByMetaDataSensors(IPoint pt, FeatureNode ftNode, out double[] arrOffsets, out string strErrorMsg)
        {
            strErrorMsg = "";
            arrOffsets = null;
            bool bSuccess = true;
            try
            {
                // Earlier readings are dropped so the list holds only this run's readings; if it
                // does not exist yet, it is created when the first active system is reached.
                if (m_lstSensorMeasurements != null)
                {
                    m_lstSensorMeasurements.Clear();
                }

                // NaN means "not measured", so a measured value of exactly 0 still counts as
                // present in the checks further down.
                double dHeight = Double.NaN;
                double[] arrAntennaOffsets = { Double.NaN, Double.NaN };

                string strInvalidAliases = "";
                string strNoValues = "";
                foreach (IMeasurementSystem sys in m_app.MeasurementSystems.SupportedSystems)
                {
                    if (sys.IsActive())
                    {
                        // Only a cable-detector system that also measures position supplies
                        // antenna offsets; when several such systems are active, a later one
                        // overwrites the offsets of an earlier one.
                        if (sys is MeasurementSystemCableDetectors && sys.MeasurePosition)
                        {
                            IMeasurementDeviceOffsets offsetProvider = sys.Device?.Model as IMeasurementDeviceOffsets;
                            if (offsetProvider != null)
                            {
                                offsetProvider.GetPositionOffsets(out arrAntennaOffsets[0], out arrAntennaOffsets[1]);
                            }
                        }

                        if (m_lstSensorMeasurements == null)
                        {
                            m_lstSensorMeasurements = new List<IReading>();
                        }

                        IEnumerable<IReading> readings = sys.Device.GetValues();
                        // A null result counts as missing data only for systems that do not
                        // measure position; position-measuring systems are skipped without an
                        // error entry.
                        if (readings == null)
                        {
                            if (!sys.MeasurePosition)
                            {
                                if (!String.IsNullOrEmpty(strNoValues))
                                {
                                    strNoValues += ", ";
                                }
                                // Entries are quoted and joined with ", ", for example two systems
                                // give "\"A: d1\", \"B: d2\"" inside the message.
                                strNoValues += string.Format("\"{0}: {1}\"", sys.Name, sys.Device?.Name);
                            }
                            continue;
                        }

                        foreach (IReading reading in readings)
                        {
                            MeasurementType measurementtype = reading.Definition.MeasurementType;
                            // Only the first usable reading sets the height; once dHeight is not
                            // NaN, later ReceiverHeight or Depth readings are ignored. Depth is
                            // negated, so a depth of 1.5 m yields a height of -1.5 m, while a
                            // receiver height of 1.5 m stays +1.5 m.
                            if (Double.IsNaN(dHeight) && reading.Definition.UsedAsMeasurement)
                            {
                                if (measurementtype == MeasurementType.ReceiverHeight)
                                {
                                    dHeight = reading.ConvertTo(MeasurementUnit.Meters);
                                }
                                else if (measurementtype == MeasurementType.Depth)
                                {
                                    dHeight = -1 * reading.ConvertTo(MeasurementUnit.Meters);
                                }
                            }
                            if (reading.Definition.UsedAsAttribute)
                            {
                                // The predicate creates each item's Feature on demand so that its
                                // object class's fields can be searched, and the created object
                                // stays on the item. A reading is stored as soon as any one item
                                // of the node has a field with its alias.
                                if (ftNode.FeatureItems.Find(x =>
                                    {
                                        if (x.Feature == null)
                                        {
                                            x.Feature = x.CreateObject();
                                        }
                                        return ((ITable)((IFeatureObject)x.Feature).ObjectClass).Fields.FindFieldByAlias(reading.Definition.AliasName) != null;
                                    }) != null)
                                {
                                    m_lstSensorMeasurements.Add(reading);
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty(strInvalidAliases))
                                    {
                                        strInvalidAliases += ", ";
                                    }
                                    strInvalidAliases += string.Format("\"{0}\"", reading.Definition.AliasName);
                                }
                            }
                        }
                    }
                }

                if (!String.IsNullOrEmpty(strNoValues))
                {
                    bSuccess = false;
                    strErrorMsg = String.Format(Strings.NoMetaDataReceivedMessage, strNoValues);
                }
                else if (!String.IsNullOrEmpty(strInvalidAliases))
                {
                    bSuccess = false;
                    strErrorMsg = string.Format(Strings.MetaDataNotStoredMessage, strInvalidAliases);
                }

                // When position comes from Bluetooth, no offsets or height are applied: arrOffsets
                // stays null and pt is left unchanged.
                if (PositionSettings.PositionUsage != PositionUsageType.ByBluetooth)
                {
                    if (!Double.IsNaN(arrAntennaOffsets[0]) || !Double.IsNaN(arrAntennaOffsets[1]) || !Double.IsNaN(dHeight))
                    {
                        if (!Double.IsNaN(arrAntennaOffsets[0]) || !Double.IsNaN(arrAntennaOffsets[1]))
                        {
                            // The heading rotation needs a resolved compass with accuracy of at
                            // least AccuracyLow; otherwise the device offsets go into arrOffsets
                            // as read, without rotation.
                            ICompass headingProvider = Mvx.Resolve<ICompass>();
                            if (headingProvider != null && headingProvider.Accuracy >= ALRINOR.Zeno.SensorAccuracy.AccuracyLow)
                            {
                                double dHeading = headingProvider.Value;
                                double dXY = arrAntennaOffsets[1], dYX = arrAntennaOffsets[0];
                                // The device offsets (x = index 1, y = index 0) are rotated by the
                                // heading, which Math.Cos/Math.Sin take in radians, and negated.
                                // For example, a heading of 0 with offsets {0.2, 0.5} gives {-0.5,
                                // -0.2}.
                                arrAntennaOffsets[0] = -1 * (dXY * Math.Cos(dHeading) + dYX * Math.Sin(dHeading));
                                arrAntennaOffsets[1] = -1 * (-dXY * Math.Sin(dHeading) + dYX * Math.Cos(dHeading));
                            }
                        }
                        else
                        {
                            // With only a height measured, both horizontal offsets are zero, so
                            // the point moves only vertically.
                            arrAntennaOffsets[0] = 0.0;
                            arrAntennaOffsets[1] = 0.0;
                        }

                        if (Double.IsNaN(dHeight))
                        {
                            dHeight = 0.0;
                        }
                        arrOffsets = new[] { arrAntennaOffsets[0], arrAntennaOffsets[1], dHeight };
                        // pt is both the source and the target, so the caller's point is shifted
                        // in place by the three offsets.
                        pt.ComputePointAtOffset(arrOffsets[0], arrOffsets[1], arrOffsets[2], pt);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                bSuccess = false;
                strErrorMsg = ex.Message;
            }
            // Set even when an exception was caught above. In that case bSuccess is false.
            m_bMetaDataValidated = true;
            return bSuccess;
        }

        /// <summary>
        /// Clears the feature-selected flag and makes the active node the selected one before
        /// opening the menu under the object's layer name. GetLayer returns null when no map layer
        /// holds ftObj, so ftObj has to belong to a layer of m_map for the Name lookup to succeed.
        /// </summary>
        public void ShowContextMenu(IObject ftObj)
        {
            m_bFeatureSelected = false;
            SelectedNode = m_ftManager.ActiveNode;
            ShowContextMenu(Editor.GetLayer(m_map, ftObj).Name, ftObj);
        }

        /// <summary>
        /// Targets the active node and opens the feature class selection; AddFeatureClass runs when
        /// that dialog closes.
        /// </summary>
        public void SelectActiveFeature()
        {
            SelectedNode = m_ftManager.ActiveNode;
            SelectFeatureClass(new DialogEvents.OnClosedEventHandler(AddFeatureClass));
        }

        /// <summary>
        /// Outside new-point modification, deletes the active vertex of ftObj on the active node.
        /// While a new point is being modified, the item is instead removed from
        /// m_ftManager.NewNode, and the selected item's preview is reset to inactive unless its
        /// layer is a point layer.
        /// </summary>
        public void RemoveActiveFeature(IObject ftObj)
        {
            if (!m_bModifyNewPoint)
            {
                SelectedNode = m_ftManager.ActiveNode;
                IFeatureObject feature = cast<IFeatureObject>.obj(ftObj);
                if (feature != null)
                {
                    DeleteActiveVertex(feature);
                }
            }
            else
            {
                FeatureNode node = m_ftManager.NewNode;
                int index = node.FindFeature(ftObj);
                node.FeatureItems.RemoveAt(index);

                if (SelectedItem.Feature != null && SelectedItem.GetShapeTypeFromLayer() != alrinorGeometryType.alrinorGeometryPoint)
                {
                    SelectedItem.UpdateFeaturePreview(null, VertexState.Inactive);
                }
            }
        }

        /// <summary>
        /// Selects the active node, then OnNotAMenuSelected looks up ftObj in that node and opens
        /// the dialog that changes its feature class.
        /// </summary>
        public void ChangeActiveFeature(IObject ftObj)
        {
            SelectedNode = m_ftManager.ActiveNode;
            OnNotAMenuSelected(ftObj);
        }

        /// <summary>
        /// Removes ftObj from the pinned node that holds it, then removes every pinned node left
        /// empty, calling RemovePin on each one. Map updates stay suspended for the whole operation
        /// and are resumed in finally, including after the early return or an exception. The
        /// changed node list is saved through m_ftManager.Save.
        /// </summary>
        public void RemoveFeature(IObject ftObj, bool bAutoCreate = true)
        {
            try
            {
                m_map.SuspendUpdates();

                var ftIndices = m_ftManager.FindPinnedFeatures(ftObj);
                if (ftIndices == null)
                {
                    return;
                }

                // Only the first match is used: ftIndices[0][0] is the pinned-node index and
                // ftIndices[0][1] the feature index within that node.
                int iPinnedNode = ftIndices[0][0];
                m_ftManager.PinnedNodes[iPinnedNode].RemoveFeature(ftIndices[0][1]);

                //Find Empty Nodes
                bool bRemoveEmptyNodes = false;
                List<int> lstEmptyNodes = new List<int>();
                List<FeatureNode> pinnedNodes = m_ftManager.PinnedNodes;
                for (int i = 0; i < pinnedNodes.Count(); ++i)
                {
                    if (pinnedNodes[i].FeatureItems == null || pinnedNodes[i].FeatureItems.Count() == 0)
                    {
                        lstEmptyNodes.Add(i);
                    }
                }
                int iEmptyNodesCount = lstEmptyNodes.Count();
                if (iEmptyNodesCount > 0)
                {
                    // True only when the last pinned node, which is the active one, became empty;
                    // this decides whether a replacement active node is created below.
                    bRemoveEmptyNodes = lstEmptyNodes[iEmptyNodesCount - 1] == (pinnedNodes.Count() - 1);
                    // Removing from the highest stored index down keeps the lower indices valid;
                    // for example, empty nodes {1, 3} in a list of four are removed as index 3 and
                    // then index 1.
                    for (int i = iEmptyNodesCount - 1; i >= 0; --i)
                    {
                        pinnedNodes[lstEmptyNodes[i]].RemovePin();
                        pinnedNodes.RemoveAt(lstEmptyNodes[i]);
                    }
                }

                // Listeners are notified after the removal but before any replacement active node
                // is created.
                InvokeOnActiveFeaturesChanged();

                // OnLayerRemoved passes false here, so clearing a removed layer's features never
                // creates a new active node.
                if (bAutoCreate && bRemoveEmptyNodes)
                {
                    m_ftManager.CreateActiveNode(ftObj);
                }
                m_ftManager.Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                m_map.ResumeUpdates();
            }
        }

        /// <summary>
        /// A node counts as active exactly when it is, by reference, the last entry of PinnedNodes;
        /// with a null or empty list no node is active.
        /// </summary>
        public static bool IsNodeActive(FeatureNode ftNode)
        {
            List<FeatureNode> ftNodes = m_ftManager.PinnedNodes;
            int iCount = ftNodes == null ? 0 : ftNodes.Count();
            return iCount > 0 && ftNode == ftNodes[iCount - 1];
        }

        /// <summary>
        /// For a point feature, fills arrStdDev from its auto-accuracy fields: index 0 from the 1D
        /// field, 1 from 2D and 2 from 3D, so the array needs at least three entries. Entries
        /// without a matching double value keep what the caller put there, which is why SnapObjects
        /// pre-fills NaN. If several fields share one accuracy type, the last one in field order
        /// wins.
        /// </summary>
        public static void GetAccuracy(IObject ftObj, double[] arrStdDev)
        {
            try
            {
                if (ftObj != null && AppCore.AppUtilities.GetShape(ftObj, null, null).GeometryType == alrinorGeometryType.alrinorGeometryPoint)
                {
                    IFields fields = ((ITable)ftObj.ObjectClass).Fields;
                    int iCount = fields.NumFields;
                    for (int i = 0; i < iCount; ++i)
                    {
                        IAutoAccuracyField autoAccuracyField = cast<IAutoAccuracyField>.obj(fields.GetField(i));
                        object value = autoAccuracyField == null ? null : ftObj.GetValue(i);
                        // The type check is exact, so a value boxed as another numeric type, such
                        // as float, is skipped.
                        if (value != null && value.GetType() == typeof(double))
                        {
                            switch (autoAccuracyField.AccuracyType)
                            {
                                case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType1D:
                                    arrStdDev[0] = (double)value;
                                    break;

                                case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType2D:
                                    arrStdDev[1] = (double)value;
                                    break;

                                case alrinorAutoAccuracyFieldType.alrinorAccuracyFieldType3D:
                                    arrStdDev[2] = (double)value;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the index of the first vertex of ftObj whose X and Y exactly equal those of pt.
        /// Returns -1 for no match, a null object, a geometry that is not a point, polyline or
        /// polygon, or an exception. A point geometry can only give vertex 0, and Z is never
        /// compared.
        /// </summary>
        public static int HitTest(IPoint pt, IObject ftObj)
        {
            int iVertexIndex = -1;
            if (ftObj == null)
            {
                return -1;
            }
            try
            {
                double dBaseX = pt.X;
                double dBaseY = pt.Y;

                IGeometry geometry = AppCore.AppUtilities.GetShape(ftObj, null, null);
                alrinorGeometryType eGeometryType = geometry == null ? alrinorGeometryType.alrinorGeometryUnknown : geometry.GeometryType;
                switch (eGeometryType)
                {
                    case alrinorGeometryType.alrinorGeometryPoint:
                        IPoint ptVertexCoord = (IPoint)geometry;
                        iVertexIndex = (dBaseX == ptVertexCoord.X && dBaseY == ptVertexCoord.Y) ? 0 : -1;
                        break;

                    case alrinorGeometryType.alrinorGeometryPolyline:
                    case alrinorGeometryType.alrinorGeometryPolygon:
                        IPointCollection geometryBase = (IPointCollection)geometry;
                        // The loop ends at the first match; for vertices (0,0), (5,5), (5,5) and
                        // pt at (5,5), the result is 1.
                        for (int i = 0; i < geometryBase.NumPoints && iVertexIndex == -1; ++i)
                        {
                            var curPoint = geometryBase.get_Point(i);
                            iVertexIndex = (dBaseX == curPoint.X && dBaseY == curPoint.Y) ? i : -1;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return iVertexIndex;
        }

        /// <summary>
        /// Null until a verification layer is added to the map, and set back to null when one is
        /// removed.
        /// </summary>
        public static IFeatureLayer PointVerificationLayer
        {
            get { return m_PointVerificationLayer; }
        }

        /// <summary>
        /// Scans the map's top-level layers and returns the first one whose object class equals
        /// ftObj's, or null. Feature objects are matched only against feature layers; other objects
        /// are matched against the virtual layers and then the child layers of CAD drawing layers.
        /// An exception while checking one layer is logged and the scan moves on to the next layer.
        /// </summary>
        public static ILayer GetLayer(IMap map, IObject ftObj)
        {
            try
            {
                int iLayerCount = map.NumLayers;
                IObjectClass ftClass = ftObj.ObjectClass;
                bool bIsFeatureObj = trycast<IFeatureObject>.obj(ftObj);
                for (int iLayerNum = 0; iLayerNum < iLayerCount; ++iLayerNum)
                {
                    try
                    {
                        #region Search SimpleFeatureLayers

                        ILayer currLayer = map.GetLayer(iLayerNum);
                        if (bIsFeatureObj)
                        {
                            IFeatureLayer ftLayer = cast<IFeatureLayer>.obj(currLayer);
                            if (ftLayer != null)
                            {
                                if (ftLayer.FeatureClass.Equals(cast<IFeatureClass>.obj(ftClass)))
                                {
                                    return currLayer;
                                }
                            }
                            // For a feature object, a layer that is not a matching feature layer
                            // is skipped without looking into CAD layers.
                            continue;
                        }

                        #endregion Search SimpleFeatureLayers

                        #region Serach DWGs & DGNs

                        ICadDrawingLayer cdl = cast<ICadDrawingLayer>.obj(currLayer);
                        if (cdl != null)
                        {
                            #region Search VirtuaLayers

                            IEnumLayer virtualLayers = cdl.VirtualLayers;
                            // currLayer is reused for virtual and child layers; it is reassigned
                            // at the top of each outer iteration, so the outer scan is unaffected.
                            while (null != (currLayer = virtualLayers.Next()))
                            {
                                if (((IVirtualCadLayer)currLayer).ObjectClass.Equals(ftClass))
                                {
                                    return currLayer;
                                }
                            }

                            #endregion Search VirtuaLayers

                            #region Serach ChildLayers

                            var compositeLayer = (ICompositeLayer)cdl;
                            for (int iCurrLayerNum = 0; iCurrLayerNum < compositeLayer.NumLayers; ++iCurrLayerNum)
                            {
                                currLayer = compositeLayer.GetLayer(iCurrLayerNum);
                                if (((ICadLayer)currLayer).ObjectClass.Equals(ftClass))
                                {
                                    return currLayer;
                                }
                            }
                        }
                        #endregion Serach ChildLayers
                        #endregion Serach DWGs & DGNs
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Deletes the point verified at given position.
        /// </summary>
        /// <param name="map">Map.</param>
        /// <param name="pt">The geographic point to be matched with already verified point.</param>
        public static void DeleteVerifiedPoint(IMap map, IPoint pt)
        {
            if (pt == null || m_PointVerificationLayer == null)
            {
                return;
            }
            // The cast allows a reference comparison with the ILayer that GetLayer returns.
            ILayer ptVerificationLayer = (global::ALRINOR.Zeno.Map.ILayer)m_PointVerificationLayer;

            // A search distance of 0.0 restricts the search to vertex hits exactly at pt.
            var fc = SearchFeatures(map, pt, 0.0);
            if (fc != null)
            {
                int iFeatures = 0;
                IFeatureObject ft = null;
                IFeatureObject ftSelected = null;
                // Counting stops at two: a deletion happens only when exactly one feature is found
                // at pt and that feature is a point in the verification layer, so a position
                // shared with another object keeps its verified point.
                while (null != (ft = fc.NextFeature()) && iFeatures < 2)
                {
                    ++iFeatures;
                    if (ft.Shape.GeometryType == alrinorGeometryType.alrinorGeometryPoint && ptVerificationLayer == GetLayer(map, ft))
                    {
                        ftSelected = ft;
                    }
                }
                if (iFeatures == 1 && ftSelected != null)
                {
                    ftSelected.Delete();
                }
            }
        }

        /// <summary>
        /// Copies, by field index, the value of each heritable source field to the target, so both
        /// objects need the same field order. On an exception the error is logged, and values
        /// already copied stay set on the target.
        /// </summary>
        public static void TransferValues(IObject ftObjSrc, IObject ftObjTgt)
        {
            try
            {
                IFields fieldsSrc = ((IRow)ftObjSrc).Table.Fields;
                int iCount = fieldsSrc.NumFields;
                for (int i = 0; i < iCount; ++i)
                {
                    IField2 ftField = cast<IField2>.obj(fieldsSrc.GetField(i));
                    if (ftField != null)
                    {
                        if (ftField.IsHeritable())
                        {
                            ftObjTgt.SetValue(i, ftObjSrc.GetValue(i));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Casts the result of the map's vertex-hit search to IFeatureCursor; returns null when the
        /// search or the cast throws.
        /// </summary>
        public static IFeatureCursor SearchFeatures(IMap map, IPoint pt, double dSearchDistance)
        {
            IFeatureCursor fc = null;
            try
            {
                fc = (IFeatureCursor)map.SearchObjects(pt, dSearchDistance, alrinorGeometryHitType.alrinorGeometryHitTypeVertex);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return fc;
        }

        /// <summary>
        /// With no verification layer, returns null without running a search.
        /// </summary>
        public static IFeatureObject SearchVerifiedPoint(IMap map, IPoint pt)
        {
            if (m_PointVerificationLayer != null)
            {
                return SearchVerifiedPoint(map, SearchFeatures(map, pt, 0.0));
            }
            return null;
        }

        /// <summary>
        /// Advances the cursor to the first point feature in the verification layer and returns it,
        /// or null when the cursor runs out. The cursor is consumed up to the match, so a caller
        /// cannot reread it from the start.
        /// </summary>
        public static IFeatureObject SearchVerifiedPoint(IMap map, IFeatureCursor fc)
        {
            IFeatureObject ft = null;
            try
            {
                if (fc != null && m_PointVerificationLayer != null)
                {
                    ILayer ptVerificationLayer = (global::ALRINOR.Zeno.Map.ILayer)m_PointVerificationLayer;
                    while (null != (ft = fc.NextFeature()))
                    {
                        if (ft.Shape.GeometryType == alrinorGeometryType.alrinorGeometryPoint && ptVerificationLayer == GetLayer(map, ft))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return ft;
        }

        /// <summary>
        /// Asks the snap environment for objects near pt, keeps only those with a vertex exactly at
        /// pt, and returns them, or null when none are kept. For each kept feature object, pt's
        /// standard deviations are overwritten with that feature's accuracy values, NaN where a
        /// value is missing, so with several features the last one's values remain. pt must
        /// implement IPositionQuality.
        /// </summary>
        public static List<IObject> SnapObjects(IPoint pt, double dSnapDistance)
        {
            List<IObject> lstSnappedFtObjs = null;
            try
            {
                IObjectCursor snappedObjs = m_snapEnvironment.SnapObjects(pt, dSnapDistance, alrinorGeometryHitType.alrinorGeometryHitTypeVertex);
                if (snappedObjs != null)
                {
                    IObject snappedObj;
                    while (null != (snappedObj = snappedObjs.Next()))
                    {
                        int iVertexIndex = HitTest(pt, snappedObj);
                        if (0 <= iVertexIndex)
                        {
                            if (trycast<IFeatureObject>.obj(snappedObj))
                            {
                                IPositionQuality ptQuality = (IPositionQuality)pt;
                                var arrStdDev = new double[3] { Double.NaN, Double.NaN, Double.NaN };
                                GetAccuracy(snappedObj, arrStdDev);
                                // The 1D accuracy, stored at index 0 by GetAccuracy, becomes
                                // StdDevZ.
                                ptQuality.StdDev3D = arrStdDev[2];
                                ptQuality.StdDev2D = arrStdDev[1];
                                ptQuality.StdDevZ = arrStdDev[0];
                            }

                            if (lstSnappedFtObjs == null)
                            {
                                lstSnappedFtObjs = new List<IObject>();
                            }
                            lstSnappedFtObjs.Add(snappedObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return lstSnappedFtObjs;
        }

        /// <summary>
        /// Queues the work on the main thread and returns false before that work runs. A tap first
        /// dismisses a visible feature tag or feature selector and does nothing else. Otherwise
        /// tapped pins are matched to pinned nodes; a node without features opens a coordinate
        /// dialog, several features or multi-feature editing show the feature tag, and a single
        /// feature opens its context menu. When no pin is selected and the editor is in digitize
        /// mode, the tapped screen point becomes a new position.
        /// </summary>
        private bool OnMapSingleTap(float fx, float fy, IGraphicObjectCursor objCursor)
        {
            MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
            {
                try
                {
                    #region Dismiss FeatureTag/FeatureSelector when Map is tapped

                    if (m_ftTag != null && m_ftTag.IsVisible())
                    {
                        m_ftTag.Hide();
                        return;
                    }

                    if (m_ftSelector != null && m_ftSelector.IsVisible())
                    {
                        m_ftSelector.Hide();
                        return;
                    }

                    #endregion Dismiss FeatureTag/FeatureSelector when Map is tapped

                    #region Try selecting a Pin

                    if (m_ftManager.PinnedNodes != null && objCursor != null)
                    {
                        IGraphicObject currPin;
                        var tappedPinNodes = new List<FeatureNode>();
                        while (null != (currPin = objCursor.NextObject()))
                        {
                            foreach (var curNode in m_ftManager.PinnedNodes)
                            {
                                if (currPin == cast<IGraphicObject>.obj(curNode.Pin))
                                {
                                    tappedPinNodes.Add(curNode);
                                }
                            }
                        }

                        // The previous selection is cleared whenever a cursor is given, so a tap
                        // on empty map leaves no node selected.
                        SelectedNode = null;
                        foreach (var curNode in tappedPinNodes)
                        {
                            // The active node wins over other tapped nodes, and otherwise the
                            // first one tapped is kept; for tapped nodes A and B with B last in
                            // PinnedNodes, A is chosen first and then replaced by B.
                            if (SelectedNode == null || IsNodeActive(curNode))
                            {
                                SelectedNode = curNode;
                            }
                        }

                        IPoint selectedPinPoint = null;
                        if (SelectedNode != null)
                        {
                            m_bModifyNewPoint = false;
                            selectedPinPoint = SelectedNode.Position;
                        }

                        if (selectedPinPoint != null)
                        {
                            m_bFeatureSelected = false;
                            int iSelectedPinX, iSelectedPinY;
                            m_map.FromMapPoint(selectedPinPoint, out iSelectedPinX, out iSelectedPinY);

                            int iFeaturesAtPin = SelectedNode.FeatureItems.Count;
                            if (iFeaturesAtPin == 0)
                            {
                                UnitSettings unitSettings = (UnitSettings)m_app.SystemSettings.Get(UnitSettings.Name);
                                EnterCoordinatesViewModel dlgPointInfo = new EnterCoordinatesViewModel(true, m_app.Map.SpatialReference, m_app.Map.DatumTransformation, unitSettings.UnitOfLength);
                                dlgPointInfo.LoadData(selectedPinPoint);
                                // The position is activated with the edited point only when the
                                // dialog closes with OK.
                                dlgPointInfo.OnClosed += (DialogEvents.OnClosedEventHandler)delegate (DialogViewResult result)
                                {
                                    if (result == DialogViewResult.OK)
                                    {
                                        ActivatePosition(dlgPointInfo.Point, false);
                                    }
                                };
                                Framework.MvxExtensions.ShowDialogViewModel(null, dlgPointInfo);
                            }
                            else if (m_bMultiFeatureEditing || iFeaturesAtPin > 1)
                            {
                                // The pin's screen coordinates, computed above, anchor the feature
                                // tag.
                                ShowFeatureTag(new Point(iSelectedPinX, iSelectedPinY));
                            }
                            else if (iFeaturesAtPin == 1)
                            {
                                ShowContextMenu(SelectedNode.FeatureItems[0].Layer.Name, SelectedNode.FeatureItems[0].Feature);
                            }
                            return;
                        }
                    }
                    if (IsInDigitizeMode())
                    {
                        IPoint pt = null;
                        try
                        {
                            pt = m_map.ToMapPoint((int)fx, (int)fy);
                        }
                        catch (Exception)
                        {
                            // A projection failure is rethrown with a localized message, which the
                            // outer catch then shows as a toast.
                            throw new Exception(Strings.MsgFailedToProjectToTargetCoordinateSystem);
                        }
                        AddPosition(pt);
                    }

                    #endregion Try selecting a Pin
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(() =>
                    {
                        Toast.MakeText(((Android.Views.View)m_app.ActiveView).Context, ex.Message, ToastLength.Long).Show();
                    });
                }
            });
            return false;
        }

        /// <summary>
        /// Does nothing in streaming mode and always returns false. Double-tapping the pin of a
        /// non-active node activates that node, while double-tapping the active node's pin, the
        /// last in the list, opens the position usage dialog on the main thread. The break stops
        /// searching nodes for the current pin, but the cursor continues, so each hit pin is
        /// handled.
        /// </summary>
        private bool OnMapDoubleTap(float fx, float fy, IGraphicObjectCursor objCursor)
        {
            try
            {
                if (IsInStreamingMode())
                {
                    return false;
                }
                #region Change PositionType

                List<FeatureNode> pinnedNodes = m_ftManager.PinnedNodes;
                if (pinnedNodes != null && objCursor != null)
                {
                    IGraphicObject currPin;
                    while (null != (currPin = objCursor.NextObject()))
                    {
                        for (int i = 0; i < pinnedNodes.Count; ++i)
                        {
                            if (currPin == cast<IGraphicObject>.obj(pinnedNodes[i].Pin))
                            {
                                if (i != pinnedNodes.Count - 1)
                                {
                                    ActivateNode(pinnedNodes[i]);
                                }
                                else
                                {
                                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction((() =>
                                    {
                                        try
                                        {
                                            Framework.MvxExtensions.ShowDialogViewModel(null, new PositionUsageTypeDialogViewModel());
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Error(ex);
                                        }
                                    }));
                                }
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns true with objTracker set to this when a pin or vertex is under the press, or in
        /// digitize mode with the Digitizer tracking context. Returns true without a tracker when a
        /// feature gets selected. A positive iMaxPinState ends the gesture with false. With no
        /// pins, or one node without a pin, the pressed point is activated and the Pin context is
        /// set; objTracker is set but the method still returns false.
        /// </summary>
        private bool OnMapLongPress(float x, float y, IGraphicObjectCursor objCursor, out IGraphicObjectTracker objTracker)
        {
            objTracker = null;
            try
            {
                if (m_ftSelector != null && m_ftSelector.IsVisible()) //Dismiss FtSelector
                {
                    m_ftSelector.Hide();
                }

                if (IsInStreamingMode()) //Don't allow editing/adding objects when in streaming mode
                {
                    return false;
                }

                #region Get selected GraphicObject & Pin State

                int iMaxPinState;
                if (PinOrVertexSelected(x, y, objCursor, out iMaxPinState))
                {
                    objTracker = this;
                    return true;
                }
                if (iMaxPinState > 0)
                {
                    return false;
                }
                #endregion

                if (IsInDigitizeMode())
                {
                    objTracker = this;
                    m_eTrackingContext = TrackingContext.Digitizer;

                    return true;
                }

                if (FeatureSelected(x, y))
                {
                    return true;
                }

                // This branch relies on PinnedNodes not being null, unlike the null checks in the
                // tap handlers.
                int iPinCount = m_ftManager.PinnedNodes.Count();
                if (iPinCount == 0 || (iPinCount == 1 && m_ftManager.PinnedNodes[0].Pin == null))
                {
                    objTracker = this;
                    m_eTrackingContext = TrackingContext.Pin;
                    ActivatePosition(m_map.ToMapPoint((int)x, (int)y), false);
                    // Both SelectedNode and m_SelectedNodeBeforeMove are set to the new active
                    // node.
                    m_SelectedNodeBeforeMove = SelectedNode = m_ftManager.ActiveNode;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            return false;
        }

        //Keeps tab on newly added VerificationLayer & stores it to a variable, which can then be looked up for Point Verification.
        private void OnLayerAdded(ILayer lyr)
        {
            if (cast<IPointVerificationLayer>.obj(lyr) != null)
            {
                m_PointVerificationLayer = (IFeatureLayer)lyr;
            }
        }

        /// <summary>
        /// Behaves like OnLayerAdded; the index is not used, and a later verification layer
        /// replaces any layer stored earlier.
        /// </summary>
        private void OnLayerInserted(int index, ILayer lyr)
        {
            if (cast<IPointVerificationLayer>.obj(lyr) != null)
            {
                m_PointVerificationLayer = (IFeatureLayer)lyr;
            }
        }

        private void OnLayerRemoved(ILayer lyr)
        {
            try
            {
                if (lyr == null)
                {
                    return;
                }
                // Removing any verification layer clears the field, whether or not it is the layer
                // stored there.
                if (trycast<IPointVerificationLayer>.obj(lyr))
                {
                    m_PointVerificationLayer = null;
                }

                //Remove all Pins/Vertices in a Layer to be removed
                List<IObject> pinsToRemove = new List<IObject>();
                // Features are collected first and removed afterwards because RemoveFeature
                // deletes empty nodes from PinnedNodes, which would disturb these index loops.
                var pinnedNodes = m_ftManager.PinnedNodes;
                for (int i = 0; i < pinnedNodes.Count; ++i)
                {
                    var currPinFeatures = pinnedNodes[i].FeatureItems;
                    for (int j = 0; j < currPinFeatures.Count; ++j)
                    {
                        if (lyr == currPinFeatures[j].Layer)
                        {
                            pinsToRemove.Add(currPinFeatures[j].Feature);
                        }
                    }
                }
                foreach (var curPin in pinsToRemove)
                {
                    RemoveFeature(curPin, false);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Clears the selection on SelectedNode; with no node selected the exception is logged and
        /// nothing else happens.
        /// </summary>
        public void OnContextMenuClosed(IContextMenu menu)
        {
            try
            {
                SelectedNode.ClearSelection();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Blocked in streaming mode with an info message. Looks up ftObj in SelectedNode, makes
        /// its item SelectedItem, and opens the class selection with ChangeFeatureClass as the
        /// close handler. If the feature is not found, the thrown exception is logged and no dialog
        /// opens.
        /// </summary>
        private void OnNotAMenuSelected(IObject ftObj)
        {
            try
            {
                if (IsInStreamingMode())
                {
                    ZenoApp.ShowInfo(Strings.ConfirmChangeFeatureTitle, Strings.FunctionalityNotAvailableInStreaming);
                    return;
                }
                FeatureItem ftVertex = null;
                if (SelectedNode.FindFeature(ftObj, out ftVertex) < 0)
                {
                    throw new Exception("PinnedVertex for this feature not found.");
                }
                SelectedItem = ftVertex;

                SelectFeatureClass(new DialogEvents.OnClosedEventHandler(ChangeFeatureClass));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// As an async void handler it catches the awaited activation's exceptions itself. Only
        /// after activation completes is the activation type set to Manual and the listeners
        /// notified, in that order.
        /// </summary>
        private async void OnActivateFeatureMenuSelected(IObject ftObj)
        {
            try
            {
                await m_ftManager.ActivateFeature(ftObj, -1);
                PositionActivationType = PositionActivationType.Manual;

                InvokeOnActivePositionChanged();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
