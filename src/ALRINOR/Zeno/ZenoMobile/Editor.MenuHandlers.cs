/*
 * Handles the editor's feature context-menu and feature-tag actions: editing a vertex position,
 * editing attributes, deleting, finalizing, cloning, and cutting polygons. It also exposes the
 * editor's active position, active and paused features, and streaming state. Most handlers act on
 * the features of SelectedNode or the pinned nodes of the shared m_ftManager, then call
 * InvokeOnActivePositionChanged so listeners refresh. Delete, finalize, clone and cut are refused
 * while streaming is on, and m_bStreaming is set by StartStreaming and StopStreaming. Each handler
 * logs exceptions instead of throwing them, because it is called from UI events or from background
 * tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Geometry;

namespace ALRINOR.Zeno.ZenoMobile
{
	internal partial class Editor : IEditor, IFeatureEditor, IGraphicObjectTracker, IFeatureEditorEvents
    {
        /// <summary>
        /// Opens the coordinate dialog for the active vertex of the chosen feature and writes the
        /// edited point back into the selected node.
        /// </summary>
        private void OnPositionAccuracyMenuSelected(IObject ftObj)
        {
            try
            {
                UnitSettings unitSettings = (UnitSettings)this.m_app.SystemSettings.Get(UnitSettings.Name);
                // The dialog's update option is enabled only while digitizing or when positions
                // are used to assist digitizing.
                bool blnEnableUpdateOption = this.IsInDigitizeMode() || Editor.PositionSettings.PositionUsage == PositionUsageType.AssistDigitize;
                EnterCoordinatesViewModel dlgPointInfo = new EnterCoordinatesViewModel(blnEnableUpdateOption, this.m_app.Map.SpatialReference, this.m_app.Map.DatumTransformation, unitSettings.UnitOfLength);
                // The feature is matched by object class and ObjId rather than by reference, so a
                // different IObject instance for the same row still finds its item.
                Editor.FeatureItem itActive = this.SelectedNode.FeatureItems.Find((Editor.FeatureItem x) => x.Feature.ObjectClass.Equals(ftObj.ObjectClass) && x.Feature.ObjId == ftObj.ObjId);
                // Nothing is shown unless the feature is in the selected node and has an active
                // vertex, because LoadData needs that vertex.
                if (itActive != null && itActive.ActiveVertex != null)
                {
                    // The handler is attached before the dialog is shown so the result is never
                    // missed. Only OK applies the point; any other result leaves the node
                    // untouched.
                    dlgPointInfo.OnClosed += delegate(DialogViewResult result)
                    {
                        try
                        {
                            if (result == DialogViewResult.OK)
                            {
                                // Position first, then preview: the preview is rebuilt from the
                                // updated position, and listeners are told last so they see the
                                // final state.
                                this.SelectedNode.UpdatePosition(dlgPointInfo.Point);
                                this.SelectedNode.UpdateFeaturePreview(this.m_app.SurveySystem, false);
                                this.InvokeOnActivePositionChanged();
                            }
                        }
                        catch (Exception ex)
                        {
                            Editor.log.Error(ex);
                        }
                    };
                    // The dialog is filled with the active vertex so it opens showing the current
                    // coordinates.
                    dlgPointInfo.LoadData(itActive.ActiveVertex);
                    ((IMvxViewModel)null).ShowDialogViewModel(dlgPointInfo);
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        private void OnEditAttributesMenuSelected(IObject ftObj)
        {
            // The bundle carries no data. The feature to edit is handed over through
            // FeatureToEdit, which is set before the navigation starts.
            MvxBundle surveyBundle = new MvxBundle();
            this.FeatureToEdit = cast<IFeatureObject>.obj(ftObj);
            MvxExtensions.ShowViewModel<EditAttributesViewModel>(surveyBundle);
        }

        /// <summary>
        /// An async void handler: it is started from a menu event and awaits the confirmation
        /// dialog, so any error must be caught and logged inside it.
        /// </summary>
        private async void OnDeleteFeatureMenuSelected(IObject ftObj)
        {
            try
            {
                // Deleting is refused while streaming, since the streamed feature may be the one
                // targeted.
                if (this.IsInStreamingMode())
                {
                    ZenoApp.ShowInfo(Strings.ConfirmDeleteFeatureTitle, Strings.FunctionalityNotAvailableInStreaming);
                }
                else if ((await ZenoApp.ShowMessage(Strings.ConfirmDeleteFeatureTitle, Strings.ConfirmDeleteFeatureMessage, SurveyEngines.Strings.Yes, SurveyEngines.Strings.No)).Equals(DialogViewResult.OK))
                {
                    // The feature leaves the editor first, then its survey point links are removed
                    // while the object still exists. The object itself is deleted last.
                    this.RemoveFeature(ftObj, true);
                    this.m_app.Project.StorageSystem.RemoveSurveyPointLinks(ftObj);
                    ftObj.Delete();
                    this.InvokeOnActivePositionChanged();
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Runs on a worker thread so the confirmation dialog can be awaited without blocking the
        /// menu callback.
        /// </summary>
        private void OnFinalizeFeatureMenuSelected(IObject ftObj)
        {
            Task.Run(async delegate ()
            {
                try
                {
                    if (this.IsInStreamingMode())
                    {
                        ZenoApp.ShowInfo(Strings.ConfirmFinalizeFeatureTitle, Strings.FunctionalityNotAvailableInStreaming);
                    }
                    else
                    {
                        // Finalizing is allowed only when the current shape passes
                        // IsFeatureFinalizable. Otherwise the user gets an explanatory message.
                        IGeometry ftShape = AppCore.AppUtilities.GetShape(ftObj, null, null);
                        bool isFinalizable = AppUtilities.IsFeatureFinalizable(ftShape);
                        if (isFinalizable)
                        {
                            // Missing required attributes do not block finalizing outright. The
                            // user is asked, and any answer other than OK cancels.
                            if (!this.ValidateRequiredAttributes(ftObj))
                            {
                                if (!(await ZenoApp.ShowMessage(Strings.ConfirmFinalizeFeatureTitle, Strings.RequiredAttributesMessage, SurveyEngines.Strings.Yes, SurveyEngines.Strings.No)).Equals(DialogViewResult.OK))
                                {
                                    return;
                                }
                            }
                            // Finalizing only takes the feature out of the editor. Unlike delete,
                            // the object and its links are kept.
                            this.RemoveFeature(ftObj, true);
                            this.InvokeOnActivePositionChanged();
                        }
                        else
                        {
                            ZenoApp.ShowInfo(Strings.ConfirmFinalizeFeatureTitle, Strings.FinalizeFeatureMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Editor.log.Error(ex);
                }
            });
        }

        /// <summary>
        /// Creates a new feature in the same class with the source's shape, accuracy values and
        /// every field value, then saves it.
        /// </summary>
        private void OnCloneFeatureMenuSelected(IObject ftObj)
        {
            try
            {
                if (this.IsInStreamingMode())
                {
                    ZenoApp.ShowInfo(Strings.ConfirmCloneFeatureTitle, Strings.FunctionalityNotAvailableInStreaming);
                }
                else if (trycast<IFeatureObject>.obj(ftObj))
                {
                    IFeatureClass ftClass = (IFeatureClass)ftObj.ObjectClass;
                    IFeatureObject ftObjNew = ftClass.CreateFeature();
                    IGeometry ftGeom = AppCore.AppUtilities.GetShape(ftObj, null, null);
                    IPositionQuality accuracy;
                    if ((accuracy = cast<IPositionQuality>.obj(ftGeom)) != null)
                    {
                        // All three entries start as NaN, so any value GetAccuracy does not fill
                        // is carried over as NaN rather than zero.
                        double[] stdDev = new double[]
                        {
                            double.NaN,
                            double.NaN,
                            double.NaN
                        };
                        Editor.GetAccuracy(ftObj, stdDev);
                        // Array order is reversed relative to the property names: index 2 is 3D,
                        // index 1 is 2D and index 0 is Z.
                        accuracy.StdDev3D = stdDev[2];
                        accuracy.StdDev2D = stdDev[1];
                        accuracy.StdDevZ = stdDev[0];
                    }
                    ftObjNew.Shape = ftGeom;
                    // Fields are copied by position, which relies on both features belonging to
                    // the same class and so sharing one field list.
                    for (int i = 0; i < ((ITable)ftClass).Fields.NumFields; i++)
                    {
                        ftObjNew.SetValue(i, ftObj.GetValue(i));
                    }
                    ftObjNew.Save();
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Cuts the given polygon feature against every other polygon feature it touches, on a
        /// worker thread. Touched features are briefly highlighted and any pinned copies are
        /// refreshed.
        /// </summary>
        private void OnCutFeatureMenuSelected(IObject objNew)
        {
            Task.Run(delegate ()
            {
                try
                {
                    if (this.IsInStreamingMode())
                    {
                        ZenoApp.ShowInfo(Strings.ConfirmCloneFeatureTitle, Strings.FunctionalityNotAvailableInStreaming);
                    }
                    else
                    {
                        IFeatureObject ftCut = cast<IFeatureObject>.obj(objNew);
                        if (ftCut != null)
                        {
                            IPolygon polyCut = cast<IPolygon>.obj(AppCore.AppUtilities.GetShape(objNew, null, null));
                            if (polyCut != null)
                            {
                                // The spatial filter uses the cut polygon's envelope. This only
                                // narrows the candidates, and the exact overlap tests come later.
                                IEnvelope docEnv = new EnvelopeClass();
                                polyCut.GetEnvelope(ref docEnv);
                                ISpatialQueryFilter ftFilter = new SpatialQueryFilterClass();
                                ftFilter.Geometry = docEnv;
                                IMap map = this.m_map;
                                List<Editor.FeatureItem> ftModified = new List<Editor.FeatureItem>();
                                for (int i = 0; i < map.NumLayers; i++)
                                {
                                    ILayer ly = map.GetLayer(i);
                                    IFeatureLayer ftLayer = cast<IFeatureLayer>.obj(ly);
                                    // Only polygon layers are searched; point and line features
                                    // are never cut.
                                    if (ftLayer != null && ftLayer.FeatureClass.ShapeType == alrinorGeometryType.alrinorGeometryPolygon)
                                    {
                                        IFeatureObject ftObj;
                                        IFeatureCursor ftCursor = ftLayer.Search(ftFilter, true);
                                        while (ftCursor != null && (ftObj = ftCursor.NextFeature()) != null)
                                        {
                                            // The cut feature itself turns up in its own search,
                                            // so it is skipped by class and ObjId.
                                            if (!ftObj.ObjectClass.Equals(ftCut.ObjectClass) || ftObj.ObjId != ftCut.ObjId)
                                            {
                                                IPolygon polyObj = cast<IPolygon>.obj(AppCore.AppUtilities.GetShape(ftObj, null, null));
                                                IRelationalOperator ftRelCut = cast<IRelationalOperator>.obj(polyCut);
                                                IFeatureObject ftMod = null;
                                                IGeometry ftNew = null;
                                                // When the cut polygon overlaps the other polygon or
                                                // lies inside it, the other polygon loses the cut
                                                // area. For example, a small cut inside a field
                                                // polygon leaves a hole in the field.
                                                if (ftRelCut.Overlaps(polyObj) || ftRelCut.Within(polyObj))
                                                {
                                                    ITopologicalOperator ftOp = cast<ITopologicalOperator>.obj(polyObj);
                                                    ftNew = ftOp.Difference(polyCut);
                                                    if (ftNew != null)
                                                    {
                                                        ftMod = ftObj;
                                                    }
                                                }
                                                else if (cast<IRelationalOperator>.obj(polyObj).Within(polyCut))
                                                {
                                                    ITopologicalOperator ftOp2 = cast<ITopologicalOperator>.obj(polyCut);
                                                    ftNew = ftOp2.Difference(polyObj);
                                                    if (ftNew != null)
                                                    {
                                                        ftMod = ftCut;
                                                        // polyCut is replaced with the reduced shape so
                                                        // later candidates are tested against it. The
                                                        // envelope filter keeps the original extent.
                                                        polyCut = (IPolygon)ftNew;
                                                    }
                                                }
                                                if (ftMod != null && ftNew != null)
                                                {
                                                    // The old shape is kept so vertex positions can be
                                                    // compared after the save, allowing survey point
                                                    // links to be renumbered.
                                                    IGeometry ftOld = ftMod.Shape;
                                                    ftMod.Shape = ftNew;
                                                    ftMod.Save();
                                                    StorageSystem stgObj = this.m_app.Project.StorageSystem;
                                                    List<GDB_FVToSP> surveyPoints = stgObj.GetFeatureLinkInfo(ftMod);
                                                    if (surveyPoints != null)
                                                    {
                                                        // CompareGeometries returns a list of indexes that
                                                        // is compared against each link's FVID.
                                                        List<int> indLinks = CompareGeometries((IPointCollection)ftOld, (IPointCollection)ftNew);
                                                        foreach (GDB_FVToSP spObj in surveyPoints)
                                                        {
                                                            int index;
                                                            // Finds the position in indLinks whose entry equals
                                                            // the link's FVID. If none matches, index ends equal
                                                            // to indLinks.Count.
                                                            for (index = 0; index < indLinks.Count && spObj.FVID != indLinks[index]; index++)
                                                            {
                                                            }
                                                            // A link is left alone only when its FVID is found
                                                            // at the position equal to that FVID. Otherwise it
                                                            // is removed, and it is re-inserted at the found
                                                            // position if there was one.
                                                            if (index >= indLinks.Count || index != (int)spObj.FVID)
                                                            {
                                                                stgObj.RemoveSurveyPointLink(ftMod, spObj.FVID, false);
                                                                if (index < indLinks.Count && index != (int)spObj.FVID)
                                                                {
                                                                    stgObj.InsertSurveyPointLink(ftMod, index, spObj.SPID, false);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A feature can be modified several times, for
                                                    // example the cut feature trimmed by more than one
                                                    // polygon, so each feature is listed once by class
                                                    // and ObjId.
                                                    if (!ftModified.Exists((Editor.FeatureItem x) => x.Feature.ObjectClass.Equals(ftMod.ObjectClass) && x.Feature.ObjId == ftMod.ObjId))
                                                    {
                                                        ftModified.Add(new Editor.FeatureItem(this, ly, ftMod));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Modified features are selected so the user sees which were
                                // changed.
                                foreach (Editor.FeatureItem itFt in ftModified)
                                {
                                    itFt.SelectFeature();
                                }
                                // The selection stays visible for half a second before being
                                // cleared.
                                Java.Lang.Thread.Sleep(500);
                                foreach (Editor.FeatureItem itFt2 in ftModified)
                                {
                                    itFt2.ClearSelection();
                                    // If the feature is pinned, only the first match returned is
                                    // refreshed: node index at [0][0] and item index at [0][1].
                                    List<int[]> index2 = Editor.m_ftManager.FindPinnedFeatures(itFt2.Feature);
                                    if (index2 != null)
                                    {
                                        Editor.m_ftManager.PinnedNodes[index2[0][0]].FeatureItems[index2[0][1]].UpdateFeature(itFt2.Feature);
                                    }
                                }
                                // When nothing was cut, the user gets a short toast instead of a
                                // silent no-op.
                                if (ftModified.Count == 0)
                                {
                                    // The toast is posted to the main thread because this code
                                    // runs inside Task.Run and Android views can only be touched
                                    // on the UI thread.
                                    MvxSingleton<IMvxMainThreadDispatcher>.Instance.RequestMainThreadAction(delegate ()
                                    {
                                        Toast.MakeText(((Android.Views.View)this.m_app.ActiveView).Context, Strings.NoFeaturesCutMessage, ToastLength.Short).Show();
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Editor.log.Error(ex);
                }
            });
        }

        /// <summary>
        /// Removes the pan gesture from the map when the feature tag closes.
        /// </summary>
        private void OnFeatureTagClosed()
        {
            try
            {
                ((IGestures)this.m_map).Remove(this.m_panGesture);
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Clicking a tag opens the context menu for that tag's feature, titled with the tag name.
        /// </summary>
        private void OnFeatureTagClicked(IFeatureTagItem featureTag)
        {
            this.ShowContextMenu(featureTag.Name, featureTag.Feature);
        }

        /// <summary>
        /// Opens the feature class picker, and AddFeatureClass receives the dialog result when it
        /// closes.
        /// </summary>
        private void OnAddFeatureTagClicked(IFeatureTagItem featureTag)
        {
            try
            {
                this.SelectFeatureClass(new DialogEvents.OnClosedEventHandler(this.AddFeatureClass));
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Removing a tag from a node that has one feature or fewer is handled as dismissing the
        /// menu and hiding the tag. Otherwise only that feature and its tag item are removed.
        /// </summary>
        private void OnRemoveFeatureTagClicked(IFeatureTagItem featureTag)
        {
            try
            {
                if (this.SelectedNode.FeatureItems.Count <= 1)
                {
                    this.OnNotAMenuSelected(featureTag.Feature);
                    this.m_ftTag.Hide();
                }
                else
                {
                    this.RemoveActiveFeature(featureTag.Feature);
                    this.m_ftTag.RemoveItem(featureTag);
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Selection is cleared only when no context menu is showing, so a feature picked from the
        /// selector stays highlighted while its menu is open.
        /// </summary>
        private void OnFeatureSelectorClosed()
        {
            try
            {
                if (this.m_ctxMenu == null || !this.m_ctxMenu.IsVisible())
                {
                    this.SelectedNode.ClearSelection();
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Clears the whole node's selection, then selects only the first item holding the same
        /// feature reference as the new tag.
        /// </summary>
        private void OnFeatureSelectorChanged(IFeatureTagItem oldItem, IFeatureTagItem newItem)
        {
            try
            {
                this.SelectedNode.ClearSelection();
                foreach (Editor.FeatureItem itActive in this.SelectedNode.FeatureItems)
                {
                    if (itActive.Feature == newItem.Feature)
                    {
                        itActive.SelectFeature();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Marks that a feature was chosen and opens its context menu, titled with the name of the
        /// map layer holding the feature.
        /// </summary>
        private void OnFeatureSelectorClicked(IFeatureTagItem item)
        {
            try
            {
                this.m_bFeatureSelected = true;
                ILayer lyCurrent = GetLayer(this.m_map, item.Feature);
                this.ShowContextMenu(lyCurrent.Name, item.Feature);
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
            }
        }

        /// <summary>
        /// Position of the manager's active node. Returns null when there is no active node or
        /// reading it fails.
        /// </summary>
        public IPoint ActivePosition
        {
            get
            {
                IPoint point = null;
                try
                {
                    if (Editor.m_ftManager.ActiveNode != null)
                    {
                        point = Editor.m_ftManager.ActiveNode.Position;
                    }
                }
                catch (Exception ex)
                {
                    Editor.log.Error(ex);
                }
                return point;
            }
        }

        /// <summary>
        /// Collects features from every pinned node except the last one in the list, each listed
        /// once by class and ObjId.
        /// </summary>
        public IEnumerable<IObject> PausedFeatures
        {
            get
            {
                List<IObject> list = new List<IObject>();
                try
                {
                    List<Editor.FeatureNode> lst = Editor.m_ftManager.PinnedNodes;
                    // The loop bound is Count - 1, so the final pinned node is left out.
                    for (int j = 0; j < lst.Count - 1; j++)
                    {
                        foreach (Editor.FeatureItem ftItem in lst[j].FeatureItems)
                        {
                            // Duplicates are checked by class and ObjId because the same feature
                            // can appear in several pinned nodes.
                            if (list.Find((IObject x) => x.ObjectClass.Equals(ftItem.Feature.ObjectClass) && x.ObjId == ftItem.Feature.ObjId) == null)
                            {
                                IObject objNext = cast<IObject>.obj(ftItem.Feature);
                                if (objNext != null)
                                {
                                    list.Add(objNext);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Editor.log.Error(ex);
                }
                return list;
            }
        }

        /// <summary>
        /// Features of the active node, leaving out any whose Feature is null or still new
        /// (unsaved). Returns an empty list when there is no active node or on error.
        /// </summary>
        public IEnumerable<IObject> ActiveFeatures
        {
            get
            {
                List<IObject> list = new List<IObject>();
                try
                {
                    Editor.FeatureNode node = Editor.m_ftManager.ActiveNode;
                    if (node != null && node.FeatureItems.Count > 0)
                    {
                        foreach (Editor.FeatureItem ftItem in node.FeatureItems)
                        {
                            if (ftItem.Feature != null && !ftItem.Feature.IsNew())
                            {
                                IObject objActive = cast<IObject>.obj(ftItem.Feature);
                                if (objActive != null)
                                {
                                    list.Add(objActive);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Editor.log.Error(ex);
                }
                return list;
            }
        }

        /// <summary>
        /// Read straight from the shared position settings, so every editor instance reports the
        /// same value.
        /// </summary>
        public PositionUsageType PositionUsageType
        {
            get
            {
                return Editor.PositionSettings.PositionUsage;
            }
        }

        /// <summary>
        /// Only the editor itself can change the activation type; outside code can just read it.
        /// </summary>
        public PositionActivationType PositionActivationType
        {
            get
            {
                return this.m_ePositionActivationType;
            }
            private set
            {
                this.m_ePositionActivationType = value;
            }
        }

        public bool IsInStreamingMode()
        {
            return this.m_bStreaming;
        }

        /// <summary>
        /// Starts streaming at the given point. Returns true only when an active node could be
        /// obtained and the point was added.
        /// </summary>
        public async Task<bool> StartStreaming(IPoint pt)
        {
            bool bStarted;
            try
            {
                // Streaming state is reset first, so a missing node or an exception leaves
                // streaming off with no stale last point or time.
                this.m_bStreaming = false;
                this.m_ptLastPointStreamed = null;
                this.m_dtLastPointStreamed = default(DateTime);
                // GetNode(true) is awaited before anything else. A null node means streaming does
                // not start and no event is raised.
                FeatureNode nActive = await this.GetNode(true);
                if (nActive != null)
                {
                    // The starting point is added before the streaming flag is set. The point and
                    // current time are then recorded as the last streamed sample.
                    this.AddPosition(pt);
                    this.m_bStreaming = true;
                    this.m_ptLastPointStreamed = pt;
                    this.m_dtLastPointStreamed = DateTime.Now;
                    this.InvokeOnStreamingStarted();
                }
                bStarted = this.m_bStreaming;
            }
            catch (Exception ex)
            {
                Editor.log.Error(ex);
                // Any failure is reported as not started, although the flag may already have been
                // set if the started event itself threw.
                bStarted = false;
            }
            return bStarted;
        }

        /// <summary>
        /// Clears all streaming state and raises the stopped event, even when streaming was not
        /// running.
        /// </summary>
        public void StopStreaming()
        {
            this.m_bStreaming = false;
            this.m_ptLastPointStreamed = null;
            this.m_dtLastPointStreamed = default(DateTime);
            this.InvokeOnStreamingStopped();
        }
	}
}
