/*
 * Builds a check-box cell for a group row, coloured from the first group view when one exists,
 * else from the column's default data view. When the column allows an editable group header, the
 * cell gets a check-box view with only the back colour set; otherwise it gets a plain cell view
 * with colours and font. Each Init call adds an EventOverloadsCheckboxCell controller whose
 * value-change event is forwarded to the row group's handler.
 */
using System;
using System.Windows.Forms;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    public class SolroFen_GridDisplayGroupCheckboxCell : SolroFen_GridDisplayItem
    {
        public SolroFen_GridDisplayGroupCheckboxCell()
        {
            Init();
        }

        public SolroFen_GridDisplayGroupCheckboxCell(SolroFen_GridCell gridCell, ColumnDescription columnDesc)
        {
            // GridCell is assigned here rather than through a base constructor, and it must be set
            // before Init reads the row's handler through it.
            GridCell = gridCell;
            ColumnDesc = columnDesc;

            Init();
        }

        private void Init()
        {
            PitItemView[] groupViewList = GridCell.PidGridRow.RowGroup.Handler.GridDescription.GroupViewList;
            PitItemView defaultView = ColumnDesc.DefaultDataItemView;

            if (groupViewList.Length > 0)
            {
                defaultView = groupViewList[0];
            }

            if (ColumnDesc.SetGroupHeaderEditable)
            {
                View = new CheckboxControlView();
                View.BackColor = defaultView.BackColor;
            }
            else
            {
                View = new SourceGrid.Cells.Views.Cell();
                View.BackColor = defaultView.BackColor;
                View.ForeColor = defaultView.ForeColor;
                View.Font = defaultView.CellFont;
            }

            EventOverloadsCheckboxCell eventOverload = new EventOverloadsCheckboxCell();
            eventOverload.EvtDelegateGridDisplayItemValueChanged += new DelegateGridDisplayItemValueChanged(events_EvtDelegateGridDisplayItemValueChanged);
            AddController(eventOverload);	            
        }

        void events_EvtDelegateGridDisplayItemValueChanged(SourceGrid.CellContext sender, System.EventArgs e)
        {
             GridCell.PidGridRow.RowGroup.Handler.GridCellValueChanged(this, true);
        }			
    }
}
