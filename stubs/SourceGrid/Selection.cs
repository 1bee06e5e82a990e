// Stand-in for SourceGrid's selection (SourceGrid.Selection): FreeSelection keeps single cells (Cell
// mode), RowSelection whole rows (Row mode); every change repaints the grid and notifies it once.
// Written from the callers in 008_SelleNo.
using System.Collections.Generic;

namespace SourceGrid.Selection
{
    public abstract class SelectionBase
    {
        private readonly GridVirtual _grid;

        protected SelectionBase(GridVirtual grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// True when the row holds a selected cell.
        /// </summary>
        public abstract bool IsSelectedRow(int row);

        public abstract bool IsSelectedCell(Position position);

        /// <summary>
        /// Clears the selection; mantainFocus keeps the focused cell focused.
        /// </summary>
        public void ResetSelection(bool mantainFocus)
        {
            if (!mantainFocus)
                _grid.SetFocusPosition(Position.Empty);
            if (Clear())
                OnChanged();
        }

        /// <summary>
        /// Selects or deselects one position; true when that changed anything.
        /// </summary>
        internal abstract bool Set(Position position, bool select);

        internal abstract bool Clear();

        /// <summary>
        /// Drops what lies in removed rows and moves what lies below them up.
        /// </summary>
        internal abstract void RowRemoved(int row);

        internal void SelectRange(Range range)
        {
            for (int r = range.Start.Row; r <= range.End.Row; r++)
                for (int c = range.Start.Column; c <= range.End.Column; c++)
                    Set(new Position(r, c), true);
        }

        internal void OnChanged()
        {
            _grid.OnSelectionChangedInternal();
        }
    }

    public class FreeSelection : SelectionBase
    {
        private readonly HashSet<Position> _cells = new HashSet<Position>();

        public FreeSelection(GridVirtual grid)
            : base(grid)
        {
        }

        public override bool IsSelectedRow(int row)
        {
            foreach (Position p in _cells)
            {
                if (p.Row == row)
                    return true;
            }
            return false;
        }

        public override bool IsSelectedCell(Position position)
        {
            return _cells.Contains(position);
        }

        internal override bool Set(Position position, bool select)
        {
            return select ? _cells.Add(position) : _cells.Remove(position);
        }

        internal override bool Clear()
        {
            bool any = _cells.Count > 0;
            _cells.Clear();
            return any;
        }

        internal override void RowRemoved(int row)
        {
            List<Position> kept = new List<Position>();
            foreach (Position p in _cells)
            {
                if (p.Row < row)
                    kept.Add(p);
                else if (p.Row > row)
                    kept.Add(new Position(p.Row - 1, p.Column));
            }
            _cells.Clear();
            _cells.UnionWith(kept);
        }
    }

    public class RowSelection : SelectionBase
    {
        private readonly SortedSet<int> _rows = new SortedSet<int>();

        public RowSelection(GridVirtual grid)
            : base(grid)
        {
        }

        public override bool IsSelectedRow(int row)
        {
            return _rows.Contains(row);
        }

        public override bool IsSelectedCell(Position position)
        {
            return _rows.Contains(position.Row);
        }

        internal override bool Set(Position position, bool select)
        {
            return select ? _rows.Add(position.Row) : _rows.Remove(position.Row);
        }

        internal override bool Clear()
        {
            bool any = _rows.Count > 0;
            _rows.Clear();
            return any;
        }

        internal override void RowRemoved(int row)
        {
            List<int> kept = new List<int>();
            foreach (int r in _rows)
            {
                if (r != row)
                    kept.Add(r < row ? r : r - 1);
            }
            _rows.Clear();
            _rows.UnionWith(kept);
        }
    }
}
