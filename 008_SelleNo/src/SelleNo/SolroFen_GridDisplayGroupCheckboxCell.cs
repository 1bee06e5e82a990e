using System;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    /// <summary>
    /// Group header cell showing the group value as a checkbox when editable, otherwise as plain
    /// styled text.
    /// </summary>
    public class SolroFen_GridDisplayGroupCheckboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupCheckboxCell()
        {
            Init();
        }

        /// <summary>
        /// Sets GridCell directly instead of passing it to a base constructor; Init reads GridCell,
        /// so it must be assigned first.
        /// </summary>
        public SolroFen_GridDisplayGroupCheckboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDisc)
        {
            GridCell = gridCell;
            ColumnDesc = columnDisc;

            Init();
        }

        private void Init()
        {
            PitItemView[] _GroupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView _DefaultView = ColumnDesc.DefaultDataItemView;

            if (_GroupViewList.Length > 0)
            {
                _DefaultView = _GroupViewList[0];
            }

            if (ColumnDesc.SetGroupHeaderEditable)
            {
                // The checkbox view takes only the back color; fore color and font are set only
                // for the plain text view.
                View = new CheckboxControlView();
                View.BackColor = _DefaultView.BackColor;
            }
            else
            {
                View = new SourceGrid.Cells.Views.Cell();
                View.BackColor = _DefaultView.BackColor;
                View.ForeColor = _DefaultView.ForeColor;
                View.Font = _DefaultView.CellFont;
            }

            EventOverloadsCheckboxCell eventOverload = new EventOverloadsCheckboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(events_EvtDelegateGridDisplayItemValueChanged);
            // Every value change on this cell is passed on to the grid handler with this cell as
            // the source.
            AddController(eventOverload);	            
        }

        void events_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
             GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }			
    }
}
