/*
 * Extends the node contract with visible nodes and a bool-returning move attempt.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.UIControls
{
    public interface ITree : ITreeNode
    {
        IList<ITreeNode> VisibleItems { get; }

        bool TryMoveNode(ITreeNode item, ITreeNode itemBefore);
    }
}
