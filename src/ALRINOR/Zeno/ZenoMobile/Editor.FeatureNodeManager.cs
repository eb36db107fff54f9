/*
 * Keeps the editor's list of pinned feature nodes, whose last entry is the active node, and stores
 * it in a binary file in the project root. Save writes a version word, the unique nodes reachable
 * from the pins, the pinned node IDs, and then the feature items those nodes reference. Each node
 * and item record carries a 2-byte length prefix, so Load can skip a record that fails to parse.
 * Load runs on a background task: it clears graphics and pins, rebuilds nodes, pins and items,
 * drops empty pins and notifies the editor. Initialize must set the editor before other members
 * run, since nearly all of them read m_edt. Operations that change the list end by calling Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;

namespace ALRINOR.Zeno.ZenoMobile {
	internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents {
		internal partial class FeatureNodeManager {
			/// <summary>
			/// The last pinned node is the active one; with no pins this returns null.
			/// </summary>
			public FeatureNode ActiveNode {
				get {
					if (this.m_lstPinnedNodes == null || this.m_lstPinnedNodes.Count == 0) {
						return null;
					}
					return this.m_lstPinnedNodes[this.m_lstPinnedNodes.Count - 1];
				}
				// Replaces the active node in place rather than appending. With existing pins, the
				// last entry's pin is removed and its slot is overwritten; with none, the value
				// becomes the only pin. It then saves and redraws the new pin.
				set {
					try {
						this.m_NewNode = null;
						FeatureNode featureNode = value;
						int count = this.PinnedNodes.Count;
						if (count == 0) {
							this.PinnedNodes.Add(featureNode);
						} else {
							this.m_lstPinnedNodes[count - 1].RemovePin();
							this.m_lstPinnedNodes[count - 1] = featureNode;
						}
						this.Save();
						featureNode.UpdatePin(false);
					} catch (Exception ex) {
						Editor.log.Error(ex);
					}
				}
			}

			/// <summary>
			/// Creates the list on first access so callers never get null; the backing field can
			/// still be null until then, which is why ActiveNode and Clear test it directly.
			/// </summary>
			public List<FeatureNode> PinnedNodes {
				get {
					if (this.m_lstPinnedNodes == null) {
						this.m_lstPinnedNodes = new List<FeatureNode>();
					}
					return this.m_lstPinnedNodes;
				}
			}

			/// <summary>
			/// Saves the project first, then rewrites the pin file from scratch.
			/// </summary>
			public void Save() {
				try {
					IProject project = this.m_edt.Application.Project;
					project.Save();
					string path = project.GetPath(ProjectPathType.Root);
					using (FileStream fileStream = File.Create(path + Path.DirectorySeparatorChar + FILE)) {
						// Gathers nodes by ID. A pin with no feature items adds itself; otherwise
						// the nodes of its items are added, and the first node seen for an ID
						// wins. Example: pin A with no items and pin B whose item holds nodes C
						// and B give the entries A, C, B.
						Dictionary<int, FeatureNode> dicNodes = new Dictionary<int, FeatureNode>();
						foreach (FeatureNode item in this.PinnedNodes) {
							if (item.FeatureItems.Count == 0) {
								if (!dicNodes.ContainsKey((int)item.ID)) {
									dicNodes.Add((int)item.ID, item);
								}
							} else {
								foreach (FeatureItem ftPinnedItem in item.FeatureItems) {
									foreach (FeatureNode node in ftPinnedItem.Nodes) {
										if (!dicNodes.ContainsKey((int)node.ID)) {
											dicNodes.Add((int)node.ID, node);
										}
									}
								}
							}
						}
						// Layout: ushort version 1, ushort node count, node records, ushort pin
						// count, pin IDs, ushort item count, item records, all in the machine's
						// BitConverter byte order.
						fileStream.Write(BitConverter.GetBytes((ushort)1), 0, 2);
						List<FeatureItem> lstItems = new List<FeatureItem>();
						fileStream.Write(BitConverter.GetBytes((ushort)dicNodes.Count), 0, 2);
						// position marks where the current record's length word starts.
						long position = fileStream.Seek(0L, SeekOrigin.Current);
						foreach (FeatureNode ftNode in dicNodes.Values) {
							// A zero placeholder is written, then the node, then the stream seeks
							// back to patch in the length measured from the start of the
							// placeholder, so the length includes its own two bytes. Example: a
							// 40-byte node body is stored as 42. The length is cast to ushort, so
							// a record must stay under 65536 bytes to round-trip.
							fileStream.Write(BitConverter.GetBytes((ushort)0), 0, 2);
							ftNode.Save(fileStream);
							long nNodeEnd = fileStream.Seek(0L, SeekOrigin.Current);
							fileStream.Seek(position, SeekOrigin.Begin);
							fileStream.Write(BitConverter.GetBytes((ushort)(nNodeEnd - position)), 0, 2);
							position = nNodeEnd;
							fileStream.Seek(nNodeEnd, SeekOrigin.Begin);
							// Items from every saved node are collected once each, to be written
							// after the pins.
							foreach (FeatureItem ftNodeItem in ftNode.FeatureItems) {
								if (!lstItems.Contains(ftNodeItem)) {
									lstItems.Add(ftNodeItem);
								}
							}
						}
						fileStream.Write(BitConverter.GetBytes((ushort)this.PinnedNodes.Count), 0, 2);
						foreach (FeatureNode pinnedNode in this.PinnedNodes) {
							// Only the first two bytes of each ID's byte form are written; Load
							// reads them back as the ushort key into its node dictionary.
							fileStream.Write(BitConverter.GetBytes(pinnedNode.ID), 0, 2);
						}
						fileStream.Write(BitConverter.GetBytes((ushort)lstItems.Count), 0, 2);
						position = fileStream.Seek(0L, SeekOrigin.Current);
						// Items use the same length-prefixed scheme. They come last because Load
						// needs the node dictionary built before items can be read.
						foreach (FeatureItem ftItem in lstItems) {
							fileStream.Write(BitConverter.GetBytes((ushort)0), 0, 2);
							ftItem.Save(fileStream);
							long nItemEnd = fileStream.Seek(0L, SeekOrigin.Current);
							fileStream.Seek(position, SeekOrigin.Begin);
							fileStream.Write(BitConverter.GetBytes((ushort)(nItemEnd - position)), 0, 2);
							position = nItemEnd;
							fileStream.Seek(nItemEnd, SeekOrigin.Begin);
						}
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
			}

			/// <summary>
			/// This is async void, so callers cannot await it; the work runs on the thread pool and
			/// any exception is logged inside.
			/// </summary>
			public async void Load() {
				await Task.Run(
					delegate {
						try {
							// Clearing first removes the previous graphics, so reloading does not
							// stack pins on top of old ones.
							this.Clear();
							string strFile = this.m_edt.Application.Project.GetPath(ProjectPathType.Root) + Path.DirectorySeparatorChar + FILE;
							if (File.Exists(strFile)) {
								using (FileStream fileStream = File.Open(strFile, FileMode.Open, FileAccess.Read)) {
									byte[] arrBuffer = new byte[8];
									// The first read skips the version word; the 8-byte buffer is
									// reused for every ushort read.
									fileStream.Read(arrBuffer, 0, 2);
									fileStream.Read(arrBuffer, 0, 2);
									ushort nCount = BitConverter.ToUInt16(arrBuffer, 0);
									// nRecordEnd adds up the record lengths from this offset, and
									// after each record the stream is moved to that end. A node
									// that threw or read too few or too many bytes therefore does
									// not shift later records. Example: starting at offset 4 with
									// a length of 42, the next record begins at 46.
									long nRecordEnd = fileStream.Seek(0L, SeekOrigin.Current);
									Dictionary<int, FeatureNode> dicNodes = new Dictionary<int, FeatureNode>();
									for (int i = 0; i < nCount; i++) {
										fileStream.Read(arrBuffer, 0, 2);
										nRecordEnd += BitConverter.ToUInt16(arrBuffer, 0);
										try {
											FeatureNode ftNode = new FeatureNode(this.m_edt);
											ftNode.Load(fileStream);
											// Dictionary.Add throws on a duplicate ID; the catch
											// drops that node and continues.
											dicNodes.Add((int)ftNode.ID, ftNode);
										} catch (Exception ex) {
											Editor.log.Error(ex);
										}
										if (nRecordEnd != fileStream.Seek(0L, SeekOrigin.Current)) {
											fileStream.Seek(nRecordEnd, SeekOrigin.Begin);
										}
									}
									fileStream.Read(arrBuffer, 0, 2);
									nCount = BitConverter.ToUInt16(arrBuffer, 0);
									for (int iPin = 0; iPin < nCount; iPin++) {
										fileStream.Read(arrBuffer, 0, 2);
										ushort key = BitConverter.ToUInt16(arrBuffer, 0);
										// Pin IDs whose node did not load are skipped, so the pin
										// list can be shorter than the stored count.
										if (dicNodes.TryGetValue(key, out FeatureNode ftPinnedNode)) {
											this.PinnedNodes.Add(ftPinnedNode);
										}
									}
									fileStream.Read(arrBuffer, 0, 2);
									ushort nItemCount = BitConverter.ToUInt16(arrBuffer, 0);
									IEnumerable<ILayer> layers = this.m_edt.Application.Project.Layers;
									nRecordEnd = fileStream.Seek(0L, SeekOrigin.Current);
									for (int j = 0; j < nItemCount; j++) {
										fileStream.Read(arrBuffer, 0, 2);
										nRecordEnd += BitConverter.ToUInt16(arrBuffer, 0);
										try {
											// Each item is created only for its Load call, which
											// receives the project layers and the node dictionary;
											// it is not kept in a local collection here.
											FeatureItem featureItem = new FeatureItem(this.m_edt, null);
											featureItem.Load(fileStream, layers, dicNodes);
										} catch (Exception ex) {
											Editor.log.Error(ex);
										}
										if (nRecordEnd != fileStream.Seek(0L, SeekOrigin.Current)) {
											fileStream.Seek(nRecordEnd, SeekOrigin.Begin);
										}
									}
									// A pin with neither feature items nor a position is collected
									// for removal; every other pin gets a preview redraw.
									List<int> lstEmptyNodes = new List<int>();
									for (int k = 0; k < this.PinnedNodes.Count; k++) {
										FeatureNode featureNode = this.PinnedNodes[k];
										if (featureNode.FeatureItems.Count == 0 && featureNode.Position == null) {
											lstEmptyNodes.Add(k);
										} else {
											featureNode.UpdateFeaturePreview(this.m_edt.Application.SurveySystem, true);
										}
									}
									if (lstEmptyNodes.Count() > 0) {
										// Indices are removed from highest to lowest so earlier
										// removals do not shift later ones, e.g. indices 1 and 3
										// are removed as 3 then 1. The file is rewritten only if
										// something was dropped.
										for (int iEmpty = lstEmptyNodes.Count() - 1; iEmpty >= 0; iEmpty--) {
											this.PinnedNodes.RemoveAt(lstEmptyNodes[iEmpty]);
										}
										this.Save();
									}
									// After a load, position activation is set to manual before
									// listeners are told that the active features changed.
									this.m_edt.PositionActivationType = PositionActivationType.Manual;
									this.m_edt.InvokeOnActiveFeaturesChanged();
								}
							}
						} catch (Exception ex) {
							Editor.log.Error(ex);
						}
					}
				);
			}

			public void Clear() {
				List<FeatureItem> lstItems = new List<FeatureItem>();
				Func<FeatureItem, bool> RemoveGraphicObjects = null;
				// The recursive walk records each visited item in lstItems, so items reachable
				// through several nodes, or through cycles between items and nodes, are processed
				// once.
				RemoveGraphicObjects = delegate (FeatureItem ftItem) {
					if (!lstItems.Contains(ftItem)) {
						lstItems.Add(ftItem);
						ftItem.RemoveGraphicObjects();
						foreach (FeatureNode node in ftItem.Nodes) {
							node.RemoveGraphicObjects();
							foreach (FeatureItem featureItem in node.FeatureItems) {
								RemoveGraphicObjects(featureItem);
							}
						}
					}
					return true;
				};
				// Graphics are removed only when the map implements IMapGraphics. Updates are
				// suspended so the removals draw as one batch, and they are resumed in finally
				// even if a removal throws. The list itself is cleared in every case.
				if (this.m_edt?.Map is IMapGraphics mapGraphics) {
					try {
						mapGraphics.SuspendUpdates();
						if (this.m_edt.Map != null) {
							foreach (FeatureNode pinnedNode in this.PinnedNodes) {
								pinnedNode.RemoveGraphicObjects();
								foreach (FeatureItem featureItem in pinnedNode.FeatureItems) {
									RemoveGraphicObjects(featureItem);
								}
							}
						}
					} catch (Exception ex) {
						Editor.log.Error(ex);
					} finally {
						mapGraphics.ResumeUpdates();
					}
				}
				if (this.m_lstPinnedNodes != null) {
					this.m_lstPinnedNodes.Clear();
				}
			}

			/// <summary>
			/// Must run before the other members, which read m_edt. Pins are loaded only when a
			/// project is open.
			/// </summary>
			public void Initialize(Editor edt) {
				this.m_edt = edt;
				if (edt.Application.Project != null) {
					this.Load();
				}
			}

			public void RemoveAbandonedNodes() {
				try {
					List<FeatureNode> pinnedNodes = this.PinnedNodes;
					List<int> lstAbandoned = new List<int>();
					// Every pin except the last (active) one is checked. A pin counts as abandoned
					// unless one of its items is a non-point feature whose active node index
					// points back at this pin. Items that are points, lack nodes or a feature, or
					// have an out-of-range index leave the flag as it is, so a pin with no items
					// is always abandoned.
					for (int i = 0; i < pinnedNodes.Count() - 1; i++) {
						bool bAbandoned = true;
						FeatureNode node = pinnedNodes[i];
						for (int j = 0; j < node.FeatureItems.Count() && bAbandoned; j++) {
							FeatureItem featureItem = node.FeatureItems[j];
							if (featureItem.Nodes != null && featureItem.Feature != null && featureItem.Feature.GetShape(null, null).GeometryType != alrinorGeometryType.alrinorGeometryPoint) {
								int activeIndex = featureItem.ActiveIndex;
								if (activeIndex >= 0 && activeIndex < featureItem.Nodes.Count()) {
									bAbandoned = (node != featureItem.Nodes[activeIndex]);
								}
							}
						}
						if (bAbandoned) {
							lstAbandoned.Add(i);
						}
					}
					if (lstAbandoned.Count() > 0) {
						// Removal runs backwards; each pin's graphics are removed before it leaves
						// the list, and the file is saved only if any pin was removed.
						for (int iAbandoned = lstAbandoned.Count() - 1; iAbandoned >= 0; iAbandoned--) {
							pinnedNodes[lstAbandoned[iAbandoned]].RemovePin();
							pinnedNodes.RemoveAt(lstAbandoned[iAbandoned]);
						}
						this.Save();
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
			}

			/// <summary>
			/// Builds a new feature of ftObj's class with empty geometry of the class's shape type
			/// and copies ftObj's values into it. The feature is wrapped in a new node appended as
			/// the last, active pin. Shape types other than point, polygon and polyline throw
			/// NotSupportedException to the caller, and nothing is saved here.
			/// </summary>
			public void CreateActiveNode(IObject ftObj) {
				IGeometry geometry;
				IFeatureClass featureClass = (IFeatureClass)ftObj.ObjectClass;
				switch (featureClass.ShapeType) {
					case alrinorGeometryType.alrinorGeometryPoint:
						geometry = new PointClass();
						break;
					case alrinorGeometryType.alrinorGeometryPolygon:
						geometry = new PolygonClass();
						break;
					case alrinorGeometryType.alrinorGeometryPolyline:
						geometry = new PolylineClass();
						break;
					default:
						throw new NotSupportedException();
				}
				IFeatureObject iFeatureObject = featureClass.CreateFeature();
				geometry.SpatialReference = ((IGeoDataset)featureClass).SpatialReference;
				iFeatureObject.Shape = geometry;
				Editor.TransferValues(ftObj, iFeatureObject);
				FeatureNode featureNode = new FeatureNode(this.m_edt);
				featureNode.FeatureItems.Add(new FeatureItem(this.m_edt, Editor.GetLayer(this.m_edt.Map, iFeatureObject), iFeatureObject));
				this.PinnedNodes.Add(featureNode);
			}

			public void MergeNodes(FeatureNode ftNode) {
				try {
					// ftNode's vertex coordinate is compared by exact equality, with no tolerance,
					// against every vertex of every pinned feature.
					IPoint vCoord = cast<IPoint>.obj(((ISimpleGraphicObject)ftNode.Vertex).Shape);
					double x = vCoord.X;
					double y = vCoord.Y;
					for (int i = 0; i < this.PinnedNodes.Count(); i++) {
						List<FeatureItem> featureItems2 = this.PinnedNodes[i].FeatureItems;
						for (int j = 0; j < featureItems2.Count(); j++) {
							FeatureItem featureItem = featureItems2[j];
							IObject ftObj = featureItem.Feature;
							IGeometry geometry = (ftObj == null) ? null : ftObj.GetShape(null, null);
							switch ((geometry != null) ? geometry.GeometryType : alrinorGeometryType.alrinorGeometryUnknown) {
								case alrinorGeometryType.alrinorGeometryPoint: {
									IPoint iPoint = (IPoint)geometry;
									// A point feature has a single node at Nodes[0], which ftNode
									// absorbs and replaces.
									if (x == iPoint.X && y == iPoint.Y && ftNode != featureItem.Nodes[0]) {
										ftNode.MergeNode(featureItem.Nodes[0]);
										featureItem.Nodes[0] = ftNode;
									}
									break;
								}
								case alrinorGeometryType.alrinorGeometryPolyline:
								case alrinorGeometryType.alrinorGeometryPolygon: {
									// For lines and polygons, node index k matches vertex index k.
									IPointCollection pointCollection = (IPointCollection)geometry;
									for (int k = 0; k < pointCollection.NumPoints; k++) {
										IPoint vCoord2 = pointCollection.get_Point(k);
										FeatureNode featureNode = featureItem.Nodes[k];
										if (x == vCoord2.X && y == vCoord2.Y && ftNode != featureNode) {
											// If ftNode already belongs to this same feature (same
											// class and ObjId), the vertex it used to hold is
											// removed from both the node list and the geometry, so
											// the feature does not reference the node twice.
											// Example: ftNode at index 1 and a match at 4 remove
											// index 1, k drops to 3, and Nodes[3] is replaced.
											if (ftNode.FeatureItems.Find((FeatureItem ftItem) => ftItem.Feature.ObjectClass.Equals(ftObj.ObjectClass) && ftItem.Feature.ObjId == ftObj.ObjId) != null) {
												int nOldIndex = featureItem.Nodes.FindIndex((FeatureNode node) => node == ftNode);
												if (0 <= nOldIndex) {
													featureItem.Nodes.RemoveAt(nOldIndex);
													pointCollection.RemovePoint(nOldIndex, out vCoord2);
													if (nOldIndex < k) {
														k--;
													}
													// If a single point remains, it is duplicated so the
													// geometry keeps two points. The shape is then
													// stored and saved, and ActiveIndex moves down one
													// when the removed index was at or before it.
													if (pointCollection.NumPoints == 1) {
														pointCollection.AddPoint(pointCollection.get_Point(0));
													}
													featureItem.Feature.SetShape(geometry);
													featureItem.Feature.Save();
													if (nOldIndex <= featureItem.ActiveIndex) {
														featureItem.ActiveIndex = featureItem.ActiveIndex - 1;
													}
												}
											}
											ftNode.MergeNode(featureNode);
											featureItem.Nodes[k] = ftNode;
											// Only the first matching vertex of each feature item
											// is merged.
											break;
										}
									}
									break;
								}
							}
						}
					}
					this.Save();
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
			}

			/// <summary>
			/// Returns the node at the first hit index that is within the item's node list,
			/// searching in pin order. It returns null when nothing is hit or an error is logged.
			/// </summary>
			public FeatureNode SearchNode(IPoint pt) {
				try {
					for (int i = 0; i < this.PinnedNodes.Count(); i++) {
						List<FeatureItem> featureItems = this.PinnedNodes[i].FeatureItems;
						for (int j = 0; j < featureItems.Count(); j++) {
							int nHitIndex = Editor.HitTest(pt, featureItems[j].Feature);
							if (nHitIndex >= 0 && nHitIndex < featureItems[j].Nodes.Count) {
								return featureItems[j].Nodes[nHitIndex];
							}
						}
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
				return null;
			}

			public void ActivatePosition(IPoint pt) {
				FeatureNode activeNode = this.ActiveNode;
				// The active node is reused only when it has no feature items, i.e. it is a bare
				// position pin. Otherwise a new node is appended to become active, and the old one
				// gets a preview refresh without the survey system.
				if (activeNode == null || activeNode.FeatureItems.Count > 0) {
					FeatureNode featureNode = activeNode;
					activeNode = new FeatureNode(this.m_edt);
					this.PinnedNodes.Add(activeNode);
					if (featureNode != null) {
						featureNode.UpdateFeaturePreview(null, true);
					}
				}
				activeNode.SetPin(pt, VertexState.Active);
				this.Save();
			}

			/// <summary>
			/// If ftNode is already the last pin, only the save and preview at the end run.
			/// </summary>
			public void ActivateNode(FeatureNode ftNode) {
				int nPinIndex = -1;
				this.m_NewNode = null;
				int count = this.PinnedNodes.Count;
				for (int i = 0; i < count && nPinIndex < 0; i++) {
					if (ftNode == this.m_lstPinnedNodes[i]) {
						nPinIndex = i;
					}
				}
				bool bRebuild = false;
				// When ftNode is absent, or pinned before the last slot, the pins are rebuilt.
				// ftNode is first taken out of its old position.
				if (nPinIndex < 0) {
					bRebuild = true;
				} else if (nPinIndex >= 0 && nPinIndex < count - 1) {
					bRebuild = true;
					this.m_lstPinnedNodes[nPinIndex].RemovePin();
					this.m_lstPinnedNodes.RemoveAt(nPinIndex);
				}
				if (bRebuild) {
					FeatureNode activeNode = this.ActiveNode;
					List<int> lstPinsToRemove = new List<int>();
					// A pin survives only if it has a non-point feature that ftNode does not hold
					// and that is not new. Pins with no items, or with only point items, are
					// removed.
					for (int j = 0; j < this.m_lstPinnedNodes.Count; j++) {
						bool bRemove = true;
						List<FeatureItem> featureItems = this.m_lstPinnedNodes[j].FeatureItems;
						for (int k = 0; k < featureItems.Count && bRemove; k++) {
							IObject feature = featureItems[k].Feature;
							if (feature.ObjectClass.GetShapeType() != alrinorGeometryType.alrinorGeometryPoint) {
								bRemove = (0 <= ftNode.FindFeature(feature) || feature.IsNew());
							}
						}
						if (bRemove) {
							lstPinsToRemove.Add(j);
							this.m_lstPinnedNodes[j].RemovePin();
						}
					}
					for (int iRemove = lstPinsToRemove.Count() - 1; iRemove >= 0; iRemove--) {
						this.m_lstPinnedNodes.RemoveAt(lstPinsToRemove[iRemove]);
					}
					// bActiveKept is true when the previous active node survived pruning. Its
					// preview is then refreshed, followed by a one-second pause on the calling
					// thread.
					bool bActiveKept = activeNode == this.ActiveNode;
					this.m_lstPinnedNodes.Add(ftNode);
					ftNode.SetActive();
					if (bActiveKept && activeNode != null) {
						activeNode.UpdateFeaturePreview(null, true);
						Java.Lang.Thread.Sleep(1000L);
					}
				}
				this.Save();
				ftNode.UpdateFeaturePreview(this.m_edt.Application.SurveySystem, true);
			}

			/// <summary>
			/// Runs on the thread pool. A null ftObj appends a new node with an empty item.
			/// Otherwise the feature's item is looked up through FindFeature and the pin whose ID
			/// matches its node.
			/// </summary>
			private async Task ActivatePinnedFeature(IObject ftObj, int nActiveIndex = -1) {
				await Task.Run(delegate {
					FeatureNode featureNode = null;
					FeatureNode node = this.ActiveNode;
					if (ftObj == null) {
						node = (featureNode = new FeatureNode(this.m_edt));
						featureNode.FeatureItems.Add(new FeatureItem(this.m_edt, null));
						this.m_lstPinnedNodes.Add(featureNode);
					} else {
						int nNodeID = this.FindFeature(ftObj)?.Node?.ID ?? (-1);
						if (nNodeID >= 0) {
							FeatureItem featureItem = this.m_lstPinnedNodes.Find((FeatureNode x) => x.ID == nNodeID)?.FeatureItems?.Find((FeatureItem x) => x.Feature != null && x.Feature.ObjectClass.Equals(ftObj.ObjectClass) && x.Feature.ObjId == ftObj.ObjId);
							if (featureItem != null) {
								// An item with no nodes but an ActiveIndex other than -1 becomes
								// the only item of its pin, or of a new pin when none matches.
								// Otherwise the pin is cloned, reduced to that item and reset to
								// vertex 0, and a non-negative nActiveIndex overrides both
								// indices.
								if (featureItem.Nodes.Count == 0 && featureItem.ActiveIndex != -1) {
									featureNode = this.m_lstPinnedNodes.Find((FeatureNode x) => x.ID == nNodeID);
									if (featureNode != null) {
										featureNode.FeatureItems.Clear();
									} else {
										featureNode = new FeatureNode(this.m_edt);
										this.m_lstPinnedNodes.Add(featureNode);
									}
									featureNode.FeatureItems.Add(featureItem);
								} else {
									node = (featureNode = this.m_lstPinnedNodes.Find((FeatureNode x) => x.ID == nNodeID)?.Clone());
									featureNode.FeatureItems.Clear();
									featureNode.FeatureItems.Add(featureItem);
									featureItem.ActiveIndex = ((featureItem.Nodes.Count == 0) ? (-1) : 0);
									featureNode.VertexIndex = 0;
									featureNode.VertexState = ((featureItem.ActiveIndex >= 0) ? VertexState.Active : VertexState.Inactive);
									if (nActiveIndex >= 0) {
										featureNode.VertexIndex = nActiveIndex;
										featureItem.ActiveIndex = nActiveIndex;
									}
								}
							}
						}
						// When no pinned item was found, ftObj gets a new node and item on its own
						// layer, appended as the active pin.
						if (featureNode == null) {
							featureNode = new FeatureNode(this.m_edt);
							featureNode.FeatureItems.Add(new FeatureItem(this.m_edt, Editor.GetLayer(this.m_edt.Map, ftObj), ftObj));
							if (nActiveIndex >= 0) {
								featureNode.VertexIndex = nActiveIndex;
								featureNode.FeatureItems[0].ActiveIndex = nActiveIndex;
							}
							this.m_lstPinnedNodes.Add(featureNode);
						}
					}
					// node starts as the previous active node but is reassigned in the null and
					// clone branches; whatever it holds is redrawn without the survey system
					// before the save.
					node?.UpdateFeaturePreview(null, true);
					this.Save();
					featureNode.UpdateFeaturePreview(this.m_edt.Application.SurveySystem, true);
				});
			}

			/// <summary>
			/// Returns [pin index, item index] pairs for items whose layer is the same reference as
			/// lyr, keeping only the first pair for each ObjId. For example, ObjId 7 in pins 0 and
			/// 2 yields only the pin 0 pair. It returns null instead of an empty list.
			/// </summary>
			public List<int[]> FindPinnedFeatures(ILayer lyr) {
				List<int[]> lstPinIndices = new List<int[]>();
				try {
					List<long> lstObjIds = new List<long>();
					for (int i = 0; i < this.PinnedNodes.Count(); i++) {
						List<FeatureItem> featureItems = this.PinnedNodes[i].FeatureItems;
						for (int j = 0; j < featureItems.Count(); j++) {
							if (lyr == featureItems[j].Layer) {
								long objId = featureItems[j].Feature.ObjId;
								if (!lstObjIds.Contains(objId)) {
									lstObjIds.Add(objId);
									lstPinIndices.Add(new int[2]
									{
											i,
											j
									});
								}
							}
						}
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
				if (lstPinIndices.Count != 0) {
					return lstPinIndices;
				}
				return null;
			}

			/// <summary>
			/// Every occurrence that matches on class and ObjId is returned, with no deduplication.
			/// It returns null for a null ftObj or when nothing matches; if an exception is logged
			/// partway through, the pairs found so far are still returned.
			/// </summary>
			public List<int[]> FindPinnedFeatures(IObject ftObj) {
				if (ftObj == null) {
					return null;
				}
				List<int[]> lstPinIndices = new List<int[]>();
				try {
					long objId = ftObj.ObjId;
					IObjectClass objectClass = ftObj.ObjectClass;
					for (int i = 0; i < this.PinnedNodes.Count(); i++) {
						List<FeatureItem> featureItems = this.PinnedNodes[i].FeatureItems;
						for (int j = 0; j < featureItems.Count(); j++) {
							IObject feature = featureItems[j].Feature;
							if (objectClass.Equals(feature.ObjectClass) && objId == feature.ObjId) {
								lstPinIndices.Add(new int[2]
								{
										i,
										j
								});
							}
						}
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
				if (lstPinIndices.Count != 0) {
					return lstPinIndices;
				}
				return null;
			}

			/// <summary>
			/// Each item is first tested for a direct match on class and ObjId. For point features,
			/// the nodes of that item are then searched for one holding the point. Because both
			/// tests run per item, a node hit in an earlier item wins over a direct match in a
			/// later one.
			/// </summary>
			private FeatureItem FindFeature(IObject ftObj) {
				try {
					long objId = ftObj.ObjId;
					IObjectClass objectClass = ftObj.ObjectClass;
					bool bIsPoint = trycast<IPoint>.obj(ftObj.GetShape(null, null));
					for (int i = 0; i < this.PinnedNodes.Count(); i++) {
						List<FeatureItem> featureItems2 = this.PinnedNodes[i].FeatureItems;
						for (int j = 0; j < featureItems2.Count(); j++) {
							IObject feature = featureItems2[j].Feature;
							if (objectClass.Equals(feature.ObjectClass) && objId == feature.ObjId) {
								return featureItems2[j];
							}
							if (bIsPoint) {
								List<FeatureNode> nodes = featureItems2[j].Nodes;
								if (nodes != null) {
									for (int k = 0; k < nodes.Count(); k++) {
										FeatureNode featureNode = nodes[k];
										int nItemIndex = featureNode.FindFeature(ftObj);
										if (nItemIndex >= 0) {
											return featureNode.FeatureItems[nItemIndex];
										}
									}
								}
							}
						}
					}
				} catch (Exception ex) {
					Editor.log.Error(ex);
				}
				return null;
			}
		}
	}
}
