// Stand-in for SourceGrid's GridVirtual and Grid (the WinForms grid control): cells stored by row and
// column with row/column spans, fixed rows and columns, scrolling by cells, per-cell views, header-edge
// resizing, selection, controllers and editors. The product's own members of Grid join as a partial
// part in 008_SelleNo. Written from the callers in 008_SelleNo.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;

namespace SourceGrid
{
    public partial class Grid : GridVirtual
    {
        public Grid()
        {
        }

        /// <summary>
        /// A position covered by a spanning cell answers with that cell.
        /// </summary>
        public ICell this[int row, int col]
        {
            get { return GetCell(row, col); }
            set { SetCell(row, col, (Cells.Cell)value); }
        }

        public CellOptimizeMode OptimizeMode { get; set; }

        /// <summary>
        /// Cells inside the new size stay, the others are dropped.
        /// </summary>
        public void Redim(int rows, int cols)
        {
            RedimGrid(rows, cols);
        }
    }

    public class GridVirtual : UserControl
    {
        private const int ResizeZone = 3;
        private const int DefaultWidth = 50;

        private readonly GridRows _rows;
        private readonly GridColumns _columns;
        // Cells by their start position, and the spanning cell at each covered position.
        private readonly List<Cells.Cell[]> _cells = new List<Cells.Cell[]>();
        private readonly List<Cells.Cell[]> _cover = new List<Cells.Cell[]>();

        private int _fixedRows;
        private int _fixedColumns;
        private int _scrollRow;
        private int _scrollCol;
        private readonly HScrollBar _hScroll = new HScrollBar();
        private readonly VScrollBar _vScroll = new VScrollBar();
        private bool _updatingScroll;
        private int[] _colLefts;
        private int[] _rowTops;

        private GridSelectionMode _selectionMode = GridSelectionMode.Cell;
        private SelectionBase _selection;
        private Position _focus = Position.Empty;

        private EditorBase _editor;
        private Cells.Cell _editCell;

        private Cells.Cell _downCell;
        private bool _dragStarted;
        private bool _dragClaimed;
        private Position _dragLast = Position.Empty;
        private bool _suppressClick;
        private ColumnInfo _resizeColumn;
        private RowInfo _resizeRow;
        private int _resizeFrom;
        private int _resizeOrigin;

        public GridVirtual()
        {
            _rows = new GridRows(this);
            _columns = new GridColumns(this);
            _selection = new FreeSelection(this);
            DefaultHeight = 20;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
            BackColor = SystemColors.AppWorkspace;
            _hScroll.Visible = false;
            _vScroll.Visible = false;
            _hScroll.ValueChanged += delegate { OnScrollBar(); };
            _vScroll.ValueChanged += delegate { OnScrollBar(); };
            Controls.Add(_hScroll);
            Controls.Add(_vScroll);
        }

        #region Properties

        public int DefaultHeight { get; set; }

        public GridRows Rows { get { return _rows; } }

        public GridColumns Columns { get { return _columns; } }

        public int RowsCount { get { return _rows.Count; } }

        public int ColumnsCount { get { return _columns.Count; } }

        public int FixedRows
        {
            get { return _fixedRows; }
            set { _fixedRows = Math.Max(0, value); OnGridLayoutChanged(); }
        }

        public int FixedColumns
        {
            get { return _fixedColumns; }
            set { _fixedColumns = Math.Max(0, value); OnGridLayoutChanged(); }
        }

        public SelectionBase Selection { get { return _selection; } }

        /// <summary>
        /// Cell selects single cells (FreeSelection), Row whole rows (RowSelection).
        /// </summary>
        public GridSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                if (value == _selectionMode)
                    return;
                _selectionMode = value;
                _selection = value == GridSelectionMode.Row ? (SelectionBase)new RowSelection(this) : new FreeSelection(this);
                OnSelectionChangedInternal();
            }
        }

        public bool EnableSort { get; set; }

        public bool CustomSort { get; set; }

        /// <summary>
        /// AutoStretchColumnsToFitWidth and AutoStretchRowsToFitHeight are only stored in this
        /// stub. Columns and rows keep the sizes they were given, and OnResize only updates the
        /// scroll bars. In SourceGrid, setting either one to true stretches the columns or rows to
        /// fill the available space, and they stretch again when the control is resized.
        /// </summary>
        public bool AutoStretchColumnsToFitWidth { get; set; }

        public bool AutoStretchRowsToFitHeight { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// SpecialKeys is only stored in this stub. OnKeyDown here passes each key to the focused
        /// cell's controllers and never moves the focus itself. In SourceGrid, the Default special
        /// keys let the arrow keys, Tab and Page Up/Down move the focus, and Ctrl+C copies the
        /// selection.
        /// </summary>
        public GridSpecialKeys SpecialKeys { get; set; }

        /// <summary>
        /// Scroll offset in cells: X = scrollable columns, Y = scrollable rows scrolled past.
        /// </summary>
        public Point CustomScrollPosition
        {
            get { return new Point(_scrollCol, _scrollRow); }
            set
            {
                _scrollCol = Math.Max(0, value.X);
                _scrollRow = Math.Max(0, value.Y);
                UpdateScrollBars();
                Invalidate();
            }
        }

        /// <summary>
        /// The grid keeps the size it is given, also with AutoSize set.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        #endregion

        #region Hooks for the product's part of Grid

        /// <summary>
        /// After every change of the selection.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
        }

        /// <summary>
        /// A double click on a cell, after its controllers and before its editor.
        /// </summary>
        protected virtual void OnCellDoubleClick(CellContext context)
        {
        }

        /// <summary>
        /// The left button went down on from and the pointer moved onto another cell; true claims
        /// the drag as a move instead of a drag-selection.
        /// </summary>
        protected virtual bool OnCellDragStarting(CellContext from)
        {
            return false;
        }

        /// <summary>
        /// A claimed drag was released over another cell.
        /// </summary>
        protected virtual void OnCellDragEnded(CellContext from, CellContext to)
        {
        }

        #endregion

        #region Cells

        internal Cells.Cell GetCell(int row, int col)
        {
            Cells.Cell cell = _cells[row][col];
            return cell != null ? cell : _cover[row][col];
        }

        internal void SetCell(int row, int col, Cells.Cell cell)
        {
            Cells.Cell old = _cells[row][col];
            if (old == cell)
                return;
            if (old != null)
                DropCell(old);
            if (cell != null)
            {
                if (cell._grid != null)
                    cell._grid.DropCell(cell);
                cell._grid = this;
                cell._row = _rows[row];
                cell._column = _columns[col];
                _cells[row][col] = cell;
                Cover(cell, true);
            }
            Invalidate();
        }

        private void DropCell(Cells.Cell cell)
        {
            if (cell == _editCell)
                EndEdit(true);
            if (cell._row.Index >= 0 && cell._column.Index >= 0 && _cells[cell._row.Index][cell._column.Index] == cell)
            {
                Cover(cell, false);
                _cells[cell._row.Index][cell._column.Index] = null;
            }
            cell._grid = null;
        }

        internal void ChangeSpan(Cells.Cell cell, int rowSpan, int columnSpan)
        {
            Cover(cell, false);
            cell.SetSpanFields(rowSpan, columnSpan);
            Cover(cell, true);
            Invalidate();
        }

        /// <summary>
        /// Marks (or clears) the positions a spanning cell covers, inside the grid's size.
        /// </summary>
        private void Cover(Cells.Cell cell, bool set)
        {
            Range range = cell.Range;
            int lastRow = Math.Min(range.End.Row, RowsCount - 1);
            int lastCol = Math.Min(range.End.Column, ColumnsCount - 1);
            for (int r = range.Start.Row; r <= lastRow; r++)
            {
                for (int c = range.Start.Column; c <= lastCol; c++)
                {
                    if (r == range.Start.Row && c == range.Start.Column)
                        continue;
                    if (set)
                        _cover[r][c] = cell;
                    else if (_cover[r][c] == cell)
                        _cover[r][c] = null;
                }
            }
        }

        private void RebuildCover()
        {
            for (int r = 0; r < RowsCount; r++)
                Array.Clear(_cover[r], 0, _cover[r].Length);
            for (int r = 0; r < RowsCount; r++)
            {
                foreach (Cells.Cell cell in _cells[r])
                {
                    if (cell != null && (cell.RowSpan > 1 || cell.ColumnSpan > 1))
                        Cover(cell, true);
                }
            }
        }

        internal void RedimGrid(int rows, int cols)
        {
            rows = Math.Max(0, rows);
            cols = Math.Max(0, cols);
            bool shrinks = rows < RowsCount || cols < ColumnsCount;
            if (_editCell != null)
                EndEdit(true);

            for (int r = RowsCount - 1; r >= rows; r--)
                DropRow(r);
            for (int c = ColumnsCount - 1; c >= cols; c--)
            {
                _columns._list[c]._index = -1;
                _columns._list.RemoveAt(c);
            }
            for (int c = ColumnsCount; c < cols; c++)
                _columns._list.Add(new ColumnInfo(_columns, c, DefaultWidth));
            for (int r = 0; r < _cells.Count; r++)
            {
                if (_cells[r].Length == cols)
                    continue;
                for (int c = cols; c < _cells[r].Length; c++)
                {
                    if (_cells[r][c] != null)
                        _cells[r][c]._grid = null;
                }
                Cells.Cell[] row = _cells[r];
                Array.Resize(ref row, cols);
                _cells[r] = row;
                _cover[r] = new Cells.Cell[cols];
            }
            for (int r = RowsCount; r < rows; r++)
            {
                _rows._list.Add(new GridRow(_rows, r, DefaultHeight));
                _cells.Add(new Cells.Cell[cols]);
                _cover.Add(new Cells.Cell[cols]);
            }
            RebuildCover();

            if (shrinks)
            {
                if (_focus.Row >= rows || _focus.Column >= cols)
                    _focus = Position.Empty;
                if (_selection.Clear())
                    OnSelectionChangedInternal();
            }
            OnGridLayoutChanged();
        }

        internal void RemoveRowAt(int index)
        {
            if (_editCell != null && _editCell._row.Index == index)
                EndEdit(true);
            DropRow(index);
            _rows.Reindex();
            RebuildCover();
            if (_focus.Row == index)
                _focus = Position.Empty;
            else if (_focus.Row > index)
                _focus = new Position(_focus.Row - 1, _focus.Column);
            _selection.RowRemoved(index);
            OnSelectionChangedInternal();
            OnGridLayoutChanged();
        }

        /// <summary>
        /// Takes a row and its cells out; the caller reindexes and rebuilds the cover.
        /// </summary>
        private void DropRow(int row)
        {
            foreach (Cells.Cell cell in _cells[row])
            {
                if (cell != null)
                    cell._grid = null;
            }
            _rows._list[row]._index = -1;
            _rows._list.RemoveAt(row);
            _cells.RemoveAt(row);
            _cover.RemoveAt(row);
        }

        public ICellVirtual[] GetCellsAtRow(int row)
        {
            ICellVirtual[] cells = new ICellVirtual[ColumnsCount];
            for (int c = 0; c < cells.Length; c++)
                cells[c] = GetCell(row, c);
            return cells;
        }

        public ICellVirtual[] GetCellsAtColumn(int column)
        {
            ICellVirtual[] cells = new ICellVirtual[RowsCount];
            for (int r = 0; r < cells.Length; r++)
                cells[r] = GetCell(r, column);
            return cells;
        }

        internal CellContext ContextOf(Cells.Cell cell)
        {
            return new CellContext(this, new Position(cell.Row.Index, cell.Column.Index), cell);
        }

        /// <summary>
        /// When a controller changes the value again, that change has reached every controller,
        /// so the controllers after it do not get the older value.
        /// </summary>
        internal void RaiseValueChanged(Cells.Cell cell)
        {
            CellContext context = ContextOf(cell);
            int changeCount = cell._changeCount;
            foreach (IController controller in cell.GetControllers())
            {
                controller.OnValueChanged(context, EventArgs.Empty);
                if (cell._changeCount != changeCount)
                    break;
            }
        }

        #endregion

        #region Layout and scrolling

        internal void OnGridLayoutChanged()
        {
            _colLefts = null;
            UpdateScrollBars();
            Invalidate();
        }

        private int ColumnLeftAbs(int col)
        {
            EnsureLayout();
            return _colLefts[col];
        }

        private int RowTopAbs(int row)
        {
            EnsureLayout();
            return _rowTops[row];
        }

        /// <summary>
        /// Left edges of the columns and top edges of the rows, unscrolled, each with one entry past
        /// the last; rebuilt after any size or count change.
        /// </summary>
        private void EnsureLayout()
        {
            if (_colLefts != null)
                return;
            int[] lefts = new int[ColumnsCount + 1];
            for (int c = 0; c < ColumnsCount; c++)
                lefts[c + 1] = lefts[c] + _columns._list[c].Width;
            int[] tops = new int[RowsCount + 1];
            for (int r = 0; r < RowsCount; r++)
                tops[r + 1] = tops[r] + _rows._list[r].Height;
            _rowTops = tops;
            _colLefts = lefts;
        }

        private int FixedColumnsCount { get { return Math.Min(_fixedColumns, ColumnsCount); } }

        private int FixedRowsCount { get { return Math.Min(_fixedRows, RowsCount); } }

        private int FixedWidth { get { return ColumnLeftAbs(FixedColumnsCount); } }

        private int FixedHeight { get { return RowTopAbs(FixedRowsCount); } }

        /// <summary>
        /// Client x of a column's left edge; scrollable columns are shifted by the scroll offset.
        /// </summary>
        private int ColumnLeft(int col)
        {
            int x = ColumnLeftAbs(col);
            if (col >= FixedColumnsCount)
                x -= ColumnLeftAbs(FixedColumnsCount + _scrollCol) - FixedWidth;
            return x;
        }

        private int RowTop(int row)
        {
            int y = RowTopAbs(row);
            if (row >= FixedRowsCount)
                y -= RowTopAbs(FixedRowsCount + _scrollRow) - FixedHeight;
            return y;
        }

        /// <summary>
        /// The client area left for the cells beside the scroll bars.
        /// </summary>
        private Rectangle CellsArea
        {
            get
            {
                Size client = ClientSize;
                return new Rectangle(0, 0, client.Width - (_vScroll.Visible ? _vScroll.Width : 0),
                    client.Height - (_hScroll.Visible ? _hScroll.Height : 0));
            }
        }

        /// <summary>
        /// The largest scroll offset that still fills the space after the fixed part.
        /// </summary>
        private static int MaxScroll(List<int> sizes, int fixedCount, int space)
        {
            int used = 0;
            for (int i = sizes.Count - 1; i >= fixedCount; i--)
            {
                used += sizes[i];
                if (used > space)
                    return i + 1 - fixedCount;
            }
            return 0;
        }

        private void UpdateScrollBars()
        {
            if (_updatingScroll)
                return;
            _updatingScroll = true;
            try
            {
                List<int> widths = new List<int>();
                foreach (ColumnInfo c in _columns._list)
                    widths.Add(c.Width);
                List<int> heights = new List<int>();
                foreach (GridRow r in _rows._list)
                    heights.Add(r.Height);
                int totalW = ColumnLeftAbs(ColumnsCount);
                int totalH = RowTopAbs(RowsCount);
                Size client = ClientSize;
                bool needH = totalW > client.Width;
                bool needV = totalH > client.Height - (needH ? _hScroll.Height : 0);
                needH = totalW > client.Width - (needV ? _vScroll.Width : 0);

                int maxCol = needH ? MaxScroll(widths, FixedColumnsCount, client.Width - (needV ? _vScroll.Width : 0) - FixedWidth) : 0;
                int maxRow = needV ? MaxScroll(heights, FixedRowsCount, client.Height - (needH ? _hScroll.Height : 0) - FixedHeight) : 0;
                _scrollCol = Math.Max(0, Math.Min(_scrollCol, maxCol));
                _scrollRow = Math.Max(0, Math.Min(_scrollRow, maxRow));

                _hScroll.Visible = needH && maxCol > 0;
                _vScroll.Visible = needV && maxRow > 0;
                _vScroll.Bounds = new Rectangle(client.Width - _vScroll.Width, 0, _vScroll.Width, client.Height - (_hScroll.Visible ? _hScroll.Height : 0));
                _hScroll.Bounds = new Rectangle(0, client.Height - _hScroll.Height, client.Width - (_vScroll.Visible ? _vScroll.Width : 0), _hScroll.Height);
                SetScrollBar(_hScroll, maxCol, _scrollCol);
                SetScrollBar(_vScroll, maxRow, _scrollRow);
            }
            finally
            {
                _updatingScroll = false;
            }
        }

        private static void SetScrollBar(ScrollBar bar, int max, int value)
        {
            bar.Minimum = 0;
            bar.SmallChange = 1;
            bar.LargeChange = Math.Max(1, Math.Min(10, max));
            bar.Maximum = max + bar.LargeChange - 1;
            bar.Value = value;
        }

        private void OnScrollBar()
        {
            if (_updatingScroll)
                return;
            EndEdit(false);
            _scrollCol = _hScroll.Value;
            _scrollRow = _vScroll.Value;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!_vScroll.Visible)
                return;
            int value = _vScroll.Value - Math.Sign(e.Delta) * 3;
            _vScroll.Value = Math.Max(0, Math.Min(value, _vScroll.Maximum - _vScroll.LargeChange + 1));
        }

        /// <summary>
        /// Scrolls until the cell's start is visible.
        /// </summary>
        public void ShowCell(Position position, bool ignorePartial)
        {
            if (position.Row >= FixedRowsCount && position.Row < RowsCount)
            {
                if (position.Row < FixedRowsCount + _scrollRow)
                    _scrollRow = position.Row - FixedRowsCount;
                Rectangle area = CellsArea;
                while (_scrollRow < position.Row - FixedRowsCount && RowTop(position.Row) + _rows[position.Row].Height > area.Bottom)
                    _scrollRow++;
            }
            if (position.Column >= FixedColumnsCount && position.Column < ColumnsCount)
            {
                if (position.Column < FixedColumnsCount + _scrollCol)
                    _scrollCol = position.Column - FixedColumnsCount;
                Rectangle area = CellsArea;
                while (_scrollCol < position.Column - FixedColumnsCount && ColumnLeft(position.Column) + _columns[position.Column].Width > area.Right)
                    _scrollCol++;
            }
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>
        /// Rectangle of a placed cell with its spans, in client coordinates.
        /// </summary>
        private Rectangle CellRectangle(Cells.Cell cell)
        {
            Range range = cell.Range;
            int lastRow = Math.Min(range.End.Row, RowsCount - 1);
            int lastCol = Math.Min(range.End.Column, ColumnsCount - 1);
            int left = ColumnLeft(range.Start.Column);
            int top = RowTop(range.Start.Row);
            int right = ColumnLeft(lastCol) + _columns[lastCol].Width;
            int bottom = RowTop(lastRow) + _rows[lastRow].Height;
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// The row and column under a client point, or Position.Empty.
        /// </summary>
        private Position PositionAtPoint(Point point)
        {
            Rectangle area = CellsArea;
            if (!area.Contains(point))
                return Position.Empty;
            int row = -1;
            int col = -1;
            int fixedRows = FixedRowsCount;
            int fixedCols = FixedColumnsCount;
            int first = point.Y < FixedHeight ? 0 : fixedRows + _scrollRow;
            int last = point.Y < FixedHeight ? fixedRows : RowsCount;
            for (int r = first; r < last && row < 0; r++)
            {
                int top = RowTop(r);
                if (point.Y >= top && point.Y < top + _rows[r].Height)
                    row = r;
            }
            first = point.X < FixedWidth ? 0 : fixedCols + _scrollCol;
            last = point.X < FixedWidth ? fixedCols : ColumnsCount;
            for (int c = first; c < last && col < 0; c++)
            {
                int left = ColumnLeft(c);
                if (point.X >= left && point.X < left + _columns[c].Width)
                    col = c;
            }
            return row < 0 || col < 0 ? Position.Empty : new Position(row, col);
        }

        private Cells.Cell CellAtPoint(Point point)
        {
            Position p = PositionAtPoint(point);
            return p.IsEmpty ? null : GetCell(p.Row, p.Column);
        }

        /// <summary>
        /// Invalidates the part of the range inside the grid; positions past the end are ignored.
        /// </summary>
        public void InvalidateRange(Range range)
        {
            int lastRow = Math.Min(range.End.Row, RowsCount - 1);
            int lastCol = Math.Min(range.End.Column, ColumnsCount - 1);
            if (lastRow < range.Start.Row || lastCol < range.Start.Column || range.Start.Row < 0 || range.Start.Column < 0)
                return;
            int top = Math.Min(RowTop(range.Start.Row), 0);
            Invalidate(new Rectangle(0, top, ClientSize.Width, RowTop(lastRow) + _rows[lastRow].Height - top));
        }

        internal void InvalidateCell(Cells.Cell cell)
        {
            if (IsHandleCreated && !InvokeRequired)
                Invalidate(CellRectangle(cell));
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = CellsArea;
            int fixedW = Math.Min(FixedWidth, area.Width);
            int fixedH = Math.Min(FixedHeight, area.Height);
            int fixedRows = FixedRowsCount;
            int fixedCols = FixedColumnsCount;
            int lastRow = LastVisible(fixedRows + _scrollRow, RowsCount, area.Bottom, true);
            int lastCol = LastVisible(fixedCols + _scrollCol, ColumnsCount, area.Right, false);

            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
            {
                PaintPart(cache, new Rectangle(0, 0, fixedW, fixedH), 0, fixedRows, 0, fixedCols);
                PaintPart(cache, new Rectangle(fixedW, 0, area.Width - fixedW, fixedH), 0, fixedRows, fixedCols + _scrollCol, lastCol);
                PaintPart(cache, new Rectangle(0, fixedH, fixedW, area.Height - fixedH), fixedRows + _scrollRow, lastRow, 0, fixedCols);
                PaintPart(cache, new Rectangle(fixedW, fixedH, area.Width - fixedW, area.Height - fixedH), fixedRows + _scrollRow, lastRow, fixedCols + _scrollCol, lastCol);
            }
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// One past the last row (or column) that starts before the limit.
        /// </summary>
        private int LastVisible(int first, int count, int limit, bool rows)
        {
            int i = first;
            while (i < count && (rows ? RowTop(i) : ColumnLeft(i)) < limit)
                i++;
            return i;
        }

        private void PaintPart(GraphicsCache cache, Rectangle clip, int firstRow, int endRow, int firstCol, int endCol)
        {
            if (clip.Width <= 0 || clip.Height <= 0)
                return;
            cache.Graphics.SetClip(clip);
            HashSet<Cells.Cell> drawn = new HashSet<Cells.Cell>();
            for (int r = firstRow; r < endRow; r++)
            {
                for (int c = firstCol; c < endCol; c++)
                {
                    Cells.Cell cell = GetCell(r, c);
                    if (cell == null || !drawn.Add(cell))
                        continue;
                    Rectangle rect = CellRectangle(cell);
                    DrawCell(cache, cell, rect);
                    DrawSelection(cache, cell, rect);
                }
            }
        }

        private void DrawCell(GraphicsCache cache, Cells.Cell cell, Rectangle rect)
        {
            Cells.Views.Cell view = cell.View as Cells.Views.Cell;
            if (view != null && rect.Width > 0 && rect.Height > 0)
                view.DrawCell(cache, cell.Value, Font, rect);
        }

        private void DrawSelection(GraphicsCache cache, Cells.Cell cell, Rectangle rect)
        {
            Position start = new Position(cell.Row.Index, cell.Column.Index);
            if (_selection.IsSelectedCell(start))
                cache.Graphics.FillRectangle(cache.BrushsCache.GetBrush(Color.FromArgb(70, SystemColors.Highlight)), rect);
            if (_focus.Equals(start) && Focused)
                cache.Graphics.DrawRectangle(SystemPens.Highlight, rect.X, rect.Y, rect.Width - 2, rect.Height - 2);
        }

        /// <summary>
        /// Pixel size of a range of cells.
        /// </summary>
        internal Size RangeSize(Range range)
        {
            if (!ClipRange(ref range))
                return Size.Empty;
            return new Size(ColumnLeftAbs(range.End.Column + 1) - ColumnLeftAbs(range.Start.Column),
                RowTopAbs(range.End.Row + 1) - RowTopAbs(range.Start.Row));
        }

        /// <summary>
        /// Narrows a range to its part inside the grid; false when no part is.
        /// </summary>
        private bool ClipRange(ref Range range)
        {
            int startRow = Math.Max(0, range.Start.Row);
            int startCol = Math.Max(0, range.Start.Column);
            int endRow = Math.Min(range.End.Row, RowsCount - 1);
            int endCol = Math.Min(range.End.Column, ColumnsCount - 1);
            if (endRow < startRow || endCol < startCol)
                return false;
            range = new Range(startRow, startCol, endRow, endCol);
            return true;
        }

        /// <summary>
        /// Draws the cells of a range, unscrolled and without selection, with the range's top left
        /// corner at location. Used by the exporters and for printing.
        /// </summary>
        public void PaintRange(Graphics graphics, Range range, Point location)
        {
            Size size = RangeSize(range);
            if (!ClipRange(ref range))
                return;
            int lastRow = range.End.Row;
            int lastCol = range.End.Column;
            int originX = location.X - ColumnLeftAbs(range.Start.Column);
            int originY = location.Y - RowTopAbs(range.Start.Row);
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            using (GraphicsCache cache = new GraphicsCache(graphics))
            {
                graphics.SetClip(new Rectangle(location, size));
                HashSet<Cells.Cell> drawn = new HashSet<Cells.Cell>();
                for (int r = range.Start.Row; r <= lastRow; r++)
                {
                    for (int c = range.Start.Column; c <= lastCol; c++)
                    {
                        Cells.Cell cell = GetCell(r, c);
                        if (cell == null || !drawn.Add(cell))
                            continue;
                        Range cr = cell.Range;
                        int left = ColumnLeftAbs(cr.Start.Column);
                        int top = RowTopAbs(cr.Start.Row);
                        Rectangle rect = new Rectangle(originX + left, originY + top,
                            ColumnLeftAbs(Math.Min(cr.End.Column, ColumnsCount - 1) + 1) - left,
                            RowTopAbs(Math.Min(cr.End.Row, RowsCount - 1) + 1) - top);
                        DrawCell(cache, cell, rect);
                    }
                }
            }
            graphics.Restore(state);
        }

        #endregion

        #region Selection and focus

        internal void SetFocusPosition(Position position)
        {
            _focus = position;
            Invalidate();
        }

        internal void OnSelectionChangedInternal()
        {
            Invalidate();
            OnSelectionChanged();
        }

        private static bool IsUnselectable(Cells.Cell cell)
        {
            return cell.FindController(typeof(Unselectable)) != null;
        }

        /// <summary>
        /// Plain click selects the cell alone, Ctrl toggles it, Shift selects from the focus to it.
        /// </summary>
        private void SelectOnClick(Position position)
        {
            Keys modifiers = Control.ModifierKeys;
            if ((modifiers & Keys.Shift) != 0 && !_focus.IsEmpty)
            {
                _selection.Clear();
                _selection.SelectRange(new Range(_focus, position));
            }
            else if ((modifiers & Keys.Control) != 0)
            {
                _selection.Set(position, !_selection.IsSelectedCell(position));
                _focus = position;
            }
            else
            {
                _selection.Clear();
                _selection.Set(position, true);
                _focus = position;
            }
            _selection.OnChanged();
        }

        #endregion

        #region Mouse and keys

        /// <summary>
        /// The column whose right edge, or the row whose bottom edge, lies under the point on a
        /// header cell that allows resizing.
        /// </summary>
        private bool HitResize(Point point, out ColumnInfo column, out RowInfo row)
        {
            column = null;
            row = null;
            Cells.Cell cell = CellAtPoint(point);
            if (cell == null)
                return false;
            Rectangle rect = CellRectangle(cell);
            if (cell is Cells.ColumnHeader && point.X >= rect.Right - ResizeZone)
                column = _columns[Math.Min(cell.Range.End.Column, ColumnsCount - 1)];
            else if (cell.FindController(typeof(Resizable)) == Resizable.ResizeHeight && point.Y >= rect.Bottom - ResizeZone)
                row = _rows[Math.Min(cell.Range.End.Row, RowsCount - 1)];
            return column != null || row != null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            EndEdit(false);
            if (!Focused)
                Focus();
            base.OnMouseDown(e);
            _suppressClick = false;
            _dragStarted = false;
            _dragClaimed = false;
            _dragLast = Position.Empty;

            ColumnInfo column;
            RowInfo row;
            if (e.Button == MouseButtons.Left && HitResize(e.Location, out column, out row))
            {
                _resizeColumn = column;
                _resizeRow = row;
                _resizeFrom = column != null ? e.X : e.Y;
                _resizeOrigin = column != null ? column.Width : row.Height;
                _suppressClick = true;
                _downCell = null;
                return;
            }

            _downCell = CellAtPoint(e.Location);
            if (_downCell == null)
                return;
            CellContext context = ContextOf(_downCell);
            if (e.Button == MouseButtons.Left && !IsUnselectable(_downCell))
                SelectOnClick(context.Position);
            foreach (IController controller in _downCell.GetControllers())
                controller.OnMouseDown(context, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_resizeColumn != null || _resizeRow != null)
            {
                if (_resizeColumn != null)
                    _resizeColumn.SetWidthSilent(Math.Max(ResizeZone, _resizeOrigin + e.X - _resizeFrom));
                else
                    _resizeRow.SetHeightSilent(Math.Max(ResizeZone, _resizeOrigin + e.Y - _resizeFrom));
                OnGridLayoutChanged();
                return;
            }
            if (e.Button == MouseButtons.None)
            {
                ColumnInfo column;
                RowInfo row;
                Cursor cursor = HitResize(e.Location, out column, out row) ? (column != null ? Cursors.SizeWE : Cursors.SizeNS) : Cursors.Default;
                if (Cursor != cursor)
                    Cursor = cursor;
                return;
            }
            if (e.Button != MouseButtons.Left || _downCell == null || _downCell._grid != this)
                return;
            Cells.Cell over = CellAtPoint(e.Location);
            if (over == null || over == _downCell && !_dragStarted)
                return;
            if (!_dragStarted)
            {
                _dragStarted = true;
                _suppressClick = true;
                _dragClaimed = OnCellDragStarting(ContextOf(_downCell));
                if (_dragClaimed)
                    Cursor = Cursors.Hand;
            }
            if (_dragClaimed || IsUnselectable(_downCell) || _focus.IsEmpty)
                return;
            Position position = new Position(over.Row.Index, over.Column.Index);
            if (position.Equals(_dragLast))
                return;
            _dragLast = position;
            _selection.Clear();
            _selection.SelectRange(new Range(_focus, position));
            _selection.OnChanged();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_resizeColumn != null || _resizeRow != null)
            {
                ColumnInfo column = _resizeColumn;
                RowInfo row = _resizeRow;
                _resizeColumn = null;
                _resizeRow = null;
                // The size was set silently while dragging; setting it again raises the event once.
                if (column != null && column.Width != _resizeOrigin)
                {
                    int width = column.Width;
                    column.SetWidthSilent(_resizeOrigin);
                    column.Width = width;
                }
                if (row != null && row.Height != _resizeOrigin)
                {
                    int height = row.Height;
                    row.SetHeightSilent(_resizeOrigin);
                    row.Height = height;
                }
                return;
            }
            Cells.Cell over = CellAtPoint(e.Location);
            if (_dragClaimed)
            {
                Cursor = Cursors.Default;
                if (over != null && over != _downCell && _downCell._grid == this)
                    OnCellDragEnded(ContextOf(_downCell), ContextOf(over));
            }
            _dragClaimed = false;
            _dragStarted = false;
            // The release goes to the cell the button went down on, unless a reload dropped it.
            if (_downCell == null || _downCell._grid != this)
                return;
            CellContext context = ContextOf(_downCell);
            foreach (IController controller in _downCell.GetControllers())
                controller.OnMouseUp(context, e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_suppressClick || _downCell == null || _downCell._grid != this)
                return;
            Cells.Cell cell = _downCell;
            CellContext context = ContextOf(cell);
            foreach (IController controller in cell.GetControllers())
                controller.OnClick(context, e);
            if (cell._grid == this && cell.Editor != null && cell.Editor.EditableMode == EditableMode.SingleClick)
                BeginEdit(cell);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (_suppressClick || _downCell == null || _downCell._grid != this)
                return;
            Cells.Cell cell = _downCell;
            CellContext context = ContextOf(cell);
            foreach (IController controller in cell.GetControllers())
                controller.OnDoubleClick(context, e);
            if (cell._grid != this)
                return;
            OnCellDoubleClick(context);
            if (cell._grid == this && cell.Editor != null && cell.Editor.EditableMode == EditableMode.DoubleClick)
                BeginEdit(cell);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Cells.Cell cell = FocusedCell();
            if (cell == null)
                return;
            CellContext context = ContextOf(cell);
            foreach (IController controller in cell.GetControllers())
                controller.OnKeyDown(context, e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            Cells.Cell cell = FocusedCell();
            if (cell == null)
                return;
            CellContext context = ContextOf(cell);
            foreach (IController controller in cell.GetControllers())
                controller.OnKeyUp(context, e);
        }

        private Cells.Cell FocusedCell()
        {
            if (_focus.IsEmpty || _focus.Row >= RowsCount || _focus.Column >= ColumnsCount)
                return null;
            return GetCell(_focus.Row, _focus.Column);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion

        #region Editing

        /// <summary>
        /// Starts the cell's editor over the cell after OnEditStarting let it.
        /// </summary>
        private void BeginEdit(Cells.Cell cell)
        {
            EditorBase editor = cell.Editor;
            if (editor == null || !editor.EnableEdit)
                return;
            CellContext context = ContextOf(cell);
            CancelEventArgs cancel = new CancelEventArgs();
            foreach (IController controller in cell.GetControllers())
                controller.OnEditStarting(context, cancel);
            if (cancel.Cancel || cell._grid != this)
                return;
            ShowCell(context.Position, false);

            Control control = editor.EditingControl;
            editor.Attach(this);
            Rectangle rect = Rectangle.Intersect(CellRectangle(cell), CellsArea);
            Cells.Views.Cell view = cell.View as Cells.Views.Cell;
            control.Font = view != null && view.Font != null ? view.Font : Font;
            if (!(control is System.Windows.Forms.TextBox) || ((System.Windows.Forms.TextBox)control).Multiline)
                control.Bounds = rect;
            else
                control.SetBounds(rect.X + 1, rect.Y + Math.Max(0, (rect.Height - control.PreferredSize.Height) / 2), rect.Width - 2, rect.Height);
            _editor = editor;
            _editCell = cell;
            editor.SetEditValue(cell.Value);
            if (control.Parent != this)
                Controls.Add(control);
            control.Visible = true;
            control.BringToFront();
            control.Focus();
        }

        /// <summary>
        /// Ends editing from inside the editor control's own event, once that event is done.
        /// </summary>
        internal void EndEditLater(EditorBase editor, bool cancel)
        {
            if (editor != _editor)
                return;
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate { if (editor == _editor) EndEdit(cancel); });
            else
                EndEdit(cancel);
        }

        /// <summary>
        /// Hides the editor and, unless cancelled, writes its value to the cell, which reports a change.
        /// </summary>
        private void EndEdit(bool cancel)
        {
            if (_editor == null)
                return;
            EditorBase editor = _editor;
            Cells.Cell cell = _editCell;
            _editor = null;
            _editCell = null;
            object value = cancel ? null : editor.GetValue(cell.Value);
            Control control = editor.EditingControl;
            bool hadFocus = control.ContainsFocus;
            control.Visible = false;
            Controls.Remove(control);
            if (hadFocus)
                Focus();
            if (!cancel && cell._grid == this)
                cell.Value = value;
        }

        #endregion
    }
}
