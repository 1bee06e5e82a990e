// Stand-in for the SourceGrid library (WinForms grid): positions, ranges, cell context, the row and
// column collections with their size events, and the enums the planning board sets. Written from the
// callers in 008_SelleNo.
using System;
using System.Collections.Generic;

namespace SourceGrid
{
    public enum EditableMode
    {
        DoubleClick,
        SingleClick
    }

    public enum AutoSizeMode
    {
        None
    }

    public enum CellOptimizeMode
    {
        ForRows
    }

    public enum GridSelectionMode
    {
        Cell,
        Row
    }

    public enum GridSpecialKeys
    {
        Default
    }

    /// <summary>
    /// A row and column index pair.
    /// </summary>
    public struct Position : IEquatable<Position>
    {
        public static readonly Position Empty = new Position(-1, -1);

        private int _row;
        private int _column;

        public Position(int row, int column)
        {
            _row = row;
            _column = column;
        }

        public int Row { get { return _row; } }

        public int Column { get { return _column; } }

        public bool IsEmpty { get { return _row < 0 || _column < 0; } }

        public bool Equals(Position other)
        {
            return _row == other._row && _column == other._column;
        }

        public override bool Equals(object obj)
        {
            return obj is Position && Equals((Position)obj);
        }

        public override int GetHashCode()
        {
            return _row * 4099 + _column;
        }
    }

    /// <summary>
    /// A rectangle of cells from Start to End, both included.
    /// </summary>
    public struct Range
    {
        private Position _start;
        private Position _end;

        public Range(int startRow, int startCol, int endRow, int endCol)
        {
            _start = new Position(Math.Min(startRow, endRow), Math.Min(startCol, endCol));
            _end = new Position(Math.Max(startRow, endRow), Math.Max(startCol, endCol));
        }

        public Range(Position start, Position end)
            : this(start.Row, start.Column, end.Row, end.Column)
        {
        }

        public static Range From(Position start, int rows, int columns)
        {
            return new Range(start.Row, start.Column, start.Row + rows - 1, start.Column + columns - 1);
        }

        public Position Start { get { return _start; } }

        public Position End { get { return _end; } }

        public int RowsCount { get { return _end.Row - _start.Row + 1; } }

        public int ColumnsCount { get { return _end.Column - _start.Column + 1; } }
    }

    /// <summary>
    /// The grid, position and cell an event is about. Setting Value goes through the cell, so a change
    /// reaches the cell's controllers when the cell is placed in a grid.
    /// </summary>
    public class CellContext
    {
        public CellContext()
        {
        }

        public CellContext(GridVirtual grid, Position position, Cells.ICellVirtual cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }

        public GridVirtual Grid { get; set; }

        public Position Position { get; set; }

        public Cells.ICellVirtual Cell { get; set; }

        public object Value
        {
            get
            {
                Cells.ICell cell = Cell as Cells.ICell;
                return cell == null ? null : cell.Value;
            }
            set
            {
                ((Cells.ICell)Cell).Value = value;
            }
        }
    }

    public class ColumnInfo
    {
        private GridColumns _owner;
        private int _width;
        internal int _index;

        internal ColumnInfo(GridColumns owner, int index, int width)
        {
            _owner = owner;
            _index = index;
            _width = width;
        }

        /// <summary>
        /// Current index in the grid; -1 once the column is removed.
        /// </summary>
        public int Index { get { return _index; } }

        public int Width
        {
            get { return _width; }
            set
            {
                if (value < 0)
                    value = 0;
                // Reported also when unchanged: the board keeps a column's width only through this
                // event, so a width equal to the default would otherwise be saved as 0.
                _width = value;
                if (_index >= 0)
                    _owner.OnWidthChanged(this);
            }
        }

        /// <summary>
        /// Widths are set by code or by dragging the header edge; the grid never sizes a column itself.
        /// </summary>
        public AutoSizeMode AutoSizeMode { get; set; }

        internal void SetWidthSilent(int width)
        {
            _width = Math.Max(0, width);
        }
    }

    public class RowInfo
    {
        private GridRows _owner;
        private int _height;
        internal int _index;

        internal RowInfo(GridRows owner, int index, int height)
        {
            _owner = owner;
            _index = index;
            _height = height;
        }

        /// <summary>
        /// Current index in the grid; -1 once the row is removed.
        /// </summary>
        public int Index { get { return _index; } }

        public int Height
        {
            get { return _height; }
            set
            {
                if (value < 0)
                    value = 0;
                if (value == _height)
                    return;
                _height = value;
                if (_index >= 0)
                    _owner.OnHeightChanged(this);
            }
        }

        internal void SetHeightSilent(int height)
        {
            _height = Math.Max(0, height);
        }
    }

    /// <summary>
    /// A row of the Grid.
    /// </summary>
    public class GridRow : RowInfo
    {
        internal GridRow(GridRows owner, int index, int height)
            : base(owner, index, height)
        {
        }
    }

    public class ColumnInfoEventArgs : EventArgs
    {
        public ColumnInfoEventArgs(ColumnInfo column)
        {
            Column = column;
        }

        public ColumnInfo Column { get; private set; }
    }

    public class RowInfoEventArgs : EventArgs
    {
        public RowInfoEventArgs(RowInfo row)
        {
            Row = row;
        }

        public RowInfo Row { get; private set; }
    }

    public delegate void ColumnInfoEventHandler(object sender, ColumnInfoEventArgs e);

    public delegate void RowInfoEventHandler(object sender, RowInfoEventArgs e);

    /// <summary>
    /// Base of the row collections: heights by row index.
    /// </summary>
    public abstract class RowsBase
    {
        private GridVirtual _grid;

        public RowsBase(GridVirtual grid)
        {
            _grid = grid;
        }

        public abstract int GetHeight(int row);

        public abstract void SetHeight(int row, int height);

        public void PerformLayout()
        {
            _grid.OnGridLayoutChanged();
        }
    }

    public class GridRows : RowsBase
    {
        private GridVirtual _grid;
        internal readonly List<GridRow> _list = new List<GridRow>();

        internal GridRows(GridVirtual grid)
            : base(grid)
        {
            _grid = grid;
        }

        public event RowInfoEventHandler RowHeightChanged;

        public int Count { get { return _list.Count; } }

        public GridRow this[int index] { get { return _list[index]; } }

        /// <summary>
        /// Removes the row with its cells; the rows below move up one index.
        /// </summary>
        public void Remove(int index)
        {
            _grid.RemoveRowAt(index);
        }

        public override int GetHeight(int row)
        {
            return _list[row].Height;
        }

        public override void SetHeight(int row, int height)
        {
            _list[row].Height = height;
        }

        internal void OnHeightChanged(RowInfo row)
        {
            _grid.OnGridLayoutChanged();
            if (RowHeightChanged != null)
                RowHeightChanged(_grid, new RowInfoEventArgs(row));
        }

        internal void Reindex()
        {
            for (int i = 0; i < _list.Count; i++)
                _list[i]._index = i;
        }
    }

    public class GridColumns
    {
        private GridVirtual _grid;
        internal readonly List<ColumnInfo> _list = new List<ColumnInfo>();

        internal GridColumns(GridVirtual grid)
        {
            _grid = grid;
        }

        public event ColumnInfoEventHandler ColumnWidthChanged;

        public int Count { get { return _list.Count; } }

        public ColumnInfo this[int index] { get { return _list[index]; } }

        internal void OnWidthChanged(ColumnInfo column)
        {
            _grid.OnGridLayoutChanged();
            if (ColumnWidthChanged != null)
                ColumnWidthChanged(_grid, new ColumnInfoEventArgs(column));
        }
    }

    /// <summary>
    /// Column type of the data-bound grid; only named by the vendored Conditions.ConditionCell.
    /// </summary>
    public class DataGridColumn
    {
    }
}
