/*
 * Ends a map drag in the editor and keeps vertex graphics in step with feature geometry.
 * OnTrackingStopped reads the shared tracking fields (context, tracked graphic, moved flag, node
 * selected before the move) and commits the result in one of three ways: as a new digitized
 * position, as a re-pinned node, or as a moved vertex written back to the feature and its
 * survey-point link. It then clears those fields. FeatureItem.UpdateVertexPreview creates or moves
 * one map graphic per node, skipping moves below a configured projected tolerance, and Forward
 * does the geographic-to-projected step. DeleteVertex removes the selected vertex and reactivates
 * a node, while ContextMenuItem and PanGesture are small menu and gesture holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.AppCore;
using Android.Graphics;
using ALRINOR.Zeno.Utilities;
using System.Xml.XPath;
using System.ComponentModel;
using Android.Text;

namespace ALRINOR.Zeno.ZenoMobile
{
	partial class Editor : IEditor
	{
        /// <summary>
        /// Display state of a vertex graphic, turned into a z-index and symbol by
        /// GetVertexImageIndex and GetVertexImageSymbol.
        /// </summary>
        internal enum VertexState
		{
			Normal = 0,
			Active = 1,
			Inactive = 2,
			Moving = 3
		}

		/// <summary>
		/// Selects which branch of OnTrackingStopped handles the tracked object once a move ends.
		/// </summary>
		internal enum TrackingContext
		{
			/// <summary>
			/// Positions are merged with current position
			/// </summary>
			Pin,

			/// <summary>
			/// The selected node's vertex was dragged; the new position is written into every
			/// feature sharing that vertex.
			/// </summary>
			Vertex,

			/// <summary>
			/// Positions are collected in a feature
			/// </summary>
			Digitizer,

			/// <summary>
			/// Map and None have no branch in OnTrackingStopped, so for them a drag end only resets
			/// the tracking fields and resumes map updates.
			/// </summary>
			Map,

			None
		}

		internal partial class FeatureItem 
		{
			/// <summary>
			/// Logger named after the declaring type, FeatureItem.
			/// </summary>
			private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

			/// <summary>
			/// Expects pts to hold at least as many points as m_lstNodes, because node i is paired
			/// with point i. Exceptions are logged, and nodes after the failing one are left as
			/// they were.
			/// </summary>
			private void UpdateVertexPreview(IPointCollection pts)
			{
				try
				{
					if (m_lstNodes != null)
					{
						// Every node is drawn in the Normal state here, so the image index and
						// symbol are looked up once before the loop.
						int iImageIndex = GetVertexImageIndex(VertexState.Normal);
						ISymbol symbol  = GetVertexImageSymbol(VertexState.Normal);

						for (int iPoint = 0; iPoint < m_lstNodes.Count; iPoint++)
						{
							IPoint ptVertex = pts.get_Point(iPoint);
							FeatureNode ftNode = m_lstNodes[iPoint];
							if (ftNode.Vertex == null)
							{
								// A node without a graphic gets one at its point, and the graphic
								// is added to the map once; later calls only update it.
								ftNode.Vertex = new SimpleGraphicObjectClass();

								ftNode.Vertex.Shape = ptVertex;
								ftNode.Vertex.ZIndex = iImageIndex;
								ftNode.Vertex.Symbol = symbol;

								m_map.AddObject(ftNode.Vertex);
							}
							else
							{
								bool bUpdatePosition = true;
                                // MaxValue means "no tolerance measured", so the tolerance test
                                // below passes whenever the position is to be updated.
                                double xEpsilon = double.MaxValue;
                                double yEpsilon = double.MaxValue;
								IPoint ptNodeVertex = cast<IPoint>.obj(ftNode.Vertex.Shape);
								// With a zero tolerance the coordinate comparison is skipped and
								// the graphic is always moved.
								if (ptNodeVertex != null && SurveyData.Params.UpdatingVertexToleranceForMap != 0)
								{
									alrinorPointType ptTypeVertex;
									double xVertexCurrent, yVertexCurrent, zVertexCurrent; 
									ptVertex.GetCoordinates(out xVertexCurrent, out yVertexCurrent, out zVertexCurrent, out ptTypeVertex);
									
									double xNodeVertex, yNodeVertex, zNodeVertex;
									ptNodeVertex.GetCoordinates(out xNodeVertex, out yNodeVertex, out zNodeVertex, out ptTypeVertex);


                                    // The coordinates are taken as geographic. Projecting the
                                    // corner of the larger and the corner of the smaller values
                                    // gives the move's extent in projected units; for example, a
                                    // projected max of (500012, 5500003) and min of (500010,
                                    // 5500003) yields epsilons 2 and 0.
                                    var alrinorSu = cast<IProjectedCoordinateSystem>.obj(GetSpatialReferenceFromLayer());
                                    // Without a projected system on the layer, the epsilons stay
                                    // at MaxValue and any coordinate change moves the graphic.
                                    if (alrinorSu != null)
                                    {
                                        Forward(alrinorSu, Math.Max(xVertexCurrent, xNodeVertex), Math.Max(yVertexCurrent, yNodeVertex), out xEpsilon, out yEpsilon);
                                        Forward(alrinorSu, Math.Min(xVertexCurrent, xNodeVertex), Math.Min(yVertexCurrent, yNodeVertex), out var minX, out var minY);
                                        xEpsilon -= minX;
                                        yEpsilon -= minY;
                                    }
                                    // Exact equality; only x and y count, so a change in z alone
                                    // does not move the graphic.
                                    bUpdatePosition = xVertexCurrent != xNodeVertex || yVertexCurrent != yNodeVertex;
								}
						
								if (bUpdatePosition)
								{
                                    // The graphic moves only if the extent on either axis is
                                    // larger than the tolerance, which keeps small jitter from
                                    // redrawing the vertex.
                                    if (Math.Abs(xEpsilon) > (double)SurveyData.Params.UpdatingVertexToleranceForMap ||
                                        Math.Abs(yEpsilon) > (double)SurveyData.Params.UpdatingVertexToleranceForMap)
                                    {
                                        ftNode.Vertex.Shape = ptVertex;
                                    }  
								}

								// Reference comparison; z-index and symbol are reassigned together
								// so they always match the Normal state.
								if (ftNode.Vertex.Symbol != symbol)
								{
									ftNode.Vertex.ZIndex = iImageIndex;
									ftNode.Vertex.Symbol = symbol;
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

			#region AccessDatabase
			/// <summary>
			/// Tries feature layer, then CAD layer, then virtual CAD layer, and returns null if
			/// Layer is none of these.
			/// </summary>
			private IObjectClass	GetObjectClass()
			{
				IFeatureLayer ftLayer = cast<IFeatureLayer>.obj(Layer);
				if (ftLayer != null)
				{
					return (IObjectClass)ftLayer.FeatureClass;
				}
				else
				{
					ICadLayer cadLayer = cast<ICadLayer>.obj(Layer);
					if (cadLayer != null)
					{
						return cadLayer.ObjectClass;
					}
					else
					{
						IVirtualCadLayer vCadLayer = cast<IVirtualCadLayer>.obj(Layer);
						if (vCadLayer != null)
						{
							return vCadLayer.ObjectClass;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Same layer order as GetObjectClass. A feature layer's reference comes from its
			/// feature class, a CAD layer's from its workspace, and null is returned for any other
			/// layer.
			/// </summary>
			private ISpatialReference GetSpatialReferenceFromLayer()
			{
				IFeatureLayer ftLayer = cast<IFeatureLayer>.obj(Layer);
				if (ftLayer != null)
				{
					return (cast<IGeoDataset>.obj(ftLayer.FeatureClass)).SpatialReference;
				}
				else
				{
					ICadLayer cadLayer = cast<ICadLayer>.obj(Layer);
					if (cadLayer != null)
					{
						return (cast<IGeoDataset>.obj(cadLayer.Workspace)).SpatialReference;
					}
					else
					{
						IVirtualCadLayer vCadLayer = cast<IVirtualCadLayer>.obj(Layer);
						if (vCadLayer != null)
						{
							return (cast<IGeoDataset>.obj(vCadLayer.Workspace)).SpatialReference;
						}
					}
				}
				return null;
            }
			#endregion
		}

        internal class PanGesture : IPanGesture
        {
            #region IPanGesture Implementation
            /// <summary>
            /// Returns true for every pan and ignores both deltas.
            /// </summary>
            public bool OnPan(float deltaX, float deltaY)
            {
                return true;
            }
            #endregion
        }

		internal class ContextMenuItem : IContextMenuItem
		{
			#region Construcion
			/// <summary>
			/// The image is not part of construction and stays null until Image is set; the text
			/// color starts as white.
			/// </summary>
			public ContextMenuItem(string strText, IObject ftObj, OnClickHandler dlgHandler, bool bIsClickable = true, Android.Graphics.Color[] arrBackgroundColors = null)
			{
				m_ftObj = ftObj;
				m_strText = strText;
				m_bIsClickable = bIsClickable;
				m_dlgOnClickHander = dlgHandler;
				m_arrBackgroundColors = arrBackgroundColors;
			}

			private string					m_strText;
			private Bitmap					m_bmpImage;
			private IObject					m_ftObj;
			private bool					m_bIsClickable = true;
			private Android.Graphics.Color	m_TextColor = Android.Graphics.Color.White;
			private Android.Graphics.Color[] m_arrBackgroundColors;
			private IContextMenu            m_SubMenu;
			#endregion

			#region Event Handling
			public delegate void OnClickHandler(ALRINOR.Zeno.GeoDatabase.IObject ftObj);
			private OnClickHandler			m_dlgOnClickHander;
			#endregion

			#region IContextMenuItem Implementation
			public string	Text 
			{ 
				get { return m_strText; }
				set { m_strText = value; }
			}
			public Bitmap	Image 
			{ 
				get { return m_bmpImage; }
				set { m_bmpImage = value; }
			}
			public Android.Graphics.Color TextColor 
			{ 
				get { return m_TextColor; }
				set { m_TextColor = value; }
			}
			public Android.Graphics.Color[] BackgroundColors 
			{ 
				get { return m_arrBackgroundColors; }
				set { m_arrBackgroundColors = value; }
			}
			public IContextMenu SubMenu 
			{ 
				get { return m_SubMenu; }
				set { m_SubMenu = value; }
			}
			/// <summary>
			/// Passes the object given at construction to the handler. Without a handler nothing
			/// happens, and an exception from the handler is logged, not rethrown.
			/// </summary>
			public void		OnClick()
			{
				try
				{
					if (m_dlgOnClickHander != null)
					{
						m_dlgOnClickHander(m_ftObj);
					}
				}
				catch (Exception e)
				{
					log.Error(e);
				}
			}

			public bool		IsClickable()				{ return m_bIsClickable; }
			#endregion
		}

		#region Position table
		/// <summary>
		/// async void, so all errors are caught and logged here rather than reaching a caller.
		/// </summary>
		private async void DeleteVertex(IObject ftObj)
		{
            try
            {
                // In streaming mode only an info message is shown and nothing is changed.
                if (IsInStreamingMode())
                {
                    ZenoApp.ShowInfo(Strings.ConfirmDeleteVertexTitle, Strings.FunctionalityNotAvailableInStreaming);
                    return;
                }

					// The position is read before the vertex is deleted, and only when a
					// verification layer exists; otherwise null goes to DeleteVerifiedPoint.
					IPoint ptRemove = (m_PointVerificationLayer == null) ? null : SelectedNode.Position;
                    
                    SelectedNode.DeleteVertex();
					DeleteVerifiedPoint(m_map, ptRemove);
					SelectedNode.RemovePin();
					// The pinned list is matched by reference, and a node not in it is simply not
					// removed.
					int iRemovedNodeIndex = m_ftManager.PinnedNodes.FindIndex(node=>node == this.SelectedNode);
					if(iRemovedNodeIndex >= 0)
					{
						m_ftManager.PinnedNodes.RemoveAt(iRemovedNodeIndex);
					}
					// With no feature left on the node a fresh active node is created for ftObj;
					// otherwise the first feature's active node becomes active.
					if (SelectedNode.FeatureItems.Count == 0)
					{
						m_ftManager.CreateActiveNode(ftObj);
					}
					else
					{
						ActivateNode(SelectedNode.FeatureItems[0].ActiveNode);
					}
                    // Saved before listeners are told the active position changed, so they see the
                    // stored state.
                    m_ftManager.Save();

                    InvokeOnActivePositionChanged();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }
		#endregion

		#region Geometries Table
		/// <summary>
		/// Finishes a drag by the current tracking context. Map updates are suspended throughout,
		/// and the finally block always clears the tracking state and resumes updates, even if an
		/// error occurs.
		/// </summary>
		/// <summary>
		/// Projects a geographic position into the projected coordinate system.
		/// </summary>
		private static void Forward(IProjectedCoordinateSystem crdSys, double x, double y, out double xProjected, out double yProjected)
		{
			// The point starts in the geographic system that belongs to crdSys, so x and y must be
			// geographic coordinates of that system.
			IPoint pt = new PointClass();
			pt.SpatialReference = (ISpatialReference)crdSys.GeographicCoordinateSystem;
			pt.SetCoordinates(alrinorPointType.alrinorPointTypeGeographic, x, y);
			pt.Project(alrinorPointType.alrinorPointTypeProjected, (ISpatialReference)crdSys);
			xProjected = pt.X;
			yProjected = pt.Y;
		}

		/// <summary>
		/// Suspends map updates for the whole commit; the outer finally always resumes them and
		/// resets the tracking fields, so the next drag starts clean even after an error.
		/// </summary>
		public async void OnTrackingStopped()
		{
			try
			{
				m_map.SuspendUpdates();

				switch (m_eTrackingContext)
				{
					case TrackingContext.Digitizer:
                    {
                        // Stays true if nothing moved or if AddPosition throws. In those cases the
                        // finally block redraws the feature previews instead of a new position
                        // being added.
                        bool bAddPosition = true;
                        try
                        {
                            if (m_bObjMoved)
                            {
                                bAddPosition = true;

                                IPoint ptTracked = (IPoint)cast<ISimpleGraphicObject>.obj(m_gObjTracked).Shape;
                                if (m_ftManager.ActiveNode != null)
                                {
                                    double xTracked = ptTracked.X;
                                    double yTracked = ptTracked.Y;

                                    List<FeatureItem> lstItems = m_ftManager.ActiveNode.FeatureItems;
                                    // For each feature of the active node, the tracked point is
                                    // compared exactly with the vertex at ActiveIndex and with its
                                    // neighbour on the insert side; a match with either means the
                                    // position already exists.
                                    for (int iItem = 0; iItem < lstItems.Count && bAddPosition; iItem++)
                                    {
                                        FeatureItem item = lstItems[iItem];
                                        IGeometry geometry = AppCore.AppUtilities.GetShape(item.Feature, null, null);
                                        IPointCollection pts = cast<IPointCollection>.obj(geometry);
                                        if (pts != null && pts.NumPoints != 0)
                                        {
                                            int iNextPointIndex = item.ActiveIndex;
                                            IPoint nextPoint = pts.get_Point(iNextPointIndex);
                                            if (xTracked == nextPoint.X && yTracked == nextPoint.Y)
                                            {
                                                bAddPosition = false;
                                            }
                                            else
                                            {
                                                // InsertBefore looks at the previous vertex,
                                                // otherwise the next one.
                                                iNextPointIndex = item.InsertBefore ? iNextPointIndex - 1 : iNextPointIndex + 1;
                                                if (iNextPointIndex < 0 || iNextPointIndex >= pts.NumPoints)
                                                {
                                                    // A polyline has no neighbour past its ends, so that
                                                    // item is skipped. A polygon wraps around: with 4
                                                    // points, index -1 becomes 3 and index 4 becomes 0.
                                                    if (geometry.GeometryType == alrinorGeometryType.alrinorGeometryPolyline)
                                                    {
                                                        continue;
                                                    }
                                                    if (iNextPointIndex < 0)
                                                    {
                                                        iNextPointIndex = pts.NumPoints - 1;
                                                    }
                                                    else if (iNextPointIndex >= pts.NumPoints)
                                                    {
                                                        iNextPointIndex = 0;
                                                    }
                                                }
                                                nextPoint = pts.get_Point(iNextPointIndex);
                                                if (xTracked == nextPoint.X && yTracked == nextPoint.Y)
                                                {
                                                    bAddPosition = false;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (bAddPosition)
                                {
                                    AddPosition(ptTracked);
                                    // Cleared so that the finally block does not redraw previews
                                    // after a successful add.
                                    bAddPosition = false;
                                }
                            }
                        }
                        finally
                        {
                            // The tracking graphic is removed in every case, including when
                            // AddPosition throws; a press that never moved has none.
                            if (m_gObjTracked != null)
                                m_map.RemoveObject(m_gObjTracked);

                            if (bAddPosition)
                            {
                                FeatureNode node = m_ftManager.ActiveNode;
                                if (node != null)
                                {
                                    foreach (FeatureItem item in node.FeatureItems)
                                    {
                                        item.UpdateFeaturePreview(null, VertexState.Active);
                                    }
                                }
                            }
                        }
                    }
						break;
					
                    case TrackingContext.Pin:
						// With no node selected after the drop, the tracked point is activated as
						// a new position.
						if (this.SelectedNode == null)
						{
							ActivatePosition((IPoint)cast<ISimpleGraphicObject>.obj(m_gObjTracked).Shape, false);
						}
						else if(this.SelectedNode == m_SelectedNodeBeforeMove)
						{
							m_ftManager.ActiveNode.UpdatePin(false);
						}
						else
						{
							// Dropped on another node: both pins are removed, each feature of the
							// target node is activated at the vertex hit by the drop point, and
							// the target becomes the manually activated selection.
							this.SelectedNode.ClearSelection();
							
							IPoint ptNew = (IPoint)cast<ISimpleGraphicObject>.obj(m_gObjTracked).Shape;
							if (this.SelectedNode != null)
							{
								this.SelectedNode.RemovePin();
							}
							if (m_SelectedNodeBeforeMove != null)
							{
								m_SelectedNodeBeforeMove.RemovePin();
							}
							foreach (FeatureItem item in this.SelectedNode.FeatureItems)
							{
								// Awaited one at a time, so the features are activated in list
								// order before the save.
								await m_ftManager.ActivateFeature(item.Feature, HitTest(ptNew, item.Feature));
							}
							m_ftManager.Save();

							this.SelectedNode = m_ftManager.ActiveNode;
							this.PositionActivationType = PositionActivationType.Manual;
							InvokeOnActivePositionChanged();
						}
						break;

					case TrackingContext.Vertex:
                    {
                        // Set before the try so the finally block can choose the right vertex
                        // styling even when the loop throws.
                        bool isPinNodePointOnly = false;
                        bool bUpdateToPinNodeNeeded = false;
                        int iFeatureToRemove = -1;
                        try
                        {
                            int iFeature, iFeatureCount = SelectedNode.FeatureItems.Count;

                            isPinNodePointOnly = SelectedNode.ContainsPointFeaturesOnly();

                            for (iFeature = 0; iFeature < iFeatureCount; iFeature++)
                            {
                                FeatureItem item = SelectedNode.FeatureItems[iFeature];
                                // A pin refresh is needed for a point-only node, or when this
                                // feature's active node is the dragged one and the feature is not
                                // a point.
                                if (isPinNodePointOnly || (item.ActiveNode == SelectedNode &&
                                    AppCore.AppUtilities.GetShapeType(item.Feature.ObjectClass) != alrinorGeometryType.alrinorGeometryPoint))
                                {
                                    bUpdateToPinNodeNeeded = true;
                                }

                                // Matched by reference to the dragged graphic; the index is also
                                // the vertex index in the feature's point collection.
                                int index = item.Nodes.FindIndex(node => node.Vertex == SelectedNode.Vertex);
                                if (index >= 0)
                                {
                                    double x, y, z;
                                    alrinorPointType pointType;
                                    IPoint positionForMatchingNode = (IPoint)SelectedNode.Vertex.Shape;
                                    positionForMatchingNode.GetCoordinates(out x, out y, out z, out pointType);
                                    // A missing z is stored as 0 so NaN is not written into the
                                    // feature geometry.
                                    if (double.IsNaN(z))
                                        z = 0;

                                    IPositionQuality posQuality = (IPositionQuality)positionForMatchingNode;
                                    SelectedNode.SetAccuracy(posQuality.StdDevZ, posQuality.StdDev2D, posQuality.StdDev3D);

                                    IGeometry shape = AppCore.AppUtilities.GetShape(item.Feature, null, null);
                                    alrinorGeometryType type = shape.GeometryType;
                                    switch (type)
                                    {
                                        case alrinorGeometryType.alrinorGeometryPoint:
                                            IPoint pt = (IPoint)shape;
                                            // After a real move the feature takes the graphic's
                                            // coordinates; without a move the graphic is put back
                                            // onto the feature's stored point.
                                            if (m_bObjMoved)
                                            {
                                                pt.SetCoordinates(pt.Type, x, y, z);
                                            }
                                            else
                                            {
                                                pt.GetCoordinates(out x, out y, out z, out pointType);
                                                positionForMatchingNode.SetCoordinates(positionForMatchingNode.Type, x, y, z);
                                                SelectedNode.Vertex.Shape = positionForMatchingNode;
                                            }
                                            break;
                                        case alrinorGeometryType.alrinorGeometryPolygon:
                                        case alrinorGeometryType.alrinorGeometryPolyline:
                                            IPointCollection pointCollection = (IPointCollection)shape;
                                            IPoint vertex = pointCollection.get_Point(index);
                                            if (m_bObjMoved)
                                            {
                                                vertex.SetCoordinates(vertex.Type, x, y, z);
                                                pointCollection.UpdatePoint(index, vertex);
                                            }
                                            else
                                            {
                                                vertex.GetCoordinates(out x, out y, out z, out pointType);
                                                positionForMatchingNode.SetCoordinates(positionForMatchingNode.Type, x, y, z);
                                                SelectedNode.Vertex.Shape = positionForMatchingNode;
                                            }
                                            break;
                                        default:
                                            // Other geometry types are skipped, and no link or
                                            // save step runs for them.
                                            continue;
                                    }
                                    // Without a move only the first matching feature restores the
                                    // graphic, and the loop stops there.
                                    if (!m_bObjMoved)
                                    {
                                        break;
                                    }
                                    // Only the index is recorded here; the item leaves
                                    // FeatureItems after the loop so the cached count and indices
                                    // stay valid. If several match, only the last is removed from
                                    // the list.
                                    if (item.IsVerifiedPointFeature())
                                    {
                                        //we should remove the point and remove whole feature
                                        iFeatureToRemove = iFeature;
                                        item.Feature.Delete();
                                    }
                                    else
                                    {//in other case we are just change link/geometry

                                        int linkedSurveyPointId = 0;
                                        IFeatureObject linkedFeature = null;
                                        // Searches features at the new position and takes the
                                        // survey-point id linked to the first one whose vertex is
                                        // hit; 0 means no linked point was found.
                                        IFeatureCursor cursor = SearchFeatures(Map, positionForMatchingNode, 0);
                                        if (cursor != null)
                                        {
                                            while ((linkedFeature = cursor.NextFeature()) != null && linkedSurveyPointId == 0)
                                            {
                                                int indexLinkedVertex = HitTest(positionForMatchingNode, linkedFeature);
                                                if (indexLinkedVertex >= 0)
                                                    linkedSurveyPointId = m_app.Project.StorageSystem.GetLinkedSurveyPointId(linkedFeature, indexLinkedVertex);
                                            }

                                        }
                                        // With no linked point found the vertex link is dropped;
                                        // otherwise it is pointed at the found survey point.
                                        if (linkedSurveyPointId == 0)
                                        {
                                            m_app.Project.StorageSystem.RemoveSurveyPointLink(item.Feature, index, false);
                                        }
                                        else
                                        {
                                            m_app.Project.StorageSystem.UpdateSurveyPointLink(item.Feature, index, linkedSurveyPointId);
                                        }

                                        // Shape and links are saved per feature as each one is
                                        // handled.
                                        AppCore.AppUtilities.SetShape(item.Feature, shape);
                                        item.Feature.Save();
                                    }
                                }
                            }
                            if (iFeatureToRemove >= 0)
                            {
                                SelectedNode.FeatureItems.RemoveAt(iFeatureToRemove);
                            }
                            // Runs after any item removal, so the merge sees the final feature
                            // list.
                            m_ftManager.MergeNodes(SelectedNode);
                            if (bUpdateToPinNodeNeeded)
                            {
                                SelectedNode.UpdatePin(false);
                                InvokeOnActivePositionChanged();
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                        finally
                        {
                            // A point-only node loses its vertex symbol; any other node is
                            // restyled as Active or Normal according to whether it is active.
                            if (isPinNodePointOnly)
                            {
                                SelectedNode.RemoveVertexSymbol();
                            }
                            else
                            {
                                VertexState eState = Editor.IsNodeActive(SelectedNode) ? VertexState.Active : VertexState.Normal;
                                SelectedNode.Vertex.ZIndex = Editor.GetVertexImageIndex(eState);
                                SelectedNode.Vertex.Symbol = Editor.GetVertexImageSymbol(eState);
                            }
                        }
                    }
						break;
				}

            }
            catch (Exception e)
            {
				log.Error(e);
            }
			finally
			{
				// Resetting these fields lets the next drag start without stale state, and
				// ResumeUpdates pairs with the SuspendUpdates at the start.
				m_bObjMoved = false;
				m_gObjTracked = null;
				m_ptTrackingStart = null;
				m_SelectedNodeBeforeMove = null;
				m_map.ResumeUpdates();
			}
        }
		#endregion
	}
}
