/*
 * Row collection in which all rows share one height, starting from the grid's DefaultHeight.
 * Setting any row's height changes that shared value, and layout runs again only when the value
 * actually changes.
 */
using SourceGrid.Cells.Virtual;
using SourceGrid.Cells.Layout;
using System.Runtime.CompilerServices;
using SourceGrid.Cells.Controllers;

namespace SourceGrid
{
	public abstract class RowsSimpleBase : RowsBase
	{
        private int mRowHeight;

        public RowsSimpleBase(GridVirtual grid):base(grid)
        {
            this.mRowHeight = grid.DefaultHeight;
        }

        public int RowHeight
        {
            get { return this.mRowHeight; }
            set
            {
                if (mRowHeight != value)
                {
                    this.mRowHeight = value;
                    this.PerformLayout();
                }
            }
        }

		public override int GetHeight(int row)
		{
			return RowHeight;
		}

		public override void SetHeight(int row, int height)
		{
			RowHeight = height;
		}
	}
}
