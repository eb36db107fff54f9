/*
 * Adds and moves vertices of the feature being edited, and draws the map graphics that preview the
 * edit. AddPosition and UpdatePosition change the point, polyline or polygon shape at
 * m_nActiveIndex, keep m_lstNodes in step with the shape's vertices, save the object and record a
 * survey point link. UpdateFeaturePreview builds a polyline copy of the shape, an optional
 * triangle to the current position and, through UpdateActiveSegment, a line for the active
 * segment. Each graphic lives in one m_gobj field, and the Remove methods clear it. The preview
 * methods wrap their map changes in SuspendUpdates and ResumeUpdates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.ZenoMobile
{
	partial class Editor
	{
		#region FeatureItem class

		internal partial class FeatureItem
		{
			#region Public methods

			/// <summary>
			/// Adds pt as a new vertex next to the active index and ties ftNode to it. The inserted
			/// node takes the same position in m_lstNodes that pt takes in the shape, so the node
			/// list and the vertex list stay aligned.
			/// </summary>
			public void AddPosition(IPoint pt, FeatureNode ftNode, int nSurveyPtId)
			{
				// The height is normalised before any branch stores the point, so stored vertices
				// follow the layer's Z rule.
				pt = ManageHeightValue(pt);
				IObject ftFeature = null;
				// The branch follows the layer's shape type. Envelope and unknown types return
				// without saving, without registering the node and without a link.
				alrinorGeometryType eType = this.GetShapeTypeFromLayer();
				switch (eType)
				{
					default:
						return;
					case alrinorGeometryType.alrinorGeometryPoint:
						// A point layer gets a new object on every call, and that object replaces
						// Feature. The node is appended and the active index is reset to 0.
						this.Feature = ftFeature = this.CreateObject();
						AppCore.AppUtilities.SetShape(ftFeature, pt);
						this.m_lstNodes.Add(ftNode);
						this.m_nActiveIndex = 0;
						break;
					case alrinorGeometryType.alrinorGeometryPolyline:
					case alrinorGeometryType.alrinorGeometryPolygon:
						// A line or polygon feature is created on the first call and reused
						// afterwards.
						if (this.Feature == null)
							this.Feature = this.CreateObject();
						ftFeature = this.Feature;
						IPointCollection ptcollShape = cast<IPointCollection>.obj(AppCore.AppUtilities.GetShape(ftFeature, null, null));
						// An object without a shape gets an empty polyline or polygon that carries
						// the layer's spatial reference.
						if (ptcollShape == null)
						{
							ptcollShape = (eType == alrinorGeometryType.alrinorGeometryPolyline) ?
								(IPointCollection)new PolylineClass() : (IPointCollection)new PolygonClass();
							IGeometry geom = cast<IGeometry>.obj(ptcollShape);
							geom.SpatialReference = this.GetSpatialReferenceFromLayer();
							AppCore.AppUtilities.SetShape(ftFeature, geom);
						}

						if (ptcollShape.NumPoints == 0)
						{
							ptcollShape.AddPoint(pt);
							this.m_nActiveIndex = 0;
						}
						else if (ptcollShape.NumPoints == 2) //geometry that was potentially boundary converted
						{
							// Two coincident points mean the shape is really a single point. The
							// copy is dropped so the new point becomes the second vertex.
							IPoint pt0 = ptcollShape.get_Point(0);
							IPoint pt1 = ptcollShape.get_Point(1);
							if (((object)pt0 == (object)pt1) ||
								(pt0.X == pt1.X && pt0.Y == pt1.Y && pt0.Z == pt1.Z))
							{
								ptcollShape.RemovePoint(1, out pt1);
								this.m_nActiveIndex = 0;
							}
						}
						// Finds the part that holds the active vertex and the overall indexes of
						// that part's first and last points.
						int nPartIndex, nStartPt, nEndPt;
						GetGeometryPartInfo(cast<IGeometry>.obj(ptcollShape),
							this.m_nActiveIndex, out nPartIndex, out nStartPt, out nEndPt);
						// The active vertex is the last point of its part, so pt is appended to
						// that part. For example, with a 3-point part (0..2) and active index 2,
						// pt becomes index 3 and the node is added at 3.
						if (this.m_nActiveIndex >= nEndPt)
						{
							int nActNdx = this.m_nActiveIndex + 1;
							(cast<IPointCollection>.obj((cast<IGeometryCollection>.obj(ptcollShape)).get_Geometry(nPartIndex))).AddPoint(pt);
							if (nActNdx >= this.m_lstNodes.Count())
								this.m_lstNodes.Add(ftNode);
							else
								this.m_lstNodes.Insert(nActNdx, ftNode);
						}
						else
						{
							// Inserting before puts pt at the active index itself. Inserting after
							// puts it at active+1. For example, with active index 1 and
							// InsertBefore false, pt lands at 2.
							int nActNdx = this.InsertBefore ?
								this.m_nActiveIndex : this.m_nActiveIndex + 1;
							ptcollShape.InsertPoint(nActNdx, pt);
							this.m_lstNodes.Insert(nActNdx, ftNode);
						}
						AppCore.AppUtilities.SetShape(ftFeature, cast<IGeometry>.obj(ptcollShape));
						// When inserting after, the active index moves onto the new vertex, as in
						// the 1 to 2 example above. It is never moved past the last node.
						if (!this.InsertBefore &&
							(this.m_nActiveIndex < (this.m_lstNodes.Count - 1)))
							this.m_nActiveIndex++;
						break;
					case alrinorGeometryType.alrinorGeometryEnvelope:
						return;
				}
				if (ftFeature != null)
				{
					try
					{
						// Metadata is set before each save. Any failure is logged and rethrown as
						// a generic message, which discards the original exception type.
						this.SetMetaDataValues();
						(ftFeature as IObject).Save();
					}
                    catch (Exception err)
					{
						log.Error(err);
						throw new Exception(Strings.MsgFeatureNotSaved);
					}
				}
				// The item is registered with the node only once, even when the same node receives
				// several positions.
				if (ftNode.FeatureItems.Find(x => x == this) == null)		//signal to the node the association
					ftNode.FeatureItems.Add(this);
				// A survey point id of 0 means no link is recorded. Otherwise the link points at
				// the active index, which by now refers to the new vertex.
				if (nSurveyPtId != 0)
					this.m_edt.m_app.Project.StorageSystem.InsertSurveyPointLink(this.Feature, this.m_nActiveIndex, nSurveyPtId, true);
			}

			/// <summary>
			/// Moves the active vertex, or the whole point feature, to pt. The call does nothing
			/// when there is no feature yet.
			/// </summary>
			public void UpdatePosition(IPoint pt, int nSurveyPtId)
			{
				IObject ftFeature = this.Feature;
				if (ftFeature == null)
					return;

				pt = ManageHeightValue(pt);

				IGeometry geom = AppCore.AppUtilities.GetShape(ftFeature, null, null);
				// The type is taken from the stored geometry rather than from the layer. Types
				// other than point, polyline and polygon leave the shape unchanged but still save
				// it.
				alrinorGeometryType eType = geom.GeometryType;
				switch (eType)
				{
					case alrinorGeometryType.alrinorGeometryPoint:
						AppCore.AppUtilities.SetShape(ftFeature, pt);
						break;
					case alrinorGeometryType.alrinorGeometryPolyline:
					case alrinorGeometryType.alrinorGeometryPolygon:
						// bNothing stays true unless the degenerate two-point case below has
						// already moved the shape.
						bool bNothing = true;
						IPointCollection ptcollShape = cast<IPointCollection>.obj(geom);
						if ((ptcollShape == null) || (ptcollShape.NumPoints == 0))
							throw new Exception("Could not update active vertex. Shape is empty.");
						if (ptcollShape.NumPoints == 2)
						{
							IPoint pt0 = ptcollShape.get_Point(0);
							IPoint pt1 = ptcollShape.get_Point(1);
							// A two-point shape with coincident points is a single position, so
							// both copies move together and remain coincident.
							if ((pt0 == pt1) ||
								((pt0.X == pt1.X) && (pt0.Y == pt1.Y) && (pt0.Z == pt1.Z)))
							{
								bNothing = false;
								ptcollShape.UpdatePoint(0, pt);
								ptcollShape.UpdatePoint(1, pt);
							}
						}
						if (bNothing)
						{
							// The active index must address an existing vertex. Otherwise the
							// update throws before anything is saved.
							if ((this.m_nActiveIndex < 0) || (this.m_nActiveIndex >= ptcollShape.NumPoints))
								throw new Exception("Could not update active vertex. Active index is invalid.");
							ptcollShape.UpdatePoint(this.m_nActiveIndex, pt);
						}
						AppCore.AppUtilities.SetShape(ftFeature, cast<IGeometry>.obj(ptcollShape));
						break;
				}
				if (ftFeature != null)
				{
					try
					{
						this.SetMetaDataValues();
						(ftFeature as IObject).Save();
					}
					catch (Exception err)
					{
						log.Error(err);
						throw new Exception(Strings.MsgFeatureNotSaved);
					}
				}
				// Unlike AddPosition, the link update runs for every nSurveyPtId, including 0.
				this.m_edt.m_app.Project.StorageSystem.UpdateSurveyPointLink(this.Feature, this.m_nActiveIndex, nSurveyPtId);
			}

			/// <summary>
			/// Removes only the selection graphic. Map errors are logged and not rethrown.
			/// </summary>
			public void ClearSelection()
			{
				try
				{
					if (this.m_gobjSelection != null)
					{
						this.m_map.RemoveObject(this.m_gobjSelection);
						this.m_gobjSelection = null;
					}
				}
				catch (Exception err)
				{
					log.Error(err);
				}
			}

			/// <summary>
			/// Creates the selection graphic once. Later calls do nothing while m_gobjSelection is
			/// set.
			/// </summary>
			public void SelectFeature()
			{
				try
				{
					if (this.m_gobjSelection == null)
					{
						IGeometry geom = AppCore.AppUtilities.GetShape(this.Feature, null, null);
						alrinorGeometryType eType = geom.GeometryType;
						var soSel = new SimpleGraphicObjectClass();
						soSel.Shape = geom;
						switch (eType)
						{
							case alrinorGeometryType.alrinorGeometryPoint:
								// A point feature is shown with the vertex image symbol. Its
								// ZIndex comes from the active-vertex image index.
								soSel.ZIndex = Editor.GetVertexImageIndex(VertexState.Active);
								soSel.Symbol = Editor.GetVertexImageSymbol(VertexState.Normal);
								break;
							case alrinorGeometryType.alrinorGeometryPolyline:
							case alrinorGeometryType.alrinorGeometryPolygon:
								soSel.Symbol = Editor.GetLineSymbol();
								break;
							default:
								// Other geometry types leave no selection graphic, so a later call
								// tries again.
								return;
						}
						this.m_gobjSelection = soSel;
						this.m_map.AddObject(this.m_gobjSelection);
					}
				}
				catch (Exception err)
				{
					log.Error(err);
				}
			}

			/// <summary>
			/// Removes all four graphics that the item owns. Each field is nulled even when its
			/// object was already absent.
			/// </summary>
			public void RemoveGraphicObjects()
			{
				try
				{
					m_map.SuspendUpdates();
					if (this.m_gobjSelection != null)
						this.m_map.RemoveObject(this.m_gobjSelection);
					this.m_gobjSelection = null;

					if (this.m_gobjInsertionLine != null)
						this.m_map.RemoveObject(this.m_gobjInsertionLine);
					this.m_gobjInsertionLine = null;

					if (this.m_gobjFeaturePreview != null)
						this.m_map.RemoveObject(this.m_gobjFeaturePreview);
					this.m_gobjFeaturePreview = null;

					if (this.m_gobjPolygonPreview != null)
						this.m_map.RemoveObject(this.m_gobjPolygonPreview);
					this.m_gobjPolygonPreview = null;
				}
				catch (Exception err)
				{
					log.Error(err);
				}
				finally
				{
					// ResumeUpdates runs in finally, so a failed removal does not leave the map
					// suspended.
					m_map.ResumeUpdates();
				}
			}

			/// <summary>
			/// Draws or moves a two-point line from the active vertex to its neighbour in
			/// shapePreview. Both ends stay on the active index unless one of the cases below picks
			/// a neighbour.
			/// </summary>
			public void UpdateActiveSegment(IGeometry shapePreview)
			{
				try
				{
					int nActiveIndex = this.ActiveIndex;
					int nPart, nStart, nEnd;
					IGeometry shape = AppCore.AppUtilities.GetShape(this.Feature, null, null);
					FeatureNode ftSelNode = Editor.m_ftManager.ActiveNode;

					IPointCollection ptcShape = cast<IPointCollection>.obj(shape);
					IPointCollection ptcShapePreview = cast<IPointCollection>.obj(shapePreview);

					int nNumGeoms = GetGeometryPartInfo(shape, nActiveIndex, out nPart, out nStart, out nEnd);
					int nOtherPtIndex = nActiveIndex;
					// A neighbour is looked for only when the shape has parts and the active part
					// has more than one point.
					if ((nNumGeoms != 0) && ((nEnd - nStart) != 0))
					{
						// A neighbour is chosen only when no node is active or this item belongs
						// to the active node.
						if ((ftSelNode == null) ||
							ftSelNode.FeatureItems.Contains(this))
						{
							// For a polyline, a neighbour is chosen only when the preview has the
							// same number of points as the shape. There is no wrap-around: with
							// InsertBefore false at the part's last point, or true at its first
							// point, the line collapses onto the active vertex.
							if ((shape.GeometryType == alrinorGeometryType.alrinorGeometryPolyline)
								&& (ptcShape.NumPoints == ptcShapePreview.NumPoints))
							{
								if ((nActiveIndex != nStart) || (!this.InsertBefore))
								{
									if ((nActiveIndex != nEnd) || this.InsertBefore)
										nOtherPtIndex = this.InsertBefore ?
											(nActiveIndex - 1) :
											(nActiveIndex + 1);
								}
							}
							else if ((shape.GeometryType == alrinorGeometryType.alrinorGeometryPolygon)
								&& ((ptcShape.NumPoints + nNumGeoms) == ptcShapePreview.NumPoints))
							{
								// For a polygon, the preview must hold one extra point per part.
								// The neighbour wraps within the part, so active == nEnd with
								// InsertBefore false gives nStart.
								nOtherPtIndex = this.InsertBefore ?
									(nActiveIndex - 1) :
									(nActiveIndex + 1);
								if (nOtherPtIndex < nStart)
									nOtherPtIndex = nEnd;
								else if (nOtherPtIndex > nEnd)
									nOtherPtIndex = nStart;
								// Both indexes shift by the part number to skip the extra point of
								// each earlier part. For example, with two 4-point rings and
								// active index 5, the preview indexes are 6 and 6±1.
								nOtherPtIndex += nPart;
								nActiveIndex += nPart;
							}
						}
					}
					if (this.m_gobjInsertionLine != null)
					{
						IPoint pt0 = ptcShapePreview.get_Point(nActiveIndex);
						IPoint pt1 = ptcShapePreview.get_Point(nOtherPtIndex);
						ISimpleGraphicObject sgo = cast<ISimpleGraphicObject>.obj(this.m_gobjInsertionLine);
						IPointCollection ptc = cast<IPointCollection>.obj(sgo.Shape);
						// The points are compared by reference, and the line is rewritten only
						// when either end is a different object.
						if ((pt0 != ptc.get_Point(0)) || (pt1 != ptc.get_Point(1)))
						{
							ptc.UpdatePoint(0, pt0);
							ptc.UpdatePoint(1, pt1);
							sgo.Shape = (global::ALRINOR.Zeno.Geometry.IGeometry)ptc;
						}
					}
					else
					{
						// The first call creates the line in the shape's spatial reference and
						// stores it for later updates.
						IGeometry geom = new PolylineClass();
						IPoint ptActive = ptcShapePreview.get_Point(nActiveIndex);
						IPoint ptOther = ptcShapePreview.get_Point(nOtherPtIndex);
						ISimpleGraphicObject sgo = new SimpleGraphicObjectClass();
						geom.SpatialReference = shape.SpatialReference;
						IPointCollection ptc = cast<IPointCollection>.obj(geom);
						ptc.AddPoint(ptActive);
						ptc.AddPoint(ptOther);
						sgo.Shape = geom;
						sgo.Symbol = Editor.GetActiveLineSymbol();
						this.m_map.AddObject(sgo);
						this.m_gobjInsertionLine = sgo;
					}
				}
				catch (Exception err)
				{
					log.Error(err);
				}
			}

			/// <summary>
			/// Replaces Feature with obj and rebuilds m_lstNodes from CompareGeometries. A
			/// non-negative entry reuses the old node at that index. A negative entry gets a new
			/// FeatureNode.
			/// </summary>
			public void UpdateFeature(IObject obj)
			{
				try
				{
					List<int> lstIDs = CompareGeometries(cast<IPointCollection>.obj(AppCore.AppUtilities.GetShape(
						 this.Feature, null, null)),
						 cast<IPointCollection>.obj(AppCore.AppUtilities.GetShape(obj, null, null)));
					int nSelPosNdx = -1;
					if (this.Feature != null)
					{
						FeatureNode ftnodeSelected = this.ActiveNode;
						List<FeatureNode> lstNewNodes = new List<FeatureNode>();
						foreach (var id in lstIDs)
						{
							if (id >= 0)
							{
								lstNewNodes.Add(this.m_lstNodes[id]);
								if (this.m_lstNodes[id] == ftnodeSelected)
									nSelPosNdx = lstNewNodes.Count - 1;
							}
							else
								lstNewNodes.Add(new FeatureNode(this.m_edt, this));
						}
						// Old nodes that no entry reuses lose their vertex symbols.
						for (int i = 0; i < this.m_lstNodes.Count; i++)
							if (!lstNewNodes.Exists(x => x.ID == this.m_lstNodes[i].ID))
								this.m_lstNodes[i].RemoveVertexSymbol();

						this.m_lstNodes = lstNewNodes;
					}
					this.Feature = obj;
					// If the selected node was not carried over, the active index is clamped to
					// the new list and its node is activated. Otherwise the active index follows
					// the selected node to its new position and only the preview is refreshed.
					if (nSelPosNdx < 0)
					{
						if (this.ActiveIndex >= this.m_lstNodes.Count)
							this.ActiveIndex = this.m_lstNodes.Count - 1;
						Editor.m_ftManager.ActivateNode(this.m_lstNodes[this.ActiveIndex]);
					}
					else
					{
						this.ActiveIndex = nSelPosNdx;
						this.ActiveNode.UpdateFeaturePreview(this.m_edt.Application.SurveySystem, true);
					}
				}
				catch (Exception err)
				{
					log.Error(err);
				}
			}

            /// <summary>
            /// Rebuilds the preview graphics for the current shape. ptCurrentPos is the position
            /// being surveyed, or null, and eVertexState controls whether the polygon triangle is
            /// shown.
            /// </summary>
            public void UpdateFeaturePreview(IPoint ptCurrentPos, VertexState eVertexState)
            {
                if (this.Feature == null)
                    return;
                try
                {
                    m_map.SuspendUpdates();
                    IGeometry ftShape = AppCore.AppUtilities.GetShape(this.Feature, null, null);
                    IPointCollection ptcShape = cast<IPointCollection>.obj(ftShape);
                    // A missing or empty shape draws nothing. ResumeUpdates still runs through
                    // finally.
                    int nNumPoints = (ptcShape == null) ? 0 : ptcShape.NumPoints;
                    if (nNumPoints == 0)
                        return;

                    bool bAddPolygonPreview = false;
                    IGeometry shapePoly = null;
                    // The preview is always a polyline. For polygons it holds the ring boundaries,
                    // and for polylines it holds clones of the paths, so changes to the preview
                    // never alter the feature's shape.
                    IGeometry geomPreview = new PolylineClass();
                    geomPreview.SpatialReference = ftShape.SpatialReference;
                    IPointCollection ptcPreview = (IPointCollection)geomPreview;
                    IGeometryCollection geomcShape = (IGeometryCollection)ftShape;
                    IGeometryCollection geomcPreview = (IGeometryCollection)geomPreview;
                    if (ftShape.GeometryType == alrinorGeometryType.alrinorGeometryPolygon)
                    {
                        for (int i = 0; i < geomcShape.NumGeometries; i++)
                            geomcPreview.AddGeometry(((IRing)geomcShape.get_Geometry(i)).Boundary);
                    }
                    else
                    {
                        for (int i = 0; i < geomcShape.NumGeometries; i++)
                            geomcPreview.AddGeometry((IGeometry)((IClone)geomcShape.get_Geometry(i)).Clone());
                    }
                    // An inactive vertex gets the plain outline only, without the position
                    // triangle.
                    if (eVertexState == VertexState.Inactive)
                    {
                        RemovePolygonPreview();
                    }
                    else
                    {
                        int nPart, nStart, nEnd;
                        FeatureItem.GetGeometryPartInfo(ftShape, this.m_nActiveIndex, out nPart, out nStart, out nEnd);

                        if (ftShape.GeometryType == alrinorGeometryType.alrinorGeometryPolyline)
                        {
                            // The current position is inserted where AddPosition would place it:
                            // appended to the active part at its end, otherwise at the active
                            // index or active+1.
                            if ((ptCurrentPos != null) && this.IsFeaturePreviewVisible())
                                if ((this.m_nActiveIndex == nEnd) && (!this.InsertBefore))
                                    (cast<IPointCollection>.obj((cast<IGeometryCollection>.obj(ptcPreview)).get_Geometry(nPart))).AddPoint(ptCurrentPos);
                                else
                                    ptcPreview.InsertPoint((this.InsertBefore ? this.m_nActiveIndex :
                                        this.m_nActiveIndex + 1), ptCurrentPos);
                        }
                        else if (ftShape.GeometryType == alrinorGeometryType.alrinorGeometryPolygon)
                        {
                            // A polygon that is still two coincident points cannot show a filled
                            // triangle, so a polyline is used instead.
                            bool bPointIsLine = false;
                            if (nNumPoints == 2)
                            {
                                IPoint pt0 = ptcShape.get_Point(0);
                                IPoint pt1 = ptcShape.get_Point(1);
                                bPointIsLine = ((pt0 == pt1) ||
                                    ((pt0.X == pt1.X) && (pt0.Y == pt1.Y) && (pt0.Z == pt1.Z)));
                            }
                            // The neighbour wraps within the active part exactly as in
                            // UpdateActiveSegment.
                            int nOtherPt = this.InsertBefore ? this.m_nActiveIndex - 1 :
                                                this.m_nActiveIndex + 1;
                            if (nOtherPt < nStart)
                                nOtherPt = nEnd;
                            else if (nOtherPt > nEnd)
                                nOtherPt = nStart;

                            if (ptCurrentPos == null)
                            {
                                RemovePolygonPreview();
                            }
                            else
                            {
                                if (!this.IsFeaturePreviewVisible())
                                {
                                    RemovePolygonPreview();
                                }
                                else
                                {
                                    if (this.m_gobjPolygonPreview != null)
                                    {
                                        alrinorGeometryType eShapeType = this.m_gobjPolygonPreview.Shape.GeometryType;
                                        // An existing triangle of the wrong kind, polygon versus
                                        // polyline, is dropped and rebuilt below.
                                        if ((bPointIsLine && eShapeType != alrinorGeometryType.alrinorGeometryPolyline) ||
                                            ((!bPointIsLine) && eShapeType == alrinorGeometryType.alrinorGeometryPolyline))
                                        {
                                            RemovePolygonPreview();
                                        }
                                    }
                                    if (this.m_gobjPolygonPreview != null)
                                    {
                                        shapePoly = this.m_gobjPolygonPreview.Shape as IGeometry;
                                        IPointCollection ptcShapePoly = cast<IPointCollection>.obj(shapePoly);
                                        // The existing triangle is reused by overwriting its three
                                        // points in place: active vertex, current position,
                                        // neighbour.
                                        ptcShapePoly.UpdatePoint(0, ptcShape.get_Point(this.m_nActiveIndex));
                                        ptcShapePoly.UpdatePoint(1, ptCurrentPos);
                                        ptcShapePoly.UpdatePoint(2, ptcShape.get_Point(nOtherPt));
                                    }
                                    else
                                    {
                                        shapePoly = bPointIsLine ? (IGeometry)new PolylineClass() : (IGeometry)new PolygonClass();
                                        shapePoly.SpatialReference = geomPreview.SpatialReference;
                                        IPointCollection ptcShapePoly = cast<IPointCollection>.obj(shapePoly);
                                        ptcShapePoly.AddPoint(ptcShape.get_Point(this.m_nActiveIndex));
                                        ptcShapePoly.AddPoint(ptCurrentPos);
                                        ptcShapePoly.AddPoint(ptcShape.get_Point(nOtherPt));
                                        // A new triangle is added to the map only at the end,
                                        // after the outline, through this flag.
                                        bAddPolygonPreview = true;
                                        this.m_gobjPolygonPreview = new SimpleGraphicObjectClass();
                                        this.m_gobjPolygonPreview.Shape = shapePoly;
                                        this.m_gobjPolygonPreview.Symbol = trycast<IPolyline>.obj(shapePoly) ?
                                            Editor.GetLineSymbol() : Editor.GetFillSymbol();
                                    }
                                }
                            }
                        }
                    }
                    // With a current position inserted into a polyline preview, the point counts
                    // differ, so the active segment stays on the active vertex.
                    this.UpdateActiveSegment(geomPreview);
                    if (this.m_gobjFeaturePreview != null)
                    {
                        (cast<ISimpleGraphicObject>.obj(this.m_gobjFeaturePreview)).Shape = geomPreview;
                        this.UpdateVertexPreview(ptcShape);
                    }
                    else
                    {
                        var soPvw = new SimpleGraphicObjectClass();
                        soPvw.Shape = geomPreview;
                        soPvw.Symbol = Editor.GetLineSymbol();
                        this.m_map.AddObject(soPvw);
                        this.UpdateVertexPreview(ptcShape);
                        // Clears leftover preview state before the new outline is stored. Passing
                        // false when a triangle was just built keeps it, so it can be added below.
                        // The field is assigned afterwards because this call nulls it.
                        RemoveFeaturePreview(!bAddPolygonPreview);
                        this.m_gobjFeaturePreview = soPvw;
                    }
                    if (this.m_gobjPolygonPreview != null)
                    {
                        if (bAddPolygonPreview)
                            this.m_map.AddObject(this.m_gobjPolygonPreview);
                        else
                            this.m_gobjPolygonPreview.Shape = shapePoly;
                    }
                }
                catch (Exception err)
                {
                    log.Error(err);
                }
                finally
                {
                    m_map.ResumeUpdates();
                }
            }

            /// <summary>
            /// Removes the outline preview, its insertion line, the vertex symbols this item alone
            /// owns, and optionally the polygon triangle.
            /// </summary>
            public void RemoveFeaturePreview(bool bRemovePolyPreview = true)
			{
				try
				{
					m_map.SuspendUpdates();
					if (this.m_gobjFeaturePreview != null)
					{
						if (this.m_lstNodes != null)
						{
							for (int i = 0; i < this.m_lstNodes.Count; i++ )
							{
								FeatureNode node = this.m_lstNodes[i];
								if (node.Vertex != null)
								{
									// For example, a node shared by two feature items keeps its
									// vertex unless it has only point features and is not active.
									int cnt = node.FeatureItems.Count();
									//to remove the node vertex, there should not be currently active nodes and
									//   the node should not be shared by other nodes or features (it's
									//   either not associated with features or it's only associated with current FeatureItem)
									if ((cnt == 0) ||
										(!Editor.IsNodeActive(node) &&
											(node.ContainsPointFeaturesOnly() ||
												((cnt == 1) && (node.FeatureItems[0] == this)))))
									{
										this.m_map.RemoveObject(node.Vertex);
										node.Vertex = null;
									}
								}
							}
						}
						this.m_map.RemoveObject(this.m_gobjFeaturePreview);
						// The insertion line is removed only when an outline preview existed.
						if (this.m_gobjInsertionLine != null)
						{
							this.m_map.RemoveObject(this.m_gobjInsertionLine);
							this.m_gobjInsertionLine = null;
						}
					}
					this.m_gobjFeaturePreview = null;

					if (bRemovePolyPreview)
						RemovePolygonPreview();
				}
				catch (Exception err)
				{
					log.Error(err);
				}
				finally
				{
					m_map.ResumeUpdates();
				}
			}

			/// <summary>
			/// Maps an overall vertex index to its part by accumulating each part's point count.
			/// For example, with parts of 3 and 4 points and index 5, it yields part 1, start 3,
			/// end 6. An index past the end yields the last part.
			/// </summary>
			public static int GetGeometryPartInfo(IGeometry objShape, int nPtIndex, out int nPartIndex,
				out int nStartPtIndex, out int nEndPtIndex)
			{
				nPartIndex = -1;
				int nNumGeoms = 0;
				nStartPtIndex = nEndPtIndex = nPtIndex;
				try
				{
					IGeometryCollection gc = (IGeometryCollection)objShape;
					nNumGeoms = gc.NumGeometries;
					// A negative index skips the loop, leaving part -1 and start = end = index.
					for (int i = 0, nStart = 0; i < nNumGeoms && nPtIndex >= nStart; i++)
					{
						nPartIndex = i;
						nStartPtIndex = nStart;
						nStart += ((IPointCollection)gc.get_Geometry(i)).NumPoints;
						nEndPtIndex = nStart - 1;
					}
				}
				catch (Exception err)
				{
					log.Error(err);
				}
				return nNumGeoms;
			}

			#endregion

			#region Private methods

			/// <summary>
			/// Removes the node's vertex symbol before dropping the node. An out-of-range index is
			/// only logged.
			/// </summary>
			private void RemoveNode(int ndx)
			{
				try
				{
					this.Nodes[ndx].RemoveVertexSymbol();
					this.Nodes.RemoveAt(ndx);
				}
				catch (Exception err)
				{
					log.Error(err);
				}
			}

			private void RemovePolygonPreview()
			{
				if (this.m_gobjPolygonPreview != null)
					this.m_map.RemoveObject(this.m_gobjPolygonPreview);
				this.m_gobjPolygonPreview = null;
			}

			/// <summary>
			/// The preview is shown only when the editor allows it and Feature is a feature object.
			/// </summary>
			private bool IsFeaturePreviewVisible()
			{
				return (this.m_edt.IsFeaturePreviewVisible() &&
					trycast<IFeatureObject>.obj(this.Feature));
			}

			/// <summary>
			/// Z is treated as required unless the layer is a feature layer whose class says
			/// otherwise.
			/// </summary>
			private IPoint ManageHeightValue(IPoint pt)
			{
				bool bIsZRequired = true;
				IFeatureLayer lyrFeature = cast<IFeatureLayer>.obj(this.Layer);
				if (lyrFeature != null)
					bIsZRequired = lyrFeature.FeatureClass.IsZRequired();

				if (bIsZRequired)
				{
					// A missing Z becomes 0 on the caller's own point. It is flagged as
					// ellipsoidal when the datum has no geoid, otherwise as orthometric.
					if (Double.IsNaN(pt.Z))
					{
						pt.Z = 0;
						pt.Type |= (pt.SpatialReference.Datum.Geoid == null) ?
							alrinorPointType.alrinorPointTypeEllipsoidalHeight : alrinorPointType.alrinorPointTypeOrthometricHeight;
					}
				}
				else
				{
					// The point is cloned so the caller's point keeps its Z and flags while the
					// returned copy loses both.
					pt = (IPoint)((IClone)pt).Clone();						//no altitude in graphic layers for now..!
					pt.Z = Double.NaN;
					pt.Type &= ~(alrinorPointType.alrinorPointTypeOrthometricHeight | alrinorPointType.alrinorPointTypeEllipsoidalHeight);
				}
				return pt;
			}

			#endregion

		}
		#endregion

	}
}
