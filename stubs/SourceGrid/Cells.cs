// Stand-in for SourceGrid's cells (SourceGrid.Cells, .Virtual, .Models and the empty .Containers and
// .Layout namespaces): a cell holds its value, its own view, editor, spans and controllers; once placed
// in a grid it knows its row and column and reports value changes to its controllers. Written from the
// callers in 008_SelleNo.
using System;
using System.Collections.Generic;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Views;

namespace SourceGrid.Cells
{
    public interface ICellVirtual
    {
        IView View { get; set; }
    }

    public interface ICell : ICellVirtual
    {
        object Value { get; set; }

        ColumnInfo Column { get; }

        RowInfo Row { get; }

        int RowSpan { get; set; }

        int ColumnSpan { get; set; }

        Range Range { get; }
    }

    public class Cell : ICell
    {
        private object _value;
        private IView _view;
        private int _rowSpan = 1;
        private int _columnSpan = 1;
        private readonly List<IController> _controllers = new List<IController>();

        // Set while the cell sits in a grid; row and column stay readable after it is dropped
        // (their Index is then -1 when the row or column went away).
        internal GridVirtual _grid;
        internal RowInfo _row;
        internal ColumnInfo _column;
        // Counts value changes, so the grid sees when a controller changed the value again.
        internal int _changeCount;

        public Cell()
            : this(null)
        {
        }

        public Cell(object cellValue)
        {
            _value = cellValue;
            // Every cell gets a view of its own, so restyling one cell leaves the others alone.
            _view = new Views.Cell();
        }

        /// <summary>
        /// Setting a different value on a placed cell repaints it and calls OnValueChanged on every
        /// controller in the order added; an equal value changes nothing.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                    return;
                _value = value;
                _changeCount++;
                if (_grid != null)
                {
                    _grid.InvalidateCell(this);
                    _grid.RaiseValueChanged(this);
                }
            }
        }

        public IView View
        {
            get { return _view; }
            set
            {
                _view = value;
                if (_grid != null)
                    _grid.InvalidateCell(this);
            }
        }

        public EditorBase Editor { get; set; }

        public ColumnInfo Column { get { return _column; } }

        public RowInfo Row { get { return _row; } }

        public int RowSpan
        {
            get { return _rowSpan; }
            set { SetSpan(Math.Max(1, value), _columnSpan); }
        }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set { SetSpan(_rowSpan, Math.Max(1, value)); }
        }

        public Range Range
        {
            get
            {
                int row = _row == null ? 0 : _row.Index;
                int col = _column == null ? 0 : _column.Index;
                return new Range(row, col, row + _rowSpan - 1, col + _columnSpan - 1);
            }
        }

        public void AddController(IController controller)
        {
            _controllers.Add(controller);
        }

        public void RemoveController(IController controller)
        {
            _controllers.Remove(controller);
        }

        /// <summary>
        /// The first controller that is of the given type, or null.
        /// </summary>
        public IController FindController(Type type)
        {
            foreach (IController controller in _controllers)
            {
                if (type.IsInstanceOfType(controller))
                    return controller;
            }
            return null;
        }

        /// <summary>
        /// A copy, so a controller may add or remove controllers while an event runs.
        /// </summary>
        internal IController[] GetControllers()
        {
            return _controllers.ToArray();
        }

        private void SetSpan(int rowSpan, int columnSpan)
        {
            if (_grid != null)
                _grid.ChangeSpan(this, rowSpan, columnSpan);
            else
                SetSpanFields(rowSpan, columnSpan);
        }

        internal void SetSpanFields(int rowSpan, int columnSpan)
        {
            _rowSpan = rowSpan;
            _columnSpan = columnSpan;
        }
    }

    public class ColumnHeader : Cell
    {
        public ColumnHeader(object cellValue)
            : base(cellValue)
        {
            View = new Views.ColumnHeader();
        }

        /// <summary>
        /// The grid does not sort; the board orders its rows itself.
        /// </summary>
        public bool AutomaticSortEnabled { get; set; }
    }

    /// <summary>
    /// A cell holding a bool drawn as a check box; a click toggles it.
    /// </summary>
    public class CheckBox : Cell
    {
        /// <summary>
        /// The project passes an empty caption; it is not drawn.
        /// </summary>
        public CheckBox(string caption, bool checkedValue)
            : base(checkedValue)
        {
            View = new Views.CheckBox();
            AddController(new ToggleController());
        }

        private class ToggleController : ControllerBase
        {
            public override void OnClick(CellContext sender, EventArgs e)
            {
                sender.Value = !(sender.Value is bool && (bool)sender.Value);
            }
        }
    }
}

namespace SourceGrid.Cells.Virtual
{
    /// <summary>
    /// Check box cell whose value comes from its model chain.
    /// </summary>
    public class CheckBox
    {
        private readonly Models.ModelContainer _model = new Models.ModelContainer();

        public CheckBox()
        {
        }

        public Models.ModelContainer Model { get { return _model; } }
    }
}

namespace SourceGrid.Cells.Models
{
    public interface IModel
    {
    }

    public class ModelContainer
    {
        private readonly List<IModel> _models = new List<IModel>();

        public void AddModel(IModel model)
        {
            _models.Add(model);
        }
    }
}

namespace SourceGrid.Cells.Containers
{
}

namespace SourceGrid.Cells.Layout
{
}
