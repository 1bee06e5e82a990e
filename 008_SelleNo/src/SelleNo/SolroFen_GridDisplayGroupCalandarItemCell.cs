using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelleNo
{
    /// <summary>
    /// Group header cell for one time slot column; it locks past slots, read-only columns and
    /// non-editable headers.
    /// </summary>
    public class SolroFen_GridDisplayGroupCalandarItemCell : SolroFen_GridDisplayItem
    {
        private EventOverloadsTimeScaleCell _eventOverload;
        private bool isOverloadedView;
        private PitItemClassView _OverloadView;

        public PitItemClassView OverloadView
        {
            get { return _OverloadView; }
            set { _OverloadView = value; }
        }

        public bool IsOverloadedView
        {
            get { return isOverloadedView; }
            set { isOverloadedView = value; }
        }
        #region attributes

        int _ColumnIdx;

        #endregion

        #region constructor

        public SolroFen_GridDisplayGroupCalandarItemCell()
        {
            Init();
        }

        /// <summary>
        /// col is the grid column index, object columns included; Init subtracts their count to
        /// find the time slot.
        /// </summary>
        public SolroFen_GridDisplayGroupCalandarItemCell(SolroFen_GridCell gridCell, ColumnDescription columnDisc, int col) : base("", gridCell)
        {
            ColumnDesc = columnDisc;
            _ColumnIdx = col;
            Init();
        }

        #endregion

        #region public	

        public void Init()
        {
            PitItemView[] _GroupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView _DefaultView = ColumnDesc.DefaultDataItemView;

            if (_GroupViewList.Length > 0)
            {
                _DefaultView = _GroupViewList[0];
            }

            bool _isDisabled = false;
            Color _color = _DefaultView.ForeColor;
            Color _backColor = _DefaultView.BackColor;
            Font _Font = _DefaultView.CellFont;
            // Init resets the overload state, so calling it again clears any overload view set
            // before.
            _OverloadView = null;
            IsOverloadedView = false;
            SourceGrid.Cells.Views.Cell View1 = new SourceGrid.Cells.Views.Cell();
            View1.BackColor = _backColor;
            View1.ForeColor = _color;
            View1.Font = _Font;
            // Vergangene Elemente sollen deaktiviert werden
            if (GridCell.PidGridRow.RowGroup.Handler.GridDescription.DisablePassedItems)
            {
                // Example: with 3 object columns, grid column 5 maps to time slot 2.
                int tmpColIdx = _ColumnIdx - GridCell.PidGridRow.RowGroup.Handler.GridDescription.ObjectColumnDescriptionList.Count;
                // An index outside the time scale keeps DateTime.MinValue, which is always before
                // now, so such a cell is always locked when past slots are disabled.
                DateTime _Start = new DateTime();

                if (tmpColIdx >= 0 && tmpColIdx < GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList.Count)
                {
                    _Start = GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList[tmpColIdx];
                }

                // A slot counts as past once its start time is reached, even if the slot has not
                // yet ended.
                if (DateTime.Now > _Start)
                {
                    _isDisabled = true;
                }
            }

            View = View1;

            // if it is disabled of the CellGroup, then is has not to become enabled
            if (!_isDisabled)
            {
                _isDisabled = !ColumnDesc.SetGroupHeaderEditable;
            }
            // If the cell shoul be readonly cell will get a readonly view
            if (ColumnDesc.Readonly == true)
            {
                _isDisabled = true;
            }
            // The controller is created only once; a later Init does not update the locked state
            // it was given.
            if (_eventOverload == null)
            {
                _eventOverload = new EventOverloadsTimeScaleCell(ColumnDesc, _isDisabled);
                _eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(eventOverload_EvtDelegateGridDisplayItemValueChanged);
                AddController(_eventOverload);	
            }
        }

        void eventOverload_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
            GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }		

        Color GetDisableColor(Color color)
        {
            // Example: a color of (200, 100, 50) becomes (180, 90, 45); the result is fully
            // opaque.
            double _r = (double)color.R * 0.9;
            double _g = (double)color.G * 0.9;
            double _b = (double)color.B * 0.9;

            return Color.FromArgb((int)_r, (int)_g, (int)_b);
        }
        #endregion
    }
}
