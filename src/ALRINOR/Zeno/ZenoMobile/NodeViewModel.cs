/*
 * Wraps a map layer as a node in an expandable tree, where each node finds its depth, root, indent
 * and visibility by walking up its Parent links. Parent links are kept by the Children setter and,
 * for observable child collections, by a collection-changed handler. Setting IsExpanded updates
 * the expand image and tells the node and its direct children to re-check IsVisible. MoveTo shifts
 * a node between parents, and ChildrenList flattens a subtree for display.
 */
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class NodeViewModel : MvxViewModel, ITreeNode, IReorderableItem
    {
        /// <summary>
        /// ExpandImage holds ImgOpen while the node is collapsed and ImgClose while it is expanded,
        /// as set by IsExpanded.
        /// </summary>
        private const string  ImgOpen= "Open";
        private const string  ImgClose = "Close";
        private string m_strExpandImage = ImgOpen;

        public NodeViewModel()
        {
        }
        /// <summary>
        /// Layer is get-only, so only this constructor sets it; a node made with the parameterless
        /// constructor has a null Layer, and IsActivated then dereferences null.
        /// </summary>
        public NodeViewModel(ILayer layer)
        {
            Layer = layer;
            Name = layer.Name;            
            Symbol = AppUtilities.GetLayerSymbolImage(layer);
        }
        /// <summary>
        /// Item
        /// </summary>
        public object Item { get; set; }

        /// <summary>
        /// Parent
        /// </summary>
        public ITreeNode Parent { get; set; }

        /// <summary>
        /// Layer
        /// </summary>
        public ILayer Layer { get; }

        #region Common properties for HDD and Shared layer

        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Activatable
        /// </summary>
        public bool Activatable
        {
            // Only the root (Level 0) and its direct children (Level 1) are activatable.
            get { return Level <= 1; }
        }
        /// <summary>
        /// IsActivated
        /// </summary>
        public bool IsActivated
        {
            // There is no backing field: the value is read from and written to the layer's
            // Visible, so the change event fires only when set through this property.
            get { return Layer.Visible; }
            set
            {
                Layer.Visible = value;
                RaisePropertyChanged(() => IsActivated);
            }
        }

        /// <summary>
        /// Root
        /// </summary>
        public ITreeNode Root
        {
            // Recurses up the Parent chain; a node with no parent is its own root.
            get { return Parent == null ? this : Parent.Root; }
        }

        /// <summary>
        /// Padding
        /// </summary>
        public int Padding
        {
            // Level 2 gives 40 and Level 3 gives 60, while Levels 0 and 1 both give 0, so
            // first-level nodes sit flush with the root rather than 20 in.
            get { return Level > 1 ? Level * 20 : 0; }
        }

        /// <summary>
        /// Level
        /// </summary>
        public int Level
        {
            // Root is 0, a child 1 and a grandchild 2; it is recomputed on each read, so it
            // follows reparenting.
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        /// <summary>
        /// HasChildren
        /// </summary>
        public bool HasChildren
        {
            // True for any assigned list, even an empty one, which is why MoveTo sets Children to
            // null once the last child leaves.
            get { return this.Children != null; }
        }

        private bool m_isSelected;

        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// IsVisible
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // A node is visible only if every ancestor up to the root is expanded; the root is
                // always visible.
                if (Parent == null)
                {
                    return true;
                }
                else if (this.Parent.IsExpanded)
                {
                    return this.Parent.IsVisible;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Image to show on expand button
        /// </summary>
        public string ExpandImage
        {
            get { return m_strExpandImage; }
            set
            {
                m_strExpandImage = value;
                RaisePropertyChanged(() => ExpandImage);
            }
        }
        /// <summary>
        /// Expands and collapses the tree
        /// </summary>
        public ICommand ExpandCommand { get; set; }

        bool m_IsExpanded = false;
        /// <summary>
        /// Expands or collapses the tree
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return m_IsExpanded;
            }
            set
            {
                m_IsExpanded = value;

                ExpandImage = m_IsExpanded ?
                    ImgClose : ImgOpen;
                    // Only direct children deriving from MvxNotifyPropertyChanged are told to
                    // re-check IsVisible; grandchildren get no event here.
                    RaisePropertyChanged("IsExpanded");
                RaisePropertyChanged("IsVisible");
                if (Children != null)
                {
                    foreach (var child in Children.OfType<MvxNotifyPropertyChanged>())
                    {
                        child.RaisePropertyChanged(() => IsVisible);
                    }
                }
            }
        }

        IList<ITreeNode> pChildren;
        /// <summary>
        /// Children
        /// </summary>
        public IList<ITreeNode> Children
        {
            get
            {
                return pChildren;
            }
            set
            {
                // Detaches the handler from the old collection so it stops reparenting nodes into
                // this one.
                var col = pChildren as INotifyCollectionChanged;
                if (pChildren != null && col != null)
                    col.CollectionChanged -= ChildrenChanged;

                pChildren = value;

                // Items already in the list raise no add event, so they are given this parent
                // here.
                if (value != null)
                    foreach (ITreeNode i in value)
                        i.Parent = this;

                col = value as INotifyCollectionChanged;
                // Only observable collections keep Parent links current after assignment; items
                // later inserted into a plain list, such as the one MoveTo creates, need Parent
                // set by the caller.
                if (col != null)
                    (col).CollectionChanged += ChildrenChanged;

                RaisePropertyChanged(() => Children);
            }
        }

        /// <summary>
        /// Added items adopt this node; removed items are detached only if they still point here,
        /// so a node already given a new parent keeps it.
        /// </summary>
        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ITreeNode n in e.NewItems)
                    n.Parent = this;
            }
            if (e.OldItems != null)
            {
                foreach (ITreeNode n in e.OldItems)
                {
                    if (n.Parent.Equals(this))
                        n.Parent = null;
                }
            }
        }

        /// <summary>
        /// Needs a non-null Parent. Takes the node out of the old parent's list, nulls that list if
        /// it is now empty, creates a list on the new parent if needed, inserts at newIndex (0 to
        /// Count, as IList.Insert requires) and expands the new parent so the node shows.
        /// </summary>
        public void MoveTo(ITreeNode newParent, int newIndex)
        {
            var oldParent = Parent;
            oldParent.Children.Remove(this);
            if (oldParent.Children.Count == 0) oldParent.Children = null;
            (oldParent as NodeViewModel)?.RaiseAllPropertiesChanged();
            if (newParent.Children == null)
            {
                newParent.Children = new List<ITreeNode>();
            }
            newParent.Children.Insert(newIndex, this);
            // Set directly because a plain list raises no event to do it.
            Parent = newParent;
            Parent.IsExpanded = true;
            (Parent as NodeViewModel)?.RaiseAllPropertiesChanged();
            this?.RaiseAllPropertiesChanged();
        }

        private List<ITreeNode> m_ChildrenList;
        /// <summary>
        /// Returns a collection, consisting of this node (unless it is the root) and all its descendants
        /// </summary>
        public IEnumerable<ITreeNode> ChildrenList
        {
            get
            {
                // Rebuilt on every read. Order is preorder: a root with children A (holding A1)
                // and B yields A, A1, B.
                m_ChildrenList = new List<ITreeNode>();
                if (Parent != null)
                {
                    m_ChildrenList.Add(this);
                }
                if (Children != null)
                    foreach (ITreeNode n in Children)
                    {
                        m_ChildrenList.AddRange(n.ChildrenList);
                    }
                return m_ChildrenList;
            }
        }

        #endregion /Common properties for HDD and Shared layer

        #region IReorderableItem Implementation

        /// <summary>
        /// These reorder flags are only stored here; no code in this class reads them.
        /// </summary>
        public bool IsReordering { get; set; }
        public bool IsValidPosition { get; set; }
        #endregion
    }
}
