/*
 * Declares a tree node that wraps an arbitrary object and links to its parent, root and children,
 * with level and expansion, selection and visibility state.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.UIControls
{
    public interface ITreeNode
    {
        IList<ITreeNode> Children { get; set; }

        IEnumerable<ITreeNode> ChildrenList { get; }

        ITreeNode Parent { get; set; }

        ITreeNode Root { get; }

        int Level { get; }

        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }

        bool HasChildren { get; }

        bool IsVisible { get; }

        object Item { get; set; }

        /// <summary>
        /// Takes the target parent and the node's index among that parent's children.
        /// </summary>
        void MoveTo(ITreeNode newParent, int newIndex);
    }
}
