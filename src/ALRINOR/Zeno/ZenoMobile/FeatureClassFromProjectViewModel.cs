/*
 * Lets the user pick feature layers from projects other than the active one and add them to the
 * current map. InitFromBundle fills Items with one ProjectItem per project; each ProjectItem wraps
 * its project's feature layers as LayerItems, which stay out of Items until their project is
 * clicked open. ItemClick and ItemLongClick share SelectedLayers and IsEditModeEnabled: a plain
 * click on a layer adds it at once, while a long click enters a multi-select mode where clicks
 * toggle selection. AddSelectedLayers passes the layers' shapefile paths to LayerFileController
 * and, through map events, copies each source layer's symbol and fields onto the layer the map
 * creates.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.ZenoMobile;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ALRINOR.Zeno.Map;
using ITable = ALRINOR.Zeno.GeoDatabase.ITable;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureClassFromProjectViewModel : MvxViewModel
    {
        /// <summary>
        /// List row for one feature layer of a project; its Visibility doubles as the expanded flag
        /// that ItemClick checks to decide whether the row is currently in Items.
        /// </summary>
        public class LayerItem : SelectableListViewItem
        {
            private ILayer m_layer;
            public ILayer Layer
            {
                get { return m_layer; }
                set
                {
                    m_layer = value;
                    // Name is copied from the layer so the row shows it, and
                    // CopyLayerSymbologyAndDomains later finds the source row by this name; a null
                    // layer throws here.
                    Name = m_layer.Name;

                    RaisePropertyChanged(() => Layer);
                }
            }
            public ISymbol Symbol { get; set; }
            public IProject Project { get; set; }

            private ZenoVisibility m_visibility;
            public ZenoVisibility Visibility
            {
                get { return m_visibility; }
                set
                {
                    m_visibility = value;

                    RaisePropertyChanged(() => Visibility);
                }
            }
            
            /// <summary>
            /// A new row starts hidden (Gone) with no button or radio button, so it only enters the
            /// list when ItemClick expands its project.
            /// </summary>
            public LayerItem()
            {
                IsButtonClickable = false;
                IsButtonVisible = false;
                RadioButtonVisibility = ZenoVisibility.Gone;
                Visibility = ZenoVisibility.Gone;
                NotifyIsActiveChangedProperty = true;
            }
            
        }
        public class ProjectItem : ProjectItemViewModel
        {
            private ObservableCollection<LayerItem> m_layers;
            public ObservableCollection<LayerItem> Layers
            {
                get { return m_layers; }
                set
                {
                    m_layers = value;

                    RaisePropertyChanged(() => Layers);
                }
            }

            /// <summary>
            /// Hides the base Project property so that setting it also rebuilds Layers from the new
            /// project.
            /// </summary>
            public new IProject Project
            {
                get
                {
                    return base.Project;
                }
                set
                {
                    base.Project = value;
                    // Keeps only layers that cast to IFeatureLayer and wraps each in a LayerItem
                    // carrying its symbol and owning project, which AddSelectedLayers uses to
                    // build the file path; any earlier LayerItems are replaced by new ones.
                    Layers = new ObservableCollection<LayerItem>(Project.Layers.Where(item => ((ComObjectRoot)item).TryCast<IFeatureLayer>()).Select(item =>
                        new LayerItem() { Symbol = ((IFeatureLayer)item).Symbol, Layer = item, Project = value }));
                }
            }
        }

        /// <summary>
        /// True while the list is in multi-select mode; the click commands switch it on and off.
        /// </summary>
        private bool m_isEditModeEnabled;
        public bool IsEditModeEnabled
        {
            get
            {
                return m_isEditModeEnabled;
            }
            set
            {
                m_isEditModeEnabled = value;

                RaisePropertyChanged(() => IsEditModeEnabled);
            }
        }

        private System.Windows.Input.ICommand m_itemClick;
        public System.Windows.Input.ICommand ItemClick
        {
            get
            {
                return m_itemClick;
            }
            set
            {
                m_itemClick = value;

                RaisePropertyChanged(() => ItemClick);
            }
        }

        private System.Windows.Input.ICommand m_itemLongClick;
        public System.Windows.Input.ICommand ItemLongClick
        {
            get
            {
                return m_itemLongClick;
            }
            set
            {
                m_itemLongClick = value;

                RaisePropertyChanged(() => ItemLongClick);
            }
        }

        /// <summary>
        /// Layers picked for adding; both commands keep each row's IsSelected in step with its
        /// membership here.
        /// </summary>
        public ObservableCollection<LayerItem> SelectedLayers { get; set; }

        /// <summary>
        /// Flat list shown by the view: project rows, plus the layer rows of any expanded project
        /// placed right after it; it stays null until InitFromBundle runs.
        /// </summary>
        public ObservableCollection<SelectableListViewItem> Items { get; set; }

        public FeatureClassFromProjectViewModel()
        {
            SelectedLayers = new ObservableCollection<LayerItem>();
            // A long click always enters edit mode, then either toggles a whole project's layers
            // or hands a layer row to ItemClick, which toggles that row because edit mode is now
            // on.
            ItemLongClick = new MvxCommand<SelectableListViewItem>(item =>
            {
                try
                {
                    if (!IsEditModeEnabled)
                    {
                        IsEditModeEnabled = true;
                    }
                    if (item is ProjectItem)
                    {
                        ObservableCollection<LayerItem> layers = ((ProjectItem)item).Layers;
                        // If every layer is already selected the long click clears them all,
                        // otherwise it adds only the missing ones so SelectedLayers holds no
                        // duplicates. A project with no layers counts as all selected, nothing
                        // changes, and the count check below turns edit mode back off.
                        if (layers.All(layer => layer.IsSelected))
                        {
                            foreach (LayerItem layer in layers)
                            {
                                SelectedLayers.Remove(layer);
                                layer.IsSelected = false;
                            }
                        }
                        else
                        {
                            foreach (LayerItem layer in layers.Where(layer => !SelectedLayers.Contains(layer)))
                            {
                                SelectedLayers.Add(layer);
                                layer.IsSelected = true;
                            }
                        }
                    }
                    else
                    {
                        ItemClick.Execute(item);
                    }

                    // Leaving edit mode once nothing is selected makes the next plain click on a
                    // layer add it straight away.
                    if (SelectedLayers.Count == 0)
                        IsEditModeEnabled = false;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });

            // On a project row this expands or collapses its layers; on a layer row it toggles
            // selection in edit mode, or otherwise adds the clicked layer at once.
            ItemClick = new MvxCommand<SelectableListViewItem>(item =>
            {
                try
                {
                    if (item is ProjectItem)
                    {
                        // Each layer is inserted at the same index just below the project, so with
                        // layers A and B the list becomes project, B, A. Layers are toggled one by
                        // one, each following its own Visibility.
                        int index = Items.IndexOf(item) + 1;
                        foreach (LayerItem layer in ((ProjectItem)item).Layers)
                        {
                            if (layer.Visibility == ZenoVisibility.Gone)
                            {
                                layer.Visibility = ZenoVisibility.Visible;
                                Items.Insert(index, layer);
                            }
                            else
                            {
                                layer.Visibility = ZenoVisibility.Gone;
                                Items.Remove(layer);
                            }
                        }
                    }
                    else if (IsEditModeEnabled)
                    {
                        if (!SelectedLayers.Contains(item))
                        {
                            SelectedLayers.Add(item as LayerItem);
                            item.IsSelected = true;
                        }
                        else
                        {
                            SelectedLayers.Remove(item as LayerItem);
                            item.IsSelected = false;
                        }

                        if (SelectedLayers.Count == 0)
                            IsEditModeEnabled = false;
                    }
                    else
                    {
                        // The clicked layer joins any rows already in SelectedLayers, and
                        // AddSelectedLayers adds all of them together.
                        SelectedLayers.Add(item as LayerItem);
                        AddSelectedLayers();
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
        }

        /// <summary>
        /// Builds Items from every project the application manages; each project is added in its
        /// own try block, so one that fails is logged and the rest still appear.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                Items = new ObservableCollection<SelectableListViewItem>();
                foreach (IProject project in ((IProjectManagement)ZenoApp.GetInstance()).Projects)
                {
                    try
                    {
                        AddProjectItem(project);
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
        }

        /// <summary>
        /// The ProjectItem, including its layer list, is built for every project; only the
        /// reference comparison below decides whether it is shown.
        /// </summary>
        private void AddProjectItem(IProject project)
        {
            IProject activeProject = ((IZenoMobileApplication)ZenoApp.GetInstance()).Project;
            ProjectItem projectItem = new ProjectItem();
            projectItem.Project = project;
            projectItem.IsButtonVisible = false;
            projectItem.IsButtonClickable = false;
            //do not add the active project
            if (activeProject != project)
            {
                Items.Add(projectItem);
            }
        }

        /// <summary>
        /// Runs when the map reports a new layer: if it is a feature layer, finds the selected
        /// source row with the same name and gives the new layer a clone of the source symbol and
        /// of each source field. First throws when no selected row has that name, and the event
        /// handlers catch and log it.
        /// </summary>
        private void CopyLayerSymbologyAndDomains(ILayer lyr)
        {
            IFeatureLayer newFl = cast<IFeatureLayer>.obj(lyr);
            if (newFl == null)
                return;

            IFeatureLayer srcFl = (IFeatureLayer)SelectedLayers.First(x => x.Name == lyr.Name).Layer;
            newFl.Symbol = (ISymbol)cast<IClone>.obj(srcFl.Symbol).Clone();

            ITable nt = (ITable)newFl.FeatureClass;

            // update Fields! -> Copy Domains
            var nFields = nt.Fields.NumFields;
            var sFields = ((ITable)srcFl.FeatureClass).Fields;

            // Fields are matched by position: the new table's field count drives the loop and
            // source field i replaces new field i.
            for (int i = 0; i < nFields; i++)
            {
                var sField = sFields.GetField(i);
                var nField = (IField)cast<IClone>.obj(sField).Clone();

                // autonumber field -> startValue from 1
                IAutoNumberField auNumberField = cast<IAutoNumberField>.obj(nField);
                if (auNumberField != null)
                {
                    // Set on the clone before it is stored, so the new layer counts from 1 and the
                    // source project's field keeps its own start value.
                    auNumberField.StartValue = 1;
                }
                // Each clone is stored back at its index; once every field is replaced the map is
                // notified through LayerModified.
                nt.UpdateField(i, nField);
            }

            ((IZenoMobileApp)ZenoApp.GetInstance())
                .Map.LayerModified(cast<ILayer>.obj(newFl));
        }
        /// <summary>
        /// Map event handlers, attached only during AddSelectedLayers; each wraps the copy in a try
        /// block so a failure on one layer is logged instead of reaching the map's event code.
        /// </summary>
        private void OnLayerAdded(ILayer lyr)
        {
            try
            {
                CopyLayerSymbologyAndDomains(lyr);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// The insert position is ignored; an inserted layer gets the same copy as an added one.
        /// </summary>
        private void OnLayerInserted(int index, ILayer lyr)
        {
            try
            {
                CopyLayerSymbologyAndDomains(lyr);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Subscribes to the map's layer events before handing paths to LayerFileController, so the
        /// layers it loads trigger the symbol and field copy; the handlers are removed and the view
        /// closed only when the controller reports the selection finished.
        /// </summary>
        public void AddSelectedLayers()
        {
            IMapEvents mapEvents = null;
            try
            {
                mapEvents = (IMapEvents)((IZenoMobileApp)ZenoApp.GetInstance()).Map;
                mapEvents.OnLayerAdded += OnLayerAdded;
                mapEvents.OnLayerInserted += OnLayerInserted;

                List<string> featureLayers = new List<string>();

                foreach (LayerItem item in SelectedLayers)
                {
                    // Each path is the project's root folder, then the layer name, then .shp, with
                    // no separator added between them: root Proj/ and layer Roads give
                    // Proj/Roads.shp.
                    featureLayers.Add(item.Project.GetPath(ProjectPathType.Root) +
                                      item.Layer.Name + ".shp");
                }

                LayerFileController layerFileController = new LayerFileController();
                // If the controller never raises this event the handlers stay attached and the
                // view stays open.
                layerFileController.OnFilesSelectionFinished += () =>
                                                                {
                                                                    if (mapEvents != null)
                                                                    {
                                                                        mapEvents.OnLayerAdded -= OnLayerAdded;
                                                                        mapEvents.OnLayerInserted -= OnLayerInserted;
                                                                    }

                                                                    Close(this);
                                                                };

                layerFileController.OnFilesSelected(featureLayers.ToArray());

                // SelectedLayers is not cleared here; CopyLayerSymbologyAndDomains looks the
                // source layers up there by name.
                IsEditModeEnabled = false;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
