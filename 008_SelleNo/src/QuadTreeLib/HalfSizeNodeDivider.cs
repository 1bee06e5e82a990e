using System;

namespace QuadTreeLib
{
    public class HalfSizeNodeDivider : IQuadTreeNodeDivider
	{
        public QuadTreeNode CreateNewRoot(QuadTreeNode currentRoot)
        {
            return new ProportioanteSizeNodeDivider().CreateNewRoot(currentRoot);
        }
        public void CreateSubNodes(QuadTreeNode parentNode)
        {
            var bounds = parentNode.Bounds;
            // Ranges of ten cells or fewer stay leaves, which ends the subdivision.
            if (parentNode.Bounds.ColumnsCount * parentNode.Bounds.RowsCount <= 10)
		        return;
            int row = bounds.Start.Row;
            int column = bounds.Start.Column;
            int columns = bounds.ColumnsCount / 2;
            int rows = bounds.RowsCount / 2;
            int newDepth = parentNode.Depth;
            QuadTree quadTree = parentNode.QuadTree;
		        // Quarters are added top-left, top-right, bottom-left, bottom-right. For example,
		        // 8 rows by 6 columns from (0,0) gives 4x3 blocks at (0,0), (0,3), (4,0) and
		        // (4,3). With an odd count the right or bottom quarters take the extra column or row.
		        parentNode.Nodes.Add(new QuadTreeNode(SourceGrid.Range.From(bounds.Start, rows, columns), newDepth, quadTree));
                parentNode.Nodes.Add(new QuadTreeNode(SourceGrid.Range.From(new SourceGrid.Position(row, column + columns), rows, bounds.ColumnsCount - columns), newDepth, quadTree));
                parentNode.Nodes.Add(new QuadTreeNode(SourceGrid.Range.From(new SourceGrid.Position(row + rows, column), bounds.RowsCount - rows, columns), newDepth, quadTree));
                parentNode.Nodes.Add(new QuadTreeNode(SourceGrid.Range.From(new SourceGrid.Position(row + rows, column + columns), bounds.RowsCount - rows, bounds.ColumnsCount - columns), newDepth, quadTree));
        }
	}
}
