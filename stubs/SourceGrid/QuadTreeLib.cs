// Stand-in for QuadTreeLib (spatial index over grid ranges): the node, tree and divider types the
// vendored 008_SelleNo/src/QuadTreeLib/HalfSizeNodeDivider.cs builds on.
using System.Collections.Generic;

namespace QuadTreeLib
{
    public interface IQuadTreeNodeDivider
    {
    }

    /// <summary>
    /// The tree its nodes belong to.
    /// </summary>
    public class QuadTree
    {
    }

    public class QuadTreeNode
    {
        private readonly List<QuadTreeNode> _nodes = new List<QuadTreeNode>();

        public QuadTreeNode(SourceGrid.Range bounds, int depth, QuadTree quadTree)
        {
            Bounds = bounds;
            Depth = depth;
            QuadTree = quadTree;
        }

        public SourceGrid.Range Bounds { get; private set; }

        public int Depth { get; private set; }

        public QuadTree QuadTree { get; private set; }

        public List<QuadTreeNode> Nodes { get { return _nodes; } }
    }

    /// <summary>
    /// Grows the tree by a root twice the size of the current one, which becomes its first child.
    /// </summary>
    public class ProportioanteSizeNodeDivider
    {
        public QuadTreeNode CreateNewRoot(QuadTreeNode currentRoot)
        {
            SourceGrid.Range bounds = currentRoot.Bounds;
            QuadTreeNode root = new QuadTreeNode(SourceGrid.Range.From(bounds.Start, bounds.RowsCount * 2, bounds.ColumnsCount * 2),
                currentRoot.Depth, currentRoot.QuadTree);
            root.Nodes.Add(currentRoot);
            return root;
        }
    }
}
