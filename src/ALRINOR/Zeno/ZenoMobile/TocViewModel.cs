/*
 * Presents the map's layers as a table of contents and lets the user select, delete, rename, add
 * and reorder them. RefreshLayers rebuilds the Children tree from the map, or in custom mode from
 * the sublayers of one CAD drawing layer, and exposes its visible nodes as Entries, listed top to
 * bottom, while map layer indexes count from the bottom. Poke turns a tap into either a selection
 * toggle or a layer settings popup with a computed layer path. A drag runs CanStartReorder,
 * StartReorder and EndReorder in that order, and the new order reaches the map only through
 * SaveLayers, on pause or via EntriesReordered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using log4net;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class TocViewModel : NodeViewModel, ITree, ITreeNode, IReorderable
    {
        /// <summary>
        /// Shared by all instances and incremented by each constructor, so each instance gets its
        /// own number for the log messages.
        /// </summary>
        static int m_InstanceCount = 0;
        private int m_InstanceNumber;
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Map index of the layer whose sublayers are listed when UseCustomLayers is set; it is
        /// also the first part of every layer path built in custom mode.
        /// </summary>
        private int m_iCustomLayerIndex = 0;
        private IZenoMobileApp m_app;
        private bool m_bIsReordering;
        private ITreeNode m_SelectedNode;
        public static string CustomSubLayers = "CustomLayers"; //key for bundle data


        /// <summary>
        /// Rows in display order, top first. Rebuilds assign a new collection, so each assignment
        /// is followed by raising PropertyChanged for Entries.
        /// </summary>
        public ObservableCollection<ITreeNode> Entries { get; set; } = new ObservableCollection<ITreeNode>();

        public TocViewModel()
        {
            IsExpanded = true;
            m_InstanceNumber = m_InstanceCount = m_InstanceCount + 1;
            Children = new List<ITreeNode>();
        }

        public bool UseCustomLayers { get; set; }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                // Only a bundle carrying this key switches to custom mode; its value must parse as
                // an integer, otherwise the exception is logged and m_app is left unassigned.
                if (parameters.Data.ContainsKey(CustomSubLayers))
                {
                    m_iCustomLayerIndex = int.Parse(parameters.Data[CustomSubLayers]);
                    UseCustomLayers = true;
                }

                m_app = ZenoApp.GetInstance() as IZenoMobileApp;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Reloads the rows from the map each time the view resumes.
        /// </summary>
        public void OnResume()
        {
            RefreshLayers();
        }

        public void OnPause()
        {
            // Pausing writes the displayed order of the map layers back to the map.
            SaveLayers();
        }

        public void Poke(object child)
        {
            log.Debug($"ItemSelectionUpdated from Instance: {m_InstanceNumber}");
            try
            {
                NodeViewModel item = child as NodeViewModel;
                // In edit mode a tap only toggles the selection of the row with the same layer Id;
                // the count and list properties are computed on read, so their changes are raised
                // here by hand.
                if (IsInEditMode)
                {
                    ITreeNode uci = Entries.SingleOrDefault(delegate(ITreeNode e) { return(e as NodeViewModel).Layer.Id == item.Layer.Id; });
                    if (uci!=null)
                        uci.IsSelected = !uci.IsSelected;
                    this.RaisePropertyChanged(() => this.SelectedLayersCount);
                    this.RaisePropertyChanged(() => this.SelectedLayers);
                }
                else if (!m_bIsReordering)
                {
                    //not in reorder mode: clicking on a layer should bring up the layer settings popup
                    ITreeNode uc = Entries.SingleOrDefault(delegate(ITreeNode l) { return(l as NodeViewModel).Layer.Id == item.Layer.Id; });

                    if (uc==null)
                        return;

                    string sLayerPath = "";
                    // Position counted from the bottom row, matching map indexes, which also count
                    // from the bottom.
                    int selectedLayerIndex=Entries.Reverse().ToList().IndexOf(uc);

                    //clicked layer within custom layer : layer handle is given by sequence index of clicked layer instead of
                    //based on index of layer within group layer
                    if (uc.Parent is TocViewModel)
                    {
                        if (!UseCustomLayers)
                        {
                            // For rows A, B, b1, b2, C top to bottom, with b1 and b2 the expanded
                            // sublayers of B, tapping A gives bottom-first index 4 and level 2
                            // (from b2 and b1), so the path is 2, A's map index when C is 0 and B
                            // is 1.
                            var level = Entries.Reverse().Take(selectedLayerIndex).Where(x => x.Parent != this).ToList().Count;
                            // Subtracts the sublayer rows below the clicked item (its own and those
                            // of drawings under it) from its bottom-first position before building
                            // the layer path.
                            sLayerPath = (selectedLayerIndex - level).ToString();
                        }
                        else
                        {
                            // Every row here is a sublayer of the drawing at m_iCustomLayerIndex,
                            // so the path is that index and the row's top-first position, e.g.
                            // "3,0" for the first row when the index is 3.
                            selectedLayerIndex=Entries.ToList().IndexOf(uc);
                            sLayerPath = m_iCustomLayerIndex + "," + selectedLayerIndex;

                        }
                    }
                    
                    //clicked layer within group layer, but not within custom layer
                    else if (uc.Parent is NodeViewModel)
                    {
                        // Group part: the parent's bottom-first position among Level 1 entries;
                        // sublayer part: the row's top-first position inside the group. With
                        // bottom-first rows C, b2, b1, B, A, tapping b1 gives index 2 and parent
                        // index 3, so (2 - 3) * -1 - 1 = 0; if C, B and A are the Level 1 entries,
                        // B is 1 and the path is "1,0".
                        sLayerPath = Entries.Reverse().Where(x => x.Level == 1).ToList().IndexOf(uc.Parent) + "," + ((selectedLayerIndex - Entries.Reverse().ToList().IndexOf(uc.Parent)) * -1 - 1);
                    }

                    LayerSettingsFactory.ShowLayerSettingsViewForLayer((uc as NodeViewModel).Layer, sLayerPath);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Refuses when several rows are selected or the item's Level is above 1. An expanded item
        /// is collapsed first, which rebuilds Entries without its sublayer rows.
        /// </summary>
        public bool CanStartReorder(object selectedItem)
        {
            if (SelectedLayersCount > 1||(selectedItem!=null)&&(selectedItem as NodeViewModel).Level > 1) return false;

            if (selectedItem != null && (selectedItem as NodeViewModel).IsExpanded)
                OnExpandFeatureClicked((selectedItem as NodeViewModel).Name);
            IsInEditMode = true;
            m_bIsReordering = false;
            return true;
        }

        /// <summary>
        /// Leaving edit mode clears IsSelected on every row; the node kept here is the one
        /// EndReorder moves.
        /// </summary>
        public void StartReorder(object selectedItem)
        {
            IsInEditMode = false;
            m_bIsReordering = true;
            m_SelectedNode = selectedItem as ITreeNode;
        }
        /// <summary>
        /// Each proposed position is allowed; the node's new place is worked out only in EndReorder
        /// from its position in Entries at that time.
        /// </summary>
        public bool TryReorder(object selectedItem, object itemBefore)
        {
            return true;
        }

        public bool CanAccept(object selectedItem, object otherItem)
        {
            return false;
        }
        public async Task<bool> Accept(object selectedItem, object otherItem)
        {
            return false;
        }

        public void EndReorder()
        {
            try
            {
                if (m_SelectedNode != null)
                {
                    // New sibling index is the number of rows above the node with the same Level
                    // and this as parent, so sublayer rows are not counted; with rows A, C, B, b1,
                    // b2 after dragging C up, C gets index 1.
                    int iNewIndex = Entries.Take(Entries.IndexOf(m_SelectedNode)).Reverse().ToList().Where(i => i.Level == m_SelectedNode.Level && i.Parent == this).Count();
                    m_SelectedNode.MoveTo(this, iNewIndex);

                    // Rebuilds the rows from the reordered tree; the map itself changes only in
                    // SaveLayers.
                    Entries = new ObservableCollection<ITreeNode>(ChildrenList.Where((c) => { return c.IsVisible; }));
                    this.RaisePropertyChanged(() => this.Entries);
                    m_bIsReordering = false;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void RefreshLayers()
        {
            try
            {
                log.Debug($"RefreshLayers from Instance: {m_InstanceNumber}");
                Entries.Clear();

                if (!UseCustomLayers)
                {
                    IMap map = m_app.Map;
                    List<ITreeNode> newChildren = new List<ITreeNode>();

                    // Walks map indexes from highest to lowest so the topmost map layer becomes
                    // the first child.
                    for (int i = map.NumLayers - 1; i >= 0; --i)
                    {
                        ILayer layer = map.GetLayer(i);
                        NodeViewModel tntvm = new NodeViewModel(layer);

                        // CAD drawing layers get their sublayers as children and an expand
                        // command; other layers get no children.
                        if (layer.TryCast<ICadDrawingLayer>())
                        {
                            List<NodeViewModel> children = new List<NodeViewModel>();
                            tntvm.ExpandCommand = new MvxCommand<string>(OnExpandFeatureClicked);
                            children = LayerSettingsCadDrawingViewModel.GetRealLayers((cast<ICadDrawingLayer>.obj(layer))).Select(x => (new NodeViewModel(x))).ToList();
                            tntvm.Children = new List<ITreeNode>(children);
                        }
                        newChildren.Add(tntvm);
                    }
                    Children = new List<ITreeNode>(newChildren);

                }
                else
                {
                    // Lists every sublayer of the drawing at m_iCustomLayerIndex as a top-level
                    // child; if that layer is not a CAD drawing the list stays empty.
                    List<NodeViewModel> children = new List<NodeViewModel>();
                    ILayer layer = AppUtilities.GetLayer(m_iCustomLayerIndex);
                    if (layer.TryCast<ICadDrawingLayer>())
                    {
                        children = LayerSettingsCadDrawingViewModel.GetAllLayersFromGroupLayer((cast<ICadDrawingLayer>.obj(layer))).Select(x => (new NodeViewModel(x))).ToList();
                    }
                    Children = new List<ITreeNode>(children);
                }
                // Only nodes whose IsVisible is true become rows.
                Entries = new ObservableCollection<ITreeNode>(ChildrenList.Where((c) => { return c.IsVisible; }));
                this.RaisePropertyChanged(() => this.Entries);
                
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Toggles the first row with the given display name and rebuilds the rows; used by the
        /// expand commands of CAD drawing rows and by CanStartReorder.
        /// </summary>
        private void OnExpandFeatureClicked(string obj)
        {

            ITreeNode clicked = Entries.Where(x => (x as NodeViewModel).Name == obj).FirstOrDefault();

            clicked.IsExpanded = !clicked.IsExpanded;
            Entries = new ObservableCollection<ITreeNode>(ChildrenList.Where((c) => { return c.IsVisible; }));
            this.RaisePropertyChanged(() => this.Entries);
        }


        private void SaveLayers()
        {
            try
            {
                // Entries runs from top to bottom, so the first entry gets the highest map index.
                // With 3 layers, the entries are moved to indexes 2, 1 and 0 in turn. Only map
                // layers are moved: the sublayers of a CAD drawing (its expanded rows, or the whole
                // custom list) are not in the map.
                if (UseCustomLayers)
                    return;
                int iNewLayerIndex = m_app.Map.NumLayers - 1;
                // Only rows whose parent is this view model are map layers.
                foreach (NodeViewModel node in Entries.Where((e) => { return e.Parent == this; }))
                {
                    m_app.Map.MoveLayer(node.Layer, iNewLayerIndex--);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private bool m_bIsInEditMode;
        /// <summary>
        /// Setting the current value again does nothing; turning edit mode off clears IsSelected on
        /// every row.
        /// </summary>
        public bool IsInEditMode
        {
            get { return m_bIsInEditMode; }
            set
            {
                if (value == m_bIsInEditMode)
                    return;
                m_bIsInEditMode = value;
                if (!m_bIsInEditMode)
                    Entries.ForEach((e) => { e.IsSelected = false; });
                this.RaisePropertyChanged(() => this.IsInEditMode);
            }
        }

        /// <summary>
        /// Recomputed from Entries on each read, like SelectedLayers below; callers raise their
        /// changes themselves.
        /// </summary>
        public int SelectedLayersCount
        {
            get { return Entries.Where((e) => { return e.IsSelected; }).Count(); }
        }

        public IEnumerable<ILayer> SelectedLayers
        {
            get { return Entries?.Where((e) => { return e.IsSelected; }).Select((e) => { return (e as NodeViewModel).Layer; }).ToList(); }
        }

        #region Commands
        /// <summary>
        /// Each read creates a new command. The rows are reloaded when the add dialog closes,
        /// whatever its result.
        /// </summary>
        public System.Windows.Input.ICommand AddLayerCommand=>new MvxCommand(AddLayer);

        private void AddLayer()
        {
            try
            {
                MvxBundle addDataBundle = new MvxBundle();
                AddDataViewModel adviewmodel = new AddDataViewModel();
                adviewmodel.OnClosed += (Framework.DialogViewResult r) =>
                {
                    RefreshLayers();
                };
                adviewmodel.Init(addDataBundle);
                MvxExtensions.ShowDialogViewModel(null, adviewmodel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public System.Windows.Input.ICommand DeleteSelectedLayersCommand=>new MvxCommand(DeleteSelectedLayers);

        private void DeleteSelectedLayers()
        {
            try
            {
                // The selection is copied before the dialog opens, so OK removes the layers that
                // were selected when the command ran.
                List<ITreeNode> deleteList = Entries.Where((e) => { return e.IsSelected; }).ToList();
                if (deleteList.Count() == 0)
                    return;


                ConfirmationDialogViewModel confirmationDialogViewModel = new ConfirmationDialogViewModel();
                confirmationDialogViewModel.Title = Strings.DeleteLayer;
                confirmationDialogViewModel.Message = Strings.ConfirmDeleteLayer;
                confirmationDialogViewModel.AcceptButtonText = Strings.OK;
                confirmationDialogViewModel.CancelButtonText = Strings.Cancel;
                confirmationDialogViewModel.OnClosed += delegate (DialogViewResult result)
                {
                    try
                    {
                        if (result == DialogViewResult.OK)
                        {
                            foreach (ITreeNode node in deleteList)
                            {
                                m_app.Map.RemoveLayer((node as NodeViewModel).Layer);
                            }


                            RefreshLayers();
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                    }
                };

                this.ShowDialogViewModel(confirmationDialogViewModel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public System.Windows.Input.ICommand RenameSelectedLayerCommand=>new MvxCommand(RenameSelectedLayer);

        private void RenameSelectedLayer()
        {
            try
            {
                // Needs exactly one selected row whose layer is a feature, CAD drawing or CAD
                // layer; the dialog gets that layer's current name under "FeatureLayerName", and
                // the rows reload when it closes.
                if (SelectedLayersCount!=1||(!SelectedLayers.Single().TryCast<IFeatureLayer>() && !SelectedLayers.Single().TryCast<ICadDrawingLayer>()&& !SelectedLayers.Single().TryCast<ICadLayer>()))
                    return;

                MvxBundle bundle = new MvxBundle();
                bundle.Data.Add("FeatureLayerName", SelectedLayers.Single().Name);


                LayerEditViewModel layerEditViewmodel = new LayerEditViewModel();
                layerEditViewmodel.Init(bundle);

                layerEditViewmodel.OnClosed += delegate(DialogViewResult _) {
                    RefreshLayers();
                };

                MvxExtensions.ShowDialogViewModel(null, layerEditViewmodel);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
        #endregion

        #region ITree implementation

        /// <summary>
        /// Allows every move without changing anything.
        /// </summary>
        public bool TryMoveNode(ITreeNode item, ITreeNode itemBefore)
        {
            return true;
        }

        /// <summary>
        /// A copy of Entries, so changes to it leave the rows untouched.
        /// </summary>
        public IList<ITreeNode> VisibleItems => new List<ITreeNode>(Entries);

        /// <summary>
        /// Writes the current row order to the map without rebuilding the rows.
        /// </summary>
        public System.Windows.Input.ICommand EntriesReordered => new MvxCommand(() => SaveLayers());
        #endregion
    }
}
